/*
 * Takes one payment method through add, update, read, full and paged lists, and delete on a single
 * instance. It checks that the integer weight is stored and replaced along with the name.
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
    public class PaymentMethodDataTests
    {
        [Fact]
        public void AddGetUpdateListAndDelete()
        {
            var data = new PaymentMethodData<PaymentMethod<Guid>>();
            var added = data.Add(new PaymentMethod<Guid> { PaymentMethodName = "Method " + Guid.NewGuid(), PaymentMethodWeight = 3 });
            var name = "Renamed " + Guid.NewGuid();

            // The weight goes from 3 to 7, so reading 7 back shows the update wrote the weight and
            // not only the name.
            data.Update(new PaymentMethod<Guid> { PaymentMethodID = added.PaymentMethodID, PaymentMethodName = name, PaymentMethodWeight = 7 });
            var read = data.Get(added.PaymentMethodID);
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            data.Delete(added);

            Assert.Equal(name, read.PaymentMethodName);
            Assert.Equal(7, read.PaymentMethodWeight);
            Assert.Contains(all.Data, m => m.PaymentMethodID == added.PaymentMethodID && m.PaymentMethodWeight == 7);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(Guid.Empty, data.Get(added.PaymentMethodID).PaymentMethodID);
            // The row was deleted above, so updating it by its old ID must throw
            // ApplicationException.
            Assert.Throws<ApplicationException>(() => data.Update(added));
        }
    }
}
