/*
 * Exercises the repository of supplier price history for bidding products. The test drafts one
 * product line for a user, builds the bidding from that draft, adds a price for that product and a
 * supplier, and then reads the price back several ways: through Get, the full list, a page, the
 * list of the bidding, and the list of a supplier and bidding line. It then moves the price to
 * another supplier, deletes it, and checks the failures that follow.
 */
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.Tests.Product;
using Galsavel.Sinapsis.Data.Tests.Supplier;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Bidding
{
    [Collection("Database")]
    public class BiddingOfferSupplierPriceHistoricalDataTests
    {
        static BiddingOfferSupplierPriceHistoricalData<BiddingOfferSupplierPriceHistorical<Guid>> Data()
            => new BiddingOfferSupplierPriceHistoricalData<BiddingOfferSupplierPriceHistorical<Guid>>(Guid.NewGuid());

        [Fact]
        public void AddGetListsUpdateAndDelete()
        {
            // A bidding made by the wizard from a draft with one product line.
            var user = Guid.NewGuid();
            // The product is drafted as a line of the user's bidding before AddBidding runs, so
            // the bidding is built with that line.
            var product = ProductDataTests.AddProduct(user.ToString());
            new BiddingWorkDataData<BiddingWorkData<Guid>>(Guid.NewGuid()).InsertBiddingWorkDataIndividualProduct(new BiddingProduct<Guid>
            { Identifier = user, Bidding = new Bidding<Guid>(), Product = product, BiddingProductQuantity = 2 });
            var bidding = BiddingDataTests.AddBidding(user);
            var supplier = SupplierDataTests.AddSupplier();
            var other = SupplierDataTests.AddSupplier();
            var data = Data();
            // The price names its bidding line by bidding ID and product rather than by line ID,
            // and names its supplier through the supplier object.
            var input = new BiddingOfferSupplierPriceHistorical<Guid>
            {
                BiddingProduct = new BiddingProduct<Guid> { Bidding = new Bidding<Guid> { BiddingID = bidding }, Product = product },
                BiddingSupplier = new BiddingSupplier<Guid> { Supplier = supplier },
                BiddingOfferSupplierPriceHistoricalPrice = 10.5m,
                BiddingOfferSupplierPriceHistoricalDate = new DateTime(2024, 3, 4, 5, 6, 7)
            };
            // The new ID is copied onto input so the later Update and Delete target this row.
            input.BiddingOfferSupplierPriceHistoricalID = data.Add(input).BiddingOfferSupplierPriceHistoricalID;

            var read = data.Get(input.BiddingOfferSupplierPriceHistoricalID);
            var all = data.GetList(null);
            // PageSize 1 returns one row while Total still counts every row; the asserts compare
            // that Total with the unpaged count.
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            var ofBidding = data.GetListByIdOptionTwo(bidding);
            var ofBiddingPage = data.GetListByIdOptionTwo(bidding, new GridOptions { Page = 1, PageSize = 1 });
            // The line ID is known only once the bidding's list returns it; Single holds because
            // the bidding is new and has just this one price.
            var line = ofBidding.Data.Single().BiddingProduct.BiddingProductID;
            var ofSupplier = data.GetListByOtherValues(supplier.SupplierID, line);
            var ofSupplierPage = data.GetListByOtherValues(supplier.SupplierID, line, null, new GridOptions { Page = 1, PageSize = 1 });
            // Update moves the price from supplier to other, so other's list gains the row and
            // supplier's list loses it.
            input.BiddingSupplier.Supplier = other;
            data.Update(input);
            // Called with only a supplier ID, the list is not narrowed to one line.
            var moved = data.GetListByOtherValues(other.SupplierID);
            var left = data.GetListByOtherValues(supplier.SupplierID);
            // Every list above was taken before this Delete, so its asserts still see the row.
            data.Delete(input);

            Assert.Equal(input.BiddingOfferSupplierPriceHistoricalID, read.BiddingOfferSupplierPriceHistoricalID);
            Assert.Equal(10.5m, read.BiddingOfferSupplierPriceHistoricalPrice);
            Assert.Equal(new DateTime(2024, 3, 4, 5, 6, 7), read.BiddingOfferSupplierPriceHistoricalDate);
            Assert.Equal(supplier.SupplierID, read.BiddingSupplier.Supplier.SupplierID);
            var fromList = all.Data.Single(h => h.BiddingOfferSupplierPriceHistoricalID == input.BiddingOfferSupplierPriceHistoricalID);
            Assert.Equal(10.5m, fromList.BiddingOfferSupplierPriceHistoricalPrice);
            Assert.Equal(new DateTime(2024, 3, 4, 5, 6, 7), fromList.BiddingOfferSupplierPriceHistoricalDate);
            Assert.Equal(supplier.SupplierID, fromList.BiddingSupplier.Supplier.SupplierID);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Single(page.Data);
            Assert.Equal(10.5m, Assert.Single(ofBiddingPage.Data).BiddingOfferSupplierPriceHistoricalPrice);
            Assert.Equal(1, ofBiddingPage.Total);
            Assert.Equal(input.BiddingOfferSupplierPriceHistoricalID, Assert.Single(ofSupplierPage.Data).BiddingOfferSupplierPriceHistoricalID);
            Assert.Equal(1, ofSupplierPage.Total);
            var listed = ofBidding.Data.Single();
            Assert.Equal(supplier.SupplierName, listed.BiddingSupplier.Supplier.SupplierName);
            Assert.Equal(product.ProductSKU, listed.BiddingProduct.Product.ProductSKU);
            Assert.Equal(10.5m, listed.BiddingOfferSupplierPriceHistoricalPrice);
            Assert.Equal(new DateTime(2024, 3, 4, 5, 6, 7), listed.BiddingOfferSupplierPriceHistoricalDate);
            var bySupplier = Assert.Single(ofSupplier.Data);
            Assert.Equal(input.BiddingOfferSupplierPriceHistoricalID, bySupplier.BiddingOfferSupplierPriceHistoricalID);
            Assert.Equal(bidding, bySupplier.BiddingProduct.Bidding.BiddingID);
            Assert.Equal(input.BiddingOfferSupplierPriceHistoricalID, Assert.Single(moved.Data).BiddingOfferSupplierPriceHistoricalID);
            Assert.Empty(left.Data);
            Assert.Empty(data.GetListByOtherValues(other.SupplierID).Data);
            // The deleted row can't be updated or deleted again, nor a price added for a product the bidding lacks.
            Assert.Throws<ApplicationException>(() => data.Update(input));
            Assert.Throws<ApplicationException>(() => data.Delete(input));
            input.BiddingProduct.Product = new Product<Guid> { ProductSKU = "none" };
            Assert.Throws<ApplicationException>(() => data.Add(input));
        }
    }
}
