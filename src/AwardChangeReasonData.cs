/*
 * Maps award change reasons to SQL Server stored procedures in the IFF schema. It adds, updates
 * and deletes a reason by ID, fetches one reason by ID, and lists all reasons or a filtered page
 * of them. Each data method opens the connection inside a using block, builds a stored-procedure
 * command and turns row counts or reader rows into results. A write that reports fewer than one
 * affected row ends in an ApplicationException. Lists come back as a GridResult whose Total is
 * read from a Rows column only when grid options are supplied.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class AwardChangeReasonData<T> : BaseData<T, Guid>
        where T : AwardChangeReason<Guid>, new()
    {
        /// <summary>
        /// The connection string is looked up under the SinapsisCnx entry of the application
        /// configuration each time an instance is built. If that entry is missing, the indexer
        /// returns null and reading ConnectionString throws a NullReferenceException.
        /// </summary>
        public AwardChangeReasonData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {

        }
        public override T Add (T data)
        {
            // The using block disposes _conn when the method leaves, whether it returns normally
            // or throws.
            using (_conn)
            {
                Open();

                var parameters = new[]
                {
                    new SqlParameter("@AwardChangeReasonID", data.AwardChangeReasonID),
                    new SqlParameter("@AwardChangeReasonName", data.AwardChangeReasonName) 
                };

                parameters[0].Direction = ParameterDirection.InputOutput;

                var command = new SqlCommand("IFF.prcAwardChangeReason_ADD", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);

                var outData = new T();

                // ExecuteNonQuery returns the affected-row count, so one or more counts as
                // success. Zero, or the -1 returned when the procedure reports no counts, goes to
                // the throw branch.
                if (command.ExecuteNonQuery() >= 1)
                {

                    // Only the ID is copied into the fresh T, so the returned object does not
                    // carry the name that was sent. A database NULL in the output value would make
                    // Guid.Parse throw.
                    outData.AwardChangeReasonID = Guid.Parse(command.Parameters[0].Value.ToString());
                    
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return outData;
            }
        }
        /// <summary>
        /// Only the ID is sent to the procedure; the name on data is ignored.
        /// </summary>
        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();

                var parameters = new[]
                {
                    new SqlParameter("@AwardChangeReasonID", data.AwardChangeReasonID) 
                };

                var command = new SqlCommand("IFF.prcAwardChangeReason_DEL", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);

                var result = command.ExecuteNonQuery();

                // Any count below one, including 0 and -1, raises the exception.
                if (result < 1) throw new ApplicationException("The command of add contract doesn't work");

            }
        }
        public override void Update(T data)
        {
            using (_conn)
            {
                Open();

                var parameters = new[]
                {
                    new SqlParameter("@AwardChangeReasonID", data.AwardChangeReasonID),
                    new SqlParameter("@AwardChangeReasonName", data.AwardChangeReasonName) 
                };

                var command = new SqlCommand("IFF.prcAwardChangeReason_UPD", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);
                
                var result = command.ExecuteNonQuery();

                // The same below-one rule as Delete applies here.
                if (result < 1) throw new ApplicationException("The command of add contract doesn't work");

               
            }
        }
        /// <summary>
        /// Returns a new, unfilled T rather than null when no row comes back. On a match, it copies
        /// columns 0 and 1 by position, so the procedure must return the ID first and the name
        /// second.
        /// </summary>
        public override T Get(Guid identifer)
        {
            var IdParm = new SqlParameter("@AwardChangeReasonID", identifer);
            
            SqlDataReader result = null;
            var output = new T();

            using (_conn)
            {
                Open();

                var command = new SqlCommand("IFF.prcGetAwardChangeReason", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(IdParm);

                result = command.ExecuteReader();

                using (result)
                {
                    if (result.HasRows)
                    {
                        // Only the first row is used: the return inside the loop leaves after
                        // filling output, and the using blocks still dispose the reader and the
                        // connection.
                        while (result.Read())
                        {


                            // SqlGuid.Value and SqlString.Value throw SqlNullValueException when
                            // the column is NULL.
                            output.AwardChangeReasonID = result.GetSqlGuid(0).Value;
                            output.AwardChangeReasonName = result.GetSqlString(1).Value;


                            return output;
                        }
                    }
                }
            }

            return output;
        }
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            var outputList = new List<T>();
            var totalrows = 0;
            SqlDataReader result = null;
            var procedure = string.Empty;
            // The choice of grid options decides both the procedure name and whether AddFilter
            // runs. Without grid options the list procedure gets no parameters and Total stays 0.
            if (gridOptions != null)

            {
                procedure = "IFF.prcGetAwardChangeReasonPaginado";
            }

            else
            {
                procedure = "IFF.prcGetAwardChangeReasonList";
            }


            using (_conn)
            {
                Open();

                var command = new SqlCommand(procedure, _conn);
                command.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    // The command that AddFilter returns replaces the one built above, so whatever
                    // it hands back is what executes.
                    command = AddFilter(gridOptions, command);

                }
                result = command.ExecuteReader();

                using (result)
                {
                    if (result.HasRows)
                    {
                        outputList = new List<T>();

                        while (result.Read())
                        {
                            var outputNew = new T();

                            // Columns are found by name, so their order may change, but GetOrdinal
                            // throws IndexOutOfRangeException if a name is absent.
                            outputNew.AwardChangeReasonID = result.GetSqlGuid(result.GetOrdinal("AwardChangeReasonID")).Value;
                            outputNew.AwardChangeReasonName = result.GetSqlString(result.GetOrdinal("AwardChangeReasonName")).Value;

                            if (gridOptions != null)
                            {
                                // Rows is read on every row and overwritten each time, so Total
                                // ends as the last row's value. For example, a page of 10 rows
                                // that each carry Rows = 57 gives 10 items in Data and a Total of
                                // 57.
                                totalrows = result.GetSqlInt32(result.GetOrdinal("Rows")).Value;
                            }

                            outputList.Add(outputNew);
                        }
                    }
                }
            }

            return new GridResult<T>()
            {
                Data = outputList,
                Total = totalrows
            };
        }
    }

}
