/*
 * Describes a purchase method by a T identifier and its name.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class PurchaseMethod<T> : DomainBase<T>
    {
        public virtual T PurchaseMethodID { get; set; }

        public virtual string PurchaseMethodName { get; set; }
    }
}
