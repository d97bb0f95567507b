/*
 * Describes one product line of a purchase plan. It holds consumption, available quantity and
 * quantity to buy as decimals, plus an int alert type.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.Product;

namespace Galsavel.Sinapsis.Core.Domain.PurchasePlanning
{
    public class PurchasePlanningProduct<T> : DomainBase<T>
    {
        public virtual T PurchasePlanningProductID { get; set; }

        public virtual int AlertType { get; set; }

        /// <summary>
        /// The product is held both as a Product&lt;T&gt; reference and as the ProductID value,
        /// while the plan is held only by PurchasePlanningID. Nothing here keeps the reference and
        /// the ID in step.
        /// </summary>
        public virtual Product<T> Product { get; set; }

        public virtual T ProductID { get; set; }

        public virtual T PurchasePlanningID { get; set; }

        public virtual decimal PurchasePlanningProductConsumption { get; set; }

        public virtual decimal PurchasePlanningProductQuantityAvailable { get; set; }

        public virtual decimal PurchasePlanningProductQuantityToBuy { get; set; }
    }
}
