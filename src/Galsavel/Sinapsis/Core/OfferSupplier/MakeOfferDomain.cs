using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using System.Collections.Generic;

namespace Galsavel.Sinapsis.Core.OfferSupplier
{
    /// <summary>
    /// One item of a supplier's offer as MakeOffer writes it: the supplier product, its link to
    /// the product, the offer, its price history row and its variables.
    /// </summary>
    public class MakeOfferDomain<T>
    {
        public virtual BiddingOfferSupplierPriceHistorical<T> BiddingOfferSupplierPriceHistorical { get; set; }

        public virtual BiddinOfferSupplier<T> BiddinOfferSupplier { get; set; }

        public virtual ProductSupplierProduct<T> ProductSupplierProduct { get; set; }

        public virtual SupplierProduct<T> SupplierProduct { get; set; }

        public virtual List<SupplierProductVariable<T>> SupplierProductVariables { get; set; }
    }
}
