/*
 * Describes a corporate sector by a T identifier and its name, built on DomainBase<T>.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class CorporateSector<T> : DomainBase<T>
    {
        public virtual T CorporateSectorID { get; set; }

        public virtual string CorporateSectorName { get; set; }
    }
}
