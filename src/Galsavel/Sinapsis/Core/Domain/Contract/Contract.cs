/*
 * A contract with a supplier for a company, optionally from a bidding: code, name, comments, start
 * and optional end dates, status and its reason, currency, payment method and the flag for
 * automatic agreement.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.Company;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using System;

namespace Galsavel.Sinapsis.Core.Domain.Contract
{
    public class Contract<T> : DomainBase<T>
    {
        public virtual T ContractID { get; set; }

        public virtual bool AutomaticContractAgree { get; set; }

        public virtual Bidding<T> Bidding { get; set; }

        public virtual Company<T> Company { get; set; }

        public virtual string ContractCode { get; set; }

        public virtual string ContractComments { get; set; }

        public virtual DateTime? ContractEndDate { get; set; }

        public virtual string ContractName { get; set; }

        /// <summary>
        /// ContractStartDate cannot be null while ContractEndDate can.
        /// </summary>
        public virtual DateTime ContractStartDate { get; set; }

        public virtual ContractStatus<T> ContractStatus { get; set; }

        public virtual string ContractStatusReason { get; set; }

        public virtual Currency<T> Currency { get; set; }

        /// <summary>
        /// Estado is free text beside ContractStatus, and ProductID is a bare key rather than a
        /// Product.
        /// </summary>
        public virtual string Estado { get; set; }

        public virtual PaymentMethod<T> PaymentMethod { get; set; }

        public virtual T ProductID { get; set; }

        public virtual Supplier<T> Supplier { get; set; }
    }
}
