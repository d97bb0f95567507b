/*
 * Checks the dynamic BiddingBiddingContext models against rows created through the regular
 * repositories and direct SQL. Each test seeds data keyed by a new user Guid and opens a context
 * on Connection(). It picks rows with Read or with LINQ on the bidding id, then turns them into
 * domain objects with ConvertBasType. The first test covers the bidding grid view. The second
 * covers the bidding table and the category, customer, product line, supplier and offer tables
 * that point at it, checking the related objects each conversion fills.
 */
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.SqlServer.Dynamic.Models;
using Galsavel.Sinapsis.Data.Tests.Bidding;
using Galsavel.Sinapsis.Data.Tests.Customer;
using Galsavel.Sinapsis.Data.Tests.IFF;
using Galsavel.Sinapsis.Data.Tests.Product;
using Galsavel.Sinapsis.Data.Tests.Supplier;
using System;
using System.Linq;
using Xunit;
using static Galsavel.Sinapsis.Data.Tests.Dynamic.ExpressionDynamicTests;

namespace Galsavel.Sinapsis.Data.Tests.Dynamic
{
    [Collection("Database")]
    public class BiddingBiddingContextTests
    {
        [Fact]
        public void TheGridViewCarriesTheStatusAndPurchaseMethodNames()
        {
            var user = Guid.NewGuid();
            // The assertions below expect AddBidding(user) to have stored names built from the
            // user Guid, a code of "B-" plus the Guid's first eight characters, a fixed end date
            // and the private flag set.
            var id = BiddingDataTests.AddBidding(user);

            // The context is disposed at the end of the block, after every assertion has read from
            // it.
            using (var context = new BiddingBiddingContext(Connection()))
            {
                // Read is given the BiddingName column and the user Guid's text to pick the row.
                // The status and purchase method names come joined in the view row itself.
                var row = Read(context.View_BiddingGrid, "BiddingName", user.ToString());
                var bidding = row.ConvertBasType();

                Assert.Equal(id, row.BiddingID);
                Assert.Equal("Status " + user, row.BiddingStatusName);
                Assert.Equal("Purchase " + user, row.PurchaseMethodName);
                // A Guid's ToString gives the hyphenated form, so Substring(0, 8) is its first
                // group of eight hex digits.
                Assert.Equal("B-" + user.ToString().Substring(0, 8), bidding.BiddingCode);
                Assert.Equal(new DateTime(2099, 12, 31, 18, 0, 0), bidding.BiddingEndDate);
                Assert.True(bidding.BiddingIsPrivate);
                // The conversion fills the status and purchase method with their names only.
                Assert.Equal("Status " + user, bidding.BiddingStatus.BiddingStatusName);
                Assert.Equal(Guid.Empty, bidding.BiddingStatus.BiddingStatusID);
                Assert.Equal("Purchase " + user, bidding.PurchaseMethod.PurchaseMethodName);
            }
        }

        [Fact]
        public void TheTablesConvertWithTheBiddingAndTheirRelatedRows()
        {
            var user = Guid.NewGuid();
            var category = CategoryDataTests.AddCategory("Category " + user, 1);
            var customerName = "Customer " + user;
            var customer = new CustomerData<Core.Domain.Customer.Customer<Guid>, CorporateSector<Guid>, IntegrationMode<Guid>>(Guid.NewGuid())
                .Add(CustomerDataTests.NewCustomer(customerName, out var sectorName, out _));
            var product = ProductDataTests.AddProduct(user.ToString());
            // The wizard's final step turns the user's draft (customer, product line, category) into the bidding.
            BiddingDataTests.Draft(user, "CustomerID", customer.CustomerID);
            // A draft product line keyed by the user as Identifier, with quantity 5 and a comment.
            // The bidding is expected to take it over.
            new BiddingWorkDataData<BiddingWorkData<Guid>>(Guid.NewGuid()).InsertBiddingWorkDataIndividualProduct(new BiddingProduct<Guid> {
                Identifier = user, Bidding = new Bidding<Guid>(), Product = product, BiddingProductQuantity = 5, BiddingProductComment = "Line " + user });
            // Passing the category id gives the new bidding a category link, which is read back
            // below.
            var id = BiddingDataTests.AddBidding(user, category.CategoryID);
            // No repository adds a bidding's suppliers, so the test inserts one.
            var supplier = SupplierDataTests.AddSupplier();
            var biddingSupplierId = Guid.NewGuid();
            Sql.Exec("INSERT INTO BIDDING.BiddingSupplier (BiddingSupplierID, BiddingID, SupplierID) VALUES (@p0, @p1, @p2)", biddingSupplierId, id, supplier.SupplierID);
            // The supplier's offer on the product, then awarded: the model reads offers that have an awarded option.
            var option = new AwardedOption<Guid> { AwardedOptionName = "Option " + user };
            new AwardedOptionData<AwardedOption<Guid>>().Add(option);
            // The option is found by its unique name and its icon is set by SQL. The icon is
            // checked as "icon" after conversion.
            Sql.Exec("UPDATE IFF.AwardedOption SET AwardedOptionIcon = 'icon' WHERE AwardedOptionName = @p0", option.AwardedOptionName);
            var offers = new Offers(Guid.NewGuid());
            // Quantity 4 and discount 2.5 are read back through the context below.
            var offerId = offers.Add(new BiddinOfferSupplier<Guid> { BiddingSupplier = new BiddingSupplier<Guid> { BiddingSupplierID = biddingSupplierId },
                BiddingProduct = new BiddingProduct<Guid> { Product = product }, Quantity = 4, Discount = 2.5m }).BiddinOfferSupplierID;
            var awarded = offers.Get(offerId);
            awarded.AwardedOption = option;
            // Update stores the awarded option on the offer that Get read back.
            offers.Update(awarded);

            using (var context = new BiddingBiddingContext(Connection()))
            {
                var bidding = Read(context.Bidding, "BiddingName", user.ToString()).ConvertBasType();
                // Single fails unless each table holds exactly one row for this bidding, so each
                // conversion is checked on one known row.
                var biddingCategory = context.BiddingCategory.Single(c => c.BiddingID == id).ConvertBasType();
                var biddingCustomer = context.BiddingCustomer.Single(c => c.BiddingID == id).ConvertBasType();
                var line = context.BiddingProduct.Single(p => p.BiddingID == id).ConvertBasType();
                var biddingSupplier = context.BiddingSupplier.Single(s => s.BiddingID == id).ConvertBasType();
                var offer = context.BiddinOfferSupplier.Single(o => o.BiddingSupplierID == biddingSupplierId).ConvertBasType();

                Assert.Equal(id, bidding.BiddingID);
                Assert.Equal("Status " + user, bidding.BiddingStatus.BiddingStatusName);
                Assert.Equal("Currency " + user, bidding.Currency.CurrencyName);
                Assert.Equal("Payment " + user, bidding.PaymentMethod.PaymentMethodName);
                Assert.Equal(id, biddingCategory.Bidding.BiddingID);
                Assert.Equal(category.CategoryID, biddingCategory.Category.CategoryID);
                Assert.Equal(customerName, biddingCustomer.Customer.CustomerName);
                Assert.Equal(sectorName, biddingCustomer.Customer.CorporateSector.CorporateSectorName);
                Assert.Equal(5, line.BiddingProductQuantity);
                Assert.Equal("Line " + user, line.BiddingProductComment);
                // The manufacturer name shows that the line's conversion loads the product
                // together with its manufacturer.
                Assert.Equal("Maker " + user, line.Product.Manufacturer.ManufacturerName);
                Assert.Equal(id, line.Bidding.BiddingID);
                Assert.Equal(supplier.SupplierName, biddingSupplier.Supplier.SupplierName);
                Assert.Equal(supplier.SupplierFundationDate, biddingSupplier.Supplier.SupplierFundationDate);
                Assert.Equal(offerId, offer.BiddinOfferSupplierID);
                Assert.Equal(4, offer.Quantity);
                Assert.Equal(2.5m, offer.Discount);
                Assert.Equal("Option " + user, offer.AwardedOption.AwardedOptionName);
                Assert.Equal("icon", offer.AwardedOption.AwardedOptionIcon);
                // The offer reaches the supplier through its bidding-supplier row.
                Assert.Equal(supplier.SupplierID, offer.BiddingSupplier.Supplier.SupplierID);
            }
        }
    }
}
