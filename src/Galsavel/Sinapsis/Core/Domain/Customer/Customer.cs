/*
 * A customer: its name, TIN number, corporate sector, a state flag, an integration mode and an
 * integration URI.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;

namespace Galsavel.Sinapsis.Core.Domain.Customer
{
    public class Customer<T> : DomainBase<T>
    {
        public virtual T CustomerID { get; set; }

        public virtual string CustomerName { get; set; }

        public virtual string CustomerTINNumber { get; set; }

        public virtual CorporateSector<T> CorporateSector { get; set; }

        public virtual bool CustomerState { get; set; }

        public virtual IntegrationMode<T> IntegrationMode { get; set; }

        public virtual string CustomerViePlatformIntegrationURI { get; set; }
    }
}
