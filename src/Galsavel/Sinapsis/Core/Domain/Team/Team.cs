/*
 * A team with its name and a bool state; each TeamMember<T> points to one.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.Team
{
    public class Team<T> : DomainBase<T>
    {
        public virtual T TeamID { get; set; }

        public virtual string TeamName { get; set; }

        public virtual bool TeamState { get; set; }
    }
}
