/*
 * Describes a payment condition with a T identifier and its display name.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class PaymentCondition<T> : DomainBase<T>
    {
        public virtual T PaymentConditionID { get; set; }

        public virtual string PaymentConditionName { get; set; }
    }
}
