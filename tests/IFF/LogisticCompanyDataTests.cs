using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.IFF
{
    /// <summary>
    /// This class is in the "Database" collection, so the row counts are not changed by tests
    /// running in parallel.
    /// </summary>
    [Collection("Database")]
    public class LogisticCompanyDataTests
    {
        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var data = new LogisticCompanyData<LogisticCompany<Guid>>();
            var secondName = "LogisticCompany " + Guid.NewGuid();
            var first = data.Add(new LogisticCompany<Guid> { LogisticCompanyName = "LogisticCompany " + Guid.NewGuid(), LogisticCompanyTrackingURI = "https://track.example/" });
            // The second company is added without a phone or an email. The list must return both
            // as empty strings, not null.
            var second = data.Add(new LogisticCompany<Guid> { LogisticCompanyName = secondName, LogisticCompanyTrackingURI = "https://track.example/" });
            var name = "Renamed " + Guid.NewGuid();

            // Update sets every field, so each one must come back unchanged through Get.
            data.Update(new LogisticCompany<Guid> { LogisticCompanyID = first.LogisticCompanyID, LogisticCompanyName = name, LogisticCompanyPhone = "555-0100", LogisticCompanyEmail = "ops@example.com", LogisticCompanyTrackingURI = "https://t.example/" });
            var read = data.Get(first.LogisticCompanyID);
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            data.Delete(first);

            Assert.Equal(first.LogisticCompanyID, read.LogisticCompanyID);
            Assert.Equal(name, read.LogisticCompanyName);
            Assert.Equal("555-0100", read.LogisticCompanyPhone);
            Assert.Equal("ops@example.com", read.LogisticCompanyEmail);
            Assert.Equal("https://t.example/", read.LogisticCompanyTrackingURI);
            Assert.Contains(all.Data, x => x.LogisticCompanyID == first.LogisticCompanyID && x.LogisticCompanyName == name);
            Assert.Contains(all.Data, x => x.LogisticCompanyID == second.LogisticCompanyID && x.LogisticCompanyName == secondName && x.LogisticCompanyPhone == "" && x.LogisticCompanyEmail == "");
            Assert.Single(page.Data);
            // The paged Total must match the full count even though only one row is returned.
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(Guid.Empty, data.Get(first.LogisticCompanyID).LogisticCompanyID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // The unknown entity has a tracking URI like the added ones, so only its ID differs
            // from a valid entity.
            var unknown = new LogisticCompany<Guid> { LogisticCompanyID = Guid.NewGuid(), LogisticCompanyName = "none", LogisticCompanyTrackingURI = "https://track.example/" };

            Assert.Throws<ApplicationException>(() => new LogisticCompanyData<LogisticCompany<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new LogisticCompanyData<LogisticCompany<Guid>>().Delete(unknown));
        }
    }
}
