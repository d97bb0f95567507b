/*
 * A supplier's contact: its ContactType<T>, description, address, number and principal flag.
 * Unlike the other supplier records, the reference to the supplier is named SupplierID yet holds
 * the whole Supplier<T>, not its key.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;

namespace Galsavel.Sinapsis.Core.Domain.Supplier
{
    public class SupplierContact<T> : DomainBase<T>
    {
        public virtual T SupplierContactID { get; set; }

        public virtual Supplier<T> SupplierID { get; set; }

        public virtual string SupplierContactDecripcion { get; set; }

        public virtual ContactType<T> ContactType { get; set; }

        public virtual string SupplierContactAdress { get; set; }

        public virtual string SupplierContactNumber { get; set; }

        public virtual bool SupplierContactPrincipal { get; set; }
    }
}
