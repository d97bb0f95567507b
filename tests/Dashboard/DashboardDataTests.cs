/*
 * Checks the dashboard graphics by writing raw rows with Sql.Exec and reading the counts back
 * through DashboardData.GetGraphic. Category, Status, Bidding and Supplier insert rows with new
 * Guid ids and link biddings and suppliers to categories through their join tables.
 * PowerBIDataTests reuses Category, Status and Bidding. Each graphic returns labelled values, and
 * ValueOf picks the one whose label equals a Guid-tagged name, so counts from other rows in the
 * database stay out of the assertions.
 */
using Galsavel.Sinapsis.Core.Domain.Dashboard;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Dashboard
{
    [Collection("Database")]
    public class DashboardDataTests
    {
        /// <summary>
        /// Returns the new category id so that biddings and suppliers can link to it.
        /// </summary>
        internal static Guid Category(string name)
        {
            var id = Guid.NewGuid();
            Sql.Exec("INSERT INTO IFF.Category (CategoryID, CategoryName, CategoryWeight) VALUES (@p0, @p1, 0)", id, name);
            return id;
        }

        internal static Guid Status(string name)
        {
            var id = Guid.NewGuid();
            Sql.Exec("INSERT INTO IFF.BiddingStatus (BiddingStatusID, BiddingStatusName) VALUES (@p0, @p1)", id, name);
            return id;
        }

        /// <summary>
        /// Inserts one bidding with a fixed start date, which PowerBIDataTests checks, then one
        /// join row per category passed in; with no categories the bidding is linked to none.
        /// </summary>
        internal static Guid Bidding(string name, Guid status, params Guid[] categories)
        {
            // The bidding code is "B-" and the first eight characters of this id, so an id
            // starting 1a2b3c4d gives B-1a2b3c4d.
            var id = Guid.NewGuid();
            // The currency, payment and purchase methods are not read here, so any ids do.
            Sql.Exec("INSERT INTO BIDDING.Bidding (BiddingID, BiddingCode, BiddingName, BiddingIsPrivate, BiddingHasEndPrice, BiddingStartDate, BiddingStatusID, CurrencyID, PaymentMethodID, PurchaseMethodID) " +
                     "VALUES (@p0, @p1, @p2, 0, 0, @p3, @p4, NEWID(), NEWID(), NEWID())",
                id, "B-" + id.ToString().Substring(0, 8), name, new DateTime(2024, 5, 6), status);
            foreach (var category in categories)
                Sql.Exec("INSERT INTO BIDDING.BiddingCategory (BiddingCategoryID, BiddingID, CategoryID) VALUES (@p0, @p1, @p2)",
                    Guid.NewGuid(), id, category);
            return id;
        }

        static Guid Supplier(string name, params Guid[] categories)
        {
            var id = Guid.NewGuid();
            Sql.Exec("INSERT INTO Supplier.Supplier (SupplierID, SupplierName, SupplierTIN, SalesExperienceID, SupplierEmployeesNumber, AcknowledgmentID, " +
                     "SupplierNegotiableRates, SupplierDeadlinesFlexibility, SupplierChangeQuantityFlexibility) VALUES (@p0, @p1, @p1, NEWID(), 1, NEWID(), 0, 0, 0)",
                id, name);
            foreach (var category in categories)
                Sql.Exec("INSERT INTO Supplier.SupplierCategory (SupplierCategoryID, SupplierID, CategoryID) VALUES (@p0, @p1, @p2)",
                    Guid.NewGuid(), id, category);
            return id;
        }

        /// <summary>
        /// Single throws unless exactly one value carries the label, which the Guid-tagged names
        /// ensure; a new repository is built for every read.
        /// </summary>
        static double ValueOf(GraficaDashboardAdmin graphic, string property) =>
            new DashboardData<Dashboard<Guid>>(Guid.NewGuid()).GetGraphic(graphic).Data.Single(d => d.DashboardProperty == property).DashboardValue;

        [Fact]
        public void TheBiddingGraphicsCountBiddingsByCategoryAndByState()
        {
            var one = "Category " + Guid.NewGuid();
            var two = "Category " + Guid.NewGuid();
            var status = "Status " + Guid.NewGuid();
            var first = Category(one);
            var second = Category(two);
            var statusId = Status(status);
            // Category one is linked by all three biddings and category two only by Bidding 1. The
            // status is used by Biddings 1 and 2, while Bidding 3 gets its own, so the expected
            // counts are 3, 1 and 2.
            Bidding("Bidding 1", statusId, first, second);
            Bidding("Bidding 2", statusId, first);
            Bidding("Bidding 3", Status("Status " + Guid.NewGuid()), first);

            Assert.Equal(3.0, ValueOf(GraficaDashboardAdmin.LicitacionCategoria, one));
            Assert.Equal(1.0, ValueOf(GraficaDashboardAdmin.LicitacionCategoria, two));
            Assert.Equal(2.0, ValueOf(GraficaDashboardAdmin.LicitacionEstado, status));
        }

        [Fact]
        public void TheSupplierGraphicsCountSuppliersByCategoryAndOrdersBySupplier()
        {
            var categoryName = "Category " + Guid.NewGuid();
            var category = Category(categoryName);
            var supplierName = "Supplier " + Guid.NewGuid();
            var supplier = Supplier(supplierName, category);
            // The second supplier shares the category and adds one more, so categoryName is linked
            // to two suppliers.
            Supplier("Supplier " + Guid.NewGuid(), category, Category("Category " + Guid.NewGuid()));
            var contract = Guid.NewGuid();
            // The contract points at the first supplier; its bidding, currency, payment method and
            // status ids are new Guids.
            Sql.Exec("INSERT INTO Contract.Contract (ContractID, ContractCode, ContractName, ContractStartDate, BiddingID, SupplierID, CurrencyID, PaymentMethodID, ContractStatusID) " +
                     "VALUES (@p0, 'C-1', 'Contract', @p1, NEWID(), @p2, NEWID(), NEWID(), NEWID())", contract, DateTime.Today, supplier);
            // Three orders on that one contract give the first supplier an order count of 3.
            for (int i = 0; i < 3; i++)
                Sql.Exec("INSERT INTO PurchaseOrder.PurchaseOrder (PurchaseOrderID, ContractID) VALUES (@p0, @p1)", Guid.NewGuid(), contract);

            Assert.Equal(2.0, ValueOf(GraficaDashboardAdmin.ProveedorCategoria, categoryName));
            Assert.Equal(3.0, ValueOf(GraficaDashboardAdmin.OrdenCompraProveedor, supplierName));
        }
    }
}
