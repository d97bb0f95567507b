/*
 * Persists and reads PurchaseOrderStatus records of type T through IFF stored procedures. Add and
 * Update write only the ID, name and default flag, and Delete sends only the ID; all three throw
 * ApplicationException when no row is affected. Get maps nine columns by name from one procedure.
 * GetList maps eleven columns, adding the Completed and Created flags, and uses paged or full
 * procedures depending on the grid options. Add, Update and Get pass the connection through
 * base.CreateConnection and base.Close according to its state before opening it, and every method
 * disposes _conn with a using block.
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
    /// T must extend PurchaseOrderStatus&lt;Guid&gt; and also have a public parameterless
    /// constructor, since Activator.CreateInstance&lt;T&gt;() builds every returned object and
    /// throws MissingMethodException otherwise.
    /// </summary>
    public class PurchaseOrderStatusData<T> : BaseData<T, Guid> where T : PurchaseOrderStatus<Guid>
    {
        /// <summary>
        /// Uses the SinapsisCnx connection string from configuration; a missing entry makes reading
        /// ConnectionString throw on the null result.
        /// </summary>
        public PurchaseOrderStatusData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {

        }

        public override T Add(T data)
        {
            using (_conn)
            {
                // These state checks run in order: Closed goes to base.CreateConnection, and if
                // the connection is Open by the next test it goes to base.Close, before this.Open
                // is called.
                if (_conn.State == ConnectionState.Closed) base.CreateConnection();
                if (_conn.State == ConnectionState.Open) base.Close();

                this.Open();
                SqlParameter[] parameter =
                {
                 new SqlParameter("@PurchaseOrderStatusID", data.PurchaseOrderStatusID),
                 new SqlParameter("@PurchaseOrderStatusName", data.PurchaseOrderStatusName),
                 new SqlParameter("@PurchaseOrderStatusDefault", data.PurchaseOrderStatusDefault),
                };

                // InputOutput lets the procedure return the stored ID, which is read from
                // Parameters[0] once the command has run.
                parameter[0].Direction = ParameterDirection.InputOutput;

                SqlCommand cmd = new SqlCommand("IFF.prcPurchaseOrderStatus_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameter);
                // The returned object is a new T carrying only PurchaseOrderStatusID, not the
                // values passed in data.
                var result = Activator.CreateInstance<T>();

                // Zero affected rows, or -1 when the procedure suppresses counts, is treated as
                // failure.
                if (cmd.ExecuteNonQuery() > 0)
                {
                    // The output value is turned into text so Guid.Parse handles it whether it
                    // arrives as a Guid or a string.
                    result.PurchaseOrderStatusID = Guid.Parse(cmd.Parameters[0].Value.ToString());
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
                 new SqlParameter("@PurchaseOrderStatusID", data.PurchaseOrderStatusID)
                   };

                SqlCommand cmd = new SqlCommand("IFF.prcPurchaseOrderStatus_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameter);

                var rows_ok = cmd.ExecuteNonQuery();
                // An ID matching no row affects zero rows and raises the exception instead of
                // succeeding silently.
                if (rows_ok < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }
        public override void Update(T data)
        {
            using (_conn)
            {
                // The same state sequence as in Add runs here before this.Open.
                if (_conn.State == ConnectionState.Closed) base.CreateConnection();
                if (_conn.State == ConnectionState.Open) base.Close();

                this.Open();
                // Only the name and the default flag are updated; the order value and the other
                // status flags that the reads return are not sent.
                SqlParameter[] parameter =
                {
                 new SqlParameter("@PurchaseOrderStatusID", data.PurchaseOrderStatusID),
                 new SqlParameter("@PurchaseOrderStatusName", data.PurchaseOrderStatusName),
                 new SqlParameter("@PurchaseOrderStatusDefault", data.PurchaseOrderStatusDefault),
                };

                SqlCommand cmd = new SqlCommand("IFF.prcPurchaseOrderStatus_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameter);

                var rows_ok = cmd.ExecuteNonQuery();
                if (rows_ok < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }
        public override T Get(Guid identifer)
        {
            // The local named ContractStatusID holds the @PurchaseOrderStatusID parameter for the
            // requested identifier.
            SqlParameter ContractStatusID = new SqlParameter("@PurchaseOrderStatusID", identifer);
            SqlDataReader dr = null;
            var result = Activator.CreateInstance<T>();
            using (_conn)
            {
                // As in Add and Update, the connection state goes through base.CreateConnection
                // and base.Close before Open is called.
                if (_conn.State == ConnectionState.Closed) base.CreateConnection();
                if (_conn.State == ConnectionState.Open) base.Close();

                Open();
                SqlCommand cmd = new SqlCommand("IFF.prcGetPurchaseOrderStatus", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(ContractStatusID);

                dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        // The loop has no return, so if several rows come back, the last one's
                        // values are what remain in result.
                        while (dr.Read())
                        {
                            // Columns are looked up by name, so their order in the procedure's
                            // output does not matter; a NULL in any of them makes .Value throw
                            // SqlNullValueException.
                            result.PurchaseOrderStatusID = dr.GetSqlGuid(dr.GetOrdinal("PurchaseOrderStatusID")).Value;
                            result.PurchaseOrderStatusName = dr.GetSqlString(dr.GetOrdinal("PurchaseOrderStatusName")).Value;
                            result.PurchaseOrderStatusOrder = dr.GetSqlInt32(dr.GetOrdinal("PurchaseOrderStatusOrder")).Value;
                            result.PurchaseOrderStatusDefault = dr.GetSqlBoolean(dr.GetOrdinal("PurchaseOrderStatusDefault")).Value;
                            result.PurchaseOrderStatusRead = dr.GetSqlBoolean(dr.GetOrdinal("PurchaseOrderStatusRead")).Value;
                            result.PurchaseOrderStatusAgree = dr.GetSqlBoolean(dr.GetOrdinal("PurchaseOrderStatusAgree")).Value;
                            result.PurchaseOrderStatusDisagree = dr.GetSqlBoolean(dr.GetOrdinal("PurchaseOrderStatusDisagree")).Value;
                            result.PurchaseOrderStatusCancel = dr.GetSqlBoolean(dr.GetOrdinal("PurchaseOrderStatusCancel")).Value;
                            // Get stops after PartialSended, so PurchaseOrderStatusCompleted and
                            // PurchaseOrderStatusCreated keep their default values on the object
                            // it returns.
                            result.PurchaseOrderStatusPartialSended = dr.GetSqlBoolean(dr.GetOrdinal("PurchaseOrderStatusPartialSended")).Value;
                        }
                    }
                }


            }
            // When no row matches, the T created at the top is returned with default fields
            // instead of null.
            return result;
        }
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            List<T> result = new List<T>();
            int total = 0;

            string spName = string.Empty;
            // Grid options select the paged procedure and also switch on AddFilter and the Rows
            // total further down.
            if (gridOptions != null)
                spName = "IFF.prcGetPurchaseOrderStatusPaginado";
            else
                spName = "IFF.prcGetPurchaseOrderStatusList";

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
                        // The list is replaced only when rows exist; otherwise the empty list from
                        // the top is returned, never null.
                        result = new List<T>();
                        while (dr.Read())
                        {
                            var objectContract = Activator.CreateInstance<T>();
                            objectContract.PurchaseOrderStatusID = dr.GetSqlGuid(dr.GetOrdinal("PurchaseOrderStatusID")).Value;
                            objectContract.PurchaseOrderStatusName = dr.GetSqlString(dr.GetOrdinal("PurchaseOrderStatusName")).Value;
                            objectContract.PurchaseOrderStatusOrder = dr.GetSqlInt32(dr.GetOrdinal("PurchaseOrderStatusOrder")).Value;
                            objectContract.PurchaseOrderStatusDefault = dr.GetSqlBoolean(dr.GetOrdinal("PurchaseOrderStatusDefault")).Value;
                            objectContract.PurchaseOrderStatusRead = dr.GetSqlBoolean(dr.GetOrdinal("PurchaseOrderStatusRead")).Value;
                            objectContract.PurchaseOrderStatusAgree = dr.GetSqlBoolean(dr.GetOrdinal("PurchaseOrderStatusAgree")).Value;
                            objectContract.PurchaseOrderStatusDisagree = dr.GetSqlBoolean(dr.GetOrdinal("PurchaseOrderStatusDisagree")).Value;
                            objectContract.PurchaseOrderStatusCancel = dr.GetSqlBoolean(dr.GetOrdinal("PurchaseOrderStatusCancel")).Value;
                            objectContract.PurchaseOrderStatusPartialSended = dr.GetSqlBoolean(dr.GetOrdinal("PurchaseOrderStatusPartialSended")).Value;
                            // Completed and Created are mapped only here in GetList, so list
                            // entries carry these two flags while Get results do not.
                            objectContract.PurchaseOrderStatusCompleted = dr.GetSqlBoolean(dr.GetOrdinal("PurchaseOrderStatusCompleted")).Value;
                            objectContract.PurchaseOrderStatusCreated = dr.GetSqlBoolean(dr.GetOrdinal("PurchaseOrderStatusCreated")).Value;
                            if (gridOptions != null)
                            {
                                // Total is overwritten on every paged row, so the last row's Rows
                                // value is kept; an unpaged call or an empty page leaves it at 0.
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
