/*
 * Exercises the sale-tax repository against the shared database. One test adds two rows of its own
 * and then runs, in order, a read, both list forms, an update and a delete. The other test checks
 * that update and delete of an id never stored throw ApplicationException. AddTax is also used by
 * ProductDataTests to create a tax row whose state is true.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.IFF
{
    /// <summary>
    /// Classes in the Database collection are not run in parallel with each other by xUnit, so
    /// writes to the one database do not interleave.
    /// </summary>
    [Collection("Database")]
    public class TypeSaleTaxDataTests
    {
        /// <summary>
        /// The caller takes the new TypeSaleTaxID from the returned object. TypeSaleTaxDefault is
        /// left unset, and the read below asserts it as false.
        /// </summary>
        internal static TypeSaleTax<Guid> AddTax(string name, decimal percent)
        {
            return new TypeSaleTaxData<TypeSaleTax<Guid>>().Add(new TypeSaleTax<Guid> { TypeSaleTaxName = name, TypeSaleTaxPercent = percent, TypeSaleTaxState = true });
        }

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var data = new TypeSaleTaxData<TypeSaleTax<Guid>>();
            // Each name carries a fresh Guid, so a lookup in the shared list cannot match rows
            // left by other tests or earlier runs.
            var firstName = "Tax " + Guid.NewGuid();
            var first = AddTax(firstName, 12.5m);
            var second = AddTax("Tax " + Guid.NewGuid(), 7m);

            var read = data.Get(first.TypeSaleTaxID);
            var all = data.GetList(null);
            // Page 1 of size 1 must hold exactly one row, while its Total must equal the count of
            // the unpaged list.
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            var name = "Renamed " + Guid.NewGuid();
            // The update sends a new object that holds the second row's id, so every column is
            // overwritten, including the state flipped to false.
            data.Update(new TypeSaleTax<Guid> { TypeSaleTaxID = second.TypeSaleTaxID, TypeSaleTaxName = name, TypeSaleTaxPercent = 19.75m, TypeSaleTaxState = false });
            var renamed = data.Get(second.TypeSaleTaxID);
            // The delete comes after every read, so all and page were taken while both rows still
            // existed.
            data.Delete(first);

            Assert.Equal(firstName, read.TypeSaleTaxName);
            Assert.Equal(12.5m, read.TypeSaleTaxPercent);
            Assert.True(read.TypeSaleTaxState);
            Assert.False(read.TypeSaleTaxDefault);
            Assert.Contains(all.Data, t => t.TypeSaleTaxID == first.TypeSaleTaxID && t.TypeSaleTaxPercent == 12.5m);
            Assert.Contains(all.Data, t => t.TypeSaleTaxID == second.TypeSaleTaxID && t.TypeSaleTaxState);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(name, renamed.TypeSaleTaxName);
            Assert.Equal(19.75m, renamed.TypeSaleTaxPercent);
            Assert.False(renamed.TypeSaleTaxState);
            // Get of a deleted id gives an object whose id is the empty Guid rather than null.
            Assert.Equal(Guid.Empty, data.Get(first.TypeSaleTaxID).TypeSaleTaxID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new TypeSaleTax<Guid> { TypeSaleTaxID = Guid.NewGuid(), TypeSaleTaxName = "none" };

            // An id with no row makes both Update and Delete throw ApplicationException.
            Assert.Throws<ApplicationException>(() => new TypeSaleTaxData<TypeSaleTax<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new TypeSaleTaxData<TypeSaleTax<Guid>>().Delete(unknown));
        }
    }
}
