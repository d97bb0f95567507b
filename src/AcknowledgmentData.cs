/*
 * Maps Acknowledgment records of type T to stored procedures in the IFF schema, with one procedure
 * per operation. Add, Update and Delete send the ID and name as parameters and raise
 * ApplicationException when fewer than one row is affected. Get and GetList read rows back into
 * freshly created T instances. Each method opens the shared _conn inside a using block, so the
 * connection is disposed when the call ends, including when an exception is thrown. GetList runs a
 * paged procedure when grid options are given and a full-list procedure otherwise.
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
    /// T must derive from Acknowledgment&lt;Guid&gt; and also have a public parameterless
    /// constructor, because Add, Get and GetList build results with
    /// Activator.CreateInstance&lt;T&gt;(), which throws MissingMethodException when there is none.
    /// </summary>
    public class AcknowledgmentData<T> : BaseData<T, Guid> where T : Acknowledgment<Guid>
    {
        /// <summary>
        /// Takes the SinapsisCnx entry from the application configuration; if that entry is
        /// missing, the indexer yields null and reading ConnectionString throws before the base
        /// constructor runs.
        /// </summary>
        public AcknowledgmentData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {
        }
        public override T Add(T data)
        {
            using(_conn)
            {
                this.Open();
                SqlParameter[] parameter =
                {
                 new SqlParameter("@AcknowledgmentID", data.AcknowledgmentID),
                 new SqlParameter("@AcknowledgmentName", data.AcknowledgmentName)
                };

                // The ID travels both ways, so the procedure can set it, and its post-execution
                // value is read back from Parameters[0] below.
                parameter[0].Direction = ParameterDirection.InputOutput;

                SqlCommand cmd = new SqlCommand("IFF.prcAcknowledgment_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameter);
                // The returned object is a new T rather than the data argument, so only
                // AcknowledgmentID is filled in and the name stays at its default.
                var result = Activator.CreateInstance<T>();

                // Success is judged by the affected-row count; zero, or the -1 ADO.NET reports
                // when the procedure turns row counts off, leads to the exception.
                if (cmd.ExecuteNonQuery() > 0)
                {
                    // Going through ToString lets Guid.Parse accept the output value whether the
                    // driver hands back a Guid or its text form.
                    result.AcknowledgmentID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return result;

            }

        }
        public override void Delete(T data)
        {
            using (_conn)
            {
                this.Open();
                SqlParameter[] parameter =
                {
                 new SqlParameter("@AcknowledgmentID", data.AcknowledgmentID)
                };

                SqlCommand cmd = new SqlCommand("IFF.prcAcknowledgment_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameter);

                var rows_ok = cmd.ExecuteNonQuery();
                // Deleting an ID that matches no row affects zero rows, so a missing record
                // surfaces to the caller as this exception.
                if (rows_ok < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }
        public override void Update(T data)
        {
            using (_conn)
            {
                this.Open();
                SqlParameter[] parameter =
                {
                 new SqlParameter("@AcknowledgmentID", data.AcknowledgmentID),
                 new SqlParameter("@AcknowledgmentName", data.AcknowledgmentName)
                };

                SqlCommand cmd = new SqlCommand("IFF.prcAcknowledgment_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameter);

                var rows_ok = cmd.ExecuteNonQuery();
                // Both ID and name are sent, so the stored name is replaced with
                // data.AcknowledgmentName; zero affected rows throws.
                if (rows_ok < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }
        public override T Get(Guid identifer)
        {
            SqlParameter AcknowledgmentID = new SqlParameter("@AcknowledgmentID", identifer);
            SqlDataReader dr = null;
            var result = Activator.CreateInstance<T>();
            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand("IFF.prcGetAcknowledgment", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(AcknowledgmentID);

                // Columns are read by position, so the procedure must return the ID first and the
                // name second.
                dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // Calling .Value on a NULL SqlGuid or SqlString throws
                            // SqlNullValueException, so both columns must be non-null.
                            result.AcknowledgmentID = dr.GetSqlGuid(0).Value;
                            result.AcknowledgmentName = dr.GetSqlString(1).Value;
                           
                            // Returning inside the loop means only the first row is used and any
                            // further rows are ignored.
                            return result;
                        }
                    }
                }


            }
            // Reached only when no row came back, so an unknown ID yields a T with default fields
            // rather than null.
            return result;
        }
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            List<T> result = new List<T>();
            int total = 0;
            SqlDataReader dr = null;
            string spName = string.Empty;

            // Non-null options select the paged procedure, and AddFilter later adds their
            // parameters to the command.
            if (gridOptions != null)
            {
                spName = "IFF.prcGetAcknowledgmentPaginado";
            }
            else
            {
                spName = "IFF.prcGetAcknowledgmentList";
            }

            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand(spName, _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    cmd = base.AddFilter(gridOptions, cmd);
                }

                dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        result = new List<T>();
                        while (dr.Read())
                        {
                            var objectContract = Activator.CreateInstance<T>();
                            // Unlike Get, columns are looked up by name here, so the list
                            // procedures may return them in any order.
                            objectContract.AcknowledgmentID = dr.GetSqlGuid(dr.GetOrdinal("AcknowledgmentID")).Value;
                            objectContract.AcknowledgmentName = dr.GetSqlString(dr.GetOrdinal("AcknowledgmentName")).Value;
                            if (gridOptions != null)
                            {
                                // Every paged row carries Rows and the last one read wins; for
                                // example, three rows each with Rows = 42 give Total 42, while an
                                // empty page or the unpaged path leaves Total at 0.
                                total = dr.GetSqlInt32(dr.GetOrdinal("Rows")).Value;
                            }
                            result.Add(objectContract);
                        }
                    }
                }
            }

            return new GridResult<T>
            {
                Data = result,
                Total = total
            };
        }
    }
}
