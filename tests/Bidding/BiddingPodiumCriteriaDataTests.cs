/*
 * Exercises the repository that links a bidding to a podium criterion with a weight and two
 * unequal flags. The test adds a bidding and two criteria, then saves a link with weight 35.5 and
 * the first flag set. It reads the link through Get and the lists, then updates the criterion,
 * weight and second flag. Finally it deletes the link and checks that repeating Update or Delete
 * throws.
 */
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Bidding
{
    [Collection("Database")]
    public class BiddingPodiumCriteriaDataTests
    {
        static BiddingPodiumCriteriaData<BiddingPodiumCriteria<Guid>> Data() => new BiddingPodiumCriteriaData<BiddingPodiumCriteria<Guid>>(Guid.NewGuid());

        /// <summary>
        /// Adds a criterion through its own repository and copies the returned id back, so the
        /// object can be used as a reference in a link.
        /// </summary>
        static PodiumCriteria<Guid> AddCriteria(string name)
        {
            var criteria = new PodiumCriteria<Guid> { PodiumCriteriaName = name };
            criteria.PodiumCriteriaID = new PodiumCriteriaData<PodiumCriteria<Guid>>().Add(criteria).PodiumCriteriaID;
            return criteria;
        }

        [Fact]
        public void AddGetListsUpdateAndDelete()
        {
            var user = Guid.NewGuid();
            var bidding = new Bidding<Guid> { BiddingID = BiddingDataTests.AddBidding(user) };
            var criteria = AddCriteria("Criteria " + user);
            var other = AddCriteria("Other " + user);
            var data = Data();
            // BiddingPodiumCriteriaSecondUnequal is left unset, so it is expected to read back as
            // false.
            var input = new BiddingPodiumCriteria<Guid> { Bidding = bidding, PodiumCriteria = criteria, BiddingPodiumCriteriaWeight = 35.5m, BiddingPodiumCriteriaFirstUnequal = true };
            input.BiddingPodiumCriteriaID = data.Add(input).BiddingPodiumCriteriaID;

            var read = data.Get(input.BiddingPodiumCriteriaID);
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            var ofBidding = data.GetListByIdOptionTwo(bidding.BiddingID);
            // The bidding has exactly one link, so a page of size 1 holds it and Total is 1.
            var ofBiddingPage = data.GetListByIdOptionTwo(bidding.BiddingID, new GridOptions { Page = 1, PageSize = 1 });
            input.PodiumCriteria = other;
            input.BiddingPodiumCriteriaWeight = 99m;
            input.BiddingPodiumCriteriaSecondUnequal = true;
            // Update changes three fields at once: the criterion becomes other, the weight becomes
            // 99 and the second flag becomes true. The first flag stays true.
            data.Update(input);
            var changed = data.Get(input.BiddingPodiumCriteriaID);
            data.Delete(input);

            Assert.Equal(input.BiddingPodiumCriteriaID, read.BiddingPodiumCriteriaID);
            Assert.Equal(35.5m, read.BiddingPodiumCriteriaWeight);
            Assert.True(read.BiddingPodiumCriteriaFirstUnequal);
            Assert.False(read.BiddingPodiumCriteriaSecondUnequal);
            Assert.Equal("Bidding " + user, read.Bidding.BiddingName);
            Assert.Equal("Criteria " + user, read.PodiumCriteria.PodiumCriteriaName);
            Assert.Contains(all.Data, c => c.BiddingPodiumCriteriaID == input.BiddingPodiumCriteriaID);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            var listed = Assert.Single(ofBidding.Data);
            Assert.Equal(35.5m, listed.BiddingPodiumCriteriaWeight);
            Assert.Equal(bidding.BiddingID, listed.Bidding.BiddingID);
            Assert.Equal("Criteria " + user, listed.PodiumCriteria.PodiumCriteriaName);
            Assert.Equal(input.BiddingPodiumCriteriaID, Assert.Single(ofBiddingPage.Data).BiddingPodiumCriteriaID);
            Assert.Equal(1, ofBiddingPage.Total);
            Assert.Equal("Other " + user, changed.PodiumCriteria.PodiumCriteriaName);
            Assert.True(changed.BiddingPodiumCriteriaSecondUnequal);
            Assert.Equal(99m, changed.BiddingPodiumCriteriaWeight);
            // Get of a deleted id returns an object with Guid.Empty as its id.
            Assert.Equal(Guid.Empty, data.Get(input.BiddingPodiumCriteriaID).BiddingPodiumCriteriaID);
            // The row is gone, so updating or deleting it again changes no row.
            Assert.Throws<ApplicationException>(() => data.Update(input));
            Assert.Throws<ApplicationException>(() => data.Delete(input));
        }
    }
}
