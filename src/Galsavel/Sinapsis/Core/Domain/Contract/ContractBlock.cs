/*
 * Whether a contract is blocked, with its parent contract, the reason and comment for generating
 * it, and the user as a bare key.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;

namespace Galsavel.Sinapsis.Core.Domain.Contract
{
    public class ContractBlock<T> : DomainBase<T>
    {
        public virtual T ContractBlockID { get; set; }

        public virtual bool Block { get; set; }

        public virtual Contract<T> Contract { get; set; }

        public virtual Contract<T> ContractParent { get; set; }

        public virtual GenerateContractReason<T> GenerateContractReason { get; set; }

        public virtual string GenerateContractReasonComment { get; set; }

        public virtual T User { get; set; }
    }
}
