namespace Galsavel.Sinapsis.Core.Domain.Supplier
{
    /// <summary>
    /// A parameter that the evaluation formula can name, and the object value it stands for.
    /// </summary>
    public class Parameter
    {
        public virtual string ParameterName { get; set; }

        public virtual string ObjectName { get; set; }

        public virtual string ObjectParameter { get; set; }
    }
}
