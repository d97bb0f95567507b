/*
 * Checks the PurchaseOrderReason data class against the database. Two rows are added, read by ID,
 * listed whole and in a one-row page, renamed and deleted, each step on a new data object from
 * Data(). The second test makes up an ID that no row has and expects both Update and Delete to
 * throw ApplicationException.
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
    public class PurchaseOrderReasonDataTests
    {
        static PurchaseOrderReasonData<PurchaseOrderReason<Guid>> Data() => new PurchaseOrderReasonData<PurchaseOrderReason<Guid>>();

        static PurchaseOrderReason<Guid> Add(string name) => Data().Add(new PurchaseOrderReason<Guid> { PurchaseOrderReasonName = name });

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var name = "Purchase order reason " + Guid.NewGuid();
            var first = Add(name);
            var second = Add("Purchase order reason " + Guid.NewGuid());

            Assert.Equal(name, Data().Get(first.PurchaseOrderReasonID).PurchaseOrderReasonName);

            var data = Data();
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            // Contains is used instead of an exact count because the table can hold rows from
            // other tests and earlier runs.
            Assert.Contains(all.Data, x => x.PurchaseOrderReasonID == first.PurchaseOrderReasonID && x.PurchaseOrderReasonName == name);
            Assert.Contains(all.Data, x => x.PurchaseOrderReasonID == second.PurchaseOrderReasonID);
            Assert.Single(page.Data);
            // Paging limits Data to one row while Total still equals the whole list's count; both
            // lists are read from the same data object.
            Assert.Equal(all.Data.Count(), page.Total);

            Data().Update(new PurchaseOrderReason<Guid> { PurchaseOrderReasonID = first.PurchaseOrderReasonID, PurchaseOrderReasonName = "Renamed " + name });
            Assert.Equal("Renamed " + name, Data().Get(first.PurchaseOrderReasonID).PurchaseOrderReasonName);

            Data().Delete(first);
            // Get returns an empty object rather than null for the deleted ID.
            Assert.Equal(Guid.Empty, Data().Get(first.PurchaseOrderReasonID).PurchaseOrderReasonID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new PurchaseOrderReason<Guid> { PurchaseOrderReasonID = Guid.NewGuid(), PurchaseOrderReasonName = "none" };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
