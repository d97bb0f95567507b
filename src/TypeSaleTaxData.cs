/*
 * Saves and loads tax types (name, percent, state, default flag) through stored procedures, in the
 * same pattern as the calculation data object. Each call opens the connection inside a using
 * block, so it is disposed when the call returns. GetList checks the connection state first and
 * calls CreateConnection when the state is Closed, then opens it if needed. Add returns an object
 * that holds only the new key, Get returns a default object when no row matches, and GetList
 * returns rows plus a total that only the paginated procedure supplies.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class TypeSaleTaxData<T> :
        BaseData<T, Guid> where T : TypeSaleTax<Guid>
    {

        /// <summary>
        /// Reads the same named connection string as the calculation data object. Each instance
        /// owns one connection.
        /// </summary>
        public TypeSaleTaxData()
            : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {
        }

        /// <summary>
        /// Sends name, percent and state with the key. TypeSaleTaxDefault is not a parameter, so
        /// Add and Update never set it. The returned instance carries only the key written back by
        /// the procedure.
        /// </summary>
        public override T Add(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] sqlParameter = {
                                                new SqlParameter("@TypeSaleTaxID", data.TypeSaleTaxID),
                                                new SqlParameter("@TypeSaleTaxName",data.TypeSaleTaxName),
                                                new SqlParameter("@TypeSaleTaxPercent",data.TypeSaleTaxPercent),
                                                new SqlParameter("@TypeSaleTaxState",data.TypeSaleTaxState)
                                            };

                // InputOutput lets the procedure write the stored key into this parameter, which
                // is read back after execution.
                sqlParameter[0].Direction = ParameterDirection.InputOutput;

                var sqlCommand = new SqlCommand("IFF.prcTypeSaleTax_ADD", _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                sqlCommand.Parameters.AddRange(sqlParameter);

                var _dataRow = Activator.CreateInstance<T>();

                // Success means at least one affected row. Zero raises ApplicationException before
                // any key is read.
                if (sqlCommand.ExecuteNonQuery() >= 1)
                {
                    _dataRow.TypeSaleTaxID = Guid.Parse(sqlCommand.Parameters[0].Value.ToString());
                }
                else throw new ApplicationException("The command of add contract doesn't work");

                return _dataRow;
            }
        }

        /// <summary>
        /// Deletes by key alone. ApplicationException is thrown when no row is reported deleted.
        /// </summary>
        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] sqlParameter = {
                                            new SqlParameter("@TypeSaleTaxID",data.TypeSaleTaxID)
                                            };

                var sqlCommand = new SqlCommand("IFF.prcTypeSaleTax_DEL", _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                sqlCommand.Parameters.AddRange(sqlParameter);

                int result = sqlCommand.ExecuteNonQuery();

                if (result < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }
        /// <summary>
        /// Uses the same four parameters as Add, but as plain inputs, so the key picks the row. A
        /// zero affected-row count raises ApplicationException.
        /// </summary>
        public override void Update(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] sqlParameter = {
                                                new SqlParameter("@TypeSaleTaxID", data.TypeSaleTaxID),
                                                new SqlParameter("@TypeSaleTaxName",data.TypeSaleTaxName),
                                                new SqlParameter("@TypeSaleTaxPercent",data.TypeSaleTaxPercent),
                                                new SqlParameter("@TypeSaleTaxState",data.TypeSaleTaxState)
                                            };

                var sqlCommand = new SqlCommand("IFF.prcTypeSaleTax_UPD", _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                sqlCommand.Parameters.AddRange(sqlParameter);

                int result = sqlCommand.ExecuteNonQuery();

                if (result < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Loads one tax type by key. When the procedure returns no row, a default-constructed
        /// instance comes back instead of null.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter p = new SqlParameter("@TypeSaleTaxID", identifer);

            SqlDataReader myReader = null;

            var _dataRow = Activator.CreateInstance<T>();
            using (_conn)
            {
                Open();

                var myCommand = new SqlCommand("IFF.prcGetTypeSaleTax", _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                myCommand.Parameters.Add(p);

                myReader = myCommand.ExecuteReader();
                using (myReader)
                {
                    if (myReader.HasRows)
                    {
                        while (myReader.Read())
                        {
                            // Columns are read by position in the order key, name, percent, state,
                            // default, and every one goes through Value, so a NULL in any of them
                            // throws.
                            _dataRow.TypeSaleTaxID = myReader.GetSqlGuid(0).Value;
                            _dataRow.TypeSaleTaxName = myReader.GetSqlString(1).Value;
                            _dataRow.TypeSaleTaxPercent = myReader.GetSqlDecimal(2).Value;
                            _dataRow.TypeSaleTaxState = myReader.GetSqlBoolean(3).Value;
                            _dataRow.TypeSaleTaxDefault = myReader.GetSqlBoolean(4).Value;

                            // Returning inside the loop maps only the first row.
                            return _dataRow;
                        }
                    }
                }
            }

            return _dataRow;
        }

        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            var _dataRows = new List<T>();
            int Rows = 0;
            SqlDataReader myReader = null;
            var StoreProcedure = string.Empty;

            // Grid options pick the paginated procedure, whose parameters AddFilter adds further
            // down. Otherwise the unparameterised list procedure runs.
            if (gridOptions != null)
            {
                StoreProcedure = "IFF.prcGetTypeSaleTaxPaginado";
            }
            else
            {
                StoreProcedure = "IFF.prcGetTypeSaleTaxList";
            }

            using (_conn)
            {
                // A disposed SqlConnection reports Closed, so a connection used by an earlier call
                // gets CreateConnection before it is opened.
                if (_conn.State == ConnectionState.Closed)
                {
                    CreateConnection();
                }
                // Open runs only when the state is not already Open, so a connection that is still
                // open is reused as it is.
                if (_conn.State != ConnectionState.Open)
                {
                    Open();
                }

                var myCommand = new SqlCommand(StoreProcedure, _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    myCommand = AddFilter(gridOptions, myCommand);
                }

                myReader = myCommand.ExecuteReader();
                using (myReader)
                {
                    if (myReader.HasRows)
                    {
                        while (myReader.Read())
                        {
                            var _dataRow = Activator.CreateInstance<T>();
                            // Read by column name, so the list procedures may return these columns
                            // in any order. The default flag is mapped here, although Add and
                            // Update do not send it.
                            _dataRow.TypeSaleTaxID = myReader.GetSqlGuid(myReader.GetOrdinal("TypeSaleTaxID")).Value;
                            _dataRow.TypeSaleTaxName = myReader.GetSqlString(myReader.GetOrdinal("TypeSaleTaxName")).Value;
                            _dataRow.TypeSaleTaxPercent = myReader.GetSqlDecimal(myReader.GetOrdinal("TypeSaleTaxPercent")).Value;
                            _dataRow.TypeSaleTaxState = myReader.GetSqlBoolean(myReader.GetOrdinal("TypeSaleTaxState")).Value;
                            _dataRow.TypeSaleTaxDefault = myReader.GetSqlBoolean(myReader.GetOrdinal("TypeSaleTaxDefault")).Value;
                            if (gridOptions != null)
                            {
                                // Each paginated row carries the overall count, and the last row's
                                // value becomes Total.
                                Rows = myReader.GetSqlInt32(myReader.GetOrdinal("Rows")).Value;
                            }
                            _dataRows.Add(_dataRow);
                        }
                    }
                }
            }

            // Total is 0 when no grid options were given or no rows came back, and Data is then an
            // empty list, not null.
            return new GridResult<T>()
            {
                Data = _dataRows,
                Total = Rows
            };
        }
    }
}
