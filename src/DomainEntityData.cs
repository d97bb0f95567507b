/*
 * Loads domain entities from SQL Server through stored procedures in the Membership schema. Get
 * returns one entity by Guid. GetList returns every entity, or a page of them with a total count
 * when grid options are passed. Both methods fill T from the reader by column name and use the
 * _conn held by BaseData, which each call disposes through its using block.
 */
using Galsavel.Sinapsis.Core.Data;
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
    /// T must have a public parameterless constructor, because rows become objects through
    /// Activator.CreateInstance; the generic constraint doesn't enforce one, so a T without it
    /// throws MissingMethodException at run time.
    /// </summary>
    public class DomainEntityData<T> : BaseData<T, Guid> where T : DomainEntity<Guid>
    {
        /// <summary>
        /// ConnectionStrings returns null for a missing "SinapsisCnx" entry, so the constructor
        /// then throws a NullReferenceException before BaseData is reached.
        /// </summary>
        public DomainEntityData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {

        }
        public override T Add(T data)
        {
            throw new NotImplementedException();
        }

        public override void Delete(T data)
        {
            throw new NotImplementedException();
        }

        public override void Update(T data)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// When Membership.prcGetDomainEntity returns no row, the freshly created T comes back with
        /// default property values, so this never returns null. Every string column mapped here
        /// must be non-NULL, since SqlString.Value throws SqlNullValueException on NULL.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter param = new SqlParameter("@DomainEntityID", identifer);
            SqlDataReader reader = null;
            T data = (T)Activator.CreateInstance(typeof(T));

            using (_conn)
            {
                base.Open();
                SqlCommand command = new SqlCommand("Membership.prcGetDomainEntity",
                                                    _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(param);
                reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            data.DomainEntityID = reader.GetSqlGuid(reader.GetOrdinal("DomainEntityID")).Value;
                            data.DomainEntityName = reader.GetSqlString(reader.GetOrdinal("DomainEntityName")).Value;
                            data.DomainEntityDescription = reader.GetSqlString(reader.GetOrdinal("DomainEntityDescription")).Value;
                            // A root entity has no parent (NULL) and gets the empty Guid.
                            data.DomainEntityParentID = !reader.IsDBNull(reader.GetOrdinal("DomainEntityParentID")) ? reader.GetSqlGuid(reader.GetOrdinal("DomainEntityParentID")).Value : Guid.Empty;
                            data.DomainEntityAlias = reader.GetSqlString(reader.GetOrdinal("DomainEntityAlias")).Value;
                            data.Modulo = reader.GetSqlString(reader.GetOrdinal("Modulo")).Value;
                            // Returning inside the loop keeps only the first row, and any further
                            // rows are never read.
                            return data;
                        }
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// The paginated procedure is used only when gridOptions is given. With no rows, Data is
        /// the empty list created at the start, never null.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            IList<T> dbResponse = new List<T>();
            int rows = 0;
            SqlDataReader reader = null;
            string store = string.Empty;
            if (gridOptions != null)
            {
                store = "Membership.prcGetEntitiesPaginado";
            }
            else
            {
                store = "Membership.prcGetEntities";
            }
            using (_conn)
            {
                // An earlier call's using block may already have disposed _conn, so its state is
                // checked here; if it is open it is closed first, so base.Open runs on a closed
                // connection.
                if (_conn.State == ConnectionState.Closed)
                {//cuando se reabre el patron singlenton no se crea la conexion, entonces la creamos manualmente
                    CreateConnection();
                }
                if (_conn.State == ConnectionState.Open)
                {
                    Close();
                }
                base.Open();

                SqlCommand command = new SqlCommand(store, _conn);
                command.CommandType = CommandType.StoredProcedure;
                if (gridOptions != null)
                {
                    // The command that AddFilter returns replaces the original one.
                    command = AddFilter(gridOptions, command);
                }
                reader = command.ExecuteReader();
                using (reader)
                {
                    dbResponse = new List<T>();
                    if (reader.HasRows)
                    {
                        dbResponse = new List<T>();
                        while (reader.Read())
                        {
                            T data = (T)Activator.CreateInstance(typeof(T));
                            data.DomainEntityID = reader.GetSqlGuid(reader.GetOrdinal("DomainEntityID")).Value;
                            data.DomainEntityName = reader.GetSqlString(reader.GetOrdinal("DomainEntityName")).Value;
                            data.DomainEntityDescription = reader.GetSqlString(reader.GetOrdinal("DomainEntityDescription")).Value;
                            // The parent ID is not read in the list, so each listed item keeps the
                            // parent value a new T starts with.
                            data.DomainEntityAlias = reader.GetSqlString(reader.GetOrdinal("DomainEntityAlias")).Value;
                            data.Modulo = reader.GetSqlString(reader.GetOrdinal("Modulo")).Value;
                            if (gridOptions != null)
                            {
                                // Each row overwrites rows with its own Rows column, so Total is
                                // the value on the last row. An unpaged call leaves Total at 0
                                // even when it returns 57 items.
                                rows = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            dbResponse.Add(data);
                        }
                    }
                }

            }
            return new GridResult<T>() { Data = dbResponse, Total = rows };
        }

    }
}
