/*
 * Persists and reads ContractStatus records of type T through IFF stored procedures. Add and
 * Update send only the ID, name and default flag, whereas Get and GetList read the full row,
 * including the order value and the Read, Agree, Disagree, Closed and Cancel flags. Writes throw
 * ApplicationException when no row is affected. Get maps columns by position and GetList maps them
 * by name, choosing a paged or full procedure depending on the grid options. Every method disposes
 * _conn through a using block, and Update first adjusts the connection state through base calls
 * before opening.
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
    /// <summary>
    /// T must derive from ContractStatus&lt;Guid&gt; and also have a public parameterless
    /// constructor, because Activator.CreateInstance&lt;T&gt;() creates every result and throws
    /// MissingMethodException otherwise.
    /// </summary>
    public class ContractStatusData<T> : BaseData<T, Guid> where T : ContractStatus<Guid>
    {
        /// <summary>
        /// Builds the connection from the SinapsisCnx configuration entry; if that entry is absent,
        /// reading ConnectionString on the null result throws during construction.
        /// </summary>
        public ContractStatusData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {
        }
        public override T Add(T data)
        {
            using (_conn)
            {
                this.Open();
                SqlParameter[] parameter =
                {
                 new SqlParameter("@ContractStatusID", data.ContractStatusID),
                 new SqlParameter("@ContractStatusName", data.ContractStatusName),
                 new SqlParameter("@ContractStatusDefault", data.ContractStatusDefault),
                };

                // The procedure can write the stored ID back through this InputOutput parameter;
                // it is read from Parameters[0] after execution.
                parameter[0].Direction = ParameterDirection.InputOutput;

                SqlCommand cmd = new SqlCommand("IFF.prcContractStatus_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameter);
                // A fresh T is returned, so the caller gets only the stored ContractStatusID and
                // none of the other values from data.
                var result = Activator.CreateInstance<T>();

                // An affected-row count of zero, or -1 when counts are suppressed, leads to the
                // exception.
                if (cmd.ExecuteNonQuery() > 0)
                {
                    // The output value is converted to text and parsed, so both Guid and string
                    // forms come back as a Guid.
                    result.ContractStatusID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return result;

            }

        }
        public override void Delete(T data)
        {
            using (_conn)
            {
                this.Open();
                SqlParameter[] parameter =
                {
                 new SqlParameter("@ContractStatusID", data.ContractStatusID)
                   };

                SqlCommand cmd = new SqlCommand("IFF.prcContractStatus_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameter);

                var rows_ok = cmd.ExecuteNonQuery();
                // An ID with no matching row affects zero rows and throws, so callers can tell a
                // delete that removed nothing.
                if (rows_ok < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }
        public override void Update(T data)
        {
            using (_conn)
            {
                // The two checks run in sequence: a Closed connection first goes to
                // base.CreateConnection, and if it is Open by the second test it goes to
                // base.Close, all before this.Open runs.
                if (_conn.State == ConnectionState.Closed) base.CreateConnection();
                if (_conn.State == ConnectionState.Open) base.Close();
                
                this.Open();
                // Only the name and the default flag are written; the order value and the other
                // flags that Get and GetList read are not part of this call.
                SqlParameter[] parameter =
                {
                 new SqlParameter("@ContractStatusID", data.ContractStatusID),
                 new SqlParameter("@ContractStatusName", data.ContractStatusName),
                 new SqlParameter("@ContractStatusDefault", data.ContractStatusDefault),
                };

                SqlCommand cmd = new SqlCommand("IFF.prcContractStatus_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameter);

                var rows_ok = cmd.ExecuteNonQuery();
                if (rows_ok < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }
        public override T Get(Guid identifer)
        {
            SqlParameter ContractStatusID = new SqlParameter("@ContractStatusID", identifer);
            SqlDataReader dr = null;
            var result = Activator.CreateInstance<T>();
            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand("IFF.prcGetcontractstatus", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(ContractStatusID);

                // Columns are read by position 0 through 8 in the order assigned below, so the
                // procedure's column order must match exactly.
                dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        // There is no return inside the loop, so every row is read and the last
                        // row's values remain in result.
                        while (dr.Read())
                        {
                            result.ContractStatusID = dr.GetSqlGuid(0).Value;
                            result.ContractStatusName = dr.GetSqlString(1).Value;
                            result.ContractStatusOrder = dr.GetSqlInt32(2).Value;
                            // GetSqlBoolean(...).Value throws SqlNullValueException when the
                            // column is NULL, so every flag column must hold a value.
                            result.ContractStatusDefault = dr.GetSqlBoolean(3).Value;
                            result.ContractStatusRead = dr.GetSqlBoolean(4).Value;
                            result.ContractStatusAgree = dr.GetSqlBoolean(5).Value;
                            result.ContractStatusDisagree = dr.GetSqlBoolean(6).Value;
                            result.ContractStatusClosed = dr.GetSqlBoolean(7).Value;
                            result.ContractStatusCancel = dr.GetSqlBoolean(8).Value;

                        }
                    }
                }


            }
            // With no rows, the T created at the top is returned with all fields at their defaults
            // rather than null.
            return result;
        }
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            List<T> result = new List<T>();
            int total = 0;

            string spName = string.Empty;
            // Grid options choose the paged procedure and also enable the filter parameters and
            // the Rows total below.
            if (gridOptions != null)
                spName = "IFF.prcGetContractStatusPaginado";
            else
                spName = "IFF.prcGetContractStatusList";

            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand(spName, _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    cmd = base.AddFilter(gridOptions, cmd);
                }

                SqlDataReader dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        // No new list is created here, so an empty result still returns the empty
                        // list made at the top rather than null.
                        while (dr.Read())
                        {
                            var objectContract = Activator.CreateInstance<T>();
                            // Name-based lookups make this mapping independent of column order,
                            // unlike the positional reads in Get.
                            objectContract.ContractStatusID = dr.GetSqlGuid(dr.GetOrdinal("ContractStatusID")).Value;
                            objectContract.ContractStatusName = dr.GetSqlString(dr.GetOrdinal("ContractStatusName")).Value;
                            objectContract.ContractStatusOrder = dr.GetSqlInt32(dr.GetOrdinal("ContractStatusOrder")).Value;
                            objectContract.ContractStatusDefault = dr.GetSqlBoolean(dr.GetOrdinal("ContractStatusDefault")).Value;
                            objectContract.ContractStatusRead = dr.GetSqlBoolean(dr.GetOrdinal("ContractStatusRead")).Value;
                            objectContract.ContractStatusAgree = dr.GetSqlBoolean(dr.GetOrdinal("ContractStatusAgree")).Value;
                            objectContract.ContractStatusDisagree = dr.GetSqlBoolean(dr.GetOrdinal("ContractStatusDisagree")).Value;
                            objectContract.ContractStatusClosed = dr.GetSqlBoolean(dr.GetOrdinal("ContractStatusClosed")).Value;
                            objectContract.ContractStatusCancel = dr.GetSqlBoolean(dr.GetOrdinal("ContractStatusCancel")).Value;
                            if (gridOptions != null)
                            {
                                // Each paged row carries Rows and the last row read sets Total;
                                // for example, rows that all carry Rows = 12 give Total 12, while
                                // the unpaged path keeps 0.
                                total = dr.GetSqlInt32(dr.GetOrdinal("Rows")).Value;
                            }
                            result.Add(objectContract);
                        }
                    }
                }
            }

            return new GridResult<T>
            {
                Data = result,
                Total = total
            };
        }
    }
}
