/*
 * Tests the repository of links between an INVIMA row and a product. Products come from
 * ProductSupplierProductDataTests.AddProduct and the INVIMA row from INVIMADataTests.AddINVIMA.
 * One test adds the link, then reads it, lists it, repoints it at a second product and deletes it.
 * The other test checks that update and delete of an unknown id throw ApplicationException.
 */
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Product
{
    [Collection("Database")]
    public class INVIMAProductDataTests
    {
        /// <summary>
        /// Each call makes a repository for a new random company id, so a test keeps one instance
        /// in data for all of its steps.
        /// </summary>
        static INVIMAProductData<INVIMAProduct<Guid>> Data() => new INVIMAProductData<INVIMAProduct<Guid>>(Guid.NewGuid());

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            // The out value is discarded, because only the product is needed.
            var product = ProductSupplierProductDataTests.AddProduct(out _);
            var other = ProductSupplierProductDataTests.AddProduct(out _);
            var link = new INVIMAProduct<Guid> { INVIMA = INVIMADataTests.AddINVIMA(), Product = product };
            var data = Data();
            // The new id is copied back into the link so that the later Get, Update and Delete
            // target the stored row.
            link.INVIMAProductID = data.Add(link).INVIMAProductID;

            var read = data.Get(link.INVIMAProductID);
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { PageSize = 1 });
            // Only the product side changes, so the update must move the link to the other product
            // while the INVIMA stays the same.
            link.Product = other;
            data.Update(link);
            var updated = data.Get(link.INVIMAProductID);
            data.Delete(link);

            Assert.Equal(link.INVIMA.INVIMAID, read.INVIMA.INVIMAID);
            Assert.Equal(product.ProductID, read.Product.ProductID);
            Assert.Contains(all.Data, l => l.INVIMAProductID == link.INVIMAProductID && l.Product.ProductID == product.ProductID);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(other.ProductID, updated.Product.ProductID);
            // After the delete, Get gives an object whose id is the empty Guid.
            Assert.Equal(Guid.Empty, data.Get(link.INVIMAProductID).INVIMAProductID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // The nested objects are present but empty; the random id is what makes both calls
            // fail.
            var unknown = new INVIMAProduct<Guid> { INVIMAProductID = Guid.NewGuid(), INVIMA = new INVIMA<Guid>(), Product = new Product<Guid>() };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
