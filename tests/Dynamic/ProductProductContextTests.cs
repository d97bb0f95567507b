/*
 * Reads one product, stored by ProductDataTests.AddProduct under a Guid tag, through
 * ProductProductContext in two ways and compares what each conversion fills in. The first is the
 * grid view, whose row carries the names of the joined type, unit, maker, category and tax. The
 * second is the product table reached through GetTable. Both are found by a ProductName equal to
 * the tag.
 */
using Galsavel.Sinapsis.Data.SqlServer.Dynamic.Models;
using Galsavel.Sinapsis.Data.Tests.Product;
using System;
using Xunit;
using static Galsavel.Sinapsis.Data.Tests.Dynamic.ExpressionDynamicTests;

namespace Galsavel.Sinapsis.Data.Tests.Dynamic
{
    [Collection("Database")]
    public class ProductProductContextTests
    {
        [Fact]
        public void TheGridViewCarriesTheJoinedNamesAndTheTableConvertsWithItsLookups()
        {
            var tag = Guid.NewGuid().ToString();
            // The asserts below expect AddProduct to name the product after the tag and its
            // related rows as "Type " + tag, "Unit " + tag and so on.
            var added = ProductDataTests.AddProduct(tag);

            using (var context = new ProductProductContext(Connection()))
            {
                // The raw view row is kept so its joined name columns can be checked before
                // conversion.
                var row = Read(context.View_ProductGrid, "ProductName", tag);
                var grid = row.ConvertBasType();
                var product = Read(context.GetTable<ProductTable>(), "ProductName", tag).ConvertBasType();

                Assert.Equal(added.ProductID, row.ProductID);
                Assert.Equal("Type " + tag, row.ProductTypeName);
                Assert.Equal("Unit " + tag, row.PackageUnitName);
                Assert.Equal("Maker " + tag, row.ManufacturerName);
                Assert.Equal("Category " + tag, row.CategoryName);
                Assert.Equal("Tax " + tag, row.TypeSaleTaxName);
                // The view's conversion fills the related objects with their names only.
                Assert.Equal("Category " + tag, grid.Category.CategoryName);
                Assert.Equal(Guid.Empty, grid.Category.CategoryID);
                Assert.Equal("Look " + tag, grid.ProductLookUp);
                Assert.True(grid.ProductPriceControl);
                // The table's conversion loads each lookup through its association.
                Assert.Equal(added.ProductSKU, product.ProductSKU);
                Assert.Equal(added.ProductType.ProductTypeID, product.ProductType.ProductTypeID);
                Assert.Equal("Unit " + tag, product.PackageUnit.PackageUnitName);
                // The percent of 19 comes from the tax row that AddProduct stored, showing that
                // the whole tax row was loaded, not just its name.
                Assert.Equal(19m, product.TypeSaleTax.TypeSaleTaxPercent);
                Assert.True(product.TypeSaleTax.TypeSaleTaxState);
                Assert.Equal("Maker " + tag, product.Manufacturer.ManufacturerName);
                Assert.Equal(added.Category.CategoryID, product.Category.CategoryID);
            }
        }
    }
}
