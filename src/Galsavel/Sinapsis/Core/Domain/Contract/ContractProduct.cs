/*
 * One product of a contract: its quantity and PurchaseOrderProductQuantity, an optional delivery
 * date, a comment, the bidding offer behind it, a lock with its reason and comment, and the total
 * price.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;
using System;
using System.Data.SqlTypes;

namespace Galsavel.Sinapsis.Core.Domain.Contract
{
    public class ContractProduct<T> : DomainBase<T>
    {
        public virtual T ContractProductID { get; set; }

        public virtual string Adjudicado { get; set; }

        public virtual BiddinOfferSupplier<T> BiddingOfferSupplier { get; set; }

        /// <summary>
        /// Starts as an empty Contract rather than null, so Contract members can be set without
        /// creating it first.
        /// </summary>
        public virtual Contract<T> Contract { get; set; } = new Contract<T>();

        public virtual string ContractProductComment { get; set; }

        public virtual DateTime? ContractProductDeliveryDate { get; set; }

        public virtual bool ContractProductLock { get; set; }

        public virtual string ContractProductLockComment { get; set; }

        public virtual ContractProductLockReason<T> ContractProductLockReason { get; set; }

        public virtual int ContractProductQuantity { get; set; }

        public virtual Product<T> Product { get; set; }

        public virtual int PurchaseOrderProductQuantity { get; set; }

        /// <summary>
        /// SqlMoney, unlike the decimal prices used by the bidding classes.
        /// </summary>
        public virtual SqlMoney TotalPrice { get; set; }
    }
}
