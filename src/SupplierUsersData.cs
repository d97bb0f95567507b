/*
 * Maps supplier-user link records (a parent supplier, a user supplier and an active flag) to and
 * from SQL Server, calling one stored procedure per operation over the connection string named
 * "SBSSupplier". Each method runs inside a using block on the inherited _conn field, so the
 * connection is disposed when the call returns. Write methods fill SqlParameter arrays from the
 * entity and treat a row count below one as failure. Read methods build fresh T instances from a
 * SqlDataReader and, for list calls, wrap them in a GridResult whose Total is read from a "Rows"
 * column only when paging options are given.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// The new() constraint lets every read and Add build result objects with new T().
    /// </summary>
    public class SupplierUsersData<T> : BaseData<T, Guid> where T : SupplierUsers<Guid>, new()
    {
        /// <summary>
        /// The connection is created once per instance and handed to BaseData; the methods below
        /// all work on that single connection.
        /// </summary>
        public SupplierUsersData() : base(conn: new SqlConnection(ConfigurationManager.ConnectionStrings["SBSSupplier"].ConnectionString))
        { }

        public override T Add(T data)
        {
            // Disposing _conn here ends the connection's use at the end of this call, whether the
            // procedure succeeds or throws.
            using (_conn)
            {
                Open();

                SqlParameter[] parameters = new SqlParameter[]
                {
                    new SqlParameter("@SupplierUsersID", data.SupplierUsersID),
                    new SqlParameter("@SupplierParentID", data.SupplierParent.SupplierID),
                    new SqlParameter("@SupplierUserID", data.SupplierUser.SupplierID),
                    new SqlParameter("@IsActive", data.IsActive)

                };
                // InputOutput lets the procedure write the stored ID back into the first
                // parameter, which is read after execution.
                parameters[0].Direction = ParameterDirection.InputOutput;

                SqlCommand cmd = new SqlCommand("Supplier.prcSupplierUsers_ADD", connection: _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameters);

                T response = new T();
                // ExecuteNonQuery returns the number of affected rows, or -1 when the procedure
                // suppresses row counts, so -1 falls into the failure branch.
                int result = cmd.ExecuteNonQuery();
                if (result >= 1)
                {
                    // The returned object carries only the ID from the output parameter; parent,
                    // user and IsActive keep their defaults and are not copied from data.
                    response.SupplierUsersID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return response;

            }
        }

        public override void Delete(T data)
        {
            using (_conn)
            {
                // Unlike Add and Update, Delete checks the state first: a Closed connection is
                // rebuilt through CreateConnection before Open is called.
                if (_conn.State == ConnectionState.Closed)
                    base.CreateConnection();
                if (_conn.State != ConnectionState.Open)
                    base.Open();
                // Only the SupplierUsersID identifies the row to remove; the other fields of data
                // are not sent.
                SqlParameter[] _params = new SqlParameter[]
                {
                    new SqlParameter("@SupplierUsersID", data.SupplierUsersID),
                };

                SqlCommand cmd = new SqlCommand("Supplier.prcSupplierUsers_DEL", connection: _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(_params);
                int result = cmd.ExecuteNonQuery();
                // Zero affected rows, for example an ID that no longer exists, raises
                // ApplicationException with the same message Add and Update use.
                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override void Update(T data)
        {
            using (_conn)
            {
                Open();

                // Same four parameters as Add, but all are input-only, so the ID in data must
                // already match a stored row.
                SqlParameter[] parameters = new SqlParameter[]
                {
                    new SqlParameter("@SupplierUsersID", data.SupplierUsersID),
                    new SqlParameter("@SupplierParentID", data.SupplierParent.SupplierID),
                    new SqlParameter("@SupplierUserID", data.SupplierUser.SupplierID),
                    new SqlParameter("@IsActive", data.IsActive)

                };

                SqlCommand cmd = new SqlCommand("Supplier.prcSupplierUsers_UPD", connection: _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameters);
                int result = cmd.ExecuteNonQuery();
                // Throws when no row was changed, so an update with an unknown ID surfaces as an
                // exception rather than being ignored.
                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");

            }
        }

        public override T Get(Guid identifer)
        {
            SqlParameter supplierId = new SqlParameter("@SupplierID", identifer);
            SqlDataReader dr = null;
            T response = new T();
            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand("Supplier.prcGetSupplierUsersBySupplier", connection: _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(supplierId);
                dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            Supplier<Guid> supplierParent = new Supplier<Guid>();
                            Supplier<Guid> supplierUser = new Supplier<Guid>();

                            // Columns are read by position: 0 link ID, 1 parent ID, 2 user ID, 3
                            // active flag. Calling Value on a SQL NULL in any of them throws
                            // SqlNullValueException.
                            response.SupplierUsersID = dr.GetSqlGuid(0).Value;
                            supplierParent.SupplierID = dr.GetSqlGuid(1).Value;
                            supplierUser.SupplierID = dr.GetSqlGuid(2).Value;
                            response.IsActive = dr.GetSqlBoolean(3).Value;
                            response.SupplierParent = supplierParent;
                            response.SupplierUser = supplierUser;

                            return response;
                        }
                    }
                }
            }
            return response;
        }

        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            IList<T> response = new List<T>();
            int rowCount = 0;

            // Non-null options select the paged procedure, whose result set must include a "Rows"
            // column; the unpaged one is called with no parameters.
            string storeName = (gridOptions != null) ? "Supplier.prcGetSupplierUsersPaginado"
                                                     : "Supplier.prcGetSupplierUsersList";
            using (_conn)
            {

                Open();

                SqlCommand cmd = new SqlCommand(storeName, connection: _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    // AddFilter returns the command with the paging options attached, and that
                    // returned command replaces cmd.
                    cmd = base.AddFilter(gridOptions, cmd);
                }

                SqlDataReader dr = cmd.ExecuteReader();

                using (dr)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            T obj = new T();

                            // Only the link ID, column 0, is filled; parent, user and IsActive are
                            // left at their defaults in list results.
                            obj.SupplierUsersID = dr.GetSqlGuid(0).Value;

                            if (gridOptions != null)
                            {
                                // Every row carries the same total, so overwriting rowCount on
                                // each row leaves the last row's value. Without options Total
                                // stays 0 even when rows are returned.
                                rowCount = dr.GetSqlInt32(dr.GetOrdinal("Rows")).Value;
                            }

                            response.Add(obj);
                        }
                    }
                }
            }
            return new GridResult<T>
            {
                Data = response,
                Total = rowCount
            };
        }


        public GridResult<T> GetListByIdOptionTwo(Guid identifer, GridOptions gridOptions = null)
        {
            IList<T> response = new List<T>();
            int rowCount = 0;

            SqlParameter supplierId = new SqlParameter("@SupplierID", identifer);

            string storeName = (gridOptions != null) ? "Supplier.prcGetSupplierUsersBySupplierParentPaginado"
                                                     : "Supplier.prcGetSupplierUsersBySupplierParent";
            using (_conn)
            {

                Open();

                SqlCommand cmd = new SqlCommand(storeName, connection: _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    cmd = base.AddFilter(gridOptions, cmd);
                }

                // The supplier parameter is added after AddFilter, so it appears after any filter
                // parameters in the collection; stored procedure parameters are matched by name.
                cmd.Parameters.Add(supplierId);

                SqlDataReader dr = cmd.ExecuteReader();

                using (dr)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            T obj = new T();

                            Supplier<Guid> supplierParent = new Supplier<Guid>();
                            Supplier<Guid> supplierUser = new Supplier<Guid>();

                            // Columns are looked up by name, so the procedure's column order does
                            // not matter, but each named column must exist or GetOrdinal throws
                            // IndexOutOfRangeException.
                            obj.SupplierUsersID = dr.GetSqlGuid(dr.GetOrdinal("SupplierUsersID")).Value;
                            supplierParent.SupplierID = dr.GetSqlGuid(dr.GetOrdinal("SupplierParentID")).Value;
                            supplierUser.SupplierID = dr.GetSqlGuid(dr.GetOrdinal("SupplierUserID")).Value;
                            obj.IsActive = dr.GetSqlBoolean(dr.GetOrdinal("IsActive")).Value;
                            obj.SupplierParent = supplierParent;
                            obj.SupplierUser = supplierUser;
                            if (gridOptions != null)
                            {
                                rowCount = dr.GetSqlInt32(dr.GetOrdinal("Rows")).Value;
                            }

                            response.Add(obj);
                        }
                    }
                }
            }
            return new GridResult<T>
            {
                Data = response,
                Total = rowCount
            };
        }

        /// <summary>
        /// Returns links for one supplier with only SupplierUsersID filled, paged when options are
        /// given.
        /// </summary>
        public GridResult<T> GetListPaginadoById(Guid Id, GridOptions gridOptions = null)
        {
            IList<T> response = new List<T>();
            int rowCount = 0;


            SqlParameter[] _params = new SqlParameter[]
            {
                new SqlParameter("@SupplierID", Id),
            };

            using (_conn)
            {

                Open();

                string storeName = (gridOptions != null) ? "Supplier.prcGetSupplierUsersPaginadoBySupplierPaginado"
                                                         : "Supplier.prcGetSupplierUsersPaginadoBySupplier";
                SqlCommand cmd = new SqlCommand(storeName, connection: _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                // The command returned by AddFilter is not assigned back here, unlike the other
                // list methods.
                if (gridOptions != null)
                    AddFilter(gridOptions, cmd);
                cmd.Parameters.AddRange(_params);

                SqlDataReader dr = cmd.ExecuteReader();

                using (dr)
                {
                    if (dr.HasRows)
                    {
                        response = new List<T>();
                        while (dr.Read())
                        {
                            T obj = new T();
                            Category<Guid> category_items = new Category<Guid>();

                            // Only the ID column is read; the result rows carry no parent, user or
                            // active flag.
                            obj.SupplierUsersID = dr.GetSqlGuid(dr.GetOrdinal("SupplierUsersID")).Value;


                            if (gridOptions != null)
                            {
                                rowCount = dr.GetSqlInt32(dr.GetOrdinal("Rows")).Value;
                            }

                            response.Add(obj);
                        }
                    }
                }
            }
            return new GridResult<T>
            {
                Data = response,
                Total = rowCount
            };
        }

        public GridResult<T> GetListByOtherValues(Guid identifer, Guid identifer3 = default(Guid), string identifer2 = null, GridOptions gridOptions = null)
        {
            IList<T> response = new List<T>();
            int rowCount = 0;


            SqlParameter[] _params = new SqlParameter[]
            {
                new SqlParameter("@SupplierID", identifer),
                new SqlParameter("@Email", identifer2)
            };

            using (_conn)
            {

                Open();

                string storeName = (gridOptions != null) ? "Supplier.prcGetSupplierUsersBySupplierParentPaginado"
                                                         : "Supplier.prcGetSupplierUsersBySupplierParent";
                SqlCommand cmd = new SqlCommand(storeName, connection: _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    cmd = base.AddFilter(gridOptions, cmd);
                }

                // Both @SupplierID and @Email are sent on every call, including when identifer2 is
                // null.
                cmd.Parameters.AddRange(_params);

                SqlDataReader dr = cmd.ExecuteReader();

                using (dr)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            T obj = new T();

                            Supplier<Guid> supplierParent = new Supplier<Guid>();
                            Supplier<Guid> supplierUser = new Supplier<Guid>();

                            obj.SupplierUsersID = dr.GetSqlGuid(dr.GetOrdinal("SupplierUsersID")).Value;
                            supplierParent.SupplierID = dr.GetSqlGuid(dr.GetOrdinal("SupplierParentID")).Value;
                            supplierUser.SupplierID = dr.GetSqlGuid(dr.GetOrdinal("SupplierUserID")).Value;
                            obj.IsActive = dr.GetSqlBoolean(dr.GetOrdinal("IsActive")).Value;
                            obj.SupplierParent = supplierParent;
                            obj.SupplierUser = supplierUser;
                            // As in the other list methods, Total is the "Rows" value of the last
                            // row read, and stays 0 when options are null or no rows come back.
                            if (gridOptions != null)
                            {
                                rowCount = dr.GetSqlInt32(dr.GetOrdinal("Rows")).Value;
                            }

                            response.Add(obj);
                        }
                    }
                }
            }
            return new GridResult<T>
            {
                Data = response,
                Total = rowCount
            };
        }

    }
}
