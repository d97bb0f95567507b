/*
 * Runs SupplierContactData through add, read, list, update and delete for one contact of a new
 * supplier. On update it moves the contact to a second contact type and changes its number.
 * ContactTypeDataTests.AddContactType returns just an ID, so each type is wrapped in a ContactType
 * that holds only that ID. The reads then check the type's name.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.Tests.IFF;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Supplier
{
    [Collection("Database")]
    public class SupplierContactDataTests
    {
        static SupplierContactData<SupplierContact<Guid>, ContactType<Guid>> Data() => new SupplierContactData<SupplierContact<Guid>, ContactType<Guid>>();

        [Fact]
        public void AddGetListsUpdateAndDelete()
        {
            var supplier = SupplierDataTests.AddSupplier();
            var typeName = "Type " + Guid.NewGuid();
            var type = new ContactType<Guid> { ContactTypeID = ContactTypeDataTests.AddContactType(typeName) };
            var other = new ContactType<Guid> { ContactTypeID = ContactTypeDataTests.AddContactType("Other " + Guid.NewGuid()) };
            // The supplier goes in SupplierID, which holds the whole Supplier object rather than a
            // GUID, so the asserts reach its SupplierID and SupplierName through it.
            var contact = new SupplierContact<Guid> { SupplierID = supplier, ContactType = type, SupplierContactDecripcion = "Sales", SupplierContactAdress = "sales@example.com", SupplierContactNumber = "555-0100", SupplierContactPrincipal = true };
            var data = Data();
            contact.SupplierContactID = data.Add(contact).SupplierContactID;

            var read = data.Get(contact.SupplierContactID);
            var all = data.GetList();
            var page = data.GetList(new GridOptions { PageSize = 1 });
            // The supplier's own contacts, one here; the listed row also carries the supplier's
            // name.
            var mine = data.GetListPaginadoById(supplier.SupplierID);
            var minePage = data.GetListPaginadoById(supplier.SupplierID, new GridOptions());
            contact.ContactType = other;
            contact.SupplierContactNumber = "555-0199";
            // Update writes both the new type and the new number, and the following Get checks
            // each.
            data.Update(contact);
            var updated = data.Get(contact.SupplierContactID);
            data.Delete(contact);

            // Get and GetList load the contact type through ContactTypeData.
            Assert.Equal(supplier.SupplierID, read.SupplierID.SupplierID);
            Assert.Equal(typeName, read.ContactType.ContactTypeName);
            Assert.True(read.SupplierContactPrincipal);
            Assert.Contains(all.Data, c => c.SupplierContactID == contact.SupplierContactID && c.ContactType.ContactTypeName == typeName);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            var listed = Assert.Single(mine.Data);
            Assert.Equal(typeName, listed.ContactType.ContactTypeName);
            Assert.Equal(supplier.SupplierName, listed.SupplierID.SupplierName);
            Assert.Equal(1, minePage.Total);
            Assert.Equal(other.ContactTypeID, updated.ContactType.ContactTypeID);
            Assert.Equal("555-0199", updated.SupplierContactNumber);
            // A deleted contact reads back with Guid.Empty as its ID rather than null.
            Assert.Equal(Guid.Empty, data.Get(contact.SupplierContactID).SupplierContactID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // All fields but the fresh ID are placeholders that match no row, so Update and Delete
            // both throw ApplicationException.
            var unknown = new SupplierContact<Guid> { SupplierContactID = Guid.NewGuid(), SupplierID = new Supplier<Guid>(), ContactType = new ContactType<Guid>(), SupplierContactDecripcion = "none", SupplierContactAdress = "none", SupplierContactNumber = "0" };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
