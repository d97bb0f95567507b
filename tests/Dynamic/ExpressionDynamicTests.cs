/*
 * Integration tests that seed rows through other test classes' helpers, then run
 * ExpressionDynamic.ExecuteQuery against live contexts and check the Total count and the page of
 * Data it returns. Each test builds a QueryDefinition of filters (QueryData) and sorts (SortData),
 * sometimes with Page and PageSize, and passes one table or grid view as the IQueryable. Random
 * Guid tags keep each test's rows apart from rows already in the shared database, so filters that
 * match by containment pick up only the seeded rows.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.SqlServer.Dynamic;
using Galsavel.Sinapsis.Data.SqlServer.Dynamic.Models;
using Galsavel.Sinapsis.Data.Tests.Bidding;
using Galsavel.Sinapsis.Data.Tests.IFF;
using Galsavel.Sinapsis.Data.Tests.Product;
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Dynamic
{
    /// <summary>
    /// The xUnit collection groups these tests with the other Database tests, so they don't run in
    /// parallel with them against the same database.
    /// </summary>
    [Collection("Database")]
    public class ExpressionDynamicTests
    {
        /// <summary>
        /// Each call returns a new, unopened connection built from the SinapsisCnx connection
        /// string, which is handed to the context in the using block.
        /// </summary>
        internal static SqlConnection Connection() => new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString);

        /// <summary>
        /// The filter that opens a definition keeps the default NotExist option. Later filters pass
        /// And or Or to join the ones before them, and sorts pass Asc or Desc with a null value.
        /// </summary>
        internal static QueryValues Value(string field, string value, QueryOptions option = QueryOptions.NotExist)
            => new QueryValues { Field = field, Value = value, Option = option };

        /// <summary>Reads the one row whose field contains the value, as a caller filters a grid.</summary>
        internal static T Read<T>(IQueryable<T> table, string field, string value)
            => new ExpressionDynamic().ExecuteQuery(new QueryDefinition { QueryData = { Value(field, value) } }, table).Data.Single();

        [Fact]
        public void StringFiltersJoinedWithAndOrSortAndPageOverTheCities()
        {
            var state = GeographicalStateDataTests.AddState(GeographicalStateDataTests.AddCountry(out _), "State " + Guid.NewGuid());
            // Hex digits only, so the letters added below match nothing in the tag.
            var tag = Guid.NewGuid().ToString("N");
            // Rows go in as J, G, M, H, K, so any alphabetical order seen below comes from the
            // sort, not from insertion order.
            foreach (var letter in new[] { "J", "G", "M", "H", "K" })
                new CityData<City<Guid>, GeographicalState<Guid>, Country<Guid>>().Add(new City<Guid> { CityName = tag + letter, GeographicalState = state });
            var query = new ExpressionDynamic();

            using (var context = new IFFCompanyContext(Connection()))
            {
                // No Page is set, so the first page is read: the sorted names G, H, J, K, M give G
                // and H.
                var ascending = query.ExecuteQuery(new QueryDefinition { QueryData = { Value("CityName", tag) }, SortData = { Value("CityName", null, QueryOptions.Asc) }, PageSize = 2 }, context.City);
                // Descending gives M, K, J, H, G. Page 2 with size 2 starts at row (2 - 1) * 2 =
                // 2, giving J and H.
                var descending = query.ExecuteQuery(new QueryDefinition { QueryData = { Value("CityName", tag) }, SortData = { Value("CityName", null, QueryOptions.Desc) }, Page = 2, PageSize = 2 }, context.City);
                var or = query.ExecuteQuery(new QueryDefinition { QueryData = { Value("CityName", tag + "G"), Value("CityName", tag + "M", QueryOptions.Or) }, SortData = { Value("CityName", null, QueryOptions.Asc) } }, context.City);
                // The tag matches all five names, and ANDing "K" leaves only one, because the hex
                // tag holds no K.
                var and = query.ExecuteQuery(new QueryDefinition { QueryData = { Value("CityName", tag), Value("CityName", "K", QueryOptions.And) } }, context.City);
                // The check that Data holds 5 rows relies on the table having at least five, which
                // the seeding above ensures.
                var none = query.ExecuteQuery<CityTable>(null, context.City);

                // Total counts every match; the page holds PageSize rows from (Page - 1) * PageSize.
                Assert.Equal(5, ascending.Total);
                Assert.Equal(new[] { tag + "G", tag + "H" }, ascending.Data.Select(c => c.CityName));
                Assert.Equal(5, descending.Total);
                Assert.Equal(new[] { tag + "J", tag + "H" }, descending.Data.Select(c => c.CityName));
                Assert.Equal(new[] { tag + "G", tag + "M" }, or.Data.Select(c => c.CityName));
                Assert.Equal(tag + "K", and.Data.Single().CityName);
                // Confirms that the matched row is the one seeded under the fresh state.
                Assert.Equal(state.GeographicalStateID, and.Data.Single().GeographicalStateID);
                // Without a definition: every row counted, the first page of 5 returned.
                Assert.Equal(context.City.Count(), none.Total);
                Assert.Equal(5, none.Data.Count);
            }
        }

        [Fact]
        public void BoolAndDateFiltersMatchTheGridViewsValuesExactly()
        {
            var user = Guid.NewGuid();
            var id = BiddingDataTests.AddBidding(user);

            using (var context = new BiddingBiddingContext(Connection()))
            {
                // Each run pins the result to the seeded bidding through the user Guid in
                // BiddingName, then ANDs one more filter on the given field.
                QueryReturns<View_BiddingGrid> Run(string field, string value) => new ExpressionDynamic().ExecuteQuery(
                    new QueryDefinition { QueryData = { Value("BiddingName", user.ToString()), Value(field, value, QueryOptions.And) } }, context.View_BiddingGrid);

                // The draft made the bidding private, ending 2099-12-31 18:00.
                Assert.Equal(id, Run("BiddingIsPrivate", "True").Data.Single().BiddingID);
                // The lower-case value is still read as a bool: it raises no exception, it just
                // matches nothing.
                Assert.Equal(0, Run("BiddingIsPrivate", "false").Total);
                Assert.Equal(id, Run("BiddingEndDate", "2099-12-31 18:00:00").Data.Single().BiddingID);
                // A date matches only with the same time of day.
                Assert.Equal(0, Run("BiddingEndDate", "2099-12-31").Total);
                // Any other type, here a Guid, matches the value exactly.
                Assert.Equal(id, Run("BiddingID", id.ToString()).Data.Single().BiddingID);
            }
        }

        [Fact]
        public void ANestedFieldFiltersAndSortsOnTheViewsFlatColumn()
        {
            var tag = Guid.NewGuid().ToString("N");
            // This product is added first and its category ends in B, while the later one's ends
            // in A. The ascending order checked below therefore comes from the sort, not from
            // insertion.
            var second = ProductDataTests.AddProduct(tag + " 2", CategoryDataTests.AddCategory(tag + " B", 1));
            var first = ProductDataTests.AddProduct(tag + " 1", CategoryDataTests.AddCategory(tag + " A", 1));

            using (var context = new ProductProductContext(Connection()))
            {
                // Only the text after the dot is used: the view's own CategoryName column.
                var result = new ExpressionDynamic().ExecuteQuery(new QueryDefinition {
                    QueryData = { Value("Category.CategoryName", tag) }, SortData = { Value("Category.CategoryName", null, QueryOptions.Asc) } }, context.View_ProductGrid);
                // A second sort only orders rows the first leaves equal.
                var twoSorts = new ExpressionDynamic().ExecuteQuery(new QueryDefinition { QueryData = { Value("CategoryName", tag) },
                    SortData = { Value("CategoryName", null, QueryOptions.Asc), Value("ProductName", null, QueryOptions.Desc) } }, context.View_ProductGrid);

                Assert.Equal(2, result.Total);
                Assert.Equal(new[] { first.ProductID, second.ProductID }, result.Data.Select(p => p.ProductID));
                // Categories A and B already differ, so ProductName descending never applies. On
                // its own it would put " 2" before " 1", yet first still comes before second.
                Assert.Equal(new[] { first.ProductID, second.ProductID }, twoSorts.Data.Select(p => p.ProductID));
            }
        }

        [Fact]
        public void AnUnknownFieldGivesTheWrappedApplicationException()
        {
            using (var context = new IFFCompanyContext(Connection()))
            {
                // Assert.Throws wants exactly ApplicationException, so a subclass thrown here
                // would fail the test.
                var ex = Assert.Throws<ApplicationException>(() => new ExpressionDynamic().ExecuteQuery(
                    new QueryDefinition { QueryData = { Value("CityNombre", "x") } }, context.City));

                Assert.Equal("Error as try execute query with entity", ex.Message);
                // GetProperty finds no such property, and reading its type throws.
                Assert.IsType<NullReferenceException>(ex.InnerException);
            }
        }
    }
}
