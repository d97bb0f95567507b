/*
 * One product asked for in a bidding: its quantity, optional delivery date and comment, whether a
 * manufacturer is required and which one, and whether the product has been awarded.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.Product;
using System;

namespace Galsavel.Sinapsis.Core.Domain.Bidding
{
    public class BiddingProduct<T> : DomainBase<T>
    {
        public virtual T BiddingProductID { get; set; }

        public virtual bool Awarded { get; set; }

        public virtual Bidding<T> Bidding { get; set; }

        public virtual string BiddingProductComment { get; set; }

        public virtual DateTime? BiddingProductDeliveryDate { get; set; }

        public virtual int BiddingProductQuantity { get; set; }

        /// <summary>
        /// Always a Guid, whatever T is, unlike the other keys of this class.
        /// </summary>
        public virtual Guid ControlKey { get; set; }

        public virtual T ManufacturerID { get; set; }

        public virtual string ManufacturerName { get; set; }

        public virtual bool ManufacturerRequired { get; set; }

        public virtual Product<T> Product { get; set; }
    }
}
