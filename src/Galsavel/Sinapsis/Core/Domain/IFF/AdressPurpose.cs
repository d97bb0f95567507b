/*
 * Holds an address purpose as a T identifier paired with its name, built on DomainBase<T>.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class AdressPurpose<T> : DomainBase<T>
    {
        public virtual T PurposeID { get; set; }

        public virtual string PurposeName { get; set; }
    }
}
