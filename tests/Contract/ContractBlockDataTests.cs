/*
 * Runs one contract block through add, get, the list queries, update and delete against a live
 * database. It stands on a ContractSeed in which the parent contract holds the first seeded
 * product and the child holds the second. Every call builds a fresh repository with Guid.Empty as
 * its company id. A second test expects ApplicationException when updating or deleting an id with
 * no row.
 */
using Galsavel.Sinapsis.Core.Domain.Contract;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Contract
{
    [Collection("Database")]
    public class ContractBlockDataTests
    {
        static ContractBlockData<ContractBlock<Guid>> Data() => new ContractBlockData<ContractBlock<Guid>>(Guid.Empty);

        [Fact]
        public void AddGetListsUpdateAndDelete()
        {
            var seed = new ContractSeed();
            var parent = seed.AddContract(seed.ProductIDs[0]);
            var child = seed.AddContract(seed.ProductIDs[1]);
            var reason = new GenerateContractReasonData<GenerateContractReason<Guid>>().Add(new GenerateContractReason<Guid> { GenerateContractReasonName = "Reason " + seed.Tag });
            // The block's id is chosen here, and the next line checks that Add returns the same
            // id.
            var block = new ContractBlock<Guid> { ContractBlockID = Guid.NewGuid(), Contract = child, ContractParent = parent,
                GenerateContractReason = reason, GenerateContractReasonComment = "Split", User = Guid.NewGuid(), Block = true };
            Assert.Equal(block.ContractBlockID, Data().Add(block).ContractBlockID);

            var read = Data().Get(block.ContractBlockID);
            Assert.Equal(parent.ContractName, read.ContractParent.ContractName);
            Assert.Equal(child.ContractID, read.Contract.ContractID);
            Assert.Equal("Reason " + seed.Tag, read.GenerateContractReason.GenerateContractReasonName);
            Assert.Equal(block.User, read.User);
            Assert.True(read.Block);
            var data = Data();
            var all = data.GetList();
            Assert.Equal(all.Data.Count(), data.GetList(new GridOptions { Page = 1, PageSize = 1 }).Total);
            var page = new GridOptions { Page = 1, PageSize = 5 };
            // The child contract and the block's reason are fresh per seed, so exactly one block
            // matches even when other tests' rows sit in the shared database.
            Assert.Single(Data().GetListByIdOptionTwo(child.ContractID).Data);
            Assert.Equal(1, Data().GetListByIdOptionTwo(child.ContractID, page).Total);
            Assert.Single(Data().GetListPaginadoById(child.ContractID).Data);
            Assert.Equal(1, Data().GetListPaginadoById(child.ContractID, page).Total);
            // Filtering by the parent and the second product finds the block because the child
            // contract holds that product; with the first product, which the parent itself holds,
            // the list is empty.
            var byProduct = Data().GetListByOtherValues(parent.ContractID, seed.ProductIDs[1], gridOptions: page);
            Assert.Equal(parent.ContractCode, byProduct.Data.Single().ContractParent.ContractCode);
            Assert.Equal(1, byProduct.Total);
            Assert.Empty(Data().GetListByOtherValues(parent.ContractID, seed.ProductIDs[0]).Data);

            block.Block = false;
            block.GenerateContractReasonComment = "Kept";
            Data().Update(block);
            var updated = Data().Get(block.ContractBlockID);
            Assert.False(updated.Block);
            Assert.Equal("Kept", updated.GenerateContractReasonComment);

            // After Delete, Get returns an object whose id is Guid.Empty rather than null, and the
            // final assertion relies on that.
            Data().Delete(block);
            Assert.Equal(Guid.Empty, Data().Get(block.ContractBlockID).ContractBlockID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new ContractBlock<Guid> { ContractBlockID = Guid.NewGuid(), Contract = new Contract<Guid>(), ContractParent = new Contract<Guid>(),
                GenerateContractReason = new GenerateContractReason<Guid>() };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
