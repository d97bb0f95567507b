namespace Galsavel.Sinapsis.Core.Domain.PurchasePlanning
{
    /// <summary>
    /// One product's row of a historical-consumption summary: its average, and either the
    /// quantity to buy or the period label (XAxis) it belongs to.
    /// </summary>
    public class AverageInfo
    {
        public virtual decimal Average { get; set; }

        public virtual string Product { get; set; }

        public virtual decimal QuantityToBuy { get; set; }

        public virtual string XAxis { get; set; }
    }
}
