/*
 * Holds an INVIMA record: a T identifier and a string value.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.Product
{
    public class INVIMA<T> : DomainBase<T>
    {
        public virtual T INVIMAID { get; set; }

        public virtual string Value { get; set; }
    }
}
