/*
 * Describes a purchase plan with a code, a description, start and end dates, a planning time, and
 * integer alert and average types.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using System;

namespace Galsavel.Sinapsis.Core.Domain.PurchasePlanning
{
    public class PurchasePlanning<T> : DomainBase<T>
    {
        public virtual T PurchasePlanningID { get; set; }

        /// <summary>
        /// Alert and average types are plain ints whose meanings are not defined in this class.
        /// </summary>
        public virtual int AlertType { get; set; }

        public virtual int AverageType { get; set; }

        public virtual int PlanningTime { get; set; }

        public virtual string PurchasePlanningCode { get; set; }

        public virtual string PurchasePlanningDescription { get; set; }

        /// <summary>
        /// Nothing here requires the end date to fall after the start date.
        /// </summary>
        public virtual DateTime PurchasePlanningEndDate { get; set; }

        public virtual DateTime PurchasePlanningInitDate { get; set; }

        public virtual string Values { get; set; }
    }
}
