using Galsavel.Sinapsis.Core.Infrastructure;

namespace Galsavel.Sinapsis.Core.Data
{
    /// <summary>
    /// The reads every repository offers.
    /// </summary>
    public interface IData<T, K>
    {
        T Get(K identifer);

        GridResult<T> GetList(GridOptions gridOptions = null);
    }
}
