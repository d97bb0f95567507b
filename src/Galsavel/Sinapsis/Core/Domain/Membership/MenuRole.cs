using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.Membership
{
    /// <summary>
    /// Whether a menu entry is visible for a role.
    /// </summary>
    public class MenuRole<T> : DomainBase<T>
    {
        public virtual T MenuRoleID { get; set; }

        public virtual bool MenuRoleVisible { get; set; }

        public virtual Menu<T> Menu { get; set; }

        public virtual string Principal { get; set; }
    }
}
