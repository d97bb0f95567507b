namespace Galsavel.Sinapsis.Core.Domain.Base
{
    /// <summary>
    /// What every domain object carries beside its own columns: a free identifier of the
    /// caller's and whether it is active.
    /// </summary>
    public class DomainBase<T>
    {
        public T Identifier { get; set; }

        public bool IsActive { get; set; }
    }
}
