/*
 * Tests CertificationData against the database. One round trip adds two certifications, renames
 * and reweights the first, reads it, lists all rows and a one-row page, then deletes it. A second
 * test expects ApplicationException for Update or Delete of an id with no row. All reads and the
 * Delete come before the assertions, so a failing check cannot skip the Delete.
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
    public class CertificationDataTests
    {
        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var data = new CertificationData<Certification<Guid>>();
            var secondName = "Certification " + Guid.NewGuid();
            var first = data.Add(new Certification<Guid> { CertificationName = "Certification " + Guid.NewGuid(), CertificationWeight = 3 });
            // Both certifications share weight 3, so the list check on the second must tell them
            // apart by id and name.
            var second = data.Add(new Certification<Guid> { CertificationName = secondName, CertificationWeight = 3 });
            var name = "Renamed " + Guid.NewGuid();

            // Update runs before Get, so read must show the new name and weight 7 rather than the
            // values from Add.
            data.Update(new Certification<Guid> { CertificationID = first.CertificationID, CertificationName = name, CertificationWeight = 7 });
            var read = data.Get(first.CertificationID);
            // Null options list every row, and the page of size 1 below must report that same
            // count as its Total.
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            data.Delete(first);

            Assert.Equal(first.CertificationID, read.CertificationID);
            Assert.Equal(name, read.CertificationName);
            Assert.Equal(7, read.CertificationWeight);
            // The listed first row must already carry the new name, since GetList runs after
            // Update.
            Assert.Contains(all.Data, x => x.CertificationID == first.CertificationID && x.CertificationName == name);
            Assert.Contains(all.Data, x => x.CertificationID == second.CertificationID && x.CertificationName == secondName && x.CertificationWeight == 3);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            // A deleted id reads back as an entity whose id is Guid.Empty.
            Assert.Equal(Guid.Empty, data.Get(first.CertificationID).CertificationID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new Certification<Guid> { CertificationID = Guid.NewGuid(), CertificationName = "none", CertificationWeight = 3 };

            Assert.Throws<ApplicationException>(() => new CertificationData<Certification<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new CertificationData<Certification<Guid>>().Delete(unknown));
        }
    }
}
