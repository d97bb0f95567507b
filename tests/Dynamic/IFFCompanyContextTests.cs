/*
 * Checks that rows read through IFFCompanyContext convert into domain objects with their related
 * objects filled in. Each test stores data through the repositories, plain SQL or other test
 * classes' helpers. It then opens a context on Connection() from ExpressionDynamicTests, finds
 * each row with Read by a column name and a Guid-tagged value, and calls ConvertBasType. The first
 * test reads tables exposed as context properties, and the second reaches lookup and customer
 * tables through GetTable<T>. Assertions compare ids and names captured at write time with the
 * converted objects.
 */
using Galsavel.Sinapsis.Core.Domain.Company;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.SqlServer.Dynamic.Models;
using Galsavel.Sinapsis.Data.Tests.Company;
using Galsavel.Sinapsis.Data.Tests.Customer;
using Galsavel.Sinapsis.Data.Tests.IFF;
using System;
using Xunit;
using static Galsavel.Sinapsis.Data.Tests.Dynamic.ExpressionDynamicTests;

namespace Galsavel.Sinapsis.Data.Tests.Dynamic
{
    [Collection("Database")]
    public class IFFCompanyContextTests
    {
        [Fact]
        public void CompanyRowsConvertWithTheirSectorContactTypeAndCity()
        {
            var sectorName = "Sector " + Guid.NewGuid();
            // The sector is stored first because the company row inserted below refers to its id.
            var sector = new CorporateSectorData<CorporateSector<Guid>>().Add(new CorporateSector<Guid> { CorporateSectorName = sectorName });
            var companyId = Guid.NewGuid();
            var companyName = "Company " + companyId;
            // Companies have no add procedure, so the test inserts one.
            Sql.Exec("INSERT INTO COMPANY.Company (CompanyID, CompanyName, CompanyTINNumber, CompanyQuantityEmployees, CorporateSectorID) VALUES (@p0, @p1, '900123', 12, @p2)",
                companyId, companyName, sector.CorporateSectorID);
            var typeName = "Type " + Guid.NewGuid();
            var contactName = "Contact " + Guid.NewGuid();
            // The contact repository is built with the company id, and the contact gets a contact
            // type stored only for this test, whose name the conversion must bring back.
            new CompanyContactData<CompanyContact<Guid>, Company<Guid>, ContactType<Guid>, CorporateSector<Guid>, CompanyType<Guid>, CompanyTypeLicense<Guid>>(companyId).Add(new CompanyContact<Guid> {
                CompanyID = companyId, CompanyContactDecripcion = contactName, ContactType = new ContactType<Guid> { ContactTypeID = ContactTypeDataTests.AddContactType(typeName) },
                CompanyContactAdress = "buyer@example.com", CompanyContactNumber = "555 0100", CompanyContactPrincipal = true });
            // The city and the address purpose come from CompanyAddressDataTests; the city's name
            // comes back through the out variable for the lookup below.
            var city = CompanyAddressDataTests.AddCity(out var cityName);
            var addressName = "Address " + Guid.NewGuid();
            new CompanyAddressData<CompanyAddress<Guid>, AdressPurpose<Guid>, Country<Guid>, City<Guid>, GeographicalState<Guid>>(companyId).Add(new CompanyAddress<Guid> {
                CompanyID = companyId, CompanyAddressDescription = addressName, Purpose = CompanyAddressDataTests.AddPurpose(out _), City = city,
                AddressNumber = "Street 10", PostalCode = "110111", CompanyAddressPrincipal = true });

            // The using block disposes the context once the reads and assertions are done.
            using (var context = new IFFCompanyContext(Connection()))
            {
                // Every lookup value holds a new Guid, so each Read matches only this test's row.
                var company = Read(context.Company, "CompanyName", companyName).ConvertBasType();
                var contact = Read(context.CompanyContact, "CompanyContactDecripcion", contactName).ConvertBasType();
                var address = Read(context.CompanyAddress, "CompanyAddressDescription", addressName).ConvertBasType();
                var cityRead = Read(context.City, "CityName", cityName).ConvertBasType();

                Assert.Equal(companyId, company.CompanyID);
                Assert.Equal(12, company.CompanyQuantityEmployees);
                // The company row stores only the sector id, so the sector name shows that the
                // conversion loaded the related sector.
                Assert.Equal(sectorName, company.CorporateSector.CorporateSectorName);
                Assert.Equal(companyId, contact.CompanyID);
                Assert.Equal("555 0100", contact.CompanyContactNumber);
                Assert.True(contact.CompanyContactPrincipal);
                Assert.Equal(typeName, contact.ContactType.ContactTypeName);
                Assert.Equal("Street 10", address.AddressNumber);
                // The address stores the city id; matching id and name show that the city object
                // was loaded, and cityRead checks the city table on its own.
                Assert.Equal(city.CityID, address.City.CityID);
                Assert.Equal(cityName, address.City.CityName);
                Assert.Equal(city.CityID, cityRead.CityID);
            }
        }

        [Fact]
        public void LookupAndCustomerRowsConvertThroughGetTable()
        {
            var countryName = "Country " + Guid.NewGuid();
            var country = new CountryData<Country<Guid>>().Add(new Country<Guid> { CountryName = countryName });
            var categoryName = "Category " + Guid.NewGuid();
            var category = CategoryDataTests.AddCategory(categoryName, 3);
            var taxName = "Tax " + Guid.NewGuid();
            // The tax is stored with a percent of 12.5, which the converted row must carry
            // unchanged as a decimal.
            var tax = TypeSaleTaxDataTests.AddTax(taxName, 12.5m);
            var customerName = "Customer " + Guid.NewGuid();
            // NewCustomer gives the customer its own sector and mode, whose names come back
            // through the out variables for the checks below.
            var customer = new CustomerData<Core.Domain.Customer.Customer<Guid>, CorporateSector<Guid>, IntegrationMode<Guid>>(Guid.NewGuid())
                .Add(CustomerDataTests.NewCustomer(customerName, out var sectorName, out var modeName));

            using (var context = new IFFCompanyContext(Connection()))
            {
                var countryRead = Read(context.GetTable<CountryTable>(), "CountryName", countryName).ConvertBasType();
                // The category row is kept unconverted so that its raw parent column can be read
                // as well.
                var categoryRow = Read(context.GetTable<CategoryTable>(), "CategoryName", categoryName);
                var taxRead = Read(context.GetTable<TypeSaleTaxTable>(), "TypeSaleTaxName", taxName).ConvertBasType();
                var customerRead = Read(context.GetTable<CustomerTable>(), "CustomerName", customerName).ConvertBasType();

                Assert.Equal(country.CountryID, countryRead.CountryID);
                Assert.Equal(category.CategoryID, categoryRow.ConvertBasType().CategoryID);
                // CategoryData writes no parent: the column's default reads as Guid.Empty.
                Assert.Equal(Guid.Empty, categoryRow.CategoryParent);
                Assert.Equal(tax.TypeSaleTaxID, taxRead.TypeSaleTaxID);
                Assert.Equal(12.5m, taxRead.TypeSaleTaxPercent);
                Assert.True(taxRead.TypeSaleTaxState);
                Assert.Equal(customer.CustomerID, customerRead.CustomerID);
                // The sector and mode names show that the customer conversion loads both related
                // rows.
                Assert.Equal(sectorName, customerRead.CorporateSector.CorporateSectorName);
                Assert.Equal(modeName, customerRead.IntegrationMode.IntegrationModeName);
            }
        }
    }
}
