/*
 * A value stored for one user under an entity name, both held as text, with its own key.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.Bidding
{
    public class BiddingWorkData<T> : DomainBase<T>
    {
        public virtual T BiddingWorkDataID { get; set; }

        public virtual string BiddingWorkDataEntity { get; set; }

        public virtual T BiddingWorkDataUserID { get; set; }

        public virtual string BiddingWorkDataValue { get; set; }
    }
}
