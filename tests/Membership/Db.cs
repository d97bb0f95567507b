/*
 * Helpers that write Membership rows with plain SQL and return the new id. Tests use them to build
 * roles, menus, domain entities, menu permissions and object permissions, then read those rows
 * through the repositories. Text columns are derived from the given name as "Description of
 * <name>" and "Alias of <name>", which the tests assert on. Parents must be inserted before
 * children, because Menu and Entity take a parent id. MenuRole and ObjectRole take ids returned by
 * Menu, Entity and Role.
 */
using System;

namespace Galsavel.Sinapsis.Data.Tests.Membership
{
    /// <summary>
    /// Puts rows straight into the stand-in for the repositories that have no Add of their own.
    /// </summary>
    static class Db
    {
        /// <summary>
        /// The role belongs to the given company, which is how the company-scoped repositories
        /// separate it.
        /// </summary>
        public static Guid Role(Guid companyId, string name)
        {
            var id = Guid.NewGuid();
            Sql.Exec("INSERT INTO Membership.Role (RoleID, RoleName, RoleDescription, CompanyID) VALUES (@p0, @p1, @p2, @p3)",
                id, name, "Description of " + name, companyId);
            return id;
        }

        /// <summary>
        /// A null parent gives a top-level menu. A null url or icon is stored as given.
        /// </summary>
        public static Guid Menu(string name, Guid? parent, string url = null, string icon = null)
        {
            var id = Guid.NewGuid();
            Sql.Exec("INSERT INTO Membership.Menu (MenuID, MenuName, MenuDescription, MenuParentID, MenuURL, MenuIcon) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                id, name, "Description of " + name, parent, url, icon);
            return id;
        }

        public static Guid MenuRole(Guid menuId, Guid roleId, bool visible)
        {
            var id = Guid.NewGuid();
            Sql.Exec("INSERT INTO Membership.MenuRole (MenuRoleID, MenuID, RoleID, MenuRoleVisible) VALUES (@p0, @p1, @p2, @p3)",
                id, menuId, roleId, visible);
            return id;
        }

        /// <summary>
        /// A null parent gives an entity at the top of the tree. modulo is written unchanged into
        /// the Modulo column.
        /// </summary>
        public static Guid Entity(string name, Guid? parent, string modulo)
        {
            var id = Guid.NewGuid();
            Sql.Exec("INSERT INTO Membership.DomainEntity (DomainEntityID, DomainEntityName, DomainEntityDescription, DomainEntityParentID, DomainEntityAlias, Modulo) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                id, name, "Description of " + name, parent, "Alias of " + name, modulo);
            return id;
        }

        /// <summary>Adds an object of the entity and the role's permission on it.</summary>
        public static Guid ObjectRole(Guid entityId, Guid roleId, string objectName, bool enable, bool visible)
        {
            // Two ids are made here, one for the object and one for its permission row; only the
            // permission row's id is returned.
            var objectId = Guid.NewGuid();
            var id = Guid.NewGuid();
            // Both INSERTs go in one command, and @p0 appears in each, so the permission row
            // points at the object just inserted.
            Sql.Exec("INSERT INTO Membership.DomainObject (DomainObjectID, DomainEntityID, DomainObjectName, DomainObjectDescription, DomainObjectAlias) VALUES (@p0, @p1, @p2, @p3, @p4);" +
                     "INSERT INTO Membership.DomainObjectRole (DomainObjectRoleID, DomainObjectID, RoleID, DomainObjectRoleEnable, DomainObjectRoleVisible) VALUES (@p5, @p0, @p6, @p7, @p8)",
                objectId, entityId, objectName, "Description of " + objectName, "Alias of " + objectName, id, roleId, enable, visible);
            return id;
        }
    }
}
