/*
 * Attaches one podium criterion to a bidding with its weight, held as a decimal, and the
 * FirstUnequal and SecondUnequal flags.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;

namespace Galsavel.Sinapsis.Core.Domain.Bidding
{
    public class BiddingPodiumCriteria<T> : DomainBase<T>
    {
        public virtual T BiddingPodiumCriteriaID { get; set; }

        public virtual Bidding<T> Bidding { get; set; }

        public virtual bool BiddingPodiumCriteriaFirstUnequal { get; set; }

        public virtual bool BiddingPodiumCriteriaSecondUnequal { get; set; }

        public virtual decimal BiddingPodiumCriteriaWeight { get; set; }

        public virtual PodiumCriteria<T> PodiumCriteria { get; set; }
    }
}
