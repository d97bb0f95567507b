/*
 * One automatic award for a bidding product and supplier: the offered price and product quality, a
 * score for each of price, product quality and supplier, and AwardScore beside them.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Supplier;

namespace Galsavel.Sinapsis.Core.Domain.Bidding
{
    public class AwardAutomatic<T> : DomainBase<T>
    {
        public virtual AwardedOption<T> AwardedOption { get; set; }

        public virtual decimal AwardScore { get; set; }

        public virtual BiddingProduct<T> BiddingProduct { get; set; }

        public virtual BiddingSupplier<T> BiddingSupplier { get; set; }

        /// <summary>
        /// A bare key rather than a BiddinOfferSupplier, which itself holds an AwardAutomatic.
        /// </summary>
        public virtual T BiddinOfferSupplierID { get; set; }

        public virtual decimal Price { get; set; }

        public virtual decimal PriceScoreAwardScore { get; set; }

        public virtual int ProductQuality { get; set; }

        public virtual decimal ProductQualityAwardScore { get; set; }

        public virtual Supplier<T> Supplier { get; set; }

        public virtual decimal SupplierScoreAwardScore { get; set; }
    }
}
