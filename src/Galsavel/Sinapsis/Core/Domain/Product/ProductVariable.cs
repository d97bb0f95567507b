using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;

namespace Galsavel.Sinapsis.Core.Domain.Product
{
    /// <summary>
    /// Stores one product's value for one variable as a string, linking Product&lt;T&gt; and
    /// Variable&lt;T&gt; by reference.
    /// </summary>
    public class ProductVariable<T> : DomainBase<T>
    {
        public virtual T ProductVariableID { get; set; }

        public virtual Product<T> Product { get; set; }

        public virtual Variable<T> Variable { get; set; }

        public virtual string VariableValue { get; set; }
    }
}
