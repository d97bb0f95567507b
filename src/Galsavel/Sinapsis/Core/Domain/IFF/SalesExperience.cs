/*
 * Describes a sales experience band: an identifier, the volume as text and a decimal weight.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class SalesExperience<T> : DomainBase<T>
    {
        public virtual T SalesExperienceID { get; set; }

        public virtual string SalesExperienceVolume { get; set; }

        public virtual decimal Weight { get; set; }
    }
}
