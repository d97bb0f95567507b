/*
 * Checks the PurchaseOrderStatus data class, whose rows carry a name and a default flag, against
 * the database. One row is added as default and one not. Both values are checked after Get, in the
 * full list, and after an Update that clears the flag, before the first row is deleted. A second
 * test expects ApplicationException for an unknown ID.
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
    public class PurchaseOrderStatusDataTests
    {
        static PurchaseOrderStatusData<PurchaseOrderStatus<Guid>> Data() => new PurchaseOrderStatusData<PurchaseOrderStatus<Guid>>();

        static PurchaseOrderStatus<Guid> Add(string name, bool isDefault) =>
            Data().Add(new PurchaseOrderStatus<Guid> { PurchaseOrderStatusName = name, PurchaseOrderStatusDefault = isDefault });

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var name = "Purchase order status " + Guid.NewGuid();
            // Adding first as default and second as not lets the test see both flag values come
            // back from the list.
            var first = Add(name, true);
            var second = Add("Purchase order status " + Guid.NewGuid(), false);

            var read = Data().Get(first.PurchaseOrderStatusID);
            Assert.Equal(first.PurchaseOrderStatusID, read.PurchaseOrderStatusID);
            Assert.Equal(name, read.PurchaseOrderStatusName);
            Assert.True(read.PurchaseOrderStatusDefault);

            var data = Data();
            var all = data.GetList();
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            // Single, unlike First, also fails if the list holds the same ID twice.
            var listed = all.Data.Single(x => x.PurchaseOrderStatusID == first.PurchaseOrderStatusID);
            Assert.Equal(name, listed.PurchaseOrderStatusName);
            Assert.True(listed.PurchaseOrderStatusDefault);
            Assert.Contains(all.Data, x => x.PurchaseOrderStatusID == second.PurchaseOrderStatusID && !x.PurchaseOrderStatusDefault);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);

            // Update sends the flag as false, and the read that follows confirms it was written
            // rather than left as true.
            Data().Update(new PurchaseOrderStatus<Guid> { PurchaseOrderStatusID = first.PurchaseOrderStatusID, PurchaseOrderStatusName = "Renamed " + name, PurchaseOrderStatusDefault = false });
            read = Data().Get(first.PurchaseOrderStatusID);
            Assert.Equal("Renamed " + name, read.PurchaseOrderStatusName);
            Assert.False(read.PurchaseOrderStatusDefault);

            Data().Delete(first);
            // A deleted ID reads back as an object with Guid.Empty as its ID.
            Assert.Equal(Guid.Empty, Data().Get(first.PurchaseOrderStatusID).PurchaseOrderStatusID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new PurchaseOrderStatus<Guid> { PurchaseOrderStatusID = Guid.NewGuid(), PurchaseOrderStatusName = "none" };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
