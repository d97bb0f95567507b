/*
 * Stores and reads team members through stored procedures in the Team schema, linking each member
 * to a team and a team function by identifier. Writes send the member fields together with
 * data.Team.TeamID and data.TeamFunction.TeamFunctionID, so both nested objects must be set. Reads
 * take the team and function identifiers from each row and resolve them by calling Get on a
 * TeamData helper and a TeamFunctionData helper. After each such call, CreateConnection is called
 * on that helper, because its Get disposes its connection. GetListByIdOptionTwo returns the
 * members of one team and fills in only the function name.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Team;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Standard.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class TeamMemberData<T, TF, Te> : BaseData<T, Guid>, ISpecializedData<T, Guid, Guid>
         where T : TeamMember<Guid>
        where TF : TeamFunction<Guid>
        where Te: Team<Guid>
    {
        /// <summary>
        /// Resolves TeamFunctionID values into TF instances; it is created once per TeamMemberData
        /// and reused for every row read.
        /// </summary>
        private TeamFunctionData<TF> _TeamFunction;
        /// <summary>
        /// Resolves TeamID values into Te instances; it is built with the same company identifier
        /// as this object.
        /// </summary>
        private TeamData<Te, TF> _Team;
        /// <summary>
        /// Both helpers are built here, so creating a TeamMemberData also reads the SinapsisCnx
        /// connection string through the TeamFunctionData constructor.
        /// </summary>
        public TeamMemberData(Guid CompanyID) : base(CompanyID)
        {
            _TeamFunction = new TeamFunctionData<TF>();
            _Team = new TeamData<Te, TF>(CompanyID);
        }

        public override T Add(T data)
        {
            using(_conn)
            {
                base.Open();
                //Set Parametes
                var parameters = new SqlParameter[]
                {
                    new SqlParameter("@TeamMemberID",data.TeamMemberID),
                    new SqlParameter("@TeamID",data.Team.TeamID),
                    new SqlParameter("@TeamName",data.TeamMemberName),
                    new SqlParameter("@TeamFunctionID",data.TeamFunction.TeamFunctionID),
                    new SqlParameter("@TeamMemberState",data.TeamMemberState),
                    new SqlParameter("@TeamMemberAdmin",data.TeamMemberAdmin),
                };

                // InputOutput lets Team.prcTeamMember_ADD hand back the identifier it assigns,
                // which is parsed into the result below.
                parameters[0].Direction = ParameterDirection.InputOutput;
                //Set The storage procedure
                var command = new SqlCommand("Team.prcTeamMember_ADD", _conn);
                //Set command
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);
                T result = Activator.CreateInstance<T>();
                // Fewer than one affected row raises ApplicationException rather than returning a
                // member without an identifier.
                if (command.ExecuteNonQuery() >= 1)
                {
                    result.TeamMemberID = Guid.Parse(command.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
                return result;

            }
        }

        /// <summary>
        /// Sends only TeamMemberID to Team.prcTeamMember_DEL; if no row is deleted, it raises
        /// ApplicationException.
        /// </summary>
        public override void Delete(T data)
        {
            using (_conn)
            {
                base.Open();
                //Set Parametes
                var parameters = new SqlParameter[]
                {
                new SqlParameter("@TeamMemberID",data.TeamMemberID)
                    
                };

                //Set The storage procedure
                var command = new SqlCommand("Team.prcTeamMember_DEL", _conn);
                //Set command
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);
                var result = command.ExecuteNonQuery();

                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");

            }
        }

        /// <summary>
        /// Sends the same six values as Add, keyed by TeamMemberID, so Team and TeamFunction must
        /// again be non-null. Zero affected rows raises ApplicationException.
        /// </summary>
        public override void Update(T data)
        {
            using (_conn)
            {
                base.Open();
                //Set Parametes
                var parameters = new SqlParameter[]
                {
                new SqlParameter("@TeamMemberID",data.TeamMemberID),
                new SqlParameter("@TeamID",data.Team.TeamID),
                new SqlParameter("@TeamName",data.TeamMemberName),
                    new SqlParameter("@TeamFunctionID",data.TeamFunction.TeamFunctionID),
                    new SqlParameter("@TeamMemberState",data.TeamMemberState),
                    new SqlParameter("@TeamMemberAdmin",data.TeamMemberAdmin),
                };

                //Set The storage procedure
                var command = new SqlCommand("Team.prcTeamMember_UPD", _conn);
                //Set command
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);

                var result = command.ExecuteNonQuery();

                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");

            }
        }

        /// <summary>
        /// Reads the first row of Team.prcGetTeamMember by position: 0 member id, 1 team id, 2
        /// member name, 3 function id, 4 state, 5 admin flag. While this reader is open, each
        /// nested Get runs its own procedure through a helper, so reading one member issues three
        /// procedure calls.
        /// </summary>
        public override T Get(Guid identifer)
        {
            var parameter = new SqlParameter("@TeamMemberID", identifer);
            SqlDataReader reader = null;
            T data = Activator.CreateInstance<T>();

            using (_conn)
            {

                base.Open();
                var command = new SqlCommand("Team.prcGetTeamMember", _conn);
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
                            data.TeamMemberID = reader.GetSqlGuid(0).Value;
                            data.Team = (Te)_Team.Get(reader.GetSqlGuid(1).Value);
                            // The helper's Get has just disposed its _conn in its own using block.
                            // CreateConnection is called before the helper is used again, whether
                            // for the next row or a later call.
                            _Team.CreateConnection();
                            data.TeamMemberName = reader.GetSqlString(2).Value;
                            // An unknown function identifier does not fail here:
                            // TeamFunctionData.Get returns a freshly created TF instead of null.
                            data.TeamFunction = (TF)_TeamFunction.Get(reader.GetSqlGuid(3).Value);
                            _TeamFunction.CreateConnection();
                            data.TeamMemberState = reader.GetSqlBoolean(4).Value;
                            data.TeamMemberAdmin = reader.GetSqlBoolean(5).Value;
                            return data;
                        }
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// Uses Team.prcGetTeamMemberPaginado with AddFilter when gridOptions is supplied, else
        /// Team.prcGetTeamMemberList. Team and function are then resolved per row, so a page of 20
        /// members costs 1 list call plus 40 helper calls.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            List<T> collection = new List<T>();
            int totalRows = 0;
            SqlDataReader reader = null;
            string stringProcedure = string.Empty;
            if (gridOptions != null)
            {
                stringProcedure = "Team.prcGetTeamMemberPaginado";
            }
            else
            {
                stringProcedure = "Team.prcGetTeamMemberList";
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
                            data.TeamMemberID = reader.GetSqlGuid(reader.GetOrdinal("TeamMemberID")).Value;
                            data.Team = (Te)_Team.Get(reader.GetSqlGuid(reader.GetOrdinal("TeamID")).Value);
                            _Team.CreateConnection();
                            // The member name is read from a column named TeamName, matching the
                            // parameter name the write procedures use for it.
                            data.TeamMemberName = reader.GetSqlString(reader.GetOrdinal("TeamName")).Value;
                            data.TeamFunction = (TF)_TeamFunction.Get(reader.GetSqlGuid(reader.GetOrdinal("TeamFunctionID")).Value);
                            _TeamFunction.CreateConnection();
                            // TeamMemberAdmin is not read in this loop, so list results keep
                            // whatever value a new T gives it.
                            data.TeamMemberState = reader.GetSqlBoolean(reader.GetOrdinal("TeamMemberState")).Value;
                        

                            if (gridOptions != null)
                            {
                                // Total is the Rows value of the last row read; without
                                // gridOptions it stays 0.
                                totalRows = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;

                            }
                            collection.Add(data);

                        }
                    }
                }
            }
            return new GridResult<T>() { Data = collection, Total = totalRows };

        }

        public GridResult<T> GetListByIdOptionTwo(Guid identifer, GridOptions gridOptions = null)
        {
            var parameter = new SqlParameter("@TeaMID", identifer);
            SqlDataReader reader = null;
            List<T> collection = new List<T>();
            using (_conn)
            {

                base.Open();
                string stringProcedure = string.Empty;
                stringProcedure = "Team.prcGetTeamMemberByTeam";
                var command = new SqlCommand(stringProcedure, _conn);
                //Set command
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(parameter);

                reader = command.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        collection = new List<T>();
                        while (reader.Read())
                        {
                            T data = Activator.CreateInstance<T>();
                            // A plain TeamFunction<Guid>, not TF, is built per row with only
                            // TeamFunctionName set, so TeamFunctionID on these results keeps its
                            // default.
                            TeamFunction<Guid> teamfunction = new TeamFunction<Guid>();
                            data.TeamMemberID = reader.GetSqlGuid(0).Value;
                            // The team is still fetched per row through the helper, so N members
                            // cost N extra team calls, each followed by CreateConnection.
                            data.Team = (Te)_Team.Get(reader.GetSqlGuid(1).Value);
                            _Team.CreateConnection();
                            data.TeamMemberName = reader.GetSqlString(2).Value;
                            teamfunction.TeamFunctionName = reader.GetSqlString(3).Value;
                            data.TeamFunction = teamfunction;
                            data.TeamMemberState = reader.GetSqlBoolean(4).Value;
                            data.TeamMemberAdmin = reader.GetSqlBoolean(5).Value;
                            collection.Add(data);
                        }
                    }
                }
            }
            // Total is the number of rows read; for example, 7 rows gives Total 7, with no Rows
            // column involved.
            return new GridResult<T>() { Data = collection, Total = collection.Count};
        }
    }
}
