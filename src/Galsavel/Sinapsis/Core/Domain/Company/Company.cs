/*
 * A company: its name, TIN number, corporate sector and an optional employee count.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;

namespace Galsavel.Sinapsis.Core.Domain.Company
{
    public class Company<T> : DomainBase<T>
    {
        public virtual T CompanyID { get; set; }

        public virtual string CompanyName { get; set; }

        public virtual string CompanyTINNumber { get; set; }

        /// <summary>
        /// Nullable, so an unknown employee count is told apart from zero.
        /// </summary>
        public virtual int? CompanyQuantityEmployees { get; set; }

        public virtual CorporateSector<T> CorporateSector { get; set; }
    }
}
