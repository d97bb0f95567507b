/*
 * Records a delivery against a purchase order product line: the bidding offer, logistics company,
 * delivery date, guide, quantity and comment. It also holds the available quantity and what was
 * received.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.IFF;
using System;

namespace Galsavel.Sinapsis.Core.Domain.PurchaseOrder
{
    public class PurchaseOrderProductDetail<T> : DomainBase<T>
    {
        public virtual T PurchaseOrderProductDetailID { get; set; }

        public virtual BiddinOfferSupplier<T> BiddingOfferSupplier { get; set; }

        public virtual bool IsReceived { get; set; }

        public virtual LogisticCompany<T> LogisticCompany { get; set; }

        public virtual PurchaseOrderProduct<T> PurchaseOrderProduct { get; set; }

        public virtual string PurchaseOrderProductDeliveryComment { get; set; }

        /// <summary>
        /// The delivery date is a non-nullable DateTime while the received date is nullable. So a
        /// delivery record can exist with no received date set.
        /// </summary>
        public virtual DateTime PurchaseOrderProductDeliveryDate { get; set; }

        public virtual string PurchaseOrderProductDeliveryGuide { get; set; }

        public virtual int PurchaseOrderProductDeliveryQuantity { get; set; }

        public virtual int PurchaseOrderProductQuantityAvaliable { get; set; }

        /// <summary>
        /// Each received field has a String twin holding text beside the typed value. Nothing in
        /// this class converts between them or keeps them equal.
        /// </summary>
        public virtual string PurchaseOrderProductReceivedComment { get; set; }

        public virtual string PurchaseOrderProductReceivedCommentString { get; set; }

        public virtual DateTime? PurchaseOrderProductReceivedDate { get; set; }

        public virtual string PurchaseOrderProductReceivedDateString { get; set; }

        public virtual int PurchaseOrderProductReceivedQuantity { get; set; }

        public virtual string PurchaseOrderProductReceivedQuantityString { get; set; }

        /// <summary>
        /// Recibidas is another free string with no link in this class to the received quantity.
        /// </summary>
        public virtual string Recibidas { get; set; }
    }
}
