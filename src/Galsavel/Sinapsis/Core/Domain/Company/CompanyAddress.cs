/*
 * One address of a company: description, purpose, number, city and postal code, with flags for the
 * principal address and the principal one for its country.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;

namespace Galsavel.Sinapsis.Core.Domain.Company
{
    public class CompanyAddress<T> : DomainBase<T>
    {
        public virtual T CompanyAddressID { get; set; }

        /// <summary>
        /// The company is a bare key here, while CustomerAddress holds a whole Customer.
        /// </summary>
        public virtual T CompanyID { get; set; }

        public virtual string CompanyAddressDescription { get; set; }

        public virtual AdressPurpose<T> Purpose { get; set; }

        public virtual string AddressNumber { get; set; }

        public virtual City<T> City { get; set; }

        public virtual string PostalCode { get; set; }

        public virtual bool CompanyAddressPrincipal { get; set; }

        public virtual bool PrincipalForContry { get; set; }
    }
}
