/*
 * Wraps one FilterDetail; GridOptions.Filters holds a list of these.
 */
namespace Galsavel.Sinapsis.Core.Infrastructure
{
    public class Filter
    {
        public FilterDetail FilterDetail { get; set; }
    }
}
