/*
 * Runs SupplierUsersData, which links a parent supplier to another supplier acting as its user,
 * with an IsActive flag. One test adds a link between two fresh suppliers. It reads the link back
 * by the user's supplier ID and lists it in full, paged, by parent with and without grid options,
 * and by user. It then deactivates and deletes the link. A second test expects Update and Delete
 * of an unknown link ID to throw ApplicationException.
 */
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Supplier
{
    [Collection("Database")]
    public class SupplierUsersDataTests
    {
        [Fact]
        public void AddGetListsUpdateAndDelete()
        {
            var parent = SupplierDataTests.AddSupplier();
            var user = SupplierDataTests.AddSupplier();
            var link = new SupplierUsers<Guid> { SupplierParent = parent, SupplierUser = user, IsActive = true };
            var data = new SupplierUsersData<SupplierUsers<Guid>>();
            link.SupplierUsersID = data.Add(link).SupplierUsersID;

            // Get takes the supplier that acts as the user.
            var read = data.Get(user.SupplierID);
            // Called with no argument, GetList returns every link. The paged call must report the
            // same count in Total while returning a single row.
            var all = data.GetList();
            var page = data.GetList(new GridOptions { PageSize = 1 });
            // Both suppliers are new, so each scoped listing must find only this link and report a
            // Total of 1.
            var byParent = data.GetListByIdOptionTwo(parent.SupplierID);
            var byParentPage = data.GetListByOtherValues(parent.SupplierID, gridOptions: new GridOptions());
            var bySupplier = data.GetListPaginadoById(user.SupplierID, new GridOptions());
            link.IsActive = false;
            data.Update(link);
            // Reading by the user's supplier ID again must show IsActive switched to false by
            // Update.
            var updated = data.Get(user.SupplierID);
            data.Delete(link);

            Assert.Equal(link.SupplierUsersID, read.SupplierUsersID);
            Assert.Equal(parent.SupplierID, read.SupplierParent.SupplierID);
            Assert.True(read.IsActive);
            Assert.Contains(all.Data, l => l.SupplierUsersID == link.SupplierUsersID);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(user.SupplierID, Assert.Single(byParent.Data).SupplierUser.SupplierID);
            Assert.Equal(1, byParentPage.Total);
            Assert.Equal(link.SupplierUsersID, Assert.Single(bySupplier.Data).SupplierUsersID);
            Assert.Equal(1, bySupplier.Total);
            Assert.False(updated.IsActive);
            // After Delete, Get by the user's supplier ID gives an object whose SupplierUsersID is
            // Guid.Empty.
            Assert.Equal(Guid.Empty, data.Get(user.SupplierID).SupplierUsersID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new SupplierUsers<Guid> { SupplierUsersID = Guid.NewGuid(), SupplierParent = new Supplier<Guid>(), SupplierUser = new Supplier<Guid>() };

            Assert.Throws<ApplicationException>(() => new SupplierUsersData<SupplierUsers<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new SupplierUsersData<SupplierUsers<Guid>>().Delete(unknown));
        }
    }
}
