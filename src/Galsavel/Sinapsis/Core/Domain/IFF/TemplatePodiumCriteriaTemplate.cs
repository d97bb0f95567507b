/*
 * Assigns a PodiumCriteria<T> to a PodiumCriteriaTemplate<T>, with a decimal weight and two flags
 * named FirstUnequal and SecondUnequal.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class TemplatePodiumCriteriaTemplate<T> : DomainBase<T>
    {
        public virtual T TemplatePodiumCriteriaTemplateID { get; set; }

        public virtual PodiumCriteriaTemplate<T> PodiumCriteriaTemplate { get; set; }

        public virtual PodiumCriteria<T> PodiumCriteria { get; set; }

        /// <summary>
        /// This is the criterion's weight within the template. No range is enforced here, and
        /// nothing requires the weights of a template to add up to a set sum.
        /// </summary>
        public virtual decimal TemplatePodiumCriteriaTemplateWeight { get; set; }

        public virtual bool TemplatePodiumCriteriaTemplateFirstUnequal { get; set; }

        public virtual bool TemplatePodiumCriteriaTemplateSecondUnequal { get; set; }
    }
}
