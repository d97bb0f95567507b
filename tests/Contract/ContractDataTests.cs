/*
 * Exercises the contract repository against a live database, with each test building its own
 * ContractSeed so rows made by other tests in the shared database do not change the single-row
 * checks. Contracts are added through ContractSeed.AddContract, which goes through
 * ContractData.Add from the seeded awarded bidding. The tests then check the fields read back,
 * status updates and deletion. They also check the list of contracts still to create from a
 * bidding, and the lists filtered by status, supplier, bidding and query kind. Update and delete
 * of an id with no row are expected to throw ApplicationException.
 */
using Galsavel.Sinapsis.Core.Domain.Contract;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Contract
{
    [Collection("Database")]
    public class ContractDataTests
    {
        [Fact]
        public void AddFromTheAwardedBiddingThenGetUpdateAndDelete()
        {
            var seed = new ContractSeed();
            var added = seed.AddContract();

            var read = ContractSeed.Contracts(seed.CompanyID).Get(added.ContractID);
            Assert.Equal(added.ContractName, read.ContractName);
            Assert.Equal("K" + seed.Tag, read.ContractCode);
            Assert.Equal("Comments " + seed.Tag, read.ContractComments);
            Assert.Equal(new DateTime(2030, 12, 31), read.ContractEndDate);
            Assert.Equal("Currency " + seed.Tag, read.Currency.CurrencyName);
            Assert.Equal("Payment " + seed.Tag, read.PaymentMethod.PaymentMethodName);
            Assert.Equal("Bidding " + seed.Tag, read.Bidding.BiddingName);
            Assert.Equal(seed.SupplierID, read.Supplier.SupplierID);
            Assert.Equal("TIN" + seed.Tag, read.Supplier.SupplierTIN);
            // A contract added without agree takes the seed status flagged as default.
            Assert.True(read.ContractStatus.ContractStatusDefault);

            // Only the status id is set; the name checked after the update comes from the seed's
            // agreed status row.
            read.ContractStatus = new ContractStatus<Guid> { ContractStatusID = seed.AgreeStatusID };
            read.ContractStatusReason = "Signed";
            ContractSeed.Contracts(seed.CompanyID).Update(read);
            var updated = ContractSeed.Contracts(seed.CompanyID).Get(added.ContractID);
            Assert.Equal("Agreed " + seed.Tag, updated.ContractStatus.ContractStatusName);
            Assert.Equal("Signed", updated.ContractStatusReason);

            ContractSeed.Contracts(seed.CompanyID).Delete(added);
            // After Delete, Get returns an object whose id is Guid.Empty instead of null.
            Assert.Equal(Guid.Empty, ContractSeed.Contracts(seed.CompanyID).Get(added.ContractID).ContractID);
        }

        [Fact]
        public void AddTakesTheAwardedProductsLeftAndThrowsWhenNoneIsLeft()
        {
            var seed = new ContractSeed();
            var data = ContractSeed.Contracts(seed.CompanyID);
            // Before any contract exists, the supplier's awarded products form one contract still
            // to create, with a code built from the bidding code and the supplier TIN: for tag abc
            // that is Babc-TINabc.
            var toCreate = data.GetListByIdOptionOne(seed.BiddingID).Data.Single();
            Assert.Equal(seed.SupplierID, toCreate.Supplier.SupplierID);
            Assert.Equal("B" + seed.Tag + "-TIN" + seed.Tag, toCreate.ContractCode);
            Assert.Equal(1, data.GetListByIdOptionOne(seed.BiddingID, new GridOptions { Page = 1, PageSize = 5 }).Total);

            seed.AddContract(seed.ProductIDs[0]);
            // A contract for the first product leaves the second and third uncontracted, so the
            // supplier still has one contract to create.
            Assert.Single(data.GetListByIdOptionOne(seed.BiddingID).Data);
            // With no product given, AddContract takes every product left, here the second and
            // third, so the list empties; agree: true gives that contract a status flagged as
            // agreed.
            var agreed = seed.AddContract(agree: true);

            Assert.Empty(data.GetListByIdOptionOne(seed.BiddingID).Data);
            Assert.True(data.Get(agreed.ContractID).ContractStatus.ContractStatusAgree);
            // Assert.Throws needs the exact type, so this Add must throw a plain Exception, not a
            // subtype such as ApplicationException, and must carry exactly this message.
            var ex = Assert.Throws<Exception>(() => seed.AddContract());
            Assert.Equal("Los productos actualmente adjudicados ya tienen contrato", ex.Message);
        }

        [Fact]
        public void ListsHoldTheContract()
        {
            var seed = new ContractSeed();
            var c = seed.AddContract();
            var data = ContractSeed.Contracts(seed.CompanyID);
            c.ContractStatus = new ContractStatus<Guid> { ContractStatusID = seed.AgreeStatusID };
            data.Update(c);
            var page = new GridOptions { Page = 1, PageSize = 1 };

            var all = data.GetList();
            var listed = all.Data.Single(x => x.ContractID == c.ContractID);
            Assert.Equal(c.ContractName, listed.ContractName);
            Assert.Equal(seed.CurrencyID, listed.Currency.CurrencyID);
            Assert.Equal(all.Data.Count(), data.GetList(page).Total);
            var paging = data.GetListPaging();
            Assert.Equal("Bidding " + seed.Tag, paging.Data.Single(x => x.ContractID == c.ContractID).Bidding.BiddingName);
            Assert.Equal(paging.Data.Count(), data.GetListPaging(page).Total);

            // The agreed status id is new per seed, so filtering by it yields only this contract.
            var byStatus = data.GetListByIdOptionTwo(seed.AgreeStatusID);
            Assert.Equal("Supplier " + seed.Tag, byStatus.Data.Single().Supplier.SupplierName);
            Assert.Equal(1, data.GetListByIdOptionTwo(seed.AgreeStatusID, page).Total);
            var forOrders = data.GetContractsforPurchaseOrderCreate(page);
            Assert.Contains(forOrders.Data, x => x.ContractID == c.ContractID && x.Supplier.SupplierID == seed.SupplierID);
            // Total equals the number of rows returned, even though PageSize is 1.
            Assert.Equal(forOrders.Data.Count(), forOrders.Total);
        }

        [Fact]
        public void ListsByOtherValuesFollowTheirKind()
        {
            var seed = new ContractSeed();
            var c = seed.AddContract();
            var data = ContractSeed.Contracts(seed.CompanyID);

            var info = data.GetListByOtherValues(seed.SupplierID, c.ContractID, "Info").Data.Single();
            Assert.True(info.ContractStatus.ContractStatusDefault);
            Assert.Equal("TIN" + seed.Tag, info.Supplier.SupplierTIN);
            Assert.Equal(c.ContractID, data.GetListByOtherValues(seed.BiddingID, identifer2: "ContractsByBidding").Data.Single().ContractID);
            // An empty query kind with paging lists the supplier's contracts with their company
            // filled in.
            var bySupplier = data.GetListByOtherValues(seed.SupplierID, identifer2: "", gridOptions: new GridOptions { Page = 1, PageSize = 5 });
            Assert.Equal("Company " + seed.Tag, bySupplier.Data.Single().Company.CompanyName);
            Assert.Equal(1, bySupplier.Total);
            Assert.Single(data.GetListByOtherValues(seed.SupplierID, identifer2: "En Tramite").Data);
            // Without a query type, the same list as "En Tramite".
            Assert.Single(data.GetListByOtherValues(seed.SupplierID).Data);
            // With the agreed status id as the second argument, the En Tramite list is empty while
            // the contract sits in the default status.
            Assert.Empty(data.GetListByOtherValues(seed.SupplierID, seed.AgreeStatusID, "En Tramite").Data);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new Contract<Guid> { ContractID = Guid.NewGuid(), ContractStatus = new ContractStatus<Guid>() };

            Assert.Throws<ApplicationException>(() => ContractSeed.Contracts(Guid.Empty).Update(unknown));
            Assert.Throws<ApplicationException>(() => ContractSeed.Contracts(Guid.Empty).Delete(unknown));
        }
    }
}
