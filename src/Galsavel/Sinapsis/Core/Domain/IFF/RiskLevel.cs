/*
 * Describes a risk level with an identifier, a name and an integer index.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class RiskLevel<T> : DomainBase<T>
    {
        public virtual T RiskLevelID { get; set; }

        public virtual string RiskLevelName { get; set; }

        public virtual int RiskLevelIndex { get; set; }
    }
}
