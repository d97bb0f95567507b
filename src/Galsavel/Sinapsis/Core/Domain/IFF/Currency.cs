/*
 * Describes a currency by identifier, a code string and a display name, all settable.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class Currency<T> : DomainBase<T>
    {
        public virtual T CurrencyID { get; set; }

        public virtual string CurrencyCode { get; set; }

        public virtual string CurrencyName { get; set; }
    }
}
