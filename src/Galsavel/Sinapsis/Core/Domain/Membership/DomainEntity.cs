/*
 * Describes a domain entity with an identifier, a name, a description, an alias and a Modulo
 * string. Its parent is a T value, not a reference.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.Membership
{
    public class DomainEntity<T> : DomainBase<T>
    {
        public virtual T DomainEntityID { get; set; }

        public virtual string DomainEntityName { get; set; }

        public virtual string DomainEntityDescription { get; set; }

        /// <summary>
        /// Typed as T, so when T is a value type a missing parent is default(T) rather than null.
        /// </summary>
        public virtual T DomainEntityParentID { get; set; }

        public virtual string DomainEntityAlias { get; set; }

        public virtual string Modulo { get; set; }
    }
}
