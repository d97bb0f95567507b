/*
 * Describes a purchase order: its identifier, code, name and date, and the company, contract,
 * customer address and supplier it involves. It also holds its reason and status with free-text
 * comments, plus an award flag.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.Company;
using Galsavel.Sinapsis.Core.Domain.Contract;
using Galsavel.Sinapsis.Core.Domain.Customer;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using System;

namespace Galsavel.Sinapsis.Core.Domain.PurchaseOrder
{
    public class PurchaseOrder<T> : DomainBase<T>
    {
        public virtual T PurchaseOrderID { get; set; }

        public virtual Company<T> Company { get; set; }

        public virtual Contract<T> Contract { get; set; }

        public virtual CustomerAddress<T> CustomerAddress { get; set; }

        /// <summary>
        /// Estado is a plain string kept beside the typed PurchaseOrderStatus reference, and
        /// nothing here keeps the two in step.
        /// </summary>
        public virtual string Estado { get; set; }

        public virtual bool IsAward { get; set; }

        public virtual string PurchaseOrderCode { get; set; }

        public virtual DateTime PurchaseOrderDate { get; set; }

        public virtual string PurchaseOrderName { get; set; }

        public virtual PurchaseOrderReason<T> PurchaseOrderReason { get; set; }

        public virtual string PurchaseOrderReasonComment { get; set; }

        public virtual PurchaseOrderStatus<T> PurchaseOrderStatus { get; set; }

        public virtual string PurchaseOrderStatusReason { get; set; }

        public virtual Supplier<T> Supplier { get; set; }

        /// <summary>
        /// Values is an untyped string with no format defined in this class.
        /// </summary>
        public virtual string Values { get; set; }
    }
}
