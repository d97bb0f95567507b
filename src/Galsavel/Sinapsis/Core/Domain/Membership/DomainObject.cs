using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.Membership
{
    /// <summary>
    /// An object of a domain entity on which roles get permissions.
    /// </summary>
    public class DomainObject<T> : DomainBase<T>
    {
        public virtual string DomainObjectName { get; set; }

        public virtual string DomainObjectDescription { get; set; }

        public virtual string DomainObjectAlias { get; set; }

        public virtual DomainEntity<T> DomainEntity { get; set; }
    }
}
