/*
 * Maps Team<Guid> objects to SQL Server stored procedures in the Team schema. Add, Update and
 * Delete send the team fields as parameters and require at least one affected row. Get and GetList
 * read rows back into new T instances created through Activator. Each method opens the inherited
 * _conn inside a using block, so that connection is disposed when the method returns.
 */
using Galsavel.Sinapsis.Core.Domain.Team;
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Galsavel.Sinapsis.Core.Domain.IFF;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class TeamData<T, TF> : BaseData<T, Guid>
        where T : Team<Guid>
        where TF : TeamFunction<Guid>
    {
        /// <summary>
        /// Passes the company identifier to BaseData; this class stores nothing else of its own.
        /// </summary>
        public TeamData(Guid CompanyID) : base(CompanyID)
        {
        }
        /// <summary>
        /// Returns a fresh T whose only assigned value is the TeamID produced by Team.prcTeam_ADD.
        /// TeamName and TeamState on the result keep their defaults, so callers that need them must
        /// keep the instance they passed in.
        /// </summary>
        public override T Add(T data)
        {
            using(_conn)
            {
                base.Open();
                //Set Parametes
                var parameters = new SqlParameter[]
                {
                    new SqlParameter("@TeamID", data.TeamID),
                    new SqlParameter("@TeamName",data.TeamName),
                    new SqlParameter("@TeamState",data.TeamState)
                };

                // InputOutput lets the procedure overwrite @TeamID with the identifier it stores;
                // that written-back value is what gets parsed into the result.
                parameters[0].Direction = ParameterDirection.InputOutput;
                //Set The storage procedure
                var command = new SqlCommand("Team.prcTeam_ADD", _conn);
                //Set command
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);
                T result = Activator.CreateInstance<T>();
                // ExecuteNonQuery returns the affected row count. Any count below 1, including the
                // -1 reported when the procedure returns no counts, raises ApplicationException
                // instead of returning a result.
                if (command.ExecuteNonQuery() >= 1)
                {
                    // The output value is turned into a string before being parsed as a Guid.
                    result.TeamID = Guid.Parse(command.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
                return result;
            }
        }

        /// <summary>
        /// Removes the team identified by data.TeamID through Team.prcTeam_DEL, and no other field
        /// of data is read. When no row is affected, for example for an unknown identifier, it
        /// throws ApplicationException.
        /// </summary>
        public override void Delete(T data)
        {
            using (_conn)
            {
                base.Open();
                //Set Parametes
                var parameters = new SqlParameter[]
                {
                    new SqlParameter("@TeamID", data.TeamID)
                };
             
                //Set The storage procedure
                var command = new SqlCommand("Team.prcTeam_DEL", _conn);
                //Set command
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);
                var result = command.ExecuteNonQuery();

                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");

            }
        }

        /// <summary>
        /// Sends all three team fields to Team.prcTeam_UPD, keyed by TeamID. It throws
        /// ApplicationException when no row changes, such as when the identifier does not exist.
        /// </summary>
        public override void Update(T data)
        {
            using (_conn)
            {
                base.Open();
                //Set Parametes
                var parameters = new SqlParameter[]
                {
                    new SqlParameter("@TeamID", data.TeamID),
                    new SqlParameter("@TeamName", data.TeamName),
                    new SqlParameter("@TeamState", data.TeamState),
               
                };

                //Set The storage procedure
                var command = new SqlCommand("Team.prcTeam_UPD", _conn);
                //Set command
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);

                var result = command.ExecuteNonQuery();

                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");

            }
        }

        /// <summary>
        /// Reads Team.prcGetTeam by column position: 0 TeamID, 1 TeamName, 2 TeamState. When no row
        /// comes back, the method falls through and returns the T built above, not null.
        /// </summary>
        public override T Get(Guid identifer)
        {
            var parameter = new SqlParameter("@TeamID", identifer);
            SqlDataReader reader = null;
            T data = Activator.CreateInstance<T>();

            using(_conn)
            {
                
                base.Open();
                var command = new SqlCommand("Team.prcGetTeam", _conn);
                //Set command
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(parameter);

                reader = command.ExecuteReader();

                using(reader)
                {
                    if(reader.HasRows)
                    {
                        while(reader.Read())
                        {
                            data.TeamID = reader.GetSqlGuid(0).Value;
                            data.TeamName = reader.GetSqlString(1).Value;
                            data.TeamState = reader.GetSqlBoolean(2).Value;
                            // Returning inside the loop means only the first row is mapped. Both
                            // using blocks still dispose the reader and the connection on this
                            // early return.
                            return data;
                        }
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// With gridOptions, the paginated procedure runs with filters added by AddFilter, and
        /// Total comes from its Rows column. Without them, Team.prcGetTeamList runs unfiltered and
        /// Total stays 0.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            // Data in the result is an empty list, never null, when the procedure returns no rows.
            List<T> collection = new List<T>();
            int totalRows = 0;
            SqlDataReader reader = null;
            string stringProcedure = string.Empty;
            if (gridOptions != null)
            {
                stringProcedure = "Team.prcGetTeamPaginado";
            }
            else
            {
                stringProcedure = "Team.prcGetTeamList";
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
                            // Columns are looked up by name here, unlike Get, so both list
                            // procedures may order columns freely but must use exactly these
                            // names.
                            data.TeamID = reader.GetSqlGuid(reader.GetOrdinal("TeamID")).Value;
                            data.TeamName = reader.GetSqlString(reader.GetOrdinal("TeamName")).Value;
                            data.TeamState = reader.GetSqlBoolean(reader.GetOrdinal("TeamState")).Value;
                          
                            if (gridOptions != null)
                            {
                                // This value is overwritten on each row, so Total ends as the Rows
                                // value of the last row read. For example, a page of 10 rows whose
                                // last row has Rows 57 gives Total 57 with Data.Count 10.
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
