/*
 * Maps TeamFunction<Guid> objects to stored procedures in the IFF schema. Add, Update and Delete
 * send TeamFunctionID and TeamFunctionName and require at least one affected row. Get and GetList
 * build new T instances from the returned rows. Unlike the team and member classes, it takes no
 * company identifier: its constructor builds a SqlConnection from the SinapsisCnx connection
 * string in the application configuration. Each method wraps the inherited _conn in a using block,
 * so that connection is disposed when the method returns.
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
    public class TeamFunctionData<T> : BaseData<T, Guid>
          where T : TeamFunction<Guid>
    {
        /// <summary>
        /// If the configuration has no SinapsisCnx entry, the indexer yields null and reading
        /// ConnectionString throws NullReferenceException during construction.
        /// </summary>
        public TeamFunctionData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {

        }
        /// <summary>
        /// The result holds only the new TeamFunctionID written back by IFF.prcTeamFunction_ADD;
        /// TeamFunctionName stays at its default on the returned object.
        /// </summary>
        public override T Add(T data)
        {
            using (_conn)
            {
                base.Open();
                //Set Parametes
                var parameters = new SqlParameter[]
                {
                    new SqlParameter("@TeamFunctionID",data.TeamFunctionID),
                    new SqlParameter("@TeamFunctionName",data.TeamFunctionName)
                   
                };

                // InputOutput makes the value the procedure assigns to @TeamFunctionID readable
                // from Parameters[0] after execution.
                parameters[0].Direction = ParameterDirection.InputOutput;
                //Set The storage procedure
                var command = new SqlCommand("IFF.prcTeamFunction_ADD", _conn);
                //Set command
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);
                T result = Activator.CreateInstance<T>();
                // A row count below 1 raises ApplicationException, so a call that inserts nothing
                // never yields a result object.
                if (command.ExecuteNonQuery() >= 1)
                {
                    result.TeamFunctionID = Guid.Parse(command.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
                return result;
            }
        }

        /// <summary>
        /// Deletes by TeamFunctionID alone through IFF.prcTeamFunction_DEL and throws
        /// ApplicationException if no row was removed.
        /// </summary>
        public override void Delete(T data)
        {
            using (_conn)
            {
                base.Open();
                //Set Parametes
                var parameters = new SqlParameter[]
                {
                    new SqlParameter("@TeamFunctionID", data.TeamFunctionID)
                };

                //Set The storage procedure
                var command = new SqlCommand("IFF.prcTeamFunction_DEL", _conn);
                //Set command
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);
                var result = command.ExecuteNonQuery();

                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");

            }
        }

        /// <summary>
        /// Renames the function keyed by TeamFunctionID. Zero affected rows, as for an unknown
        /// identifier, raises ApplicationException.
        /// </summary>
        public override void Update(T data)
        {
            using (_conn)
            {
                base.Open();
                //Set Parametes
                var parameters = new SqlParameter[]
                {
                    new SqlParameter("@TeamFunctionID", data.TeamFunctionID),
                    new SqlParameter("@TeamFunctionName", data.TeamFunctionName)
               
                };

                //Set The storage procedure
                var command = new SqlCommand("IFF.prcTeamFunction_UPD", _conn);
                //Set command
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);

                var result = command.ExecuteNonQuery();

                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");

            }
        }

        /// <summary>
        /// Maps the first row of IFF.prcGetTeamFunction by position, column 0 as the identifier and
        /// column 1 as the name, and returns at once. With no row, it returns the freshly created T
        /// rather than null. TeamMemberData calls this once per member row to fill TeamFunction.
        /// </summary>
        public override T Get(Guid identifer)
        {
            var parameter = new SqlParameter("@TeamFunctionID", identifer);
            SqlDataReader reader = null;
            T data = Activator.CreateInstance<T>();

            using (_conn)
            {

                base.Open();
                var command = new SqlCommand("IFF.prcGetTeamFunction", _conn);
                //Set command
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(parameter);

                reader = command.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            data.TeamFunctionID = reader.GetSqlGuid(0).Value;
                            data.TeamFunctionName = reader.GetSqlString(1).Value;

                            return data;
                        }
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// Chooses IFF.prcGetTeamFunctionPaginado with filters from AddFilter when gridOptions is
        /// given, otherwise IFF.prcGetTeamFunctionList. Data is an empty list, never null, when
        /// nothing is returned.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            List<T> collection = new List<T>();
            int totalRows = 0;
            SqlDataReader reader = null;
            string stringProcedure = string.Empty;
            if (gridOptions != null)
            {
                stringProcedure = "IFF.prcGetTeamFunctionPaginado";
            }
            else
            {
                stringProcedure = "IFF.prcGetTeamFunctionList";
            }
            using (_conn)
            {
                //Open a SQLServer Database Connection
                base.Open();
                //Set The storage procedure
                var command = new SqlCommand(stringProcedure, _conn);
                //Set command
                command.CommandType = CommandType.StoredProcedure;

                //Add Filtro
                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }

                reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        collection = new List<T>();
                        while (reader.Read())
                        {
                            //Aseteamos el objeto type T
                            T data = Activator.CreateInstance<T>();
                            // Columns are resolved by name, so both list procedures must expose
                            // columns named TeamFunctionID and TeamFunctionName.
                            data.TeamFunctionID = reader.GetSqlGuid(reader.GetOrdinal("TeamFunctionID")).Value;
                            data.TeamFunctionName = reader.GetSqlString(reader.GetOrdinal("TeamFunctionName")).Value;
                           

                            if (gridOptions != null)
                            {
                                // Rows is read only on the paginated path. Total takes the value
                                // from the last row read and stays 0 for the unpaginated list.
                                totalRows = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;

                            }
                            collection.Add(data);

                        }
                    }
                }
            }
            return new GridResult<T>() { Data = collection, Total = totalRows };

        }
    }
}
