/*
 * Checks the SalesExperience data class, whose rows hold a text volume, against the database
 * through one data object. Two rows are added, the first is updated, read and listed, a one-row
 * page is taken, and the first row is deleted, with every assertion left to the end. A second test
 * expects ApplicationException from Update and Delete for an unknown ID.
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
    public class SalesExperienceDataTests
    {
        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var data = new SalesExperienceData<SalesExperience<Guid>>();
            var secondName = "SalesExperience " + Guid.NewGuid();
            var first = data.Add(new SalesExperience<Guid> { SalesExperienceVolume = "SalesExperience " + Guid.NewGuid() });
            var second = data.Add(new SalesExperience<Guid> { SalesExperienceVolume = secondName });
            var name = "Renamed " + Guid.NewGuid();

            data.Update(new SalesExperience<Guid> { SalesExperienceID = first.SalesExperienceID, SalesExperienceVolume = name });
            var read = data.Get(first.SalesExperienceID);
            // The list is read after the update, so first must appear with its new volume.
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            data.Delete(first);

            Assert.Equal(first.SalesExperienceID, read.SalesExperienceID);
            Assert.Equal(name, read.SalesExperienceVolume);
            Assert.Contains(all.Data, x => x.SalesExperienceID == first.SalesExperienceID && x.SalesExperienceVolume == name);
            Assert.Contains(all.Data, x => x.SalesExperienceID == second.SalesExperienceID && x.SalesExperienceVolume == secondName);
            Assert.Single(page.Data);
            // One row on the page, but Total matches the unpaged count.
            Assert.Equal(all.Data.Count(), page.Total);
            // Called after Delete, Get returns an object whose ID is Guid.Empty.
            Assert.Equal(Guid.Empty, data.Get(first.SalesExperienceID).SalesExperienceID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new SalesExperience<Guid> { SalesExperienceID = Guid.NewGuid(), SalesExperienceVolume = "none" };

            Assert.Throws<ApplicationException>(() => new SalesExperienceData<SalesExperience<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new SalesExperienceData<SalesExperience<Guid>>().Delete(unknown));
        }
    }
}
