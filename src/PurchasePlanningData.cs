/*
 * Maps purchase planning records between domain objects of type T and stored procedures in the
 * PurchasePlanning schema. Its constructor takes a company ID instead of building a connection
 * from configuration, and the base type receives that ID. Add sends one combined value from
 * data.Values rather than separate fields. Update, Get and GetList each handle eight fields: ID,
 * code, description, start and end dates, planning time, average type and alert type. Each method
 * opens the inherited connection in a using block, and write methods throw ApplicationException
 * when fewer than one row is reported.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// T must derive from the purchase planning type keyed by Guid and, for
    /// Activator.CreateInstance&lt;T&gt;, have a public parameterless constructor at run time.
    /// </summary>
    public class PurchasePlanningData<T> : Core.Data.BaseData<T, Guid>
        where T : Core.Domain.PurchasePlanning.PurchasePlanning<Guid>
    {

        #region Constructor
        /// <summary>
        /// The company ID goes straight to the base constructor; how it becomes the connection is
        /// decided there.
        /// </summary>
        public PurchasePlanningData(Guid CompanyID) : base(CompanyID)
        {
        }
        #endregion


        #region Implementing methods
        public override T Add(T data)
        {            
            using (_conn)
            {

                // A closed connection first goes through CreateConnection; an already open one is
                // closed. Both steps run before Open below.
                if (_conn.State == ConnectionState.Closed)
                    CreateConnection();

                if (_conn.State == ConnectionState.Open)
                    Close();

                Open();

                // The whole planning payload travels in a single @DataValue parameter taken from
                // data.Values; no ID is sent or returned.
                SqlParameter[] prms = {
                                           new SqlParameter("@DataValue", data.Values)                                           
                                       };

                // Input is already the default direction for a SqlParameter; it is stated
                // explicitly here.
                prms[0].Direction = ParameterDirection.Input;
            


                var cmd = new SqlCommand("PurchasePlanning.prcCreatePurchasePlanning", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prms);

                // The returned T is a fresh instance with every field at its default, because
                // nothing from the procedure is copied onto it.
                var result = System.Activator.CreateInstance<T>();

                // The success branch is empty; the only effect of the count check is to throw when
                // ExecuteNonQuery reports fewer than 1 row.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                }
                else
                    throw new ApplicationException("The command for adding purchase planning doesn't work");
                return result;
            }
        }

        public override void Delete(T data)
        {

            using (_conn)
            {
                Open();
                // Delete identifies the record by PurchasePlanningID only; zero affected rows
                // throws.
                SqlParameter[] prms = {
                                          new SqlParameter("@PurchasePlanningID",data.PurchasePlanningID)
                                      };

                var cmd = new SqlCommand("PurchasePlanning.prcPurchasePlanning_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prms);
                var rowAffected = cmd.ExecuteNonQuery();
                if (rowAffected < 1)
                    throw new ApplicationException("The command for deleting purchase planning doesn't work");
            }
        }
        public override void Update(T data)
        {

            using (_conn)
            {
                Open();

                // Parameters bind by name, so their order here need not match the procedure's
                // declaration order.
                SqlParameter[] prms = {
                    new SqlParameter("@PurchasePlanningID",data.PurchasePlanningID),
                    new SqlParameter("@PurchasePlanningCode", data.PurchasePlanningCode),
                    new SqlParameter("@PurchasePlanningDescription", data.PurchasePlanningDescription),
                    new SqlParameter("@PurchasePlanningInitDate", data.PurchasePlanningInitDate),
                    new SqlParameter("@PurchasePlanningEndDate", data.PurchasePlanningEndDate),
                    new SqlParameter("@PlanningTime", data.PlanningTime),
                    new SqlParameter("@AlertType", data.AlertType),
                    new SqlParameter("@AverageType", data.AverageType),
                };

                var cmd = new SqlCommand("PurchasePlanning.prcPurchasePlanning_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prms);

                // A reported count below 1 throws, so an ID with no matching record surfaces as an
                // exception.
                var rowAffected = cmd.ExecuteNonQuery();
                if (rowAffected < 1)
                    throw new ApplicationException("The command for updating purchase planning doesn't work");
            }
        }

        public override T Get(Guid identifer)
        {

            var paramPK = new SqlParameter("@PurchasePlanningID", identifer);
            
            SqlDataReader dr = null;
            // Created before querying, so an unknown ID returns a T with default fields, for
            // example an empty Guid and DateTime.MinValue dates, rather than null.
            T PurchasePlanning = System.Activator.CreateInstance<T>();

            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand("PurchasePlanning.prcGetPurchasePlanning", _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add(paramPK);

                dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // Positions are fixed: 0 ID, 1 code, 2 description, 3 start date, 4
                            // end date, 5 planning time, 6 average type, 7 alert type; a NULL in
                            // any of these throws SqlNullValueException on .Value.
                            PurchasePlanning.PurchasePlanningID = dr.GetSqlGuid(0).Value;
                            PurchasePlanning.PurchasePlanningCode = dr.GetSqlString(1).Value;
                            PurchasePlanning.PurchasePlanningDescription = dr.GetSqlString(2).Value;
                            PurchasePlanning.PurchasePlanningInitDate = dr.GetSqlDateTime(3).Value;
                            PurchasePlanning.PurchasePlanningEndDate = dr.GetSqlDateTime(4).Value;
                            PurchasePlanning.PlanningTime = dr.GetSqlInt32(5).Value;
                            PurchasePlanning.AverageType = dr.GetSqlInt32(6).Value;
                            PurchasePlanning.AlertType = dr.GetSqlInt32(7).Value;                            
                            // Returns on the first row read; any later rows are not read.
                            return PurchasePlanning;
                        }
                    }

                }
            }

            return PurchasePlanning;

        }
        public override Core.Infrastructure.GridResult<T> GetList(Core.Infrastructure.GridOptions gridOptions = null)
        {

            int totalRows = 0;
            List<T> PurchasePlanningSet = new List<T>();

            string Query = string.Empty;

            // A non-null gridOptions picks the paginated procedure and adds its filter parameters
            // through AddFilter; null picks the full list procedure.
            if (gridOptions != null)
            {
                Query = "PurchasePlanning.prcGetPurchasePlanningPaginado";
            }
            else
            {
                Query = "PurchasePlanning.prcGetPurchasePlanningList";
            }


            using (_conn)
            {
                Open();

            
                var cmd = new SqlCommand(Query, _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    AddFilter(gridOptions, cmd);
                }

                var dr = cmd.ExecuteReader();


                using (dr)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            T item = System.Activator.CreateInstance<T>();
                            
                            // Columns are matched by name here, unlike in Get, so the list
                            // procedures may order them freely.
                            item.PurchasePlanningID = dr.GetSqlGuid(dr.GetOrdinal("PurchasePlanningID")).Value;
                            item.PurchasePlanningCode = dr.GetSqlString(dr.GetOrdinal("PurchasePlanningCode")).Value;
                            item.PurchasePlanningDescription = dr.GetSqlString(dr.GetOrdinal("PurchasePlanningDescription")).Value;
                            item.PurchasePlanningInitDate = dr.GetSqlDateTime(dr.GetOrdinal("PurchasePlanningInitDate")).Value;
                            item.PurchasePlanningEndDate = dr.GetSqlDateTime(dr.GetOrdinal("PurchasePlanningEndDate")).Value;
                            item.PlanningTime = dr.GetSqlInt32(dr.GetOrdinal("PlanningTime")).Value;
                            item.AverageType = dr.GetSqlInt32(dr.GetOrdinal("AverageType")).Value;
                            item.AlertType = dr.GetSqlInt32(dr.GetOrdinal("AlertType")).Value;

                            if (gridOptions != null)
                            {
                                // Each paginated row repeats the total in a Rows column and the
                                // last one read is kept; with gridOptions null, Total stays 0
                                // however many rows arrive.
                                totalRows = dr.GetSqlInt32(dr.GetOrdinal("Rows")).Value;
                            }

                            PurchasePlanningSet.Add(item);
                        }
                    }

                }
            }

           

            // When no rows come back, Data is an empty list and Total is 0.
            return new Core.Infrastructure.GridResult<T>
            {
                Data = PurchasePlanningSet,
                Total = totalRows
            };
        }
        #endregion




    }
}
