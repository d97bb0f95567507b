/*
 * A supplier, keyed by T through SupplierID, with its name, TIN, size, links to a
 * SalesExperience<T> and an Acknowledgment<T>, and the answers it is evaluated on. Its three bool
 * flexibility flags carry the same names as the decimal weights in EvaluationConfiguration.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;
using System;

namespace Galsavel.Sinapsis.Core.Domain.Supplier
{
    public class Supplier<T> : DomainBase<T>
    {
        public virtual T SupplierID { get; set; }

        public virtual string SupplierName { get; set; }

        public virtual string SupplierTIN { get; set; }

        /// <summary>
        /// Nullable, so a supplier may be stored without this date.
        /// </summary>
        public virtual DateTime? SupplierFundationDate { get; set; }

        public virtual SalesExperience<T> SalesExperience { get; set; }

        public virtual int SupplierEmployeesNumber { get; set; }

        public virtual Acknowledgment<T> Acknowledgment { get; set; }

        public virtual bool SupplierNegotiableRates { get; set; }

        public virtual bool SupplierDeadlinesFlexibility { get; set; }

        public virtual bool SupplierChangeQuantityFlexibility { get; set; }

        public virtual string SupplierTrayectory { get; set; }

        public virtual bool OldAward { get; set; }

        public virtual int Position { get; set; }

        public virtual bool isExcelMassive { get; set; }
    }
}
