/*
 * Runs one contract category link through add, get, the list queries, update and delete against a
 * live database, using a ContractSeed contract and the seed's category. Add assigns the link id,
 * and later calls read it back from the returned object. The update points the link at a second
 * category added through CategoryData, and the read back checks that category's name. A second
 * test expects ApplicationException for update or delete of an id with no row.
 */
using Galsavel.Sinapsis.Core.Domain.Bidding;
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
    public class ContractCategoryDataTests
    {
        static ContractCategoryData<ContractCategory<Guid>, Contract<Guid>, Currency<Guid>, PaymentMethod<Guid>, Category<Guid>, Bidding<Guid>,
            BiddingStatus<Guid>, PurchaseMethod<Guid>> Data() =>
            new ContractCategoryData<ContractCategory<Guid>, Contract<Guid>, Currency<Guid>, PaymentMethod<Guid>, Category<Guid>, Bidding<Guid>,
                BiddingStatus<Guid>, PurchaseMethod<Guid>>(Guid.Empty);

        [Fact]
        public void AddGetListsUpdateAndDelete()
        {
            var seed = new ContractSeed();
            var contract = seed.AddContract();
            // ContractCategoryID is left unset, so the id used from here on comes from the object
            // Add returns.
            var added = Data().Add(new ContractCategory<Guid> { Contract = contract, Category = new Category<Guid> { CategoryID = seed.CategoryID } });

            var read = Data().Get(added.ContractCategoryID);
            Assert.Equal(contract.ContractName, read.Contract.ContractName);
            Assert.Equal("Category " + seed.Tag, read.Category.CategoryName);
            var data = Data();
            var all = data.GetList();
            Assert.Equal(seed.CategoryID, all.Data.Single(x => x.ContractCategoryID == added.ContractCategoryID).Category.CategoryID);
            Assert.Equal(all.Data.Count(), data.GetList(new GridOptions { Page = 1, PageSize = 1 }).Total);
            var page = new GridOptions { Page = 1, PageSize = 5 };
            // The seed's contract is new, so its category list holds only this link, which Single
            // checks.
            Assert.Equal("Category " + seed.Tag, Data().GetListByIdOptionTwo(contract.ContractID).Data.Single().Category.CategoryName);
            Assert.Equal(1, Data().GetListByIdOptionTwo(contract.ContractID, page).Total);
            Assert.Equal(contract.ContractCode, Data().GetListPaginadoById(contract.ContractID).Data.Single().Contract.ContractCode);
            // GetListByIdOptionTwo and GetListPaginadoById both filter by the contract id here;
            // with PageSize 5, Total is 1, the single link.
            Assert.Equal(1, Data().GetListPaginadoById(contract.ContractID, page).Total);

            var other = new CategoryData<Category<Guid>>().Add(new Category<Guid> { CategoryName = "Other " + seed.Tag, CategoryWeight = 1 });
            Data().Update(new ContractCategory<Guid> { ContractCategoryID = added.ContractCategoryID, Contract = contract, Category = other });
            Assert.Equal("Other " + seed.Tag, Data().Get(added.ContractCategoryID).Category.CategoryName);

            Data().Delete(added);
            // Get of a deleted id returns an object with Guid.Empty as its id, not null.
            Assert.Equal(Guid.Empty, Data().Get(added.ContractCategoryID).ContractCategoryID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new ContractCategory<Guid> { ContractCategoryID = Guid.NewGuid(), Contract = new Contract<Guid>(), Category = new Category<Guid>() };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
