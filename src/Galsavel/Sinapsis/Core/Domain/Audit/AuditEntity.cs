using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.Audit
{
    /// <summary>
    /// An entity that can be audited, and whether auditing and advanced auditing apply to it.
    /// </summary>
    public class AuditEntity<T> : DomainBase<T>
    {
        public virtual T AuditEntityID { get; set; }

        public virtual string AuditEntityName { get; set; }

        public virtual string AuditEntityValue { get; set; }

        public virtual bool AuditEntityAdvanceApply { get; set; }

        public virtual bool AuditEntityApply { get; set; }
    }
}
