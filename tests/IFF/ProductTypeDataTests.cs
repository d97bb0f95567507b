/*
 * Checks the ProductType data class against the database through one shared data object, making
 * every call first and asserting only at the end. Add, Get, full and paged GetList, Update and
 * Delete are covered. A second test expects ApplicationException when Update or Delete names an
 * unknown ID.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.IFF
{
    [Collection("Database")]
    public class ProductTypeDataTests
    {
        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var data = new ProductTypeData<ProductType<Guid>>();
            var firstName = "ProductType " + Guid.NewGuid();
            var first = data.Add(new ProductType<Guid> { ProductTypeName = firstName });
            var second = data.Add(new ProductType<Guid> { ProductTypeName = "ProductType " + Guid.NewGuid() });

            // read is taken before Update, and the rename targets second, so first keeps its
            // original name in read.
            var read = data.Get(first.ProductTypeID);
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            var name = "Renamed " + Guid.NewGuid();
            data.Update(new ProductType<Guid> { ProductTypeID = second.ProductTypeID, ProductTypeName = name });
            var renamed = data.Get(second.ProductTypeID);
            // Delete takes the whole object, not just its ID.
            data.Delete(first);

            Assert.Equal(first.ProductTypeID, read.ProductTypeID);
            Assert.Equal(firstName, read.ProductTypeName);
            Assert.Contains(all.Data, x => x.ProductTypeID == first.ProductTypeID);
            Assert.Contains(all.Data, x => x.ProductTypeID == second.ProductTypeID);
            Assert.Single(page.Data);
            // The one-row page reports the full row count in Total.
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(name, renamed.ProductTypeName);
            // Deleting first leaves Get returning an object with Guid.Empty as its ID.
            Assert.Equal(Guid.Empty, data.Get(first.ProductTypeID).ProductTypeID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new ProductType<Guid> { ProductTypeID = Guid.NewGuid(), ProductTypeName = "none" };

            Assert.Throws<ApplicationException>(() => new ProductTypeData<ProductType<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new ProductTypeData<ProductType<Guid>>().Delete(unknown));
        }
    }
}
