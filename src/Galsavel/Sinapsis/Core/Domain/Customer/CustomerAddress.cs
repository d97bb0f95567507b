/*
 * One address of a customer: description, purpose, number, city and postal code, the principal and
 * principal-for-country flags, and an auxiliary text.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;

namespace Galsavel.Sinapsis.Core.Domain.Customer
{
    public class CustomerAddress<T> : DomainBase<T>
    {
        public virtual T CustomerAddressID { get; set; }

        /// <summary>
        /// Holds the whole Customer, while CompanyAddress holds only the company's key.
        /// </summary>
        public virtual Customer<T> Customer { get; set; }

        public virtual string CustomerAddressDescription { get; set; }

        public virtual AdressPurpose<T> Purpose { get; set; }

        public virtual string AddressNumber { get; set; }

        public virtual City<T> City { get; set; }

        public virtual string PostalCode { get; set; }

        public virtual bool CustomerAddressPrincipal { get; set; }

        public virtual bool PrincipalForContry { get; set; }

        public virtual string CustomerAddressAux { get; set; }
    }
}
