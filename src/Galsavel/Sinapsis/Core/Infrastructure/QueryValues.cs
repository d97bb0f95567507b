/*
 * One filter or sort entry: field, text value and its QueryOptions.
 */
namespace Galsavel.Sinapsis.Core.Infrastructure
{
    public class QueryValues
    {
        public string Field { get; set; }

        public string Value { get; set; }

        public QueryOptions Option { get; set; }
    }
}
