/*
 * Pairs two suppliers: SupplierParent and SupplierUser both hold a Supplier<T>, so one record
 * links a supplier to another.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.Supplier
{
    public class SupplierUsers<T> : DomainBase<T>
    {
        public virtual T SupplierUsersID { get; set; }

        public virtual Supplier<T> SupplierParent { get; set; }

        public virtual Supplier<T> SupplierUser { get; set; }
    }
}
