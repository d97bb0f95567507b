/*
 * A bidding process: its code, name and comment, who created it and when, its optional start and
 * end dates, status, currency, payment and purchase methods, and flags for privacy, an end price
 * and rehabilitation.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;
using System;

namespace Galsavel.Sinapsis.Core.Domain.Bidding
{
    public class Bidding<T> : DomainBase<T>
    {
        public virtual T BiddingID { get; set; }

        public virtual string BiddingCode { get; set; }

        public virtual string BiddingComment { get; set; }

        /// <summary>
        /// The dates are nullable, so a bidding can exist before any of them is set.
        /// </summary>
        public virtual DateTime? BiddingCreationDate { get; set; }

        public virtual string BiddingCreationUser { get; set; }

        public virtual DateTime? BiddingEndDate { get; set; }

        public virtual bool BiddingHasEndPrice { get; set; }

        public virtual bool BiddingIsPrivate { get; set; }

        public virtual int BiddingItemsQuantity { get; set; }

        public virtual string BiddingName { get; set; }

        public virtual bool BiddingRehabilitate { get; set; }

        public virtual DateTime? BiddingStartDate { get; set; }

        public virtual BiddingStatus<T> BiddingStatus { get; set; }

        public virtual Currency<T> Currency { get; set; }

        public virtual PaymentMethod<T> PaymentMethod { get; set; }

        public virtual PurchaseMethod<T> PurchaseMethod { get; set; }

        public virtual string Semaforo { get; set; }

        /// <summary>
        /// UserID is a bare key, while BiddingCreationUser is held as text.
        /// </summary>
        public virtual T UserID { get; set; }
    }
}
