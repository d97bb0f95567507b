/*
 * One contact of a company, such as an address or a number of a given ContactType, with a flag for
 * the principal contact.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;

namespace Galsavel.Sinapsis.Core.Domain.Company
{
    public class CompanyContact<T> : DomainBase<T>
    {
        public virtual T CompanyContactID { get; set; }

        /// <summary>
        /// A bare key of the company rather than a Company object.
        /// </summary>
        public virtual T CompanyID { get; set; }

        public virtual string CompanyContactDecripcion { get; set; }

        public virtual ContactType<T> ContactType { get; set; }

        public virtual string CompanyContactAdress { get; set; }

        public virtual string CompanyContactNumber { get; set; }

        public virtual bool CompanyContactPrincipal { get; set; }
    }
}
