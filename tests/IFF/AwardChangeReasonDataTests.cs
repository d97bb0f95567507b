/*
 * Tests the award change reason repository and reads back after each step: Add, Get, full and
 * paged lists, Update and Delete. It also expects ApplicationException for update or delete of an
 * id never added. Every call goes through a new repository from Data(), so each read comes from a
 * different instance than the write it checks.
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
    public class AwardChangeReasonDataTests
    {
        static AwardChangeReasonData<AwardChangeReason<Guid>> Data() => new AwardChangeReasonData<AwardChangeReason<Guid>>();

        /// <summary>
        /// Stores a reason with only a name and returns what Add gives back, which carries the
        /// stored id.
        /// </summary>
        static AwardChangeReason<Guid> Add(string name) => Data().Add(new AwardChangeReason<Guid> { AwardChangeReasonName = name });

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var name = "Award change reason " + Guid.NewGuid();
            var first = Add(name);
            // A second row gives the table more rows than the page size of 1.
            var second = Add("Award change reason " + Guid.NewGuid());

            Assert.Equal(name, Data().Get(first.AwardChangeReasonID).AwardChangeReasonName);

            var data = Data();
            var all = data.GetList(null);
            // Page 1 of size 1 must hold one row, while its Total equals the full list's length.
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            Assert.Contains(all.Data, x => x.AwardChangeReasonID == first.AwardChangeReasonID && x.AwardChangeReasonName == name);
            Assert.Contains(all.Data, x => x.AwardChangeReasonID == second.AwardChangeReasonID);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);

            // A new object that carries the first id and a new name is enough for Update.
            Data().Update(new AwardChangeReason<Guid> { AwardChangeReasonID = first.AwardChangeReasonID, AwardChangeReasonName = "Renamed " + name });
            Assert.Equal("Renamed " + name, Data().Get(first.AwardChangeReasonID).AwardChangeReasonName);

            Data().Delete(first);
            // Get after Delete is expected to return an object with an empty id rather than null.
            Assert.Equal(Guid.Empty, Data().Get(first.AwardChangeReasonID).AwardChangeReasonID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // A random id that was never added.
            var unknown = new AwardChangeReason<Guid> { AwardChangeReasonID = Guid.NewGuid(), AwardChangeReasonName = "none" };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
