using System;
using System.Configuration;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.Tests.Membership
{
    /// <summary>
    /// Puts rows straight into the stand-in for the repositories that have no Add of their own.
    /// </summary>
    static class Db
    {
        /// <summary>Runs text with the parameters given as name, value, name, value, ….</summary>
        public static void Exec(string text, params object[] nameValues)
        {
            using (var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
            {
                conn.Open();
                var cmd = new SqlCommand(text, conn);
                for (int i = 0; i < nameValues.Length; i += 2)
                    cmd.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1] ?? DBNull.Value);
                cmd.ExecuteNonQuery();
            }
        }

        public static Guid Role(Guid companyId, string name)
        {
            var id = Guid.NewGuid();
            Exec("INSERT INTO Membership.Role (RoleID, RoleName, RoleDescription, CompanyID) VALUES (@id, @name, @d, @c)",
                "@id", id, "@name", name, "@d", "Description of " + name, "@c", companyId);
            return id;
        }

        public static Guid Menu(string name, Guid? parent, string url = null, string icon = null)
        {
            var id = Guid.NewGuid();
            Exec("INSERT INTO Membership.Menu (MenuID, MenuName, MenuDescription, MenuParentID, MenuURL, MenuIcon) VALUES (@id, @name, @d, @p, @u, @i)",
                "@id", id, "@name", name, "@d", "Description of " + name, "@p", parent, "@u", url, "@i", icon);
            return id;
        }

        public static Guid MenuRole(Guid menuId, Guid roleId, bool visible)
        {
            var id = Guid.NewGuid();
            Exec("INSERT INTO Membership.MenuRole (MenuRoleID, MenuID, RoleID, MenuRoleVisible) VALUES (@id, @m, @r, @v)",
                "@id", id, "@m", menuId, "@r", roleId, "@v", visible);
            return id;
        }

        public static Guid Entity(string name, Guid? parent, string modulo)
        {
            var id = Guid.NewGuid();
            Exec("INSERT INTO Membership.DomainEntity (DomainEntityID, DomainEntityName, DomainEntityDescription, DomainEntityParentID, DomainEntityAlias, Modulo) VALUES (@id, @name, @d, @p, @a, @m)",
                "@id", id, "@name", name, "@d", "Description of " + name, "@p", parent, "@a", "Alias of " + name, "@m", modulo);
            return id;
        }

        /// <summary>Adds an object of the entity and the role's permission on it.</summary>
        public static Guid ObjectRole(Guid entityId, Guid roleId, string objectName, bool enable, bool visible)
        {
            var objectId = Guid.NewGuid();
            var id = Guid.NewGuid();
            Exec("INSERT INTO Membership.DomainObject (DomainObjectID, DomainEntityID, DomainObjectName, DomainObjectDescription, DomainObjectAlias) VALUES (@o, @e, @name, @d, @a);" +
                 "INSERT INTO Membership.DomainObjectRole (DomainObjectRoleID, DomainObjectID, RoleID, DomainObjectRoleEnable, DomainObjectRoleVisible) VALUES (@id, @o, @r, @en, @v)",
                "@o", objectId, "@e", entityId, "@name", objectName, "@d", "Description of " + objectName, "@a", "Alias of " + objectName,
                "@id", id, "@r", roleId, "@en", enable, "@v", visible);
            return id;
        }
    }
}
