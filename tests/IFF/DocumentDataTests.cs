/*
 * Tests the document data class, including its template fields. A plain document is read back
 * before it is updated with template data, while a second document is added with template data
 * from the start. Both must then appear in the full list with every field intact. The paged list
 * must report the full count.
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
    public class DocumentDataTests
    {
        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var data = new DocumentData<Document<Guid>>();
            var secondName = "Document " + Guid.NewGuid();
            var first = data.Add(new Document<Guid> { DocumentName = "Document " + Guid.NewGuid() });
            var second = data.Add(new Document<Guid> { DocumentName = secondName, HasTemplate = true, TemplatePath = "/templates", FileName = "offer.docx" });
            var name = "Renamed " + Guid.NewGuid();

            // A document without template path or file name reads them back as empty strings.
            var plain = data.Get(first.DocumentID);
            // The update sets all three template fields at once, so the read after it shows each
            // column is written, not only the name.
            data.Update(new Document<Guid> { DocumentID = first.DocumentID, DocumentName = name, HasTemplate = true, TemplatePath = "/t", FileName = "f.pdf" });
            var read = data.Get(first.DocumentID);
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            // The delete runs before the asserts, so the final Get must return an entity whose ID
            // is Guid.Empty.
            data.Delete(first);

            Assert.False(plain.HasTemplate);
            Assert.Equal(string.Empty, plain.TemplatePath);
            Assert.Equal(string.Empty, plain.FileName);
            Assert.Equal(name, read.DocumentName);
            Assert.True(read.HasTemplate);
            Assert.Equal("/t", read.TemplatePath);
            Assert.Equal("f.pdf", read.FileName);
            Assert.Contains(all.Data, x => x.DocumentID == second.DocumentID && x.DocumentName == secondName && x.HasTemplate && x.TemplatePath == "/templates" && x.FileName == "offer.docx");
            Assert.Contains(all.Data, x => x.DocumentID == first.DocumentID && x.DocumentName == name);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(Guid.Empty, data.Get(first.DocumentID).DocumentID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // Only the ID and name are set, and the fresh GUID matches no row, so both Update and
            // Delete are expected to throw ApplicationException.
            var unknown = new Document<Guid> { DocumentID = Guid.NewGuid(), DocumentName = "none" };

            Assert.Throws<ApplicationException>(() => new DocumentData<Document<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new DocumentData<Document<Guid>>().Delete(unknown));
        }
    }
}
