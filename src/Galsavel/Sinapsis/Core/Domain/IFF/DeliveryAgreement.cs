/*
 * Describes a delivery agreement as a T identifier and its name, built on DomainBase<T>.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class DeliveryAgreement<T> : DomainBase<T>
    {
        public virtual T DeliveryAgreementID { get; set; }

        public virtual string DeliveryAgreementName { get; set; }
    }
}
