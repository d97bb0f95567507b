/*
 * Tests ConcurrenceData, which records users' locks on documents of a document type and reads them
 * back by module code or by document id. Each repository is built for the Company Guid, which is
 * fixed once for the class, so every call in a run uses the same company value. Rows for
 * IFF.DocumentType are written with raw SQL, and each test uses a fresh module string, so
 * GetByCode sees only its own locks. The round trip adds two locks, lists and pages them by
 * module, reads one by document, deletes it and checks that only the other lock remains.
 */
using Galsavel.Sinapsis.Core.Domain.Concurrence;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.IFF
{
    [Collection("Database")]
    public class ConcurrenceDataTests
    {
        /// <summary>
        /// Set once per run and shared by every Data() call and every test in the class.
        /// </summary>
        static readonly Guid Company = Guid.NewGuid();

        static ConcurrenceData<Concurrence<Guid>> Data() => new ConcurrenceData<Concurrence<Guid>>(Company);

        // A document type with its parent, master and detail, which DocumentTypeData does not write.
        static Guid AddDocumentType(string module)
        {
            var id = Guid.NewGuid();
            // The row sets DocumentTypeModule to the module string that GetByCode later filters
            // on, along with fixed parent, master and detail texts that the listing must return.
            Sql.Exec("INSERT INTO IFF.DocumentType (DocumentTypeID, DocumentTypeName, DocumentTypeModule, DocumentTypeParent, DocumentMaster, DocumentDetail) " +
                "VALUES (@p0, 'Bidding', @p1, 'Parent', 'Master', 'Detail')", id, module);
            return id;
        }

        /// <summary>
        /// Builds an unsaved lock; the user and the document type carry only their ids, and the
        /// lock flag is always true.
        /// </summary>
        static Concurrence<Guid> Lock(Guid documentTypeId, Guid documentId, Guid userId, DateTime date) =>
            new Concurrence<Guid>
            {
                ConcurrenceUser = new ConcurrenceUser<Guid> { ConcurrenceUserID = userId },
                ConcurrenceLock = true,
                ConcurrenceDate = date,
                ConcurrenceDocumentID = documentId,
                DocumentType = new DocumentType<Guid> { DocumentTypeID = documentTypeId }
            };

        [Fact]
        public void AddListByCodeGetByDocumentAndDelete()
        {
            var module = "Module " + Guid.NewGuid();
            var typeId = AddDocumentType(module);
            var document = Guid.NewGuid();
            var user = Guid.NewGuid();
            // A date with whole seconds, compared with Equal after it is read back.
            var date = new DateTime(2024, 5, 6, 7, 8, 9);
            var first = Data().Add(Lock(typeId, document, user, date));
            // The second lock is on another document, by another user, one hour later, but it has
            // the same type and so the same module.
            var second = Data().Add(Lock(typeId, Guid.NewGuid(), Guid.NewGuid(), date.AddHours(1)));

            var byCode = Data().GetByCode(module);
            var page = Data().GetByCode(module, new GridOptions { Page = 1, PageSize = 1 });
            // Exactly two rows are expected, because the module string is new to this run.
            Assert.Equal(2, byCode.Data.Count());
            var listed = byCode.Data.Single(x => x.ConcurrenceID == first.ConcurrenceID);
            Assert.Equal(user, listed.ConcurrenceUser.ConcurrenceUserID);
            Assert.Equal(date, listed.ConcurrenceDate);
            // Documento is expected to hold the module text as well.
            Assert.Equal(module, listed.Documento);
            Assert.Equal(module, listed.DocumentType.DocumentTypeModule);
            // The DocumentTypeParent column written above comes back as DocumentParent.
            Assert.Equal("Parent", listed.DocumentType.DocumentParent);
            Assert.Equal("Master", listed.DocumentType.DocumentMaster);
            Assert.Equal("Detail", listed.DocumentType.DocumentDetail);
            Assert.Single(page.Data);
            Assert.Equal(2, page.Total);

            // GetByDocument returns the lock on this document, with its type and user ids filled
            // in.
            var held = Data().GetByDocument(document);
            Assert.Equal(first.ConcurrenceID, held.ConcurrenceID);
            Assert.True(held.ConcurrenceLock);
            Assert.Equal(document, held.ConcurrenceDocumentID);
            Assert.Equal(date, held.ConcurrenceDate);
            Assert.Equal(typeId, held.DocumentType.DocumentTypeID);
            Assert.Equal(user, held.ConcurrenceUser.ConcurrenceUserID);

            Data().Delete(first);
            // Once the lock is gone, GetByDocument returns an entity whose id is Guid.Empty, and
            // the module lists only the second lock.
            Assert.Equal(Guid.Empty, Data().GetByDocument(document).ConcurrenceID);
            Assert.Equal(second.ConcurrenceID, Data().GetByCode(module).Data.Single().ConcurrenceID);
        }

        [Fact]
        public void DeleteOfAnUnknownIdThrows()
        {
            // Delete of an id with no row throws ApplicationException.
            Assert.Throws<ApplicationException>(() => Data().Delete(new Concurrence<Guid> { ConcurrenceID = Guid.NewGuid() }));
        }
    }
}
