/*
 * Holds a reason for locking a contract product: a T identifier and its display name.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class ContractProductLockReason<T> : DomainBase<T>
    {
        public virtual T ContractProductLockReasonID { get; set; }

        public virtual string ContractProductLockReasonName { get; set; }
    }
}
