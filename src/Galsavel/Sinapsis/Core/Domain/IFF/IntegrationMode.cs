/*
 * Describes an integration mode as a T identifier and a name, built on DomainBase<T>.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class IntegrationMode<T> : DomainBase<T>
    {
        public virtual T IntegrationModeID { get; set; }

        public virtual string IntegrationModeName { get; set; }
    }
}
