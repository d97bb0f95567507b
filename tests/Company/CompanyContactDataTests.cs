/*
 * Exercises the company contact repository in the same pattern as the address tests. Contacts are
 * built for a company made by CompanyAddressDataTests.AddCompany and a contact type made by
 * ContactTypeDataTests, and are then added, updated by ID, read, listed in full and by page,
 * deleted, and listed for one company. Unlike with addresses, Get of a deleted contact is expected
 * to return null.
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
    public class CompanyContactDataTests
    {
        /// <summary>
        /// The repository takes the company ID, and each contact also carries its own CompanyID.
        /// </summary>
        static CompanyContactData<CompanyContact<Guid>, Company<Guid>, ContactType<Guid>, CorporateSector<Guid>, CompanyType<Guid>, CompanyTypeLicense<Guid>> Data(Guid companyId)
            => new CompanyContactData<CompanyContact<Guid>, Company<Guid>, ContactType<Guid>, CorporateSector<Guid>, CompanyType<Guid>, CompanyTypeLicense<Guid>>(companyId);

        /// <summary>
        /// Only the contact type's ID is set; Get and the lists are expected to fill in its name.
        /// </summary>
        static CompanyContact<Guid> Contact(Guid companyId, Guid contactTypeId, string description)
            => new CompanyContact<Guid> { CompanyID = companyId, CompanyContactDecripcion = description, ContactType = new ContactType<Guid> { ContactTypeID = contactTypeId },
                CompanyContactAdress = "buyer@example.com", CompanyContactNumber = "555 0100", CompanyContactPrincipal = true };

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var companyId = CompanyAddressDataTests.AddCompany(out _);
            var typeName = "Type " + Guid.NewGuid();
            var typeId = ContactTypeDataTests.AddContactType(typeName);
            var data = Data(companyId);
            var added = data.Add(Contact(companyId, typeId, "Contact " + Guid.NewGuid()));
            var description = "Renamed " + Guid.NewGuid();

            // A new object with the added contact's ID replaces every field; only the description
            // and the number differ from what was added.
            var update = Contact(companyId, typeId, description);
            update.CompanyContactID = added.CompanyContactID;
            update.CompanyContactNumber = "555 0199";
            data.Update(update);
            var read = data.Get(added.CompanyContactID);
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            // added holds the same ID, so this removes the updated contact.
            data.Delete(added);

            // Get and the lists load the contact type through ContactTypeData.
            Assert.Equal(description, read.CompanyContactDecripcion);
            Assert.Equal(typeName, read.ContactType.ContactTypeName);
            Assert.Equal("555 0199", read.CompanyContactNumber);
            Assert.Equal(companyId, read.CompanyID);
            Assert.True(read.CompanyContactPrincipal);
            Assert.Contains(all.Data, c => c.CompanyContactID == added.CompanyContactID && c.ContactType.ContactTypeName == typeName);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Null(data.Get(added.CompanyContactID));
        }

        [Fact]
        public void GetListByIdOptionTwoListsTheContactsOfOneCompany()
        {
            var companyId = CompanyAddressDataTests.AddCompany(out _);
            var typeName = "Type " + Guid.NewGuid();
            var typeId = ContactTypeDataTests.AddContactType(typeName);
            var data = Data(companyId);
            var first = data.Add(Contact(companyId, typeId, "Contact A " + Guid.NewGuid()));
            var second = data.Add(Contact(companyId, typeId, "Contact B " + Guid.NewGuid()));
            // This contact belongs to another company, so the list for companyId has to leave it
            // out.
            data.Add(Contact(CompanyAddressDataTests.AddCompany(out _), typeId, "Elsewhere " + Guid.NewGuid()));

            var all = data.GetListByIdOptionTwo(companyId);
            // Page 2 of size 1 returns the second contact, while Total counts both.
            var page = data.GetListByIdOptionTwo(companyId, new GridOptions { Page = 2, PageSize = 1 });

            // The IDs are expected in the order the contacts were added.
            Assert.Equal(new[] { first.CompanyContactID, second.CompanyContactID }, all.Data.Select(c => c.CompanyContactID).ToArray());
            Assert.All(all.Data, c => Assert.Equal(typeName, c.ContactType.ContactTypeName));
            Assert.Equal(second.CompanyContactID, page.Data.Single().CompanyContactID);
            Assert.Equal(2, page.Total);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // Random company, type and contact IDs match no row, so Update and Delete are expected
            // to throw ApplicationException.
            var unknown = Contact(Guid.NewGuid(), Guid.NewGuid(), "none");
            unknown.CompanyContactID = Guid.NewGuid();

            Assert.Throws<ApplicationException>(() => Data(Guid.NewGuid()).Update(unknown));
            Assert.Throws<ApplicationException>(() => Data(Guid.NewGuid()).Delete(unknown));
        }
    }
}
