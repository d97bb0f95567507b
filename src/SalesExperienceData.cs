/*
 * Reads and writes sales-experience records through stored procedures of the IFF schema. Each
 * method opens the inherited connection in a using block, binds SalesExperienceID and
 * SalesExperienceVolume as parameters and maps results back into T. Add, Update and Delete throw
 * ApplicationException when fewer than one row is affected. Get reads columns by position while
 * GetList reads them by name. GetList uses a paged procedure when grid options are given and takes
 * its total from a Rows column.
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
    public class SalesExperienceData<T> : BaseData<T, Guid>
        where T : SalesExperience<Guid>, new()

    {
        /// <summary>
        /// The connection string comes from the named entry in the application configuration; a
        /// missing entry throws here, before any query runs.
        /// </summary>
        public SalesExperienceData()
            : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {

        }

        public override T Add(T data)
        {
            // The using block disposes _conn when the method returns or throws.
            using (_conn)
            {
                Open();

                SqlParameter[] _params = new SqlParameter[]
                {
                   new SqlParameter("@SalesExperienceID",data.SalesExperienceID),
                   new SqlParameter("@SalesExperienceVolume",data.SalesExperienceVolume),
                 };

                // InputOutput lets the procedure return the stored key through @SalesExperienceID,
                // which is read back after execution.
                _params[0].Direction = ParameterDirection.InputOutput;
                SqlCommand cmd = new SqlCommand("IFF.prcSalesExperience_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(_params);

                // Only SalesExperienceID is set on the returned T; the volume passed in is not
                // copied onto it.
                T model = new T();

                if (cmd.ExecuteNonQuery() >= 1)
                {
                    // Guid.Parse throws FormatException if the output value is not GUID text.
                    model.SalesExperienceID = Guid.Parse(cmd.Parameters[0].Value.ToString());

                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
                return model;
            }
        }

        public override void Delete(T data)
        {
            using (_conn)
            {

                Open();

                SqlParameter[] _params = new SqlParameter[]
                {
                    new SqlParameter("@SalesExperienceID", data.SalesExperienceID)
                };

                SqlCommand cmd = new SqlCommand("IFF.prcSalesExperience_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(_params);

                int result = cmd.ExecuteNonQuery();
                // Zero affected rows, for example an unknown ID, raises ApplicationException.
                if (result < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override void Update(T data)
        {
            using (_conn)
            {
                Open();

                SqlParameter[] _params = new SqlParameter[]
                {
                   new SqlParameter("@SalesExperienceID",data.SalesExperienceID),
                   new SqlParameter("@SalesExperienceVolume",data.SalesExperienceVolume),
              };

                SqlCommand cmd = new SqlCommand("IFF.prcSalesExperience_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(_params);

                int result = cmd.ExecuteNonQuery();
                // An update that touches no row raises ApplicationException.
                if (result < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Only the first row is mapped; with no row the caller gets a new, unpopulated T rather
        /// than null.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter parameter = new SqlParameter("@SalesExperienceID", identifer);

            SqlDataReader reader = null;
            T model = new T();

            using (_conn)
            {
                Open();

                SqlCommand cmd = new SqlCommand("IFF.prcGetSalesExperience", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(parameter);

                reader = cmd.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Position 0 must be the GUID key and position 1 the volume; a NULL in
                            // either makes .Value throw SqlNullValueException.
                            model.SalesExperienceID = reader.GetSqlGuid(0).Value;
                            // Volume is read with GetSqlString, so the column must be a character
                            // type; any other type throws InvalidCastException.
                            model.SalesExperienceVolume = reader.GetSqlString(1).Value;


                            // Returning here stops after the first row, and both using blocks
                            // still dispose the reader and the connection.
                            return model;



                        }

                    }
                }
            }

            return model;
        }

        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            List<T> list = new List<T>();
            int recordCount = 0;
            SqlDataReader reader = null;


            // The procedure is chosen before the connection opens: paged when gridOptions is
            // given, full list when it is null.
            string method = string.Empty;
            if (gridOptions != null)
            {
                method = "IFF.prcGetSalesExperiencePaginado";
            }
            else
            {
                method = "IFF.prcGetSalesExperienceList";
            }


            using (_conn)

            {
                Open();
                SqlCommand cmd = new SqlCommand(method, _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    // AddFilter's result replaces cmd, so the paged call runs whichever command it
                    // returns.
                    cmd = AddFilter(gridOptions, cmd);
                }

                reader = cmd.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        list = new List<T>();
                        while (reader.Read())
                        {
                            T dataObject = new T();

                            // Here columns are found by name, so GetOrdinal throws
                            // IndexOutOfRangeException if the procedure omits SalesExperienceID or
                            // SalesExperienceVolume.
                            dataObject.SalesExperienceID = reader.GetSqlGuid(reader.GetOrdinal("SalesExperienceID")).Value;
                            dataObject.SalesExperienceVolume = reader.GetSqlString(reader.GetOrdinal("SalesExperienceVolume")).Value;

                            if (gridOptions != null)
                            {
                                // Total takes the Rows value of the last row read; a 5-row page
                                // with Rows = 42 gives Total 42, and unpaged calls keep 0.
                                recordCount = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }

                            list.Add(dataObject);
                        }
                    }
                }

            }

            // With no rows the result has an empty Data list and Total 0.
            return new GridResult<T>
            {
                Data = list,
                Total = recordCount
            };
        }
    }
}
