/*
 * Runs the address purpose repository through add, update, get, full and paged lists and delete,
 * and expects ApplicationException for update or delete of an unknown id. A third test checks that
 * GetBranchOffice returns a stored purpose whose name is exactly "Branch Office". Other names
 * carry a new Guid so the list checks can find these rows.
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
    public class AdressPurposeDataTests
    {
        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var data = new AdressPurposeData<AdressPurpose<Guid>>();
            var secondName = "AdressPurpose " + Guid.NewGuid();
            var first = data.Add(new AdressPurpose<Guid> { PurposeName = "AdressPurpose " + Guid.NewGuid() });
            // A second row ensures that the table has more rows than the page size of 1.
            var second = data.Add(new AdressPurpose<Guid> { PurposeName = secondName });
            var name = "Renamed " + Guid.NewGuid();

            // Update is given a new object that carries only the first id and the new name.
            data.Update(new AdressPurpose<Guid> { PurposeID = first.PurposeID, PurposeName = name });
            var read = data.Get(first.PurposeID);
            var all = data.GetList(null);
            // Page 1 of size 1 should hold one row, with Total equal to the full list's length.
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            data.Delete(first);

            Assert.Equal(first.PurposeID, read.PurposeID);
            Assert.Equal(name, read.PurposeName);
            Assert.Contains(all.Data, x => x.PurposeID == first.PurposeID && x.PurposeName == name);
            Assert.Contains(all.Data, x => x.PurposeID == second.PurposeID && x.PurposeName == secondName);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            // Get after Delete is expected to return an object with an empty id rather than null.
            Assert.Equal(Guid.Empty, data.Get(first.PurposeID).PurposeID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // A random id that was never added.
            var unknown = new AdressPurpose<Guid> { PurposeID = Guid.NewGuid(), PurposeName = "none" };

            Assert.Throws<ApplicationException>(() => new AdressPurposeData<AdressPurpose<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new AdressPurposeData<AdressPurpose<Guid>>().Delete(unknown));
        }

        [Fact]
        public void GetBranchOfficeReturnsThePurposeNamedBranchOffice()
        {
            var data = new AdressPurposeData<AdressPurpose<Guid>>();
            // A purpose with another name is added first, so the lookup has to match by name
            // rather than return any row.
            data.Add(new AdressPurpose<Guid> { PurposeName = "Billing " + Guid.NewGuid() });
            data.Add(new AdressPurpose<Guid> { PurposeName = "Branch Office" });

            // The test checks only the name of the purpose returned, not which of possibly several
            // rows with that name it is.
            var branch = data.GetBranchOffice();

            Assert.Equal("Branch Office", branch.PurposeName);
            // Reading the returned id back through Get checks that GetBranchOffice gives the real
            // id of a stored row.
            Assert.Equal("Branch Office", data.Get(branch.PurposeID).PurposeName);
        }
    }
}
