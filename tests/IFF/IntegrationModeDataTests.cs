/*
 * Tests the integration mode data class on one instance. Two rows are added, then the first is
 * read and both lists are taken before anything changes. After that the second row is renamed and
 * the first deleted. All asserts run at the end, against values captured at each step.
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
    public class IntegrationModeDataTests
    {
        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var data = new IntegrationModeData<IntegrationMode<Guid>>();
            var firstName = "IntegrationMode " + Guid.NewGuid();
            var first = data.Add(new IntegrationMode<Guid> { IntegrationModeName = firstName });
            var second = data.Add(new IntegrationMode<Guid> { IntegrationModeName = "IntegrationMode " + Guid.NewGuid() });

            // The read and both lists come before the rename and the delete, so they show both
            // rows as added.
            var read = data.Get(first.IntegrationModeID);
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            var name = "Renamed " + Guid.NewGuid();
            // The second row is renamed while the first is the one deleted, so each change is
            // checked on a row the other change does not touch.
            data.Update(new IntegrationMode<Guid> { IntegrationModeID = second.IntegrationModeID, IntegrationModeName = name });
            var renamed = data.Get(second.IntegrationModeID);
            data.Delete(first);

            Assert.Equal(first.IntegrationModeID, read.IntegrationModeID);
            Assert.Equal(firstName, read.IntegrationModeName);
            Assert.Contains(all.Data, x => x.IntegrationModeID == first.IntegrationModeID);
            Assert.Contains(all.Data, x => x.IntegrationModeID == second.IntegrationModeID);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(name, renamed.IntegrationModeName);
            Assert.Equal(Guid.Empty, data.Get(first.IntegrationModeID).IntegrationModeID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // A fresh GUID matches no stored row, so Update and Delete must each throw
            // ApplicationException.
            var unknown = new IntegrationMode<Guid> { IntegrationModeID = Guid.NewGuid(), IntegrationModeName = "none" };

            Assert.Throws<ApplicationException>(() => new IntegrationModeData<IntegrationMode<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new IntegrationModeData<IntegrationMode<Guid>>().Delete(unknown));
        }
    }
}
