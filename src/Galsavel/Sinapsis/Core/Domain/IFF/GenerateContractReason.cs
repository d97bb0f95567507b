/*
 * Holds a reason for generating a contract: a T identifier and its name.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class GenerateContractReason<T> : DomainBase<T>
    {
        public virtual T GenerateContractReasonID { get; set; }

        public virtual string GenerateContractReasonName { get; set; }
    }
}
