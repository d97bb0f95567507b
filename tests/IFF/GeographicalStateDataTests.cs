/*
 * Tests the geographical state data class. Each state belongs to a country added through the
 * country data class. The lifecycle test moves a state to a second country on update and expects
 * reads to return the linked country's ID and name. A second test lists one country's states
 * through GetListByIdOptionTwo, with and without paging. It checks that a state in another country
 * is left out.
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
    public class GeographicalStateDataTests
    {
        static GeographicalStateData<GeographicalState<Guid>, Country<Guid>> Data() => new GeographicalStateData<GeographicalState<Guid>, Country<Guid>>();

        /// <summary>
        /// The generated name is handed back through the out parameter so callers can compare it
        /// with the country name read back alongside a state.
        /// </summary>
        internal static Country<Guid> AddCountry(out string name)
        {
            name = "Country " + Guid.NewGuid();
            return new CountryData<Country<Guid>>().Add(new Country<Guid> { CountryName = name });
        }

        internal static GeographicalState<Guid> AddState(Country<Guid> country, string name)
        {
            return Data().Add(new GeographicalState<Guid> { GeographicalStateName = name, Country = country });
        }

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var country = AddCountry(out var countryName);
            var other = AddCountry(out var otherName);
            var first = AddState(country, "State " + Guid.NewGuid());
            var secondName = "State " + Guid.NewGuid();
            var second = AddState(country, secondName);
            var name = "Renamed " + Guid.NewGuid();
            var data = Data();

            // The update passes the second country, so the read must show that country's ID and
            // name rather than those of the country the state was added with.
            data.Update(new GeographicalState<Guid> { GeographicalStateID = first.GeographicalStateID, GeographicalStateName = name, Country = other });
            var read = data.Get(first.GeographicalStateID);
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            data.Delete(first);

            Assert.Equal(name, read.GeographicalStateName);
            Assert.Equal(other.CountryID, read.Country.CountryID);
            Assert.Equal(otherName, read.Country.CountryName);
            Assert.Contains(all.Data, s => s.GeographicalStateID == second.GeographicalStateID && s.GeographicalStateName == secondName && s.Country.CountryName == countryName);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(Guid.Empty, data.Get(first.GeographicalStateID).GeographicalStateID);
        }

        [Fact]
        public void GetListByIdOptionTwoListsTheStatesOfACountry()
        {
            var country = AddCountry(out _);
            var first = AddState(country, "State A " + Guid.NewGuid());
            var second = AddState(country, "State B " + Guid.NewGuid());
            // This state belongs to another country and must appear in neither list nor in the
            // Total below.
            AddState(AddCountry(out _), "Elsewhere " + Guid.NewGuid());

            var all = Data().GetListByIdOptionTwo(country.CountryID);
            var page = Data().GetListByIdOptionTwo(country.CountryID, new GridOptions { Page = 2, PageSize = 1 });

            // The list must hold exactly these two states, in the order they were added.
            Assert.Equal(new[] { first.GeographicalStateID, second.GeographicalStateID }, all.Data.Select(s => s.GeographicalStateID));
            // Called without grid options, the list leaves Total at 0 instead of counting the
            // rows.
            Assert.Equal(0, all.Total);
            // Page 2 with one row per page skips the first state, so only the second remains.
            // Total counts both states of this country but not the one elsewhere, giving 2.
            Assert.Equal(second.GeographicalStateID, page.Data.Single().GeographicalStateID);
            Assert.Equal(2, page.Total);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new GeographicalState<Guid> { GeographicalStateID = Guid.NewGuid(), GeographicalStateName = "none", Country = new Country<Guid> { CountryID = Guid.NewGuid() } };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
