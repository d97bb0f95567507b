using System.Collections.Generic;

namespace Galsavel.Sinapsis.Core.Infrastructure
{
    /// <summary>
    /// Filters, sorts and the page that ExpressionDynamic applies to a query.
    /// </summary>
    public class QueryDefinition
    {
        public List<QueryValues> QueryData { get; set; } = new List<QueryValues>();

        public List<QueryValues> SortData { get; set; } = new List<QueryValues>();

        public int Page { get; set; } = 1;

        public int PageSize { get; set; } = 5;
    }
}
