/*
 * Describes a city by identifier and name, with a reference to a GeographicalState<T>.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class City<T> : DomainBase<T>
    {
        public virtual T CityID { get; set; }

        public virtual string CityName { get; set; }

        public virtual GeographicalState<T> GeographicalState { get; set; }
    }
}
