/*
 * Runs TeamData, whose instances are built for a company ID. Every Data() call makes a new
 * TeamData for the same Company GUID, so all calls in a run see the same teams. One test adds an
 * active and an inactive team, reads, lists and pages them, updates by ID and deletes. The other
 * expects ApplicationException from Update and Delete of an ID never stored.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Team;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Team
{
    [Collection("Database")]
    public class TeamDataTests
    {
        /// <summary>
        /// Static, so it is created once per run and shared by every test in the class, even though
        /// xUnit makes a new class instance for each test.
        /// </summary>
        static readonly Guid Company = Guid.NewGuid();

        static TeamData<Team<Guid>, TeamFunction<Guid>> Data() => new TeamData<Team<Guid>, TeamFunction<Guid>>(Company);

        [Fact]
        public void AddGetListUpdateAndDeleteATeam()
        {
            var name = "Team " + Guid.NewGuid();
            var added = Data().Add(new Team<Guid> { TeamName = name, TeamState = true });
            // A second team ensures the list has at least two rows, so a one-row page truly cuts
            // it.
            Data().Add(new Team<Guid> { TeamName = "Team " + Guid.NewGuid(), TeamState = false });

            var read = Data().Get(added.TeamID);
            var all = Data().GetList(null);
            var page = Data().GetList(new GridOptions { Page = 1, PageSize = 1 });

            Assert.NotEqual(Guid.Empty, added.TeamID);
            Assert.Equal(name, read.TeamName);
            Assert.True(read.TeamState);
            Assert.Contains(all.Data, t => t.TeamID == added.TeamID && t.TeamName == name);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);

            // Update gets a new object that shares only TeamID with the stored team, so it must
            // find the row by that ID.
            Data().Update(new Team<Guid> { TeamID = added.TeamID, TeamName = "Renamed " + name, TeamState = false });
            var updated = Data().Get(added.TeamID);
            Assert.Equal("Renamed " + name, updated.TeamName);
            Assert.False(updated.TeamState);

            Data().Delete(added);
            // A deleted team reads back with TeamID equal to Guid.Empty.
            Assert.Equal(Guid.Empty, Data().Get(added.TeamID).TeamID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new Team<Guid> { TeamID = Guid.NewGuid(), TeamName = "none" };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
