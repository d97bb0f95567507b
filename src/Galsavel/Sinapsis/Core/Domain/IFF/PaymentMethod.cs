/*
 * Describes a payment method with a T identifier, a name and an integer weight.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class PaymentMethod<T> : DomainBase<T>
    {
        public virtual T PaymentMethodID { get; set; }

        public virtual string PaymentMethodName { get; set; }

        public virtual int PaymentMethodWeight { get; set; }
    }
}
