/*
 * Tests the repository for a role's permissions on domain objects, which is built for one company.
 * GetInformation looks permissions up by role name, module and view, while
 * GetDomainObjectRoleRbyRole_View looks them up by role id and entity id. Update is checked to
 * write both flags and to throw on an unknown id. Each test makes a new company id and inserts
 * every row through Db with fresh names, so results depend only on the rows that test added.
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
    public class DomainObjectRoleDataTests
    {
        [Fact]
        public void GetInformationGivesTheRolesObjectsOfTheViewOfTheModule()
        {
            // A fresh company id keeps this test's roles apart from any others; the repository
            // below is built for it.
            var company = Guid.NewGuid();
            var roleName = "Role " + Guid.NewGuid();
            var role = Db.Role(company, roleName);
            var module = Db.Entity("Module " + Guid.NewGuid(), null, "Licitacion");
            // The view's name is the text of the Vistas value and its Modulo is the text of the
            // Modulos value, both taken from the enums GetInformation is later called with.
            var view = Db.Entity(Vistas.Listado.ToString(), module, Modulos.Licitacion.ToString());
            // Same module but another view name: its object C must not appear in the Listado
            // results.
            var otherView = Db.Entity("Detalle", module, Modulos.Licitacion.ToString());
            // The first object is enabled but hidden and the second is disabled but visible, so
            // the asserts can tell the two flags apart.
            var id = Db.ObjectRole(view, role, "A button", true, false);
            Db.ObjectRole(view, role, "B grid", false, true);
            Db.ObjectRole(otherView, role, "C field", true, true);
            var rootRoleName = "Role " + Guid.NewGuid();
            // A Listado view with no parent, owned by another role of the same company, checks how
            // a top-level view's parent is read.
            Db.ObjectRole(Db.Entity(Vistas.Listado.ToString(), null, Modulos.Licitacion.ToString()), Db.Role(company, rootRoleName), "D root", true, true);
            var data = new DomainObjectRoleData<DomainObjectRole<Guid>>(company);

            var all = data.GetInformation(roleName, Modulos.Licitacion, Vistas.Listado);
            var page = data.GetInformation(roleName, Modulos.Licitacion, Vistas.Listado, new GridOptions { Page = 1, PageSize = 1 });
            // The root role has exactly one object, so Single both selects it and checks the
            // count.
            var ofRoot = data.GetInformation(rootRoleName, Modulos.Licitacion, Vistas.Listado).Data.Single();

            // Only the two objects on the Listado view come back, A then B. C, on the Detalle
            // view, is left out.
            Assert.Equal(new[] { "A button", "B grid" }, all.Data.Select(r => r.DomainObject.DomainObjectName));
            var first = all.Data.First();
            Assert.Equal(id, first.DomainObjectRoleID);
            Assert.True(first.DomainObjectRoleEnable);
            Assert.False(first.DomainObjectRoleVisible);
            Assert.Equal("Description of A button", first.DomainObject.DomainObjectDescription);
            Assert.Equal(view, first.DomainObject.DomainEntity.DomainEntityID);
            Assert.Equal("Listado", first.DomainObject.DomainEntity.DomainEntityName);
            Assert.Equal(module, first.DomainObject.DomainEntity.DomainEntityParentID);
            Assert.Single(page.Data);
            // Total counts both matching rows even though the page holds one.
            Assert.Equal(2, page.Total);
            // A view at the top of the tree reads the empty Guid as its parent.
            Assert.Equal(Guid.Empty, ofRoot.DomainObject.DomainEntity.DomainEntityParentID);
        }

        [Fact]
        public void GetDomainObjectRoleRbyRole_ViewGivesTheRolesObjectsOfTheEntity()
        {
            var company = Guid.NewGuid();
            var role = Db.Role(company, "Role " + Guid.NewGuid());
            var entity = Db.Entity("Entity " + Guid.NewGuid(), null, "Licitacion");
            var id = Db.ObjectRole(entity, role, "A button", true, true);
            // The same entity and object name under a second role. The query by the first role
            // must not return it, so Single below holds.
            Db.ObjectRole(entity, Db.Role(company, "Role " + Guid.NewGuid()), "A button", true, true);
            var data = new DomainObjectRoleData<DomainObjectRole<Guid>>(company);

            var all = data.GetDomainObjectRoleRbyRole_View(role, entity);
            var page = data.GetDomainObjectRoleRbyRole_View(role, entity, new GridOptions { Page = 1, PageSize = 10 });

            var item = all.Data.Single();
            Assert.Equal(id, item.DomainObjectRoleID);
            Assert.Equal("Alias of A button", item.DomainObject.DomainObjectAlias);
            // This query leaves the nested entity's id unset, so it reads as the empty Guid even
            // though the object belongs to an entity.
            Assert.Equal(Guid.Empty, item.DomainObject.DomainEntity.DomainEntityID);
            Assert.Equal(id, page.Data.Single().DomainObjectRoleID);
            Assert.Equal(1, page.Total);
        }

        [Fact]
        public void UpdateChangesBothFlagsAndAnUnknownIdThrows()
        {
            var company = Guid.NewGuid();
            var role = Db.Role(company, "Role " + Guid.NewGuid());
            var entity = Db.Entity("Entity " + Guid.NewGuid(), null, "Licitacion");
            var id = Db.ObjectRole(entity, role, "A button", true, false);

            // The update object carries only the id and the two flags, each the opposite of its
            // inserted value (true and false).
            new DomainObjectRoleData<DomainObjectRole<Guid>>(company).Update(
                new DomainObjectRole<Guid> { DomainObjectRoleID = id, DomainObjectRoleEnable = false, DomainObjectRoleVisible = true });

            // The updated row is read back through the query by role and entity, because this
            // repository offers no Get by id in the test.
            var item = new DomainObjectRoleData<DomainObjectRole<Guid>>(company).GetDomainObjectRoleRbyRole_View(role, entity).Data.Single();
            Assert.False(item.DomainObjectRoleEnable);
            Assert.True(item.DomainObjectRoleVisible);
            // An id with no row makes Update throw ApplicationException.
            Assert.Throws<ApplicationException>(() => new DomainObjectRoleData<DomainObjectRole<Guid>>(company).Update(
                new DomainObjectRole<Guid> { DomainObjectRoleID = Guid.NewGuid() }));
        }
    }
}
