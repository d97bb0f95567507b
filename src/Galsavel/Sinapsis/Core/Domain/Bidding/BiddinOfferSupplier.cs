/*
 * A supplier's offer on one bidding product: delivery days, a minimum quantity and an optional
 * quantity, an optional discount and comment, the award records linked to it, and the
 * rehabilitation flag with its optional date and reason.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;
using System;

namespace Galsavel.Sinapsis.Core.Domain.Bidding
{
    public class BiddinOfferSupplier<T> : DomainBase<T>
    {
        /// <summary>
        /// Key of the offer; AwardAutomatic refers to an offer only by this value.
        /// </summary>
        public virtual T BiddinOfferSupplierID { get; set; }

        public virtual AwardAutomatic<T> AwardAutomatic { get; set; }

        public virtual string AwardChangeComment { get; set; }

        public virtual AwardChangeReason<T> AwardChangeReason { get; set; }

        public virtual AwardedOption<T> AwardedOption { get; set; }

        public virtual AwardMassive<T> AwardMassive { get; set; }

        public virtual BiddingProduct<T> BiddingProduct { get; set; }

        public virtual BiddingSupplier<T> BiddingSupplier { get; set; }

        public virtual string BOSConcatFeatureOffer { get; set; }

        public virtual string Comment { get; set; }

        public virtual int DeliveryDays { get; set; }

        /// <summary>
        /// Nullable, so an offer with no discount is told apart from a discount of zero.
        /// </summary>
        public virtual decimal? Discount { get; set; }

        public virtual int MinimumQuantity { get; set; }

        public virtual ProductSupplierProduct<T> ProductSupplierProduct { get; set; }

        public virtual int? Quantity { get; set; }

        public virtual bool Rehabilitate { get; set; }

        public virtual DateTime? RehabilitateDate { get; set; }

        public virtual RehabilitateReason<T> RehabilitateReason { get; set; }
    }
}
