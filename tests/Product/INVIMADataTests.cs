/*
 * Tests the INVIMA repository. AddINVIMA adds a row with a unique Value and keeps the id that Add
 * returns; the link tests in this folder also use it. One test reads, lists, updates and deletes
 * that row. The other test checks that update and delete of an unknown id throw
 * ApplicationException.
 */
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Product
{
    [Collection("Database")]
    public class INVIMADataTests
    {
        internal static INVIMA<Guid> AddINVIMA()
        {
            // The Guid in Value keeps it unique, so the list assert below matches only this row.
            var invima = new INVIMA<Guid> { Value = "INVIMA " + Guid.NewGuid() };
            // Only the id is taken from Add's result; the caller keeps its own object with the
            // Value it set.
            invima.INVIMAID = new INVIMAData<INVIMA<Guid>>().Add(invima).INVIMAID;
            return invima;
        }

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var invima = AddINVIMA();
            var data = new INVIMAData<INVIMA<Guid>>();

            var read = data.Get(invima.INVIMAID);
            var all = data.GetList(null);
            // Only PageSize is set here and Page is left at its default, yet exactly one row is
            // expected back.
            var page = data.GetList(new GridOptions { PageSize = 1 });
            invima.Value = "Renewed " + Guid.NewGuid();
            // The same object is sent with its new Value, so Update targets the stored id.
            data.Update(invima);
            var updated = data.Get(invima.INVIMAID);
            data.Delete(invima);

            Assert.Equal(invima.INVIMAID, read.INVIMAID);
            Assert.StartsWith("INVIMA ", read.Value);
            Assert.Contains(all.Data, i => i.INVIMAID == invima.INVIMAID && i.Value == read.Value);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(invima.Value, updated.Value);
            // After the delete, Get gives an object whose id is the empty Guid.
            Assert.Equal(Guid.Empty, data.Get(invima.INVIMAID).INVIMAID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new INVIMA<Guid> { INVIMAID = Guid.NewGuid(), Value = "none" };

            Assert.Throws<ApplicationException>(() => new INVIMAData<INVIMA<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new INVIMAData<INVIMA<Guid>>().Delete(unknown));
        }
    }
}
