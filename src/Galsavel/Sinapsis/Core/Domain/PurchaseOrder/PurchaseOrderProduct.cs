/*
 * Describes one product line of a purchase order. It links the order, the product and the contract
 * product, with two quantities, a comment, a status flag and the total price.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.Contract;
using Galsavel.Sinapsis.Core.Domain.Product;
using System;
using System.Data.SqlTypes;

namespace Galsavel.Sinapsis.Core.Domain.PurchaseOrder
{
    public class PurchaseOrderProduct<T> : DomainBase<T>
    {
        public virtual T PurchaseOrderProductID { get; set; }

        public virtual ContractProduct<T> ContractProduct { get; set; }

        public virtual Product<T> Product { get; set; }

        public virtual PurchaseOrder<T> PurchaseOrder { get; set; }

        public virtual string PurchaseOrderProductComment { get; set; }

        public virtual int PurchaseOrderProductQuantity { get; set; }

        public virtual int PurchaseOrderProductQuantityPurpose { get; set; }

        /// <summary>
        /// The rejection date is nullable and paired with a justification string, so both can be
        /// left unset.
        /// </summary>
        public virtual DateTime? RejectionDate { get; set; }

        public virtual string RejectionJustification { get; set; }

        public virtual bool StatusProduct { get; set; }

        /// <summary>
        /// The total is held as SqlMoney, the same type used for Price on ProductSupplierProduct,
        /// not as decimal.
        /// </summary>
        public virtual SqlMoney TotalPrice { get; set; }
    }
}
