/*
 * Saves and loads corporate sector records through IFF stored procedures, one per operation, on
 * the connection the base class keeps in _conn. Each method opens that connection with the base
 * Open, runs one command, and disposes the connection when its using block ends. Writes throw
 * ApplicationException when the procedure reports no affected row. Reads build each T through
 * Activator from the reader's rows.
 */
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class CorporateSectorData<T> : Core.Data.BaseData<T, Guid> where T : Core.Domain.IFF.CorporateSector<Guid>
    {
        /// <summary>
        /// If SinapsisCnx is missing from the configuration, the indexer yields null and
        /// construction throws NullReferenceException.
        /// </summary>
        public CorporateSectorData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString)) { }

        public override T Add(T data)
        {
            using (_conn)
            {
                this.Open();

                var parms = new SqlParameter[]
                 {
                        new SqlParameter("@CorporateSectorID",data.CorporateSectorID),
                        new SqlParameter("@CorporateSectorName",data.CorporateSectorName),
                 };
                // InputOutput sends data.CorporateSectorID in and lets the procedure write the
                // stored ID back into the same parameter, which is read after execution.
                parms[0].Direction = ParameterDirection.InputOutput;

                var cmd = new SqlCommand("IFF.prcCorporateSector_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parms);

                // Only the ID is filled on the returned instance. The name stays at its default,
                // so the full record has to be read again with Get.
                T returnOBjet = Activator.CreateInstance<T>();

                // ExecuteNonQuery returns the rows the procedure reports as affected, or -1 when
                // it counts none, so either 0 or -1 lands in the throwing branch.
                if (cmd.ExecuteNonQuery() > 0)
                {
                    // The output value goes through ToString and Guid.Parse, so anything other
                    // than GUID text in the parameter raises FormatException.
                    returnOBjet.CorporateSectorID = Guid.Parse(cmd.Parameters[0].Value.ToString());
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
                    new SqlParameter("@CorporateSectorID",data.CorporateSectorID),
                };
                var cmd = new SqlCommand("IFF.prcCorporateSector_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parms);

                var regs = cmd.ExecuteNonQuery();

                // When the procedure reports no affected row, whether the count came back as 0 or
                // as -1, the method throws ApplicationException.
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
                    new SqlParameter("@CorporateSectorID",data.CorporateSectorID),
                    new SqlParameter("@CorporateSectorName",data.CorporateSectorName),
                };

                var cmd = new SqlCommand("IFF.prcCorporateSector_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parms);

                var regs = cmd.ExecuteNonQuery();

                if (regs < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
            }
        }

        /// <summary>
        /// Maps only the first row, by position: ordinal 0 must be the ID and ordinal 1 the name.
        /// With no row, the method returns a fresh T with ID Guid.Empty rather than null.
        /// </summary>
        public override T Get(Guid identifer)
        {
            var parms = new SqlParameter("@CorporateSectorID", identifer);

            SqlDataReader dataReader = null;

            var returnObjet = Activator.CreateInstance<T>();

            using (_conn)
            {
                this.Open();
                var cmd = new SqlCommand("IFF.prcGetCorporateSector", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(parms);

                dataReader = cmd.ExecuteReader();

                using (dataReader)
                {
                    if (dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            returnObjet.CorporateSectorID = dataReader.GetSqlGuid(0).Value;
                            // SqlString.Value throws SqlNullValueException for a NULL column, so a
                            // stored sector without a name fails the read.
                            returnObjet.CorporateSectorName = dataReader.GetSqlString(1).Value;
                            return returnObjet;
                        }

                    }
                }
            }

            return returnObjet;
        }

        public override GridResult<T> GetList(GridOptions gridOptions)
        {
            var listOfCorporateSector = new List<T>();
            var rows = 0;

            SqlDataReader dataReader = null;

            var name = string.Empty;

            // A non-null gridOptions picks the paged procedure. Null picks the full list, where
            // the Rows column is never read and Total remains 0.
            if (gridOptions != null)
            {
                name = "IFF.prcGetCorporateSectorPaginado";
            }
            else
            {
                name = "IFF.prcGetCorporateSectorList";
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
                        listOfCorporateSector = new List<T>();

                        while (dataReader.Read())
                        {
                            var returnObjet = Activator.CreateInstance<T>();
                            returnObjet.CorporateSectorID = dataReader.GetSqlGuid(dataReader.GetOrdinal("CorporateSectorID")).Value;
                            returnObjet.CorporateSectorName = dataReader.GetSqlString(dataReader.GetOrdinal("CorporateSectorName")).Value;
                            if (gridOptions != null)
                            {
                                // Every row overwrites rows, so the last row read decides Total. A
                                // page of 10 rows each carrying Rows = 57 gives 10 items in Data
                                // and Total 57.
                                rows = dataReader.GetSqlInt32(dataReader.GetOrdinal("Rows")).Value;
                            }
                            listOfCorporateSector.Add(returnObjet);
                        }
                    }
                }
            }

            return new GridResult<T>()
            {
                Data = listOfCorporateSector,
                Total = rows,
            };
        }


    }
}
