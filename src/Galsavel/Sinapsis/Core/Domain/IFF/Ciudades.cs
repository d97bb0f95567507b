/*
 * Holds a city-like record with an identifier, a name and a GeographicalState<T> reference, the
 * same shape as City<T>.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class Ciudades<T> : DomainBase<T>
    {
        public virtual T CiudadesID { get; set; }

        public virtual string CiudadesName { get; set; }

        public virtual GeographicalState<T> GeographicalState { get; set; }
    }
}
