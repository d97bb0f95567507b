/*
 * Wraps a supplier with its own key and a CompanySupplierState flag; the class holds no company of
 * its own.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.Supplier;

namespace Galsavel.Sinapsis.Core.Domain.Company
{
    public class CompanySupplier<T> : DomainBase<T>
    {
        public virtual T CompanySupplierID { get; set; }

        public virtual Supplier<T> Supplier { get; set; }

        public virtual bool CompanySupplierState { get; set; }
    }
}
