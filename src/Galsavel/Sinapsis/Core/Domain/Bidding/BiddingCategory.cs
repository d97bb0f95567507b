/*
 * Links one bidding to one category; BiddingCategoryID is the link's own key.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;

namespace Galsavel.Sinapsis.Core.Domain.Bidding
{
    public class BiddingCategory<T> : DomainBase<T>
    {
        public virtual T BiddingCategoryID { get; set; }

        public virtual Bidding<T> Bidding { get; set; }

        public virtual Category<T> Category { get; set; }
    }
}
