/*
 * Reads and writes address-purpose records in SQL Server through stored procedures of the IFF
 * schema, one procedure call per method. Each method opens the inherited connection inside a using
 * block and binds PurposeID and PurposeName as parameters. It runs the procedure and maps result
 * columns by position: 0 is the GUID key and 1 is the name. Add, Update and Delete throw
 * ApplicationException when the affected-row count is below one. GetList picks a paged or an
 * unpaged procedure depending on whether grid options are passed, and GetBranchOffice fetches a
 * single record chosen by the procedure itself.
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
    public class AdressPurposeData<T> : BaseData<T, Guid>
        where T : AdressPurpose<Guid>, new()

    {
        /// <summary>
        /// The connection string is looked up by name in the application configuration; a missing
        /// entry makes ConnectionStrings return null, so this constructor throws before any query
        /// runs.
        /// </summary>
        public AdressPurposeData()
            : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {

        }

        public override T Add(T data)
        {
            // The using block disposes _conn when the method leaves, whether it returns normally
            // or throws.
            using (_conn)
            {
                Open();

                SqlParameter[] _params = new SqlParameter[]
                {
                   new SqlParameter("@PurposeID",data.PurposeID),
                   new SqlParameter("@PurposeName",data.PurposeName),
                 };

                // InputOutput lets the procedure write the stored key back into @PurposeID, which
                // is read after execution.
                _params[0].Direction = ParameterDirection.InputOutput;
                SqlCommand cmd = new SqlCommand("IFF.prcAdressPurpose_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(_params);

                // A fresh T is returned instead of data, so only PurposeID is filled and
                // PurposeName keeps its default.
                T model = new T();

                // A count of one or more is success; zero or a negative count throws
                // ApplicationException.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    // The output value goes through ToString and Guid.Parse, so a value that is
                    // not GUID text throws FormatException.
                    model.PurposeID = Guid.Parse(cmd.Parameters[0].Value.ToString());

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
                    new SqlParameter("@PurposeID", data.PurposeID)
                };

                SqlCommand cmd = new SqlCommand("IFF.prcAdressPurpose_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(_params);

                int result = cmd.ExecuteNonQuery();
                // Zero affected rows, for example an ID with no matching record, raises
                // ApplicationException.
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
                   new SqlParameter("@PurposeID",data.PurposeID),
                   new SqlParameter("@PurposeName",data.PurposeName),
              };

                SqlCommand cmd = new SqlCommand("IFF.prcAdressPurpose_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(_params);

                int result = cmd.ExecuteNonQuery();
                // As in Delete, an update that touches no row throws ApplicationException.
                if (result < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Only the first row is mapped; with no row the caller gets a new, unpopulated T rather
        /// than null.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter parameter = new SqlParameter("@PurposeID", identifer);

            SqlDataReader reader = null;
            T model = new T();

            using (_conn)
            {
                Open();

                SqlCommand cmd = new SqlCommand("IFF.prcGetAdressPurpose", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(parameter);

                reader = cmd.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Ordinal reads require the procedure to return the ID first and the
                            // name second; a NULL in either makes .Value throw
                            // SqlNullValueException.
                            model.PurposeID = reader.GetSqlGuid(0).Value;
                            model.PurposeName = reader.GetSqlString(1).Value;


                            // Returning inside the loop stops after the first row, and both using
                            // blocks still dispose the reader and the connection.
                            return model;



                        }

                    }
                }
            }

            return model;
        }

        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            // Starts as an empty list, so a call that finds no rows returns an empty Data list and
            // Total 0, never null.
            List<T> list = new List<T>();
            int recordCount = 0;
            SqlDataReader reader = null;

            using (_conn)

            {
                Open();
                string method = string.Empty;
                // A non-null gridOptions selects the paged procedure and also brings in the filter
                // parameters added by AddFilter.
                if (gridOptions != null)
                {
                    method = "IFF.prcGetadresspurposePaginado";
                }
                else
                {
                    method = "IFF.prcGetadresspurposeList";
                }
                SqlCommand cmd = new SqlCommand(method, _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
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

                            dataObject.PurposeID = reader.GetSqlGuid(0).Value;
                            dataObject.PurposeName = reader.GetSqlString(1).Value;

                            if (gridOptions != null)
                            {
                                // Each paged row carries the overall match count in a Rows column,
                                // and the last row read sets Total. For example, a 10-row page
                                // with Rows = 57 gives Data.Count 10 and Total 57. Unpaged calls
                                // leave Total at 0.
                                recordCount = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }

                            list.Add(dataObject);
                        }
                    }
                }

            }

            return new GridResult<T>
            {
                Data = list,
                Total = recordCount
            };
        }

        /// <summary>
        /// Sends no parameters, so the procedure alone decides which record comes back; it maps
        /// only the first row, with the same empty-T fallback as Get.
        /// </summary>
        public T GetBranchOffice()
        {
            SqlDataReader reader = null;
            T model = new T();

            using (_conn)
            {
                Open();

                SqlCommand cmd = new SqlCommand("IFF.prcGetAdressPurposeBranchOffice", _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                reader = cmd.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            model.PurposeID = reader.GetSqlGuid(0).Value;
                            model.PurposeName = reader.GetSqlString(1).Value;


                            return model;



                        }

                    }
                }
            }

            return model;
        }
    }
}
