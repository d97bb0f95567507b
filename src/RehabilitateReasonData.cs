/*
 * Maps rehabilitate reasons between domain objects of type T and stored procedures in the IFF
 * schema, one method per operation: add, delete, update, fetch by id and list. Each method opens
 * the inherited connection inside a using block and sends ID and name as named parameters, or
 * reads them back by column. New T instances come from Activator. Add returns a T holding only the
 * ID produced by the procedure. Write methods throw ApplicationException when fewer than one row
 * is reported, and reads return empty objects or lists rather than null.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// T must derive from the IFF rehabilitate reason type and, for
    /// Activator.CreateInstance&lt;T&gt;, expose a public parameterless constructor at run time.
    /// </summary>
    public class RehabilitateReasonData<T> : Core.Data.BaseData<T, Guid>
            where T : Core.Domain.IFF.RehabilitateReason<Guid>
    {

        #region Constructor
        /// <summary>
        /// If the "SinapsisCnx" entry is absent from configuration, the lookup yields null and
        /// construction throws NullReferenceException.
        /// </summary>
        public RehabilitateReasonData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {
        }
        #endregion


        #region Implementing methods
        public override T Add(T data)
        {            
            // Disposing the inherited connection happens when this block exits, including on
            // exceptions.
            using (_conn)
            {
                Open();

                SqlParameter[] prms = {
                                           new SqlParameter("@RehabilitateReasonID",data.RehabilitateReasonID),
                                           new SqlParameter("@RehabilitateReasonName", data.RehabilitateReasonName)
                                       } ;
                // With InputOutput, the ID slot carries the value back from the procedure, and it
                // is read after execution.
                prms[0].Direction = ParameterDirection.InputOutput;


                var cmd = new SqlCommand("IFF.prcRehabilitateReason_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prms);

                // The result holds only the returned ID; the name from data is not copied.
                var result = System.Activator.CreateInstance<T>();

                if (cmd.ExecuteNonQuery() >= 1)
                {
                    // The output value is parsed from text, so text that is not a Guid throws
                    // FormatException.
                    result.RehabilitateReasonID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                    throw new ApplicationException("The command of add contract doesn't work");
                return result;
            }

        }
        public override void Delete(T data)
        {

            using (_conn)
            {
                Open();
                SqlParameter[] prms = {
                                          new SqlParameter("@RehabilitateReasonID",data.RehabilitateReasonID)
                                      };

                var cmd = new SqlCommand("IFF.prcRehabilitateReason_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prms);
                // Deletion uses the ID only, and a count below 1 throws.
                var rowAffected = cmd.ExecuteNonQuery();
                if (rowAffected < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }
        public override void Update(T data)
        {

            using (_conn)
            {
                Open();

                SqlParameter[] prms = {
                                           new SqlParameter("@RehabilitateReasonID",data.RehabilitateReasonID),
                                           new SqlParameter("@RehabilitateReasonName", data.RehabilitateReasonName)
                                       };

                var cmd = new SqlCommand("IFF.prcRehabilitateReason_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prms);

                // Update sends ID and name and throws when the affected count is below 1.
                var rowAffected = cmd.ExecuteNonQuery();
                if (rowAffected < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override T Get(Guid identifer)
        {

            var paramPK = new SqlParameter("@RehabilitateReasonID", identifer);

            SqlDataReader dr = null;
            // Made up front so that a missing record yields a T with default fields instead of
            // null.
            T RehabilitateReason = System.Activator.CreateInstance<T>();

            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand("IFF.prcGetRehabilitateReason", _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add(paramPK);

                dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // Column 0 must be the Guid id and column 1 the name; a NULL name
                            // throws SqlNullValueException on .Value.
                            RehabilitateReason.RehabilitateReasonID = dr.GetSqlGuid(0).Value;
                            RehabilitateReason.RehabilitateReasonName = dr.GetSqlString(1).Value;
                            // Returns immediately with the first row.
                            return RehabilitateReason;
                        }
                    }

                }
            }

            return RehabilitateReason;

        }
        public override Core.Infrastructure.GridResult<T> GetList(Core.Infrastructure.GridOptions gridOptions = null)
        {

            int totalRows = 0;
            List<T> RehabilitateReasonSet = new List<T>();

            SqlDataReader dr = null;

            string Query = string.Empty;
            

            T item;
            // item is declared outside the loop; each row below assigns it a new instance before
            // it is added, so list entries are distinct objects.
            item = default(T);

            // Null gridOptions uses the list procedure with no parameters; otherwise the paginated
            // one gets filters from AddFilter.
            if (gridOptions != null)
            {
                Query = "IFF.prcGetRehabilitateReasonPaginado";
            }
            else
            {
                Query = "IFF.prcGetRehabilitateReasonList";
            }


            using (_conn)
            {
                Open();


                SqlCommand cmd = new SqlCommand(Query, _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                if (gridOptions != null)
                    cmd = AddFilter(gridOptions, cmd);

                dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        // Swaps in a new empty list before reading, so the returned Data is never
                        // null.
                        RehabilitateReasonSet = new List<T>();
                        while (dr.Read())
                        {
                            item = System.Activator.CreateInstance<T>();



                            // Name-based ordinals keep this mapping valid whatever column order
                            // the procedures use.
                            item.RehabilitateReasonID = dr.GetSqlGuid(dr.GetOrdinal("RehabilitateReasonID")).Value;
                            item.RehabilitateReasonName = dr.GetSqlString(dr.GetOrdinal("RehabilitateReasonName")).Value;

                            if (gridOptions != null)
                            {
                                // The Rows column is read on each row and the last value becomes
                                // Total; without gridOptions Total stays 0, so five listed rows
                                // give Data of 5 items and Total 0.
                                totalRows = dr.GetSqlInt32(dr.GetOrdinal("Rows")).Value;
                            }

                            RehabilitateReasonSet.Add(item);
                        }
                    }

                }
            }

            // An empty result returns an empty Data list with Total 0.
            return new Core.Infrastructure.GridResult<T>
            {
                Data = RehabilitateReasonSet,
                Total = totalRows
            };
        }
        #endregion




    }
}
