using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.Membership
{
    /// <summary>
    /// Whether a domain object is enabled and visible for a role.
    /// </summary>
    public class DomainObjectRole<T> : DomainBase<T>
    {
        public virtual T DomainObjectRoleID { get; set; }

        public virtual bool DomainObjectRoleEnable { get; set; }

        public virtual bool DomainObjectRoleVisible { get; set; }

        public virtual DomainObject<T> DomainObject { get; set; }
    }
}
