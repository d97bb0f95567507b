/*
 * Describes a category with a T identifier, a name and an integer weight. The parent is stored as
 * a nullable Guid rather than as T, so it can be null.
 */
using System;
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class Category<T> : DomainBase<T>
    {
        public virtual T CategoryID { get; set; }

        public virtual string CategoryName { get; set; }

        public virtual Guid? CategoryParent { get; set; }

        public virtual int CategoryWeight { get; set; }
    }
}
