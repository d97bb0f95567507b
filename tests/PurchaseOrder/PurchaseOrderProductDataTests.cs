/*
 * Exercises PurchaseOrderProductData, the lines of a purchase order, against the database. Each
 * test builds its own products and order through the Db fixture and
 * PurchaseOrderDataTests.AddOrder, and tags the names and SKUs so that its rows can be told apart
 * from other rows. The Line helper builds an unsaved line that holds only the keys of its order
 * and product. The tests cover the add, read, update and delete round trip, the errors raised for
 * ids that match no row, the lists by order, contract, supplier and product including rejected
 * lines, and the quantity the supplier takes and the last-purchase data.
 */
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Domain.PurchaseOrder;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.PurchaseOrder
{
    /// <summary>
    /// The "Database" collection makes xUnit run these tests one after another with the other
    /// classes in that collection, never in parallel.
    /// </summary>
    [Collection("Database")]
    public class PurchaseOrderProductDataTests
    {
        /// <summary>
        /// Only PurchaseOrderID and ProductID are set on the nested models, since writing a line
        /// needs only their keys. Reads come back with the joined fields filled in.
        /// </summary>
        static PurchaseOrderProduct<Guid> Line(Guid order, Guid product, int quantity, string comment) => new PurchaseOrderProduct<Guid>
        {
            PurchaseOrder = new PurchaseOrder<Guid> { PurchaseOrderID = order },
            Product = new Product<Guid> { ProductID = product },
            PurchaseOrderProductQuantity = quantity,
            PurchaseOrderProductComment = comment
        };

        [Fact]
        public void AddGetUpdateAndDelete()
        {
            var db = new Db();
            var product = db.Product("A" + db.Tag, 90m);
            var order = PurchaseOrderDataTests.AddOrder(db, "PO-" + db.Tag, Guid.NewGuid());
            // The data object is scoped to the fixture's company, the company that owns the order
            // just added.
            var data = new PurchaseOrderProductData<PurchaseOrderProduct<Guid>>(db.CompanyID);

            var added = data.Add(Line(order, product, 4, "First"));
            var read = data.Get(added.PurchaseOrderProductID);
            var update = Line(order, product, 9, "Second");
            // The update must carry the id of the added row. Without it the update targets an
            // unknown id, which the second test shows throws ApplicationException.
            update.PurchaseOrderProductID = added.PurchaseOrderProductID;
            data.Update(update);
            var updated = data.Get(added.PurchaseOrderProductID);
            // Every call runs before the asserts, so a failing assertion still leaves no line
            // behind in the database.
            data.Delete(added);

            Assert.True(read.PurchaseOrder.PurchaseOrderID == order && read.Product.ProductSKU == "A" + db.Tag && read.PurchaseOrderProductQuantity == 4
                && read.PurchaseOrderProductComment == "First");
            // The quantity of 100 and the comment built from the tag are the contract line values
            // the fixture sets up for the product.
            Assert.True(read.ContractProduct.ContractProductQuantity == 100 && read.ContractProduct.ContractProductComment == "Contract terms A" + db.Tag);
            // 90 is the price passed to db.Product, read through the contract product, the bidding
            // offer and the supplier product.
            Assert.Equal(90m, read.ContractProduct.BiddingOfferSupplier.ProductSupplierProduct.Price.Value);
            Assert.True(updated.PurchaseOrderProductQuantity == 9 && updated.PurchaseOrderProductComment == "Second");
            // After Delete, Get returns an empty model rather than null, so the deleted id reads
            // back as Guid.Empty.
            Assert.Equal(Guid.Empty, data.Get(added.PurchaseOrderProductID).PurchaseOrderProductID);
        }

        [Fact]
        public void UpdateDeleteOrRejectOfAnUnknownIdThrows()
        {
            // A random company and random ids ensure that no row matches.
            var data = new PurchaseOrderProductData<PurchaseOrderProduct<Guid>>(Guid.NewGuid());
            var unknown = Line(Guid.NewGuid(), Guid.NewGuid(), 1, "none");
            unknown.PurchaseOrderProductID = Guid.NewGuid();
            var reject = new Dictionary<string, object> { ["Justification"] = "No", ["PurchaseOrderProductID"] = Guid.NewGuid(), ["PurchaseOrderID"] = Guid.NewGuid() };

            Assert.Throws<ApplicationException>(() => data.Update(unknown));
            Assert.Throws<ApplicationException>(() => data.Delete(unknown));
            // GetAwaiter().GetResult() rethrows the ApplicationException itself, whereas Wait()
            // would wrap it in an AggregateException and fail Assert.Throws.
            Assert.Throws<ApplicationException>(() => data.RejectPurchaseOrderProducts(reject).GetAwaiter().GetResult());
        }

        [Fact]
        public void ListsOfAnOrderAContractAndASupplierAndTheRejectedLines()
        {
            var db = new Db();
            // Product a costs 90 with a discount of 10, and product b costs 50 with no discount.
            // The order takes 5 of a and 8 of b.
            Guid a = db.Product("A" + db.Tag, 90m, 10m), b = db.Product("B" + db.Tag, 50m, 0m);
            var order = PurchaseOrderDataTests.AddOrder(db, "PO-" + db.Tag, Guid.NewGuid(), (a, 5), (b, 8));
            var data = new PurchaseOrderProductData<PurchaseOrderProduct<Guid>>(db.CompanyID);
            // Without grid options, GetListByIdOptionTwo lists the order's active lines. The id of
            // b's line is needed for the rejection.
            var lineB = data.GetListByIdOptionTwo(order).Data.Single(l => l.Product.ProductID == b);

            // The rejection is keyed by the Justification, PurchaseOrderProductID and
            // PurchaseOrderID entries. Wait blocks until it finishes, so the reads that follow see
            // it.
            data.RejectPurchaseOrderProducts(new Dictionary<string, object>
                { ["Justification"] = "Out of stock", ["PurchaseOrderProductID"] = lineB.PurchaseOrderProductID, ["PurchaseOrderID"] = order }).Wait();
            // Once b is rejected, only a's line stays active, and Single would throw if the
            // rejection had not taken effect.
            var active = data.GetListByIdOptionTwo(order).Data.Single();
            // Grid options with the Product and Justification columns switch the same method to
            // the rejected lines, with a total.
            var rejected = data.GetListByIdOptionTwo(order, new GridOptions { GridColumns = new List<string> { "Product", "Justification" } });
            // A page size of 1 over the contract's two lines returns one row, while Total still
            // counts both.
            var ofContract = data.GetListPaginadoById(db.ContractID, new GridOptions { Page = 1, PageSize = 1 });
            var ofSupplier = data.GetListByOtherValues(db.SupplierID, order);
            // With an empty order id and b's id passed as a string, the supplier list narrows to
            // b's single line of 8.
            var ofProduct = data.GetListByOtherValues(db.SupplierID, Guid.Empty, b.ToString(), new GridOptions());

            // The discount of 10 given to db.Product is read back on the bidding offer supplier.
            Assert.True(active.Product.ProductID == a && active.StatusProduct && active.ContractProduct.BiddingOfferSupplier.Discount == 10m);
            Assert.Equal("VAT A" + db.Tag, active.ContractProduct.BiddingOfferSupplier.ProductSupplierProduct.TypeSaleTax.TypeSaleTaxName);
            Assert.Equal(db.SupplierName, active.PurchaseOrder.Supplier.SupplierName);
            var r = rejected.Data.Single();
            // Rejecting a line stores the justification and a date and clears StatusProduct.
            Assert.True(r.RejectionJustification == "Out of stock" && r.RejectionDate != null && !r.StatusProduct && rejected.Total == 1);
            Assert.True(ofContract.Data.Count() == 1 && ofContract.Total == 2);
            Assert.Equal(2, ofSupplier.Data.Count());
            Assert.Contains(ofSupplier.Data, l => l.Product.ProductID == a && l.ContractProduct.ContractProductQuantity == 100
                && l.PurchaseOrder.PurchaseOrderName == "Order PO-" + db.Tag);
            Assert.True(ofProduct.Data.Single().PurchaseOrderProductQuantity == 8 && ofProduct.Total == 1);
        }

        [Fact]
        public void LastEntriesAndTheQuantityTheSupplierTakes()
        {
            var db = new Db();
            var a = db.Product("A" + db.Tag, 90m);
            var order = PurchaseOrderDataTests.AddOrder(db, "PO-" + db.Tag, Guid.NewGuid(), (a, 5));
            var data = new PurchaseOrderProductData<PurchaseOrderProduct<Guid>>(db.CompanyID);
            var line = data.GetListByIdOptionTwo(order).Data.Single();
            // Writes a variable value for product a straight into SQL, so that the last-entry
            // query meets a product that has one.
            Sql.Exec("INSERT INTO PRODUCT.ProductVariable (ProductVariableID, ProductID, VariableID, VariableValue) VALUES (NEWID(), @p0, NEWID(), 'Blue')", a);

            // Taken quantities are sent as XML: a Products element with one Product per line,
            // carrying the line id and the Quantity.
            data.UpdateQuantitySupplierTaked(new List<XElement> { new XElement("Products", new XElement("Product",
                new XAttribute("PurchaseOrderProductID", line.PurchaseOrderProductID), new XAttribute("Quantity", 3))) });
            var last = data.GetProductsPurchaseOrdersforUpdate(order);

            // The quantity of 3 that was sent comes back as PurchaseOrderProductQuantityPurpose.
            Assert.Equal(3, data.GetListByIdOptionTwo(order).Data.Single().PurchaseOrderProductQuantityPurpose);
            Assert.Equal(1, last.Total);
            var product = last.Data.Single().Product;
            // The last price, quantity and supplier come from the order just created: 90, 5 and
            // the fixture's supplier.
            Assert.True(product.ProductID == a && product.LastPrice == 90m && product.LastQuantity == 5 && product.LastSupplier == db.SupplierName);
            // With a variable value the brand is the manufacturer's; without one, too.
            Assert.Equal("Maker A" + db.Tag, product.LastBrand);
            // A second order whose product has no variable value, to show that the brand is still
            // the maker's.
            var plain = PurchaseOrderDataTests.AddOrder(db, "PO2-" + db.Tag, Guid.NewGuid(), (db.Product("B" + db.Tag), 2));
            Assert.Equal("Maker B" + db.Tag, data.GetProductsPurchaseOrdersforUpdate(plain).Data.Single().Product.LastBrand);
            // A Products element with no Product children updates nothing and throws.
            Assert.Throws<ApplicationException>(() => data.UpdateQuantitySupplierTaked(new List<XElement> { new XElement("Products") }));
        }
    }
}
