/*
 * Represents a reason for changing an award: a T identifier and its name, built on DomainBase<T>.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class AwardChangeReason<T> : DomainBase<T>
    {
        public virtual T AwardChangeReasonID { get; set; }

        public virtual string AwardChangeReasonName { get; set; }
    }
}
