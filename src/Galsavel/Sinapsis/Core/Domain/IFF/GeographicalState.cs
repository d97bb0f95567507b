/*
 * Describes a geographical state by identifier and name, linked to a Country<T> reference.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class GeographicalState<T> : DomainBase<T>
    {
        public virtual T GeographicalStateID { get; set; }

        public virtual string GeographicalStateName { get; set; }

        public virtual Country<T> Country { get; set; }
    }
}
