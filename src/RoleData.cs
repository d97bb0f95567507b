/*
 * Reads roles through Membership stored procedures. Get returns one role by ID, and GetList
 * returns all roles or a page of them with a total count. Each row becomes a T holding the role's
 * ID, name and description. The BaseData connection, whose base is built from the company ID given
 * to the constructor, is opened and disposed within each call.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Membership;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class RoleData<T> : BaseData<T, Guid> where T : Role<Guid>
    {
        public RoleData(Guid CompanyID) : base(CompanyID)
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
        /// Returns the first matching row, or a new T with default values when
        /// Membership.prcGetRole yields none, so it never returns null. RoleName and
        /// RoleDescription must be non-NULL, since SqlString.Value throws SqlNullValueException on
        /// NULL.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter param = new SqlParameter("@RoleID", identifer);
            SqlDataReader reader = null;
            T data = (T)Activator.CreateInstance(typeof(T));

            using (_conn)
            {
                base.Open();
                SqlCommand command = new SqlCommand("Membership.prcGetRole",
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
                            data.RoleID = reader.GetSqlGuid(reader.GetOrdinal("RoleID")).Value;
                            data.RoleName = reader.GetSqlString(reader.GetOrdinal("RoleName")).Value;
                            data.RoleDescription = reader.GetSqlString(reader.GetOrdinal("RoleDescription")).Value;
                            return data;
                        }
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// Runs prcGetRolePaginado with AddFilter's parameters when gridOptions is given, otherwise
        /// prcGetRoleList with no parameters.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            IList<T> dbResponse = new List<T>();
            int rows = 0;
            SqlDataReader reader = null;
            string store = string.Empty;
            if (gridOptions != null)
            {
                store = "Membership.prcGetRolePaginado";
            }
            else
            {
                store = "Membership.prcGetRoleList";
            }
            using (_conn)
            {
                base.Open();
                SqlCommand command = new SqlCommand(store, _conn);
                command.CommandType = CommandType.StoredProcedure;
                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }
                reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        // When no row comes back, Data stays the empty list from the start.
                        dbResponse = new List<T>();
                        while (reader.Read())
                        {
                            // Activator.CreateInstance needs a public parameterless constructor on
                            // T; the constraint doesn't enforce one, so a T without it throws
                            // MissingMethodException here.
                            T data = (T)Activator.CreateInstance(typeof(T));
                            data.RoleID = reader.GetSqlGuid(reader.GetOrdinal("RoleID")).Value;
                            data.RoleName = reader.GetSqlString(reader.GetOrdinal("RoleName")).Value;
                            data.RoleDescription = reader.GetSqlString(reader.GetOrdinal("RoleDescription")).Value;
                            if (gridOptions != null)
                            {
                                // Total is the Rows value of the last row read. A paged call whose
                                // rows carry Rows = 40 gives Total 40, and the unpaged call keeps
                                // Total at 0.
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
