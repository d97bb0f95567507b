/*
 * Stores and retrieves risk levels, each with an identifier, a name and an integer index, by
 * running IFF stored procedures over the connection the base class holds. Add, Delete and Update
 * bind the entity's fields as parameters and treat fewer than one affected row as failure, while
 * Get and GetList turn result rows into new T objects. The connection is created from the
 * SinapsisCnx configuration entry at construction, then opened at the start of each method and
 * disposed by that method's using block.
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
    public class RiskLevelData<T> : BaseData<T, Guid>
        where T : RiskLevel<Guid>, new()
    {
        /// <summary>
        /// If SinapsisCnx is missing from the configuration, the ConnectionStrings lookup yields
        /// null and this constructor throws.
        /// </summary>
        public RiskLevelData()
            : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {
        }

        /// <summary>
        /// Sends identifier, name and index, and returns a new T carrying just the identifier the
        /// procedure hands back; name and index are not copied onto it.
        /// </summary>
        public override T Add(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] pa = new SqlParameter[]
                {
                    new SqlParameter("@RiskLevelID", data.RiskLevelID),
                    new SqlParameter("@RiskLevelName", data.RiskLevelName),
                    new SqlParameter("@RiskLevelIndex", data.RiskLevelIndex)
                };

                // Only the first parameter, the identifier, is InputOutput, which is why the key
                // is read back from Parameters[0] after execution.
                pa[0].Direction = ParameterDirection.InputOutput;

                SqlCommand cmd = new SqlCommand("IFF.prcRiskLevel_ADD", _conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.AddRange(pa);

                var entity = new T();
                // A row count under 1, including -1 when the procedure suppresses counts, raises
                // an ApplicationException instead of returning an entity.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    entity.RiskLevelID = Guid.Parse(cmd.Parameters[0].Value.ToString());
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
                    new SqlParameter("@RiskLevelID", data.RiskLevelID)
                };

                SqlCommand cmd = new SqlCommand("IFF.prcRiskLevel_DEL", _conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.AddRange(sqlParam);

                var complete = cmd.ExecuteNonQuery();
                // Deletion counts as successful only if at least one row is reported as affected.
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
                    new SqlParameter("@RiskLevelID", data.RiskLevelID),
                    new SqlParameter("@RiskLevelName", data.RiskLevelName),
                    new SqlParameter("@RiskLevelIndex", data.RiskLevelIndex)
                };

                SqlCommand cmd = new SqlCommand("IFF.prcRiskLevel_UPD", _conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.AddRange(sqlParam);

                // Update sends all three fields; a count of 0 or less throws.
                var complete = cmd.ExecuteNonQuery();
                if (complete < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// A lookup that finds nothing returns an empty new T, not null, so callers must inspect
        /// the fields to tell a miss from a hit.
        /// </summary>
        public override T Get(Guid identifer)
        {

            SqlParameter param = new SqlParameter("@RiskLevelID", identifer);
            SqlDataReader dr = null;

            var entity = new T();
            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand("IFF.prcGetRiskLevel", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(param);

                dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // Fields are taken by position: identifier at 0, name at 1 and index
                            // at 2, so the procedure's column order must match; a NULL in any of
                            // them makes Value throw.
                            entity.RiskLevelID = dr.GetSqlGuid(0).Value;
                            entity.RiskLevelName = dr.GetSqlString(1).Value;
                            entity.RiskLevelIndex = dr.GetSqlInt32(2).Value;
                            // Only the first row is read, because the method returns inside the
                            // loop.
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
            // Grid options select the paged procedure, and AddFilter's returned command is the one
            // run; with no options the whole list is read.
            if (gridOptions != null)
            {
                storeName = "IFF.prcGetRiskLevelPaginado";
            }
            else
            {
                storeName = "IFF.prcGetRiskLevelList";

            }
            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand(storeName, _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                if (gridOptions != null)
                {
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
                            // Columns are looked up by name, so the list procedures do not have to
                            // keep the order Get relies on.
                            entity.RiskLevelID = dr.GetSqlGuid(dr.GetOrdinal("RiskLevelID")).Value;
                            entity.RiskLevelName = dr.GetSqlString(dr.GetOrdinal("RiskLevelName")).Value;
                            entity.RiskLevelIndex = dr.GetSqlInt32(dr.GetOrdinal("RiskLevelIndex")).Value;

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
