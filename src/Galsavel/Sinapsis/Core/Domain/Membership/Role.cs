/*
 * Describes a role by a T identifier, a name and a description, built on DomainBase<T>.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.Membership
{
    public class Role<T> : DomainBase<T>
    {
        public virtual T RoleID { get; set; }

        public virtual string RoleName { get; set; }

        public virtual string RoleDescription { get; set; }
    }
}
