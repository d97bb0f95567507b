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
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Bidding
{
    /// <summary>A bidding with two products (quantities 10 and 20), two suppliers and the lookups they use.</summary>
    sealed class World
    {
        public readonly string Tag = Guid.NewGuid().ToString("N").Substring(0, 10);
        public readonly Guid Bidding = Guid.NewGuid(), Category = Guid.NewGuid(), Tax = Guid.NewGuid(), Quality = Guid.NewGuid(),
            Award1 = Guid.NewGuid(), Award2 = Guid.NewGuid(), Variable = Guid.NewGuid(), Reason = Guid.NewGuid();
        public readonly Guid[] P = { Guid.NewGuid(), Guid.NewGuid() }, BP = { Guid.NewGuid(), Guid.NewGuid() },
            S = { Guid.NewGuid(), Guid.NewGuid() }, BS = { Guid.NewGuid(), Guid.NewGuid() };
        public readonly int QualityValue = new Random().Next(1000000, int.MaxValue);

        public World()
        {
            Sql(@"INSERT INTO [IFF].[Category] (CategoryID, CategoryName, CategoryWeight) VALUES (@Category, @Tag, 1);
                INSERT INTO [IFF].[TypeSaleTax] (TypeSaleTaxID, TypeSaleTaxName, TypeSaleTaxState) VALUES (@Tax, @Tag, 1);
                INSERT INTO [IFF].[ProductQuality] (ProductQualityID, ProductQualityValue) VALUES (@Quality, @QualityValue);
                INSERT INTO [IFF].[AwardedOption] (AwardedOptionID, AwardedOptionName, AwardedOptionPosition) VALUES (@Award1, 'First ' + @Tag, 1), (@Award2, 'Second ' + @Tag, 2);
                INSERT INTO [IFF].[SalesExperience] (SalesExperienceID, SalesExperienceVolume, SalesExperienceWeight) VALUES (@Category, @Tag, 4);
                INSERT INTO [IFF].[Acknowledgment] (AcknowledgmentID, AcknowledgmentName, AcknowledgmentWeight) VALUES (@Category, @Tag, 2);
                INSERT INTO [IFF].[Variable] (VariableID, VariableName, VariableTypeID, VariableIsRequired, VariableToSupplier) VALUES (@Variable, 'Brand ' + @Tag, @Tax, 0, 1);
                INSERT INTO [IFF].[RehabilitateReason] (RehabilitateReasonID, RehabilitateReasonName) VALUES (@Reason, 'Late ' + @Tag);
                INSERT INTO [BIDDING].[Bidding] (BiddingID, BiddingCode, BiddingName, BiddingIsPrivate, BiddingHasEndPrice, BiddingStartDate, BiddingStatusID, CurrencyID, PaymentMethodID, PurchaseMethodID)
                    VALUES (@Bidding, @Tag, 'Bidding ' + @Tag, 0, 0, GETDATE(), @Tax, @Tax, @Tax, @Tax);
                INSERT INTO [PRODUCT].[Product] (ProductID, ProductSKU, ProductName, ProductTypeID, PackageUnitID, TypeSaleTaxID, ProductPriceControl, ManufacturerID, ProductState, CategoryID)
                    VALUES (@P0, 'A-' + @Tag, 'Product A', @Tax, @Tax, @Tax, 0, @Tax, 1, @Category), (@P1, 'B-' + @Tag, 'Product B', @Tax, @Tax, @Tax, 0, @Tax, 1, @Category);
                INSERT INTO [BIDDING].[BiddingProduct] (BiddingProductID, BiddingID, ProductID, BiddingProductQuantity) VALUES (@BP0, @Bidding, @P0, 10), (@BP1, @Bidding, @P1, 20);
                INSERT INTO [Supplier].[Supplier] (SupplierID, SupplierName, SupplierTIN, SalesExperienceID, SupplierEmployeesNumber, AcknowledgmentID, SupplierNegotiableRates, SupplierDeadlinesFlexibility, SupplierChangeQuantityFlexibility)
                    VALUES (@S0, 'Supplier 0 ' + @Tag, 'T0' + @Tag, @Category, 5, @Category, 1, 0, 1), (@S1, 'Supplier 1 ' + @Tag, 'T1' + @Tag, @Category, 9, @Category, 0, 1, 0);
                INSERT INTO [BIDDING].[BiddingSupplier] (BiddingSupplierID, BiddingID, SupplierID) VALUES (@BS0, @Bidding, @S0), (@BS1, @Bidding, @S1);",
                GetType().GetFields().SelectMany(f => f.GetValue(this) is Guid[] a ? a.Select((g, i) => (f.Name + i, (object)g)) : new[] { (f.Name, f.GetValue(this)) }).ToArray());
        }

        public string Sku(int p) => (p == 0 ? "A-" : "B-") + Tag;

        public static object Sql(string text, params (string Name, object Value)[] values)
        {
            using (var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
            {
                conn.Open();
                var cmd = new SqlCommand(text, conn);
                cmd.Parameters.AddRange(values.Select(v => new SqlParameter("@" + v.Name, v.Value)).ToArray());
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>Supplier s's offer on product p, with a variable value when brand is given.</summary>
        public MakeOfferDomain<Guid> Offer(int s, int p, decimal price, string brand = null)
        {
            var sp = new SupplierProduct<Guid> { SupplierProductID = Guid.NewGuid(), SupplierProductSKU = "SP" + s + p + Tag, SupplierProductName = "Supplier product", Category = new Category<Guid> { CategoryID = Category }, Supplier = new Supplier<Guid> { SupplierID = S[s] } };
            var psp = new ProductSupplierProduct<Guid> { ProductSupplierProductID = Guid.NewGuid(), Product = new Product<Guid> { ProductID = P[p] }, SupplierProduct = sp, TypeSaleTax = new TypeSaleTax<Guid> { TypeSaleTaxName = Tag }, Price = price };
            var bs = new BiddingSupplier<Guid> { BiddingSupplierID = BS[s] };
            var bp = new BiddingProduct<Guid> { BiddingProductID = BP[p], Product = new Product<Guid> { ProductSKU = Sku(p) } };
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
            Assert.Empty(new Offers(Guid.NewGuid()).MakeOffer(items, false));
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

            var added = data.Add(new BiddinOfferSupplier<Guid> { BiddingSupplier = new BiddingSupplier<Guid> { BiddingSupplierID = w.BS[0] }, BiddingProduct = new BiddingProduct<Guid> { Product = new Product<Guid> { ProductID = w.P[1] } }, Quantity = 7, Discount = 2.5m, Comment = "first", MinimumQuantity = 3 });
            var read = data.Get(added.BiddinOfferSupplierID);
            var all = data.GetList();
            var page = data.GetList(new GridOptions { PageSize = 1 });

            Assert.Equal(7, read.Quantity);
            Assert.Equal(2.5m, read.Discount);
            Assert.Equal("first", read.Comment);
            Assert.Equal(w.BP[1], read.BiddingProduct.BiddingProductID);
            Assert.Equal("Supplier 0 " + w.Tag, read.BiddingSupplier.Supplier.SupplierName);
            var listed = Assert.Single(all.Data, o => o.BiddinOfferSupplierID == added.BiddinOfferSupplierID);
            Assert.Equal(w.BS[0], listed.BiddingSupplier.BiddingSupplierID);
            Assert.Equal(w.S[0], listed.BiddingSupplier.Supplier.SupplierID);
            Assert.Equal(w.P[1], listed.BiddingProduct.Product.ProductID);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);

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
            Assert.Equal(Guid.Empty, data.Get(added.BiddinOfferSupplierID).BiddinOfferSupplierID);
            // A deleted offer can be neither updated nor deleted, and a product outside the bidding can't be offered.
            Assert.Throws<ApplicationException>(() => data.Update(updated));
            Assert.Throws<ApplicationException>(() => data.Delete(updated));
            updated.BiddingProduct.Product.ProductID = Guid.NewGuid();
            Assert.Throws<ApplicationException>(() => data.Add(updated));
        }

        [Fact]
        public void MakeOfferSavesEachItemWithItsPriceHistoryAndVariables()
        {
            var w = new World();
            var good = w.Offer(0, 0, 25m, "Acme");
            var bad = w.Offer(1, 1, 5m);
            bad.SupplierProduct.SupplierProductSKU = null;

            var errors = new Offers(Guid.NewGuid()).MakeOffer(new List<MakeOfferDomain<Guid>> { good, bad }, false);
            var data = new Offers(Guid.NewGuid());
            var offer = data.Get(good.BiddinOfferSupplier.BiddinOfferSupplierID);
            var info = data.GetAllInfo(w.Bidding, Guid.Empty).Data.ToList();

            var error = Assert.Single(errors);
            Assert.Equal(w.Sku(1), error.Product);
            Assert.Contains("SupplierProductSKU", error.ErrorMessage);
            Assert.Equal(25m, offer.ProductSupplierProduct.Price.Value);
            Assert.Equal(3, offer.DeliveryDays);
            Assert.Equal(25m, Convert.ToDecimal(World.Sql("SELECT BiddingOfferSupplierPriceHistoricalPrice FROM [BIDDING].[BiddingOfferSupplierPriceHistorical] WHERE BiddingOfferSupplierPriceHistoricalID = @ID", ("ID", good.BiddingOfferSupplierPriceHistorical.BiddingOfferSupplierPriceHistoricalID))));
            var item = Assert.Single(info);
            Assert.Equal(good.BiddinOfferSupplier.BiddinOfferSupplierID, item.BiddinOfferSupplierID);
            var variable = Assert.Single(item.ProductSupplierProduct.SupplierProduct.ListSupplierProductVariable);
            Assert.Equal("Acme", variable.VariableValue);
            Assert.Equal("Brand " + w.Tag, variable.Variable.VariableName);
            Assert.Equal(w.Tag, item.ProductSupplierProduct.TypeSaleTax.TypeSaleTaxName);
        }
    }
}
