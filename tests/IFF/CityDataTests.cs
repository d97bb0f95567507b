/*
 * Tests CityData, which ties each city to a geographical state and, through that state, to a
 * country. The fixtures reuse the GeographicalStateDataTests helpers to add a country and its
 * states, so each test builds its own chain of rows with fresh Guid names. One test covers add,
 * update to another state, get, list, paging and delete. Another covers GetListByIdOptionTwo,
 * which lists only the cities of one state, in a fixed order and with paging. The last expects
 * errors for unknown ids.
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
    public class CityDataTests
    {
        /// <summary>
        /// Each call makes a new repository, with the city, state and country classes as its three
        /// type arguments.
        /// </summary>
        static CityData<City<Guid>, GeographicalState<Guid>, Country<Guid>> Data() => new CityData<City<Guid>, GeographicalState<Guid>, Country<Guid>>();

        static City<Guid> AddCity(GeographicalState<Guid> state, string name)
        {
            // Add takes the whole state object; the reads below must bring its name and country
            // back from the database.
            return Data().Add(new City<Guid> { CityName = name, GeographicalState = state });
        }

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            // AddCountry hands back the country's generated name through the out parameter, for
            // the checks on the nested country.
            var country = GeographicalStateDataTests.AddCountry(out var countryName);
            var stateName = "State " + Guid.NewGuid();
            var state = GeographicalStateDataTests.AddState(country, stateName);
            // A second state in the same country gives the update a different state to move the
            // city to.
            var other = GeographicalStateDataTests.AddState(country, "Other " + Guid.NewGuid());
            var first = AddCity(state, "City " + Guid.NewGuid());
            var secondName = "City " + Guid.NewGuid();
            var second = AddCity(state, secondName);
            var name = "Renamed " + Guid.NewGuid();
            var data = Data();

            // Update moves the first city to the other state, so read must show the other state's
            // id while keeping the same country.
            data.Update(new City<Guid> { CityID = first.CityID, CityName = name, GeographicalState = other });
            var read = data.Get(first.CityID);
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            data.Delete(first);

            // Get loads the state, and the state's country, through GeographicalStateData.
            Assert.Equal(name, read.CityName);
            Assert.Equal(other.GeographicalStateID, read.GeographicalState.GeographicalStateID);
            Assert.Equal(country.CountryID, read.GeographicalState.Country.CountryID);
            Assert.Equal(countryName, read.GeographicalState.Country.CountryName);
            // The second city was not updated, so it still lists with the first state's name and
            // the country's name.
            Assert.Contains(all.Data, c => c.CityID == second.CityID && c.CityName == secondName
                && c.GeographicalState.GeographicalStateName == stateName && c.GeographicalState.Country.CountryName == countryName);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(Guid.Empty, data.Get(first.CityID).CityID);
        }

        [Fact]
        public void GetListByIdOptionTwoListsTheCitiesOfAState()
        {
            var country = GeographicalStateDataTests.AddCountry(out var countryName);
            var state = GeographicalStateDataTests.AddState(country, "State " + Guid.NewGuid());
            var first = AddCity(state, "City A " + Guid.NewGuid());
            var second = AddCity(state, "City B " + Guid.NewGuid());
            // A city in another state of the same country must not appear in this state's list.
            AddCity(GeographicalStateDataTests.AddState(country, "Other " + Guid.NewGuid()), "Elsewhere " + Guid.NewGuid());

            var all = Data().GetListByIdOptionTwo(state.GeographicalStateID);
            var page = Data().GetListByIdOptionTwo(state.GeographicalStateID, new GridOptions { Page = 2, PageSize = 1 });

            // The names begin with City A and City B, which fixes the order the list is expected
            // in; page 2 of size 1 then holds the second city.
            Assert.Equal(new[] { first.CityID, second.CityID }, all.Data.Select(c => c.CityID));
            Assert.All(all.Data, c => Assert.Equal(country.CountryID, c.GeographicalState.Country.CountryID));
            Assert.Equal(countryName, all.Data.First().GeographicalState.Country.CountryName);
            Assert.Equal(second.CityID, page.Data.Single().CityID);
            // Total counts the state's two cities, not the size of the page and not the city in
            // the other state.
            Assert.Equal(2, page.Total);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // Both the city id and the nested state id are new Guids with no rows behind them.
            var unknown = new City<Guid> { CityID = Guid.NewGuid(), CityName = "none", GeographicalState = new GeographicalState<Guid> { GeographicalStateID = Guid.NewGuid() } };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
