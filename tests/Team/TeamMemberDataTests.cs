/*
 * Runs TeamMemberData for members that belong to a team and hold a team function. All Data() calls
 * share one company GUID. AddTeam and AddFunction store their rows and write the name onto the
 * returned object, so later checks can compare the names loaded with a member. The tests check
 * that Get and GetList load the member's team and function, and that GetListByIdOptionTwo returns
 * only one team's members in a fixed order. They also check that Update can move a member to
 * another team, and that unknown IDs throw ApplicationException on Update and Delete.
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
    public class TeamMemberDataTests
    {
        /// <summary>
        /// A GUID separate from TeamDataTests.Company, created once and shared by every test in
        /// this class.
        /// </summary>
        static readonly Guid Company = Guid.NewGuid();

        static TeamMemberData<TeamMember<Guid>, TeamFunction<Guid>, Team<Guid>> Data() =>
            new TeamMemberData<TeamMember<Guid>, TeamFunction<Guid>, Team<Guid>>(Company);

        static Team<Guid> AddTeam(string name)
        {
            // The name is set again on the returned team, so comparisons use the value passed in,
            // whatever Add fills in.
            var team = new TeamData<Team<Guid>, TeamFunction<Guid>>(Company).Add(new Team<Guid> { TeamName = name, TeamState = true });
            team.TeamName = name;
            return team;
        }

        static TeamFunction<Guid> AddFunction(string name)
        {
            // TeamFunctionData is built without a company ID, unlike the team and member data.
            var function = new TeamFunctionData<TeamFunction<Guid>>().Add(new TeamFunction<Guid> { TeamFunctionName = name });
            function.TeamFunctionName = name;
            return function;
        }

        [Fact]
        public void AddGetAndListLoadTheTeamAndTheFunction()
        {
            var team = AddTeam("Team " + Guid.NewGuid());
            var function = AddFunction("Function " + Guid.NewGuid());
            var name = "Member " + Guid.NewGuid();
            var added = Data().Add(new TeamMember<Guid> { Team = team, TeamFunction = function, TeamMemberName = name, TeamMemberState = true, TeamMemberAdmin = true });
            // A second member in another team ensures at least two rows, so the one-row page is a
            // true cut of the list.
            Data().Add(new TeamMember<Guid> { Team = AddTeam("Team " + Guid.NewGuid()), TeamFunction = function, TeamMemberName = "Member " + Guid.NewGuid(), TeamMemberState = true });

            var read = Data().Get(added.TeamMemberID);
            var all = Data().GetList(null);
            var page = Data().GetList(new GridOptions { Page = 1, PageSize = 1 });

            Assert.NotEqual(Guid.Empty, added.TeamMemberID);
            Assert.Equal(name, read.TeamMemberName);
            Assert.Equal(team.TeamName, read.Team.TeamName);
            Assert.Equal(function.TeamFunctionName, read.TeamFunction.TeamFunctionName);
            Assert.True(read.TeamMemberState);
            Assert.True(read.TeamMemberAdmin);
            // Single requires the added member to appear exactly once in the full list.
            var listed = all.Data.Single(m => m.TeamMemberID == added.TeamMemberID);
            Assert.Equal(name, listed.TeamMemberName);
            Assert.Equal(team.TeamID, listed.Team.TeamID);
            Assert.Equal(function.TeamFunctionID, listed.TeamFunction.TeamFunctionID);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
        }

        [Fact]
        public void GetListByIdOptionTwoGivesTheMembersOfTheTeam()
        {
            var team = AddTeam("Team " + Guid.NewGuid());
            var function = AddFunction("Function " + Guid.NewGuid());
            // The first member is active and admin. The second leaves both flags at false, and the
            // third belongs to another team, so the listing must exclude it.
            var first = Data().Add(new TeamMember<Guid> { Team = team, TeamFunction = function, TeamMemberName = "A " + Guid.NewGuid(), TeamMemberState = true, TeamMemberAdmin = true });
            var second = Data().Add(new TeamMember<Guid> { Team = team, TeamFunction = function, TeamMemberName = "B " + Guid.NewGuid() });
            Data().Add(new TeamMember<Guid> { Team = AddTeam("Team " + Guid.NewGuid()), TeamFunction = function, TeamMemberName = "C " + Guid.NewGuid() });

            var members = Data().GetListByIdOptionTwo(team.TeamID);

            // Assert.Equal compares sequences in order, so the first member must come before the
            // second. Names begin with "A " and "B ", so ordering by name or by insertion both
            // give this result.
            Assert.Equal(new[] { first.TeamMemberID, second.TeamMemberID }, members.Data.Select(m => m.TeamMemberID));
            Assert.Equal(2, members.Total);
            Assert.Equal(team.TeamName, members.Data.First().Team.TeamName);
            Assert.Equal(function.TeamFunctionName, members.Data.First().TeamFunction.TeamFunctionName);
            Assert.True(members.Data.First().TeamMemberAdmin);
            // The second member never set TeamMemberState, so it reads back as false.
            Assert.False(members.Data.Last().TeamMemberState);
        }

        [Fact]
        public void UpdateAndDeleteTheMemberAndAnUnknownIdThrows()
        {
            var function = AddFunction("Function " + Guid.NewGuid());
            // The member starts in one team. A second team is then added for Update to move the
            // member into.
            var added = Data().Add(new TeamMember<Guid> { Team = AddTeam("Team " + Guid.NewGuid()), TeamFunction = function, TeamMemberName = "Member " + Guid.NewGuid() });
            var team = AddTeam("Team " + Guid.NewGuid());

            // Update gets a new object sharing only TeamMemberID with the stored row. It changes
            // team, name and both flags at once.
            Data().Update(new TeamMember<Guid> { TeamMemberID = added.TeamMemberID, Team = team, TeamFunction = function, TeamMemberName = "Renamed", TeamMemberState = true, TeamMemberAdmin = true });
            var updated = Data().Get(added.TeamMemberID);
            Data().Delete(added);

            Assert.Equal("Renamed", updated.TeamMemberName);
            Assert.Equal(team.TeamID, updated.Team.TeamID);
            Assert.True(updated.TeamMemberState);
            Assert.True(updated.TeamMemberAdmin);
            Assert.Equal(Guid.Empty, Data().Get(added.TeamMemberID).TeamMemberID);
            // The unknown member uses the team and function that do exist, so only its ID matches
            // nothing stored.
            var unknown = new TeamMember<Guid> { TeamMemberID = Guid.NewGuid(), Team = team, TeamFunction = function, TeamMemberName = "none" };
            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
