/*
 * Tests the payment condition data class on a single instance. It adds two conditions, captures a
 * read of the first and both list forms, then renames the second and reads it again. It deletes
 * the first and only then checks each captured value. A second test expects ApplicationException
 * from Update and Delete of an ID that no row has.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.IFF
{
    [Collection("Database")]
    public class PaymentConditionDataTests
    {
        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var data = new PaymentConditionData<PaymentCondition<Guid>>();
            var firstName = "PaymentCondition " + Guid.NewGuid();
            var first = data.Add(new PaymentCondition<Guid> { PaymentConditionName = firstName });
            var second = data.Add(new PaymentCondition<Guid> { PaymentConditionName = "PaymentCondition " + Guid.NewGuid() });

            var read = data.Get(first.PaymentConditionID);
            var all = data.GetList(null);
            // This asks for page 1 with one row per page. Its data holds a single condition, and
            // its Total must match the full list's count; for example, 12 rows give one row and a
            // Total of 12.
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            var name = "Renamed " + Guid.NewGuid();
            data.Update(new PaymentCondition<Guid> { PaymentConditionID = second.PaymentConditionID, PaymentConditionName = name });
            var renamed = data.Get(second.PaymentConditionID);
            data.Delete(first);

            Assert.Equal(first.PaymentConditionID, read.PaymentConditionID);
            Assert.Equal(firstName, read.PaymentConditionName);
            Assert.Contains(all.Data, x => x.PaymentConditionID == first.PaymentConditionID);
            Assert.Contains(all.Data, x => x.PaymentConditionID == second.PaymentConditionID);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            // The renamed row was read right after the update, so this checks that the new name
            // was stored.
            Assert.Equal(name, renamed.PaymentConditionName);
            Assert.Equal(Guid.Empty, data.Get(first.PaymentConditionID).PaymentConditionID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new PaymentCondition<Guid> { PaymentConditionID = Guid.NewGuid(), PaymentConditionName = "none" };

            Assert.Throws<ApplicationException>(() => new PaymentConditionData<PaymentCondition<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new PaymentConditionData<PaymentCondition<Guid>>().Delete(unknown));
        }
    }
}
