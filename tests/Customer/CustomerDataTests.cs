/*
 * Tests the customer repository with a full round trip of add, update, get, list, page and delete,
 * and expects ApplicationException when an unknown id is updated or deleted. NewCustomer and
 * AddCustomer are also used by other test classes that need a stored customer with its own
 * corporate sector and integration mode. Names carry a new Guid so each test finds its own rows
 * among the others in the tables.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Customer
{
    [Collection("Database")]
    public class CustomerDataTests
    {
        /// <summary>
        /// Returns a new repository per call, passing it a new random Guid each time.
        /// </summary>
        static CustomerData<Core.Domain.Customer.Customer<Guid>, CorporateSector<Guid>, IntegrationMode<Guid>> Data()
            => new CustomerData<Core.Domain.Customer.Customer<Guid>, CorporateSector<Guid>, IntegrationMode<Guid>>(Guid.NewGuid());

        /// <summary>
        /// Stores a new corporate sector and a new integration mode through their repositories and
        /// returns an unsaved customer linked to both. The out names let callers check that reads
        /// load those related rows.
        /// </summary>
        internal static Core.Domain.Customer.Customer<Guid> NewCustomer(string name, out string sectorName, out string modeName)
        {
            sectorName = "Sector " + Guid.NewGuid();
            modeName = "Mode " + Guid.NewGuid();
            // The TIN is "900" plus the first six hex digits of a new Guid in N format, so a Guid
            // starting 3f2a9c01 gives 9003f2a9c.
            return new Core.Domain.Customer.Customer<Guid>
            {
                CustomerName = name,
                CustomerTINNumber = "900" + Guid.NewGuid().ToString("N").Substring(0, 6),
                CorporateSector = new CorporateSectorData<CorporateSector<Guid>>().Add(new CorporateSector<Guid> { CorporateSectorName = sectorName }),
                IntegrationMode = new IntegrationModeData<IntegrationMode<Guid>>().Add(new IntegrationMode<Guid> { IntegrationModeName = modeName }),
                CustomerState = true
            };
        }

        /// <summary>
        /// Adds a customer built by NewCustomer and returns what Add gives back, which carries the
        /// stored id; the sector and mode names are discarded.
        /// </summary>
        internal static Core.Domain.Customer.Customer<Guid> AddCustomer(string name)
        {
            return Data().Add(NewCustomer(name, out _, out _));
        }

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var customer = NewCustomer("Customer " + Guid.NewGuid(), out var sectorName, out var modeName);
            var data = Data();
            // Copying the stored id onto the local object lets that same object drive Update, Get
            // and Delete.
            customer.CustomerID = data.Add(customer).CustomerID;
            var name = "Renamed " + Guid.NewGuid();

            customer.CustomerName = name;
            // The URI is set only in the update, so the read-back shows that Update writes a field
            // Add was never given.
            customer.CustomerViePlatformIntegrationURI = "https://vie.example.com/api";
            data.Update(customer);
            var read = data.Get(customer.CustomerID);
            var all = data.GetList(null);
            // A page of size 1 must hold one row, while its Total must equal the length of the
            // full list from GetList(null).
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            data.Delete(customer);

            // Get and the lists load the corporate sector and the integration mode through their repositories.
            Assert.Equal(name, read.CustomerName);
            Assert.Equal(customer.CustomerTINNumber, read.CustomerTINNumber);
            Assert.Equal(sectorName, read.CorporateSector.CorporateSectorName);
            Assert.Equal(modeName, read.IntegrationMode.IntegrationModeName);
            Assert.True(read.CustomerState);
            Assert.Equal("https://vie.example.com/api", read.CustomerViePlatformIntegrationURI);
            Assert.Contains(all.Data, c => c.CustomerID == customer.CustomerID && c.CorporateSector.CorporateSectorName == sectorName
                && c.IntegrationMode.IntegrationModeName == modeName);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            // Get of the deleted id is expected to return an object with an empty id, not null.
            Assert.Equal(Guid.Empty, data.Get(customer.CustomerID).CustomerID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // The customer's sector and mode rows are stored, but its random id matches no stored
            // customer.
            var unknown = NewCustomer("none", out _, out _);
            unknown.CustomerID = Guid.NewGuid();

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
