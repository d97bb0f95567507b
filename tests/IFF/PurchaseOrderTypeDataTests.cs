/*
 * Checks the PurchaseOrderType data class against the database. Two named rows are added, read by
 * ID, listed whole and one row per page, renamed and deleted. Data() gives each step its own data
 * object. The second test expects ApplicationException from Update and Delete for a random ID.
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
    public class PurchaseOrderTypeDataTests
    {
        static PurchaseOrderTypeData<PurchaseOrderType<Guid>> Data() => new PurchaseOrderTypeData<PurchaseOrderType<Guid>>();

        static PurchaseOrderType<Guid> Add(string name) => Data().Add(new PurchaseOrderType<Guid> { PurchaseOrderTypeName = name });

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            // A GUID in the name keeps it unique, so Get and the Contains check can match it
            // exactly even when older rows remain.
            var name = "Purchase order type " + Guid.NewGuid();
            var first = Add(name);
            var second = Add("Purchase order type " + Guid.NewGuid());

            Assert.Equal(name, Data().Get(first.PurchaseOrderTypeID).PurchaseOrderTypeName);

            var data = Data();
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            Assert.Contains(all.Data, x => x.PurchaseOrderTypeID == first.PurchaseOrderTypeID && x.PurchaseOrderTypeName == name);
            Assert.Contains(all.Data, x => x.PurchaseOrderTypeID == second.PurchaseOrderTypeID);
            Assert.Single(page.Data);
            // The paged call must still report the full row count in Total.
            Assert.Equal(all.Data.Count(), page.Total);

            Data().Update(new PurchaseOrderType<Guid> { PurchaseOrderTypeID = first.PurchaseOrderTypeID, PurchaseOrderTypeName = "Renamed " + name });
            Assert.Equal("Renamed " + name, Data().Get(first.PurchaseOrderTypeID).PurchaseOrderTypeName);

            Data().Delete(first);
            // Get after Delete yields an object whose ID is Guid.Empty, not null.
            Assert.Equal(Guid.Empty, Data().Get(first.PurchaseOrderTypeID).PurchaseOrderTypeID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new PurchaseOrderType<Guid> { PurchaseOrderTypeID = Guid.NewGuid(), PurchaseOrderTypeName = "none" };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
