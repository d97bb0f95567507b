/*
 * Stores and loads bidding podium criteria through stored procedures in the Bidding schema. Each
 * record links a bidding to a podium criterion and carries a weight and two boolean flags. Every
 * method wraps the inherited _conn in a using block, calls Open(), executes one procedure and
 * disposes the connection at the end. Add, Update and Delete throw ApplicationException when no
 * row is affected. Get and GetListByIdOptionTwo rebuild nested Bidding and PodiumCriteria objects
 * from joined columns, while GetList fills only IDs. Both list methods switch to a paged procedure
 * and call AddFilter when GridOptions are supplied.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Standard.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;


namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// T is created via Activator in several methods, so it needs a public parameterless
    /// constructor. The class also implements ISpecializedData with a Guid parent key.
    /// </summary>
    public class BiddingPodiumCriteriaData<T> : BaseData<T, Guid>, ISpecializedData<T, Guid, Guid> where T : BiddingPodiumCriteria<Guid>
    {
        /// <summary>
        /// The company ID is handed to the base constructor; no connection string is read in this
        /// class.
        /// </summary>
        public BiddingPodiumCriteriaData(Guid CompanyID) : base(CompanyID) { }

        public override T Add(T data)
        {
            using (_conn)
            {
                Open();
                // data.Bidding and data.PodiumCriteria must be non-null, or building these
                // parameters throws NullReferenceException after the connection has already been
                // opened.
                SqlParameter[] parameters =
                   {
                        new SqlParameter("@BiddingPodiumCriteriaID", data.BiddingPodiumCriteriaID),
                        new SqlParameter("@BiddingID", data.Bidding.BiddingID),
                        new SqlParameter("@PodiumCriteriaID", data.PodiumCriteria.PodiumCriteriaID),
                        new SqlParameter("@BiddingPodiumCriteriaWeight", data.BiddingPodiumCriteriaWeight),
                        new SqlParameter("@BiddingPodiumCriteriaFirstUnequal", data.BiddingPodiumCriteriaFirstUnequal),
                        new SqlParameter("@BiddingPodiumCriteriaSecondUnequal", data.BiddingPodiumCriteriaSecondUnequal),

                    };
                // The ID parameter is InputOutput so the procedure can write back the key it
                // assigned; the value is read from cmd.Parameters[0] after execution.
                parameters[0].Direction = ParameterDirection.InputOutput;
                var cmd = new SqlCommand("Bidding.prcBiddingPodiumCriteria_ADD", _conn) {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddRange(parameters);
                // The returned object is a new T carrying only the ID from the output parameter,
                // not the other fields of data.
                T info = Activator.CreateInstance<T>();

                if (cmd.ExecuteNonQuery() >= 1)
                {
                    // The output value passes through ToString and Guid.Parse, so a DBNull output
                    // becomes an empty string and Guid.Parse throws FormatException.
                    info.BiddingPodiumCriteriaID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
                return info;
            }
        }

        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] parameters =
                    {
                        new SqlParameter("@BiddingPodiumCriteriaID", data.BiddingPodiumCriteriaID)
                    };
                var cmd = new SqlCommand("Bidding.prcBiddingPodiumCriteria_DEL", _conn)
                {
                    CommandType = CommandType.StoredProcedure,
                };
                cmd.Parameters.AddRange(parameters);
                // Deletion is keyed only by the ID, and a result below 1 affected row raises
                // ApplicationException.
                var result = cmd.ExecuteNonQuery();
                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override void Update(T data)
        {
            using (_conn)
            {
                Open();
                // The parameters match those of Add, but here the ID is input only. If the
                // procedure affects no row, the method throws instead of inserting.
                SqlParameter[] parameters =
                    {
                        new SqlParameter("@BiddingPodiumCriteriaID", data.BiddingPodiumCriteriaID),
                        new SqlParameter("@BiddingID", data.Bidding.BiddingID),
                        new SqlParameter("@PodiumCriteriaID", data.PodiumCriteria.PodiumCriteriaID),
                        new SqlParameter("@BiddingPodiumCriteriaWeight", data.BiddingPodiumCriteriaWeight),
                        new SqlParameter("@BiddingPodiumCriteriaFirstUnequal", data.BiddingPodiumCriteriaFirstUnequal),
                        new SqlParameter("@BiddingPodiumCriteriaSecondUnequal", data.BiddingPodiumCriteriaSecondUnequal),

                    };
                var cmd = new SqlCommand("Bidding.prcBiddingPodiumCriteria_UPD", _conn)
                {
                    CommandType = CommandType.StoredProcedure,
                };
                cmd.Parameters.AddRange(parameters);
                var result = cmd.ExecuteNonQuery();
                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override T Get(Guid identifer)
        {
            SqlParameter parameter = new SqlParameter("@BiddingPodiumCriteriaID", identifer);
            SqlDataReader reader = null;
            // A default T is returned when the procedure yields no rows, so callers never receive
            // null.
            T info = Activator.CreateInstance<T>();
            using (_conn)
            {
                Open();
                
                var cmd = new SqlCommand("Bidding.prcGetBiddingPodiumCriteria", _conn)
                {
                    CommandType = CommandType.StoredProcedure,
                };

                cmd.Parameters.Add(parameter);

                reader = cmd.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        // Fields are read by column name, and the method returns from inside the
                        // loop, so only the first row builds the result.
                        while (reader.Read())
                        {
                            Bidding<Guid> bidding = new Bidding<Guid>();
                            PodiumCriteria<Guid> podiumCriteria = new PodiumCriteria<Guid>();
                            info.BiddingPodiumCriteriaID = reader.GetSqlGuid(reader.GetOrdinal("PodiumCriteriaTemplateID")).Value;
                            info.BiddingPodiumCriteriaWeight = reader.GetSqlDecimal(reader.GetOrdinal("BiddingPodiumCriteriaWeight")).Value;
                            info.BiddingPodiumCriteriaFirstUnequal = reader.GetSqlBoolean(reader.GetOrdinal("BiddingPodiumCriteriaFirstUnequal")).Value;
                            info.BiddingPodiumCriteriaSecondUnequal = reader.GetSqlBoolean(reader.GetOrdinal("BiddingPodiumCriteriaSecondUnequal")).Value;
                            bidding.BiddingID = reader.GetSqlGuid(reader.GetOrdinal("BiddingID")).Value;
                            bidding.BiddingCode = reader.GetSqlString(reader.GetOrdinal("BiddingCode")).Value;
                            bidding.BiddingName = reader.GetSqlString(reader.GetOrdinal("BiddingName")).Value;
                            podiumCriteria.PodiumCriteriaID = reader.GetSqlGuid(reader.GetOrdinal("PodiumCriteriaID")).Value;
                            podiumCriteria.PodiumCriteriaName = reader.GetSqlString(reader.GetOrdinal("PodiumCriteriaName")).Value;
                            podiumCriteria.PodiumCriteriaValue= reader.GetSqlString(reader.GetOrdinal("PodiumCriteriaValue")).Value;
                            info.Bidding = bidding;
                            info.PodiumCriteria = podiumCriteria;
                            return info;
                        }
                    }
                }
            }
            return info;
        }

        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            var list = new List<T>();
            int rows = 0;
            // A non-null gridOptions selects the paged procedure and later adds its filter
            // parameters; a null value selects the full list with no parameters.
            var procedure = (!(gridOptions is null)) ? "Bidding.prcGetBiddingPodiumCriteriaPaginado" : "Bidding.prcGetBiddingPodiumCriteriaList";

            using (_conn)
            {
                Open();
                var cmd = new SqlCommand(procedure, _conn) { CommandType = CommandType.StoredProcedure };
                if (!(gridOptions is null))
                {
                    cmd = AddFilter(gridOptions, cmd);
                }
                var reader = cmd.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            var p = Activator.CreateInstance<T>();
                            // Only the ID is filled in each item; the weight, the flags and the
                            // nested objects stay at their defaults.
                            p.BiddingPodiumCriteriaID = reader.GetSqlGuid(reader.GetOrdinal("BiddingPodiumCriteriaID")).Value;
                            if (!(gridOptions is null))
                            {
                                // Rows is read on every row, and the last value read becomes
                                // Total. Without gridOptions, Total stays 0, so three unpaged rows
                                // give Data.Count 3 and Total 0.
                                rows = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            list.Add(p);
                        }
                    }
                }
            }
            return new GridResult<T>
            {
                Data = list,
                Total = rows
            };
        }

        public GridResult<T> GetListByIdOptionTwo(Guid identifer, GridOptions gridOptions = null)
        {
            int rows = 0;
            var list = new List<T>();
            SqlParameter[] spParameters =
            {
                new SqlParameter("@BiddingID", identifer),

            };
            // The paged or full procedure is chosen the same way as in GetList, and both variants
            // are filtered by @BiddingID.
            var procedure = (!(gridOptions is null)) ? "Bidding.prcGetBiddingPodiumCriteriaByBiddingPaginado" : "Bidding.prcGetBiddingPodiumCriteriaByBidding"; 

            using (_conn)
            {
                Open();
                var cmd = new SqlCommand(procedure, _conn){ CommandType = CommandType.StoredProcedure};
                if (!(gridOptions is null))
                {
                    cmd = AddFilter(gridOptions, cmd);
                }
                // @BiddingID is added after AddFilter, so it lands on whatever command AddFilter
                // returns.
                cmd.Parameters.AddRange(spParameters);
                var reader = cmd.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            var p = Activator.CreateInstance<T>();
                            var bidding= new Bidding<Guid>();
                            var podiumCriteria = new PodiumCriteria<Guid>();

                            // The first seven columns are read by position: ID, weight, bidding
                            // ID, code, name, criterion ID, then criterion name. Both procedures
                            // must return them in this order, while the two flags and
                            // PodiumCriteriaValue are located by name.
                            p.BiddingPodiumCriteriaID = reader.GetSqlGuid(0).Value;
                            p.BiddingPodiumCriteriaWeight= reader.GetSqlDecimal(1).Value;
                            bidding.BiddingID= reader.GetSqlGuid(2).Value;
                            bidding.BiddingCode = reader.GetSqlString(3).Value;
                            bidding.BiddingName = reader.GetSqlString(4).Value;
                            podiumCriteria.PodiumCriteriaID = reader.GetSqlGuid(5).Value;
                            podiumCriteria.PodiumCriteriaName = reader.GetSqlString(6).Value;
                            p.BiddingPodiumCriteriaFirstUnequal = reader.GetSqlBoolean(reader.GetOrdinal("BiddingPodiumCriteriaFirstUnequal")).Value;
                            p.BiddingPodiumCriteriaSecondUnequal = reader.GetSqlBoolean(reader.GetOrdinal("BiddingPodiumCriteriaSecondUnequal")).Value;
                            podiumCriteria.PodiumCriteriaValue = reader.GetSqlString(reader.GetOrdinal("PodiumCriteriaValue")).Value;
                            p.Bidding = bidding;
                            p.PodiumCriteria = podiumCriteria;
                            // As in GetList, Total is the Rows value of the last row read, and it
                            // stays 0 when unpaged.
                            if(!(gridOptions is null))
                            {
                                rows = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            list.Add(p);
                        }
                    }
                }
            }
            // An empty result gives an empty Data list and a Total of 0.
            return new GridResult<T>
            {
                Data = list,
                Total = rows
            };
        }
    }
}
