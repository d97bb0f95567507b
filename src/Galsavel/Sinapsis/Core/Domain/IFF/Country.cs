/*
 * Describes a country as a T identifier and a name.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class Country<T> : DomainBase<T>
    {
        public virtual T CountryID { get; set; }

        public virtual string CountryName { get; set; }
    }
}
