using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;

namespace Galsavel.Sinapsis.Core.Domain.Team
{
    /// <summary>
    /// A member of a team, with the function they have in it.
    /// </summary>
    public class TeamMember<T> : DomainBase<T>
    {
        public virtual T TeamMemberID { get; set; }

        public virtual Team<T> Team { get; set; }

        public virtual string TeamMemberName { get; set; }

        public virtual TeamFunction<T> TeamFunction { get; set; }

        public virtual bool TeamMemberState { get; set; }

        public virtual bool TeamMemberAdmin { get; set; }
    }
}
