/*
 * Maps rows that link a bidding to a category to and from SQL Server through stored procedures in
 * the Bidding schema. Writes send only the three keys. Reads rebuild each row's Bidding and
 * Category by calling the Get methods of the two helper data objects this class holds. Every
 * method wraps the inherited connection in a using block and opens it first. After each nested
 * lookup the helper's CreateConnection is called, so the next lookup has a connection to work
 * with. The list methods switch between a paged and an unpaged procedure depending on whether grid
 * options are supplied.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// Cat and PuM need parameterless constructors because the helper data classes are built with
    /// those type arguments; T is created by reflection, so it must have a public parameterless
    /// constructor at run time.
    /// </summary>
    public class BiddingCategoryData<T, B, BS, C, PM, Cat, PuM> : BaseData<T, Guid>
                where T : BiddingCategory<Guid>
                where B : Core.Domain.Bidding.Bidding<Guid>
                where BS : BiddingStatus<Guid>
                where C : Currency<Guid>
                where PM : PaymentMethod<Guid>
                where Cat : Category<Guid>, new()
                where PuM : PurchaseMethod<Guid>, new()
    {
        #region CATEGORY
        /// <summary>
        /// This helper is built at field initialization without a company id, while the bidding
        /// helper below is built in the constructor with one.
        /// </summary>
        CategoryData<Cat> _Category = new CategoryData<Cat>();
        #endregion CATEGORY
        #region BIDDING
        BiddingData<B, BS, C, PM, PuM> _Bidding;
        #endregion BIDDING

        #region constructores
        public BiddingCategoryData(Guid CompanyID) : base(CompanyID)
        {
            _Bidding = new BiddingData<B, BS, C, PM, PuM>(CompanyID);
        }
        #endregion constructores
        /// <summary>
        /// Sends the link's id as an input-output parameter so the procedure can hand back the
        /// stored key. The method returns a new T that carries only that key, not the passed-in
        /// object. It throws when no row is reported as affected.
        /// </summary>
        public override T Add(T data)
        {
            using (_conn)
            {
                Open();
                // Both navigation properties must be set, because BiddingID and CategoryID are
                // read through them.
                var parameters = new[]{
                    new SqlParameter ("@BiddingCategoryID", data.BiddingCategoryID),
                    new SqlParameter ("@BiddingID", data.Bidding.BiddingID),
                    new SqlParameter ("@CategoryID", data.Category.CategoryID)
                };
                parameters[0].Direction = ParameterDirection.InputOutput;
                var cmd = new SqlCommand("Bidding.prcBiddingCategory_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameters);
                var result = (T)Activator.CreateInstance(typeof(T));
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    // The output value is turned into text and parsed back, so a null or non-GUID
                    // value from the procedure makes Guid.Parse throw.
                    result.BiddingCategoryID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
                return result;
            }
        }

        /// <summary>
        /// Deletes by key only. It throws when the procedure reports zero affected rows, for
        /// example when the id no longer exists.
        /// </summary>
        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();
                var parameters = new[]{
                    new SqlParameter ("@BiddingCategoryID", data.BiddingCategoryID)
                };
                var cmd = new SqlCommand("Bidding.prcBiddingCategory_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameters);
                var cant = cmd.ExecuteNonQuery();
                if (cant < 1)
                    throw new ApplicationException("The command of add contract doesn't work");

            }
        }

        /// <summary>
        /// Rewrites the bidding and category keys of an existing link. It throws when no row is
        /// affected.
        /// </summary>
        public override void Update(T data)
        {
            using (_conn)
            {
                Open();
                var parameters = new[]{
                    new SqlParameter ("@BiddingCategoryID", data.BiddingCategoryID),
                    new SqlParameter ("@BiddingID", data.Bidding.BiddingID),
                    new SqlParameter ("@CategoryID", data.Category.CategoryID)
                };
                var cmd = new SqlCommand("Bidding.prcBiddingCategory_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameters);
                var cant = cmd.ExecuteNonQuery();
                if (cant < 1)
                    throw new ApplicationException("The command of add contract doesn't work");

            }
        }

        /// <summary>
        /// Reads columns by position: 0 is the link id, 1 the bidding id and 2 the category id. It
        /// returns after the first row. With no rows, it returns a freshly constructed T with
        /// nothing read into it.
        /// </summary>
        public override T Get(Guid identifer)
        {
            var parameter = new SqlParameter("@BiddingCategoryID", identifer);
            SqlDataReader dr = null;
            var result = (T)Activator.CreateInstance(typeof(T));

            using (_conn)
            {
                Open();
                var cmd = new SqlCommand("Bidding.prcGetBiddingCategory", _conn) { CommandType = CommandType.StoredProcedure };
                cmd.Parameters.Add(parameter);
                dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            result.BiddingCategoryID = dr.GetSqlGuid(0).Value;
                            // Each nested Get runs its own query, so one call to this method makes
                            // three round trips.
                            result.Bidding = (Core.Domain.Bidding.Bidding<Guid>)_Bidding.Get(dr.GetSqlGuid(1).Value);
                            _Bidding.CreateConnection();
                            result.Category = (Core.Domain.IFF.Category<Guid>)_Category.Get(dr.GetSqlGuid(2).Value);
                            _Category.CreateConnection();
                            return result;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// With grid options it calls the paged procedure and lets AddFilter add the paging and
        /// filter parameters. Otherwise it calls the full-list procedure and Total stays 0.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            int cantRows = 0;
            var result = new List<T>();
            var cadenaSql = gridOptions != null ? "Bidding.prcGetBiddingCategoryPaginado" : "Bidding.prcGetBiddingCategoryList";
            using (_conn)
            {
                Open();
                var cmd = new SqlCommand(cadenaSql, _conn) { CommandType = CommandType.StoredProcedure };
                if (gridOptions != null)
                {
                     cmd = AddFilter(gridOptions, cmd);
                }               
                var dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            var c = (T)Activator.CreateInstance(typeof(T));
                            c.BiddingCategoryID = dr.GetSqlGuid(dr.GetOrdinal("BiddingCategoryID")).Value;
                            // Each row costs two more queries, one for the bidding and one for the
                            // category. A page of 20 rows means 41 round trips.
                            c.Bidding = (Core.Domain.Bidding.Bidding<Guid>)_Bidding.Get(dr.GetSqlGuid(dr.GetOrdinal("BiddingID")).Value);
                            _Bidding.CreateConnection();
                            c.Category = (Core.Domain.IFF.Category<Guid>)_Category.Get(dr.GetSqlGuid(dr.GetOrdinal("CategoryID")).Value);
                            _Category.CreateConnection();
                            if (gridOptions != null)
                            {
                                // Rows is repeated on every row and overwritten each time, so
                                // Total ends up as the last row's value. For example, three rows
                                // each carrying 25 give a Total of 25 while Data holds 3 items.
                                cantRows = dr.GetSqlInt32(dr.GetOrdinal("Rows")).Value;
                            }
                            result.Add(c);
                        }
                    }
                }
            }
            return new GridResult<T> { Data = result, Total = cantRows };
        }

        /// <summary>
        /// Lists the links of one bidding without nested lookups. It fills only the link id and a
        /// plain Category&lt;Guid&gt; holding just the CategoryName column, and leaves Bidding
        /// unset.
        /// </summary>
        public GridResult<T> GetListByIdOptionTwo(Guid identifer, GridOptions gridOptions = null)
        {
            var result = new List<T>();
            int cantRows = 0;
            var parameter = new[]
            {
                new SqlParameter("@BiddingID", identifer)
            };
            using (_conn)
            {
                Open();
                var cadenaSql = gridOptions != null ? "Bidding.prcGetBiddingCategoryByBiddingPaginado" : "Bidding.prcGetBiddingCategoryByBidding";
                var cmd = new SqlCommand(cadenaSql, _conn) { CommandType = CommandType.StoredProcedure };
                if (gridOptions != null)
                {
                    cmd = AddFilter(gridOptions, cmd);
                }
                // The BiddingID parameter is added after AddFilter, so it goes on whichever
                // command AddFilter returns.
                cmd.Parameters.AddRange(parameter);
                var dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        // Replacing the list here changes nothing in the result, because the list
                        // is still empty at this point.
                        result = new List<T>();
                        while (dr.Read())
                        {

                            var c = (T)Activator.CreateInstance(typeof(T));
                            var cat = new Category<Guid>();
                            c.BiddingCategoryID = dr.GetSqlGuid(dr.GetOrdinal("BiddingCategoryID")).Value;
                            cat.CategoryName = dr.GetSqlString(dr.GetOrdinal("CategoryName")).Value;
                            c.Category = cat;
                            if (gridOptions != null)
                            {
                                cantRows = dr.GetSqlInt32(dr.GetOrdinal("Rows")).Value;
                            }
                            result.Add(c);
                        }
                    }
                }
            }
            return new GridResult<T> { Data = result, Total = cantRows };
        }

        /// <summary>
        /// busca el registro de la tabla BiddingCategory por el campo BiddingID
        /// </summary>
        /// <param name="Id">recibe el parametro a buscar</param>
        /// <param name="gridOptions">aprametros opcionales</param>
        /// <returns>retorna un Gridresult</returns>
        public GridResult<T> GetListPaginadoById(Guid Id, GridOptions gridOptions = null)
        {
            // Same flow as GetListByIdOptionTwo but with a different paged procedure name. It also
            // rebuilds full Bidding and Category objects per row through the helpers, at two extra
            // queries per row.
            var result = new List<T>();
            int cantRows = 0;
            var parameter = new[]
            {
                new SqlParameter("@BiddingID", Id)
            };
            using (_conn)
            {
                Open();
                var cadenaSql = gridOptions != null ? "Bidding.prcGetBiddingCategoryPaginadoByBidding" : "Bidding.prcGetBiddingCategoryByBidding";
                var cmd = new SqlCommand(cadenaSql, _conn) { CommandType = CommandType.StoredProcedure };
                if (gridOptions != null)
                {
                    cmd = AddFilter(gridOptions, cmd);
                }
                cmd.Parameters.AddRange(parameter);
                var dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        result = new List<T>();
                        while (dr.Read())
                        {
                            var c = (T)Activator.CreateInstance(typeof(T));
                            c.BiddingCategoryID = dr.GetSqlGuid(dr.GetOrdinal("BiddingCategoryID")).Value;
                            c.Bidding = (Core.Domain.Bidding.Bidding<Guid>)_Bidding.Get(dr.GetSqlGuid(dr.GetOrdinal("BiddingID")).Value);
                            _Bidding.CreateConnection();
                            c.Category = (Core.Domain.IFF.Category<Guid>)_Category.Get(dr.GetSqlGuid(dr.GetOrdinal("CategoryID")).Value);
                            _Category.CreateConnection();
                            if (gridOptions != null)
                            {
                                // Total comes from the last row's Rows column when paging, and is
                                // 0 without grid options.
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
