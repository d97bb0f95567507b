/*
 * Checks the menu repository's Get and its two GetChildren forms against menus and role
 * permissions inserted through Db. Get returns a menu's own columns and its parent, and a menu
 * without a parent reads back with a null parent, not the empty Guid. GetChildren, given a role
 * and a parent, returns only the children for which the role has a visible MenuRole. The overload
 * that takes grid options returns the same rows wrapped with a total.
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
    public class MenuDataTests
    {
        [Fact]
        public void GetReadsTheMenuAndItsParent()
        {
            var parent = Db.Menu("Menu " + Guid.NewGuid(), null);
            var name = "Menu " + Guid.NewGuid();
            // Inserted under parent, so MenuParentID must read back as that id.
            var id = Db.Menu(name, parent);

            var menu = new MenuData<Menu<Guid>>().Get(id);
            var root = new MenuData<Menu<Guid>>().Get(parent);

            Assert.Equal(id, menu.MenuID);
            Assert.Equal(name, menu.MenuName);
            Assert.Equal("Description of " + name, menu.MenuDescription);
            Assert.Equal(parent, menu.MenuParentID);
            Assert.Null(root.MenuParentID);
        }

        [Fact]
        public void GetChildrenGivesTheChildrenTheRoleSeesInBothForms()
        {
            var role = Db.Role(Guid.NewGuid(), "Role " + Guid.NewGuid());
            var parent = Db.Menu("Menu " + Guid.NewGuid(), null);
            // Only this child gets a url and an icon, so the asserts can tell which columns come
            // back.
            var seen = Db.Menu("A " + Guid.NewGuid(), parent, "/a", "icon-a");
            var second = Db.Menu("B " + Guid.NewGuid(), parent);
            var hidden = Db.Menu("C " + Guid.NewGuid(), parent);
            Db.MenuRole(seen, role, true);
            Db.MenuRole(second, role, true);
            // The hidden child's MenuRole has visible set to false, so it must be filtered out of
            // every form.
            Db.MenuRole(hidden, role, false);
            var data = new MenuData<Menu<Guid>>();

            var children = data.GetChildren(role, parent).ToList();
            var all = data.GetChildren(role, parent, null);
            // Page 2 of size 1 should hold only the second visible child.
            var page = data.GetChildren(role, parent, new GridOptions { Page = 2, PageSize = 1 });

            // Seen comes first and second comes next; hidden is absent.
            Assert.Equal(new[] { seen, second }, children.Select(m => m.MenuID));
            Assert.Equal("/a", children[0].MenuURL);
            Assert.Equal("icon-a", children[0].MenuIcon);
            Assert.Equal(parent, children[0].MenuParentID);
            // The second child was inserted without a url, which reads back as null.
            Assert.Null(children[1].MenuURL);
            Assert.Equal(new[] { seen, second }, all.Data.Select(m => m.MenuID));
            // With null options the rows are returned but Total stays 0; only the paged call fills
            // it in, here with 2.
            Assert.Equal(0, all.Total);
            Assert.Equal(second, page.Data.Single().MenuID);
            Assert.Equal(2, page.Total);
        }
    }
}
