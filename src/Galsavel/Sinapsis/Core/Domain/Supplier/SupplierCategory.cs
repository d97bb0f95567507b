/*
 * Links one Supplier<T> to one Category<T>, so a supplier gets several categories through several
 * of these records.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;

namespace Galsavel.Sinapsis.Core.Domain.Supplier
{
    public class SupplierCategory<T> : DomainBase<T>
    {
        public virtual T SupplierCategoryID { get; set; }

        public virtual Supplier<T> Supplier { get; set; }

        public virtual Category<T> Category { get; set; }
    }
}
