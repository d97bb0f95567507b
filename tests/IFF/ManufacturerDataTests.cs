/*
 * Covers the manufacturer data class with one instance. After adding two rows, it reads the first
 * and takes the full and paged lists. It then renames the second row, deletes the first, and
 * asserts on everything at the end.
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
    public class ManufacturerDataTests
    {
        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var data = new ManufacturerData<Manufacturer<Guid>>();
            var firstName = "Manufacturer " + Guid.NewGuid();
            var first = data.Add(new Manufacturer<Guid> { ManufacturerName = firstName });
            var second = data.Add(new Manufacturer<Guid> { ManufacturerName = "Manufacturer " + Guid.NewGuid() });

            var read = data.Get(first.ManufacturerID);
            var all = data.GetList(null);
            // Page 1 of size 1 must hold exactly one manufacturer while its Total counts all rows.
            // That Total equals the full list's length, since nothing changes between the two
            // reads.
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            var name = "Renamed " + Guid.NewGuid();
            data.Update(new Manufacturer<Guid> { ManufacturerID = second.ManufacturerID, ManufacturerName = name });
            var renamed = data.Get(second.ManufacturerID);
            data.Delete(first);

            Assert.Equal(first.ManufacturerID, read.ManufacturerID);
            Assert.Equal(firstName, read.ManufacturerName);
            Assert.Contains(all.Data, x => x.ManufacturerID == first.ManufacturerID);
            Assert.Contains(all.Data, x => x.ManufacturerID == second.ManufacturerID);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(name, renamed.ManufacturerName);
            // The first row was deleted above, so reading it gives an entity with Guid.Empty as
            // its ID instead of null.
            Assert.Equal(Guid.Empty, data.Get(first.ManufacturerID).ManufacturerID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // No row has this newly generated ID, so both calls are expected to fail.
            var unknown = new Manufacturer<Guid> { ManufacturerID = Guid.NewGuid(), ManufacturerName = "none" };

            Assert.Throws<ApplicationException>(() => new ManufacturerData<Manufacturer<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new ManufacturerData<Manufacturer<Guid>>().Delete(unknown));
        }
    }
}
