using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.IFF
{
    [Collection("Database")]
    public class ContactTypeDataTests
    {
        /// <summary>
        /// Contact types have no add procedure (the library only reads them), so tests insert them.
        /// </summary>
        public static Guid AddContactType(string name)
        {
            var id = Guid.NewGuid();
            Sql.Exec("INSERT INTO IFF.ContactType (ContactTypeID, ContactTypeName) VALUES (@p0, @p1)", id, name);
            return id;
        }

        [Fact]
        public void GetReturnsTheContactTypeAndAnEmptyOneForAnUnknownId()
        {
            var name = "Type " + Guid.NewGuid();
            var id = AddContactType(name);
            var data = new ContactTypeData<ContactType<Guid>>();

            var read = data.Get(id);
            // The same instance serves a second call after the first one disposed its connection.
            var unknown = data.Get(Guid.NewGuid());

            Assert.Equal(id, read.ContactTypeID);
            Assert.Equal(name, read.ContactTypeName);
            Assert.Equal(Guid.Empty, unknown.ContactTypeID);
        }
    }
}
