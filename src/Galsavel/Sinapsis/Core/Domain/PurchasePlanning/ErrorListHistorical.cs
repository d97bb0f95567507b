namespace Galsavel.Sinapsis.Core.Domain.PurchasePlanning
{
    /// <summary>
    /// A row of a historical-consumption upload that failed validation: its row number, SKU
    /// and error text.
    /// </summary>
    public class ErrorListHistorical
    {
        public virtual string Error { get; set; }

        public virtual int Fila { get; set; }

        public virtual string ProductSKU { get; set; }
    }
}
