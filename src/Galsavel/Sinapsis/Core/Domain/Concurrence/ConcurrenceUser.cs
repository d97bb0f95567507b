/*
 * A concurrence user, held only as a key besides what DomainBase adds.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.Concurrence
{
    public class ConcurrenceUser<T> : DomainBase<T>
    {
        public virtual T ConcurrenceUserID { get; set; }
    }
}
