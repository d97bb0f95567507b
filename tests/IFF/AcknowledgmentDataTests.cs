/*
 * Runs the acknowledgment repository through add, update, get, full and paged lists and delete. It
 * also expects ApplicationException when an unknown id is updated or deleted. Names carry a new
 * Guid, so the list checks look for these rows among whatever else the table holds.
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
    public class AcknowledgmentDataTests
    {
        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var data = new AcknowledgmentData<Acknowledgment<Guid>>();
            var secondName = "Acknowledgment " + Guid.NewGuid();
            var first = data.Add(new Acknowledgment<Guid> { AcknowledgmentName = "Acknowledgment " + Guid.NewGuid() });
            // A second row ensures that the table has more rows than the page size of 1.
            var second = data.Add(new Acknowledgment<Guid> { AcknowledgmentName = secondName });
            var name = "Renamed " + Guid.NewGuid();

            // Update is given a new object that carries only the first id and the new name.
            data.Update(new Acknowledgment<Guid> { AcknowledgmentID = first.AcknowledgmentID, AcknowledgmentName = name });
            var read = data.Get(first.AcknowledgmentID);
            var all = data.GetList(null);
            // Page 1 of size 1 should hold one row, while Total counts every row and so equals the
            // full list's length.
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            data.Delete(first);

            Assert.Equal(first.AcknowledgmentID, read.AcknowledgmentID);
            Assert.Equal(name, read.AcknowledgmentName);
            Assert.Contains(all.Data, x => x.AcknowledgmentID == first.AcknowledgmentID && x.AcknowledgmentName == name);
            Assert.Contains(all.Data, x => x.AcknowledgmentID == second.AcknowledgmentID && x.AcknowledgmentName == secondName);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            // Get after Delete is expected to return an object with an empty id rather than null.
            Assert.Equal(Guid.Empty, data.Get(first.AcknowledgmentID).AcknowledgmentID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // A random id that was never added.
            var unknown = new Acknowledgment<Guid> { AcknowledgmentID = Guid.NewGuid(), AcknowledgmentName = "none" };

            Assert.Throws<ApplicationException>(() => new AcknowledgmentData<Acknowledgment<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new AcknowledgmentData<Acknowledgment<Guid>>().Delete(unknown));
        }
    }
}
