/*
 * Describes a purchase order type by a T identifier and its display name.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class PurchaseOrderType<T> : DomainBase<T>
    {
        public virtual T PurchaseOrderTypeID { get; set; }

        public virtual string PurchaseOrderTypeName { get; set; }
    }
}
