/*
 * One company's value for one feature configuration, stored as text under its own key.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.Company;

namespace Galsavel.Sinapsis.Core.Domain.Feature
{
    public class FeatureConfigurationCompany<T> : DomainBase<T>
    {
        public virtual T FeatureConfigurationCompanyID { get; set; }

        public virtual Company<T> Company { get; set; }

        public virtual FeatureConfiguration<T> FeatureConfiguration { get; set; }

        /// <summary>
        /// Kept as a string for every feature, whatever kind of value it holds.
        /// </summary>
        public virtual string FeatureConfigurationCompanyValue { get; set; }
    }
}
