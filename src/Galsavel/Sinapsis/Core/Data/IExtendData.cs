namespace Galsavel.Sinapsis.Core.Data
{
    /// <summary>
    /// Marks a repository that also returns rows of a second type (P) and takes a query
    /// definition (Q). Each repository names its own members.
    /// </summary>
    public interface IExtendData<T, P, K, K2, Q> : IData<T, K>, IDataOperations<T, K>
    {
    }
}
