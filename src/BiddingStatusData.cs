/*
 * Maps bidding statuses to and from SQL Server through stored procedures in the IFF schema. The
 * data object opens its own connection, built from the SinapsisCnx connection string. Add, Update
 * and Delete send the id, name and default flag and throw when the procedure reports no affected
 * rows. Get reads one status from a procedure that also returns the other statuses, and it
 * attaches those other statuses to the result as its options. GetList maps every flag by column
 * name and, when paging, takes the total from a Rows column.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Infrastructure;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class BiddingStatusData<T> : BaseData<T, Guid> where T : Core.Domain.IFF.BiddingStatus<Guid>
    {

        #region constructores
        /// <summary>
        /// The connection string is looked up when the object is built, so a missing SinapsisCnx
        /// entry fails here.
        /// </summary>
        public BiddingStatusData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {

        }
        #endregion constructores
        /// <summary>
        /// The id goes in as input-output so the procedure can return the stored key. The result is
        /// a new T holding only that key.
        /// </summary>
        public override T Add(T data)
        {
            using (_conn)
            {
                Open();
                var parameters = new[]{
                    new SqlParameter ("@BiddingStatusID", data.BiddingStatusID),
                    new SqlParameter ("@BiddingStatusName", data.BiddingStatusName),
                    new SqlParameter ("@BiddingStatusDefault",data.BiddingStatusDefault)
                };
                parameters[0].Direction = ParameterDirection.InputOutput;
                var cmd = new SqlCommand("IFF.prcBiddingStatus_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameters);
                var result = (T)Activator.CreateInstance(typeof(T));
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    // A null or non-GUID output value makes Guid.Parse throw.
                    result.BiddingStatusID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
                return result;
            }
        }

        /// <summary>
        /// Deletes by id and throws when zero rows are affected.
        /// </summary>
        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();
                var parameters = new[]{
                    new SqlParameter ("@BiddingStatusID", data.BiddingStatusID)
                };
                var cmd = new SqlCommand("IFF.prcBiddingStatus_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameters);
                var cant = cmd.ExecuteNonQuery();
                if (cant < 1)
                    throw new ApplicationException("The command of add contract doesn't work");

            }
        }

        /// <summary>
        /// Only the name and default flag are sent. The finished, lock, publish, order, award and
        /// closed values on the object are not written by this method.
        /// </summary>
        public override void Update(T data)
        {
            using (_conn)
            {
                Open();
                var parameters = new[]{
                    new SqlParameter ("@BiddingStatusID", data.BiddingStatusID),
                    new SqlParameter ("@BiddingStatusName", data.BiddingStatusName),
                    new SqlParameter ("@BiddingStatusDefault",data.BiddingStatusDefault)
                };
                var cmd = new SqlCommand("IFF.prcBiddingStatus_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameters);
                var cant = cmd.ExecuteNonQuery();
                if (cant < 1)
                    throw new ApplicationException("The command of add contract doesn't work");

            }
        }

        /// <summary>
        /// Columns are read by position: 0 id, 1 name, 2 default, 3 finished, 4 lock, 5 publish, 6
        /// order, 7 award, 8 closed. Rows whose id differs from the requested one become option
        /// items; the matching row fills the result. For example, rows A, B and C with B requested
        /// give B with options [A, C].
        /// </summary>
        public override T Get(Guid identifer)
        {
            var parameter = new SqlParameter("@BiddingStatusID", identifer);
            SqlDataReader dr = null;
            var result = (T)Activator.CreateInstance(typeof(T));

            using (_conn)
            {
                // The using block in an earlier call disposes the shared connection and leaves it
                // Closed. Without rebuilding it here, Open would fail on a second call to this
                // object.
                if (_conn.State == ConnectionState.Closed)
                {
                    CreateConnection();
                }
                Open();
                var cmd = new SqlCommand("IFF.prcGetbiddingstatus", _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.Add(parameter);
                dr = cmd.ExecuteReader();
                using (dr)
                {                    
                    if (dr.HasRows)
                    {
                        var ListBiddingStatus = new List<Core.Domain.IFF.BiddingStatus<Guid>>();
                        while (dr.Read())
                        {                            
                            if (dr.GetSqlGuid(0).Value != identifer)
                            {
                                // Option items are plain BiddingStatus<Guid> instances, not T.
                                Core.Domain.IFF.BiddingStatus<Guid> it = new Core.Domain.IFF.BiddingStatus<Guid>();
                                it.BiddingStatusID = dr.GetSqlGuid(0).Value;
                                it.BiddingStatusName = dr.GetSqlString(1).Value;
                                it.BiddingStatusDefault = dr.GetSqlBoolean(2).Value;
                                ListBiddingStatus.Add(it);
                                // Each non-matching row keeps its own flags on the option item and
                                // the result shares the collected list, whatever the row order.
                                result.BiddingStatusOption = ListBiddingStatus;
                                it.BiddingStatusFinished = dr.GetSqlBoolean(3).Value;
                                it.BiddingStatusLock = dr.GetSqlBoolean(4).Value;
                                it.BiddingStatusPublish = dr.GetSqlBoolean(5).Value;
                                it.BiddingStatusOrder = dr.GetSqlInt32(6).Value;
                                it.BiddingStatusAward = dr.GetSqlBoolean(7).Value;
                                it.BiddingStatusClosed = dr.GetSqlBoolean(8).Value;
                            }
                            else
                            {
                                // If no row matches the requested id, the result keeps only the
                                // options list and no fields of its own.
                                result.BiddingStatusID = dr.GetSqlGuid(0).Value;
                                result.BiddingStatusName = dr.GetSqlString(1).Value;
                                result.BiddingStatusDefault = dr.GetSqlBoolean(2).Value;
                                result.BiddingStatusFinished = dr.GetSqlBoolean(3).Value;
                                result.BiddingStatusLock = dr.GetSqlBoolean(4).Value;
                                result.BiddingStatusPublish = dr.GetSqlBoolean(5).Value;
                                result.BiddingStatusOrder = dr.GetSqlInt32(6).Value;
                                result.BiddingStatusAward = dr.GetSqlBoolean(7).Value;
                                result.BiddingStatusClosed = dr.GetSqlBoolean(8).Value;
                                result.BiddingStatusOption = ListBiddingStatus;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// With grid options it calls the paged procedure after AddFilter sets the paging
        /// parameters. Otherwise it lists every status and Total stays 0.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            var result = new List<T>();
            int cantRows = 0;
            using (_conn)
            {
                Open();
                var cadenaSql = gridOptions !=null ? "IFF.prcGetbiddingstatusPaginado" : "IFF.prcGetbiddingstatusList";
                var cmd = new SqlCommand(cadenaSql, _conn) { CommandType = CommandType.StoredProcedure };
                if(gridOptions != null)
                {
                    cmd = AddFilter(gridOptions, cmd);
                }
                var dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        result = new List<T>();
                        while (dr.Read())
                        {
                            var c = (T)Activator.CreateInstance(typeof(T));
                            c.BiddingStatusID = dr.GetSqlGuid(dr.GetOrdinal("BiddingStatusID")).Value;
                            c.BiddingStatusName = dr.GetSqlString(dr.GetOrdinal("BiddingStatusName")).Value;
                            c.BiddingStatusDefault = dr.GetSqlBoolean(dr.GetOrdinal("BiddingStatusDefault")).Value;
                            c.BiddingStatusPublish = dr.GetSqlBoolean(dr.GetOrdinal("BiddingStatusPublish")).Value;
                            c.BiddingStatusOrder = dr.GetSqlInt32(dr.GetOrdinal("BiddingStatusOrder")).Value;
                            c.BiddingStatusLock = dr.GetSqlBoolean(dr.GetOrdinal("BiddingStatusLock")).Value;
                            // The finished flag is read from the column named BiddingFinished,
                            // which has no Status in its name unlike the other columns.
                            c.BiddingStatusFinished = dr.GetSqlBoolean(dr.GetOrdinal("BiddingFinished")).Value;
                            c.BiddingStatusAward = dr.GetSqlBoolean(dr.GetOrdinal("BiddingStatusAward")).Value;
                            c.BiddingStatusClosed = dr.GetSqlBoolean(dr.GetOrdinal("BiddingStatusClosed")).Value;
                            if(gridOptions != null)
                            {
                                // Each row carries the same Rows value, and the last row read sets
                                // Total.
                                cantRows = dr.GetSqlInt32(dr.GetOrdinal("Rows")).Value;
                            }
                            result.Add(c);
                        }
                    }
                }
            }
            return new GridResult<T> { Data = result, Total = cantRows };
        }
    }
}
