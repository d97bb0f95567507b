/*
 * Runs SupplierProductData against the database. The first test takes one product through add,
 * read, full and paged listing, listing by supplier, SKU lookups, rename and delete, and checks
 * every result at the end. The second test expects Update and Delete of an ID that was never
 * stored to throw ApplicationException. AddSupplierProduct is shared with
 * SupplierProductVariableDataTests. It builds a fresh product type and a product whose SKU and
 * name carry a new GUID, so repeated runs don't collide. A supplier reaches the product only once
 * a SupplierCategory row links that supplier to the product's category.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.Tests.IFF;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Supplier
{
    /// <summary>
    /// Classes in the same xUnit collection run one after another, not in parallel. Counts such as
    /// page.Total versus the unpaged list therefore aren't disturbed by rows that other tests add
    /// at the same moment.
    /// </summary>
    [Collection("Database")]
    public class SupplierProductDataTests
    {
        /// <summary>
        /// Adds a supplier product in the category and returns it with the ID that came back.
        /// </summary>
        internal static SupplierProduct<Guid> AddSupplierProduct(Category<Guid> category)
        {
            // The product type is stored first because the product refers to it. The object that
            // Add returns becomes the product's type.
            var type = new ProductTypeData<ProductType<Guid>>().Add(new ProductType<Guid> { ProductTypeName = "Type " + Guid.NewGuid() });
            var product = new SupplierProduct<Guid> { SupplierProductSKU = "SKU " + Guid.NewGuid(), SupplierProductName = "Product " + Guid.NewGuid(), SupplierProductLookUp = "look up", ProductType = type, SupplierProductState = true, Category = category };
            // Only the ID is taken from Add's result. The caller's own field values stay on the
            // returned product for later comparisons.
            product.SupplierProductID = new SupplierProductData<SupplierProduct<Guid>>().Add(product).SupplierProductID;
            return product;
        }

        [Fact]
        public void AddGetListsLookUpsUpdateAndDelete()
        {
            var categoryName = "Category " + Guid.NewGuid();
            var category = CategoryDataTests.AddCategory(categoryName, 1);
            var product = AddSupplierProduct(category);
            // A supplier's products are those in the categories the supplier holds.
            var supplier = SupplierDataTests.AddSupplier();
            SupplierCategoryDataTests.Data().Add(new SupplierCategory<Guid> { Supplier = supplier, Category = category });
            var data = new SupplierProductData<SupplierProduct<Guid>>();

            // Every call, Delete included, runs before the first assertion, so the product is
            // already removed when an expectation fails.
            var read = data.Get(product.SupplierProductID);
            var all = data.GetList(null);
            // With PageSize 1 the page must hold exactly one row, while its Total must equal the
            // count of the unpaged list.
            var page = data.GetList(new GridOptions { PageSize = 1 });
            // Null options and an empty GridOptions are both scoped to the supplier. The supplier
            // holds only the new category, which holds only this product, so each call must return
            // exactly one row.
            var mine = data.GetListByIdOptionOne(supplier.SupplierID, null);
            var minePage = data.GetListByIdOptionOne(supplier.SupplierID, new GridOptions());
            var bySku = data.GetSupplierProductBySKU(product.SupplierProductSKU);
            var byName = data.GetSupplierProductBySKUandName(product.SupplierProductSKU, product.SupplierProductName, supplier.SupplierID);
            // A second, freshly added supplier holds no categories. Asking with the same SKU and
            // name under that supplier must give back an object whose ID is Guid.Empty, not null.
            var otherSupplier = data.GetSupplierProductBySKUandName(product.SupplierProductSKU, product.SupplierProductName, SupplierDataTests.AddSupplier().SupplierID);
            product.SupplierProductName = "Renamed " + Guid.NewGuid();
            data.Update(product);
            var updated = data.Get(product.SupplierProductID);
            data.Delete(product);

            Assert.Equal(product.SupplierProductSKU, read.SupplierProductSKU);
            Assert.Equal("look up", read.SupplierProductLookUp);
            Assert.Equal(product.ProductType.ProductTypeID, read.ProductType.ProductTypeID);
            Assert.Equal(category.CategoryID, read.Category.CategoryID);
            Assert.True(read.SupplierProductState);
            Assert.Contains(all.Data, p => p.SupplierProductID == product.SupplierProductID);
            Assert.Single(page.Data);
            // Total of the paged call counts all rows. A size-1 page against a longer list still
            // reports the full count.
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(categoryName, Assert.Single(mine.Data).Category.CategoryName);
            Assert.Equal(1, minePage.Total);
            Assert.Equal(product.SupplierProductID, bySku.SupplierProductID);
            Assert.Equal(product.SupplierProductID, byName.SupplierProductID);
            Assert.Equal(Guid.Empty, otherSupplier.SupplierProductID);
            Assert.Equal(product.SupplierProductName, updated.SupplierProductName);
            // After Delete, Get is expected to return an empty object with Guid.Empty as its ID,
            // not null and not an exception.
            Assert.Equal(Guid.Empty, data.Get(product.SupplierProductID).SupplierProductID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // A random GUID matches no stored row. SKU and name are filled only so the entity is
            // complete.
            var unknown = new SupplierProduct<Guid> { SupplierProductID = Guid.NewGuid(), SupplierProductSKU = "none", SupplierProductName = "none" };

            Assert.Throws<ApplicationException>(() => new SupplierProductData<SupplierProduct<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new SupplierProductData<SupplierProduct<Guid>>().Delete(unknown));
        }
    }
}
