/*
 * Checks the data class that links a PodiumCriteriaTemplate to a PodiumCriteria with a weight and
 * two flags. The test first stores a template and two criteria through their own data classes,
 * then adds one link per criterion. It checks that Get and GetListParent fill in the related
 * template and criteria, not just their IDs. It also lists and pages all links, moves one link to
 * the other criterion, and deletes it. A second test expects ApplicationException for an unknown
 * link ID.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.IFF
{
    [Collection("Database")]
    public class TemplatePodiumCriteriaTemplateDataTests
    {
        static TemplatePodiumCriteriaTemplateData<TemplatePodiumCriteriaTemplate<Guid>> Data() =>
            new TemplatePodiumCriteriaTemplateData<TemplatePodiumCriteriaTemplate<Guid>>();

        static PodiumCriteriaTemplate<Guid> AddTemplate(string name) =>
            new PodiumCriteriaTemplateData<PodiumCriteriaTemplate<Guid>>().Add(new PodiumCriteriaTemplate<Guid> { PodiumCriteriaTemplateName = name });

        static PodiumCriteria<Guid> AddCriteria(string name) =>
            new PodiumCriteriaData<PodiumCriteria<Guid>>().Add(new PodiumCriteria<Guid> { PodiumCriteriaName = name });

        /// <summary>
        /// Builds a link without an ID; the two flags are always opposite, so first = true gives
        /// FirstUnequal true and SecondUnequal false.
        /// </summary>
        static TemplatePodiumCriteriaTemplate<Guid> Entry(PodiumCriteriaTemplate<Guid> template, PodiumCriteria<Guid> criteria, decimal weight, bool first) =>
            new TemplatePodiumCriteriaTemplate<Guid>
            {
                PodiumCriteriaTemplate = template,
                PodiumCriteria = criteria,
                TemplatePodiumCriteriaTemplateWeight = weight,
                TemplatePodiumCriteriaTemplateFirstUnequal = first,
                TemplatePodiumCriteriaTemplateSecondUnequal = !first
            };

        [Fact]
        public void AddGetListUpdateDeleteAndTheCriteriaOfATemplate()
        {
            var templateName = "Template " + Guid.NewGuid();
            var template = AddTemplate(templateName);
            var priceName = "Price " + Guid.NewGuid();
            var price = AddCriteria(priceName);
            var quality = AddCriteria("Quality " + Guid.NewGuid());
            // Weights with two decimals, 60.25 and 39.75, are compared exactly on read.
            var first = Data().Add(Entry(template, price, 60.25m, true));
            var second = Data().Add(Entry(template, quality, 39.75m, false));

            var read = Data().Get(first.TemplatePodiumCriteriaTemplateID);
            Assert.Equal(60.25m, read.TemplatePodiumCriteriaTemplateWeight);
            Assert.True(read.TemplatePodiumCriteriaTemplateFirstUnequal);
            Assert.False(read.TemplatePodiumCriteriaTemplateSecondUnequal);
            // Get returns the related template and criteria filled in with their names, not only
            // their IDs.
            Assert.Equal(templateName, read.PodiumCriteriaTemplate.PodiumCriteriaTemplateName);
            Assert.Equal(price.PodiumCriteriaID, read.PodiumCriteria.PodiumCriteriaID);
            Assert.Equal(priceName, read.PodiumCriteria.PodiumCriteriaName);

            var data = Data();
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            Assert.Contains(all.Data, x => x.TemplatePodiumCriteriaTemplateID == first.TemplatePodiumCriteriaTemplateID);
            Assert.Contains(all.Data, x => x.TemplatePodiumCriteriaTemplateID == second.TemplatePodiumCriteriaTemplateID);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);

            // The template is new, so exactly the two links added above belong to it and the count
            // must be 2.
            var criteria = Data().GetListParent(template.PodiumCriteriaTemplateID).Data.ToList();
            Assert.Equal(2, criteria.Count);
            Assert.Contains(criteria, x => x.TemplatePodiumCriteriaTemplateID == second.TemplatePodiumCriteriaTemplateID
                && x.PodiumCriteria.PodiumCriteriaID == quality.PodiumCriteriaID && x.TemplatePodiumCriteriaTemplateWeight == 39.75m
                && x.TemplatePodiumCriteriaTemplateSecondUnequal && x.PodiumCriteriaTemplate.PodiumCriteriaTemplateName == templateName);

            // Reusing Entry with quality points first at the other criterion, so after the update
            // both links of the template refer to quality.
            var changed = Entry(template, quality, 10.5m, false);
            // Entry leaves the ID unset, so it is copied from first to make Update target that
            // row.
            changed.TemplatePodiumCriteriaTemplateID = first.TemplatePodiumCriteriaTemplateID;
            Data().Update(changed);
            read = Data().Get(first.TemplatePodiumCriteriaTemplateID);
            Assert.Equal(10.5m, read.TemplatePodiumCriteriaTemplateWeight);
            Assert.Equal(quality.PodiumCriteriaID, read.PodiumCriteria.PodiumCriteriaID);

            Data().Delete(first);
            Assert.Equal(Guid.Empty, Data().Get(first.TemplatePodiumCriteriaTemplateID).TemplatePodiumCriteriaTemplateID);
            // Deleting first leaves only second under the template.
            Assert.Single(Data().GetListParent(template.PodiumCriteriaTemplateID).Data);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // The template and criteria IDs are random too, so nothing in this entry matches a
            // stored row.
            var unknown = Entry(new PodiumCriteriaTemplate<Guid> { PodiumCriteriaTemplateID = Guid.NewGuid() },
                new PodiumCriteria<Guid> { PodiumCriteriaID = Guid.NewGuid() }, 1m, true);
            unknown.TemplatePodiumCriteriaTemplateID = Guid.NewGuid();

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
