/*
 * Runs one currency row through its whole life on a single data instance: add, update of both code
 * and name, read, full and paged lists, delete, and then a second delete that must throw.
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
    public class CurrencyDataTests
    {
        [Fact]
        public void AddGetUpdateListAndDelete()
        {
            var data = new CurrencyData<Currency<Guid>>();
            var added = data.Add(new Currency<Guid> { CurrencyCode = "C1", CurrencyName = "Currency " + Guid.NewGuid() });
            var name = "Renamed " + Guid.NewGuid();

            data.Update(new Currency<Guid> { CurrencyID = added.CurrencyID, CurrencyCode = "C2", CurrencyName = name });
            var read = data.Get(added.CurrencyID);
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            data.Delete(added);

            Assert.Equal("C2", read.CurrencyCode);
            Assert.Equal(name, read.CurrencyName);
            Assert.Contains(all.Data, c => c.CurrencyID == added.CurrencyID && c.CurrencyCode == "C2");
            Assert.Single(page.Data);
            // The add happens before both lists and the delete after them, so both lists see the
            // same row count.
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(Guid.Empty, data.Get(added.CurrencyID).CurrencyID);
            // The row is gone by now, so deleting it again finds no matching ID and throws.
            Assert.Throws<ApplicationException>(() => data.Delete(added));
        }
    }
}
