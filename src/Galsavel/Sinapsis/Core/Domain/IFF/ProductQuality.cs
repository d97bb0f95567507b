/*
 * Describes a product quality level with an identifier, an integer value and an icon string.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class ProductQuality<T> : DomainBase<T>
    {
        public virtual T ProductQualityID { get; set; }

        public virtual int ProductQualityValue { get; set; }

        public virtual string ProductQualityIcon { get; set; }
    }
}
