/*
 * Tests CountryCategoryVariableData, which links a country, a category and a variable in one row.
 * Helpers add each part: countries through CountryData, categories through
 * CategoryDataTests.AddCategory, and variables, each with a new variable type, through
 * VariableDataTests. One test covers add, get, list, paging, update and delete. Another checks the
 * list by country and the variables by category, including the variable's JSON values joined with
 * commas. The last test expects errors for an unknown id.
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
    public class CountryCategoryVariableDataTests
    {
        static Country<Guid> AddCountry()
        {
            return new CountryData<Country<Guid>>().Add(new Country<Guid> { CountryName = "Country " + Guid.NewGuid() });
        }

        /// <summary>
        /// Each variable gets its own new type; values is the JSON text handed to NewVariable, and
        /// the reads check its delimited form.
        /// </summary>
        static Variable<Guid> AddVariable(string values)
        {
            var type = VariableDataTests.AddVariableType("Type " + Guid.NewGuid());
            return new VariableData<Variable<Guid>>().Add(VariableDataTests.NewVariable(type, values));
        }

        /// <summary>
        /// Builds an unsaved link; id defaults to Guid.Empty for Add and is set to an existing id
        /// for Update.
        /// </summary>
        static CountryCategoryVariable<Guid> Link(Country<Guid> country, Category<Guid> category, Variable<Guid> variable, Guid id = default(Guid))
        {
            return new CountryCategoryVariable<Guid> { CountryCategoryVariableID = id, Country = country, Category = category, Variable = variable };
        }

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var country = AddCountry();
            var categoryName = "Category " + Guid.NewGuid();
            var category = CategoryDataTests.AddCategory(categoryName, 1);
            // A JSON array of strings, which the listing must render as Low,High.
            var variable = AddVariable("[\"Low\",\"High\"]");
            var data = new CountryCategoryVariableData<CountryCategoryVariable<Guid>>();
            var first = data.Add(Link(country, category, variable));
            // The second link shares the country and category but has its own variable, with an
            // empty value array.
            var second = data.Add(Link(country, category, AddVariable("[]")));

            var read = data.Get(first.CountryCategoryVariableID);
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            var otherCountry = AddCountry();
            // Update moves the second link to a new country and to the first link's variable,
            // keeping the category.
            data.Update(Link(otherCountry, category, variable, second.CountryCategoryVariableID));
            var changed = data.Get(second.CountryCategoryVariableID);
            data.Delete(first);

            Assert.Equal(country.CountryID, read.Country.CountryID);
            Assert.Equal(category.CategoryID, read.Category.CategoryID);
            Assert.Equal(variable.VariableID, read.Variable.VariableID);
            var listed = all.Data.Single(l => l.CountryCategoryVariableID == first.CountryCategoryVariableID);
            Assert.Equal(categoryName, listed.Category.CategoryName);
            // GetList loads the category's name and joins the variable's JSON values with commas.
            Assert.Equal("Low,High", listed.Variable.VariableValuesDelimited);
            Assert.Contains(all.Data, l => l.CountryCategoryVariableID == second.CountryCategoryVariableID);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(otherCountry.CountryID, changed.Country.CountryID);
            Assert.Equal(variable.VariableID, changed.Variable.VariableID);
            // Deleting the first link leaves the second in place; Get of the deleted id returns an
            // entity whose id is Guid.Empty.
            Assert.Equal(Guid.Empty, data.Get(first.CountryCategoryVariableID).CountryCategoryVariableID);
        }

        [Fact]
        public void ListsByCountryAndByCategoryHoldTheirLinksOnly()
        {
            var country = AddCountry();
            var category = CategoryDataTests.AddCategory("Category " + Guid.NewGuid(), 1);
            var otherCategory = CategoryDataTests.AddCategory("Category " + Guid.NewGuid(), 1);
            // An array of objects with Value members, which must also render as a comma list, here
            // Red,Blue.
            var variable = AddVariable("[{\"Value\":\"Red\"},{\"Value\":\"Blue\"}]");
            var data = new CountryCategoryVariableData<CountryCategoryVariable<Guid>>();
            var link = data.Add(Link(country, category, variable));
            // The other link has another country and another category but the same variable, so
            // neither list may pick it up through the variable.
            var other = data.Add(Link(AddCountry(), otherCategory, variable));

            // Null grid options give the unpaged list, whose Total is expected to stay 0.
            var byCountry = data.GetListByCountry(country.CountryID, null);
            // GetVariablesByCategory returns a plain sequence rather than a paged result.
            var byCategory = data.GetVariablesByCategory(category.CategoryID);

            var fromCountry = Assert.Single(byCountry.Data);
            Assert.Equal(link.CountryCategoryVariableID, fromCountry.CountryCategoryVariableID);
            Assert.Equal(variable.VariableID, fromCountry.Variable.VariableID);
            Assert.Equal(0, byCountry.Total);
            var fromCategory = Assert.Single(byCategory);
            Assert.Equal(link.CountryCategoryVariableID, fromCategory.CountryCategoryVariableID);
            Assert.Equal("Red,Blue", fromCategory.Variable.VariableValuesDelimited);
            // The variable built by NewVariable is expected to come back with VariableIsRequired
            // set.
            Assert.True(fromCategory.Variable.VariableIsRequired);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // The country, category and variable are empty objects; only the link id, a new Guid,
            // is set.
            var unknown = Link(new Country<Guid>(), new Category<Guid>(), new Variable<Guid>(), Guid.NewGuid());

            Assert.Throws<ApplicationException>(() => new CountryCategoryVariableData<CountryCategoryVariable<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new CountryCategoryVariableData<CountryCategoryVariable<Guid>>().Delete(unknown));
        }
    }
}
