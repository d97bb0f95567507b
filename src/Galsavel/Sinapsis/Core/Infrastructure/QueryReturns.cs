/*
 * Like GridResult<T>, but its rows come as a List<T>.
 */
using System.Collections.Generic;

namespace Galsavel.Sinapsis.Core.Infrastructure
{
    public class QueryReturns<T>
    {
        public List<T> Data { get; set; }

        public int Total { get; set; }
    }
}
