/*
 * Checks the RehabilitateReason data class against the database. Two rows are added, and the first
 * is read back by ID and found in the full list with its name. A one-row page is taken, then the
 * first row is renamed and deleted. The second test expects ApplicationException when Update or
 * Delete names an ID that is not stored.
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
    public class RehabilitateReasonDataTests
    {
        static RehabilitateReasonData<RehabilitateReason<Guid>> Data() => new RehabilitateReasonData<RehabilitateReason<Guid>>();

        static RehabilitateReason<Guid> Add(string name) => Data().Add(new RehabilitateReason<Guid> { RehabilitateReasonName = name });

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var name = "Rehabilitate reason " + Guid.NewGuid();
            var first = Add(name);
            var second = Add("Rehabilitate reason " + Guid.NewGuid());

            Assert.Equal(name, Data().Get(first.RehabilitateReasonID).RehabilitateReasonName);

            var data = Data();
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            Assert.Contains(all.Data, x => x.RehabilitateReasonID == first.RehabilitateReasonID && x.RehabilitateReasonName == name);
            Assert.Contains(all.Data, x => x.RehabilitateReasonID == second.RehabilitateReasonID);
            Assert.Single(page.Data);
            // Total equals the unpaged count while Data holds only the single row of the page.
            Assert.Equal(all.Data.Count(), page.Total);

            // The update object carries only the ID and the new name, and the read that follows
            // checks the rename.
            Data().Update(new RehabilitateReason<Guid> { RehabilitateReasonID = first.RehabilitateReasonID, RehabilitateReasonName = "Renamed " + name });
            Assert.Equal("Renamed " + name, Data().Get(first.RehabilitateReasonID).RehabilitateReasonName);

            Data().Delete(first);
            // Deleted rows come back from Get as an object with Guid.Empty as ID.
            Assert.Equal(Guid.Empty, Data().Get(first.RehabilitateReasonID).RehabilitateReasonID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new RehabilitateReason<Guid> { RehabilitateReasonID = Guid.NewGuid(), RehabilitateReasonName = "none" };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
