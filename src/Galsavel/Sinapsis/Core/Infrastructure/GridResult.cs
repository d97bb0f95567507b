using System.Collections.Generic;

namespace Galsavel.Sinapsis.Core.Infrastructure
{
    /// <summary>
    /// One page (or the whole list) of rows and the total count of matching rows.
    /// </summary>
    public class GridResult<T>
    {
        public IEnumerable<T> Data { get; set; }

        public int Total { get; set; }
    }
}
