/*
 * Tests the product repository, whose six type arguments are the product and the kinds of row it
 * refers to. Data builds it for a fresh company id. NewProduct creates the type, package unit,
 * sale tax, manufacturer and category rows through their own repositories, naming them with a
 * shared tag so that reads can be checked by name; AddProduct also stores the product. The tests
 * cover the add, read, update and delete cycle, lists by type, by a bidding's categories and by
 * SKU, CreateMasive, UpdateMasive, UpdateLastInfo, and CargueArchivo loading XML elements.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.Tests.Bidding;
using Galsavel.Sinapsis.Data.Tests.IFF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Product
{
    [Collection("Database")]
    public class ProductDataTests
    {
        /// <summary>
        /// Each call returns a repository for a new random company id; the SKU searches in these
        /// tests pass empty Guids for the other filters.
        /// </summary>
        internal static ProductData<Product<Guid>, ProductType<Guid>, PackageUnit<Guid>, TypeSaleTax<Guid>, Manufacturer<Guid>, Category<Guid>> Data()
            => new ProductData<Product<Guid>, ProductType<Guid>, PackageUnit<Guid>, TypeSaleTax<Guid>, Manufacturer<Guid>, Category<Guid>>(Guid.NewGuid());

        /// <summary>A product whose type, package unit, sale tax, manufacturer and category are new rows named "<kind> <tag>".</summary>
        internal static Product<Guid> NewProduct(string tag, Category<Guid> category = null)
        {
            // The SKU is "SKU-" followed by a Guid in N format (32 hex digits, no dashes), so it
            // is unique per call. A category passed in is reused; with null, a new one named
            // "Category <tag>" is made.
            return new Product<Guid>
            {
                ProductSKU = "SKU-" + Guid.NewGuid().ToString("N"),
                ProductName = "Product " + tag,
                ProductLookUp = "Look " + tag,
                ProductType = new ProductTypeData<ProductType<Guid>>().Add(new ProductType<Guid> { ProductTypeName = "Type " + tag }),
                PackageUnit = new PackageUnitData<PackageUnit<Guid>>().Add(new PackageUnit<Guid> { PackageUnitName = "Unit " + tag }),
                TypeSaleTax = TypeSaleTaxDataTests.AddTax("Tax " + tag, 19m),
                Manufacturer = new ManufacturerData<Manufacturer<Guid>>().Add(new Manufacturer<Guid> { ManufacturerName = "Maker " + tag }),
                Category = category ?? CategoryDataTests.AddCategory("Category " + tag, 1),
                ProductPriceControl = true,
                ProductState = true,
                LastPrice = 12.5m,
                LastQuantity = 3,
            };
        }

        /// <summary>
        /// Stores the product and copies the new id back into the object, which still holds the
        /// related rows made by NewProduct.
        /// </summary>
        internal static Product<Guid> AddProduct(string tag, Category<Guid> category = null)
        {
            var product = NewProduct(tag, category);
            product.ProductID = Data().Add(product).ProductID;
            return product;
        }

        [Fact]
        public void AddGetUpdateAndDelete()
        {
            var tag = Guid.NewGuid().ToString();
            var product = NewProduct(tag);
            var data = Data();
            // Only the id is taken from Add, so product keeps its own related objects for the
            // update below.
            product.ProductID = data.Add(product).ProductID;
            var read = data.Get(product.ProductID);
            product.ProductName = "Renamed " + tag;
            product.LastPrice = 99.75m;
            // The whole product is sent with a new name and price; its related rows are unchanged.
            data.Update(product);
            var changed = data.Get(product.ProductID);
            data.Delete(product);

            // Get loads the type, unit, tax, manufacturer and category through their repositories.
            Assert.Equal("Product " + tag, read.ProductName);
            Assert.Equal("Type " + tag, read.ProductType.ProductTypeName);
            Assert.Equal("Unit " + tag, read.PackageUnit.PackageUnitName);
            Assert.Equal("Tax " + tag, read.TypeSaleTax.TypeSaleTaxName);
            Assert.Equal("Maker " + tag, read.Manufacturer.ManufacturerName);
            Assert.Equal("Category " + tag, read.Category.CategoryName);
            Assert.True(read.ProductPriceControl && read.ProductState);
            Assert.Equal(12.5m, read.LastPrice);
            Assert.Equal("Renamed " + tag, changed.ProductName);
            Assert.Equal(99.75m, changed.LastPrice);
            Assert.Equal(Guid.Empty, data.Get(product.ProductID).ProductID);
            // The row is gone, so updating or deleting it again changes no row.
            Assert.Throws<ApplicationException>(() => data.Update(product));
            Assert.Throws<ApplicationException>(() => data.Delete(product));
        }

        [Fact]
        public void ListsPlainPagedByTypeByTheCategoriesOfABiddingAndBySku()
        {
            var tag = Guid.NewGuid().ToString();
            var product = AddProduct(tag);
            // A bidding under the product's category, so the query by the bidding's categories
            // must find this product.
            var bidding = BiddingDataTests.AddBidding(Guid.NewGuid(), product.Category.CategoryID);
            var data = Data();

            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            // The product type is new and held only by this product, so filtering by its id gives
            // exactly one row.
            var ofType = data.GetListByIdOptionTwo(product.ProductType.ProductTypeID);
            var ofTypePage = data.GetListByIdOptionTwo(product.ProductType.ProductTypeID, new GridOptions { Page = 1, PageSize = 10 });
            var ofBidding = data.GetListByIdOptionOne(bidding);
            var ofBiddingPage = data.GetListByIdOptionOne(bidding, new GridOptions { Page = 1, PageSize = 10 });
            // Substring(4) drops the "SKU-" prefix, so searching with only part of the SKU must
            // still find the product. For example, "SKU-abc…" becomes "abc…".
            var bySku = data.GetListByOtherValues(Guid.Empty, Guid.Empty, product.ProductSKU.Substring(4));

            var listed = all.Data.Single(p => p.ProductID == product.ProductID);
            Assert.Equal(product.ProductSKU, listed.ProductSKU);
            Assert.Equal("Maker " + tag, listed.Manufacturer.ManufacturerName);
            Assert.Equal("Category " + tag, listed.Category.CategoryName);
            Assert.Equal("Tax " + tag, listed.TypeSaleTax.TypeSaleTaxName);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            // Assert.Single returns the lone element, so its id can be compared in the same line.
            Assert.Equal(product.ProductID, Assert.Single(ofType.Data).ProductID);
            Assert.Equal("Unit " + tag, ofType.Data.First().PackageUnit.PackageUnitName);
            Assert.Equal(1, ofTypePage.Total);
            // The products of a user's bidding draft (GetListByOtherValues(user)): BiddingWorkDataDataTests.
            Assert.Equal(product.ProductSKU, Assert.Single(ofBidding.Data).ProductSKU);
            Assert.Equal(product.Manufacturer.ManufacturerID, ofBidding.Data.First().Manufacturer.ManufacturerID);
            Assert.Equal(1, ofBiddingPage.Total);
            Assert.Equal(product.ProductName, Assert.Single(bySku.Data).ProductName);
        }

        [Fact]
        public void MassiveAddUpdateAndLastInfo()
        {
            var tag = Guid.NewGuid().ToString();
            var data = Data();
            // CreateMasive takes the names of the type, unit, tax, manufacturer and category, which Get gives.
            var names = data.Get(AddProduct(tag).ProductID);
            // Clearing the id and giving a new SKU turns the read product into a new one that
            // names the existing type, unit, tax, manufacturer and category.
            names.ProductID = Guid.Empty;
            names.ProductSKU = "SKU-" + Guid.NewGuid().ToString("N");

            // CreateMasive gives no id back, so the new row is found by searching for its SKU.
            data.CreateMasive(names);
            var id = Assert.Single(data.GetListByOtherValues(Guid.Empty, Guid.Empty, names.ProductSKU).Data).ProductID;
            // UpdateMasive finds the row by SKU; the object carries only the SKU, the name and the
            // state.
            data.UpdateMasive(new Product<Guid> { ProductSKU = names.ProductSKU, ProductName = "Massive " + tag, ProductState = false });
            // UpdateLastInfo finds the row by id and sets the supplier, price and quantity.
            data.UpdateLastInfo(new Product<Guid> { ProductID = id, LastSupplier = "Supplier", LastPrice = 7.25m, LastQuantity = 40 });
            var read = data.Get(id);

            Assert.Equal("Massive " + tag, read.ProductName);
            Assert.False(read.ProductState);
            // The type and category names given to CreateMasive resolved to the rows made for the
            // first product.
            Assert.Equal("Type " + tag, read.ProductType.ProductTypeName);
            Assert.Equal("Category " + tag, read.Category.CategoryName);
            Assert.Equal(7.25m, read.LastPrice);
            Assert.Equal(40, read.LastQuantity);
            // An unknown name or SKU changes no row.
            names.ProductSKU = "SKU-" + Guid.NewGuid();
            // The SKU matches no product and the manufacturer name matches no row, so each massive
            // call changes nothing and throws.
            names.Manufacturer.ManufacturerName = "No maker " + tag;
            Assert.Throws<ApplicationException>(() => data.CreateMasive(names));
            Assert.Throws<ApplicationException>(() => data.UpdateMasive(names));
            // A random id matches no product for UpdateLastInfo.
            Assert.Throws<ApplicationException>(() => data.UpdateLastInfo(new Product<Guid> { ProductID = Guid.NewGuid() }));
        }

        [Fact]
        public void CargueArchivoAddsAndUpdatesTheUploadedProducts()
        {
            var tag = Guid.NewGuid().ToString();
            // NewProduct is used only to create the named type, unit, tax, manufacturer and
            // category rows; this product itself is never stored.
            var names = NewProduct(tag);
            var sku = "SKU-" + Guid.NewGuid().ToString("N");
            var data = Data();

            // A Product element adds a row. Its attributes give the SKU, the name, the names of
            // the related rows, and the two flags as "1" or "0".
            data.CargueArchivo(new List<XElement> { new XElement("Product", new XAttribute("ProductSKU", sku), new XAttribute("ProductName", "Uploaded " + tag),
                new XAttribute("ProductTypeName", "Type " + tag), new XAttribute("PackageUnitName", "Unit " + tag), new XAttribute("TypeSaleTaxName", "Tax " + tag),
                new XAttribute("ManufacturerName", "Maker " + tag), new XAttribute("CategoryName", "Category " + tag),
                new XAttribute("ProductPriceControl", "1"), new XAttribute("ProductState", "1")) }, Guid.NewGuid());
            // The added product is found by its SKU and read again with Get, so that its related
            // rows are loaded.
            var added = data.Get(Assert.Single(data.GetListByOtherValues(Guid.Empty, Guid.Empty, sku).Data).ProductID);
            // A ProductUpdate element changes the row with the same SKU, here its name and state.
            data.CargueArchivo(new List<XElement> { new XElement("ProductUpdate", new XAttribute("ProductSKU", sku), new XAttribute("ProductName", "Changed " + tag),
                new XAttribute("ProductState", "0")) }, Guid.NewGuid());
            var changed = data.Get(added.ProductID);

            Assert.Equal("Uploaded " + tag, added.ProductName);
            // The manufacturer id matches the row NewProduct made, which shows that names in the
            // upload resolve to existing rows.
            Assert.Equal(names.Manufacturer.ManufacturerID, added.Manufacturer.ManufacturerID);
            Assert.Equal("Category " + tag, added.Category.CategoryName);
            Assert.True(added.ProductState);
            Assert.Equal("Changed " + tag, changed.ProductName);
            Assert.False(changed.ProductState);
            // Only the last call's count is checked: an empty list makes no call and throws.
            Assert.Throws<ApplicationException>(() => data.CargueArchivo(new List<XElement>(), Guid.NewGuid()));
        }
    }
}
