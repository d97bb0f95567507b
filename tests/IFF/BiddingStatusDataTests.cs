/*
 * Exercises BiddingStatusData against the database. One test adds two statuses, reads one back by
 * id, lists all rows and a one-row page, renames it, then deletes it. Another checks the options
 * Get attaches, and a third checks the errors for unknown ids. Every step builds its own
 * repository through Data(), so no check depends on state kept inside one instance. Names carry a
 * new Guid, so each row the tests look for is unique in the shared table.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.IFF
{
    /// <summary>
    /// Tests in the same xUnit collection run one after another, so these never write to the
    /// database alongside the other classes in the Database collection.
    /// </summary>
    [Collection("Database")]
    public class BiddingStatusDataTests
    {
        static BiddingStatusData<BiddingStatus<Guid>> Data() => new BiddingStatusData<BiddingStatus<Guid>>();

        /// <summary>
        /// No id is set here; the returned entity carries the id that the later Get, Update and
        /// Delete calls use.
        /// </summary>
        static BiddingStatus<Guid> Add(string name, bool isDefault) =>
            Data().Add(new BiddingStatus<Guid> { BiddingStatusName = name, BiddingStatusDefault = isDefault });

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var name = "Bidding status " + Guid.NewGuid();
            var first = Add(name, true);
            var second = Add("Bidding status " + Guid.NewGuid(), false);

            var read = Data().Get(first.BiddingStatusID);
            Assert.Equal(first.BiddingStatusID, read.BiddingStatusID);
            Assert.Equal(name, read.BiddingStatusName);
            Assert.True(read.BiddingStatusDefault);
            // Add never sets BiddingStatusFinished, so a fresh row is expected to read back false.
            Assert.False(read.BiddingStatusFinished);

            var data = Data();
            var all = data.GetList();
            // Page 1 of size 1 must hold one row, while its Total counts every row and so matches
            // the unpaged count.
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            var listed = all.Data.Single(x => x.BiddingStatusID == first.BiddingStatusID);
            Assert.Equal(name, listed.BiddingStatusName);
            Assert.True(listed.BiddingStatusDefault);
            // Contains is used rather than an exact list, because the shared table can hold rows
            // from other tests.
            Assert.Contains(all.Data, x => x.BiddingStatusID == second.BiddingStatusID && !x.BiddingStatusDefault);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);

            // Update gets a new object carrying only the id and the changed fields; clearing
            // Default must read back as false.
            Data().Update(new BiddingStatus<Guid> { BiddingStatusID = first.BiddingStatusID, BiddingStatusName = "Renamed " + name, BiddingStatusDefault = false });
            read = Data().Get(first.BiddingStatusID);
            Assert.Equal("Renamed " + name, read.BiddingStatusName);
            Assert.False(read.BiddingStatusDefault);

            Data().Delete(first);
            // After Delete, Get returns an empty entity whose id is Guid.Empty rather than null.
            Assert.Equal(Guid.Empty, Data().Get(first.BiddingStatusID).BiddingStatusID);
        }

        [Fact]
        public void GetCarriesTheOtherStatusesAsOptions()
        {
            var first = Add("Bidding status " + Guid.NewGuid(), false);
            var second = Add("Bidding status " + Guid.NewGuid(), false);
            // Its name sorts after the first's, so the row asked for is not the last one read.
            var later = Add("Zz bidding status " + Guid.NewGuid(), false);

            var read = Data().Get(first.BiddingStatusID);

            Assert.Equal(first.BiddingStatusID, read.BiddingStatusID);
            // Get fills BiddingStatusOption with the other statuses, and the status asked for is
            // left out of its own options.
            Assert.Contains(read.BiddingStatusOption, o => o.BiddingStatusID == second.BiddingStatusID);
            Assert.Contains(read.BiddingStatusOption, o => o.BiddingStatusID == later.BiddingStatusID);
            Assert.DoesNotContain(read.BiddingStatusOption, o => o.BiddingStatusID == first.BiddingStatusID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new BiddingStatus<Guid> { BiddingStatusID = Guid.NewGuid(), BiddingStatusName = "none" };

            // An id with no row makes both Update and Delete throw ApplicationException rather
            // than do nothing.
            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
