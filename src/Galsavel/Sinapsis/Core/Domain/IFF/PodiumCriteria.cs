/*
 * Describes one podium criterion with an identifier, a name and a string value. It is a class
 * distinct from the PodiumCriteria enum in the DTO namespace.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class PodiumCriteria<T> : DomainBase<T>
    {
        public virtual T PodiumCriteriaID { get; set; }

        public virtual string PodiumCriteriaName { get; set; }

        public virtual string PodiumCriteriaValue { get; set; }
    }
}
