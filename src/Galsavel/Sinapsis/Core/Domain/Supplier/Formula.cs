using System;

namespace Galsavel.Sinapsis.Core.Domain.Supplier
{
    /// <summary>
    /// The formula the supplier evaluation is computed with.
    /// </summary>
    public class Formula
    {
        public virtual Guid IdFormula { get; set; }

        public virtual string Formulation { get; set; }
    }
}
