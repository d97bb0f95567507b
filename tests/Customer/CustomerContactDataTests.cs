/*
 * Exercises the customer contact repository against the database: one test takes a contact through
 * add, update, get, both list reads and delete, and another expects update and delete of an id
 * never stored to throw ApplicationException. Each test builds its own customer and contact type
 * through the helpers of CustomerDataTests and ContactTypeDataTests. Every name carries a new
 * Guid, so assertions can pick their rows out of lists that also hold other data. The Database
 * collection keeps these tests from running in parallel with the other test classes in that
 * collection.
 */
using Galsavel.Sinapsis.Core.Domain.Customer;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.Tests.IFF;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Customer
{
    [Collection("Database")]
    public class CustomerContactDataTests
    {
        /// <summary>
        /// Each call builds a new repository whose constructor argument is a new random Guid, so
        /// the tests rely on no particular value for it.
        /// </summary>
        static CustomerContactData<CustomerContact<Guid>, ContactType<Guid>> Data()
            => new CustomerContactData<CustomerContact<Guid>, ContactType<Guid>>(Guid.NewGuid());

        /// <summary>
        /// Builds an unsaved contact that carries only the id of its contact type; the first test
        /// reads the type name back through Get, which shows that the id alone links the type.
        /// Principal is set to true so the read-back can check that flag.
        /// </summary>
        static CustomerContact<Guid> Contact(Customer<Guid> customer, Guid contactTypeId, string description)
            => new CustomerContact<Guid> { CustomerID = customer, CustomerContactDecripcion = description, ContactType = new ContactType<Guid> { ContactTypeID = contactTypeId },
                CustomerContactAdress = "buyer@example.com", CustomerContactNumber = "555 0100", CustomerContactPrincipal = true };

        [Fact]
        public void AddGetListListOfOneCustomerUpdateAndDelete()
        {
            var customerName = "Customer " + Guid.NewGuid();
            var customer = CustomerDataTests.AddCustomer(customerName);
            var typeName = "Type " + Guid.NewGuid();
            var typeId = ContactTypeDataTests.AddContactType(typeName);
            var data = Data();
            var added = data.Add(Contact(customer, typeId, "Contact " + Guid.NewGuid()));
            // Two contacts for one customer give that customer's paged list exactly two rows to
            // split across pages.
            var second = data.Add(Contact(customer, typeId, "Contact " + Guid.NewGuid()));
            var description = "Renamed " + Guid.NewGuid();

            // The update is a fresh object: only the copied id ties it to the stored row, while
            // the description and number change.
            var update = Contact(customer, typeId, description);
            update.CustomerContactID = added.CustomerContactID;
            update.CustomerContactNumber = "555 0199";
            data.Update(update);
            var read = data.Get(added.CustomerContactID);
            var all = data.GetList(null);
            // Two rows at one per page leave page 2 holding one of the two contacts, while Total
            // still counts both.
            var page = data.GetListPaginadoById(customer.CustomerID, new GridOptions { Page = 2, PageSize = 1 });
            // Every read above is taken before this delete, so the assertions check values
            // captured while the row still existed.
            data.Delete(added);

            // Get and GetList load the contact type through ContactTypeData.
            Assert.Equal(description, read.CustomerContactDecripcion);
            Assert.Equal(typeName, read.ContactType.ContactTypeName);
            Assert.Equal("555 0199", read.CustomerContactNumber);
            Assert.True(read.CustomerContactPrincipal);
            Assert.Contains(all.Data, c => c.CustomerContactID == second.CustomerContactID && c.ContactType.ContactTypeID == typeId);
            // The list of one customer carries the names of the contact type and the customer.
            var contact = page.Data.Single();
            Assert.Equal(2, page.Total);
            Assert.Equal(typeName, contact.ContactType.ContactTypeName);
            Assert.Equal(customerName, contact.CustomerID.CustomerName);
            // After the delete, Get is expected to return an object with an empty id rather than
            // null.
            Assert.Equal(Guid.Empty, data.Get(added.CustomerContactID).CustomerContactID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // Nothing here is stored: the contact has a blank customer, a random type id and a
            // random contact id.
            var unknown = Contact(new Customer<Guid>(), Guid.NewGuid(), "none");
            unknown.CustomerContactID = Guid.NewGuid();

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
