/*
 * A field name and the text value to filter it by.
 */
namespace Galsavel.Sinapsis.Core.Infrastructure
{
    public class FilterDetail
    {
        public string Field { get; set; }

        public string Value { get; set; }
    }
}
