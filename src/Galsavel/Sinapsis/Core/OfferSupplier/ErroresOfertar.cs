namespace Galsavel.Sinapsis.Core.OfferSupplier
{
    /// <summary>
    /// An offer item that MakeOffer could not save: the bidding product's SKU and the error text.
    /// </summary>
    public class ErroresOfertar
    {
        public virtual string ErrorMessage { get; set; }

        public virtual string Product { get; set; }
    }
}
