/*
 * Runs one contract customer link through add, get, each list query, update and delete against a
 * live database. It uses a ContractSeed contract and customers made by
 * CustomerDataTests.AddCustomer. The lists are read by contract, by customer, and by customer with
 * an optional contract filter; each holds just the one link because the contract and the customer
 * are new. A second test expects ApplicationException when updating or deleting an id with no row.
 */
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.Contract;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.Tests.Customer;
using System;
using System.Linq;
using Xunit;
using Cust = Galsavel.Sinapsis.Core.Domain.Customer.Customer<System.Guid>;

namespace Galsavel.Sinapsis.Data.Tests.Contract
{
    [Collection("Database")]
    public class ContractCustomerDataTests
    {
        /// <summary>
        /// Cust stands for the domain customer type because, inside this namespace, a bare Customer
        /// resolves to the sibling test namespace Galsavel.Sinapsis.Data.Tests.Customer.
        /// </summary>
        static ContractCustomerData<ContractCustomer<Guid>, Contract<Guid>, Cust, Currency<Guid>, PaymentMethod<Guid>, CorporateSector<Guid>,
            IntegrationMode<Guid>, Bidding<Guid>, BiddingStatus<Guid>, PurchaseMethod<Guid>> Data() =>
            new ContractCustomerData<ContractCustomer<Guid>, Contract<Guid>, Cust, Currency<Guid>, PaymentMethod<Guid>, CorporateSector<Guid>,
                IntegrationMode<Guid>, Bidding<Guid>, BiddingStatus<Guid>, PurchaseMethod<Guid>>(Guid.Empty);

        [Fact]
        public void AddGetListsUpdateAndDelete()
        {
            var seed = new ContractSeed();
            var contract = seed.AddContract();
            var customer = CustomerDataTests.AddCustomer("Customer " + seed.Tag);
            var added = Data().Add(new ContractCustomer<Guid> { Contract = contract, Customer = customer });

            var read = Data().Get(added.ContractCustomerID);
            Assert.Equal(contract.ContractName, read.Contract.ContractName);
            Assert.Equal("Customer " + seed.Tag, read.Customer.CustomerName);
            var data = Data();
            var all = data.GetList();
            Assert.Equal(customer.CustomerID, all.Data.Single(x => x.ContractCustomerID == added.ContractCustomerID).Customer.CustomerID);
            Assert.Equal(all.Data.Count(), data.GetList(new GridOptions { Page = 1, PageSize = 1 }).Total);
            var page = new GridOptions { Page = 1, PageSize = 5 };
            Assert.Equal("Customer " + seed.Tag, Data().GetListByIdOptionTwo(contract.ContractID).Data.Single().Customer.CustomerName);
            Assert.Equal(1, Data().GetListByIdOptionTwo(contract.ContractID, page).Total);
            // GetListByIdOptionOne takes the customer id, the reverse of GetListByIdOptionTwo,
            // which takes the contract id.
            Assert.Equal(contract.ContractID, Data().GetListByIdOptionOne(customer.CustomerID).Data.Single().Contract.ContractID);
            Assert.Equal(1, Data().GetListByIdOptionOne(customer.CustomerID, page).Total);
            Assert.Single(Data().GetListByOtherValues(customer.CustomerID).Data);
            Assert.Equal(1, Data().GetListByOtherValues(customer.CustomerID, contract.ContractID, gridOptions: page).Total);
            // A random contract id matches nothing, so passing a contract id narrows the
            // customer's list rather than being ignored.
            Assert.Empty(Data().GetListByOtherValues(customer.CustomerID, Guid.NewGuid()).Data);

            var other = CustomerDataTests.AddCustomer("Other " + seed.Tag);
            // The update swaps in a second customer while keeping the contract, and the read back
            // checks the new customer's name.
            Data().Update(new ContractCustomer<Guid> { ContractCustomerID = added.ContractCustomerID, Contract = contract, Customer = other });
            Assert.Equal("Other " + seed.Tag, Data().Get(added.ContractCustomerID).Customer.CustomerName);

            Data().Delete(added);
            // Get of a deleted id yields an object whose id is Guid.Empty.
            Assert.Equal(Guid.Empty, Data().Get(added.ContractCustomerID).ContractCustomerID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new ContractCustomer<Guid> { ContractCustomerID = Guid.NewGuid(), Contract = new Contract<Guid>(), Customer = new Cust() };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
