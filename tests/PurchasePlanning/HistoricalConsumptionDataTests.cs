/*
 * Exercises HistoricalConsumptionData over the consumption history. AddRows writes three rows of a
 * SKU straight into either the source table or the planning table. The tests then check the bulk
 * copy from the source, the list and paging queries, the averages by month, year and entity, the
 * windowed read of the source, and the validation of an uploaded product list. A random SKU in
 * each test picks its rows out of the shared tables.
 */
using Galsavel.Sinapsis.Core.Domain.PurchasePlanning;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Xunit;
using Db = Galsavel.Sinapsis.Data.Tests.PurchaseOrder.Db;

namespace Galsavel.Sinapsis.Data.Tests.PurchasePlanning
{
    [Collection("Database")]
    public class HistoricalConsumptionDataTests
    {
        /// <summary>
        /// Unlike the other data classes, this one takes no company id.
        /// </summary>
        static HistoricalConsumptionData<HistoricalConsumption<Guid>, AverageInfo> Data() => new HistoricalConsumptionData<HistoricalConsumption<Guid>, AverageInfo>();

        // Consumption of the SKU: 10 and 20 in January 2024 (entity E1), 15 in February (entity E2).
        static void AddRows(string table, string sku)
        {
            // Each tuple is day, month, quantity and entity code. The day fills both EntryNum and
            // the Day column.
            foreach (var (day, month, quantity, entity) in new[] { (3, 1, 10m, "E1"), (9, 1, 20m, "E1"), (2, 2, 15m, "E2") })
                Sql.Exec("INSERT INTO " + table + " (HistoricalConsumptionID, BirthDate, Genre, City, Department, EntityCode, EntityName, EntryNum, EntryDate, " +
                         "[Day], [Month], [Year], DiagnosisCode, DiagnosisName, ProductSKU, ProductName, ProductSKUHomologation, FunctionalUnitCode, " +
                         "FunctionalUnitName, Quantity, MeasureUnit) VALUES (NEWID(), '1980-05-01', 'F', 'Bogota', 'Cundinamarca', @p0, 'Entity ' + @p0, @p1, " +
                         "'2024-01-01', @p2, @p3, 2024, 'D1', 'Diagnosis', @p4, 'Product ' + @p4, 'H-' + @p4, 'FU', 'Unit', @p5, 'UND')",
                    entity, day, day, month, sku, quantity);
        }

        [Fact]
        public void SaveMassiveCopiesTheSourceRefusesWithControlZeroAndReloadsOtherwise()
        {
            var sku = "HC" + Guid.NewGuid().ToString("N").Substring(0, 10);
            AddRows("dbo.HistoricalConsumptionSource", sku);

            // A control value of 1 copies the source rows into the history table.
            var first = Data().SaveMassive(1);
            // With the default control value the load is refused once data exists, and the result
            // is Fail with the message.
            var refused = Data().SaveMassive();
            // A control value of 2 reloads, replacing the earlier copy.
            var reloaded = Data().SaveMassive(2);
            var rows = Data().GetList(sku).Data.ToList();

            Assert.Equal(TypeResult.Success, first.type);
            Assert.Equal(TypeResult.Fail, refused.type);
            Assert.Equal("Ya existen datos cargados de consumos historicos.", refused.Message);
            Assert.Equal(TypeResult.Success, reloaded.type);
            // The reload replaced the first copy instead of adding to it.
            Assert.Equal(new[] { 10m, 20m, 15m }, rows.Select(r => r.Quantity));
            // The list by SKU leaves HistoricalConsumptionID unset and builds EntityName from the
            // entity code.
            Assert.All(rows, r => Assert.True(r.HistoricalConsumptionID == Guid.Empty && r.EntityName == "Entity " + r.EntityCode && r.MeasureUnit == "UND"));
        }

        [Fact]
        public void ListsAndTheAveragesOfAProduct()
        {
            var sku = "HC" + Guid.NewGuid().ToString("N").Substring(0, 10);
            AddRows("PurchasePlanning.HistoricalConsumption", sku);

            var all = Data().GetList();
            var page = Data().GetList(new GridOptions { Page = 1, PageSize = 2 });
            var query = Data().GetListPagingQuery(new QueryDefinition(), new GridOptions { Page = 1, PageSize = 1 });
            // 45 in all over two months gives an average of 22.5. The second value, 3, is the
            // number of months to buy for: 22.5 times 3 is 67.5.
            var average = Data().GetListMultipleParams(new List<string> { sku, "3", "1" }).Data.Single();
            // With a second value of 1 the averages group by year and month. Empty entity and
            // diagnosis values filter nothing.
            var byMonth = Data().GetListMultipleParams2(new List<string> { sku, "1", "", "" }).Data.ToList();
            var ofEntity = Data().GetListMultipleParams2(new List<string> { sku, "2", "E2", "D1" }).Data.Single();

            Assert.Equal(3, all.Data.Count(r => r.ProductSKU == sku && r.HistoricalConsumptionID != Guid.Empty));
            Assert.Equal(2, page.Data.Count());
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Single(query.Data);
            Assert.Equal(all.Data.Count(), query.Total);
            // 45 over two months: 22.50 a month, 67.50 for three.
            Assert.True(average.Product == sku && average.Average == 22.5m && average.QuantityToBuy == 67.5m);
            // The first month's 10 and 20 sum to 30, and the second month has 15.
            Assert.Equal(new[] { "202401:30", "202402:15" }, byMonth.Select(r => r.XAxis + ":" + r.Average.ToString("0")));
            // A second value of 2 groups by year. With entity E2 and diagnosis D1 only the 15
            // remains.
            Assert.True(ofEntity.XAxis == "2024" && ofEntity.Average == 15m);
        }

        [Fact]
        public void TheWholeSourceAndTheCheckOfAnUpload()
        {
            var db = new Db();
            // Product A is created so that the first SKU in the upload exists.
            db.Product("A" + db.Tag);
            var sku = "HC" + db.Tag;
            AddRows("dbo.HistoricalConsumptionSource", sku);
            var upload = new XElement("Products",
                new XElement("Product", new XAttribute("Fila", 2), new XAttribute("ProductSKU", "A" + db.Tag)),
                new XElement("Product", new XAttribute("Fila", 3), new XAttribute("ProductSKU", "NONE" + db.Tag)));

            // The two ints bound a window of source rows. 0 to 5000 is wide enough to take in this
            // SKU's three rows.
            var source = Data().GetListMultipleParams3(new List<int> { 0, 5000 });
            var firstRow = Data().GetListMultipleParams3(new List<int> { 1, 1 });
            // Fila carries the upload's row number, so each error can point back to its row.
            var errors = Data().ValidateHistoricalConsumption(new List<XElement> { upload }, Guid.NewGuid()).Data.Single().Errores;

            Assert.Equal(3, source.Count(r => r.ProductSKU == sku && r.HistoricalConsumptionID != Guid.Empty));
            // The window of rows 1 to 1.
            Assert.Single(firstRow);
            // Only the unknown SKU in row 3 is reported, with the message "El producto no existe".
            Assert.True(errors.Fila == 3 && errors.ProductSKU == "NONE" + db.Tag && errors.Error == "El producto no existe");
        }
    }
}
