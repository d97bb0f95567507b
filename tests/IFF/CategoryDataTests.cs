/*
 * Checks CategoryData against the database. One test adds two categories, reads one, lists all
 * rows and a one-row page, updates the second and deletes the first, taking every reading before
 * any assertion. The other test expects errors for an unknown id. AddCategory is internal so that
 * CountryCategoryVariableDataTests can build the categories its links need.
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
    public class CategoryDataTests
    {
        /// <summary>
        /// Only name and weight are set; the parent is left unset, and the reads below expect it as
        /// Guid.Empty.
        /// </summary>
        internal static Category<Guid> AddCategory(string name, int weight)
        {
            return new CategoryData<Category<Guid>>().Add(new Category<Guid> { CategoryName = name, CategoryWeight = weight });
        }

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var data = new CategoryData<Category<Guid>>();
            var firstName = "Category " + Guid.NewGuid();
            var first = AddCategory(firstName, 3);
            var second = AddCategory("Category " + Guid.NewGuid(), 5);

            var read = data.Get(first.CategoryID);
            // Null GridOptions is expected to list all rows, and the one-row page below must
            // report that same count as its Total.
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            var name = "Renamed " + Guid.NewGuid();
            // The second row is the one updated and the first the one deleted, so each check sees
            // a row the other step did not touch.
            data.Update(new Category<Guid> { CategoryID = second.CategoryID, CategoryName = name, CategoryWeight = 8 });
            var renamed = data.Get(second.CategoryID);
            data.Delete(first);

            Assert.Equal(firstName, read.CategoryName);
            Assert.Equal(3, read.CategoryWeight);
            // A category without parent reads back Guid.Empty, not null.
            Assert.Equal(Guid.Empty, read.CategoryParent);
            Assert.Contains(all.Data, c => c.CategoryID == first.CategoryID && c.CategoryParent == Guid.Empty);
            Assert.Contains(all.Data, c => c.CategoryID == second.CategoryID && c.CategoryWeight == 5);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(name, renamed.CategoryName);
            Assert.Equal(8, renamed.CategoryWeight);
            // The deleted row reads back as an entity whose id is Guid.Empty.
            Assert.Equal(Guid.Empty, data.Get(first.CategoryID).CategoryID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new Category<Guid> { CategoryID = Guid.NewGuid(), CategoryName = "none" };

            // Each call gets a fresh repository, so the Delete check does not share an instance
            // with the failed Update.
            Assert.Throws<ApplicationException>(() => new CategoryData<Category<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new CategoryData<Category<Guid>>().Delete(unknown));
        }
    }
}
