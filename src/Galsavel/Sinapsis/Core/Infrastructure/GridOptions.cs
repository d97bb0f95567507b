using System.Collections.Generic;

namespace Galsavel.Sinapsis.Core.Infrastructure
{
    /// <summary>
    /// What a grid asks of a paged list: its page, its columns and filters.
    /// </summary>
    public class GridOptions
    {
        public int Page { get; set; } = 1;

        public int PageSize { get; set; } = 10;

        public List<string> GridColumns { get; set; } = new List<string>();

        public List<Filter> Filters { get; set; }
    }
}
