namespace Galsavel.Sinapsis.Core.Domain.IFF.DTO
{
    /// <summary>
    /// Ranking criteria of an award calculation; the member names are sent to the procedure as text.
    /// </summary>
    public enum PodiumCriteria
    {
        Price,
        ScoreSupplier,
        ProductQuality
    }
}
