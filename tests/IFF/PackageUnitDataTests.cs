/*
 * Checks the package unit data class through one instance. Two package units are added, and the
 * first is read back and listed. The second is renamed and read again, and the first is deleted
 * before the asserts run.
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
    public class PackageUnitDataTests
    {
        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var data = new PackageUnitData<PackageUnit<Guid>>();
            var firstName = "PackageUnit " + Guid.NewGuid();
            var first = data.Add(new PackageUnit<Guid> { PackageUnitName = firstName });
            var second = data.Add(new PackageUnit<Guid> { PackageUnitName = "PackageUnit " + Guid.NewGuid() });

            // The read and the lists happen before any change, so the first row still carries the
            // name it was added with.
            var read = data.Get(first.PackageUnitID);
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            var name = "Renamed " + Guid.NewGuid();
            data.Update(new PackageUnit<Guid> { PackageUnitID = second.PackageUnitID, PackageUnitName = name });
            var renamed = data.Get(second.PackageUnitID);
            // Deleting here, before the asserts, means the last Get already sees the row removed.
            data.Delete(first);

            Assert.Equal(first.PackageUnitID, read.PackageUnitID);
            Assert.Equal(firstName, read.PackageUnitName);
            Assert.Contains(all.Data, x => x.PackageUnitID == first.PackageUnitID);
            Assert.Contains(all.Data, x => x.PackageUnitID == second.PackageUnitID);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(name, renamed.PackageUnitName);
            // A missing row comes back as an entity with an empty ID, not as null, so reading its
            // ID does not throw.
            Assert.Equal(Guid.Empty, data.Get(first.PackageUnitID).PackageUnitID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new PackageUnit<Guid> { PackageUnitID = Guid.NewGuid(), PackageUnitName = "none" };

            Assert.Throws<ApplicationException>(() => new PackageUnitData<PackageUnit<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new PackageUnitData<PackageUnit<Guid>>().Delete(unknown));
        }
    }
}
