/*
 * Describes one bidding status with its identifier, name and integer order. Separate flags mark it
 * as default, finished, locked, published, awarded or closed.
 */
using System.Collections.Generic;
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class BiddingStatus<T> : DomainBase<T>
    {
        public virtual T BiddingStatusID { get; set; }

        public virtual string BiddingStatusName { get; set; }

        public virtual bool BiddingStatusDefault { get; set; }

        public virtual bool BiddingStatusFinished { get; set; }

        public virtual bool BiddingStatusLock { get; set; }

        public virtual bool BiddingStatusPublish { get; set; }

        public virtual int BiddingStatusOrder { get; set; }

        public virtual bool BiddingStatusAward { get; set; }

        public virtual bool BiddingStatusClosed { get; set; }

        /// <summary>
        /// Has no initializer, so it stays null until a caller assigns a list of
        /// BiddingStatus&lt;T&gt; entries with the same T.
        /// </summary>
        public virtual List<BiddingStatus<T>> BiddingStatusOption { get; set; }
    }
}
