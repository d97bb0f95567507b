/*
 * Describes a logistics company with an identifier, a name, a phone, an email and a tracking URI.
 * All of these contact fields are plain strings with no format check in this class.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class LogisticCompany<T> : DomainBase<T>
    {
        public virtual T LogisticCompanyID { get; set; }

        public virtual string LogisticCompanyName { get; set; }

        public virtual string LogisticCompanyPhone { get; set; }

        public virtual string LogisticCompanyEmail { get; set; }

        public virtual string LogisticCompanyTrackingURI { get; set; }
    }
}
