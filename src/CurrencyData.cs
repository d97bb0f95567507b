/*
 * Persists and retrieves currencies, each with an ID, a code and a name, through IFF stored
 * procedures on the connection held by the base class. Each method opens _conn, builds its
 * parameters or reads a SqlDataReader, and disposes the connection through using when done. Add
 * returns the key the procedure writes back. Update and Delete throw ApplicationException when no
 * row is reported affected, and the read methods create each T with Activator.
 */
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class CurrencyData<T> : Core.Data.BaseData<T, Guid> where T : Core.Domain.IFF.Currency<Guid>
    {
        /// <summary>
        /// Each instance gets its own SqlConnection built from the SinapsisCnx configuration entry.
        /// </summary>
        public CurrencyData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString)) { }

        public override T Add(T data)
        {
            using (_conn)
            {
                this.Open();

                var parms = new SqlParameter[]
                 {
                        new SqlParameter("@CurrencyID",data.CurrencyID),
                        new SqlParameter("@CurrencyCode",data.CurrencyCode),
                        new SqlParameter("@CurrencyName",data.CurrencyName)
                 };
                // Only @CurrencyID is InputOutput: the procedure fills it with the stored key,
                // while code and name are sent as plain inputs.
                parms[0].Direction = ParameterDirection.InputOutput;

                var cmd = new SqlCommand("IFF.prcCurrency_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parms);

                // The object handed back is new and holds nothing but the parsed CurrencyID; code
                // and name stay at their defaults.
                T returnOBjet = Activator.CreateInstance<T>();

                if (cmd.ExecuteNonQuery() > 0)
                {
                    // Guid.Parse on the text of the output value throws FormatException if the
                    // procedure leaves something that is not a GUID.
                    returnOBjet.CurrencyID = Guid.Parse(cmd.Parameters[0].Value.ToString());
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
                        new SqlParameter("@CurrencyID",data.CurrencyID),

                 };
                var cmd = new SqlCommand("IFF.prcCurrency_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parms);

                var regs = cmd.ExecuteNonQuery();

                // A row count below one, including the -1 reported when the procedure counts no
                // rows, is treated as a failed delete.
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
                        new SqlParameter("@CurrencyID",data.CurrencyID),
                        new SqlParameter("@CurrencyCode",data.CurrencyCode),
                        new SqlParameter("@CurrencyName",data.CurrencyName)
                 };
                var cmd = new SqlCommand("IFF.prcCurrency_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parms);

                var regs = cmd.ExecuteNonQuery();

                // Update uses the same below-one check as Delete.
                if (regs < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
            }
        }

        /// <summary>
        /// Fills the result from the first row by position, expecting ID, code and name at ordinals
        /// 0, 1 and 2. With no row it returns a new T whose CurrencyID is Guid.Empty, not null.
        /// </summary>
        public override T Get(Guid identifer)
        {
            var parms = new SqlParameter("@CurrencyID", identifer);

            SqlDataReader dataReader = null;

            var returnObjet = Activator.CreateInstance<T>();

            using (_conn)
            {
                this.Open();
                var cmd = new SqlCommand("IFF.prcGetCurrency", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(parms);

                dataReader = cmd.ExecuteReader();

                using (dataReader)
                {
                    if (dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            returnObjet.CurrencyID = dataReader.GetSqlGuid(0).Value;
                            // SqlString.Value throws SqlNullValueException on NULL, so neither
                            // code nor name may be NULL in the stored row.
                            returnObjet.CurrencyCode = dataReader.GetSqlString(1).Value;
                            returnObjet.CurrencyName = dataReader.GetSqlString(2).Value;
                            return returnObjet;
                        }

                    }
                }
            }

            return returnObjet;
        }

        /// <summary>
        /// gridOptions defaults to null, so calling GetList() with no argument runs the unpaged
        /// list procedure.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            var listOfCurrency = new List<T>();
            var rows = 0;

            SqlDataReader dataReader = null;

            var name = string.Empty;

            if (gridOptions != null)
            {
                name = "IFF.prcGetCurrencyPaginado";
            }
            else
            {
                name = "IFF.prcGetCurrencyList";
            }

            using (_conn)
            {
                //Invocamos el mï¿½todo base Open()
                this.Open();
                var cmd = new SqlCommand(name, _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    // Only the paged path goes through AddFilter, a base class method whose
                    // returned command is the one executed.
                    cmd = AddFilter(gridOptions, cmd);
                }

                dataReader = cmd.ExecuteReader();

                using (dataReader)
                {
                    if (dataReader.HasRows)
                    {
                        listOfCurrency = new List<T>();

                        while (dataReader.Read())
                        {
                            var returnObjet = Activator.CreateInstance<T>();
                            // Looking columns up by name makes this loop independent of the column
                            // order in the result.
                            returnObjet.CurrencyID = dataReader.GetSqlGuid(dataReader.GetOrdinal("CurrencyID")).Value;
                            returnObjet.CurrencyCode = dataReader.GetSqlString(dataReader.GetOrdinal("CurrencyCode")).Value;
                            returnObjet.CurrencyName = dataReader.GetSqlString(dataReader.GetOrdinal("CurrencyName")).Value;
                            if (gridOptions != null)
                            {
                                // rows is replaced on every row, so Total ends as the last row's
                                // Rows value. On the unpaged path it is never set and stays 0.
                                rows = dataReader.GetSqlInt32(dataReader.GetOrdinal("Rows")).Value;
                            }
                            listOfCurrency.Add(returnObjet);
                        }
                    }
                }
            }

            // When no rows are returned, Data is an empty list and Total is 0.
            return new GridResult<T>()
            {
                Data = listOfCurrency,
                Total = rows,
            };
        }
    }
}
