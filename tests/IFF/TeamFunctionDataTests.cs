/*
 * Checks the TeamFunction data class against the database. Two named rows are added, read back,
 * listed whole and as a one-row page, renamed and deleted, each through a new data object from
 * Data(). A second test expects ApplicationException when Update or Delete is given an ID no row
 * has.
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
    public class TeamFunctionDataTests
    {
        static TeamFunctionData<TeamFunction<Guid>> Data() => new TeamFunctionData<TeamFunction<Guid>>();

        static TeamFunction<Guid> Add(string name) => Data().Add(new TeamFunction<Guid> { TeamFunctionName = name });

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            // The GUID suffix makes the name unique across runs, so exact-match lookups find only
            // this row.
            var name = "Team function " + Guid.NewGuid();
            var first = Add(name);
            var second = Add("Team function " + Guid.NewGuid());

            Assert.Equal(name, Data().Get(first.TeamFunctionID).TeamFunctionName);

            var data = Data();
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            Assert.Contains(all.Data, x => x.TeamFunctionID == first.TeamFunctionID && x.TeamFunctionName == name);
            Assert.Contains(all.Data, x => x.TeamFunctionID == second.TeamFunctionID);
            Assert.Single(page.Data);
            // The page's Total counts all rows, not the single one it returns.
            Assert.Equal(all.Data.Count(), page.Total);

            Data().Update(new TeamFunction<Guid> { TeamFunctionID = first.TeamFunctionID, TeamFunctionName = "Renamed " + name });
            Assert.Equal("Renamed " + name, Data().Get(first.TeamFunctionID).TeamFunctionName);

            Data().Delete(first);
            // After Delete, Get returns an object with Guid.Empty as its ID.
            Assert.Equal(Guid.Empty, Data().Get(first.TeamFunctionID).TeamFunctionID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new TeamFunction<Guid> { TeamFunctionID = Guid.NewGuid(), TeamFunctionName = "none" };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
