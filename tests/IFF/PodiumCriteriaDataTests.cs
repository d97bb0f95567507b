/*
 * Tests the podium criteria data class, with a new data instance from Data() for each call except
 * the two list reads. The lifecycle test asserts after each step. The read checks the name, and
 * that the value left out on add comes back empty. The lists check both rows and the paged count.
 * A rename and a delete are then each verified by a fresh Get.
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
    public class PodiumCriteriaDataTests
    {
        static PodiumCriteriaData<PodiumCriteria<Guid>> Data() => new PodiumCriteriaData<PodiumCriteria<Guid>>();

        static PodiumCriteria<Guid> Add(string name) => Data().Add(new PodiumCriteria<Guid> { PodiumCriteriaName = name });

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var name = "Podium criteria " + Guid.NewGuid();
            var first = Add(name);
            var second = Add("Podium criteria " + Guid.NewGuid());

            var read = Data().Get(first.PodiumCriteriaID);
            Assert.Equal(name, read.PodiumCriteriaName);
            // Add sends no value: it comes back empty, not NULL.
            Assert.Equal("", read.PodiumCriteriaValue);

            // The two lists share one instance and run with no change between them, so the page's
            // Total must equal the full list's length.
            var data = Data();
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            Assert.Contains(all.Data, x => x.PodiumCriteriaID == first.PodiumCriteriaID && x.PodiumCriteriaName == name && x.PodiumCriteriaValue == "");
            Assert.Contains(all.Data, x => x.PodiumCriteriaID == second.PodiumCriteriaID);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);

            Data().Update(new PodiumCriteria<Guid> { PodiumCriteriaID = first.PodiumCriteriaID, PodiumCriteriaName = "Renamed " + name });
            Assert.Equal("Renamed " + name, Data().Get(first.PodiumCriteriaID).PodiumCriteriaName);

            Data().Delete(first);
            Assert.Equal(Guid.Empty, Data().Get(first.PodiumCriteriaID).PodiumCriteriaID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new PodiumCriteria<Guid> { PodiumCriteriaID = Guid.NewGuid(), PodiumCriteriaName = "none" };

            // Neither call can find the fresh GUID, so each must throw ApplicationException.
            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
