/*
 * Describes a team function by a T identifier and its name.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class TeamFunction<T> : DomainBase<T>
    {
        public virtual T TeamFunctionID { get; set; }

        public virtual string TeamFunctionName { get; set; }
    }
}
