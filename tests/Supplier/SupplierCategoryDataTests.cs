/*
 * Runs SupplierCategoryData through add, read, the list forms, update and delete for one supplier
 * linked to one category, then moves the link to a second category. Data is internal, and
 * CompanySupplierDataTests also uses it to give its suppliers categories. Reads are checked by
 * supplier and category names, which shows that those rows are loaded, not just their IDs.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.Tests.IFF;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Supplier
{
    [Collection("Database")]
    public class SupplierCategoryDataTests
    {
        internal static SupplierCategoryData<SupplierCategory<Guid>, Category<Guid>, Supplier<Guid>, City<Guid>, GeographicalState<Guid>, Country<Guid>> Data()
            => new SupplierCategoryData<SupplierCategory<Guid>, Category<Guid>, Supplier<Guid>, City<Guid>, GeographicalState<Guid>, Country<Guid>>();

        [Fact]
        public void AddGetListsUpdateAndDelete()
        {
            var supplier = SupplierDataTests.AddSupplier();
            var categoryName = "Category " + Guid.NewGuid();
            var category = CategoryDataTests.AddCategory(categoryName, 1);
            var other = CategoryDataTests.AddCategory("Other " + Guid.NewGuid(), 2);
            var link = new SupplierCategory<Guid> { Supplier = supplier, Category = category };
            var data = Data();
            link.SupplierCategoryID = data.Add(link).SupplierCategoryID;

            var read = data.Get(link.SupplierCategoryID);
            var all = data.GetList();
            var page = data.GetList(new GridOptions { PageSize = 1 });
            // GetListByIdOptionTwo takes the supplier ID here and returns its one link.
            var bySupplier = data.GetListByIdOptionTwo(supplier.SupplierID);
            // GetListPaginadoById with grid options gives that same single link and a Total of 1.
            var named = data.GetListPaginadoById(supplier.SupplierID, new GridOptions());
            // Pointing the link at the other category and calling Update moves it, which the next
            // Get shows by the other category's ID.
            link.Category = other;
            data.Update(link);
            var updated = data.Get(link.SupplierCategoryID);
            data.Delete(link);

            // Get and the lists load the supplier and the category through their repositories.
            Assert.Equal(supplier.SupplierName, read.Supplier.SupplierName);
            Assert.Equal(categoryName, read.Category.CategoryName);
            Assert.Contains(all.Data, c => c.SupplierCategoryID == link.SupplierCategoryID && c.Category.CategoryName == categoryName);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(categoryName, Assert.Single(bySupplier.Data).Category.CategoryName);
            Assert.Equal(categoryName, Assert.Single(named.Data).Category.CategoryName);
            Assert.Equal(1, named.Total);
            Assert.Equal(other.CategoryID, updated.Category.CategoryID);
            // After Delete, Get gives an object whose ID is Guid.Empty rather than null.
            Assert.Equal(Guid.Empty, data.Get(link.SupplierCategoryID).SupplierCategoryID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // Only the new ID matters here: no row has it, so Update and Delete both throw
            // ApplicationException.
            var unknown = new SupplierCategory<Guid> { SupplierCategoryID = Guid.NewGuid(), Supplier = new Supplier<Guid>(), Category = new Category<Guid>() };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
