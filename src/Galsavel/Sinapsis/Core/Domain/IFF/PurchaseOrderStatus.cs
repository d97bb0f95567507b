/*
 * Describes one purchase order status with its identifier, name and integer order. Separate flags
 * cover default, read, agree, disagree, cancel, partial sending, completed and created.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class PurchaseOrderStatus<T> : DomainBase<T>
    {
        public virtual T PurchaseOrderStatusID { get; set; }

        public virtual string PurchaseOrderStatusName { get; set; }

        public virtual int PurchaseOrderStatusOrder { get; set; }

        /// <summary>
        /// Each flag is an independent boolean, so nothing in this class stops two of them from
        /// being true together or ties them to the order.
        /// </summary>
        public virtual bool PurchaseOrderStatusDefault { get; set; }

        public virtual bool PurchaseOrderStatusRead { get; set; }

        public virtual bool PurchaseOrderStatusAgree { get; set; }

        public virtual bool PurchaseOrderStatusDisagree { get; set; }

        public virtual bool PurchaseOrderStatusCancel { get; set; }

        public virtual bool PurchaseOrderStatusPartialSended { get; set; }

        public virtual bool PurchaseOrderStatusCompleted { get; set; }

        public virtual bool PurchaseOrderStatusCreated { get; set; }
    }
}
