/*
 * Checks the ProductQuality data class against the database, where each row holds an integer
 * value. Two rows are added, read back, listed, paged one row at a time, given a new value and
 * deleted. A separate test expects ApplicationException when Update or Delete names an ID that is
 * not stored.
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
    public class ProductQualityDataTests
    {
        static ProductQualityData<ProductQuality<Guid>> Data() => new ProductQualityData<ProductQuality<Guid>>();

        static ProductQuality<Guid> Add(int value) => Data().Add(new ProductQuality<Guid> { ProductQualityValue = value });

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            // Next(1000, 1000000) yields 1000 to 999999, so value + 2 stays far below int
            // overflow, and the random value helps pick these rows out from ones left by earlier
            // runs.
            var value = new Random().Next(1000, 1000000);
            var first = Add(value);
            var second = Add(value + 1);

            var read = Data().Get(first.ProductQualityID);
            Assert.Equal(value, read.ProductQualityValue);
            // Add sends no icon: it comes back empty, not NULL.
            Assert.Equal("", read.ProductQualityIcon);

            var data = Data();
            var all = data.GetList();
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            Assert.Contains(all.Data, x => x.ProductQualityID == first.ProductQualityID && x.ProductQualityValue == value && x.ProductQualityIcon == "");
            Assert.Contains(all.Data, x => x.ProductQualityID == second.ProductQualityID && x.ProductQualityValue == value + 1);
            Assert.Single(page.Data);
            // With PageSize 1 the page holds one row, yet Total still equals the unpaged count.
            Assert.Equal(all.Data.Count(), page.Total);

            Data().Update(new ProductQuality<Guid> { ProductQualityID = first.ProductQualityID, ProductQualityValue = value + 2 });
            Assert.Equal(value + 2, Data().Get(first.ProductQualityID).ProductQualityValue);

            Data().Delete(first);
            // A deleted row reads back as an object whose ID is Guid.Empty.
            Assert.Equal(Guid.Empty, Data().Get(first.ProductQualityID).ProductQualityID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new ProductQuality<Guid> { ProductQualityID = Guid.NewGuid(), ProductQualityValue = 1 };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
