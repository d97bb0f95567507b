/*
 * An address of a Supplier<T>, with its purpose, number, City<T> and postal code. Two flags,
 * SupplierAddressPrincipal and PrincipalForContry, mark it as principal; the class itself does not
 * limit how many addresses set them.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;

namespace Galsavel.Sinapsis.Core.Domain.Supplier
{
    public class SupplierAddress<T> : DomainBase<T>
    {
        public virtual T SupplierAddressID { get; set; }

        public virtual Supplier<T> Supplier { get; set; }

        public virtual string SupplierAddressDescription { get; set; }

        public virtual AdressPurpose<T> Purpose { get; set; }

        public virtual string AddressNumber { get; set; }

        public virtual City<T> City { get; set; }

        public virtual string PostalCode { get; set; }

        public virtual bool SupplierAddressPrincipal { get; set; }

        public virtual bool PrincipalForContry { get; set; }
    }
}
