/*
 * Bulk operations on offers, fed by XML rows: award calculation and automatic award,
 * rehabilitation and expired simulations, uploads of awards, quantities and qualities, and
 * deletion. The Xml helper builds each input, and the seeded World supplies every ID. Several
 * steps depend on earlier ones in the same test, such as awarding before checking a podium or
 * OldAward flags.
 */
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Xunit;
using Criteria = Galsavel.Sinapsis.Core.Domain.IFF.DTO.PodiumCriteria;

namespace Galsavel.Sinapsis.Data.Tests.Bidding
{
    public partial class BiddinOfferSupplierDataTests
    {
        /// <summary>
        /// Each row is a flat array of name/value pairs turned into attributes on one element per
        /// row, all under a single Root. For example, {"BiddingProductID", id} yields
        /// &lt;Root&gt;&lt;BiddingProduct BiddingProductID="id"/&gt;&lt;/Root&gt;. An odd trailing
        /// item is dropped because r.Length / 2 rounds down.
        /// </summary>
        static List<XElement> Xml(string name, params object[][] rows) =>
            new List<XElement> { new XElement("Root", rows.Select(r => new XElement(name, Enumerable.Range(0, r.Length / 2).Select(i => new XAttribute((string)r[2 * i], r[2 * i + 1]))))) };

        [Fact]
        public void AwardCalculationRanksTheOffersAndTheAutomaticAwardMakesThePodium()
        {
            var w = new World();
            var ids = w.MakeOffers();
            // Price and ScoreSupplier each carry weight 1.
            var weights = new List<BiddingPodiumCriteria<Guid>> {
                new BiddingPodiumCriteria<Guid> { PodiumCriteria = new PodiumCriteria<Guid> { PodiumCriteriaValue = "Price" }, BiddingPodiumCriteriaWeight = 1 },
                new BiddingPodiumCriteria<Guid> { PodiumCriteria = new PodiumCriteria<Guid> { PodiumCriteriaValue = "ScoreSupplier" }, BiddingPodiumCriteriaWeight = 1 } };

            // The expected numbers fit a weighted sum. ids[2] at price 10 gets price score 1 plus
            // supplier score 3, giving 4. ids[0] at price 20 gets 0.5, which is 10/20, and totals
            // 3.5, so ids[2] ranks first.
            var ranked = new Offers(Guid.NewGuid()).MakeAwardCalculation(Xml("BiddingProduct", new object[] { "BiddingProductID", w.BP[0] }), weights, Criteria.Price, Criteria.ProductQuality)
                .Select(o => o.AwardAutomatic).ToList();
            // Award1 goes to ids[2] and Award2 to ids[0]. The podium then lists them in positions
            // 1 and 2.
            new Offers(Guid.NewGuid()).MakeAwardAutomatic(Xml("Offer", new object[] { "BiddinOfferSupplierID", ids[2], "AwardedOptionID", w.Award1 }, new object[] { "BiddinOfferSupplierID", ids[0], "AwardedOptionID", w.Award2 }));
            var podium = new Offers(Guid.NewGuid()).GetPodiumByBiddingProduct(w.BP[0]).Data;

            Assert.Equal(new[] { ids[2], ids[0] }, ranked.Select(a => a.BiddinOfferSupplierID));
            Assert.Equal(new[] { 1m, 0.5m }, ranked.Select(a => a.PriceScoreAwardScore));
            Assert.Equal(new[] { 4m, 3.5m }, ranked.Select(a => a.AwardScore));
            Assert.Equal(3m, ranked[0].SupplierScoreAwardScore);
            Assert.Equal(new[] { ids[2], ids[0] }, podium.Select(o => o.BiddinOfferSupplierID));
            Assert.Equal(new[] { 1, 2 }, podium.Select(o => o.AwardedOption.AwardedOptionPosition));
            // An offer ID that matches no row makes the automatic award throw
            // ApplicationException.
            Assert.Throws<ApplicationException>(() => new Offers(Guid.NewGuid()).MakeAwardAutomatic(Xml("Offer", new object[] { "BiddinOfferSupplierID", Guid.NewGuid(), "AwardedOptionID", w.Award1 })));
        }

        [Fact]
        public void RehabilitationMarksOffersAndExpiredSimulationsAreDeleted()
        {
            var w = new World();
            var ids = w.MakeOffers();
            var data = new Offers(Guid.NewGuid());
            // Dates of yesterday make the rehabilitation effective and the simulated offers
            // already expired.
            var yesterday = DateTime.Today.AddDays(-1);

            var rehabilitated = data.UpdateRehabilitateMassive(Xml("Supplier", new object[] { "SupplierID", w.S[0], "RehabilitateReasonID", w.Reason, "RehabilitateDate", yesterday }), Guid.NewGuid(), w.Bidding).Data.Single();
            // Supplier 0 was just rehabilitated, so its offer ids[0] is expected among the offers
            // to switch off.
            var toSwitchOff = data.GetBOStoOffRehabilitate().Data.Select(o => o.BiddinOfferSupplierID).ToList();
            var simulated = data.UpdateRehabilitateMassiveSimulated(Xml("Supplier", new object[] { "SupplierID", w.S[1], "ExpirationDate", yesterday }), Guid.NewGuid(), w.Bidding).Data.Single();
            // Supplier 1's simulation expired yesterday, so its offer ids[2] is deleted and Get
            // returns a Guid.Empty ID.
            data.DeleteSimulatedOffersExpired();
            // A supplier outside the bidding fails with a plain Exception whose message is
            // checked, not an ApplicationException.
            var error = Assert.Throws<Exception>(() => data.UpdateRehabilitateMassiveSimulated(Xml("Supplier", new object[] { "SupplierID", Guid.NewGuid() }), Guid.NewGuid(), w.Bidding));

            Assert.Equal("Supplier 0 " + w.Tag, rehabilitated.BiddingSupplier.Supplier.SupplierName);
            Assert.Contains(ids[0], toSwitchOff);
            Assert.Equal(2, data.GetBOSByBidding(w.Bidding, true).Count);
            Assert.Equal("Supplier 1 " + w.Tag, simulated.BiddingSupplier.Supplier.SupplierName);
            Assert.Equal(Guid.Empty, data.Get(ids[2]).BiddinOfferSupplierID);
            Assert.Contains("takes no part in the bidding", error.Message);
        }

        [Fact]
        public void UploadsOfAwardsOffersQuantitiesAndQualities()
        {
            var w = new World();
            var ids = w.MakeOffers();
            var user = Guid.NewGuid();
            var data = new Offers(Guid.NewGuid());
            // Awarding ids[0] first sets the OldAward flags that the award upload reports.
            new Offers(Guid.NewGuid()).MakeAwardAutomatic(Xml("Offer", new object[] { "BiddinOfferSupplierID", ids[0], "AwardedOptionID", w.Award1 }));

            var awards = data.CargueArchivo(Xml("Award", new object[] { "BiddingID", w.Bidding, "ProductID", w.P[0], "SupplierID", w.S[1], "Position", 1, "AwardChangeComment", "cheaper" }), user, new GridOptions()).Data.Single().AwardMassive;
            // The two child elements have different names and belong to one root, so the XML is
            // parsed directly instead of built with the Xml helper.
            var bySupplier = data.CargueArchivo(new List<XElement> { XElement.Parse($"<R><BiddinOfferBiddingSupplier SupplierID='{w.S[1]}'/><Offer BiddingID='{w.Bidding}' ProductID='{w.P[1]}'/></R>") }).Data.Single();
            // A quantity of 8 for product A is reported as a conflict against the minimum of 14.
            var conflicts = data.ConflictQuantity(Xml("BiddingProduct", new object[] { "BiddingProductID", w.BP[0], "Quantity", 8 }), user).Data.Single();
            // The first row has a valid quality and a reason, and counts as OK. The second has
            // quality -1 and no reason, and counts as a failure.
            var qualities = data.UpdateProductQualityMassive(Xml("Offer", new object[] { "BiddinOfferSupplierID", ids[0], "ProductQualityValue", w.QualityValue, "Reason", "checked" }, new object[] { "BiddinOfferSupplierID", ids[1], "ProductQualityValue", -1 }), user).Data.Select(o => o.AwardMassive).ToList();
            var excel = data.GenerateExcelUpdate(w.Bidding, user, "user", "user@mail", false);

            Assert.Equal(new[] { "Supplier 0 " + w.Tag, null, null, "Supplier 1 " + w.Tag, null, null, "Supplier 1 " + w.Tag, null, null }, awards.ListSupplier.Select(s => s.SupplierName));
            Assert.Equal(new[] { true, true, true, false, false, false, false, true, true }, awards.ListSupplier.Select(s => s.OldAward));
            Assert.Equal(1, awards.TotalOk);
            Assert.Equal(1, awards.TotalFailQuantity);
            Assert.Equal("Bidding " + w.Tag, bySupplier.BiddingSupplier.Bidding.BiddingName);
            Assert.Equal(w.S[1], bySupplier.BiddingSupplier.Supplier.SupplierID);
            Assert.Equal(14, conflicts.MinimumQuantity);
            Assert.Equal(8, conflicts.Quantity);
            Assert.Equal(new[] { 1, 0 }, qualities.Select(q => q.TotalOk));
            Assert.Equal(new[] { 0, 1 }, qualities.Select(q => q.TotalFail));
            Assert.Equal(w.Quality, data.Get(ids[0]).ProductSupplierProduct.ProductQuality.ProductQualityID);
            Assert.Equal(3, excel.Data.Count());
            // The first DeleteTemporary for the user succeeds; the second finds nothing to delete
            // and throws ApplicationException.
            data.DeleteTemporary(user);
            Assert.Throws<ApplicationException>(() => data.DeleteTemporary(user));
        }

        [Fact]
        public void DeleteOfferSupplierRemovesTheOfferAndItsVariableValues()
        {
            var w = new World();
            var ids = w.MakeOffers();

            // The offer ID is passed as a string.
            new Offers(Guid.NewGuid()).DeleteOfferSupplier(ids[0].ToString());
            // The offer on product B has no variables; its supplier product goes with it.
            new Offers(Guid.NewGuid()).DeleteOfferSupplier(ids[1].ToString());

            Assert.Equal(Guid.Empty, new Offers(Guid.NewGuid()).Get(ids[0]).BiddinOfferSupplierID);
            // The variable values linked to the deleted offer go with it.
            Assert.Equal(0, Convert.ToInt32(Sql.Scalar("SELECT COUNT(*) FROM [Supplier].[SupplierProductVariableBiddingOfferSupplier] WHERE BiddinOfferSupplierID = @p0", ids[0])));
            Assert.Equal(Guid.Empty, new Offers(Guid.NewGuid()).Get(ids[1]).BiddinOfferSupplierID);
            Assert.Equal(0, Convert.ToInt32(Sql.Scalar("SELECT COUNT(*) FROM [Supplier].[SupplierProduct] WHERE SupplierProductSKU = @p0", "SP01" + w.Tag)));
            // Deleting an offer that no longer exists throws ApplicationException.
            Assert.Throws<ApplicationException>(() => new Offers(Guid.NewGuid()).DeleteOfferSupplier(ids[0].ToString()));
        }
    }
}
