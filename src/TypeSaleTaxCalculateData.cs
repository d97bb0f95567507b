/*
 * Saves and loads tax calculation settings through stored procedures: an add, a delete, an update,
 * a get by key, and a list that runs either a paginated or a full procedure. Each method opens the
 * instance's connection inside a using block, so the connection is disposed when the call ends.
 * Reads rebuild the linked tax type by calling a second data object for each row, and that object
 * holds its own connection. List results carry a total that only the paginated procedure supplies;
 * without grid options the total stays zero.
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
    public class TypeSaleTaxCalculateData<T, TST> :
        BaseData<T, Guid> where T : TypeSaleTaxCalculate<Guid> where TST : TypeSaleTax<Guid>
    {
        /// <summary>
        /// Separate data object that loads the tax type each calculation row points to. It holds
        /// its own connection, so its lookups can run while this object's reader is still open.
        /// </summary>
        private TypeSaleTaxData<TST> _TypeSaleTax = new TypeSaleTaxData<TST>();

        /// <summary>
        /// Takes the connection string named SinapsisCnx from configuration. If that entry is
        /// missing, reading ConnectionString on it throws at construction.
        /// </summary>
        public TypeSaleTaxCalculateData() :
                  base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {
        }

        /// <summary>
        /// Sends all six fields to the add procedure. It returns a new instance that carries only
        /// the key written back by the procedure, and every other property keeps its default, so a
        /// caller who needs the stored row must call Get.
        /// </summary>
        public override T Add(T data)
        {
            using (_conn)
            {
                Open();
                // data.TypeSaleTax must be set, because its key is read here.
                SqlParameter[] sqlParameter = {
                                                new SqlParameter("@TypeSaleTaxCalculateID", data.TypeSaleTaxCalculateID),
                                                new SqlParameter("@TypeSaleTaxID",data.TypeSaleTax.TypeSaleTaxID),
                                                new SqlParameter("@TypeSaleTaxCalculateOrigin",data.TypeSaleTaxCalculateOrigin),
                                                new SqlParameter("@TypeSaleTaxCalculateMarginalBase",data.TypeSaleTaxCalculateMarginalBase),
                                                new SqlParameter("@TypeSaleTaxCalculateRound",data.TypeSaleTaxCalculateRound),
                                                new SqlParameter("@TypeSaleTaxCalculateState",data.TypeSaleTaxCalculateState)
                                            };

                // InputOutput lets the key be sent in and lets the procedure write the stored key
                // into the same parameter, which is read back from Parameters[0] after execution.
                sqlParameter[0].Direction = ParameterDirection.InputOutput;

                var sqlCommand = new SqlCommand("IFF.prcTypeSaleTaxCalculate_ADD", _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                sqlCommand.Parameters.AddRange(sqlParameter);

                var _dataRow = Activator.CreateInstance<T>();

                // An affected-row count of one or more counts as success. Zero raises
                // ApplicationException, and no key is read.
                if (sqlCommand.ExecuteNonQuery() >= 1)
                {
                    _dataRow.TypeSaleTaxCalculateID = Guid.Parse(sqlCommand.Parameters[0].Value.ToString());
                } else throw new ApplicationException("The command of add contract doesn't work");

                return _dataRow;
            }
        }

        /// <summary>
        /// Deletes by key alone, and the other properties of data are ignored. If the procedure
        /// reports no affected row, for example for a key that does not exist, ApplicationException
        /// is thrown.
        /// </summary>
        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] sqlParameter = {
                                            new SqlParameter("@TypeSaleTaxCalculateID",data.TypeSaleTaxCalculateID)
                                            };

                var sqlCommand = new SqlCommand("IFF.prcTypeSaleTaxCalculate_DEL", _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                sqlCommand.Parameters.AddRange(sqlParameter);

                int result = sqlCommand.ExecuteNonQuery();

                if (result < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }
        /// <summary>
        /// Sends the same six parameters as Add, but all as plain inputs, so the key picks the row
        /// to change instead of coming back. ApplicationException is raised when no row is reported
        /// changed.
        /// </summary>
        public override void Update(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] sqlParameter = {
                                                new SqlParameter("@TypeSaleTaxCalculateID", data.TypeSaleTaxCalculateID),
                                                new SqlParameter("@TypeSaleTaxID",data.TypeSaleTax.TypeSaleTaxID),
                                                new SqlParameter("@TypeSaleTaxCalculateOrigin",data.TypeSaleTaxCalculateOrigin),
                                                new SqlParameter("@TypeSaleTaxCalculateMarginalBase",data.TypeSaleTaxCalculateMarginalBase),
                                                new SqlParameter("@TypeSaleTaxCalculateRound",data.TypeSaleTaxCalculateRound),
                                                new SqlParameter("@TypeSaleTaxCalculateState",data.TypeSaleTaxCalculateState)
                                            };

                var sqlCommand = new SqlCommand("IFF.prcTypeSaleTaxCalculate_UPD", _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                sqlCommand.Parameters.AddRange(sqlParameter);

                int result = sqlCommand.ExecuteNonQuery();

                if (result < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Loads one calculation by key. When the procedure returns no row, the caller gets a
        /// default-constructed instance rather than null, so a missing row shows up as an object
        /// whose properties keep their defaults.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter p = new SqlParameter("@TypeSaleTaxCalculateID", identifer);

            SqlDataReader myReader = null;

            var _dataRow = Activator.CreateInstance<T>();
            using (_conn)
            {
                Open();

                var myCommand = new SqlCommand("IFF.prcGetTypeSaleTaxCalculate", _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                myCommand.Parameters.Add(p);

                myReader = myCommand.ExecuteReader();
                using (myReader)
                {
                    if (myReader.HasRows)
                    {
                        // The return inside the loop means only the first row is mapped, even if
                        // the procedure yields more.
                        while (myReader.Read())
                        {
                            // Starts as an empty tax type, so a NULL tax key leaves TypeSaleTax as
                            // an empty object instead of null.
                            var _typeSaleTax = new TypeSaleTax<Guid>();
                            if (!myReader.IsDBNull(1))
                                _typeSaleTax = (TypeSaleTax<Guid>)_TypeSaleTax.Get(myReader.GetSqlGuid(1).Value);

                            // Columns are read by position, so the procedure must keep this order:
                            // key, tax key, origin, marginal base, round, state.
                            _dataRow.TypeSaleTaxCalculateID = myReader.GetSqlGuid(0).Value;
                            _dataRow.TypeSaleTax = _typeSaleTax;
                            // Origin, round and state are read through Value, which throws on a
                            // NULL column. Only the marginal base maps NULL to null.
                            _dataRow.TypeSaleTaxCalculateOrigin = myReader.GetSqlString(2).Value;
                            _dataRow.TypeSaleTaxCalculateMarginalBase = myReader.IsDBNull(3) ? (decimal?)null : myReader.GetSqlDecimal(3).Value;
                            _dataRow.TypeSaleTaxCalculateRound = myReader.GetSqlBoolean(4).Value;
                            _dataRow.TypeSaleTaxCalculateState = myReader.GetSqlBoolean(5).Value;

                            return _dataRow;
                        }
                    }
                }
            }

            return _dataRow;
        }

        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            int Rows = 0;
            var _dataRows = new List<T>();
            // Non-null grid options select the paginated procedure, and AddFilter fills its
            // parameters. Otherwise the full list procedure runs with no parameters.
            var StoreProcedure = (gridOptions != null) ? "IFF.prcGetTypeSaleTaxCalculatePaginado" : "IFF.prcGetTypeSaleTaxCalculateList";
            using (_conn)
            {
                Open();

                var myCommand = new SqlCommand(StoreProcedure, _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    myCommand = AddFilter(gridOptions, myCommand);
                }

                SqlDataReader myReader = myCommand.ExecuteReader();
                using (myReader)
                {
                    if (myReader.HasRows)
                    {
                        while (myReader.Read())
                        {
                            var _dataRow = Activator.CreateInstance<T>();
                            TypeSaleTax<Guid> _typeSaleTax = new TypeSaleTax<Guid>();

                            // Stays null when the column is NULL, so the row gets a null marginal
                            // base.
                            decimal? capital = null;
                            if (!myReader.IsDBNull(myReader.GetOrdinal("TypeSaleTaxCalculateMarginalBase")))
                                capital = myReader.GetSqlDecimal(myReader.GetOrdinal("TypeSaleTaxCalculateMarginalBase")).Value;

                            // Each row with a tax key costs one extra procedure call on the
                            // separate data object.
                            if (!myReader.IsDBNull(myReader.GetOrdinal("TypeSaleTaxID")))
                                _typeSaleTax = (TypeSaleTax<Guid>)_TypeSaleTax.Get(myReader.GetSqlGuid(myReader.GetOrdinal("TypeSaleTaxID")).Value);

                            // The nested Get disposes that object's connection when its using
                            // block ends. This gives the shared _TypeSaleTax a connection again
                            // before the next row's lookup.
                            _TypeSaleTax.CreateConnection();

                            // Here columns are read by name, unlike in Get, so the column order of
                            // the list procedures does not matter.
                            _dataRow.TypeSaleTaxCalculateID = myReader.GetSqlGuid(myReader.GetOrdinal("TypeSaleTaxCalculateID")).Value;
                            _dataRow.TypeSaleTax = _typeSaleTax;
                            _dataRow.TypeSaleTaxCalculateOrigin = myReader.GetSqlString(myReader.GetOrdinal("TypeSaleTaxCalculateOrigin")).Value;
                            _dataRow.TypeSaleTaxCalculateMarginalBase = capital;
                            _dataRow.TypeSaleTaxCalculateRound = myReader.GetSqlBoolean(myReader.GetOrdinal("TypeSaleTaxCalculateRound")).Value;
                            _dataRow.TypeSaleTaxCalculateState = myReader.GetSqlBoolean(myReader.GetOrdinal("TypeSaleTaxCalculateState")).Value;
                            if (gridOptions != null)
                            {
                                // Every row of the paginated result carries the overall count, and
                                // the value from the last row read is kept. Example: a page of 10
                                // rows that each report Rows = 57 gives Data with 10 items and
                                // Total 57.
                                Rows = myReader.GetSqlInt32(myReader.GetOrdinal("Rows")).Value;
                            }
                            _dataRows.Add(_dataRow);
                        }
                    }
                }
            }

            // Without grid options Total stays 0 even when rows come back. An empty result gives
            // an empty list with Total 0.
            return new GridResult<T>()
            {
                Data = _dataRows,
                Total = Rows
            };
        }
    }
}
