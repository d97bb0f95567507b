/*
 * Runs a bidding-category link through its repository's full lifecycle against the database. The
 * test adds a bidding and two categories with helpers from other tests and adds the link. It reads
 * the link through Get and each list method, moves it to the other category, deletes it, and
 * checks that a second update or delete throws. Data builds a fresh repository on each call.
 */
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.Tests.IFF;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Bidding
{
    [Collection("Database")]
    public class BiddingCategoryDataTests
    {
        /// <summary>
        /// Each call passes a new Guid to the constructor. The seven type arguments are the domain
        /// types the repository returns and loads.
        /// </summary>
        static BiddingCategoryData<BiddingCategory<Guid>, Bidding<Guid>, BiddingStatus<Guid>, Currency<Guid>, PaymentMethod<Guid>, Category<Guid>, PurchaseMethod<Guid>> Data()
            => new BiddingCategoryData<BiddingCategory<Guid>, Bidding<Guid>, BiddingStatus<Guid>, Currency<Guid>, PaymentMethod<Guid>, Category<Guid>, PurchaseMethod<Guid>>(Guid.NewGuid());

        [Fact]
        public void AddGetListsUpdateAndDelete()
        {
            var user = Guid.NewGuid();
            var bidding = BiddingDataTests.AddBidding(user);
            var categoryName = "Category " + Guid.NewGuid();
            var category = CategoryDataTests.AddCategory(categoryName, 1);
            var other = CategoryDataTests.AddCategory("Other " + Guid.NewGuid(), 2);
            var data = Data();
            var input = new BiddingCategory<Guid> { Bidding = new Bidding<Guid> { BiddingID = bidding }, Category = category };
            // The id returned by Add is copied into input, because Update and Delete below are
            // called with input itself.
            input.BiddingCategoryID = data.Add(input).BiddingCategoryID;

            var read = data.Get(input.BiddingCategoryID);
            var all = data.GetList(null);
            // Page 1 with size 1 yields one row, but Total counts every link and so matches the
            // unpaged count.
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            var ofBidding = data.GetListByIdOptionTwo(bidding);
            var ofBiddingPage = data.GetListByIdOptionTwo(bidding, new GridOptions { Page = 1, PageSize = 10 });
            var ofBiddingLoaded = data.GetListPaginadoById(bidding, new GridOptions());
            // The bidding has only one category, so page 2 with size 1 starts past the end and is
            // expected to be empty.
            var pastTheLastPage = data.GetListPaginadoById(bidding, new GridOptions { Page = 2, PageSize = 1 });
            input.Category = other;
            data.Update(input);
            var changed = data.Get(input.BiddingCategoryID);
            data.Delete(input);

            // Get and the lists load the bidding and the category through their repositories.
            Assert.Equal("Bidding " + user, read.Bidding.BiddingName);
            Assert.Equal(categoryName, read.Category.CategoryName);
            Assert.Contains(all.Data, c => c.BiddingCategoryID == input.BiddingCategoryID && c.Category.CategoryName == categoryName);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(categoryName, Assert.Single(ofBidding.Data).Category.CategoryName);
            Assert.Equal(1, ofBiddingPage.Total);
            Assert.Equal("Bidding " + user, Assert.Single(ofBiddingLoaded.Data).Bidding.BiddingName);
            Assert.Equal(1, ofBiddingLoaded.Total);
            Assert.Empty(pastTheLastPage.Data);
            Assert.Equal(other.CategoryID, changed.Category.CategoryID);
            // Get of a removed id returns an object whose id is Guid.Empty, not null.
            Assert.Equal(Guid.Empty, data.Get(input.BiddingCategoryID).BiddingCategoryID);
            // The row is gone, so updating or deleting it again changes no row.
            Assert.Throws<ApplicationException>(() => data.Update(input));
            Assert.Throws<ApplicationException>(() => data.Delete(input));
        }
    }
}
