/*
 * Tests SupplierData and provides NewSupplier and AddSupplier, which the other supplier and
 * company-supplier tests use to make suppliers. The tests cover add, reads by ID and by TIN,
 * update and delete, and paging. They also cover splitting suppliers by whether some company has
 * an active link to them, listing suppliers by city through an address, and the years-in-business
 * text that GetTrayectory builds.
 */
using Galsavel.Sinapsis.Core.Domain.Company;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.SqlServer;
using Galsavel.Sinapsis.Data.Tests.Company;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Supplier
{
    [Collection("Database")]
    public class SupplierDataTests
    {
        internal static SupplierData<Supplier<Guid>, City<Guid>, GeographicalState<Guid>, Country<Guid>> Data()
            => new SupplierData<Supplier<Guid>, City<Guid>, GeographicalState<Guid>, Country<Guid>>();

        /// <summary>
        /// A supplier founded ten years and a month ago, with its own sales experience and acknowledgment.
        /// </summary>
        internal static Supplier<Guid> NewSupplier(string name = null)
        {
            // Unique texts keep these rows apart from ones that other runs left behind; the
            // returned objects carry the IDs that the supplier row points to.
            var experience = new SalesExperienceData<SalesExperience<Guid>>().Add(new SalesExperience<Guid> { SalesExperienceVolume = "Volume " + Guid.NewGuid() });
            var acknowledgment = new AcknowledgmentData<Acknowledgment<Guid>>().Add(new Acknowledgment<Guid> { AcknowledgmentName = "Ack " + Guid.NewGuid() });
            // Founding ten years and one month back keeps the age clear of a year boundary, so the
            // years text is 10 on any run day. The GUID in the TIN keeps each TIN unique.
            return new Supplier<Guid>
            {
                SupplierName = name ?? "Supplier " + Guid.NewGuid(), SupplierTIN = "TIN " + Guid.NewGuid(), SupplierFundationDate = DateTime.Today.AddYears(-10).AddMonths(-1),
                SalesExperience = experience, Acknowledgment = acknowledgment, SupplierEmployeesNumber = 40, SupplierNegotiableRates = true
            };
        }

        /// <summary>
        /// Adds a supplier and returns it with the ID that came back.
        /// </summary>
        internal static Supplier<Guid> AddSupplier(string name = null)
        {
            var supplier = NewSupplier(name);
            supplier.SupplierID = Data().Add(supplier).SupplierID;
            return supplier;
        }

        [Fact]
        public void AddGetByIdAndTinUpdateAndDelete()
        {
            var supplier = NewSupplier();
            var data = Data();
            supplier.SupplierID = data.Add(supplier).SupplierID;
            // No repository writes the weights that Get reads.
            Sql.Exec("UPDATE IFF.SalesExperience SET SalesExperienceWeight = 1.5 WHERE SalesExperienceID = @p0", supplier.SalesExperience.SalesExperienceID);
            // The weights 1.5 and 2.5 differ, so each assert below can only match its own row.
            Sql.Exec("UPDATE IFF.Acknowledgment SET AcknowledgmentWeight = 2.5 WHERE AcknowledgmentID = @p0", supplier.Acknowledgment.AcknowledgmentID);

            var read = data.Get(supplier.SupplierID);
            // The TIN carries a new GUID, so this read can only match the supplier just added.
            var byTin = data.Get(supplier.SupplierTIN);
            supplier.SupplierName = "Renamed " + Guid.NewGuid();
            supplier.SupplierChangeQuantityFlexibility = true;
            data.Update(supplier);
            var updated = data.Get(supplier.SupplierID);
            // Every read is taken before the delete, so the asserts below see the earlier states.
            data.Delete(supplier);

            Assert.Equal(supplier.SupplierTIN, read.SupplierTIN);
            Assert.Equal(supplier.SupplierFundationDate, read.SupplierFundationDate);
            Assert.Equal(supplier.SalesExperience.SalesExperienceID, read.SalesExperience.SalesExperienceID);
            Assert.Equal(1.5m, read.SalesExperience.Weight);
            Assert.Equal(2.5m, read.Acknowledgment.Weight);
            Assert.Equal(40, read.SupplierEmployeesNumber);
            Assert.True(read.SupplierNegotiableRates);
            // The procedure writes the years in business as GetTrayectory does.
            Assert.Equal("                 10 Año(s)", read.SupplierTrayectory);
            Assert.Equal(supplier.SupplierID, byTin.SupplierID);
            Assert.Equal(supplier.SupplierName, updated.SupplierName);
            Assert.True(updated.SupplierChangeQuantityFlexibility);
            // A deleted supplier reads back as an object with Guid.Empty as its ID, not as null.
            Assert.Equal(Guid.Empty, data.Get(supplier.SupplierID).SupplierID);
        }

        [Fact]
        public void ListsPagesAndTheApprovedSwitch()
        {
            var approved = AddSupplier();
            var other = AddSupplier();
            // A supplier is approved once a company keeps an active link to it.
            new CompanySupplierData<CompanySupplier<Guid>>(Guid.NewGuid()).Add(new CompanySupplier<Guid> { Supplier = approved });
            var data = Data();

            var all = data.GetList();
            var page = data.GetList(new GridOptions { PageSize = 1 });
            // GetListSupplier(true) gives suppliers with an active company link and false gives
            // the rest; the unlinked supplier must appear only in the second.
            var yes = data.GetListSupplier(true);
            // The large page keeps other on the first page while fewer than 1000 suppliers are
            // unapproved; Total counts all of them either way.
            var no = data.GetListSupplier(false, new GridOptions { PageSize = 1000 });

            // The unpaged list also fills in each supplier's sales experience and years text.
            Assert.Contains(all.Data, s => s.SupplierID == other.SupplierID && s.SalesExperience.SalesExperienceVolume != null && s.SupplierTrayectory.EndsWith("10 Año(s)"));
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Contains(yes.Data, s => s.SupplierID == approved.SupplierID);
            Assert.DoesNotContain(yes.Data, s => s.SupplierID == other.SupplierID);
            Assert.Contains(no.Data, s => s.SupplierID == other.SupplierID);
            Assert.DoesNotContain(no.Data, s => s.SupplierID == approved.SupplierID);
            // Approved rows plus the unapproved Total must add up to all suppliers, so no supplier
            // falls in both lists or in neither.
            Assert.Equal(all.Data.Count(), yes.Data.Count() + no.Total);
        }

        [Fact]
        public void GetListByIdOptionTwoListsTheSuppliersOfACity()
        {
            var inCity = AddSupplier();
            // A second supplier with no address, which the city list must leave out.
            AddSupplier();
            var city = CompanyAddressDataTests.AddCity(out _);
            new SupplierAddressData<SupplierAddress<Guid>, Supplier<Guid>, AdressPurpose<Guid>, City<Guid>, GeographicalState<Guid>, Country<Guid>>().Add(
                new SupplierAddress<Guid> { Supplier = inCity, Purpose = CompanyAddressDataTests.AddPurpose(out _), City = city, SupplierAddressDescription = "Main", AddressNumber = "1" });

            // Here GetListByIdOptionTwo takes a city ID and returns suppliers with an address in
            // that city; the new city has only one.
            var list = Data().GetListByIdOptionTwo(city.CityID);
            var page = Data().GetListByIdOptionTwo(city.CityID, new GridOptions());

            Assert.Equal(inCity.SupplierID, Assert.Single(list.Data).SupplierID);
            Assert.Equal(1, page.Total);
        }

        [Fact]
        public void GetTrayectoryCountsWholeYears()
        {
            // Four years back plus two months is three years and ten months ago, so the text shows
            // 3 whole years.
            Assert.Equal("                 3 Año(s)", Data().GetTrayectory(DateTime.Today.AddYears(-4).AddMonths(2)));
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // A complete supplier that is never added, given a fresh ID that no row has.
            var unknown = NewSupplier();
            unknown.SupplierID = Guid.NewGuid();

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
