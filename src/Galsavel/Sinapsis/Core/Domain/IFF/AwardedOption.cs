/*
 * Describes an awarded option with an identifier, a name, an icon string, an integer position and
 * an extra flag. Every property is virtual and settable.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class AwardedOption<T> : DomainBase<T>
    {
        public virtual T AwardedOptionID { get; set; }

        public virtual string AwardedOptionName { get; set; }

        public virtual string AwardedOptionIcon { get; set; }

        public virtual int AwardedOptionPosition { get; set; }

        public virtual bool AwardedOptionExtra { get; set; }
    }
}
