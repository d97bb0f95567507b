/*
 * Exercises the repository of a user's bidding draft, covering both the name-value rows it keeps
 * per user and the product lines of the draft. The first test adds two rows for one user and reads
 * them by ID, by entity name, by user with paging, and by row ID. The second test adds, changes
 * and removes a product line, reading it back each time through the product repository's list for
 * that user.
 */
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.Tests.Product;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Bidding
{
    [Collection("Database")]
    public class BiddingWorkDataDataTests
    {
        static BiddingWorkDataData<BiddingWorkData<Guid>> Data() => new BiddingWorkDataData<BiddingWorkData<Guid>>(Guid.NewGuid());

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var user = Guid.NewGuid();
            var data = Data();
            var input = new BiddingWorkData<Guid> { BiddingWorkDataUserID = user, BiddingWorkDataEntity = "BiddingName", BiddingWorkDataValue = "First" };
            input.BiddingWorkDataID = data.Add(input).BiddingWorkDataID;
            // A second row for the same user lets the paged list show one row while its Total
            // counts both.
            var other = data.Add(new BiddingWorkData<Guid> { BiddingWorkDataUserID = user, BiddingWorkDataEntity = "CategoryID", BiddingWorkDataValue = "x" });

            var read = data.Get(input.BiddingWorkDataID);
            // Guid.Empty for the row ID together with an entity name narrows the list to that
            // entity.
            var ofEntity = data.GetListByOtherValues(user, Guid.Empty, "BiddingName");
            var ofUser = data.GetListByOtherValues(user, Guid.Empty, null, new GridOptions { Page = 1, PageSize = 1 });
            // Passing other's ID narrows the list to that single row.
            var one = data.GetListByOtherValues(user, other.BiddingWorkDataID, null);
            input.BiddingWorkDataValue = "Second";
            data.Update(input);
            var changed = data.Get(input.BiddingWorkDataID);
            data.Delete(input);

            Assert.Equal("BiddingName", read.BiddingWorkDataEntity);
            Assert.Equal(user, read.BiddingWorkDataUserID);
            Assert.Equal("First", read.BiddingWorkDataValue);
            Assert.Equal(input.BiddingWorkDataID, Assert.Single(ofEntity.Data).BiddingWorkDataID);
            Assert.Single(ofUser.Data);
            Assert.Equal(2, ofUser.Total);
            Assert.Equal("CategoryID", Assert.Single(one.Data).BiddingWorkDataEntity);
            Assert.Equal("Second", changed.BiddingWorkDataValue);
            // After Delete, Get is expected to return an empty row whose ID is Guid.Empty rather
            // than null.
            Assert.Equal(Guid.Empty, data.Get(input.BiddingWorkDataID).BiddingWorkDataID);
            // The row is gone, so updating or deleting it again changes no row.
            Assert.Throws<ApplicationException>(() => data.Update(input));
            Assert.Throws<ApplicationException>(() => data.Delete(input));
        }

        /// <summary>
        /// The line is tied to the user's Guid through Identifier and to the product, with an empty
        /// Bidding because no bidding exists yet.
        /// </summary>
        [Fact]
        public void ProductLinesOfADraftAreAddedChangedAndRemovedBySkuAndToken()
        {
            var product = ProductDataTests.AddProduct(Guid.NewGuid().ToString());
            var user = Guid.NewGuid();
            var data = Data();
            var line = new BiddingProduct<Guid> { Identifier = user, Bidding = new Bidding<Guid>(), Product = product, BiddingProductQuantity = 5, BiddingProductComment = "Line" };
            var products = ProductDataTests.Data();

            data.InsertBiddingWorkDataIndividualProduct(line);
            // Single relies on the user being new, so the draft holds only this line.
            var added = products.GetListByOtherValues(user).Data.Single();
            // No manufacturer was set on insert, so the first listing shows Guid.Empty; the update
            // then sets the product's own manufacturer and marks it required.
            line.ManufacturerID = product.Manufacturer.ManufacturerID;
            line.ManufacturerRequired = true;
            data.UpdateBiddingWorkDataIndividualProduct(line);
            var changed = products.GetListByOtherValues(user, Guid.Empty, null, new GridOptions { Page = 1, PageSize = 10 });
            data.DeleteBiddingWorkDataIndividualProduct(line);

            // The draft's products are listed by ProductData.GetListByOtherValues with the line's manufacturer.
            Assert.Equal(product.ProductID, added.ProductID);
            Assert.Equal(Guid.Empty, added.Manufacturer.ManufacturerID);
            Assert.Equal(product.Manufacturer.ManufacturerID, Assert.Single(changed.Data).Manufacturer.ManufacturerID);
            Assert.Equal(1, changed.Total);
            Assert.Empty(products.GetListByOtherValues(user).Data);
            Assert.Throws<ApplicationException>(() => data.UpdateBiddingWorkDataIndividualProduct(line));
            Assert.Throws<ApplicationException>(() => data.DeleteBiddingWorkDataIndividualProduct(line));
            // A fresh SKU matches no product, so inserting a line for it is expected to throw.
            line.Product = new Product<Guid> { ProductSKU = "SKU-" + Guid.NewGuid() };
            Assert.Throws<ApplicationException>(() => data.InsertBiddingWorkDataIndividualProduct(line));
        }
    }
}
