/*
 * Provides insert, update, delete, single read and list read of countries, each mapped to one IFF
 * stored procedure run on the base class's _conn. Every method opens that connection through Open
 * and lets its using block dispose it on return or exception. Writes check the affected-row count.
 * Reads create T with Activator and fill it from a SqlDataReader.
 */
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class CountryData<T> : Core.Data.BaseData<T, Guid> where T : Core.Domain.IFF.Country<Guid>
    {

        /// <summary>
        /// The connection is built from the SinapsisCnx configuration entry at construction, not
        /// when a method runs.
        /// </summary>
        public CountryData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString)) { }

        public override T Add(T data)
        {
            using (_conn)
            {
                this.Open();

                var parms = new SqlParameter[]
                 {
                        new SqlParameter("@CountryID", data.CountryID),
                        new SqlParameter("@CountryName", data.CountryName)
                 };
                // Marking @CountryID InputOutput lets the procedure return the key it stored; the
                // caller's CountryID is only the value passed in.
                parms[0].Direction = ParameterDirection.InputOutput;

                var cmd = new SqlCommand("IFF.prcCountry_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parms);

                T returnOBjet = Activator.CreateInstance<T>();

                // A count of 0, or -1 when the procedure counts no rows, throws instead of
                // returning; only a positive count counts as success.
                if (cmd.ExecuteNonQuery() > 0)
                {
                    // The returned country carries only this parsed ID. CountryName is not copied
                    // from data, so callers that need the name must keep the original object or
                    // call Get.
                    returnOBjet.CountryID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return returnOBjet;
            }
        }

        public override void Delete(T data)
        {
            using (_conn)
            {
                this.Open();

                var parms = new SqlParameter[]
                 {
                        new SqlParameter("@CountryID", data.CountryID),
                 };

                var cmd = new SqlCommand("IFF.prcCountry_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parms);

                var regs = cmd.ExecuteNonQuery();

                // Delete treats a count below one as failure, whether the procedure touched no row
                // or counted none.
                if (regs < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
            }
        }

        public override void Update(T data)
        {
            using (_conn)
            {
                this.Open();

                var parms = new SqlParameter[]
                 {
                        new SqlParameter("@CountryID", data.CountryID),
                        new SqlParameter("@CountryName", data.CountryName)
                 };
                var cmd = new SqlCommand("IFF.prcCountry_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parms);

                var regs = cmd.ExecuteNonQuery();

                // Update uses the same rule: any count under one raises ApplicationException.
                if (regs < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
            }
        }

        /// <summary>
        /// Reads the first row only, by ordinal, so IFF.prcGetCountry must return the ID and then
        /// the name. An unknown ID yields a new T with Guid.Empty rather than null.
        /// </summary>
        public override T Get(Guid identifer)
        {
            var parms = new SqlParameter("@CountryID", identifer);
            SqlDataReader dataReader = null;
            T returnObjet = Activator.CreateInstance<T>();

            using (_conn)
            {
                this.Open();
                var cmd = new SqlCommand("IFF.prcGetCountry", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(parms);

                dataReader = cmd.ExecuteReader();

                using (dataReader)
                {
                    if (dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            returnObjet.CountryID = dataReader.GetSqlGuid(0).Value;
                            // A NULL name makes SqlString.Value throw SqlNullValueException.
                            returnObjet.CountryName = dataReader.GetSqlString(1).Value;
                            return returnObjet;
                        }

                    }
                }
            }
            return returnObjet;
        }
        public override GridResult<T> GetList(GridOptions gridOptions)
        {
            var listOfTCountry = new List<T>();
            var rows = 0;

            SqlDataReader dataReader = null;

            var name = string.Empty;

            // Null gridOptions selects the unpaged list and skips reading Rows, so Total stays 0.
            // Otherwise the paged procedure runs with the filter that AddFilter applies.
            if (gridOptions != null)
            {
                name = "IFF.prcGetCountryPaginado";
            }
            else
            {
                name = "IFF.prcGetCountryList";
            }

            using (_conn)
            {
                //Invocamos el mï¿½todo base Open()
                this.Open();
                var cmd = new SqlCommand(name, _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    cmd = AddFilter(gridOptions, cmd);
                }

                dataReader = cmd.ExecuteReader();

                using (dataReader)
                {
                    if (dataReader.HasRows)
                    {
                        listOfTCountry = new List<T>();

                        while (dataReader.Read())
                        {
                            T returnObjet = Activator.CreateInstance<T>();
                            // Columns are looked up by name here, so the list procedures may
                            // return them in any order.
                            returnObjet.CountryID = dataReader.GetSqlGuid(dataReader.GetOrdinal("CountryID")).Value;
                            returnObjet.CountryName = dataReader.GetSqlString(dataReader.GetOrdinal("CountryName")).Value;
                            if (gridOptions != null)
                            {
                                // Each row overwrites rows, so Total is the Rows value of the last
                                // row read: three rows reporting 40 give three countries and Total
                                // 40.
                                rows = dataReader.GetSqlInt32(dataReader.GetOrdinal("Rows")).Value;
                            }
                            listOfTCountry.Add(returnObjet);
                        }
                    }
                }
            }

            // An empty result gives an empty Data list and Total 0, never null.
            return new GridResult<T>()
            {
                Data = listOfTCountry,
                Total = rows,
            };
        }

    }
}
