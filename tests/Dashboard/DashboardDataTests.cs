using Galsavel.Sinapsis.Core.Domain.Dashboard;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.Tests.Membership;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Dashboard
{
    [Collection("Database")]
    public class DashboardDataTests
    {
        internal static Guid Category(string name)
        {
            var id = Guid.NewGuid();
            Db.Exec("INSERT INTO IFF.Category (CategoryID, CategoryName, CategoryWeight) VALUES (@id, @n, 0)", "@id", id, "@n", name);
            return id;
        }

        internal static Guid Status(string name)
        {
            var id = Guid.NewGuid();
            Db.Exec("INSERT INTO IFF.BiddingStatus (BiddingStatusID, BiddingStatusName) VALUES (@id, @n)", "@id", id, "@n", name);
            return id;
        }

        internal static Guid Bidding(string name, Guid status, params Guid[] categories)
        {
            var id = Guid.NewGuid();
            // The currency, payment and purchase methods are not read here, so any ids do.
            Db.Exec("INSERT INTO BIDDING.Bidding (BiddingID, BiddingCode, BiddingName, BiddingIsPrivate, BiddingHasEndPrice, BiddingStartDate, BiddingStatusID, CurrencyID, PaymentMethodID, PurchaseMethodID) " +
                    "VALUES (@id, @c, @n, 0, 0, @d, @s, NEWID(), NEWID(), NEWID())",
                "@id", id, "@c", "B-" + id.ToString().Substring(0, 8), "@n", name, "@d", new DateTime(2024, 5, 6), "@s", status);
            foreach (var category in categories)
                Db.Exec("INSERT INTO BIDDING.BiddingCategory (BiddingCategoryID, BiddingID, CategoryID) VALUES (@id, @b, @c)",
                    "@id", Guid.NewGuid(), "@b", id, "@c", category);
            return id;
        }

        static Guid Supplier(string name, params Guid[] categories)
        {
            var id = Guid.NewGuid();
            Db.Exec("INSERT INTO Supplier.Supplier (SupplierID, SupplierName, SupplierTIN, SalesExperienceID, SupplierEmployeesNumber, AcknowledgmentID, " +
                    "SupplierNegotiableRates, SupplierDeadlinesFlexibility, SupplierChangeQuantityFlexibility) VALUES (@id, @n, @n, NEWID(), 1, NEWID(), 0, 0, 0)",
                "@id", id, "@n", name);
            foreach (var category in categories)
                Db.Exec("INSERT INTO Supplier.SupplierCategory (SupplierCategoryID, SupplierID, CategoryID) VALUES (@id, @s, @c)",
                    "@id", Guid.NewGuid(), "@s", id, "@c", category);
            return id;
        }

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
            Supplier("Supplier " + Guid.NewGuid(), category, Category("Category " + Guid.NewGuid()));
            var contract = Guid.NewGuid();
            Db.Exec("INSERT INTO Contract.Contract (ContractID, ContractCode, ContractName, ContractStartDate, BiddingID, SupplierID, CurrencyID, PaymentMethodID, ContractStatusID) " +
                    "VALUES (@id, 'C-1', 'Contract', @d, NEWID(), @s, NEWID(), NEWID(), NEWID())", "@id", contract, "@d", DateTime.Today, "@s", supplier);
            for (int i = 0; i < 3; i++)
                Db.Exec("INSERT INTO PurchaseOrder.PurchaseOrder (PurchaseOrderID, ContractID) VALUES (@id, @c)", "@id", Guid.NewGuid(), "@c", contract);

            Assert.Equal(2.0, ValueOf(GraficaDashboardAdmin.ProveedorCategoria, categoryName));
            Assert.Equal(3.0, ValueOf(GraficaDashboardAdmin.OrdenCompraProveedor, supplierName));
        }
    }
}
