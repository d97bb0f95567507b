namespace Galsavel.Sinapsis.Core.Infrastructure
{
    /// <summary>
    /// How a QueryValues entry joins the filter built so far, or which way it sorts.
    /// </summary>
    public enum QueryOptions
    {
        NotExist,
        And,
        Or,
        Asc,
        Desc
    }
}
