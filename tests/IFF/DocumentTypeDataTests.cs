/*
 * Tests the document type data class, whose rows carry a name and a module. Two rows are added
 * with the module Bidding. The first is then renamed, with a different module in the update
 * request. The full list must show the new name while keeping the original module. The paged list
 * must hold one row and report the full count, and the deleted row must read back with an empty
 * ID.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.IFF
{
    [Collection("Database")]
    public class DocumentTypeDataTests
    {
        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var data = new DocumentTypeData<DocumentType<Guid>>();
            var secondName = "DocumentType " + Guid.NewGuid();
            var first = data.Add(new DocumentType<Guid> { DocumentTypeName = "DocumentType " + Guid.NewGuid(), DocumentTypeModule = "Bidding" });
            var second = data.Add(new DocumentType<Guid> { DocumentTypeName = secondName, DocumentTypeModule = "Bidding" });
            var name = "Renamed " + Guid.NewGuid();

            data.Update(new DocumentType<Guid> { DocumentTypeID = first.DocumentTypeID, DocumentTypeName = name, DocumentTypeModule = "Contract" });
            var read = data.Get(first.DocumentTypeID);
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            data.Delete(first);

            Assert.Equal(first.DocumentTypeID, read.DocumentTypeID);
            Assert.Equal(name, read.DocumentTypeName);
            // The update sends no module, so the module added stays.
            Assert.Equal("Bidding", all.Data.Single(x => x.DocumentTypeID == first.DocumentTypeID).DocumentTypeModule);
            Assert.Contains(all.Data, x => x.DocumentTypeID == first.DocumentTypeID && x.DocumentTypeName == name);
            // The second row is untouched by the update, so its name and module must be exactly as
            // added.
            Assert.Contains(all.Data, x => x.DocumentTypeID == second.DocumentTypeID && x.DocumentTypeName == secondName && x.DocumentTypeModule == "Bidding");
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(Guid.Empty, data.Get(first.DocumentTypeID).DocumentTypeID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // The module is filled in so the request is complete apart from the ID, which matches
            // no row. Both calls must throw ApplicationException.
            var unknown = new DocumentType<Guid> { DocumentTypeID = Guid.NewGuid(), DocumentTypeName = "none", DocumentTypeModule = "Bidding" };

            Assert.Throws<ApplicationException>(() => new DocumentTypeData<DocumentType<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new DocumentTypeData<DocumentType<Guid>>().Delete(unknown));
        }
    }
}
