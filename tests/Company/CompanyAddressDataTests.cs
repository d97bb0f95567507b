/*
 * Exercises the company address repository. Helpers create the rows an address needs: a company
 * inserted directly with SQL, a city under a new state and country, and an address purpose;
 * Address then builds an address from a company, a purpose and a city. The tests cover add, update
 * by ID, Get, the full and paged lists, delete, the paged list of one company's addresses, and the
 * errors raised for an ID that does not exist.
 */
using Galsavel.Sinapsis.Core.Domain.Company;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.Tests.IFF;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Company
{
    [Collection("Database")]
    public class CompanyAddressDataTests
    {
        /// <summary>
        /// The repository is built with a company ID, but each address still carries its own
        /// CompanyID, and the second test adds an address for another company through the same
        /// repository.
        /// </summary>
        static CompanyAddressData<CompanyAddress<Guid>, AdressPurpose<Guid>, Country<Guid>, City<Guid>, GeographicalState<Guid>> Data(Guid companyId)
            => new CompanyAddressData<CompanyAddress<Guid>, AdressPurpose<Guid>, Country<Guid>, City<Guid>, GeographicalState<Guid>>(companyId);

        /// <summary>
        /// Companies have no add procedure (CompanyData only serves CompanyContactData), so tests insert them.
        /// </summary>
        internal static Guid AddCompany(out string name)
        {
            var id = Guid.NewGuid();
            name = "Company " + id;
            Sql.Exec("INSERT INTO COMPANY.Company (CompanyID, CompanyName) VALUES (@p0, @p1)", id, name);
            return id;
        }

        internal static City<Guid> AddCity(out string name)
        {
            // A city needs a state and a state needs a country, so both are made first with fresh
            // names.
            var state = GeographicalStateDataTests.AddState(GeographicalStateDataTests.AddCountry(out _), "State " + Guid.NewGuid());
            name = "City " + Guid.NewGuid();
            return new CityData<City<Guid>, GeographicalState<Guid>, Country<Guid>>().Add(new City<Guid> { CityName = name, GeographicalState = state });
        }

        internal static AdressPurpose<Guid> AddPurpose(out string name)
        {
            name = "Purpose " + Guid.NewGuid();
            return new AdressPurposeData<AdressPurpose<Guid>>().Add(new AdressPurpose<Guid> { PurposeName = name });
        }

        /// <summary>
        /// Each address gets its own street text, while PostalCode and the principal flag are
        /// fixed; tests override those where they need other values.
        /// </summary>
        static CompanyAddress<Guid> Address(Guid companyId, AdressPurpose<Guid> purpose, City<Guid> city, string description)
            => new CompanyAddress<Guid> { CompanyID = companyId, CompanyAddressDescription = description, Purpose = purpose, City = city,
                AddressNumber = "Street " + Guid.NewGuid(), PostalCode = "110111", CompanyAddressPrincipal = true };

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var companyId = AddCompany(out _);
            var purpose = AddPurpose(out var purposeName);
            var city = AddCity(out var cityName);
            var data = Data(companyId);
            var added = data.Add(Address(companyId, purpose, city, "Address " + Guid.NewGuid()));
            var description = "Renamed " + Guid.NewGuid();

            // The update is a new object carrying the added row's ID, so every field is replaced;
            // PostalCode and PrincipalForContry differ from the added values to show that the
            // update took effect.
            var update = Address(companyId, purpose, city, description);
            update.CompanyAddressID = added.CompanyAddressID;
            update.PostalCode = "220222";
            update.PrincipalForContry = true;
            data.Update(update);
            var read = data.Get(added.CompanyAddressID);
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            // added holds the same ID, so deleting through it removes the updated row.
            data.Delete(added);

            // Get loads the purpose and the city through their repositories.
            Assert.Equal(description, read.CompanyAddressDescription);
            Assert.Equal(purposeName, read.Purpose.PurposeName);
            Assert.Equal(cityName, read.City.CityName);
            Assert.Equal("220222", read.PostalCode);
            Assert.True(read.CompanyAddressPrincipal && read.PrincipalForContry);
            Assert.Contains(all.Data, a => a.CompanyAddressID == added.CompanyAddressID && a.CompanyID == companyId && a.City.CityName == cityName);
            Assert.Single(page.Data);
            // Total counts every address, not just the one row on the page.
            Assert.Equal(all.Data.Count(), page.Total);
            // After Delete, Get is expected to return an empty address whose ID is Guid.Empty.
            Assert.Equal(Guid.Empty, data.Get(added.CompanyAddressID).CompanyAddressID);
        }

        [Fact]
        public void GetListByIdOptionTwoListsTheAddressesOfOneCompany()
        {
            var companyId = AddCompany(out _);
            var purpose = AddPurpose(out var purposeName);
            var city = AddCity(out _);
            var data = Data(companyId);
            var first = data.Add(Address(companyId, purpose, city, "Address A " + Guid.NewGuid()));
            var second = data.Add(Address(companyId, purpose, city, "Address B " + Guid.NewGuid()));
            // This address belongs to another company, so the list for companyId has to leave it
            // out.
            data.Add(Address(AddCompany(out _), purpose, city, "Elsewhere " + Guid.NewGuid()));

            var all = data.GetListByIdOptionTwo(companyId);
            // Page 2 of size 1 skips the first address and returns the second, while Total stays
            // 2.
            var page = data.GetListByIdOptionTwo(companyId, new GridOptions { Page = 2, PageSize = 1 });

            // Comparing arrays also checks order, so the addresses are expected in the order they
            // were added.
            Assert.Equal(new[] { first.CompanyAddressID, second.CompanyAddressID }, all.Data.Select(a => a.CompanyAddressID).ToArray());
            Assert.All(all.Data, a => Assert.Equal(purposeName, a.Purpose.PurposeName));
            Assert.Equal("110111", all.Data.First().PostalCode);
            Assert.Equal(second.CompanyAddressID, page.Data.Single().CompanyAddressID);
            Assert.Equal(2, page.Total);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // Neither the company nor the address ID exists, so Update and Delete find no row and
            // are expected to throw.
            var unknown = Address(Guid.NewGuid(), new AdressPurpose<Guid>(), new City<Guid>(), "none");
            unknown.CompanyAddressID = Guid.NewGuid();

            Assert.Throws<ApplicationException>(() => Data(Guid.NewGuid()).Update(unknown));
            Assert.Throws<ApplicationException>(() => Data(Guid.NewGuid()).Delete(unknown));
        }
    }
}
