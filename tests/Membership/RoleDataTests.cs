/*
 * Checks that the role repository, built for one company, reads a role by id and lists only that
 * company's roles. Two roles are added for the company and one for a different company, and both
 * list forms must count exactly two.
 */
using Galsavel.Sinapsis.Core.Domain.Membership;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Membership
{
    [Collection("Database")]
    public class RoleDataTests
    {
        [Fact]
        public void GetReadsTheRoleAndTheListsHoldTheCompanysRolesOnly()
        {
            var company = Guid.NewGuid();
            var name = "Role " + Guid.NewGuid();
            var id = Db.Role(company, name);
            Db.Role(company, "Role " + Guid.NewGuid());
            // A role under a different company id must not show up in either list.
            var otherCompanys = Db.Role(Guid.NewGuid(), "Role " + Guid.NewGuid());
            var data = new RoleData<Role<Guid>>(company);

            var role = data.Get(id);
            var all = data.GetList(null);
            // With page size 1, the page holds one row while Total still counts both of the
            // company's roles.
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });

            Assert.Equal(id, role.RoleID);
            Assert.Equal(name, role.RoleName);
            Assert.Equal("Description of " + name, role.RoleDescription);
            Assert.Equal(2, all.Data.Count());
            Assert.Contains(all.Data, r => r.RoleID == id);
            Assert.DoesNotContain(all.Data, r => r.RoleID == otherCompanys);
            Assert.Single(page.Data);
            Assert.Equal(2, page.Total);
        }
    }
}
