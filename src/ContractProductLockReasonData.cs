/*
 * Maps contract product lock reasons between domain objects of type T and stored procedures in the
 * IFF schema, with one method each to add, delete, update, fetch by id and list. Each method opens
 * the inherited connection inside a using block and builds a stored procedure command with named
 * parameters. It then either checks the affected row count or reads rows into new T instances made
 * through Activator. Add, delete and update raise ApplicationException when fewer than one row is
 * reported.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// T must derive from the IFF lock reason type keyed by Guid so its ID and name can be set
    /// here; Activator.CreateInstance&lt;T&gt; below also needs T to have a public parameterless
    /// constructor at run time.
    /// </summary>
    public class ContractProductLockReasonData<T> : Core.Data.BaseData<T, Guid>
            where T : Core.Domain.IFF.ContractProductLockReason<Guid>
    {

        #region Constructor
        /// <summary>
        /// The connection string is read from configuration at construction; if the "SinapsisCnx"
        /// entry is missing the indexer yields null and the .ConnectionString access throws
        /// NullReferenceException.
        /// </summary>
        public ContractProductLockReasonData():base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {
        }
        #endregion


        #region Implementing methods
        public override T Add(T data)
        {            
            // The using block disposes the inherited connection when the method leaves, by return
            // or by exception.
            using (_conn)
            {
                Open();

                SqlParameter[] prms = {
                                           new SqlParameter("@ContractProductLockReasonID",data.ContractProductLockReasonID),
                                           new SqlParameter("@ContractProductLockReasonName", data.ContractProductLockReasonName)
                                       } ;
                // InputOutput lets the procedure write the stored ID back into the first
                // parameter, which is read after execution.
                prms[0].Direction = ParameterDirection.InputOutput;


                var cmd = new SqlCommand("IFF.prcContractProductLockReason_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prms);

                // The returned object is a new T that carries only the ID from the procedure; the
                // name passed in is not copied onto it.
                var result = System.Activator.CreateInstance<T>();

                // ExecuteNonQuery returns the affected row count, and any count below 1 is treated
                // as failure.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    // The output value goes through ToString and Guid.Parse, so a value that is
                    // not Guid text throws FormatException.
                    result.ContractProductLockReasonID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                    throw new ApplicationException("The command of add contract doesn't work");
                return result;
            }

        }
        public override void Delete(T data)
        {

            using (_conn)
            {
                Open();
                SqlParameter[] prms = {
                                          new SqlParameter("@ContractProductLockReasonID",data.ContractProductLockReasonID)
                                      };

                var cmd = new SqlCommand("IFF.prcContractProductLockReason_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prms);
                // Only the ID identifies the row to delete; a reported count of 0 throws.
                var rowAffected = cmd.ExecuteNonQuery();
                if (rowAffected < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }
        public override void Update(T data)
        {

            using (_conn)
            {
                Open();

                SqlParameter[] prms = {
                                           new SqlParameter("@ContractProductLockReasonID",data.ContractProductLockReasonID),
                                           new SqlParameter("@ContractProductLockReasonName", data.ContractProductLockReasonName)
                                       };

                var cmd = new SqlCommand("IFF.prcContractProductLockReason_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prms);

                // Update sends both ID and name and follows the same rule: fewer than one affected
                // row throws.
                var rowAffected = cmd.ExecuteNonQuery();
                if (rowAffected < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override T Get(Guid identifer)
        {

            var paramPK = new SqlParameter("@ContractProductLockReasonID", identifer);

            SqlDataReader dr = null;
            // Created before the query so that, when no row matches, the caller gets a T with
            // default fields rather than null.
            T ContractProductLockReason = System.Activator.CreateInstance<T>();

            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand("IFF.prcGetContractProductLockReason", _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add(paramPK);

                dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // Columns are read by position, so the procedure must return the Guid
                            // id first and the name second; a NULL name makes SqlString.Value
                            // throw SqlNullValueException.
                            ContractProductLockReason.ContractProductLockReasonID = dr.GetSqlGuid(0).Value;
                            ContractProductLockReason.ContractProductLockReasonName = dr.GetSqlString(1).Value;
                            // Returns on the first row read; any further rows are ignored.
                            return ContractProductLockReason;
                        }
                    }

                }
            }

            return ContractProductLockReason;

        }
        public override Core.Infrastructure.GridResult<T> GetList(Core.Infrastructure.GridOptions gridOptions = null)
        {

            int totalRows = 0;
            List<T> ContractProductLockReasonSet = new List<T>();

            var Query = "";

            // A null gridOptions selects the unpaginated list procedure and skips AddFilter;
            // otherwise the paginated procedure gets its filter parameters from AddFilter.
            if (gridOptions != null)
            {
                Query = "IFF.prcGetContractProductLockReasonPaginado";
            }
            else
            {
                Query = "IFF.prcGetContractProductLockReasonList";
            }


            using (_conn)
            {
                Open();


                var cmd = new SqlCommand(Query, _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    AddFilter(gridOptions, cmd);
                }

                var dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            T item = System.Activator.CreateInstance<T>();



                            // Columns are looked up by name here, so the list procedures may
                            // return them in any order.
                            item.ContractProductLockReasonID = dr.GetSqlGuid(dr.GetOrdinal("ContractProductLockReasonID")).Value;
                            item.ContractProductLockReasonName = dr.GetSqlString(dr.GetOrdinal("ContractProductLockReasonName")).Value;

                            if (gridOptions != null)
                            {
                                // In paginated results every row carries the overall count in a
                                // Rows column, and the last row's value wins; without gridOptions
                                // Total stays 0, so three listed rows give Data of 3 items and
                                // Total 0.
                                totalRows = dr.GetSqlInt32(dr.GetOrdinal("Rows")).Value;
                            }

                            ContractProductLockReasonSet.Add(item);
                        }
                    }

                }
            }

            // An empty result gives an empty list and Total 0, not null.
            return new Core.Infrastructure.GridResult<T>
            {
                Data = ContractProductLockReasonSet,
                Total = totalRows
            };
        }
        #endregion




    }
}
