/*
 * Reads and writes the INVIMA value list through stored procedures in the IFF schema. A new
 * instance builds its SqlConnection from the SinapsisCnx connection string in the application
 * configuration. Each method disposes that connection through a using block, so callers rely on
 * Open to make it usable for the next call. Add, Update and Delete check the affected-row count,
 * Get maps the first row, and GetList switches between a paged and a full-list procedure depending
 * on whether GridOptions is given.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class INVIMAData<T>
        : BaseData<T, Guid>
        where T : INVIMA<Guid>, new()
    {
        /// <summary>
        /// Throws on construction if SinapsisCnx is missing from the configuration, because
        /// ConnectionStrings returns null for an unknown name.
        /// </summary>
        public INVIMAData()
            : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        { }
        public override T Add(T data)
        {
            using (_conn)
            {
                this.Open();

                SqlParameter[] pars = new SqlParameter[] {
                        new SqlParameter("@INVIMAID", data.INVIMAID),
                        new SqlParameter("@Value", data.Value)
                };
                // The ID goes in and comes back through the same parameter; the returned T carries
                // only that ID, with Value left unset.
                pars[0].Direction = ParameterDirection.InputOutput;

                SqlCommand command = new SqlCommand("IFF.prcINVIMA_ADD", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(pars);
                T res = new T();
                // Zero or negative affected rows is treated as failure and throws.
                if (command.ExecuteNonQuery() >= 1)
                {

                    // Recupero el nuevo ID
                    res.INVIMAID = Guid.Parse(command.Parameters[0].Value.ToString());
                }
                else
                    throw new ApplicationException("The command of add contract doesn't work");
                return res;
            }
        }

        /// <summary>
        /// Deletes by INVIMAID only; a missing row gives fewer than one affected row and raises the
        /// exception.
        /// </summary>
        public override void Delete(T data)
        {
            using (_conn)
            {
                this.Open();

                SqlParameter[] pars = new SqlParameter[] { new SqlParameter("@INVIMAID", data.INVIMAID) };

                SqlCommand command = new SqlCommand("IFF.prcINVIMA_DEL", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(pars);

                int res = command.ExecuteNonQuery();

                if (res < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Sends both the ID and Value, so the whole record is rewritten by the procedure.
        /// </summary>
        public override void Update(T data)
        {
            using (_conn)
            {
                this.Open();

                SqlParameter[] pars = new SqlParameter[] {
                        new SqlParameter("@INVIMAID", data.INVIMAID),
                        new SqlParameter("@Value", data.Value)
                };

                SqlCommand command = new SqlCommand("IFF.prcINVIMA_UPD", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(pars);

                int res = command.ExecuteNonQuery();

                if (res < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override T Get(Guid identifer)
        {
            SqlParameter pars = new SqlParameter("@INVIMAID", identifer);
            SqlDataReader reader = null;
            T data = new T();
            using (_conn)
            {
                this.Open();

                SqlCommand command = new SqlCommand("IFF.prcGetINVIMA", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(pars);

                reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Reads by position, so the procedure must return the ID in column 0
                            // and the text value in column 1.
                            data.INVIMAID = reader.GetSqlGuid(0).Value;
                            data.Value = reader.GetSqlString(1).Value;

                            // Only the first row is mapped; with no row, the default T created
                            // above is returned.
                            return data;
                        }
                    }
                }
            }
            return data;
        }

        public override GridResult<T> GetList(GridOptions gridOptions)
        {
            int total = 0;
            List<T> data = new List<T>();

            SqlDataReader reader = null;

            string commandName = string.Empty;
            // A null gridOptions selects the full list, and AddFilter is skipped below, so Total
            // stays 0 in that case.
            if (gridOptions != null)
            {
                commandName = "IFF.prcGetINVIMAPaginado";
            }
            else
            {
                commandName = "IFF.prcGetINVIMAList";
            }
            using (_conn)
            {
                this.Open();


                SqlCommand command = new SqlCommand(commandName, _conn);
                command.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }

                reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        data = new List<T>();
                        while (reader.Read())
                        {
                            // The Value property is filled from the INVIMAName column, not from a
                            // column called Value.
                            T pm = new T
                            {
                                INVIMAID = reader.GetSqlGuid(reader.GetOrdinal("INVIMAID")).Value,
                                Value = reader.GetSqlString(reader.GetOrdinal("INVIMAName")).Value
                                
                            };

                            // Every paged row carries the same Rows total, and the last row's
                            // value is kept.
                            if (gridOptions != null)
                            {
                                total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }

                            data.Add(pm);
                        }
                    }
                }
            }

            return new GridResult<T>
            {
                Data = data,
                Total = total
            };
        }
    }
}
