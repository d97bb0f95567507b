/*
 * Describes a product type by a T identifier and its name.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class ProductType<T> : DomainBase<T>
    {
        public virtual T ProductTypeID { get; set; }

        public virtual string ProductTypeName { get; set; }
    }
}
