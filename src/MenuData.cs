/*
 * Reads menu items through Membership stored procedures. Get loads one menu by ID, and two
 * GetChildren overloads return the children for a role and menu ID. One overload streams lazily as
 * an IEnumerable; the other collects into a GridResult with optional paging. Nullable columns
 * (parent ID, URL, icon) are checked with IsDBNull before they are read. Every method uses the
 * _conn inherited from BaseData inside a using block, so each call disposes it.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Membership;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class MenuData<T> : BaseData<T, Guid> where T : Menu<Guid>
    {
        /// <summary>
        /// Builds the connection from the "SinapsisCnx" connection string; a missing entry makes
        /// the lookup return null and the constructor throw.
        /// </summary>
        public MenuData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {

        }
        public override T Add(T data)
        {
            throw new NotImplementedException();
        }

        public override void Delete(T data)
        {
            throw new NotImplementedException();
        }

        public override void Update(T data)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the first row of Membership.prcGetMenu, or a new T with default values when
        /// there is no row, so it never returns null. URL and icon aren't read here, and
        /// MenuParentID is assigned only when its column is not NULL.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter param = new SqlParameter("@MenuID", identifer);
            SqlDataReader reader = null;
            T data = (T)Activator.CreateInstance(typeof(T));

            using (_conn)
            {
                base.Open();
                SqlCommand command = new SqlCommand("Membership.prcGetMenu",
                                                    _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(param);
                reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            data.MenuID = reader.GetSqlGuid(reader.GetOrdinal("MenuID")).Value;
                            data.MenuName = reader.GetSqlString(reader.GetOrdinal("MenuName")).Value;
                            data.MenuDescription = reader.GetSqlString(reader.GetOrdinal("MenuDescription")).Value;
                            if (!reader.IsDBNull(reader.GetOrdinal("MenuParentID"))) data.MenuParentID = reader.GetSqlGuid(reader.GetOrdinal("MenuParentID")).Value;
                            return data;
                        }
                    }
                }
            }
            return data;
        }

        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This is an iterator, so no SQL runs until the caller starts enumerating. The connection
        /// and reader stay open until enumeration ends or the enumerator is disposed. foreach does
        /// that disposal; a hand-driven enumerator must be disposed to release _conn. A
        /// two-argument call binds to this overload, because C# prefers a candidate that needs no
        /// default arguments; GetChildren(role, menu, null) selects the GridResult overload
        /// instead.
        /// </summary>
        public IEnumerable<T> GetChildren(Guid RoleID, Guid MenuID)
        {
            SqlParameter[] param = { new SqlParameter("@RoleID", RoleID), new SqlParameter("@MenuID", MenuID) };
            using (_conn)
            {
                if (_conn.State == ConnectionState.Closed)
                {//cuando se reabre el patron singlenton no se crea la conexion, entonces la creamos manualmente
                    CreateConnection();
                }
                if (_conn.State == ConnectionState.Open)
                {
                    Close();
                }
                base.Open();
                SqlCommand command = new SqlCommand("Membership.GetMenuChildren", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(param);
                // Allows 180 seconds instead of the default 30 before the command times out with a
                // SqlException.
                command.CommandTimeout = 180;
                SqlDataReader reader = command.ExecuteReader();
                using (reader)
                {

                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {

                            T data = (T)Activator.CreateInstance(typeof(T));
                            // Nullable columns are read into locals that start as null, so a NULL
                            // parent, URL or icon leaves the property null.
                            Guid? parent = null;
                            string url = null;
                            string icon = null;

                            data.MenuID = reader.GetSqlGuid(reader.GetOrdinal("MenuID")).Value;
                            data.MenuName = reader.GetSqlString(reader.GetOrdinal("MenuName")).Value;
                            data.MenuDescription = reader.GetSqlString(reader.GetOrdinal("MenuDescription")).Value;

                            if (!reader.IsDBNull(reader.GetOrdinal("MenuParentID"))) parent = reader.GetSqlGuid(reader.GetOrdinal("MenuParentID")).Value;
                            if (!reader.IsDBNull(reader.GetOrdinal("MenuURL"))) url = reader.GetSqlString(reader.GetOrdinal("MenuURL")).Value;
                            if (!reader.IsDBNull(reader.GetOrdinal("MenuIcon"))) icon = reader.GetSqlString(reader.GetOrdinal("MenuIcon")).Value;
                            data.MenuParentID = parent;
                            data.MenuURL = url;
                            data.MenuIcon = icon;
                            // Each item is handed to the caller while the reader is still on its
                            // row, and the loop resumes on the caller's next MoveNext.
                            yield return data;
                            parent = null;
                            url = null;
                            icon = null;
                        }
                    }
                }
            }
        }
        public GridResult<T> GetChildren(Guid RoleID, Guid MenuID, GridOptions gridOptions = null)
        {
            IList<T> dbResponse = new List<T>();
            int rows = 0;
            SqlParameter[] param = {new SqlParameter("@RoleID",RoleID)
                                    ,new SqlParameter("@MenuID",MenuID) };
            SqlDataReader reader = null;
            string store = string.Empty;
            if (gridOptions != null)
            {
                store = "Membership.GetMenuChildren_Paginado";
            }
            else
            {
                store = "Membership.GetMenuChildren";
            }
            using (_conn)
            {
                if (_conn.State == ConnectionState.Closed)
                {//cuando se reabre el patron singlenton no se crea la conexion, entonces la creamos manualmente
                    CreateConnection();
                }
                if (_conn.State == ConnectionState.Open)
                {
                    Close();
                }
                base.Open();
                SqlCommand command = new SqlCommand(store, _conn);
                command.CommandType = CommandType.StoredProcedure;
                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }
                command.Parameters.AddRange(param);
                command.CommandTimeout = 180;
                reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        // With no rows, Data is the empty list made at the start, not null.
                        dbResponse = new List<T>();
                        while (reader.Read())
                        {

                            T data = (T)Activator.CreateInstance(typeof(T));
                            Guid? parent = null;
                            string url = null;
                            string icon = null;

                            data.MenuID = reader.GetSqlGuid(reader.GetOrdinal("MenuID")).Value;
                            data.MenuName = reader.GetSqlString(reader.GetOrdinal("MenuName")).Value;
                            data.MenuDescription = reader.GetSqlString(reader.GetOrdinal("MenuDescription")).Value;
                            if (!reader.IsDBNull(reader.GetOrdinal("MenuParentID"))) parent = reader.GetSqlGuid(reader.GetOrdinal("MenuParentID")).Value;
                            if (!reader.IsDBNull(reader.GetOrdinal("MenuURL"))) url = reader.GetSqlString(reader.GetOrdinal("MenuURL")).Value;
                            if (!reader.IsDBNull(reader.GetOrdinal("MenuIcon"))) icon = reader.GetSqlString(reader.GetOrdinal("MenuIcon")).Value;
                            data.MenuParentID = parent;
                            data.MenuURL = url;
                            data.MenuIcon = icon;
                            if(gridOptions!=null)
                            {
                                // In paged mode Total comes from the Rows column of the last row
                                // read. Unpaged it stays 0, so 12 children returned without grid
                                // options still give Total 0.
                                rows = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            dbResponse.Add(data);
                        }
                    }
                }

            }
            return new GridResult<T>() { Data = dbResponse, Total = rows };
        }


    }
}
