using Galsavel.Sinapsis.Core.Domain.Base;
using System;

namespace Galsavel.Sinapsis.Core.Domain.Membership
{
    /// <summary>
    /// A menu entry; a root entry has no parent, its URL and icon may be missing.
    /// </summary>
    public class Menu<T> : DomainBase<T>
    {
        public virtual T MenuID { get; set; }

        public virtual string MenuName { get; set; }

        public virtual string MenuDescription { get; set; }

        public virtual Guid? MenuParentID { get; set; }

        public virtual string MenuURL { get; set; }

        public virtual string MenuIcon { get; set; }
    }
}
