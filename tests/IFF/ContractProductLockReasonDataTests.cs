/*
 * Tests ContractProductLockReasonData, a repository of named lock reasons, against the database.
 * One test adds two reasons, reads one, lists all rows and a one-row page, renames the first and
 * deletes it, checking each step as it goes. The other test expects ApplicationException when
 * Update or Delete names an id with no row. Data() gives every step its own repository instance.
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
    public class ContractProductLockReasonDataTests
    {
        static ContractProductLockReasonData<ContractProductLockReason<Guid>> Data() => new ContractProductLockReasonData<ContractProductLockReason<Guid>>();

        /// <summary>
        /// Only the name is set; the returned entity supplies the id that the later calls use.
        /// </summary>
        static ContractProductLockReason<Guid> Add(string name) => Data().Add(new ContractProductLockReason<Guid> { ContractProductLockReasonName = name });

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var name = "Contract product lock reason " + Guid.NewGuid();
            var first = Add(name);
            var second = Add("Contract product lock reason " + Guid.NewGuid());

            Assert.Equal(name, Data().Get(first.ContractProductLockReasonID).ContractProductLockReasonName);

            var data = Data();
            // Null grid options return every row, and the one-row page must report that same count
            // as its Total.
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            Assert.Contains(all.Data, x => x.ContractProductLockReasonID == first.ContractProductLockReasonID && x.ContractProductLockReasonName == name);
            // Contains is used because the table can hold rows beyond the two added here.
            Assert.Contains(all.Data, x => x.ContractProductLockReasonID == second.ContractProductLockReasonID);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);

            // Update is given a new object that carries the first reason's id and a changed name.
            Data().Update(new ContractProductLockReason<Guid> { ContractProductLockReasonID = first.ContractProductLockReasonID, ContractProductLockReasonName = "Renamed " + name });
            Assert.Equal("Renamed " + name, Data().Get(first.ContractProductLockReasonID).ContractProductLockReasonName);

            Data().Delete(first);
            // After Delete, Get yields an entity whose id is Guid.Empty.
            Assert.Equal(Guid.Empty, Data().Get(first.ContractProductLockReasonID).ContractProductLockReasonID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new ContractProductLockReason<Guid> { ContractProductLockReasonID = Guid.NewGuid(), ContractProductLockReasonName = "none" };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            // The unknown id makes Delete throw as well as Update.
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
