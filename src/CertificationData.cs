/*
 * Stores and reads Certification records of type T through IFF stored procedures, carrying an ID,
 * a name and an integer weight. Add, Update and Delete build parameter arrays, run them with
 * ExecuteNonQuery and throw ApplicationException when no row is affected. Get maps a single row by
 * column position, while GetList maps every row by column name. GetList also picks a paged
 * procedure plus AddFilter parameters when grid options are present, and a plain list procedure
 * otherwise. Each method wraps _conn in a using block, so the connection is disposed as each call
 * returns or throws.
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
    /// T is restricted to Certification&lt;Guid&gt; subclasses; it also needs a public
    /// parameterless constructor, since results are created with
    /// Activator.CreateInstance&lt;T&gt;(), which throws MissingMethodException otherwise.
    /// </summary>
    public class CertificationData<T> : BaseData<T, Guid> where T : Certification<Guid>
    {
        /// <summary>
        /// The SinapsisCnx connection string must exist in configuration; otherwise the indexer
        /// returns null and reading ConnectionString throws during construction.
        /// </summary>
        public CertificationData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {
        }
        public override T Add(T data)
        {
            using (_conn)
            {
                this.Open();
                SqlParameter[] parameter =
                {
                 new SqlParameter("@CertificationID", data.CertificationID),
                 new SqlParameter("@CertificationName", data.CertificationName),
                 new SqlParameter("@CertificationWeight", data.CertificationWeight)
                };

                // Marked InputOutput so the procedure can write back the ID it stored, which is
                // then read from Parameters[0].
                parameter[0].Direction = ParameterDirection.InputOutput;

                SqlCommand cmd = new SqlCommand("IFF.prcCertification_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameter);

                // A new T is returned instead of data, so the caller gets only the stored
                // CertificationID; the name and weight are left at their defaults.
                var result = Activator.CreateInstance<T>();

                // A count of zero, or -1 when the procedure disables row counts, is treated as
                // failure and throws.
                if (cmd.ExecuteNonQuery() > 0)
                {
                    // The output value is turned into text first so Guid.Parse accepts it whether
                    // it comes back as a Guid or a string.
                    result.CertificationID = Guid.Parse(cmd.Parameters[0].Value.ToString());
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
                 new SqlParameter("@CertificationID", data.CertificationID)
                };

                SqlCommand cmd = new SqlCommand("IFF.prcCertification_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameter);

                var rows_ok = cmd.ExecuteNonQuery();
                // No matching row means zero affected rows and therefore an exception, rather than
                // a silent no-op.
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
                 new SqlParameter("@CertificationID", data.CertificationID),
                 new SqlParameter("@CertificationName", data.CertificationName),
                 new SqlParameter("@CertificationWeight", data.CertificationWeight)
                };

                SqlCommand cmd = new SqlCommand("IFF.prcCertification_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameter);

                var rows_ok = cmd.ExecuteNonQuery();
                // All three values are sent, so both the name and the weight are overwritten; zero
                // affected rows throws.
                if (rows_ok < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }
        public override T Get(Guid identifer)
        {
            SqlParameter CertificationID = new SqlParameter("@CertificationID", identifer);
            SqlDataReader dr = null;
            var result = Activator.CreateInstance<T>();
            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand("IFF.prcGetCertification", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(CertificationID);

                // The reader below depends on fixed positions: ID in column 0, name in 1 and
                // weight in 2, with the weight being an int column.
                dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // Any NULL in these columns makes .Value throw SqlNullValueException.
                            result.CertificationID = dr.GetSqlGuid(0).Value;
                            result.CertificationName = dr.GetSqlString(1).Value;
                            result.CertificationWeight = dr.GetSqlInt32(2).Value;
                           
                            // Only the first row is mapped; the method returns before reading any
                            // later rows.
                            return result;
                        }
                    }
                }


            }
            // Only reached when the query returned no rows, giving a T with default fields rather
            // than null.
            return result;
        }
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            List<T> result = new List<T>();
            int total = 0;
            SqlDataReader dr = null;
            string spName = string.Empty;

            // Whether gridOptions is null decides both the procedure name and, further down,
            // whether filters and the Rows total are used.
            if (gridOptions != null)
            {
                spName = "IFF.prcGetCertificationPaginado";
            }
            else
            {
                spName = "IFF.prcGetCertificationList";
            }

            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand(spName, _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    // The result of AddFilter is reassigned, so whichever command it returns is
                    // the one that gets executed.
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
                            // Name-based ordinals make this loop independent of the column order
                            // the list procedures use.
                            objectContract.CertificationID = dr.GetSqlGuid(dr.GetOrdinal("CertificationID")).Value;
                            objectContract.CertificationName = dr.GetSqlString(dr.GetOrdinal("CertificationName")).Value;
                            objectContract.CertificationWeight = dr.GetSqlInt32(dr.GetOrdinal("CertificationWeight")).Value;
                            if (gridOptions != null)
                            {
                                // The total comes from the last row read; for example, a page of
                                // 10 rows that each carry Rows = 57 yields Total 57, while an
                                // unpaged call keeps 0.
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
