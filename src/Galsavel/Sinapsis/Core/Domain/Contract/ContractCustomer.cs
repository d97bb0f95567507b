/*
 * Links one contract to one customer under its own key, ContractCustomerID.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.Customer;

namespace Galsavel.Sinapsis.Core.Domain.Contract
{
    public class ContractCustomer<T> : DomainBase<T>
    {
        public virtual T ContractCustomerID { get; set; }

        public virtual Contract<T> Contract { get; set; }

        public virtual Customer<T> Customer { get; set; }
    }
}
