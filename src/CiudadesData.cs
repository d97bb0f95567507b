/*
 * Persists city records through SQL Server stored procedures in the IFF schema, taking its
 * connection from the SinapsisCnx connection string. Add, Update and Delete send the entity's
 * fields as parameters and throw ApplicationException when the procedure reports fewer than one
 * affected row. Get reads one city row, then fills its state through a second Get call on a
 * GeographicalStateData lookup. Each method wraps the shared _conn in a using block, which
 * disposes that connection when the method finishes.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;

#endregion

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class CiudadesData<T, GS, C> : BaseData<T, Guid>
        where T: Ciudades<Guid>
        where GS : GeographicalState<Guid>
        where C : Country<Guid>

    {
        #region Constructors

        /// <summary>
        /// Reads the SinapsisCnx entry from the application configuration. If that entry is
        /// missing, the indexer returns null and reading ConnectionString throws
        /// NullReferenceException before the object exists.
        /// </summary>
        public CiudadesData(): base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        { }

        #endregion

        /// <summary>
        /// Get uses this lookup to load the state of a city from the state ID column. GS and C only
        /// fix its generic types.
        /// </summary>
        private GeographicalStateData<GS, C> _GeographicalState = new GeographicalStateData<GS, C>();

        #region Methods

        /// <summary>
        /// Returns a fresh T that carries only the ID written back by the procedure, not a copy of
        /// data. data.GeographicalState must be non-null because its ID is read while the
        /// parameters are built.
        /// </summary>
        public override T Add(T data)
        {
            using (_conn)
            {
                Open();

                SqlParameter[] param = new SqlParameter[] {
                    new SqlParameter("@CiudadesID", data.CiudadesID),
                    new SqlParameter("@CiudadesName", data.CiudadesName),
                    new SqlParameter("@GeographicalStateID", data.GeographicalState.GeographicalStateID),
                };
                // Input-output direction lets IFF.prcCiudades_ADD send back the ID it stored,
                // which is parsed below.
                param[0].Direction = ParameterDirection.InputOutput;

                SqlCommand cmd = new SqlCommand("IFF.prcCiudades_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(param);

                T RETURN = Activator.CreateInstance<T>();
                // ExecuteNonQuery returns the affected-row count, or -1 when the procedure
                // suppresses counts, so both 0 and -1 end in the exception.
                if (cmd.ExecuteNonQuery() >= 1)
                {                    
                    // The output value goes through ToString and Guid.Parse, so a DBNull or
                    // non-GUID output makes Parse throw FormatException.
                    RETURN.CiudadesID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return RETURN;
            }
        }

        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();

                SqlParameter[] param = new SqlParameter[] {
                    new SqlParameter("@CiudadesID", data.CiudadesID),                    
                };

                SqlCommand cmd = new SqlCommand("IFF.prcCiudades_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(param);

                int RETURN = cmd.ExecuteNonQuery();

                if (RETURN < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Sends the name and state ID under the existing ID. data.GeographicalState must be
        /// non-null, and a reported count of 0 or -1 throws.
        /// </summary>
        public override void Update(T data)
        {
            using (_conn)
            {
                Open();

                SqlParameter[] param = new SqlParameter[] {
                    new SqlParameter("@CiudadesID", data.CiudadesID),
                    new SqlParameter("@CiudadesName", data.CiudadesName),
                    new SqlParameter("@GeographicalStateID", data.GeographicalState.GeographicalStateID)
                };

                SqlCommand cmd = new SqlCommand("IFF.prcCiudades_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(param);

                int RETURN = cmd.ExecuteNonQuery();

                if (RETURN < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
            }
        }

        /// <summary>
        /// When the procedure yields no rows, this returns the default-constructed T with its
        /// fields unset rather than null.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter IdParam = new SqlParameter("@CiudadesID", identifer);

            SqlDataReader dr = null;

            T RETURN = Activator.CreateInstance<T>();

            using (_conn)
            {
                Open();

                SqlCommand cmd = new SqlCommand("IFF.prcGetCiudades", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(IdParam);

                dr = cmd.ExecuteReader();

                using (dr)
                {
                    if (dr.HasRows)
                    {
                        // Only the first row is used: the return inside the loop ends the method
                        // and disposes both the reader and the connection.
                        while (dr.Read())
                        {
                            GeographicalState<Guid> item1 = new GeographicalState<Guid>();
                            Country<Guid> item2 = new Country<Guid>();

                            // Columns are read by position: 0 city ID, 1 city name, 2 state ID, 3
                            // state name, 4 country name. Calling .Value on a NULL column throws
                            // SqlNullValueException.
                            RETURN.CiudadesID = dr.GetSqlGuid(0).Value;
                            RETURN.CiudadesName = dr.GetSqlString(1).Value;
                            item1.GeographicalStateID = dr.GetSqlGuid(2).Value;
                            item1.GeographicalStateName = dr.GetSqlString(3).Value;
                            item2.CountryName = dr.GetSqlString(4).Value;
                            item1.Country = item2;
                            // The state on the result comes from the lookup's Get, keyed by the ID
                            // in column 2, and is cast to GeographicalState<Guid>.
                            RETURN.GeographicalState = (GeographicalState<Guid>)_GeographicalState.Get(dr.GetSqlGuid(2).Value);

                            return RETURN;
                        }
                    }
                }
            }

            return RETURN;
        }

        #endregion
    }
}
