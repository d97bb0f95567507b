/*
 * Tests the bidding offer repository against a real SQL Server database; Offers is an alias for
 * its long list of generic domain types. Each test builds a World, which seeds every row an offer
 * depends on, with names built from a random tag so they can be told apart from other tests' rows.
 * The tests then drive the repository through add, read, list, update and delete, or through the
 * bulk MakeOffer path. Offer assembles the object graph that MakeOffer takes. Assertions read the
 * saved rows back through Get, GetList, GetAllInfo or direct SQL.
 */
global using Offers = Galsavel.Sinapsis.Data.SQLServer.BiddinOfferSupplierData<Galsavel.Sinapsis.Core.Domain.Bidding.BiddinOfferSupplier<System.Guid>,
    Galsavel.Sinapsis.Core.Domain.Bidding.Bidding<System.Guid>, Galsavel.Sinapsis.Core.Domain.IFF.BiddingStatus<System.Guid>,
    Galsavel.Sinapsis.Core.Domain.IFF.Currency<System.Guid>, Galsavel.Sinapsis.Core.Domain.IFF.PaymentMethod<System.Guid>,
    Galsavel.Sinapsis.Core.Domain.Product.Product<System.Guid>, Galsavel.Sinapsis.Core.Domain.IFF.ProductType<System.Guid>,
    Galsavel.Sinapsis.Core.Domain.IFF.PackageUnit<System.Guid>, Galsavel.Sinapsis.Core.Domain.IFF.TypeSaleTax<System.Guid>,
    Galsavel.Sinapsis.Core.Domain.IFF.Manufacturer<System.Guid>, Galsavel.Sinapsis.Core.Domain.IFF.Category<System.Guid>,
    Galsavel.Sinapsis.Core.Domain.IFF.AwardedOption<System.Guid>, Galsavel.Sinapsis.Core.Domain.IFF.PurchaseMethod<System.Guid>>;
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Core.OfferSupplier;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Bidding
{
    /// <summary>A bidding with two products (quantities 10 and 20), two suppliers and the lookups they use.</summary>
    sealed class World
    {
        /// <summary>
        /// Ten hex characters from a new Guid, since the "N" format has no hyphens. Every seeded
        /// name, SKU and code is built from this tag, so a lookup by name or SKU finds only this
        /// World's rows.
        /// </summary>
        public readonly string Tag = Guid.NewGuid().ToString("N").Substring(0, 10);
        /// <summary>
        /// The ids are chosen up front so the seed SQL and the tests share them. Category and Tax
        /// are also reused in the seed as ids for several other lookup rows.
        /// </summary>
        public readonly Guid Bidding = Guid.NewGuid(), Category = Guid.NewGuid(), Tax = Guid.NewGuid(), Quality = Guid.NewGuid(),
            Award1 = Guid.NewGuid(), Award2 = Guid.NewGuid(), Variable = Guid.NewGuid(), Reason = Guid.NewGuid();
        /// <summary>
        /// P holds the two products, BP their bidding lines, S the two suppliers and BS their
        /// bidding-supplier rows. Index 0 and index 1 line up across all four arrays.
        /// </summary>
        public readonly Guid[] P = { Guid.NewGuid(), Guid.NewGuid() }, BP = { Guid.NewGuid(), Guid.NewGuid() },
            S = { Guid.NewGuid(), Guid.NewGuid() }, BS = { Guid.NewGuid(), Guid.NewGuid() };
        /// <summary>
        /// Random.Next excludes its upper bound, so the value lies from 1,000,000 to int.MaxValue −
        /// 1.
        /// </summary>
        public readonly int QualityValue = new Random().Next(1000000, int.MaxValue);

        public World()
        {
            // The arguments fill @p0 to @p17 in the order passed, so @p0 is Category, @p1 is Tag,
            // @p2 is Tax and so on. @p2 also serves as the id of the bidding status, currency,
            // payment method, purchase method, product type, package unit, manufacturer and
            // variable type. @p0 doubles as the sales experience and acknowledgment ids. Product
            // A's line gets quantity 10 and product B's gets 20.
            Sql.Exec(@"INSERT INTO [IFF].[Category] (CategoryID, CategoryName, CategoryWeight) VALUES (@p0, @p1, 1);
                INSERT INTO [IFF].[TypeSaleTax] (TypeSaleTaxID, TypeSaleTaxName, TypeSaleTaxState) VALUES (@p2, @p1, 1);
                INSERT INTO [IFF].[ProductQuality] (ProductQualityID, ProductQualityValue) VALUES (@p3, @p4);
                INSERT INTO [IFF].[AwardedOption] (AwardedOptionID, AwardedOptionName, AwardedOptionIcon, AwardedOptionPosition) VALUES (@p5, 'First ' + @p1, 'icon-1', 1), (@p6, 'Second ' + @p1, 'icon-2', 2);
                INSERT INTO [IFF].[SalesExperience] (SalesExperienceID, SalesExperienceVolume, SalesExperienceWeight) VALUES (@p0, @p1, 4);
                INSERT INTO [IFF].[Acknowledgment] (AcknowledgmentID, AcknowledgmentName, AcknowledgmentWeight) VALUES (@p0, @p1, 2);
                INSERT INTO [IFF].[Variable] (VariableID, VariableName, VariableTypeID, VariableIsRequired, VariableToSupplier) VALUES (@p7, 'Brand ' + @p1, @p2, 0, 1);
                INSERT INTO [IFF].[RehabilitateReason] (RehabilitateReasonID, RehabilitateReasonName) VALUES (@p8, 'Late ' + @p1);
                INSERT INTO [BIDDING].[Bidding] (BiddingID, BiddingCode, BiddingName, BiddingIsPrivate, BiddingHasEndPrice, BiddingStartDate, BiddingStatusID, CurrencyID, PaymentMethodID, PurchaseMethodID)
                    VALUES (@p9, @p1, 'Bidding ' + @p1, 0, 0, GETDATE(), @p2, @p2, @p2, @p2);
                INSERT INTO [PRODUCT].[Product] (ProductID, ProductSKU, ProductName, ProductTypeID, PackageUnitID, TypeSaleTaxID, ProductPriceControl, ManufacturerID, ProductState, CategoryID)
                    VALUES (@p10, 'A-' + @p1, 'Product A', @p2, @p2, @p2, 0, @p2, 1, @p0), (@p11, 'B-' + @p1, 'Product B', @p2, @p2, @p2, 0, @p2, 1, @p0);
                INSERT INTO [BIDDING].[BiddingProduct] (BiddingProductID, BiddingID, ProductID, BiddingProductQuantity) VALUES (@p12, @p9, @p10, 10), (@p13, @p9, @p11, 20);
                INSERT INTO [Supplier].[Supplier] (SupplierID, SupplierName, SupplierTIN, SalesExperienceID, SupplierEmployeesNumber, AcknowledgmentID, SupplierNegotiableRates, SupplierDeadlinesFlexibility, SupplierChangeQuantityFlexibility)
                    VALUES (@p14, 'Supplier 0 ' + @p1, 'T0' + @p1, @p0, 5, @p0, 1, 0, 1), (@p15, 'Supplier 1 ' + @p1, 'T1' + @p1, @p0, 9, @p0, 0, 1, 0);
                INSERT INTO [BIDDING].[BiddingSupplier] (BiddingSupplierID, BiddingID, SupplierID) VALUES (@p16, @p9, @p14), (@p17, @p9, @p15);",
                Category, Tag, Tax, Quality, QualityValue, Award1, Award2, Variable, Reason, Bidding, P[0], P[1], BP[0], BP[1], S[0], S[1], BS[0], BS[1]);
        }

        /// <summary>
        /// Returns the SKU seeded for product p: 0 yields "A-" + Tag and any other value yields
        /// "B-" + Tag. This lets an error report be matched to the product it names.
        /// </summary>
        public string Sku(int p) => (p == 0 ? "A-" : "B-") + Tag;

        /// <summary>Supplier s's offer on product p, with a variable value when brand is given.</summary>
        public MakeOfferDomain<Guid> Offer(int s, int p, decimal price, string brand = null)
        {
            // The supplier product's SKU joins the supplier and product indexes with the tag; for
            // example, supplier 1 on product 0 gives "SP10" + Tag. The category and supplier are
            // referenced by id only.
            var sp = new SupplierProduct<Guid> { SupplierProductID = Guid.NewGuid(), SupplierProductSKU = "SP" + s + p + Tag, SupplierProductName = "Supplier product", Category = new Category<Guid> { CategoryID = Category }, Supplier = new Supplier<Guid> { SupplierID = S[s] } };
            // The tax is given by name only, equal to the TypeSaleTax row seeded with Tag as its
            // name. The price set here is what later reads back as the offer's price.
            var psp = new ProductSupplierProduct<Guid> { ProductSupplierProductID = Guid.NewGuid(), Product = new Product<Guid> { ProductID = P[p] }, SupplierProduct = sp, TypeSaleTax = new TypeSaleTax<Guid> { TypeSaleTaxName = Tag }, Price = price };
            var bs = new BiddingSupplier<Guid> { BiddingSupplierID = BS[s] };
            // The bidding line carries the seeded BiddingProductID and the product SKU. The test
            // below expects MakeOffer to name a failed item by this SKU.
            var bp = new BiddingProduct<Guid> { BiddingProductID = BP[p], Product = new Product<Guid> { ProductSKU = Sku(p) } };
            // Quantity is 10 + p and MinimumQuantity is 4 + 10 × s, so supplier 1 on product 0
            // gets 10 and 14. The offer's own ProductSupplierProduct holds just psp's id. The
            // price history repeats the price with the current time.
            return new MakeOfferDomain<Guid>
            {
                SupplierProduct = sp,
                ProductSupplierProduct = psp,
                BiddinOfferSupplier = new BiddinOfferSupplier<Guid> { BiddinOfferSupplierID = Guid.NewGuid(), Quantity = 10 + p, MinimumQuantity = 4 + 10 * s, DeliveryDays = 3, BiddingSupplier = bs, BiddingProduct = bp, ProductSupplierProduct = new ProductSupplierProduct<Guid> { ProductSupplierProductID = psp.ProductSupplierProductID } },
                BiddingOfferSupplierPriceHistorical = new BiddingOfferSupplierPriceHistorical<Guid> { BiddingOfferSupplierPriceHistoricalID = Guid.NewGuid(), BiddingOfferSupplierPriceHistoricalDate = DateTime.Now, BiddingOfferSupplierPriceHistoricalPrice = price, BiddingProduct = bp, BiddingSupplier = bs },
                SupplierProductVariables = brand == null ? new List<SupplierProductVariable<Guid>>() : new List<SupplierProductVariable<Guid>> {
                    new SupplierProductVariable<Guid> { SupplierProductVariableID = Guid.NewGuid(), SupplierProduct = sp, ProductSupplierProduct = psp, Variable = new Variable<Guid> { VariableID = Variable }, VariableValue = brand } }
            };
        }

        /// <summary>Supplier 0 offers on both products (20 on A with brand "Acme", 30 on B), supplier 1 on A (10); returns the offers' ids.</summary>
        public Guid[] MakeOffers()
        {
            var items = new List<MakeOfferDomain<Guid>> { Offer(0, 0, 20m, "Acme"), Offer(0, 1, 30m), Offer(1, 0, 10m) };
            // MakeOffer returns one error per failed item, so an empty result means all three
            // items were saved.
            Assert.Empty(new Offers(Guid.NewGuid()).MakeOffer(items, false));
            // The ids were set when the items were built, before saving, so they match the stored
            // offers.
            return items.Select(i => i.BiddinOfferSupplier.BiddinOfferSupplierID).ToArray();
        }
    }

    [Collection("Database")]
    public partial class BiddinOfferSupplierDataTests
    {
        [Fact]
        public void AddGetListUpdateAndDeleteAnOfferAndTheirErrorPaths()
        {
            var w = new World();
            var data = new Offers(Guid.NewGuid());

            // Add is given only the bidding-supplier id and a product id. The test expects it to
            // find the matching bidding line, BP[1], for product 1 in that supplier's bidding.
            var added = data.Add(new BiddinOfferSupplier<Guid> { BiddingSupplier = new BiddingSupplier<Guid> { BiddingSupplierID = w.BS[0] }, BiddingProduct = new BiddingProduct<Guid> { Product = new Product<Guid> { ProductID = w.P[1] } }, Quantity = 7, Discount = 2.5m, Comment = "first", MinimumQuantity = 3 });
            var read = data.Get(added.BiddinOfferSupplierID);
            var all = data.GetList();
            // PageSize 1 with no page set returns a single row, while Total still counts every
            // offer. That is why Total is compared with the unpaged list.
            var page = data.GetList(new GridOptions { PageSize = 1 });

            Assert.Equal(7, read.Quantity);
            Assert.Equal(2.5m, read.Discount);
            Assert.Equal("first", read.Comment);
            Assert.Equal(w.BP[1], read.BiddingProduct.BiddingProductID);
            Assert.Equal("Supplier 0 " + w.Tag, read.BiddingSupplier.Supplier.SupplierName);
            // Single with a predicate fails if the new offer appears zero times or more than once.
            var listed = Assert.Single(all.Data, o => o.BiddinOfferSupplierID == added.BiddinOfferSupplierID);
            Assert.Equal(w.BS[0], listed.BiddingSupplier.BiddingSupplierID);
            Assert.Equal(w.S[0], listed.BiddingSupplier.Supplier.SupplierID);
            Assert.Equal(w.P[1], listed.BiddingProduct.Product.ProductID);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);

            // The awarded option is given by name only. The update is expected to store the id of
            // the seeded "Second" option, Award2.
            read.AwardedOption = new AwardedOption<Guid> { AwardedOptionName = "Second " + w.Tag };
            read.Rehabilitate = true;
            read.RehabilitateDate = new DateTime(2030, 1, 2);
            read.RehabilitateReason = new RehabilitateReason<Guid> { RehabilitateReasonID = w.Reason };
            read.AwardChangeComment = "changed";
            data.Update(read);
            var updated = data.Get(added.BiddinOfferSupplierID);
            data.Delete(updated);

            Assert.Equal(w.Award2, updated.AwardedOption.AwardedOptionID);
            Assert.Equal(new DateTime(2030, 1, 2), updated.RehabilitateDate);
            Assert.Equal("Late " + w.Tag, updated.RehabilitateReason.RehabilitateReasonName);
            Assert.Equal("changed", updated.AwardChangeComment);
            // Get of a deleted id returns an object with an empty id, not null.
            Assert.Equal(Guid.Empty, data.Get(added.BiddinOfferSupplierID).BiddinOfferSupplierID);
            // A deleted offer can be neither updated nor deleted, and a product outside the bidding can't be offered.
            Assert.Throws<ApplicationException>(() => data.Update(updated));
            Assert.Throws<ApplicationException>(() => data.Delete(updated));
            // After this change the offer points at a product id that has no line in the bidding.
            updated.BiddingProduct.Product.ProductID = Guid.NewGuid();
            Assert.Throws<ApplicationException>(() => data.Add(updated));
        }

        [Fact]
        public void MakeOfferSavesEachItemWithItsPriceHistoryAndVariables()
        {
            var w = new World();
            // Supplier 0 on product A with a brand, so this item also writes one variable row.
            var good = w.Offer(0, 0, 25m, "Acme");
            var bad = w.Offer(1, 1, 5m);
            // A null SKU makes this item fail. MakeOffer is expected to report it and still save
            // the good item.
            bad.SupplierProduct.SupplierProductSKU = null;

            var errors = new Offers(Guid.NewGuid()).MakeOffer(new List<MakeOfferDomain<Guid>> { good, bad }, false);
            var data = new Offers(Guid.NewGuid());
            var offer = data.Get(good.BiddinOfferSupplier.BiddinOfferSupplierID);
            // GetAllInfo is read before the plain offer below is made, so only the good offer can
            // be in it.
            var info = data.GetAllInfo(w.Bidding, Guid.Empty).Data.ToList();
            // An item may come without a list of variables at all.
            var plain = w.Offer(1, 0, 12m);
            plain.SupplierProductVariables = null;
            // Supplier 1 on product A, with a null variable list rather than an empty one. It must
            // save with no errors.
            var plainErrors = new Offers(Guid.NewGuid()).MakeOffer(new List<MakeOfferDomain<Guid>> { plain }, false);

            var error = Assert.Single(errors);
            // The error names the failed item by its bidding line's SKU, which is "B-" + Tag for
            // product 1.
            Assert.Equal(w.Sku(1), error.Product);
            Assert.Contains("SupplierProductSKU", error.ErrorMessage);
            Assert.Equal(25m, offer.ProductSupplierProduct.Price.Value);
            Assert.Equal(3, offer.DeliveryDays);
            // The price history row is read by its own id with direct SQL. Convert.ToDecimal turns
            // the returned scalar into a decimal so it can be compared with 25m.
            Assert.Equal(25m, Convert.ToDecimal(Sql.Scalar("SELECT BiddingOfferSupplierPriceHistoricalPrice FROM [BIDDING].[BiddingOfferSupplierPriceHistorical] WHERE BiddingOfferSupplierPriceHistoricalID = @p0", good.BiddingOfferSupplierPriceHistorical.BiddingOfferSupplierPriceHistoricalID)));
            var item = Assert.Single(info);
            Assert.Equal(good.BiddinOfferSupplier.BiddinOfferSupplierID, item.BiddinOfferSupplierID);
            // The variable comes back nested under the supplier product, with the seeded
            // Variable's name joined in.
            var variable = Assert.Single(item.ProductSupplierProduct.SupplierProduct.ListSupplierProductVariable);
            Assert.Equal("Acme", variable.VariableValue);
            Assert.Equal("Brand " + w.Tag, variable.Variable.VariableName);
            // The tax name stored on the product-supplier link is the tag, as Offer set it by
            // name.
            Assert.Equal(w.Tag, item.ProductSupplierProduct.TypeSaleTax.TypeSaleTaxName);
            Assert.Empty(plainErrors);
        }
    }
}
