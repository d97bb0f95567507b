/*
 * Joins one contract, Contract_Join, to a principal contract under its own key.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.Contract
{
    public class JoinContract<T> : DomainBase<T>
    {
        public virtual T JoinContractID { get; set; }

        public virtual Contract<T> Contract_Join { get; set; }

        public virtual Contract<T> Contract_Principal { get; set; }
    }
}
