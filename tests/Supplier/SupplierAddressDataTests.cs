/*
 * Runs SupplierAddressData through a full add, read, list, update and delete cycle for one new
 * supplier's address. It also checks that updating or deleting an unknown address ID throws. The
 * address points at a supplier, purpose and city made by the supplier and company test helpers.
 * The reads are checked by those rows' names, not just their IDs.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.Tests.Company;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Supplier
{
    [Collection("Database")]
    public class SupplierAddressDataTests
    {
        static SupplierAddressData<SupplierAddress<Guid>, Supplier<Guid>, AdressPurpose<Guid>, City<Guid>, GeographicalState<Guid>, Country<Guid>> Data()
            => new SupplierAddressData<SupplierAddress<Guid>, Supplier<Guid>, AdressPurpose<Guid>, City<Guid>, GeographicalState<Guid>, Country<Guid>>();

        [Fact]
        public void AddGetListsUpdateAndDelete()
        {
            var supplier = SupplierDataTests.AddSupplier();
            var purpose = CompanyAddressDataTests.AddPurpose(out var purposeName);
            var city = CompanyAddressDataTests.AddCity(out var cityName);
            var address = new SupplierAddress<Guid> { Supplier = supplier, Purpose = purpose, City = city, SupplierAddressDescription = "Main " + Guid.NewGuid(), AddressNumber = "Street 1", SupplierAddressPrincipal = true };
            var data = Data();
            // A null postal code is stored as an empty one.
            address.SupplierAddressID = data.Add(address).SupplierAddressID;

            var read = data.Get(address.SupplierAddressID);
            var all = data.GetList();
            // A page size of one gives one row, while Total still counts every address and must
            // equal the unpaged count.
            var page = data.GetList(new GridOptions { PageSize = 1 });
            // Only this supplier's addresses, one here, come back, with purpose and city filled
            // in.
            var mine = data.GetListPaginadoById(supplier.SupplierID);
            var minePage = data.GetListPaginadoById(supplier.SupplierID, new GridOptions());
            address.AddressNumber = "Street 2";
            address.PostalCode = "110111";
            // Update writes the new number and a postal code that was stored empty before.
            data.Update(address);
            var updated = data.Get(address.SupplierAddressID);
            // Every read is taken before the delete, so the asserts below still see the row's
            // earlier states.
            data.Delete(address);

            // Get loads the supplier, the purpose and the city through their repositories.
            Assert.Equal(supplier.SupplierName, read.Supplier.SupplierName);
            Assert.Equal(purposeName, read.Purpose.PurposeName);
            Assert.Equal(cityName, read.City.CityName);
            Assert.Equal("", read.PostalCode);
            Assert.True(read.SupplierAddressPrincipal);
            Assert.Contains(all.Data, a => a.SupplierAddressID == address.SupplierAddressID && a.AddressNumber == "Street 1");
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            var listed = Assert.Single(mine.Data);
            Assert.Equal(purposeName, listed.Purpose.PurposeName);
            Assert.Equal(city.CityID, listed.City.CityID);
            Assert.Equal(1, minePage.Total);
            Assert.Equal("Street 2", updated.AddressNumber);
            Assert.Equal("110111", updated.PostalCode);
            // A deleted address reads back as an object with Guid.Empty as its ID, not as null.
            Assert.Equal(Guid.Empty, data.Get(address.SupplierAddressID).SupplierAddressID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // The related objects are empty, and the address ID is new, so no row matches it and
            // both calls throw.
            var unknown = new SupplierAddress<Guid> { SupplierAddressID = Guid.NewGuid(), Supplier = new Supplier<Guid>(), Purpose = new AdressPurpose<Guid>(), City = new City<Guid>(), SupplierAddressDescription = "none", AddressNumber = "0" };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
