/*
 * Holds one row of historical consumption: the product SKU, its homologation SKU and name, and the
 * quantity and measure unit. The period is split into day, month and year integers, alongside
 * birth date, genre, location, diagnosis, entity and functional unit details.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.PurchasePlanning
{
    public class HistoricalConsumption<T> : DomainBase<T>
    {
        public virtual T HistoricalConsumptionID { get; set; }

        /// <summary>
        /// Birth and entry dates are strings, not DateTime, so their format is not checked here.
        /// </summary>
        public virtual string BirthDate { get; set; }

        public virtual string City { get; set; }

        public virtual int Day { get; set; }

        public virtual string Department { get; set; }

        public virtual string DiagnosisCode { get; set; }

        public virtual string DiagnosisName { get; set; }

        public virtual string EntityCode { get; set; }

        public virtual string EntityName { get; set; }

        public virtual string EntryDate { get; set; }

        public virtual int EntryNum { get; set; }

        /// <summary>
        /// Errores holds a single ErrorListHistorical, not a list, so one row carries at most one
        /// error record.
        /// </summary>
        public virtual ErrorListHistorical Errores { get; set; }

        public virtual string FunctionalUnitCode { get; set; }

        public virtual string FunctionalUnitName { get; set; }

        public virtual string Genre { get; set; }

        public virtual string MeasureUnit { get; set; }

        public virtual int Month { get; set; }

        public virtual string ProductName { get; set; }

        public virtual string ProductSKU { get; set; }

        public virtual string ProductSKUHomologation { get; set; }

        public virtual decimal Quantity { get; set; }

        public virtual int Year { get; set; }
    }
}
