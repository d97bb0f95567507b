/*
 * Exercises CompanySupplierData against the shared database; it works within the company ID given
 * to its constructor. The tests link suppliers, read a link back with its supplier details, switch
 * a link's state, list active suppliers by category or bidding, and page links by state. Each test
 * makes fresh companies, suppliers and categories with new GUIDs, so rows other tests leave behind
 * do not change what these lists return. Helpers from the company, IFF and supplier test classes
 * make the rows that the links point to.
 */
using Galsavel.Sinapsis.Core.Domain.Company;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SqlServer;
using Galsavel.Sinapsis.Data.Tests.Company;
using Galsavel.Sinapsis.Data.Tests.IFF;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Supplier
{
    [Collection("Database")]
    public class CompanySupplierDataTests
    {
        /// <summary>
        /// Links the supplier to the company; Add hands back no ID, so the caller gives it one.
        /// </summary>
        static Guid Link(Guid companyId, Supplier<Guid> supplier)
        {
            var id = Guid.NewGuid();
            // CompanySupplierState is not set here, yet AddGetAndUpdate reads it back as true, so
            // a new link starts active.
            new CompanySupplierData<CompanySupplier<Guid>>(companyId).Add(new CompanySupplier<Guid> { CompanySupplierID = id, Supplier = supplier });
            return id;
        }

        [Fact]
        public void AddGetAndUpdate()
        {
            var companyId = CompanyAddressDataTests.AddCompany(out _);
            var supplier = SupplierDataTests.NewSupplier();
            // Set so that the read shows this flag carried through the supplier, while
            // SupplierDeadlinesFlexibility stays false.
            supplier.SupplierChangeQuantityFlexibility = true;
            supplier.SupplierID = SupplierDataTests.Data().Add(supplier).SupplierID;
            var id = Link(companyId, supplier);
            var data = new CompanySupplierData<CompanySupplier<Guid>>(companyId);

            var read = data.Get(id);
            // Only the ID and the state are given, and only the state is checked afterwards.
            data.Update(new CompanySupplier<Guid> { CompanySupplierID = id, CompanySupplierState = false });
            var updated = data.Get(id);

            Assert.Equal(id, read.CompanySupplierID);
            Assert.True(read.CompanySupplierState);
            Assert.Equal(supplier.SupplierTIN, read.Supplier.SupplierTIN);
            Assert.Equal(supplier.Acknowledgment.AcknowledgmentID, read.Supplier.Acknowledgment.AcknowledgmentID);
            Assert.Equal(supplier.SalesExperience.SalesExperienceID, read.Supplier.SalesExperience.SalesExperienceID);
            Assert.False(read.Supplier.SupplierDeadlinesFlexibility);
            Assert.True(read.Supplier.SupplierChangeQuantityFlexibility);
            // NewSupplier dates the founding ten years and one month back, which the read reports
            // as 10 whole years, padded with leading spaces.
            Assert.Equal("                 10 Año(s)", read.Supplier.SupplierTrayectory);
            Assert.False(updated.CompanySupplierState);
            // Three years back plus one month is two years and eleven months ago, so GetTrayectory
            // counts 2 whole years.
            Assert.Equal("                 2 Año(s)", data.GetTrayectory(DateTime.Today.AddYears(-3).AddMonths(1)));
        }

        [Fact]
        public void GetSupplierActiveByCategoryListsTheActiveSuppliersOfACategory()
        {
            // A fresh company ID that no other test uses keeps the lists below down to the links
            // made here.
            var companyId = Guid.NewGuid();
            var category = CategoryDataTests.AddCategory("Category " + Guid.NewGuid(), 1);
            var withCategory = SupplierDataTests.AddSupplier();
            var inBidding = SupplierDataTests.AddSupplier();
            var inactive = SupplierDataTests.AddSupplier();
            // A linked supplier with no category, which neither list may return.
            Link(companyId, SupplierDataTests.AddSupplier());
            // inBidding gets the shared category; the other two each get a category of their own.
            foreach (var s in new[] { withCategory, inBidding, inactive })
                SupplierCategoryDataTests.Data().Add(new SupplierCategory<Guid> { Supplier = s, Category = s == inBidding ? category : CategoryDataTests.AddCategory("Other " + Guid.NewGuid(), 1) });
            Link(companyId, withCategory);
            Link(companyId, inBidding);
            // Update with the state left at its default false makes this link inactive, so it
            // drops out of the active list even though it has a category.
            new CompanySupplierData<CompanySupplier<Guid>>(companyId).Update(new CompanySupplier<Guid> { CompanySupplierID = Link(companyId, inactive) });
            var biddingId = Guid.NewGuid();
            // No repository writes bidding categories, so the row tying the bidding ID to the
            // shared category is inserted directly.
            Sql.Exec("INSERT INTO BIDDING.BiddingCategory (BiddingCategoryID, BiddingID, CategoryID) VALUES (@p0, @p1, @p2)", Guid.NewGuid(), biddingId, category.CategoryID);

            // Without a bidding ID, the list holds every active linked supplier that has a
            // category: withCategory and inBidding, but not the uncategorised or the inactive one.
            var active = new CompanySupplierData<CompanySupplier<Guid>>(companyId).GetSupplierActiveByCategory(Guid.NewGuid(), gridOptions: new GridOptions());
            // With the bidding ID, only suppliers in that bidding's categories remain, here
            // inBidding alone.
            var ofBidding = new CompanySupplierData<CompanySupplier<Guid>>(companyId).GetSupplierActiveByCategory(Guid.NewGuid(), biddingId);

            Assert.Equal(new[] { withCategory.SupplierID, inBidding.SupplierID }.OrderBy(g => g), active.Data.Select(c => c.Supplier.SupplierID).OrderBy(g => g));
            Assert.Equal(inBidding.SupplierName, Assert.Single(ofBidding.Data).Supplier.SupplierName);
        }

        [Fact]
        public void GetCompanySupplierByStateSortsByTinWhenTheGridFiltersIt()
        {
            var companyId = Guid.NewGuid();
            var a = SupplierDataTests.NewSupplier("A " + Guid.NewGuid());
            var b = SupplierDataTests.NewSupplier("B " + Guid.NewGuid());
            // The 2 and 1 prefixes make sorting by name and sorting by TIN disagree: by name a
            // comes first, by TIN b does.
            a.SupplierTIN = "2" + a.SupplierTIN;
            b.SupplierTIN = "1" + b.SupplierTIN;
            foreach (var s in new[] { a, b })
            {
                s.SupplierID = SupplierDataTests.Data().Add(s).SupplierID;
                Link(companyId, s);
            }
            // One row per page, with a SupplierTIN filter whose value "1" matches b's TIN.
            var byTin = new GridOptions { PageSize = 1, GridColumns = new List<string> { "SupplierTIN" }, Filters = new List<Filter> { new Filter { FilterDetail = new FilterDetail { Field = "SupplierTIN", Value = "1" } } } };
            var data = new CompanySupplierData<CompanySupplier<Guid>>(companyId);

            var all = data.GetCompanySupplierByState(true);
            // Without a filter, the single-row page holds a, first by name, while Total still
            // counts both links.
            var firstByName = data.GetCompanySupplierByState(true, new GridOptions { PageSize = 1 });
            // With the TIN filter, the single row is b.
            var firstByTin = data.GetCompanySupplierByState(true, byTin);
            // No link of this company is inactive, so the false list is empty.
            var inactive = data.GetCompanySupplierByState(false);

            Assert.Equal(new[] { a.SupplierID, b.SupplierID }, all.Data.Select(c => c.Supplier.SupplierID));
            Assert.True(all.Data.All(c => c.CompanySupplierState && c.Supplier.IsActive));
            Assert.Equal(a.SupplierID, Assert.Single(firstByName.Data).Supplier.SupplierID);
            Assert.Equal(2, firstByName.Total);
            Assert.Equal(b.SupplierTIN, Assert.Single(firstByTin.Data).Supplier.SupplierTIN);
            Assert.Empty(inactive.Data);
        }

        [Fact]
        public void UpdateOfAnUnknownIdThrows()
        {
            // A link ID that matches no row makes Update throw ApplicationException rather than
            // change nothing.
            Assert.Throws<ApplicationException>(() => new CompanySupplierData<CompanySupplier<Guid>>(Guid.NewGuid()).Update(new CompanySupplier<Guid> { CompanySupplierID = Guid.NewGuid() }));
        }
    }
}
