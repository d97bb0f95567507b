/*
 * Checks the customer address repository against a live database. Two addresses are added for one
 * new customer and the first is updated; every read is taken before the first is deleted, so the
 * lists still count both. Helpers from CompanyAddressDataTests and CustomerDataTests supply the
 * purpose, city and customer. The repository is built with a new random company id. A second test
 * expects ApplicationException when updating or deleting an id with no row.
 */
using Galsavel.Sinapsis.Core.Domain.Customer;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.Tests.Company;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Customer
{
    [Collection("Database")]
    public class CustomerAddressDataTests
    {
        static CustomerAddressData<CustomerAddress<Guid>, Customer<Guid>, AdressPurpose<Guid>, City<Guid>, GeographicalState<Guid>, Country<Guid>, CorporateSector<Guid>, IntegrationMode<Guid>> Data()
            => new CustomerAddressData<CustomerAddress<Guid>, Customer<Guid>, AdressPurpose<Guid>, City<Guid>, GeographicalState<Guid>, Country<Guid>, CorporateSector<Guid>, IntegrationMode<Guid>>(Guid.NewGuid());

        /// <summary>
        /// Every address built here is marked principal and gets a random street so two addresses
        /// of one customer differ; callers override AddressNumber where a value matters.
        /// </summary>
        static CustomerAddress<Guid> Address(Customer<Guid> customer, AdressPurpose<Guid> purpose, City<Guid> city, string description)
            => new CustomerAddress<Guid> { Customer = customer, CustomerAddressDescription = description, Purpose = purpose, City = city,
                AddressNumber = "Street " + Guid.NewGuid(), CustomerAddressPrincipal = true };

        [Fact]
        public void AddGetListListOfOneCustomerUpdateAndDelete()
        {
            var customerName = "Customer " + Guid.NewGuid();
            var customer = CustomerDataTests.AddCustomer(customerName);
            var purpose = CompanyAddressDataTests.AddPurpose(out var purposeName);
            var city = CompanyAddressDataTests.AddCity(out var cityName);
            var data = Data();
            var added = data.Add(Address(customer, purpose, city, "Address " + Guid.NewGuid()));
            var withComma = Address(customer, purpose, city, "Address " + Guid.NewGuid());
            // A number with a comma is used to check CustomerAddressAux, which the list of one
            // customer fills with the part before the comma: Calle 5, Centro gives Calle 5.
            withComma.AddressNumber = "Calle 5, Centro";
            var second = data.Add(withComma);
            var description = "Renamed " + Guid.NewGuid();

            var update = Address(customer, purpose, city, description);
            // The update object is built afresh with only the id copied, so PostalCode is the one
            // field it adds beyond the helper's values.
            update.CustomerAddressID = added.CustomerAddressID;
            update.PostalCode = "110111";
            data.Update(update);
            var read = data.Get(added.CustomerAddressID);
            var all = data.GetList(null);
            var page = data.GetListPaginadoById(customer.CustomerID, new GridOptions { Page = 1, PageSize = 1 });
            var mine = data.GetListPaginadoById(customer.CustomerID);
            // Delete runs after all reads, so the page and list results still include this
            // address.
            data.Delete(added);

            // Get loads the customer, the purpose and the city through their repositories.
            Assert.Equal(description, read.CustomerAddressDescription);
            Assert.Equal(customerName, read.Customer.CustomerName);
            Assert.Equal(purposeName, read.Purpose.PurposeName);
            Assert.Equal(cityName, read.City.CityName);
            Assert.Equal("110111", read.PostalCode);
            // The second address never had a postal code set, and it comes back as an empty string
            // rather than null.
            Assert.Contains(all.Data, a => a.CustomerAddressID == second.CustomerAddressID && a.PostalCode == string.Empty);
            Assert.Single(page.Data);
            Assert.Equal(2, page.Total);
            // The list of one customer carries the names of the customer and the purpose.
            Assert.Equal(2, mine.Data.Count());
            Assert.All(mine.Data, a => Assert.True(a.Customer.CustomerName == customerName && a.Purpose.PurposeName == purposeName && a.City.CityID == city.CityID));
            Assert.Equal("Calle 5", mine.Data.Single(a => a.CustomerAddressID == second.CustomerAddressID).CustomerAddressAux);
            Assert.Equal(Guid.Empty, data.Get(added.CustomerAddressID).CustomerAddressID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = Address(new Customer<Guid>(), new AdressPurpose<Guid>(), new City<Guid>(), "none");
            unknown.CustomerAddressID = Guid.NewGuid();

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
