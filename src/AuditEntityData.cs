/*
 * Reads and writes audit entity records in SQL Server through stored procedures, using a
 * connection built from the "SinapsisCnx" connection string. Each method wraps the inherited _conn
 * in a using block, calls the base Open(), runs one procedure and disposes the connection when the
 * block ends. Update sends all five audit fields. Get fills only the ID and name of a new T.
 * GetListforAuditComponent wraps each row's full entity in an AuditEntityCompany.
 */
using Galsavel.Sinapsis.Core.Domain.Audit;
using Galsavel.Sinapsis.Core.Domain.Membership;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// T must be an AuditEntity keyed by Guid, and Get creates it through Activator, so T needs a
    /// public parameterless constructor.
    /// </summary>
    public class AuditEntityData<T> : Core.Data.BaseData<T, Guid> where T : AuditEntity<Guid>
    {
        /// <summary>
        /// The connection string is looked up when the object is built. If the "SinapsisCnx" entry
        /// is absent from configuration, the indexer returns null and reading ConnectionString
        /// throws NullReferenceException.
        /// </summary>
        public AuditEntityData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString)) { }

        public override void Update(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] parameters =
                    {
                        new SqlParameter("@AuditEntityID", data.AuditEntityID),
                        new SqlParameter("@AuditEntityName", data.AuditEntityName),
                        new SqlParameter("@AuditEntityValue", data.AuditEntityValue),
                        new SqlParameter("@AuditEntityAdvanceApply", data.AuditEntityAdvanceApply),
                        new SqlParameter("@AuditEntityApply", data.AuditEntityApply),
                    };
                var cmd = new SqlCommand("Membership.prcAuditEntity_UPD", _conn)
                {
                    CommandType = CommandType.StoredProcedure,
                };
                cmd.Parameters.AddRange(parameters);
                // ExecuteNonQuery returns the count of affected rows, and any count below 1 is
                // treated as a failed update and raises ApplicationException.
                var result = cmd.ExecuteNonQuery();
                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override T Get(Guid identifer)
        {
            SqlParameter parameter = new SqlParameter("@AuditEntityID", identifer);
            SqlDataReader reader = null;
            // A default T is created up front, so the method returns a non-null but empty instance
            // when the procedure yields no rows.
            T info = Activator.CreateInstance<T>();
            using (_conn)
            {
                Open();

                var cmd = new SqlCommand("IFF.prcGetAuditEntity", _conn)
                {
                    CommandType = CommandType.StoredProcedure,
                };

                cmd.Parameters.Add(parameter);

                reader = cmd.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        // Columns are read by position, so column 0 must be the ID and column 1
                        // the name. The method returns inside the loop, so only the first row is
                        // used and any later rows are ignored.
                        int i = 0;
                        while (reader.Read())
                        {
                            info.AuditEntityID = reader.GetSqlGuid(i++).Value;
                            info.AuditEntityName = reader.GetSqlString(i++).Value;
                            return info;
                        }
                    }
                }
            }
            return info;
        }

        public List<AuditEntityCompany<Guid>> GetListforAuditComponent(GridOptions gridOptions = null)
        {
            List<AuditEntityCompany<Guid>> response = new List<AuditEntityCompany<Guid>>();
            SqlDataReader reader = null;
            String procedure = String.Empty;

            procedure = "Membership.prcGetListforAuditComponent";

            using (_conn)
            {
                // Open() is called only when the connection is not already open, whereas the other
                // methods call it unconditionally.
                if (_conn.State!=ConnectionState.Open)
                {
                    Open();
                }

                var cmd = new SqlCommand(procedure, _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };
                
                reader = cmd.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        response = new List<AuditEntityCompany<Guid>>();
                        while (reader.Read())
                        {
                            // Only the AuditEntity property of each AuditEntityCompany is filled.
                            AuditEntityCompany<Guid> info = new AuditEntityCompany<Guid>();
                            AuditEntity<Guid> auditEntity = new AuditEntity<Guid>();
                            // Columns are located by name here, so their order in the result set
                            // does not matter. A database NULL in any of them makes .Value throw
                            // SqlNullValueException.
                            auditEntity.AuditEntityID = reader.GetSqlGuid(reader.GetOrdinal("AuditEntityID")).Value;
                            auditEntity.AuditEntityName = reader.GetSqlString(reader.GetOrdinal("AuditEntityName")).Value;
                            auditEntity.AuditEntityValue = reader.GetSqlString(reader.GetOrdinal("AuditEntityValue")).Value;
                            auditEntity.AuditEntityAdvanceApply = reader.GetSqlBoolean(reader.GetOrdinal("AuditEntityAdvanceApply")).Value;
                            auditEntity.AuditEntityApply = reader.GetSqlBoolean(reader.GetOrdinal("AuditEntityApply")).Value;
                            info.AuditEntity = auditEntity;
                            response.Add(info);
                        }
                    }
                }
            }
            // When the procedure returns no rows, the list is empty rather than null.
            return response;
        }
    }
}
