/*
 * Maps purchase order types to and from SQL Server by calling IFF stored procedures for insert,
 * delete, update, single lookup and listing. A connection built from the SinapsisCnx configuration
 * entry is handed to the base class once, and every method opens it, runs one procedure and
 * disposes it through its using block. Write methods judge success by the affected-row count,
 * while the read methods build new T objects from the returned rows.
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
    public class PurchaseOrderTypeData<T> : BaseData<T, Guid>
        where T : PurchaseOrderType<Guid>, new()
    {
        /// <summary>
        /// Construction depends on the SinapsisCnx entry existing in the application configuration;
        /// without it the constructor throws before any data call is possible.
        /// </summary>
        public PurchaseOrderTypeData()
            : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {
        }

        /// <summary>
        /// The returned entity is a new instance whose only populated field is the identifier read
        /// back from the procedure.
        /// </summary>
        public override T Add(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] pa = new SqlParameter[]
                {
                    new SqlParameter("@PurchaseOrderTypeID", data.PurchaseOrderTypeID),
                    new SqlParameter("@PurchaseOrderTypeName", data.PurchaseOrderTypeName),
                };

                // The identifier parameter is made InputOutput so IFF.prcPurchaseOrderType_ADD can
                // hand back the key it stored, which may differ from the one passed in.
                pa[0].Direction = ParameterDirection.InputOutput;

                SqlCommand cmd = new SqlCommand("IFF.prcPurchaseOrderType_ADD", _conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.AddRange(pa);

                var entity = new T();
                // Any result under 1, which also covers -1 when the procedure turns off row
                // counts, throws an ApplicationException and no entity is returned.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    // The returned parameter value is converted through its string form before
                    // Guid.Parse, so it must hold a well-formed Guid text.
                    entity.PurchaseOrderTypeID = Guid.Parse(cmd.Parameters[0].Value.ToString());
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
                    new SqlParameter("@PurchaseOrderTypeID", data.PurchaseOrderTypeID)
                };

                SqlCommand cmd = new SqlCommand("IFF.prcPurchaseOrderType_DEL", _conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.AddRange(sqlParam);

                // Success needs at least one affected row; a result of 0 throws.
                var complete = cmd.ExecuteNonQuery();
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
                    new SqlParameter("@PurchaseOrderTypeID", data.PurchaseOrderTypeID),
                    new SqlParameter("@PurchaseOrderTypeName", data.PurchaseOrderTypeName),
                };

                SqlCommand cmd = new SqlCommand("IFF.prcPurchaseOrderType_UPD", _conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.AddRange(sqlParam);

                // Both identifier and name are sent, and a zero or negative row count is reported
                // as an ApplicationException.
                var complete = cmd.ExecuteNonQuery();
                if (complete < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Looks up one purchase order type; a missing identifier gives back an unpopulated new T
        /// rather than null.
        /// </summary>
        public override T Get(Guid identifer)
        {

            SqlParameter param = new SqlParameter("@PurchaseOrderTypeID", identifer);
            SqlDataReader dr = null;

            var entity = new T();
            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand("IFF.prcGetPurchaseOrderType", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(param);

                dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // Positions 0 and 1 must hold the identifier and name in that order,
                            // and a NULL value makes Value throw.
                            entity.PurchaseOrderTypeID = dr.GetSqlGuid(0).Value;
                            entity.PurchaseOrderTypeName = dr.GetSqlString(1).Value;
                            // Returning from inside the loop keeps only the first row of the
                            // result.
                            return entity;
                        }
                    }
                }
            }

            return entity;
        }
        
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            var entityList = new List<T>();
            var rows = 0;
            SqlDataReader dr = null;
            var storeName = string.Empty;
            // The paged procedure is chosen whenever grid options are supplied, and the plain list
            // procedure otherwise.
            if (gridOptions != null)
            {
                storeName = "IFF.prcGetPurchaseOrderTypePaginado";
            }
            else
            {
                storeName = "IFF.prcGetPurchaseOrderTypeList";

            }
            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand(storeName, _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                if (gridOptions != null)
                {
                    // The command that AddFilter returns is the one executed, so any parameters it
                    // adds reach the paged procedure.
                    cmd = AddFilter(gridOptions, cmd);
                }

                dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        entityList = new List<T>();
                        while (dr.Read())
                        {
                            var entity = new T();
                            // Columns are found by name here, so the list procedures can return
                            // them in any order.
                            entity.PurchaseOrderTypeID = dr.GetSqlGuid(dr.GetOrdinal("PurchaseOrderTypeID")).Value;
                            entity.PurchaseOrderTypeName = dr.GetSqlString(dr.GetOrdinal("PurchaseOrderTypeName")).Value;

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
