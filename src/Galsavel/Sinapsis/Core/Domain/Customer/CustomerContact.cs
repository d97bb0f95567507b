/*
 * One contact of a customer, of a given ContactType, with its address, number and a principal
 * flag.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;

namespace Galsavel.Sinapsis.Core.Domain.Customer
{
    public class CustomerContact<T> : DomainBase<T>
    {
        public virtual T CustomerContactID { get; set; }

        /// <summary>
        /// CustomerID holds a whole Customer, not a key.
        /// </summary>
        public virtual Customer<T> CustomerID { get; set; }

        public virtual string CustomerContactDecripcion { get; set; }

        public virtual ContactType<T> ContactType { get; set; }

        public virtual string CustomerContactAdress { get; set; }

        public virtual string CustomerContactNumber { get; set; }

        public virtual bool CustomerContactPrincipal { get; set; }
    }
}
