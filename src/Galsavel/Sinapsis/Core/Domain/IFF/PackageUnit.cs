/*
 * Describes a package unit by a T identifier and its name.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class PackageUnit<T> : DomainBase<T>
    {
        public virtual T PackageUnitID { get; set; }

        public virtual string PackageUnitName { get; set; }
    }
}
