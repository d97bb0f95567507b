/*
 * Checks the RiskLevel data class, whose rows carry a name and an index, against the database
 * using one data object. All calls run first and the assertions follow at the end, covering Add,
 * Update, Get, full and paged GetList and Delete. A second test expects ApplicationException for
 * an unknown ID.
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
    public class RiskLevelDataTests
    {
        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var data = new RiskLevelData<RiskLevel<Guid>>();
            var secondName = "RiskLevel " + Guid.NewGuid();
            var first = data.Add(new RiskLevel<Guid> { RiskLevelName = "RiskLevel " + Guid.NewGuid(), RiskLevelIndex = 2 });
            // Both rows get index 2, so Add is expected to accept a repeated index.
            var second = data.Add(new RiskLevel<Guid> { RiskLevelName = secondName, RiskLevelIndex = 2 });
            var name = "Renamed " + Guid.NewGuid();

            data.Update(new RiskLevel<Guid> { RiskLevelID = first.RiskLevelID, RiskLevelName = name, RiskLevelIndex = 5 });
            var read = data.Get(first.RiskLevelID);
            var all = data.GetList(null);
            // The lists are read after first is updated, so first appears with the new name, while
            // second keeps index 2.
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            data.Delete(first);

            Assert.Equal(first.RiskLevelID, read.RiskLevelID);
            Assert.Equal(name, read.RiskLevelName);
            Assert.Equal(5, read.RiskLevelIndex);
            Assert.Contains(all.Data, x => x.RiskLevelID == first.RiskLevelID && x.RiskLevelName == name);
            Assert.Contains(all.Data, x => x.RiskLevelID == second.RiskLevelID && x.RiskLevelName == secondName && x.RiskLevelIndex == 2);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            // This Get runs after the Delete, so it checks that the deleted row comes back with
            // Guid.Empty as its ID.
            Assert.Equal(Guid.Empty, data.Get(first.RiskLevelID).RiskLevelID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new RiskLevel<Guid> { RiskLevelID = Guid.NewGuid(), RiskLevelName = "none", RiskLevelIndex = 2 };

            Assert.Throws<ApplicationException>(() => new RiskLevelData<RiskLevel<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new RiskLevelData<RiskLevel<Guid>>().Delete(unknown));
        }
    }
}
