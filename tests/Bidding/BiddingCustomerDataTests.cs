/*
 * CRUD and list tests for bidding customers. A bidding and two customers are seeded, one link is
 * added, and it is read by ID, as a full list, by bidding, by customer and by both. The link is
 * then moved to the other customer and deleted. A second bidding for the same customer is added
 * between the list reads, so the counts before and after it differ.
 */
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.Tests.Customer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Bidding
{
    [Collection("Database")]
    public class BiddingCustomerDataTests
    {
        /// <summary>
        /// A new data object with a random Guid; the nine type arguments fix the entity types that
        /// it reads and writes.
        /// </summary>
        static BiddingCustomerData<BiddingCustomer<Guid>, Bidding<Guid>, Core.Domain.Customer.Customer<Guid>, BiddingStatus<Guid>, Currency<Guid>, PaymentMethod<Guid>, CorporateSector<Guid>, IntegrationMode<Guid>, PurchaseMethod<Guid>> Data()
            => new BiddingCustomerData<BiddingCustomer<Guid>, Bidding<Guid>, Core.Domain.Customer.Customer<Guid>, BiddingStatus<Guid>, Currency<Guid>, PaymentMethod<Guid>, CorporateSector<Guid>, IntegrationMode<Guid>, PurchaseMethod<Guid>>(Guid.NewGuid());

        [Fact]
        public void AddGetListsUpdateAndDelete()
        {
            var user = Guid.NewGuid();
            var bidding = BiddingDataTests.AddBidding(user);
            var customerName = "Customer " + Guid.NewGuid();
            var customer = CustomerDataTests.AddCustomer(customerName);
            var other = CustomerDataTests.AddCustomer("Other " + Guid.NewGuid());
            var data = Data();
            var input = new BiddingCustomer<Guid> { Bidding = new Bidding<Guid> { BiddingID = bidding }, Customer = customer };
            // The ID from Add is copied back into input, so Get, Update and Delete later target
            // the stored row.
            input.BiddingCustomerID = data.Add(input).BiddingCustomerID;

            var read = data.Get(input.BiddingCustomerID);
            var all = data.GetList(null);
            // Page 1 of size 1 holds one row while Total matches the unpaged count.
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            var ofBidding = data.GetListByIdOptionTwo(bidding);
            var ofBiddingPage = data.GetListByIdOptionTwo(bidding, new GridOptions { Page = 1, PageSize = 10 });
            // Default GridOptions give this customer's single link, before the second bidding
            // exists.
            var ofCustomer = data.GetListByIdOptionOne(customer.CustomerID, new GridOptions());
            var ofBoth = data.GetListByOtherValues(customer.CustomerID, bidding);
            // Adds a second bidding for the same customer, so the customer now has two links.
            data.Add(new BiddingCustomer<Guid> { Bidding = new Bidding<Guid> { BiddingID = BiddingDataTests.AddBidding(Guid.NewGuid()) }, Customer = customer });
            // With two links and a page size of 1, page 2 holds one row and Total is 2.
            var ofCustomerPage2 = data.GetListByIdOptionOne(customer.CustomerID, new GridOptions { Page = 2, PageSize = 1 });
            // Moving the link to the other customer is what the later Get checks.
            input.Customer = other;
            data.Update(input);
            var changed = data.Get(input.BiddingCustomerID);
            // After Delete, Get is expected to return an entity whose ID is Guid.Empty.
            data.Delete(input);

            // Get and the lists load the bidding and the customer through their repositories.
            Assert.Equal("Bidding " + user, read.Bidding.BiddingName);
            Assert.Equal(customerName, read.Customer.CustomerName);
            Assert.Contains(all.Data, c => c.BiddingCustomerID == input.BiddingCustomerID && c.Customer.CustomerName == customerName);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(customerName, Assert.Single(ofBidding.Data).Customer.CustomerName);
            Assert.Equal(1, ofBiddingPage.Total);
            Assert.Equal("Bidding " + user, Assert.Single(ofCustomer.Data).Bidding.BiddingName);
            Assert.Equal(1, ofCustomer.Total);
            // The page asked for: the second of the customer's two biddings.
            Assert.Single(ofCustomerPage2.Data);
            Assert.Equal(2, ofCustomerPage2.Total);
            Assert.Equal(input.BiddingCustomerID, Assert.Single(ofBoth.Data).BiddingCustomerID);
            Assert.Equal(other.CustomerID, changed.Customer.CustomerID);
            Assert.Equal(Guid.Empty, data.Get(input.BiddingCustomerID).BiddingCustomerID);
            // The row is gone, so updating or deleting it again changes no row.
            Assert.Throws<ApplicationException>(() => data.Update(input));
            Assert.Throws<ApplicationException>(() => data.Delete(input));
        }
    }
}
