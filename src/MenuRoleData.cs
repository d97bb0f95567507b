/*
 * Changes the visibility of a menu-to-role link and lists the menu entries linked to a role, using
 * stored procedures in the Membership schema. The constructor hands a company ID to the base
 * class, whose _conn and Open, Close and CreateConnection helpers are used here. The list method
 * reads one of two row shapes chosen by its Draw flag. One shape carries a description and a
 * principal value; the other carries parent, URL and icon, each of which may be NULL.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Core.Domain.Membership;

#endregion

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class MenuRoleData<T> : BaseData<T, Guid>
        where T: MenuRole<Guid>
    {
        #region Constructor

        public MenuRoleData(Guid CompanyID) : base(CompanyID) { }

        #endregion

        /// <summary>
        /// Sends only the ID and the visibility flag, so the linked menu and role are not changed
        /// by this call.
        /// </summary>
        public override void Update(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] param = new SqlParameter[] {
                    new SqlParameter("@MenuRoleID", data.MenuRoleID),
                    new SqlParameter("@MenuRoleVisible", data.MenuRoleVisible)
                };

                SqlCommand cmd = new SqlCommand("Membership.prcMenuRole_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(param);

                int RETURN = cmd.ExecuteNonQuery();

                if (RETURN < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public GridResult<T> GetMenuRoleRbyRole(Guid RoleID, bool Draw, GridOptions gridOptions = null)
        {
            List<T> RETURN = new List<T>();
            int total = 0;

            SqlParameter[] param = new SqlParameter[] {
                new SqlParameter("@RoleID", RoleID),
                new SqlParameter("@Draw", Draw),
            };

            SqlDataReader dr = null;

            string query = string.Empty;

            if (gridOptions != null)
            {
                query = "Membership.GetMenuRoleRbyRolePaginado";
            }
            else
            {
                query = "Membership.GetMenuRoleRbyRole";
            }

            using (_conn)
            {
                // Brings the connection to a known state before Open: a closed connection goes
                // through CreateConnection first, and an open one is closed, so Open always starts
                // from closed.
                if (_conn.State == ConnectionState.Closed)
                    CreateConnection();

                if (_conn.State == ConnectionState.Open)
                    Close();

                Open();

                SqlCommand cmd = new SqlCommand(query, _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    // AddFilter's returned command replaces cmd. The @RoleID and @Draw parameters
                    // are added after it, to that returned command.
                    cmd = AddFilter(gridOptions, cmd);
                }

                cmd.Parameters.AddRange(param);

                dr = cmd.ExecuteReader();

                using (dr)
                {
                    if (dr.HasRows)
                    {
                        RETURN = new List<T>();

                        while (dr.Read())
                        {
                            T item = Activator.CreateInstance<T>();
                            Menu<Guid> item1 = new Menu<Guid> ();
                            Guid? MenuParent = null;
                            string URL = null;
                            string Icon = null;

                            // Rows read without Draw take MenuDescription and Principal as
                            // required values, so a NULL in either throws SqlNullValueException.
                            if (!Draw)
                            {
                                item.MenuRoleID = dr.GetSqlGuid(dr.GetOrdinal("MenuRoleID")).Value;
                                item.MenuRoleVisible = dr.GetSqlBoolean(dr.GetOrdinal("MenuRoleVisible")).Value;
                                item1.MenuID = dr.GetSqlGuid(dr.GetOrdinal("MenuID")).Value;
                                item1.MenuName = dr.GetSqlString(dr.GetOrdinal("MenuName")).Value;
                                item1.MenuDescription = dr.GetSqlString(dr.GetOrdinal("MenuDescription")).Value;
                                item.Menu = item1;
                                item.Principal = dr.GetSqlString(dr.GetOrdinal("Principal")).Value;
                            }
                            else
                            {
                                item.MenuRoleID = dr.GetSqlGuid(dr.GetOrdinal("MenuRoleID")).Value;
                                item.MenuRoleVisible = dr.GetSqlBoolean(dr.GetOrdinal("MenuRoleVisible")).Value;
                                item1.MenuID = dr.GetSqlGuid(dr.GetOrdinal("MenuID")).Value;
                                item1.MenuName = dr.GetSqlString(dr.GetOrdinal("MenuName")).Value;


                                // In the Draw branch, parent, URL and icon may be NULL. IsDBNull
                                // keeps them at null instead of throwing; for example, a row whose
                                // MenuParentID is NULL gives item1.MenuParentID = null.
                                if (!dr.IsDBNull(dr.GetOrdinal("MenuParentID")))
                                    MenuParent = dr.GetSqlGuid(dr.GetOrdinal("MenuParentID")).Value;

                                if (!dr.IsDBNull(dr.GetOrdinal("MenuURL")))
                                    URL = dr.GetSqlString(dr.GetOrdinal("MenuURL")).Value;

                                if (!dr.IsDBNull(dr.GetOrdinal("MenuIcon")))
                                    Icon = dr.GetSqlString(dr.GetOrdinal("MenuIcon")).Value;

                                item1.MenuParentID = MenuParent;
                                item1.MenuURL = URL;
                                item1.MenuIcon = Icon;

                                item.Menu = item1;
                            }

                            

                            if (gridOptions != null)
                            {
                                // Overwritten on each row, so Total is the Rows value of the last
                                // row read.
                                total = dr.GetSqlInt32(dr.GetOrdinal("Rows")).Value;
                            }

                            RETURN.Add(item);
                        }
                    }
                }
            }

            // With no rows, Data is the empty list created at the top and Total is 0.
            return new GridResult<T>()
            {
                Data = RETURN,
                Total = total
            };
        }
    }
}
