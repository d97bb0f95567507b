using Galsavel.Sinapsis.Core.Data;

namespace Galsavel.Sinapsis.Core.Infrastructure
{
    /// <summary>
    /// Marks a repository that also lists its rows by other keys (K2). Each repository names
    /// its own lists, so no member is shared by all of them.
    /// </summary>
    public interface ISpecializedData<T, K, K2> : IData<T, K>, IDataOperations<T, K>
    {
    }
}
