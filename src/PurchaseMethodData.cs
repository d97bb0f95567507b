/*
 * Reads and writes purchase methods through stored procedures in the IFF schema, one procedure per
 * operation. Each method opens the base-class connection, binds entity fields to SqlParameters,
 * runs the procedure inside a using block on that connection, and then either checks the
 * affected-row count or copies result rows into new T instances.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.IFF;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using Galsavel.Sinapsis.Core.Infrastructure;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class PurchaseMethodData<T> : BaseData<T, Guid>
        where T : PurchaseMethod<Guid>, new()
    {
        /// <summary>
        /// The SinapsisCnx connection string is read here; if that entry is absent the indexer
        /// yields null and construction fails with a NullReferenceException.
        /// </summary>
        public PurchaseMethodData()
            : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {
        }

        /// <summary>
        /// Returns a new T holding only the identifier the procedure wrote back; the name sent in
        /// is not copied onto it.
        /// </summary>
        public override T Add(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] pa = new SqlParameter[]
                {
                    new SqlParameter("@PurchaseMethodID", data.PurchaseMethodID),
                    new SqlParameter("@PurchaseMethodName", data.PurchaseMethodName),
                };

                // InputOutput lets IFF.prcPurchaseMethod_ADD replace the sent identifier, so the
                // value read after execution is the one the procedure assigned.
                pa[0].Direction = ParameterDirection.InputOutput;

                SqlCommand cmd = new SqlCommand("IFF.prcPurchaseMethod_ADD", _conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.AddRange(pa);

                var entity = new T();
                // A row count below 1, including the -1 reported when the procedure suppresses row
                // counts, is treated as failure and raises an ApplicationException.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    entity.PurchaseMethodID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }

                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return entity;
            }
        }

        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] sqlParam = new SqlParameter[]
                {
                    new SqlParameter("@PurchaseMethodID", data.PurchaseMethodID)
                };

                SqlCommand cmd = new SqlCommand("IFF.prcPurchaseMethod_DEL", _conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.AddRange(sqlParam);

                var complete = cmd.ExecuteNonQuery();
                // When the procedure reports no affected row, the call throws instead of returning
                // silently.
                if (complete < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override void Update(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] sqlParam = new SqlParameter[]
                {
                    new SqlParameter("@PurchaseMethodID", data.PurchaseMethodID),
                    new SqlParameter("@PurchaseMethodName", data.PurchaseMethodName),
                };

                SqlCommand cmd = new SqlCommand("IFF.prcPurchaseMethod_UPD", _conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.AddRange(sqlParam);

                var complete = cmd.ExecuteNonQuery();
                if (complete < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// When the procedure returns no rows, this returns a freshly constructed T with nothing
        /// loaded, so callers get an object rather than null and must check its contents.
        /// </summary>
        public override T Get(Guid identifer)
        {

            SqlParameter param = new SqlParameter("@PurchaseMethodID", identifer);
            SqlDataReader dr = null;

            var entity = new T();
            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand("IFF.prcGetPurchaseMethod", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(param);

                dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        // The return inside the loop means only the first row is used.
                        while (dr.Read())
                        {
                            // Columns are read by position, so the procedure must return the
                            // identifier first and the name second; a NULL in either makes Value
                            // throw.
                            entity.PurchaseMethodID = dr.GetSqlGuid(0).Value;
                            entity.PurchaseMethodName = dr.GetSqlString(1).Value;
                            return entity;
                        }
                    }
                }
            }

            return entity;
        }
        
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            var rows = 0;

            var entityList = new List<T>();
            // Passing grid options switches to the paged procedure and lets AddFilter attach its
            // parameters; without them the full list is read and Total stays 0.
            var storeName = gridOptions != null ? "IFF.prcGetPurchaseMethodPaginado" : "IFF.prcGetPurchaseMethodList";
            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand(storeName, _conn) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                    AddFilter(gridOptions, cmd);


                SqlDataReader dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            T entity = new T();
                            entity.PurchaseMethodID = dr.GetSqlGuid(dr.GetOrdinal("PurchaseMethodID")).Value;
                            entity.PurchaseMethodName = dr.GetSqlString(dr.GetOrdinal("PurchaseMethodName")).Value;

                            if (gridOptions != null)
                                rows = dr.GetSqlInt32(dr.GetOrdinal("Rows")).Value;

                            entityList.Add(entity);
                        }
                    }
                }
            }

            return new GridResult<T>
            {
                Data = entityList,
                Total = rows
            };
        }



    }
}
