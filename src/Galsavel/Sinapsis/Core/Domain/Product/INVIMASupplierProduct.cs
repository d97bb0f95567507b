/*
 * Links an INVIMA<T> record to a SupplierProduct<T> from the Supplier namespace, each link with
 * its own T identifier.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.Supplier;

namespace Galsavel.Sinapsis.Core.Domain.Product
{
    public class INVIMASupplierProduct<T> : DomainBase<T>
    {
        public virtual T INVIMASupplierProductID { get; set; }

        public virtual INVIMA<T> INVIMA { get; set; }

        public virtual SupplierProduct<T> SupplierProduct { get; set; }
    }
}
