/*
 * Tests the repository of links between an INVIMA row and a supplier's product. Two supplier
 * products are created under one category made with CategoryDataTests.AddCategory, and an INVIMA
 * row comes from INVIMADataTests.AddINVIMA. The link is added, read, listed, moved to the second
 * supplier product and deleted. The second test checks that update and delete of an unknown id
 * throw ApplicationException.
 */
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.Tests.IFF;
using Galsavel.Sinapsis.Data.Tests.Supplier;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Product
{
    [Collection("Database")]
    public class INVIMASupplierProductDataTests
    {
        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            // One category serves both supplier products, so the only difference between them is
            // the row itself.
            var category = CategoryDataTests.AddCategory("Category " + Guid.NewGuid(), 1);
            var product = SupplierProductDataTests.AddSupplierProduct(category);
            var other = SupplierProductDataTests.AddSupplierProduct(category);
            var link = new INVIMASupplierProduct<Guid> { INVIMA = INVIMADataTests.AddINVIMA(), SupplierProduct = product };
            var data = new INVIMASupplierProductData<INVIMASupplierProduct<Guid>>();
            // The id returned by Add is stored in the link, so Get, Update and Delete use the
            // saved row.
            link.INVIMASupplierProductID = data.Add(link).INVIMASupplierProductID;

            var read = data.Get(link.INVIMASupplierProductID);
            var all = data.GetList(null);
            // Page is left unset and PageSize is 1, which must still give one row and a Total
            // equal to the full list count.
            var page = data.GetList(new GridOptions { PageSize = 1 });
            // Only SupplierProduct changes, so the update must carry the new supplier product's id
            // into the row.
            link.SupplierProduct = other;
            data.Update(link);
            var updated = data.Get(link.INVIMASupplierProductID);
            data.Delete(link);

            Assert.Equal(link.INVIMA.INVIMAID, read.INVIMA.INVIMAID);
            Assert.Equal(product.SupplierProductID, read.SupplierProduct.SupplierProductID);
            Assert.Contains(all.Data, l => l.INVIMASupplierProductID == link.INVIMASupplierProductID);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(other.SupplierProductID, updated.SupplierProduct.SupplierProductID);
            // Once the link is deleted, Get returns an object whose id is the empty Guid.
            Assert.Equal(Guid.Empty, data.Get(link.INVIMASupplierProductID).INVIMASupplierProductID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // The empty nested objects sit alongside a random id, which matches no row, so both
            // calls throw.
            var unknown = new INVIMASupplierProduct<Guid> { INVIMASupplierProductID = Guid.NewGuid(), INVIMA = new INVIMA<Guid>(), SupplierProduct = new SupplierProduct<Guid>() };

            Assert.Throws<ApplicationException>(() => new INVIMASupplierProductData<INVIMASupplierProduct<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new INVIMASupplierProductData<INVIMASupplierProduct<Guid>>().Delete(unknown));
        }
    }
}
