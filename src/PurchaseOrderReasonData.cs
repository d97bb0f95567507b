/*
 * Persists purchase order reasons, each a Guid key and a name, through IFF stored procedures and
 * maps result rows to T. Each method runs one procedure on the connection given to the base class
 * and wraps it in using, so the connection is disposed when the method leaves. Writes succeed only
 * when the procedure reports at least one affected row, and throw ApplicationException otherwise.
 * GetList can be called with no arguments; it then uses the unpaged procedure and returns Total 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using System.Configuration;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class PurchaseOrderReasonData<T> : BaseData<T, Guid> where T: PurchaseOrderReason<Guid>, new()
    {
        public PurchaseOrderReasonData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {

        }

        public override T Add(T data)
        {
            using (_conn) 
            {
                Open();
                SqlParameter[] pms = { new SqlParameter("@PurchaseOrderReasonID",data.PurchaseOrderReasonID),
                                       new SqlParameter("@PurchaseOrderReasonName",data.PurchaseOrderReasonName) };

                // Marking the key InputOutput lets the key produced by the procedure overwrite the
                // value sent. It is read back below as Parameters[0].
                pms[0].Direction = ParameterDirection.InputOutput;
                var cmd = new SqlCommand("IFF.prcPurchaseOrderReason_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(pms);
                // Only the key is placed in the returned object; the name from data is not copied.
                T typeResult = new T();

                // Failure here includes -1, the value ExecuteNonQuery returns when the procedure
                // suppresses row counts.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    typeResult.PurchaseOrderReasonID = System.Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
                return typeResult;
            }
        }


        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] pms = { new SqlParameter("@PurchaseOrderReasonID",data.PurchaseOrderReasonID) };

                var cmd = new SqlCommand("IFF.prcPurchaseOrderReason_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(pms);

                var result = cmd.ExecuteNonQuery();
                // A key with no matching row gives 0 and therefore the exception.
                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }


        public override void Update(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] pms = { new SqlParameter("@PurchaseOrderReasonID",data.PurchaseOrderReasonID),
                                       new SqlParameter("@PurchaseOrderReasonName",data.PurchaseOrderReasonName) };
                             
                var cmd = new SqlCommand("IFF.prcPurchaseOrderReason_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(pms);

                var result = cmd.ExecuteNonQuery();
                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }


        public override T Get(Guid identifer)
        {
            SqlParameter pms = new SqlParameter("@PurchaseOrderReasonID", identifer);
            SqlDataReader rdr = null;
            // This object is returned unchanged, with a default key and a null name, when the
            // procedure yields no row.
            T typeResult = new T();
            using (_conn)
            {
                Open();
                var cmd = new SqlCommand("IFF.prcGetPurchaseOrderReason", _conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.Add(pms);
                rdr = cmd.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {
                        while (rdr.Read())
                        {
                            
                            // Columns are read by position, not by name, so the procedure must
                            // return the key first and the name second. Only the first row is used
                            // before the method returns.
                            typeResult.PurchaseOrderReasonID = rdr.GetSqlGuid(0).Value;
                            typeResult.PurchaseOrderReasonName = rdr.GetSqlString(1).Value;
                            return typeResult;
                        }
                    }
                }
            }
            return typeResult;
        }

        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            var total = 0;
            var resultLst = new List<T>();
            // Non-null options select the paged procedure, whose rows must also carry a Rows
            // column.
            string sp = gridOptions != null ? "IFF.prcGetPurchaseOrderReasonPaginado" : "IFF.prcGetPurchaseOrderReasonList";

            using (_conn)
            {
                Open();
                var cmd = new SqlCommand(sp, _conn) { CommandType = System.Data.CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    // The command returned by AddFilter is discarded here, so cmd as it was passed
                    // in is the command executed.
                    AddFilter(gridOptions, cmd);
                }

                var rdr = cmd.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {
                        while (rdr.Read())
                        {
                            T lpActor = new T();
                            lpActor.PurchaseOrderReasonID = rdr.GetSqlGuid(rdr.GetOrdinal("PurchaseOrderReasonID")).Value;
                            lpActor.PurchaseOrderReasonName = rdr.GetSqlString(rdr.GetOrdinal("PurchaseOrderReasonName")).Value;
                            if (gridOptions != null)
                            {

                                // The value is overwritten on each row, so Total ends as the Rows
                                // value of the last row read. A page of 10 rows each carrying 45
                                // yields Total 45 and 10 items in Data.
                                total = rdr.GetSqlInt32(rdr.GetOrdinal("Rows")).Value;
                            }
                            resultLst.Add(lpActor);
                        }
                    }
                }
            }

            // An empty result leaves Data as an empty list, not null.
            var gridResult = new GridResult<T>
            {
                Data = resultLst,
                Total = total
            };

            return gridResult;
        }
  
    }
}
