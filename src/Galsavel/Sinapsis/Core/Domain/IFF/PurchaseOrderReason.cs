/*
 * Holds a reason attached to a purchase order: a T identifier and its name.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class PurchaseOrderReason<T> : DomainBase<T>
    {
        public virtual T PurchaseOrderReasonID { get; set; }

        public virtual string PurchaseOrderReasonName { get; set; }
    }
}
