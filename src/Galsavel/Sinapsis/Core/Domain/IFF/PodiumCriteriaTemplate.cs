/*
 * Names a template of podium criteria: a T identifier and its name.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class PodiumCriteriaTemplate<T> : DomainBase<T>
    {
        public virtual T PodiumCriteriaTemplateID { get; set; }

        public virtual string PodiumCriteriaTemplateName { get; set; }
    }
}
