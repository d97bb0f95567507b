/*
 * Tests the repository for a role's menu permissions, built for one company. GetMenuRoleRbyRole
 * takes a flag that switches between two column sets. With false, an entry carries the parent
 * menu's name in Principal and leaves MenuURL null. With true, it carries the menu's parent id,
 * URL and icon, and leaves Principal null. Update is checked to change the visibility and to throw
 * on an unknown id.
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
    public class MenuRoleDataTests
    {
        [Fact]
        public void GetMenuRoleRbyRoleReadsEitherColumnSet()
        {
            var company = Guid.NewGuid();
            var role = Db.Role(company, "Role " + Guid.NewGuid());
            var parentName = "Menu " + Guid.NewGuid();
            var parent = Db.Menu(parentName, null);
            var child = Db.Menu("Menu " + Guid.NewGuid(), parent, "/child", "icon");
            // One entry is visible on the parent and one is hidden on the child. The paged total
            // of 2 shows that the list is not filtered by visibility.
            var parentEntry = Db.MenuRole(parent, role, true);
            var childEntry = Db.MenuRole(child, role, false);
            var data = new MenuRoleData<MenuRole<Guid>>(company);

            // Single picks the child's entry out of the role's two.
            var plain = data.GetMenuRoleRbyRole(role, false).Data.Single(e => e.MenuRoleID == childEntry);
            var drawn = data.GetMenuRoleRbyRole(role, true).Data.Single(e => e.MenuRoleID == childEntry);
            var page = data.GetMenuRoleRbyRole(role, false, new GridOptions { Page = 1, PageSize = 1 });

            Assert.False(plain.MenuRoleVisible);
            Assert.Equal(child, plain.Menu.MenuID);
            // In the false form, a child's entry gives the parent menu's name in Principal.
            Assert.Equal(parentName, plain.Principal);
            Assert.NotNull(plain.Menu.MenuDescription);
            Assert.Null(plain.Menu.MenuURL);
            Assert.Equal(parent, drawn.Menu.MenuParentID);
            Assert.Equal("/child", drawn.Menu.MenuURL);
            Assert.Equal("icon", drawn.Menu.MenuIcon);
            Assert.Null(drawn.Principal);
            Assert.Single(page.Data);
            Assert.Equal(2, page.Total);
        }

        [Fact]
        public void UpdateChangesTheVisibilityAndAnUnknownIdThrows()
        {
            var company = Guid.NewGuid();
            var role = Db.Role(company, "Role " + Guid.NewGuid());
            var entry = Db.MenuRole(Db.Menu("Menu " + Guid.NewGuid(), null), role, true);

            // Only the id and the new visibility are set on the object sent to Update.
            new MenuRoleData<MenuRole<Guid>>(company).Update(new MenuRole<Guid> { MenuRoleID = entry, MenuRoleVisible = false });

            // The role has a single entry, so Single reads it back after the update.
            Assert.False(new MenuRoleData<MenuRole<Guid>>(company).GetMenuRoleRbyRole(role, true).Data.Single().MenuRoleVisible);
            Assert.Throws<ApplicationException>(() =>
                new MenuRoleData<MenuRole<Guid>>(company).Update(new MenuRole<Guid> { MenuRoleID = Guid.NewGuid() }));
        }
    }
}
