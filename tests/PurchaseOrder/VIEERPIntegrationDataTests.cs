/*
 * Checks that VIEERPIntegrationData.GetProductListByPurchaseOrderCode finds an order's lines by
 * the order code. It returns each line with a gross price, a total, the supplier SKU, the tax, the
 * payment method, the currency and the supplier's tax id, all taken from what the Db fixture sets
 * up. An unknown code gives an empty list, and a fully discounted product keeps its stored price.
 */
using Galsavel.Sinapsis.Core.Domain.PurchaseOrder;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.PurchaseOrder
{
    [Collection("Database")]
    public class VIEERPIntegrationDataTests
    {
        [Fact]
        public void TheLinesOfAnOrderCodeCarryTheGrossPriceAndTheSupplierSku()
        {
            var db = new Db();
            var code = "PO-" + db.Tag;
            // A product at 90 with a 10 percent discount, 3 units.
            PurchaseOrderDataTests.AddOrder(db, code, Guid.NewGuid(), (db.Product("A" + db.Tag, 90m, 10m), 3));
            var data = new VIEERPIntegrationData<PurchaseOrderProduct<Guid>>(db.CompanyID);

            var line = data.GetProductListByPurchaseOrderCode(code).Single();

            // 90 at a 10 percent discount is grossed up to 100, and 3 of them make 300.
            Assert.Equal(100m, line.ContractProduct.BiddingOfferSupplier.ProductSupplierProduct.Price.Value);
            // TotalPrice is the gross price times the quantity.
            Assert.Equal(300m, line.TotalPrice.Value);
            Assert.Equal("S-A" + db.Tag, line.Product.ProductSKU);
            Assert.Equal("Product A" + db.Tag, line.Product.ProductName);
            // 19 is the tax percent the fixture gives the product's sale tax type.
            Assert.Equal(19m, line.ContractProduct.BiddingOfferSupplier.ProductSupplierProduct.TypeSaleTax.TypeSaleTaxPercent);
            Assert.Equal("Credit " + db.Tag, line.PurchaseOrder.Contract.PaymentMethod.PaymentMethodName);
            Assert.Equal("Peso " + db.Tag, line.PurchaseOrder.Contract.Currency.CurrencyName);
            Assert.Equal("TIN-" + db.Tag, line.PurchaseOrder.Supplier.SupplierTIN);
            Assert.Empty(data.GetProductListByPurchaseOrderCode("NONE-" + db.Tag));
            // At a full discount the stored price stays as it is.
            PurchaseOrderDataTests.AddOrder(db, "FREE-" + db.Tag, Guid.NewGuid(), (db.Product("F" + db.Tag, 0m, 100m), 2));
            // At a 100 percent discount the gross-up would divide 0 by (1 - 1), so the price stays
            // 0 and so does the total.
            Assert.Equal(0m, data.GetProductListByPurchaseOrderCode("FREE-" + db.Tag).Single().TotalPrice.Value);
        }
    }
}
