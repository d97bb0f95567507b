namespace Galsavel.Sinapsis.Core.Data
{
    /// <summary>
    /// The writes every repository offers.
    /// </summary>
    public interface IDataOperations<T, K>
    {
        T Add(T data);

        void Update(T data);

        void Delete(T data);
    }
}
