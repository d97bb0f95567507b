/*
 * Tests the data class that links a product to a supplier product with a quality and a price,
 * against the database shared by the "Database" test collection. Each row is built with new GUIDs,
 * so the names do not clash with other tests' rows. The main test adds one link and reads it back
 * in several ways: singly, as the company's full list, as a one-row page, and as the list of
 * another company. It then updates and deletes the link and makes every assertion only after all
 * the calls.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.Tests.IFF;
using Galsavel.Sinapsis.Data.Tests.Supplier;
using System;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Product
{
    [Collection("Database")]
    public class ProductSupplierProductDataTests
    {
        /// <summary>
        /// A product with its own sales tax, written with plain SQL.
        /// </summary>
        internal static Product<Guid> AddProduct(out string taxName)
        {
            // The name is returned so the listed row's tax name can be compared with it later.
            taxName = "Tax " + Guid.NewGuid();
            var product = new Product<Guid> { ProductID = Guid.NewGuid(), ProductName = "Product " + Guid.NewGuid(), ProductSKU = "SKU " + Guid.NewGuid() };
            // Parameters are positional and follow the argument order. @p3 is a single new GUID
            // used for the product type, the package unit and the manufacturer. No rows are
            // written for those three. The tax is added first, at 19.
            Sql.Exec("INSERT INTO PRODUCT.Product (ProductID, ProductSKU, ProductName, ProductTypeID, PackageUnitID, TypeSaleTaxID, ProductPriceControl, ManufacturerID, ProductState) VALUES (@p0, @p1, @p2, @p3, @p3, @p4, 0, @p3, 1)",
                product.ProductID, product.ProductSKU, product.ProductName, Guid.NewGuid(), TypeSaleTaxDataTests.AddTax(taxName, 19m).TypeSaleTaxID);
            return product;
        }

        /// <summary>
        /// The quality is stored through its own data class, and the ID in Add's result is what the
        /// link refers to.
        /// </summary>
        static ProductQuality<Guid> AddQuality(int value) => new ProductQualityData<ProductQuality<Guid>>().Add(new ProductQuality<Guid> { ProductQualityValue = value });

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            // The data class is scoped to this company. The asserts expect its list to hold
            // exactly this one link and a new company's list to hold none.
            var companyId = Guid.NewGuid();
            var product = AddProduct(out var taxName);
            var category = CategoryDataTests.AddCategory("Category " + Guid.NewGuid(), 1);
            var supplier = SupplierDataTests.AddSupplier();
            // Ties the supplier to the category the supplier product is created in. The listed row
            // is then expected to show this supplier's name.
            SupplierCategoryDataTests.Data().Add(new SupplierCategory<Guid> { Supplier = supplier, Category = category });
            var link = new ProductSupplierProduct<Guid> { Product = product, SupplierProduct = SupplierProductDataTests.AddSupplierProduct(category), ProductQuality = AddQuality(3), Price = 1250.5m };
            var data = new ProductSupplierProductData<ProductSupplierProduct<Guid>>(companyId);
            // Copies the ID assigned by Add back onto the link, so Get, Update and Delete address
            // the stored row.
            link.ProductSupplierProductID = data.Add(link).ProductSupplierProductID;

            var read = data.Get(link.ProductSupplierProductID);
            var all = data.GetList(null);
            // No page number is set. Total is still expected to be 1, because the company has only
            // this one row.
            var page = data.GetList(new GridOptions { PageSize = 1 });
            var elsewhere = new ProductSupplierProductData<ProductSupplierProduct<Guid>>(Guid.NewGuid()).GetList(null);
            // Swaps in a new quality, so the update can be checked by the stored quality ID
            // following it.
            link.ProductQuality = AddQuality(5);
            data.Update(link);
            var updated = data.Get(link.ProductSupplierProductID);
            data.Delete(link);

            Assert.Equal(product.ProductID, read.Product.ProductID);
            Assert.Equal(link.SupplierProduct.SupplierProductID, read.SupplierProduct.SupplierProductID);
            Assert.Equal(1250.5m, read.Price.Value);
            // The list is the company's, with the product's name, SKU and tax and the supplier's name.
            var listed = Assert.Single(all.Data);
            Assert.Equal(product.ProductName, listed.Product.ProductName);
            Assert.Equal(product.ProductSKU, listed.Product.ProductSKU);
            Assert.Equal(taxName, listed.TypeSaleTax.TypeSaleTaxName);
            Assert.Equal(supplier.SupplierName, listed.SupplierProduct.Supplier.SupplierName);
            Assert.Equal(1250.5m, listed.Price.Value);
            Assert.Equal(1, page.Total);
            Assert.Empty(elsewhere.Data);
            Assert.Equal(link.ProductQuality.ProductQualityID, updated.ProductQuality.ProductQualityID);
            // After Delete, Get gives an entity with an empty ID rather than null.
            Assert.Equal(Guid.Empty, data.Get(link.ProductSupplierProductID).ProductSupplierProductID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new ProductSupplierProduct<Guid> { ProductSupplierProductID = Guid.NewGuid(), ProductQuality = new ProductQuality<Guid>() };
            var data = new ProductSupplierProductData<ProductSupplierProduct<Guid>>(Guid.NewGuid());

            // A random ID matches no row, and both calls are expected to throw rather than change
            // nothing quietly.
            Assert.Throws<ApplicationException>(() => data.Update(unknown));
            Assert.Throws<ApplicationException>(() => data.Delete(unknown));
        }
    }
}
