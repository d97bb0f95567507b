/*
 * Runs contract joins through add, get, the list queries, the unjoin check, update and delete
 * against a live database. It uses three ContractSeed contracts that hold one seeded product each.
 * The third contract's only contract product is deleted first, so it is joined to the principal
 * without products, and the product-filtered list then tells it apart from the joined contract. A
 * second test expects ApplicationException when updating or deleting an id with no row.
 */
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.Contract;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Contract
{
    [Collection("Database")]
    public class JoinContractDataTests
    {
        static JoinContractData<JoinContract<Guid>, Contract<Guid>, Currency<Guid>, PaymentMethod<Guid>, Bidding<Guid>, BiddingStatus<Guid>, PurchaseMethod<Guid>> Data() =>
            new JoinContractData<JoinContract<Guid>, Contract<Guid>, Currency<Guid>, PaymentMethod<Guid>, Bidding<Guid>, BiddingStatus<Guid>, PurchaseMethod<Guid>>(Guid.Empty);

        [Fact]
        public void AddGetListsValidateUpdateAndDelete()
        {
            var seed = new ContractSeed();
            var principal = seed.AddContract(seed.ProductIDs[0]);
            var joined = seed.AddContract(seed.ProductIDs[1]);
            var empty = seed.AddContract(seed.ProductIDs[2]);
            var products = new ContractProductData<ContractProduct<Guid>, Contract<Guid>, Currency<Guid>, PaymentMethod<Guid>, Product<Guid>, ProductType<Guid>,
                PackageUnit<Guid>, TypeSaleTax<Guid>, Manufacturer<Guid>, Category<Guid>, Bidding<Guid>, BiddingStatus<Guid>, PurchaseMethod<Guid>>(Guid.Empty);
            // Single both fetches the row and checks that adding a contract for one product made
            // exactly one contract product row; deleting it leaves the contract empty.
            products.Delete(products.GetListByIdOptionTwo(empty.ContractID).Data.Single());
            var data = Data();
            var added = data.Add(new JoinContract<Guid> { Contract_Principal = principal, Contract_Join = joined });
            data.Add(new JoinContract<Guid> { Contract_Principal = principal, Contract_Join = empty });

            Assert.Equal(added.JoinContractID, Data().Get(added.JoinContractID).JoinContractID);
            var all = data.GetList();
            Assert.Contains(all.Data, x => x.JoinContractID == added.JoinContractID);
            Assert.Equal(all.Data.Count(), data.GetList(new GridOptions { Page = 1, PageSize = 1 }).Total);
            var ofPrincipal = Data().GetListByIdOptionTwo(principal.ContractID);
            // Both joins share the principal, so its list holds two rows, and with PageSize 1
            // Total still reports 2.
            Assert.Equal(2, ofPrincipal.Data.Count());
            Assert.Contains(ofPrincipal.Data, x => x.Contract_Join.ContractName == joined.ContractName && x.Contract_Principal.ContractID == principal.ContractID);
            Assert.Equal(2, Data().GetListByIdOptionTwo(principal.ContractID, new GridOptions { Page = 1, PageSize = 1 }).Total);
            // Only joins whose joined contract has products are listed, so the emptied contract
            // drops out and Total is 1.
            var withProducts = Data().GetListParentProducts(principal.ContractID, new GridOptions { Page = 1, PageSize = 5 });
            Assert.Equal(joined.ContractID, withProducts.Data.Single().Contract_Join.ContractID);
            Assert.Equal(1, withProducts.Total);
            // ValidateUnJoinContract answers true for the principal and joined pair in that order
            // and false when reversed, so argument order matters.
            Assert.True(Data().ValidateUnJoinContract(principal.ContractID, joined.ContractID));
            Assert.False(Data().ValidateUnJoinContract(joined.ContractID, principal.ContractID));

            // Swapping principal and joined in the update makes the reversed pair validate,
            // showing that Update rewrites both contract references.
            Data().Update(new JoinContract<Guid> { JoinContractID = added.JoinContractID, Contract_Principal = joined, Contract_Join = principal });
            Assert.True(Data().ValidateUnJoinContract(joined.ContractID, principal.ContractID));
            data.Delete(added);
            Assert.Equal(Guid.Empty, Data().Get(added.JoinContractID).JoinContractID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new JoinContract<Guid> { JoinContractID = Guid.NewGuid(), Contract_Principal = new Contract<Guid>(), Contract_Join = new Contract<Guid>() };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
