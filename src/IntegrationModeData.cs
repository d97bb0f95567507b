/*
 * Stores and reads integration mode records, each with an identifier and a name, through IFF
 * stored procedures. Write methods open the inherited connection inside a using block, run one
 * procedure and throw ApplicationException when fewer than one row is affected. Add also reads the
 * new identifier back from an input-output parameter. Get keeps the first row returned, and
 * GetList chooses a paged procedure shaped by AddFilter or an unpaged one depending on whether
 * grid options are passed, reporting the Rows column as the total.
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
    /// <summary>
    /// Represents Integration Mode SQL server implementation of data access
    /// </summary>
    /// <typeparam name="T">Type of result as integration mode</typeparam>
    public class IntegrationModeData<T> : BaseData<T, Guid> where T : IntegrationMode<Guid>
    {
        /// <summary>
        /// Builds the connection from the SinapsisCnx configuration entry; an absent entry throws
        /// NullReferenceException when ConnectionString is read.
        /// </summary>
        public IntegrationModeData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString)) { }

        /// <summary>
        /// Returns a new T holding only the identifier the procedure writes back, not the name
        /// passed in.
        /// </summary>
        public override T Add(T data)
        {
            using (this._conn)
            {
                this.Open();
                SqlParameter[] parameters =
                {
                    new SqlParameter("@IntegrationModeID", data.IntegrationModeID),
                    new SqlParameter("@IntegrationModeName",data.IntegrationModeName)
                };
                // Marking parameters[0] InputOutput lets the procedure send the stored identifier
                // back in it.
                parameters[0].Direction = ParameterDirection.InputOutput;
                SqlCommand sqlCommand = new SqlCommand("IFF.prcIntegrationMode_ADD", this._conn);
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.AddRange(parameters);
                T _ = Activator.CreateInstance<T>();

                // An affected-row count of 0, or -1 when NOCOUNT is on, ends in the
                // ApplicationException.
                if (sqlCommand.ExecuteNonQuery() >= 1)
                {
                    // The output value is parsed from its string form, so DBNull, which becomes an
                    // empty string, makes Guid.Parse throw FormatException.
                    _.IntegrationModeID = Guid.Parse(sqlCommand.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return _;
            }
        }

        /// <summary>
        /// Only IntegrationModeID is sent; fewer than one affected row throws ApplicationException.
        /// </summary>
        public override void Delete(T data)
        {
            using (this._conn)
            {
                this.Open();
                SqlParameter[] prm =
                {
                    new SqlParameter("@IntegrationModeID", data.IntegrationModeID)
                };
                SqlCommand cmd = new SqlCommand("IFF.prcIntegrationMode_DEL", this._conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prm);
                int rowsAffected = cmd.ExecuteNonQuery();

                if (rowsAffected < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Sends identifier and name; a count below one affected row throws ApplicationException.
        /// </summary>
        public override void Update(T data)
        {
            using (this._conn)
            {
                this.Open();
                SqlParameter[] prm =
                {
                    new SqlParameter("@IntegrationModeID", data.IntegrationModeID),
                    new SqlParameter("@IntegrationModeName",data.IntegrationModeName)
                };
                SqlCommand cmd = new SqlCommand("IFF.prcIntegrationMode_UPD", this._conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prm);
                int rowsAffected = cmd.ExecuteNonQuery();

                if (rowsAffected < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Reads column 0 as the identifier and column 1 as the name; with no rows the default T
        /// created before the query is returned instead of null.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter param = new SqlParameter("@IntegrationModeID", identifer);
            SqlDataReader dataReader = null;
            T _ = Activator.CreateInstance<T>();

            using (this._conn)
            {
                this.Open();
                SqlCommand cmd = new SqlCommand("IFF.prcGetIntegrationMode", this._conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(param);
                dataReader = cmd.ExecuteReader();

                using (dataReader)
                {
                    if (dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            _.IntegrationModeID = dataReader.GetSqlGuid(0).Value;
                            _.IntegrationModeName = dataReader.GetSqlString(1).Value;
                            // Returning from inside the loop uses only the first row.
                            return _;
                        }
                    }
                }
            }
            return _;
        }

        /// <summary>
        /// Reads columns by name, so both procedures must expose IntegrationModeID and
        /// IntegrationModeName, and the paged one also Rows.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions)
        {
            List<T> _List = new List<T>();
            int rows = 0;
            SqlDataReader dataReader = null;

            using (this._conn)
            {
                this.Open();

                string prm = string.Empty;

                if (gridOptions != null)
                {
                    prm = "IFF.prcGetIntegrationModePaginado";
                }
                else
                {
                    prm = "IFF.prcGetIntegrationModeList";
                }
                SqlCommand sqlCommand = new SqlCommand(prm, this._conn);
                sqlCommand.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    sqlCommand = AddFilter(gridOptions, sqlCommand);
                }

                dataReader = sqlCommand.ExecuteReader();
                using (dataReader)
                {
                    if (dataReader.HasRows)
                    {
                        _List = new List<T>();

                        while (dataReader.Read())
                        {
                            T _ = Activator.CreateInstance<T>();

                            _.IntegrationModeID = dataReader.GetSqlGuid(dataReader.GetOrdinal("IntegrationModeID")).Value;
                            _.IntegrationModeName = dataReader.GetSqlString(dataReader.GetOrdinal("IntegrationModeName")).Value;                            

                            if (gridOptions != null)
                            {
                                // Each row's Rows value replaces the previous one, so Total is the
                                // last value read; a page of 5 items reporting 23 gives Total 23.
                                rows = dataReader.GetSqlInt32(dataReader.GetOrdinal("Rows")).Value;
                            }

                            _List.Add(_);
                        }
                    }
                }
            }

            // An unpaged call or an empty result yields Total 0, and an empty result also yields
            // the empty list created at the start.
            return new GridResult<T> { Data = _List, Total = rows };
        }
    }
}
