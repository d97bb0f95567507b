/*
 * Maps City records to and from stored procedures in the IFF schema, using the connection string
 * named SinapsisCnx. Add, update and delete each run one procedure and treat fewer than one
 * affected row as failure. The read methods turn result rows into a new T with a nested state and
 * country. Get loads the city's state through a separate GeographicalStateData instance, while the
 * list reads build the state from the same row. Paged list reads add grid filters through
 * AddFilter and take their total from a Rows column.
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
    public class CityData<T, GS, C> : BaseData<T, Guid>
         where T : City<Guid>, new()
        where GS : GeographicalState<Guid>
        where C : Country<Guid>
    {
        /// <summary>
        /// Only Get uses this, to load the full geographical state for a city. It is created with
        /// this object and reused on each call.
        /// </summary>
        private GeographicalStateData<GS, C> _GeographicalState = new GeographicalStateData<GS, C>();

        #region constructor

        public CityData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {
        }
        #endregion constructor
        #region method

        /// <summary>
        /// Sends CityID as input-output so the procedure can return the stored key. The returned T
        /// carries only that key, not the name or state. data.GeographicalState must be set,
        /// because its ID is read for a parameter.
        /// </summary>
        public override T Add(T data)
        {
            using (_conn)
            {
                Open();

                SqlParameter[] xParam = new[]{
                        new SqlParameter("@CityID", data.CityID),
                        new SqlParameter("@CityName", data.CityName),
                        new SqlParameter("@GeographicalStateID", data.GeographicalState.GeographicalStateID),
                };

                // Index 0 is @CityID, the same entry that is read back after the call.
                xParam[0].Direction = ParameterDirection.InputOutput;
                SqlCommand command = new SqlCommand("IFF.prcCity_ADD", _conn);

                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(xParam);

                var result = new T();

                int xresult = command.ExecuteNonQuery();

                // Check Error
                if (xresult >= 1)
                {
                    // The output value is read back through its text form and parsed into a Guid.
                    result.CityID = Guid.Parse(command.Parameters[0].Value.ToString());
                }
                else
                {
                    // Zero affected rows, or -1 when the procedure turns row counts off, both end
                    // up here.
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return result;
            }
        }

        /// <summary>
        /// Deletes by CityID alone; the other fields of data are not sent.
        /// </summary>
        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] xParam = new[]{
                    new SqlParameter("@CityID", data.CityID)
                };

                SqlCommand command = new SqlCommand("IFF.prcCity_DEL", _conn);

                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(xParam);

                int xresult = command.ExecuteNonQuery();

                // Check Error
                if (xresult < 1)
                    throw new System.ApplicationException("The command of add contract doesn't work");
            }

        }
        public override void Update(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] xParam = new[]{
                        new SqlParameter("@CityID", data.CityID),
                        new SqlParameter("@CityName", data.CityName),
                        new SqlParameter("@GeographicalStateID", data.GeographicalState.GeographicalStateID)
                    };

                SqlCommand command = new SqlCommand("IFF.prcCity_UPD", _conn);

                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(xParam);

                int xresult = command.ExecuteNonQuery();

                // Check Error
                if (xresult < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
            }
        }



        /// <summary>
        /// Reads columns by position, so the procedure must return city ID, city name, state ID,
        /// state name and country name in that order. The method returns after the first row; with
        /// no rows the result is a new T with default values.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter xparam = new SqlParameter("@CityID", identifer);
            SqlDataReader reader = null;
            var Model = new T();

            using (_conn)
            {
                Open();

                SqlCommand command = new SqlCommand("IFF.prcGetCity", _conn) { CommandType = CommandType.StoredProcedure };

                command.Parameters.Add(xparam);

                reader = command.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // GS and c are filled from the row, but the model's state is taken
                            // from the lookup below.
                            var GS = new GeographicalState<Guid>();
                            var c = new Country<Guid>();

                            Model.CityID = (Guid)reader.GetSqlGuid(0);
                            // .Value on a SqlString throws when the column is NULL, so these name
                            // columns must hold values.
                            Model.CityName = reader.GetSqlString(1).Value;

                            GS.GeographicalStateID = (Guid)reader.GetSqlGuid(2);
                            GS.GeographicalStateName = reader.GetSqlString(3).Value;
                            c.CountryName = reader.GetSqlString(4).Value;
                            GS.Country = c;
                            // This lookup runs another query through GeographicalStateData while
                            // this reader is still open.
                            Model.GeographicalState = (GeographicalState<Guid>)_GeographicalState.Get((Guid)reader.GetSqlGuid(2));

                            return Model;
                        }
                    }
                }
            }

            return Model;
        }

        /// <summary>
        /// Uses the paginated procedure when grid options are given; otherwise the list procedure
        /// runs with no parameters. Total comes only from the Rows column, so without grid options
        /// it stays 0 even when rows come back.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            List<T> List = new List<T>();
            int count = 0;
            SqlDataReader reader = null;
            string xquery = string.Empty;

            if (gridOptions != null)
            {
                xquery = "IFF.prcGetcityPaginado";
            }
            else
            {
                xquery = "IFF.prcGetcityList";
            }

            using (_conn)
            {
                Open();

                SqlCommand command = new SqlCommand(xquery, _conn, null) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }

                reader = command.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        List = new List<T>();
                        while (reader.Read())
                        {
                            var Model = new T();
                            var GS = new Galsavel.Sinapsis.Core.Domain.IFF.GeographicalState<Guid>();
                            var c = new Galsavel.Sinapsis.Core.Domain.IFF.Country<Guid>();

                            // Columns are read by name here, unlike in Get, so their order in the
                            // result does not matter.
                            Model.CityID = (Guid)reader.GetSqlGuid(reader.GetOrdinal("CityID"));
                            Model.CityName = reader.GetSqlString(reader.GetOrdinal("CityName")).Value;

                            GS.GeographicalStateID = (Guid)reader.GetSqlGuid(reader.GetOrdinal("GeographicalStateID"));
                            GS.GeographicalStateName = reader.GetSqlString(reader.GetOrdinal("GeographicalStateName")).Value;
                            c.CountryName = reader.GetSqlString(reader.GetOrdinal("CountryName")).Value;
                            GS.Country = c;
                            Model.GeographicalState = GS;

                            if (gridOptions != null)
                            {
                                // The value from the last row read is kept; with no rows it stays
                                // 0.
                                count = (int)reader.GetSqlInt32(reader.GetOrdinal("Rows"));
                            }

                            List.Add(Model);
                        }
                    }
                }
            }

            return new GridResult<T>
            {
                Data = List,
                Total = count
            };
        }


        #endregion method
        #region ISpecializeData

        /// <summary>
        /// Lists the cities of one geographical state, passed as identifer. Unlike GetList, each
        /// row's country also gets its CountryID. Total follows the same rule as GetList and is 0
        /// without grid options.
        /// </summary>
        public GridResult<T> GetListByIdOptionTwo(Guid identifer, GridOptions gridOptions = null)
        {
            int count = 0;
            List<T> List = new List<T>();

            var xquery = string.Empty;

            var xParam = new SqlParameter[]{
                 new SqlParameter("@GeographicalStateID", identifer)
            };

            using (_conn)
            {
                Open();

                SqlDataReader reader = null;

                if (gridOptions != null)
                {
                    xquery = "IFF.prcGetCityByGeographicalStatePaginado";
                }
                else
                {
                    xquery = "IFF.prcGetCityByGeographicalState";
                }

                SqlCommand command = new SqlCommand(xquery, _conn) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }

                // The state parameter goes onto the command that AddFilter returned, so it reaches
                // the command that is executed.
                command.Parameters.AddRange(xParam);

                reader = command.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        List = new List<T>();

                        while (reader.Read())
                        {
                            var Model = new T();
                            var GS = new Galsavel.Sinapsis.Core.Domain.IFF.GeographicalState<Guid>();
                            var c = new Galsavel.Sinapsis.Core.Domain.IFF.Country<Guid>();

                            Model.CityID = (Guid)reader.GetSqlGuid(reader.GetOrdinal("CityID"));
                            Model.CityName = reader.GetSqlString(reader.GetOrdinal("CityName")).Value;

                            GS.GeographicalStateID = (Guid)reader.GetSqlGuid(reader.GetOrdinal("GeographicalStateID"));
                            GS.GeographicalStateName = reader.GetSqlString(reader.GetOrdinal("GeographicalStateName")).Value;
                            // The SqlGuid is turned into text and parsed back into a Guid, so a
                            // NULL CountryID would not parse here.
                            c.CountryID = Guid.Parse(reader.GetSqlGuid(reader.GetOrdinal("CountryID")).ToString());
                            c.CountryName = reader.GetSqlString(reader.GetOrdinal("CountryName")).Value;
                            GS.Country = c;
                            Model.GeographicalState = GS;

                            if (gridOptions != null)
                            {
                                count = (int)reader.GetSqlInt32(reader.GetOrdinal("Rows"));
                            }

                            List.Add(Model);
                        }
                    }
                }
            }

            return new GridResult<T>
            {
                Data = List,
                Total = count
            };
        }

        #endregion ISpecializeData
    }
}
