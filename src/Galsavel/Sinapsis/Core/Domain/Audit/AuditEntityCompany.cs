using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.Company;

namespace Galsavel.Sinapsis.Core.Domain.Audit
{
    /// <summary>
    /// A company's own audit settings for one audit entity.
    /// </summary>
    public class AuditEntityCompany<T> : DomainBase<T>
    {
        public virtual T AuditCompanyID { get; set; }

        public virtual AuditEntity<T> AuditEntity { get; set; }

        public virtual Company<T> Company { get; set; }

        public virtual bool AuditEntityON { get; set; }

        public virtual bool AuditEntityAdvance { get; set; }
    }
}
