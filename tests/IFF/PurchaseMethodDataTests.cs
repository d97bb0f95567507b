/*
 * Checks the PurchaseMethod data class against the database. Two named rows are added, read back
 * by ID, found in the full list, paged one row at a time, renamed and deleted. Each Data() call
 * builds a new data object. A second test expects ApplicationException when Update or Delete names
 * an ID that was never stored.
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
    public class PurchaseMethodDataTests
    {
        static PurchaseMethodData<PurchaseMethod<Guid>> Data() => new PurchaseMethodData<PurchaseMethod<Guid>>();

        static PurchaseMethod<Guid> Add(string name) => Data().Add(new PurchaseMethod<Guid> { PurchaseMethodName = name });

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            // The GUID suffix keeps each run's names distinct, because second is never deleted and
            // stays in the table.
            var name = "Purchase method " + Guid.NewGuid();
            var first = Add(name);
            var second = Add("Purchase method " + Guid.NewGuid());

            Assert.Equal(name, Data().Get(first.PurchaseMethodID).PurchaseMethodName);

            var data = Data();
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            Assert.Contains(all.Data, x => x.PurchaseMethodID == first.PurchaseMethodID && x.PurchaseMethodName == name);
            Assert.Contains(all.Data, x => x.PurchaseMethodID == second.PurchaseMethodID);
            Assert.Single(page.Data);
            // Total reflects all rows even though the page returns one.
            Assert.Equal(all.Data.Count(), page.Total);

            Data().Update(new PurchaseMethod<Guid> { PurchaseMethodID = first.PurchaseMethodID, PurchaseMethodName = "Renamed " + name });
            Assert.Equal("Renamed " + name, Data().Get(first.PurchaseMethodID).PurchaseMethodName);

            Data().Delete(first);
            // A deleted ID reads back as an object with Guid.Empty as its ID.
            Assert.Equal(Guid.Empty, Data().Get(first.PurchaseMethodID).PurchaseMethodID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new PurchaseMethod<Guid> { PurchaseMethodID = Guid.NewGuid(), PurchaseMethodName = "none" };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
