/*
 * Tests the purchase order data class on rows seeded by Db. It covers add, read, update and
 * delete; the lists by status, contract and supplier; loading order lines from an XML file; and
 * confirming several orders at once. AddOrder passes a whole order as the JSON Values text from
 * Db.OrderValues and returns the ID it put there, since Add's result is not used. Change builds
 * the partial order that Update takes, and Reason writes a reason row by SQL. Each test makes its
 * own Db, whose Tag keeps its rows apart in the shared database.
 */
using Galsavel.Sinapsis.Core.Domain.Customer;
using Galsavel.Sinapsis.Core.Domain.IFF;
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
    [Collection("Database")]
    public class PurchaseOrderDataTests
    {
        /// <summary>
        /// The ID is chosen here and placed inside Values, so the caller knows it without reading
        /// Add's result.
        /// </summary>
        internal static Guid AddOrder(Db db, string code, Guid token, params (Guid, int)[] lines)
        {
            var id = Guid.NewGuid();
            new PurchaseOrderData<PurchaseOrder<Guid>>(db.CompanyID).Add(new PurchaseOrder<Guid> { Values = db.OrderValues(id, code, token, lines) });
            return id;
        }

        /// <summary>
        /// Only the IDs of the status, address and reason are set, plus two fixed texts. The
        /// asserts expect Get to show the joined names afterwards and the status reason text as
        /// stored.
        /// </summary>
        static PurchaseOrder<Guid> Change(Guid id, Guid status, Guid address, Guid reason) => new PurchaseOrder<Guid>
        {
            PurchaseOrderID = id,
            PurchaseOrderStatus = new PurchaseOrderStatus<Guid> { PurchaseOrderStatusID = status },
            CustomerAddress = new CustomerAddress<Guid> { CustomerAddressID = address },
            PurchaseOrderReason = new PurchaseOrderReason<Guid> { PurchaseOrderReasonID = reason },
            PurchaseOrderReasonComment = "Urgent",
            PurchaseOrderStatusReason = "Delivered in full"
        };

        static Guid Reason(string name)
        {
            var id = Guid.NewGuid();
            Sql.Exec("INSERT INTO IFF.PurchaseOrderReason (PurchaseOrderReasonID, PurchaseOrderReasonName) VALUES (@p0, @p1)", id, name);
            return id;
        }

        [Fact]
        public void AddGetUpdateAndDelete()
        {
            var db = new Db();
            // One order with a single line of 5 units of a new product.
            var id = AddOrder(db, "PO-" + db.Tag, Guid.NewGuid(), (db.Product("A" + db.Tag), 5));
            var data = new PurchaseOrderData<PurchaseOrder<Guid>>(db.CompanyID);
            var address = db.Address(out var customer, out var city);
            var done = Db.Status("Done " + db.Tag, completed: true);
            var reason = Reason("Reason " + db.Tag);

            var read = data.Get(id);
            data.Update(Change(id, done, address, reason));
            var updated = data.Get(id);
            data.Delete(new PurchaseOrder<Guid> { PurchaseOrderID = id });

            Assert.True(read.PurchaseOrderName == "Order PO-" + db.Tag && read.Contract.ContractID == db.ContractID && read.Contract.Bidding.BiddingID == db.BiddingID);
            // Before any update, the order has the Db's created status and no address, shown as an
            // empty address ID.
            Assert.True(read.Supplier.SupplierName == db.SupplierName && read.PurchaseOrderStatus.PurchaseOrderStatusCreated && read.CustomerAddress.CustomerAddressID == Guid.Empty);
            Assert.True(updated.PurchaseOrderStatus.PurchaseOrderStatusID == done && updated.PurchaseOrderStatus.PurchaseOrderStatusCompleted);
            Assert.Equal(customer, updated.CustomerAddress.Customer.CustomerName);
            Assert.Equal(city, updated.CustomerAddress.City.CityName);
            Assert.Equal("Reason " + db.Tag, updated.PurchaseOrderReason.PurchaseOrderReasonName);
            Assert.Equal("Delivered in full", updated.PurchaseOrderStatusReason);
            // After Delete, Get gives an entity with an empty ID instead of null.
            Assert.Equal(Guid.Empty, data.Get(id).PurchaseOrderID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var data = new PurchaseOrderData<PurchaseOrder<Guid>>(Guid.NewGuid());
            // A random order ID with empty address and reason IDs matches no order, so both calls
            // are expected to throw.
            var unknown = Change(Guid.NewGuid(), Guid.NewGuid(), Guid.Empty, Guid.Empty);

            Assert.Throws<ApplicationException>(() => data.Update(unknown));
            Assert.Throws<ApplicationException>(() => data.Delete(unknown));
        }

        [Fact]
        public void ListsOfAStatusAContractAndASupplier()
        {
            var db = new Db();
            var product = db.Product("A" + db.Tag);
            var open = AddOrder(db, "PO1-" + db.Tag, Guid.NewGuid(), (product, 5));
            var closed = AddOrder(db, "PO2-" + db.Tag, Guid.NewGuid(), (product, 7));
            var data = new PurchaseOrderData<PurchaseOrder<Guid>>(db.CompanyID);
            var address = db.Address(out _, out var city);
            var done = Db.Status("Done " + db.Tag, completed: true);
            // Moves the second order to a completed status with an address and no reason. The
            // first stays on the created status, which lets the status and supplier lists tell the
            // two apart.
            data.Update(Change(closed, done, address, Guid.Empty));

            // Filtered by the created status, only the still-open order is expected.
            var ofStatus = data.GetListByIdOptionTwo(db.StatusID);
            var statusPage = data.GetListByIdOptionTwo(done, new GridOptions { Page = 1, PageSize = 5 });
            var ofContract = data.GetListPaginadoById(db.ContractID);
            // Page 2 of size 1 holds one of the contract's two orders, while Total stays 2.
            var contractPage = data.GetListPaginadoById(db.ContractID, new GridOptions { Page = 2, PageSize = 1 });
            // Type "Info" with an order ID is expected to return that order alone, including its
            // status reason text.
            var info = data.GetListByOtherValues(db.SupplierID, closed, "Info").Data.Single();
            // This type with an empty ID is expected to return only the order still on the created
            // status, together with its company.
            var inProcess = data.GetListByOtherValues(db.SupplierID, Guid.Empty, "En Tramite");
            // An empty type and empty ID give both of the supplier's orders.
            var all = data.GetListByOtherValues(db.SupplierID, Guid.Empty, string.Empty, new GridOptions { Page = 1, PageSize = 10 });
            var ofDone = data.GetListByOtherValues(db.SupplierID, done, string.Empty);
            // Leaving out the type is expected to act like passing an empty one: both give the
            // completed order, with its status name in Estado.
            var ofDoneWithoutType = data.GetListByOtherValues(db.SupplierID, done);

            var o = ofStatus.Data.Single();
            Assert.True(o.PurchaseOrderID == open && o.Contract.ContractCode == "CT-" + db.Tag && o.Supplier.SupplierName == db.SupplierName);
            Assert.Equal(1, statusPage.Total);
            Assert.Equal(city, statusPage.Data.Single().CustomerAddress.City.CityName);
            Assert.Equal(2, ofContract.Data.Count());
            Assert.Contains(ofContract.Data, p => p.CustomerAddress.CustomerAddressID == address && p.CustomerAddress.City.CityName == city);
            Assert.True(contractPage.Data.Count() == 1 && contractPage.Total == 2);
            Assert.Equal("PO2-" + db.Tag, info.PurchaseOrderCode);
            Assert.Equal("Delivered in full", info.PurchaseOrderStatusReason);
            Assert.True(inProcess.Data.Single().PurchaseOrderID == open && inProcess.Data.Single().Company.CompanyName == "Company " + db.Tag);
            Assert.Equal(2, all.Total);
            Assert.Equal("Done " + db.Tag, ofDone.Data.Single().Estado);
            Assert.Equal("Done " + db.Tag, ofDoneWithoutType.Data.Single().Estado);
        }

        [Fact]
        public void CargueArchivoLoadsTheLinesOfKnownOrdersAndReportsEachRecord()
        {
            var db = new Db();
            var code = "PO-" + db.Tag;
            var id = AddOrder(db, code, Guid.NewGuid(), (db.Product("A" + db.Tag), 5));
            db.Product("B" + db.Tag);
            // Builds one file record with an order code, a SKU and a fixed quantity of 3.
            Func<string, string, XElement> row = (order, sku) =>
                new XElement("PurchaseOrder", new XAttribute("PurchaseOrderCode", order), new XAttribute("ProductSKU", sku), new XAttribute("Quantity", 3));
            // Three records in one file: a known order with the known product B, an unknown order,
            // and the known order with an unknown SKU. The results keep this order.
            var file = new List<XElement> { new XElement("PurchaseOrders", row(code, "B" + db.Tag), row("NONE-" + db.Tag, "B" + db.Tag), row(code, "NONE-" + db.Tag)) };
            var data = new PurchaseOrderData<PurchaseOrder<Guid>>(db.CompanyID);

            var result = data.CargueArchivo(file, Guid.NewGuid()).Data.ToList();
            // The paged call loads the same file again, so the order gets a second B line of 3.
            var page = data.CargueArchivo(file, Guid.NewGuid(), new GridOptions { Page = 1, PageSize = 2 });
            // Read before the split load, so exactly two B lines of 3 are expected, one from each
            // earlier load.
            var lines = new PurchaseOrderProductData<PurchaseOrderProduct<Guid>>(db.CompanyID).GetListByIdOptionTwo(id).Data;
            // A file given in two elements: the records of both are read.
            var split = data.CargueArchivo(new List<XElement> { new XElement("PurchaseOrders", row(code, "B" + db.Tag)),
                new XElement("PurchaseOrders", row("NONE-" + db.Tag, "B" + db.Tag)) }, Guid.NewGuid()).Data;

            Assert.Equal(3, result.Count);
            // IsActive carries the record's Error flag, PurchaseOrderName its SKU, the supplier's name its e-mail.
            Assert.True(!result[0].IsActive && result[0].PurchaseOrderName == "B" + db.Tag && result[0].Supplier.SupplierName == db.ContactAddress);
            Assert.True(result[1].IsActive && result[1].PurchaseOrderStatusReason == "La orden de compra no existe");
            Assert.True(result[2].IsActive && result[2].PurchaseOrderStatusReason == "El producto no existe");
            // Page 1 of size 2 returns two of the three records, while Total counts all three.
            Assert.True(page.Data.Count() == 2 && page.Total == 3);
            Assert.Equal(2, lines.Count(l => l.Product.ProductSKU == "B" + db.Tag && l.PurchaseOrderProductQuantity == 3));
            // Records in two separate root elements are both read, giving two results.
            Assert.Equal(2, split.Count());
        }

        [Fact]
        public void ConfirmPurchaseOrderSetsTheAddressAndGivesTheSupplierContact()
        {
            var db = new Db();
            var product = db.Product("A" + db.Tag);
            var first = AddOrder(db, "PO1-" + db.Tag, Guid.NewGuid(), (product, 5));
            var second = AddOrder(db, "PO2-" + db.Tag, Guid.NewGuid(), (product, 2));
            var address = db.Address(out var customer, out _);
            var reason = Reason("Reason " + db.Tag);
            // One XML element lists both orders by ID.
            var orders = new XElement("PurchaseOrders", new XElement("PurchaseOrder", new XAttribute("PurchaseOrderID", first)),
                new XElement("PurchaseOrder", new XAttribute("PurchaseOrderID", second)));
            var data = new PurchaseOrderData<PurchaseOrder<Guid>>(db.CompanyID);

            // Confirms both orders with one address, reason and comment. Results are expected in
            // the XML's order, each with the supplier contact in SupplierName.
            var confirmed = data.ConfirmPurchaseOrder(new List<XElement> { orders }, address, reason, "Confirmed").Data.ToList();
            // Reads the second order back to show that the address and reason were stored.
            var read = data.Get(second);

            Assert.Equal(new[] { "Order PO1-" + db.Tag, "Order PO2-" + db.Tag }, confirmed.Select(c => c.PurchaseOrderName));
            Assert.All(confirmed, c => Assert.Equal(db.ContactAddress, c.Supplier.SupplierName));
            Assert.Equal(customer, read.CustomerAddress.Customer.CustomerName);
            Assert.Equal("Reason " + db.Tag, read.PurchaseOrderReason.PurchaseOrderReasonName);
        }
    }
}
