/*
 * Links one bidding to one customer under a key of its own, BiddingCustomerID.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.Customer;

namespace Galsavel.Sinapsis.Core.Domain.Bidding
{
    public class BiddingCustomer<T> : DomainBase<T>
    {
        public virtual T BiddingCustomerID { get; set; }

        public virtual Bidding<T> Bidding { get; set; }

        public virtual Customer<T> Customer { get; set; }
    }
}
