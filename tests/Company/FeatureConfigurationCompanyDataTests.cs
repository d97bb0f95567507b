/*
 * Checks the company-scoped feature settings repository against a live database. The test inserts
 * a feature and one setting for each of two new companies with raw SQL. It then reads lists
 * through a repository built for the first company, updates that company's setting and reads it
 * back filtered by feature name. The unfiltered list spans both companies, while the filtered list
 * returns only the repository's company. A second test expects ApplicationException when updating
 * an id that has no row.
 */
using Galsavel.Sinapsis.Core.Domain.Feature;
using Galsavel.Sinapsis.Data.SqlServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Company
{
    [Collection("Database")]
    public class FeatureConfigurationCompanyDataTests
    {
        /// <summary>
        /// Each call builds a new repository bound to the given company id; the tests pass the
        /// first company's id so the filtered list can be told apart from the other company's row.
        /// </summary>
        static FeatureConfigurationCompanyData<FeatureConfigurationCompany<Guid>> Data(Guid companyId)
            => new FeatureConfigurationCompanyData<FeatureConfigurationCompany<Guid>>(companyId);

        /// <summary>
        /// Features and their company settings have no add procedure, so the test inserts them.
        /// </summary>
        static Guid AddSetting(Guid companyId, Guid featureId, string value)
        {
            var id = Guid.NewGuid();
            Sql.Exec("INSERT INTO Feature.FeatureConfigurationCompany (FeatureConfigurationCompanyID, FeatureConfigurationID, CompanyID, FeatureConfigurationCompanyValue) VALUES (@p0, @p1, @p2, @p3)",
                id, featureId, companyId, value);
            return id;
        }

        [Fact]
        public void GetListGetListByOtherValuesAndUpdate()
        {
            var companyId = CompanyAddressDataTests.AddCompany(out var companyName);
            var otherCompanyId = CompanyAddressDataTests.AddCompany(out _);
            var featureId = Guid.NewGuid();
            var name = "Feature " + featureId;
            Sql.Exec("INSERT INTO Feature.FeatureConfiguration (FeatureConfigurationID, FeatureConfigurationName, FeatureConfigurationDescription) VALUES (@p0, @p1, @p2)",
                featureId, name, "Described");
            // Values 10 and 20 both differ from the 15 written by the update, so reading the wrong
            // row, or the right row without the update, fails the value check; only settingId is
            // kept for the update.
            var settingId = AddSetting(companyId, featureId, "10");
            AddSetting(otherCompanyId, featureId, "20");
            var data = Data(companyId);

            // Both list reads run before Update and assert only ids, names and counts, never the
            // value.
            var all = data.GetList(null);
            var page = data.GetList(new Core.Infrastructure.GridOptions { Page = 1, PageSize = 1 });
            data.Update(new FeatureConfigurationCompany<Guid> { FeatureConfigurationCompanyID = settingId, FeatureConfigurationCompanyValue = "15" });
            // The settings of the repository's company for the feature of that name.
            var mine = data.GetListByOtherValues(Guid.Empty, default(Guid), name);

            Assert.Contains(all.Data, s => s.FeatureConfigurationCompanyID == settingId && s.Company.CompanyID == companyId
                && s.Company.CompanyName == companyName && s.FeatureConfiguration.FeatureConfigurationName == name);
            // Both companies' settings for the feature appear, so GetList(null) is not limited to
            // the repository's company.
            Assert.Equal(2, all.Data.Count(s => s.FeatureConfiguration.FeatureConfigurationName == name));
            Assert.Single(page.Data);
            // With PageSize 1 the page holds one row, while Total still counts every row and
            // matches the unpaged count.
            Assert.Equal(all.Data.Count(), page.Total);
            var setting = mine.Data.Single();
            Assert.Equal("15", setting.FeatureConfigurationCompanyValue);
            Assert.Equal(featureId, setting.FeatureConfiguration.FeatureConfigurationID);
            Assert.Equal("Described", setting.FeatureConfiguration.FeatureConfigurationDescription);
        }

        [Fact]
        public void UpdateOfAnUnknownIdThrows()
        {
            var unknown = new FeatureConfigurationCompany<Guid> { FeatureConfigurationCompanyID = Guid.NewGuid(), FeatureConfigurationCompanyValue = "1" };

            Assert.Throws<ApplicationException>(() => Data(Guid.NewGuid()).Update(unknown));
        }
    }
}
