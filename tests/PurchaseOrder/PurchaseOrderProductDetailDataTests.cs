/*
 * Exercises PurchaseOrderProductDetailData, the shipments recorded against order lines. The Line
 * helper creates an order of ten of one product under a given token and returns the id of its
 * single line. Shipment builds an unsaved delivery on that line for the fixture's logistic
 * company. The tests cover the add, receive and delete round trip, the errors on unknown ids, and
 * the lists by order, by line and of what a supplier still has to send. They also cover the flow
 * in which a supplier ships by XML and the customer system reads the shipment and confirms receipt
 * by the order's token.
 */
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
    public class PurchaseOrderProductDetailDataTests
    {
        // An order of two of the product and its line.
        static Guid Line(Db db, Guid token, out Guid order)
        {
            // The token is stored as the order's Identifier, which the token-based test later
            // matches against.
            order = PurchaseOrderDataTests.AddOrder(db, "PO-" + db.Tag, token, (db.Product("A" + db.Tag, 90m), 10));
            // The order has one line, so Single picks it.
            return new PurchaseOrderProductData<PurchaseOrderProduct<Guid>>(db.CompanyID).GetListByIdOptionTwo(order).Data.Single().PurchaseOrderProductID;
        }

        /// <summary>
        /// The received comment starts as "Pending", and the receipt list reports it back as
        /// PurchaseOrderProductReceivedCommentString.
        /// </summary>
        static PurchaseOrderProductDetail<Guid> Shipment(Db db, Guid line, string guide, int quantity, DateTime sent) => new PurchaseOrderProductDetail<Guid>
        {
            PurchaseOrderProduct = new PurchaseOrderProduct<Guid> { PurchaseOrderProductID = line },
            LogisticCompany = new LogisticCompany<Guid> { LogisticCompanyID = db.LogisticCompanyID },
            PurchaseOrderProductDeliveryGuide = guide,
            PurchaseOrderProductDeliveryDate = sent,
            PurchaseOrderProductDeliveryQuantity = quantity,
            PurchaseOrderProductDeliveryComment = "Sent " + guide,
            PurchaseOrderProductReceivedComment = "Pending"
        };

        [Fact]
        public void AddGetReceiveAndDelete()
        {
            var db = new Db();
            var line = Line(db, Guid.NewGuid(), out _);
            var data = new PurchaseOrderProductDetailData<PurchaseOrderProductDetail<Guid>>(db.CompanyID);

            var added = data.Add(Shipment(db, line, "G1", 4, new DateTime(2024, 3, 1)));
            var read = data.Get(added.PurchaseOrderProductDetailID);
            // The update carries only the id, the received quantity and comment, and an
            // Identifier. Afterwards the shipment reads as received with today's receipt date, so
            // this update records the receipt.
            data.Update(new PurchaseOrderProductDetail<Guid> { PurchaseOrderProductDetailID = added.PurchaseOrderProductDetailID,
                PurchaseOrderProductReceivedQuantity = 3, PurchaseOrderProductReceivedComment = "One broken", Identifier = Guid.NewGuid() });
            var received = data.Get(added.PurchaseOrderProductDetailID);
            data.Delete(added);

            // Not yet received: the receipt date reads as the delivery date.
            Assert.True(read.PurchaseOrderProductDeliveryGuide == "G1" && read.PurchaseOrderProductDeliveryDate == new DateTime(2024, 3, 1)
                && read.PurchaseOrderProductDeliveryQuantity == 4 && !read.IsReceived && read.PurchaseOrderProductReceivedDate == new DateTime(2024, 3, 1));
            Assert.True(received.IsReceived && received.PurchaseOrderProductReceivedQuantity == 3 && received.PurchaseOrderProductReceivedComment == "One broken"
                && received.PurchaseOrderProductReceivedDate.Value.Date == DateTime.Today);
            // A deleted shipment reads back as an empty model whose id is Guid.Empty.
            Assert.Equal(Guid.Empty, data.Get(added.PurchaseOrderProductDetailID).PurchaseOrderProductDetailID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // A random company and a random id ensure that no shipment matches.
            var data = new PurchaseOrderProductDetailData<PurchaseOrderProductDetail<Guid>>(Guid.NewGuid());
            var unknown = new PurchaseOrderProductDetail<Guid> { PurchaseOrderProductDetailID = Guid.NewGuid() };

            Assert.Throws<ApplicationException>(() => data.Update(unknown));
            Assert.Throws<ApplicationException>(() => data.Delete(unknown));
        }

        [Fact]
        public void ListsOfAnOrderALineAndWhatASupplierCanShip()
        {
            var db = new Db();
            var line = Line(db, Guid.NewGuid(), out var order);
            var data = new PurchaseOrderProductDetailData<PurchaseOrderProductDetail<Guid>>(db.CompanyID);
            // Two shipments of 4 and 2 go against the ten-unit line, the second one later.
            data.Add(Shipment(db, line, "G1", 4, new DateTime(2024, 3, 1)));
            data.Add(Shipment(db, line, "G2", 2, new DateTime(2024, 3, 5)));

            // Unpaged, this order view gives a single entry for the line.
            var sended = data.GetListByIdOptionTwo(order).Data.Single();
            // GetListPaginadoById gives the same order view with the receipt state added:
            // Recibidas and the received comment.
            var withReceipt = data.GetListPaginadoById(order).Data.Single();
            // Listed by line, every shipment comes back with its guide as entered, with no
            // tracking link.
            var ofLine = data.GetListByIdOptionOne(line);
            var page = data.GetListByIdOptionOne(line, new GridOptions { Page = 1, PageSize = 1 });
            // The supplier view lists the order's lines with the quantity they still have to send.
            var toSend = data.GetListByOtherValues(db.SupplierID, order).Data.Single();
            var sendedPage = data.GetListByIdOptionTwo(order, new GridOptions { Page = 2, PageSize = 1 });
            var withReceiptPage = data.GetListPaginadoById(order, new GridOptions { Page = 1, PageSize = 1 });
            // The third argument is left null, and the grid options only page the result.
            var toSendPage = data.GetListByOtherValues(db.SupplierID, order, null, new GridOptions { Page = 1, PageSize = 1 });

            // One entry per line: the latest shipment, its guide as a tracking link.
            Assert.Equal("https://track.test/G2", sended.PurchaseOrderProductDeliveryGuide);
            Assert.Equal(2, sended.PurchaseOrderProductDeliveryQuantity);
            Assert.Equal(90m, sended.BiddingOfferSupplier.ProductSupplierProduct.Price.Value);
            // For a shipment not yet received, Recibidas holds "Enviadas". The ordered quantity of
            // 10 comes through the line.
            Assert.True(withReceipt.PurchaseOrderProductDeliveryGuide == "https://track.test/G2" && withReceipt.Recibidas == "Enviadas"
                && withReceipt.PurchaseOrderProductReceivedCommentString == "Pending" && withReceipt.PurchaseOrderProduct.PurchaseOrderProductQuantity == 10);
            // By line, the guides come back in the order G1 then G2.
            Assert.Equal(new[] { "G1", "G2" }, ofLine.Data.Select(d => d.PurchaseOrderProductDeliveryGuide));
            Assert.Equal("Logistic " + db.Tag, ofLine.Data.First().LogisticCompany.LogisticCompanyName);
            Assert.Single(page.Data);
            Assert.Equal(2, page.Total);
            // 10 ordered, 6 shipped: 4 are left to send.
            Assert.True(toSend.PurchaseOrderProductQuantityAvaliable == 4 && toSend.PurchaseOrderProductDeliveryQuantity == 4);
            // Paged: two shipments, one a page, the latest first.
            Assert.Equal("https://track.test/G1", Assert.Single(sendedPage.Data).PurchaseOrderProductDeliveryGuide);
            Assert.Equal(2, sendedPage.Total);
            // The receipt view also pages latest first, so page one holds G2.
            Assert.Equal("https://track.test/G2", Assert.Single(withReceiptPage.Data).PurchaseOrderProductDeliveryGuide);
            Assert.Equal(2, withReceiptPage.Total);
            Assert.Equal(4, Assert.Single(toSendPage.Data).PurchaseOrderProductQuantityAvaliable);
            // Total counts the lines that still have something to send, here one.
            Assert.Equal(1, toSendPage.Total);
        }

        [Fact]
        public void ASupplierShipsAndTheCustomerSystemReadsAndConfirmsByToken()
        {
            var db = new Db();
            var token = Guid.NewGuid();
            var line = Line(db, token, out _);
            var data = new PurchaseOrderProductDetailData<PurchaseOrderProductDetail<Guid>>(db.CompanyID);
            // One Product element per shipped line, with the line, logistic company, guide,
            // quantity and comment as attributes.
            var shipment = new XElement("Products", new XElement("Product", new XAttribute("PurchaseOrderProductID", line),
                new XAttribute("LogisticCompanyID", db.LogisticCompanyID), new XAttribute("PurchaseOrderProductDeliveryGuide", "G9"),
                new XAttribute("PurchaseOrderProductDeliveryQuantity", 7), new XAttribute("PurchaseOrderProductDeliveryComment", "By truck")));

            // The result holds the saved shipments joined with the logistic company name and the
            // product name.
            var sent = data.SendProductsfromSupplier(new List<XElement> { shipment }, Guid.NewGuid()).Data.Single();
            // The token selects the shipments of the order that carries that Identifier.
            var pending = data.GetPurchaseOrderforVieInterface(token).Single();
            // The receipt is XML with one Detail per shipment, giving its id, received quantity
            // and received comment.
            var receipt = new XElement("Details", new XElement("Detail", new XAttribute("PurchaseOrderProductDetailID", pending.PurchaseOrderProductDetailID),
                new XAttribute("PurchaseOrderProductReceivedQuantity", 6), new XAttribute("PurchaseOrderProductReceivedComment", "Short by one")));
            // The receipt applies only when the token matches the order of the shipment.
            data.UpdatePurchaseOrderFromVie(new List<XElement> { receipt }, token);
            var received = data.Get(pending.PurchaseOrderProductDetailID);

            Assert.True(sent.PurchaseOrderProductDeliveryGuide == "G9" && sent.PurchaseOrderProductDeliveryQuantity == 7 && sent.LogisticCompany.LogisticCompanyName == "Logistic " + db.Tag);
            Assert.Equal("Product A" + db.Tag, sent.PurchaseOrderProduct.Product.ProductName);
            Assert.True(pending.PurchaseOrderProductDeliveryComment == "By truck" && pending.PurchaseOrderProduct.Product.Category.CategoryName == "Category " + db.Tag);
            Assert.True(pending.PurchaseOrderProduct.PurchaseOrder.Supplier.SupplierName == db.SupplierName && pending.PurchaseOrderProduct.PurchaseOrder.Identifier == token);
            Assert.True(received.IsReceived && received.PurchaseOrderProductReceivedQuantity == 6 && received.PurchaseOrderProductReceivedComment == "Short by one");
            // Another token confirms nothing.
            Assert.Throws<ApplicationException>(() => data.UpdatePurchaseOrderFromVie(new List<XElement> { receipt }, Guid.NewGuid()));
        }
    }
}
