/*
 * Tests CorporateSectorData against the database. One test adds two sectors, renames the first,
 * reads it, lists all rows and a one-row page, and deletes it, gathering every result before
 * asserting. The other test expects ApplicationException from Update or Delete of an id with no
 * row. One repository instance serves every step of the round trip.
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
    public class CorporateSectorDataTests
    {
        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var data = new CorporateSectorData<CorporateSector<Guid>>();
            var secondName = "CorporateSector " + Guid.NewGuid();
            var first = data.Add(new CorporateSector<Guid> { CorporateSectorName = "CorporateSector " + Guid.NewGuid() });
            var second = data.Add(new CorporateSector<Guid> { CorporateSectorName = secondName });
            var name = "Renamed " + Guid.NewGuid();

            // The rename happens before the reads, so both Get and GetList must already show the
            // new name.
            data.Update(new CorporateSector<Guid> { CorporateSectorID = first.CorporateSectorID, CorporateSectorName = name });
            var read = data.Get(first.CorporateSectorID);
            var all = data.GetList(null);
            // Page 1 of size 1 holds a single row, yet its Total must equal the count of the
            // unpaged list.
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            data.Delete(first);

            Assert.Equal(first.CorporateSectorID, read.CorporateSectorID);
            Assert.Equal(name, read.CorporateSectorName);
            Assert.Contains(all.Data, x => x.CorporateSectorID == first.CorporateSectorID && x.CorporateSectorName == name);
            // The second sector was never updated, so it lists with its original name.
            Assert.Contains(all.Data, x => x.CorporateSectorID == second.CorporateSectorID && x.CorporateSectorName == secondName);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            // A deleted row reads back as an entity whose id is Guid.Empty, not as null.
            Assert.Equal(Guid.Empty, data.Get(first.CorporateSectorID).CorporateSectorID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new CorporateSector<Guid> { CorporateSectorID = Guid.NewGuid(), CorporateSectorName = "none" };

            Assert.Throws<ApplicationException>(() => new CorporateSectorData<CorporateSector<Guid>>().Update(unknown));
            // Each call uses a fresh repository, and both must throw ApplicationException.
            Assert.Throws<ApplicationException>(() => new CorporateSectorData<CorporateSector<Guid>>().Delete(unknown));
        }
    }
}
