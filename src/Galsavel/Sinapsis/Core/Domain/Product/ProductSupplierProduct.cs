/*
 * Pairs a Product<T> with a SupplierProduct<T> and records the price, sale tax type and product
 * quality for that pairing.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using System;
using System.Data.SqlTypes;

namespace Galsavel.Sinapsis.Core.Domain.Product
{
    public class ProductSupplierProduct<T> : DomainBase<T>
    {
        public virtual T ProductSupplierProductID { get; set; }

        public virtual Product<T> Product { get; set; }

        public virtual SupplierProduct<T> SupplierProduct { get; set; }

        /// <summary>
        /// Stored as SqlMoney from System.Data.SqlTypes instead of decimal, matching the TotalPrice
        /// type on PurchaseOrderProduct.
        /// </summary>
        public virtual SqlMoney Price { get; set; }

        public virtual TypeSaleTax<T> TypeSaleTax { get; set; }

        public virtual ProductQuality<T> ProductQuality { get; set; }

        /// <summary>
        /// Typed as Guid whatever T is, so it cannot be null and does not follow the class's
        /// identifier type.
        /// </summary>
        public virtual Guid ControlKeyProductQuality { get; set; }
    }
}
