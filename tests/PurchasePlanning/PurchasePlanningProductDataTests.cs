/*
 * Tests PurchasePlanningProductData, the product lines of a planning. Plannings are created with
 * PurchasePlanningDataTests.AddPlanning on products from the Db fixture. The tests read lines by
 * planning together with their product, category, type and package unit, list and page all lines,
 * and delete one. They also check the filter of the paged query, which accepts field names in
 * dotted or bracketed form.
 */
using Galsavel.Sinapsis.Core.Domain.PurchasePlanning;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Db = Galsavel.Sinapsis.Data.Tests.PurchaseOrder.Db;

namespace Galsavel.Sinapsis.Data.Tests.PurchasePlanning
{
    [Collection("Database")]
    public class PurchasePlanningProductDataTests
    {
        /// <summary>
        /// Each call builds a new instance under a random company id.
        /// </summary>
        static PurchasePlanningProductData<PurchasePlanningProduct<Guid>, PurchasePlanningProduct<Guid>> Data()
            => new PurchasePlanningProductData<PurchasePlanningProduct<Guid>, PurchasePlanningProduct<Guid>>(Guid.NewGuid());

        [Fact]
        public void TheProductsOfAPlanningTheListsAndDelete()
        {
            var db = new Db();
            Guid a = db.Product("A" + db.Tag), b = db.Product("B" + db.Tag);
            // Product a has a consumption of 10.5, 20 to buy and 3 available. Product b has 1, 2
            // and 0.
            var planning = PurchasePlanningDataTests.AddPlanning("PP-" + db.Tag, (a, 10.5m, 20m, 3m), (b, 1m, 2m, 0m));
            var data = Data();

            var ofPlanning = data.GetListByIdOptionTwo(planning).Data.ToList();
            var ofPlanningPaged = data.GetListByIdOptionTwo(planning, new GridOptions());
            var all = data.GetList();
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            // Get looks the planning up but maps no column: the model comes back empty.
            var got = data.Get(planning);
            data.Delete(ofPlanning[0]);

            Assert.Equal(2, ofPlanning.Count);
            var first = ofPlanning[0];
            // AlertType comes from the planning header, which AddPlanning sets to 2.
            Assert.True(first.ProductID == a && first.PurchasePlanningID == planning && first.AlertType == 2);
            // The decimals written as JSON numbers come back unchanged.
            Assert.True(first.PurchasePlanningProductConsumption == 10.5m && first.PurchasePlanningProductQuantityToBuy == 20m && first.PurchasePlanningProductQuantityAvailable == 3m);
            Assert.Equal("Product A" + db.Tag, first.Product.ProductName);
            Assert.Equal("Category " + db.Tag, first.Product.Category.CategoryName);
            Assert.Equal("Type A" + db.Tag, first.Product.ProductType.ProductTypeName);
            Assert.Equal("Box A" + db.Tag, first.Product.PackageUnit.PackageUnitName);
            Assert.Equal(2, ofPlanningPaged.Total);
            Assert.Contains(all.Data, p => p.ProductID == b && p.PurchasePlanningID == planning);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(Guid.Empty, got.PurchasePlanningProductID);
            // After the first line is deleted, only b's line remains.
            Assert.Equal(b, data.GetListByIdOptionTwo(planning).Data.Single().ProductID);
            // Deleting the same line again finds no row and throws.
            Assert.Throws<ApplicationException>(() => data.Delete(ofPlanning[0]));
        }

        [Fact]
        public void GetListPagingQueryFiltersThePageAndTheCount()
        {
            var db = new Db();
            Guid a = db.Product("A" + db.Tag), b = db.Product("B" + db.Tag);
            PurchasePlanningDataTests.AddPlanning("PP-" + db.Tag, (a, 1m, 2m, 3m), (b, 1m, 2m, 3m));
            var byName = new QueryDefinition { QueryData = new List<QueryValues> { new QueryValues { Field = "Product.ProductName", Value = "Product A" + db.Tag } } };
            // Two filters apply together. A value of "Box" matches both package units, whose names
            // begin with it.
            var byTwo = new QueryDefinition { QueryData = new List<QueryValues> {
                new QueryValues { Field = "[Category].[CategoryName]", Value = "Category " + db.Tag },
                new QueryValues { Field = "PackageUnit.PackageUnitName", Value = "Box" } } };
            // A value containing a single quote must run as an ordinary value. It matches nothing.
            var quoted = new QueryDefinition { QueryData = new List<QueryValues> { new QueryValues { Field = "Product.ProductName", Value = "O'Neil " + db.Tag } } };

            var one = Data().GetListPagingQuery(byName, new GridOptions { Page = 1, PageSize = 10 });
            var both = Data().GetListPagingQuery(byTwo, new GridOptions { Page = 1, PageSize = 1 });
            var unpaged = Data().GetListPagingQuery(byName);
            var none = Data().GetListPagingQuery(quoted, new GridOptions());

            Assert.Equal(a, one.Data.Single().ProductID);
            Assert.Equal(1, one.Total);
            Assert.Single(both.Data);
            // A page size of 1 returns one of the two matches, while Total counts both.
            Assert.Equal(2, both.Total);
            // Without grid options the list is not filtered, but the count is.
            Assert.Contains(unpaged.Data, p => p.ProductID == b);
            Assert.Equal(1, unpaged.Total);
            Assert.Empty(none.Data);
            // The quoted value gives an empty page and a count of zero.
            Assert.Equal(0, none.Total);
        }
    }
}
