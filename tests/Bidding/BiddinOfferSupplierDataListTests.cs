/*
 * Part of the offer tests. Each test builds a new World, seeds its offers with MakeOffers, and
 * queries them through Offers. The expected values follow from that seeded data: ids[0] and ids[2]
 * are offers on the first bidding product, and ids[1] is on the second. The last test also awards
 * an offer and then reads it again.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Bidding
{
    public partial class BiddinOfferSupplierDataTests
    {
        [Fact]
        public void TheOffersOfABiddingAndOfABiddingProduct()
        {
            var w = new World();
            var ids = w.MakeOffers();
            var data = new Offers(Guid.NewGuid());

            var products = data.GetListByIdOptionTwo(w.Bidding);
            // PageSize 1 without a Page gives one row in Data, while Total still counts both
            // products.
            var page = data.GetListByIdOptionTwo(w.Bidding, new GridOptions { PageSize = 1 });
            // Only the AwardAutomatic part of each offer on product A is kept; the assertions
            // check its ID, price and supplier.
            var ofA = data.GetBOSByBiddingProduct(w.BP[0]).Select(o => o.AwardAutomatic).ToList();
            var ofBidding = data.GetBOSByBidding(w.Bidding, false);

            Assert.Equal(new[] { "Product A", "Product B" }, products.Data.Select(o => o.BiddingProduct.Product.ProductName));
            Assert.Single(page.Data);
            Assert.Equal(2, page.Total);
            // The expected order is ids[0] then ids[2], with prices 20 and 10.
            Assert.Equal(new[] { ids[0], ids[2] }, ofA.Select(a => a.BiddinOfferSupplierID));
            Assert.Equal(new[] { 20m, 10m }, ofA.Select(a => a.Price));
            Assert.Equal(4m, ofA[0].Supplier.SalesExperience.Weight);
            // Both sides are sorted, so the order GetBOSByBidding returns does not matter.
            Assert.Equal(ids.OrderBy(i => i), ofBidding.Select(o => o.AwardAutomatic.BiddinOfferSupplierID).OrderBy(i => i));
            // With the flag true, none of the seeded offers is returned. After
            // UpdateRehabilitateMassive in the rehabilitation test, the same call returns two.
            Assert.Empty(data.GetBOSByBidding(w.Bidding, true));
        }

        [Fact]
        public void TheProductsToOfferOfABiddingSupplier()
        {
            var w = new World();
            var ids = w.MakeOffers();
            var data = new Offers(Guid.NewGuid());

            var toOffer = data.GetProductsToOffer(w.BS[0], false);
            var paged = data.GetProductsToOffer(w.BS[0], false, new GridOptions { PageSize = 1 });
            // For the second bidding supplier, the list holds its offer ids[2] and also a product
            // it has not offered. That product comes back with a Guid.Empty offer ID and the tax
            // name "No Aplica".
            var toOffer2 = data.GetProductsToOffer2(w.BS[1], w.S[1], false);

            Assert.Equal(2, toOffer.Total);
            var a = toOffer.Data.First();
            Assert.Equal(ids[0], a.BiddinOfferSupplierID);
            Assert.Equal(20m, a.ProductSupplierProduct.Price.Value);
            Assert.Equal("Acme", a.ProductSupplierProduct.SupplierProduct.ListSupplierProductVariable.Single().VariableValue);
            // The second product to offer has no variable values, so its list is empty rather than
            // missing.
            Assert.Empty(toOffer.Data.Last().ProductSupplierProduct.SupplierProduct.ListSupplierProductVariable);
            Assert.Single(paged.Data);
            Assert.Equal(2, paged.Total);
            Assert.Equal(new[] { ids[2], Guid.Empty }, toOffer2.Data.Select(o => o.BiddinOfferSupplierID));
            Assert.Equal("No Aplica", toOffer2.Data.Last().ProductSupplierProduct.TypeSaleTax.TypeSaleTaxName);
            Assert.Equal(w.S[1], toOffer2.Data.First().BiddingSupplier.Supplier.SupplierID);
        }

        [Fact]
        public void OfferedAndNotOfferedProductsAndTheirSuppliers()
        {
            var w = new World();
            var ids = w.MakeOffers();
            var data = new Offers(Guid.NewGuid());
            // One category variable, Brand, aliased "brand". The not-offered product is expected
            // to carry exactly this variable in its supplier product.
            var group = new List<CountryCategoryVariable<Guid>> { new CountryCategoryVariable<Guid> { Variable = new Variable<Guid> { VariableAlias = "brand", VariableName = "Brand", VariableDescription = "Maker" } } };

            var offered = data.GetProductsOfferByBiddingSupplier(w.BS[0], new GridOptions { PageSize = 1 });
            var notOffered = data.GetProductsNotOffer(w.Bidding).Single();
            var notOfferedBy1 = data.GetProductsNotOfferByBiddingSupplier(w.BS[1], null, group);
            var all = data.GetAllInfo(w.Bidding, Guid.Empty);
            var ofB = data.GetAllInfo(w.Bidding, w.P[1]);
            var pairs = data.GetContractsExtraforCreate(w.Bidding);
            // Unlike the call above, this one filters by product and passes GridOptions. For these
            // two calls, the test expects 3 rows with Total 0 without options, and 1 row with
            // Total 1 with them.
            var pairsOfB = data.GetContractsExtraforCreate(w.Bidding, w.P[1], null, new GridOptions());
            // Gives ids[1] the second award option, so re-reading product B afterwards shows that
            // option's icon.
            data.MakeAwardAutomatic(Xml("Offer", new object[] { "BiddinOfferSupplierID", ids[1], "AwardedOptionID", w.Award2 }));
            var awardedB = data.GetAllInfo(w.Bidding, w.P[1]).Data.Single();

            Assert.Equal(ids[0], offered.Data.Single().BiddinOfferSupplierID);
            Assert.Equal("Acme", offered.Data.Single().BiddingProduct.ManufacturerName);
            Assert.Equal(2, offered.Total);
            // For the product nobody offered, the awarded option name is expected to join the
            // bidding product ID and the supplier ID with "/".
            Assert.Equal(w.BP[1] + "/" + w.S[1], notOffered.AwardAutomatic.AwardedOption.AwardedOptionName);
            var b = notOfferedBy1.Data.Single();
            Assert.Equal(w.Sku(1), b.BiddingProduct.Product.ProductSKU);
            Assert.Equal("Brand", b.ProductSupplierProduct.SupplierProduct.ListSupplierProductVariable.Single().Variable.VariableName);
            Assert.Equal(1, notOfferedBy1.Total);
            Assert.Equal(ids.OrderBy(i => i), all.Data.Select(o => o.BiddinOfferSupplierID).OrderBy(i => i));
            Assert.Equal(ids[1], ofB.Data.Single().BiddinOfferSupplierID);
            Assert.Equal("icon-2", awardedB.AwardedOption.AwardedOptionIcon);
            Assert.Equal(3, pairs.Data.Count());
            Assert.Equal(0, pairs.Total);
            Assert.Equal("T0" + w.Tag, pairsOfB.Data.Single().BiddingSupplier.Supplier.SupplierTIN);
            Assert.Equal(1, pairsOfB.Total);
        }
    }
}
