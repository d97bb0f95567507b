/*
 * One dated price of a supplier on a bidding product, kept as history of the offer's prices.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using System;

namespace Galsavel.Sinapsis.Core.Domain.Bidding
{
    public class BiddingOfferSupplierPriceHistorical<T> : DomainBase<T>
    {
        public virtual T BiddingOfferSupplierPriceHistoricalID { get; set; }

        public virtual DateTime BiddingOfferSupplierPriceHistoricalDate { get; set; }

        public virtual decimal BiddingOfferSupplierPriceHistoricalPrice { get; set; }

        public virtual BiddingProduct<T> BiddingProduct { get; set; }

        /// <summary>
        /// Starts as an empty BiddingSupplier rather than null, unlike BiddingProduct.
        /// </summary>
        public virtual BiddingSupplier<T> BiddingSupplier { get; set; } = new BiddingSupplier<T>();
    }
}
