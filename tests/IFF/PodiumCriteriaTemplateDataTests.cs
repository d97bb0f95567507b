/*
 * Checks the PodiumCriteriaTemplate data class against the database. Two named rows are added,
 * read back, listed whole and as a one-row page, renamed and deleted. Update and Delete of an
 * unknown ID must throw ApplicationException. Data() returns a new data object on each call, so
 * every step reads through a fresh instance.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.IFF
{
    /// <summary>
    /// Sharing the Database collection makes xUnit run these tests one at a time with the other
    /// test classes in that collection.
    /// </summary>
    [Collection("Database")]
    public class PodiumCriteriaTemplateDataTests
    {
        static PodiumCriteriaTemplateData<PodiumCriteriaTemplate<Guid>> Data() => new PodiumCriteriaTemplateData<PodiumCriteriaTemplate<Guid>>();

        static PodiumCriteriaTemplate<Guid> Add(string name) => Data().Add(new PodiumCriteriaTemplate<Guid> { PodiumCriteriaTemplateName = name });

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var name = "Podium criteria template " + Guid.NewGuid();
            var first = Add(name);
            var second = Add("Podium criteria template " + Guid.NewGuid());

            Assert.Equal(name, Data().Get(first.PodiumCriteriaTemplateID).PodiumCriteriaTemplateName);

            var data = Data();
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            Assert.Contains(all.Data, x => x.PodiumCriteriaTemplateID == first.PodiumCriteriaTemplateID && x.PodiumCriteriaTemplateName == name);
            Assert.Contains(all.Data, x => x.PodiumCriteriaTemplateID == second.PodiumCriteriaTemplateID);
            Assert.Single(page.Data);
            // Total counts every row, not just the page: Data holds one row while Total equals the
            // size of the unpaged list.
            Assert.Equal(all.Data.Count(), page.Total);

            Data().Update(new PodiumCriteriaTemplate<Guid> { PodiumCriteriaTemplateID = first.PodiumCriteriaTemplateID, PodiumCriteriaTemplateName = "Renamed " + name });
            Assert.Equal("Renamed " + name, Data().Get(first.PodiumCriteriaTemplateID).PodiumCriteriaTemplateName);

            Data().Delete(first);
            // Get of a deleted ID returns an empty object with Guid.Empty as its ID rather than
            // null.
            Assert.Equal(Guid.Empty, Data().Get(first.PodiumCriteriaTemplateID).PodiumCriteriaTemplateID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new PodiumCriteriaTemplate<Guid> { PodiumCriteriaTemplateID = Guid.NewGuid(), PodiumCriteriaTemplateName = "none" };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
