/*
 * Describes a sale tax type with an identifier, a name, and state and default flags. Its percent
 * is a nullable decimal, so it may be unset.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class TypeSaleTax<T> : DomainBase<T>
    {
        public virtual T TypeSaleTaxID { get; set; }

        public virtual string TypeSaleTaxName { get; set; }

        public virtual decimal? TypeSaleTaxPercent { get; set; }

        public virtual bool TypeSaleTaxState { get; set; }

        public virtual bool TypeSaleTaxDefault { get; set; }
    }
}
