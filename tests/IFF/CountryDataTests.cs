/*
 * Exercises the country data class against the database. Each test adds its own rows under names
 * made unique with a fresh GUID, then reads, lists, renames or deletes them. Add returns the
 * entity with its new ID, which later calls use as the key. A read of a missing ID yields an
 * entity whose ID is Guid.Empty rather than null. Tests in the Database collection do not run in
 * parallel with each other, so counts read within a test are not disturbed by other classes in
 * that collection.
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
    public class CountryDataTests
    {
        /// <summary>
        /// The entity passed in carries no ID, so the ID the tests check later is the one Add hands
        /// back.
        /// </summary>
        static Country<Guid> AddCountry(string name)
        {
            return new CountryData<Country<Guid>>().Add(new Country<Guid> { CountryName = name });
        }

        [Fact]
        public void AddThenGetReturnsTheCountry()
        {
            var name = "Country " + Guid.NewGuid();
            var added = AddCountry(name);

            var read = new CountryData<Country<Guid>>().Get(added.CountryID);

            Assert.NotEqual(Guid.Empty, added.CountryID);
            Assert.Equal(added.CountryID, read.CountryID);
            Assert.Equal(name, read.CountryName);
        }

        [Fact]
        public void ListsHoldTheAddedCountriesAndThePageCountsAll()
        {
            var first = AddCountry("Country " + Guid.NewGuid());
            var second = AddCountry("Country " + Guid.NewGuid());
            var data = new CountryData<Country<Guid>>();

            var all = data.GetList(null);
            // The same instance serves a second call after the first one disposed its connection.
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });

            Assert.Contains(all.Data, c => c.CountryID == first.CountryID);
            Assert.Contains(all.Data, c => c.CountryID == second.CountryID);
            Assert.Single(page.Data);
            // Total counts every row, not just the page. With 40 rows, the page holds one country
            // and Total is 40, matching the length of the unpaged list read just before.
            Assert.Equal(all.Data.Count(), page.Total);
        }

        [Fact]
        public void UpdateChangesTheName()
        {
            var added = AddCountry("Country " + Guid.NewGuid());
            var name = "Renamed " + Guid.NewGuid();

            new CountryData<Country<Guid>>().Update(new Country<Guid> { CountryID = added.CountryID, CountryName = name });

            Assert.Equal(name, new CountryData<Country<Guid>>().Get(added.CountryID).CountryName);
        }

        [Fact]
        public void DeleteRemovesTheCountry()
        {
            var added = AddCountry("Country " + Guid.NewGuid());

            new CountryData<Country<Guid>>().Delete(added);

            Assert.Equal(Guid.Empty, new CountryData<Country<Guid>>().Get(added.CountryID).CountryID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new Country<Guid> { CountryID = Guid.NewGuid(), CountryName = "none" };

            // A freshly generated GUID matches no stored row, so both calls must fail with
            // ApplicationException rather than silently do nothing.
            Assert.Throws<ApplicationException>(() => new CountryData<Country<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new CountryData<Country<Guid>>().Delete(unknown));
        }
    }
}
