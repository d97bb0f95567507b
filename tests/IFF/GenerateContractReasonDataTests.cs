/*
 * Tests the data class for generate contract reasons. Every step builds a new data instance
 * through Data(), except the two list reads, which share one. The lifecycle test asserts right
 * after each step: read by ID, full and paged lists, rename, delete. A failing assertion therefore
 * points at the step that broke, and later steps do not run.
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
    public class GenerateContractReasonDataTests
    {
        /// <summary>
        /// Each call builds a new data instance, so these tests rely on one instance serving
        /// several calls only for the two list reads below.
        /// </summary>
        static GenerateContractReasonData<GenerateContractReason<Guid>> Data() => new GenerateContractReasonData<GenerateContractReason<Guid>>();

        static GenerateContractReason<Guid> Add(string name) => Data().Add(new GenerateContractReason<Guid> { GenerateContractReasonName = name });

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var name = "Generate contract reason " + Guid.NewGuid();
            var first = Add(name);
            var second = Add("Generate contract reason " + Guid.NewGuid());

            Assert.Equal(name, Data().Get(first.GenerateContractReasonID).GenerateContractReasonName);

            // Both lists come from one instance and are read back to back with nothing added
            // between them, so the page's Total must equal the full list's length.
            var data = Data();
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            Assert.Contains(all.Data, x => x.GenerateContractReasonID == first.GenerateContractReasonID && x.GenerateContractReasonName == name);
            Assert.Contains(all.Data, x => x.GenerateContractReasonID == second.GenerateContractReasonID);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);

            Data().Update(new GenerateContractReason<Guid> { GenerateContractReasonID = first.GenerateContractReasonID, GenerateContractReasonName = "Renamed " + name });
            Assert.Equal("Renamed " + name, Data().Get(first.GenerateContractReasonID).GenerateContractReasonName);

            Data().Delete(first);
            Assert.Equal(Guid.Empty, Data().Get(first.GenerateContractReasonID).GenerateContractReasonID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new GenerateContractReason<Guid> { GenerateContractReasonID = Guid.NewGuid(), GenerateContractReasonName = "none" };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
