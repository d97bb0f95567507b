/*
 * A configurable feature with a name and a description; companies set their own values through
 * FeatureConfigurationCompany.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.Feature
{
    public class FeatureConfiguration<T> : DomainBase<T>
    {
        public virtual T FeatureConfigurationID { get; set; }

        public virtual string FeatureConfigurationName { get; set; }

        public virtual string FeatureConfigurationDescription { get; set; }
    }
}
