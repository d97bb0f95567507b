/*
 * Describes an acknowledgment with a T identifier, a display name and a decimal weight, built on
 * DomainBase<T>.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class Acknowledgment<T> : DomainBase<T>
    {
        public virtual T AcknowledgmentID { get; set; }

        public virtual string AcknowledgmentName { get; set; }

        public virtual decimal Weight { get; set; }
    }
}
