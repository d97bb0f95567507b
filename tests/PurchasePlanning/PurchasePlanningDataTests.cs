/*
 * Tests PurchasePlanningData. AddPlanning saves a planning and its products through Add, which
 * takes the whole planning as one JSON string in Values. The tests read the planning back, list
 * and page it, update its header fields, delete it, and check that update and delete of an unknown
 * id throw.
 */
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;
using Planning = Galsavel.Sinapsis.Core.Domain.PurchasePlanning.PurchasePlanning<System.Guid>;

namespace Galsavel.Sinapsis.Data.Tests.PurchasePlanning
{
    [Collection("Database")]
    public class PurchasePlanningDataTests
    {
        /// <summary>Adds a planning of the products given as (ProductID, consumption, to buy, available).</summary>
        internal static Guid AddPlanning(string code, params (Guid product, decimal consumption, decimal toBuy, decimal available)[] products)
        {
            // The id is generated here and embedded in the JSON, so the caller can look the
            // planning up.
            var id = Guid.NewGuid();
            // Invariant formatting writes decimals with a point, so 10.5 stays a valid JSON number
            // under any culture.
            var lines = string.Join(",", products.Select(p => FormattableString.Invariant(
                $"{{\"ProductID\":\"{p.product}\",\"PurchasePlanningProductConsumption\":{p.consumption},\"PurchasePlanningProductQuantityToBuy\":{p.toBuy},\"PurchasePlanningProductQuantityAvailable\":{p.available}}}")));
            // Add runs under one random company and the reads under another, and the reads still
            // find the planning.
            new PurchasePlanningData<Planning>(Guid.NewGuid()).Add(new Planning
            {
                Values = "{\"PurchasePlanningID\":\"" + id + "\",\"PurchasePlanningCode\":\"" + code + "\",\"PurchasePlanningDescription\":\"Plan " + code +
                         "\",\"PurchasePlanningInitDate\":\"2024-01-01T00:00:00\",\"PurchasePlanningEndDate\":\"2024-06-30T00:00:00\"," +
                         "\"PlanningTime\":6,\"AverageType\":1,\"AlertType\":2,\"Products\":[" + lines + "]}"
            });
            return id;
        }

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var code = "PP-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            var id = AddPlanning(code);
            var data = new PurchasePlanningData<Planning>(Guid.NewGuid());

            var read = data.Get(id);
            var all = data.GetList();
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            // Unlike Add, Update takes the header as typed properties rather than as JSON.
            data.Update(new Planning { PurchasePlanningID = id, PurchasePlanningCode = code, PurchasePlanningDescription = "Changed",
                PurchasePlanningInitDate = new DateTime(2024, 2, 1), PurchasePlanningEndDate = new DateTime(2024, 12, 31), PlanningTime = 11, AverageType = 2, AlertType = 3 });
            var updated = data.Get(id);
            data.Delete(new Planning { PurchasePlanningID = id });

            Assert.Equal(code, read.PurchasePlanningCode);
            Assert.Equal("Plan " + code, read.PurchasePlanningDescription);
            Assert.Equal(new DateTime(2024, 6, 30), read.PurchasePlanningEndDate);
            Assert.True(read.PlanningTime == 6 && read.AverageType == 1 && read.AlertType == 2);
            Assert.Contains(all.Data, p => p.PurchasePlanningID == id && p.PurchasePlanningInitDate == new DateTime(2024, 1, 1));
            Assert.Single(page.Data);
            // Total counts every planning, even though the page returns only one.
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal("Changed", updated.PurchasePlanningDescription);
            Assert.Equal(new DateTime(2024, 2, 1), updated.PurchasePlanningInitDate);
            Assert.True(updated.PlanningTime == 11 && updated.AverageType == 2 && updated.AlertType == 3);
            // A deleted planning reads back as an empty model whose id is Guid.Empty.
            Assert.Equal(Guid.Empty, data.Get(id).PurchasePlanningID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var data = new PurchasePlanningData<Planning>(Guid.NewGuid());
            // A random id matches no planning, so both calls must throw.
            var unknown = new Planning { PurchasePlanningID = Guid.NewGuid(), PurchasePlanningCode = "none", PurchasePlanningDescription = "none",
                PurchasePlanningInitDate = DateTime.Today, PurchasePlanningEndDate = DateTime.Today };

            Assert.Throws<ApplicationException>(() => data.Update(unknown));
            Assert.Throws<ApplicationException>(() => data.Delete(unknown));
        }
    }
}
