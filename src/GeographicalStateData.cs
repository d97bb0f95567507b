/*
 * Maps geographical state records to IFF stored procedures and pairs each state with its country
 * through a CountryData instance held in a field. Add, Update and Delete send the state's values,
 * including the country identifier where needed, and throw when fewer than one row is affected.
 * Get and GetList call CountryData.Get with each row's CountryID while their own reader is still
 * open, so a list of states triggers one country lookup per row. CreateConnection is called on
 * that CountryData after each lookup. GetListByIdOptionTwo lists the states of one country without
 * loading the country itself.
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
    /// Represents Geographical State SQL server implementation of data access
    /// </summary>
    /// <typeparam name="T">Type of result as geographical state </typeparam>
    /// <typeparam name="C">Type of parameter as country</typeparam>
    public class GeographicalStateData<T, C> : BaseData<T, Guid> where T : GeographicalState<Guid> where C : Country<Guid>
    {
        /// <summary>
        /// One CountryData is created per instance of this class and is shared by every Get and
        /// GetList call on it, with its CreateConnection called after each country lookup.
        /// </summary>
        CountryData<C> _Country = new CountryData<C>();

        /// <summary>
        /// Takes the SinapsisCnx connection string from configuration; a missing entry makes
        /// reading ConnectionString throw NullReferenceException.
        /// </summary>
        public GeographicalStateData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString)) { }

        /// <summary>
        /// data.Country must be set, because its CountryID is read while the parameters are built;
        /// a null Country throws NullReferenceException before any command runs. The returned T
        /// carries only the new GeographicalStateID.
        /// </summary>
        public override T Add(T data)
        {
            using (this._conn)
            {
                this.Open();
                SqlParameter[] parameters =
                {
                    new SqlParameter("@GeographicalStateID", data.GeographicalStateID),
                    new SqlParameter("@GeographicalStateName",data.GeographicalStateName),
                    new SqlParameter("@CountryID",data.Country.CountryID)
                };
                // InputOutput lets the procedure send the stored identifier back through
                // parameters[0].
                parameters[0].Direction = ParameterDirection.InputOutput;
                SqlCommand sqlCommand = new SqlCommand("IFF.prcGeographicalState_ADD", this._conn);
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.AddRange(parameters);
                T _ = Activator.CreateInstance<T>();

                // A count of 0, or -1 under NOCOUNT ON, leads to the exception in the else branch.
                if (sqlCommand.ExecuteNonQuery() >= 1)
                {
                    // A DBNull output turns into an empty string, which Guid.Parse rejects with
                    // FormatException.
                    _.GeographicalStateID = Guid.Parse(sqlCommand.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return _;
            }
        }

        /// <summary>
        /// Deletes by GeographicalStateID only, so Country may be null here; fewer than one
        /// affected row throws ApplicationException.
        /// </summary>
        public override void Delete(T data)
        {
            using (this._conn)
            {
                this.Open();
                SqlParameter[] prm =
                {
                    new SqlParameter("@GeographicalStateID", data.GeographicalStateID)
                };
                SqlCommand cmd = new SqlCommand("IFF.prcGeographicalState_DEL", this._conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prm);
                int rowsAffected = cmd.ExecuteNonQuery();

                if (rowsAffected < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Like Add, reads data.Country.CountryID, so Country must be non-null; an affected-row
        /// count below one throws ApplicationException.
        /// </summary>
        public override void Update(T data)
        {
            using (this._conn)
            {
                this.Open();
                SqlParameter[] prm =
                {
                    new SqlParameter("@GeographicalStateID", data.GeographicalStateID),
                    new SqlParameter("@GeographicalStateName",data.GeographicalStateName),
                    new SqlParameter("@CountryID",data.Country.CountryID)
                };
                SqlCommand cmd = new SqlCommand("IFF.prcGeographicalState_UPD", this._conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prm);
                int rowsAffected = cmd.ExecuteNonQuery();

                if (rowsAffected < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Reads columns by position: 0 is the state identifier, 1 the name and 2 the country
        /// identifier. With no rows, the default T from Activator comes back with Country as T's
        /// constructor leaves it.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter param = new SqlParameter("@GeographicalStateID", identifer);
            SqlDataReader dataReader = null;
            T _ = Activator.CreateInstance<T>();

            using (this._conn)
            {
                this.Open();
                SqlCommand cmd = new SqlCommand("IFF.prcGetgeographicalstate", this._conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(param);
                dataReader = cmd.ExecuteReader();
                
                using (dataReader)
                {
                    if (dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            Country<Guid> country = new Country<Guid>();
                            // C is constrained to Country<Guid>, so casting the result of
                            // CountryData.Get to Country<Guid> is an upcast that succeeds for any
                            // value it returns.
                            country = (Country<Guid>)_Country.Get(dataReader.GetSqlGuid(2).Value);

                            _.GeographicalStateID = dataReader.GetSqlGuid(0).Value;
                            _.GeographicalStateName = dataReader.GetSqlString(1).Value;
                            _.Country = country;

                            this._Country.CreateConnection();
                            // Returning inside the loop keeps only the first row.
                            return _;
                        }
                    }
                }
            }
            return _;
        }

        /// <summary>
        /// Columns are read by name here, so both the paged and the list procedure must return
        /// GeographicalStateID, GeographicalStateName and CountryID, plus Rows in the paged case.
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
                    prm = "IFF.prcGetgeographicalstatePaginado";
                }
                else
                {
                    prm = "IFF.prcGetgeographicalstateList";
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

                            Country<Guid> country = new Country<Guid>();
                            // This is one country lookup per state row; a page of 20 states makes
                            // 20 calls to CountryData.Get, each while this reader stays open.
                            country = (Country<Guid>)_Country.Get(dataReader.GetSqlGuid(dataReader.GetOrdinal("CountryID")).Value);


                            _.GeographicalStateID = dataReader.GetSqlGuid(dataReader.GetOrdinal("GeographicalStateID")).Value;
                            _.GeographicalStateName = dataReader.GetSqlString(dataReader.GetOrdinal("GeographicalStateName")).Value;
                            _.Country = country;
                            this._Country.CreateConnection();

                            if (gridOptions != null)
                            {
                                // Rows is overwritten on every row, so Total is the value on the
                                // last row read.
                                rows = dataReader.GetSqlInt32(dataReader.GetOrdinal("Rows")).Value;
                            }

                            _List.Add(_);
                        }
                    }
                }
            }

            // No rows leaves the initial empty list, and an unpaged call always reports Total 0.
            return new GridResult<T> { Data = _List, Total = rows };
        }

        /// <summary>
        /// Lists the states of the country whose identifier is passed, paged when gridOptions is
        /// supplied. Only the identifier and name are filled, so each result's Country stays at T's
        /// default.
        /// </summary>
        public GridResult<T> GetListByIdOptionTwo(Guid identifer, GridOptions gridOptions = null)
        {
            SqlParameter[] prm =
            {
                new SqlParameter("@CountryID", identifer)
            };

            int rows = 0;
            List<T> _List = new List<T>();

            string command = string.Empty;

            if (gridOptions != null)
            {
                command = "IFF.prcGetGeographicalStateByCountryPaginado";
            }
            else
            {
                command = "IFF.prcGetGeographicalStateByCountry";
            }
            
            using (this._conn)
            {
                this.Open();
                SqlDataReader sqlDataReader = null;
                SqlCommand cmd = new SqlCommand(command, this._conn);
                cmd.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    cmd = AddFilter(gridOptions, cmd);
                }

                // @CountryID is added to the command that AddFilter returned, after its filters,
                // in both the paged and the unpaged case.
                cmd.Parameters.AddRange(prm);
                sqlDataReader = cmd.ExecuteReader();
                using (sqlDataReader)
                {
                    if (sqlDataReader.HasRows)
                    {
                        _List = new List<T>();

                        while (sqlDataReader.Read())
                        {
                            T _ = Activator.CreateInstance<T>();
                            _.GeographicalStateID = sqlDataReader.GetSqlGuid(sqlDataReader.GetOrdinal("GeographicalStateID")).Value;
                            _.GeographicalStateName = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("GeographicalStateName")).Value;

                            if (gridOptions != null)
                            {
                                // Total comes from the Rows column of the last row read; for
                                // example, rows reporting 12 give Total 12.
                                rows = sqlDataReader.GetSqlInt32(sqlDataReader.GetOrdinal("Rows")).Value;
                            }

                            _List.Add(_);
                        }
                    }
                }
            }

            // An empty result or an unpaged call gives Total 0.
            return new GridResult<T> { Data = _List, Total = rows };
        }
    }
}
