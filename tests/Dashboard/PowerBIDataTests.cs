/*
 * Inserts one bidding with a new status through the DashboardDataTests helpers, then reads the
 * bidding view through PowerBIData. The rows come back as objects that the test treats as
 * dictionaries keyed by column name. It checks that its own bidding's name, its status name and
 * the fixed start date written by Bidding appear.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Dashboard
{
    [Collection("Database")]
    public class PowerBIDataTests
    {
        [Fact]
        public void GetViewOfPowerBIReadsTheBiddingView()
        {
            var status = "Status " + Guid.NewGuid();
            var name = "Bidding " + Guid.NewGuid();
            var id = DashboardDataTests.Bidding(name, DashboardDataTests.Status(status));

            var rows = (IEnumerable<object>)new PowerBIData<Category<Guid>>().GetViewOfPowerBI(PowerBIViews.View_Bidding);

            var row = rows.Cast<IDictionary<string, object>>().Single(r => (Guid)r["BiddingID"] == id);
            Assert.Equal(name, row["BiddingName"]);
            Assert.Equal(status, row["BiddingStatusName"]);
            Assert.Equal(new DateTime(2024, 5, 6), row["BiddingStartDate"]);
        }
    }
}
