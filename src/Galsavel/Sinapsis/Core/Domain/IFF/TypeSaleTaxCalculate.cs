/*
 * Describes a calculation setting for a TypeSaleTax<T>: an origin string, a marginal base, a
 * rounding flag and a state flag.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class TypeSaleTaxCalculate<T> : DomainBase<T>
    {
        public virtual T TypeSaleTaxCalculateID { get; set; }

        public virtual TypeSaleTax<T> TypeSaleTax { get; set; }

        public virtual string TypeSaleTaxCalculateOrigin { get; set; }

        /// <summary>
        /// Nullable, so a missing base stays distinct from a base of zero.
        /// </summary>
        public virtual decimal? TypeSaleTaxCalculateMarginalBase { get; set; }

        public virtual bool TypeSaleTaxCalculateRound { get; set; }

        public virtual bool TypeSaleTaxCalculateState { get; set; }
    }
}
