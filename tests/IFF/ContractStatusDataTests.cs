/*
 * Tests ContractStatusData against the database in the same shape as the bidding status tests. The
 * round trip adds two statuses, one default and one not, and reads the default one back by id. It
 * then lists all rows and a one-row page, renames the default status while clearing its default
 * flag, and deletes it. A second test expects ApplicationException from Update and Delete of an
 * unknown id.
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
    public class ContractStatusDataTests
    {
        static ContractStatusData<ContractStatus<Guid>> Data() => new ContractStatusData<ContractStatus<Guid>>();

        /// <summary>
        /// Each status is saved with a name and a default flag; its id comes back on the returned
        /// entity.
        /// </summary>
        static ContractStatus<Guid> Add(string name, bool isDefault) =>
            Data().Add(new ContractStatus<Guid> { ContractStatusName = name, ContractStatusDefault = isDefault });

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var name = "Contract status " + Guid.NewGuid();
            var first = Add(name, true);
            var second = Add("Contract status " + Guid.NewGuid(), false);

            var read = Data().Get(first.ContractStatusID);
            Assert.Equal(first.ContractStatusID, read.ContractStatusID);
            Assert.Equal(name, read.ContractStatusName);
            Assert.True(read.ContractStatusDefault);

            var data = Data();
            // GetList with no argument lists every row, and the paged call must give that count as
            // its Total.
            var all = data.GetList();
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            var listed = all.Data.Single(x => x.ContractStatusID == first.ContractStatusID);
            Assert.Equal(name, listed.ContractStatusName);
            Assert.True(listed.ContractStatusDefault);
            // The second status lists with its default flag false, as it was added.
            Assert.Contains(all.Data, x => x.ContractStatusID == second.ContractStatusID && !x.ContractStatusDefault);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);

            // The update clears the default flag, so the read after it must give false.
            Data().Update(new ContractStatus<Guid> { ContractStatusID = first.ContractStatusID, ContractStatusName = "Renamed " + name, ContractStatusDefault = false });
            read = Data().Get(first.ContractStatusID);
            Assert.Equal("Renamed " + name, read.ContractStatusName);
            Assert.False(read.ContractStatusDefault);

            Data().Delete(first);
            // A deleted id reads back as an entity whose id is Guid.Empty.
            Assert.Equal(Guid.Empty, Data().Get(first.ContractStatusID).ContractStatusID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new ContractStatus<Guid> { ContractStatusID = Guid.NewGuid(), ContractStatusName = "none" };

            // Update and Delete each run on a fresh repository and must both throw
            // ApplicationException.
            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
