/*
 * Holds a reason for rehabilitation: a T identifier and its display name.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class RehabilitateReason<T> : DomainBase<T>
    {
        public virtual T RehabilitateReasonID { get; set; }

        public virtual string RehabilitateReasonName { get; set; }
    }
}
