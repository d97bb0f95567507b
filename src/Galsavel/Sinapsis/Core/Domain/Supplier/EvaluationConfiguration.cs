using System;

namespace Galsavel.Sinapsis.Core.Domain.Supplier
{
    /// <summary>
    /// The weights that the supplier evaluation gives to a supplier's flexibility answers.
    /// </summary>
    public class EvaluationConfiguration
    {
        public virtual Guid IdConfiguration { get; set; }

        public virtual decimal SupplierNegotiableRates { get; set; }

        public virtual decimal SupplierDeadlinesFlexibility { get; set; }

        public virtual decimal SupplierChangeQuantityFlexibility { get; set; }
    }
}
