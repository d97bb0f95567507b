/*
 * Links one supplier to one bidding; offers and price history reach the supplier through this
 * link.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.Supplier;

namespace Galsavel.Sinapsis.Core.Domain.Bidding
{
    public class BiddingSupplier<T> : DomainBase<T>
    {
        public virtual T BiddingSupplierID { get; set; }

        public virtual Bidding<T> Bidding { get; set; }

        public virtual Supplier<T> Supplier { get; set; }
    }
}
