/*
 * Checks the TypeSaleTaxCalculate data class, whose rows point to a sales tax type, against the
 * database. A tax is stored through TypeSaleTaxDataTests.AddTax, and two calculation rules
 * referring to it are added. The test checks that Get and GetList return the tax filled in with
 * its name and percent. It also updates one rule, deletes the other and expects
 * ApplicationException for an unknown ID, with all calls running before the assertions.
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
    public class TypeSaleTaxCalculateDataTests
    {
        /// <summary>
        /// Each call returns a new data object, separate from the data variable used for the
        /// writes.
        /// </summary>
        static TypeSaleTaxCalculateData<TypeSaleTaxCalculate<Guid>, TypeSaleTax<Guid>> NewData()
        {
            return new TypeSaleTaxCalculateData<TypeSaleTaxCalculate<Guid>, TypeSaleTax<Guid>>();
        }

        [Fact]
        public void AddGetListUpdateAndDeleteLoadTheTaxType()
        {
            var taxName = "Tax " + Guid.NewGuid();
            var tax = TypeSaleTaxDataTests.AddTax(taxName, 16m);
            var data = NewData();
            var first = data.Add(new TypeSaleTaxCalculate<Guid> { TypeSaleTax = tax, TypeSaleTaxCalculateOrigin = "Origin " + Guid.NewGuid(), TypeSaleTaxCalculateMarginalBase = 150.25m, TypeSaleTaxCalculateRound = true, TypeSaleTaxCalculateState = true });
            // This rule sets no marginal base and no round flag, leaving them at their defaults.
            var second = data.Add(new TypeSaleTaxCalculate<Guid> { TypeSaleTax = tax, TypeSaleTaxCalculateOrigin = "Origin " + Guid.NewGuid(), TypeSaleTaxCalculateState = true });

            var read = data.Get(first.TypeSaleTaxCalculateID);
            // A second instance reads the list, so each row's nested tax lookup runs more than once.
            var all = NewData().GetList(null);
            var page = NewData().GetList(new GridOptions { Page = 1, PageSize = 1 });
            // The update omits State and Round. State was true when second was added, yet the
            // later read shows it false, so Update writes every field rather than only the ones
            // set.
            data.Update(new TypeSaleTaxCalculate<Guid> { TypeSaleTaxCalculateID = second.TypeSaleTaxCalculateID, TypeSaleTax = tax, TypeSaleTaxCalculateOrigin = "Changed", TypeSaleTaxCalculateMarginalBase = 10m });
            var changed = NewData().Get(second.TypeSaleTaxCalculateID);
            data.Delete(first);

            Assert.Equal(tax.TypeSaleTaxID, read.TypeSaleTax.TypeSaleTaxID);
            Assert.Equal(taxName, read.TypeSaleTax.TypeSaleTaxName);
            Assert.Equal(16m, read.TypeSaleTax.TypeSaleTaxPercent);
            Assert.Equal(150.25m, read.TypeSaleTaxCalculateMarginalBase);
            Assert.True(read.TypeSaleTaxCalculateRound);
            Assert.True(read.TypeSaleTaxCalculateState);
            Assert.Contains(all.Data, c => c.TypeSaleTaxCalculateID == first.TypeSaleTaxCalculateID && c.TypeSaleTax.TypeSaleTaxName == taxName);
            // A rule without marginal base reads back null.
            Assert.Contains(all.Data, c => c.TypeSaleTaxCalculateID == second.TypeSaleTaxCalculateID && c.TypeSaleTaxCalculateMarginalBase == null && c.TypeSaleTax.TypeSaleTaxName == taxName);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal("Changed", changed.TypeSaleTaxCalculateOrigin);
            Assert.Equal(10m, changed.TypeSaleTaxCalculateMarginalBase);
            Assert.False(changed.TypeSaleTaxCalculateState);
            // A fresh data object reads the deleted ID and gets an object with Guid.Empty as its
            // ID.
            Assert.Equal(Guid.Empty, NewData().Get(first.TypeSaleTaxCalculateID).TypeSaleTaxCalculateID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // The nested tax is an empty object and the calculation ID is random, so no stored row
            // matches.
            var unknown = new TypeSaleTaxCalculate<Guid> { TypeSaleTaxCalculateID = Guid.NewGuid(), TypeSaleTax = new TypeSaleTax<Guid>(), TypeSaleTaxCalculateOrigin = "none" };

            Assert.Throws<ApplicationException>(() => NewData().Update(unknown));
            Assert.Throws<ApplicationException>(() => NewData().Delete(unknown));
        }
    }
}
