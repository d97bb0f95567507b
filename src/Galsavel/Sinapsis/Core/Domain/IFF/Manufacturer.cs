/*
 * Describes a manufacturer as a T identifier and its name.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class Manufacturer<T> : DomainBase<T>
    {
        public virtual T ManufacturerID { get; set; }

        public virtual string ManufacturerName { get; set; }
    }
}
