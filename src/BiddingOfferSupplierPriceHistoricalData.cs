/*
 * Stores and reads supplier price-history records for bidding offers in SQL Server, with one
 * stored procedure per operation. Each method wraps the shared _conn in a using block, opens it,
 * builds named parameters from the entity or key, runs the procedure and maps result columns by
 * name onto fresh T instances. The list methods pick a paged procedure when GridOptions is given
 * and a plain one otherwise, and they take the total from a Rows column. Because the using block
 * disposes _conn at the end of every call, each method opens the connection again on entry.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Standard.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public partial class BiddingOfferSupplierPriceHistoricalData<T>
        : BaseData<T, Guid>, ISpecializedData<T, Guid, Guid>
        where T : BiddingOfferSupplierPriceHistorical<Guid>, new()
    {

        /// <summary>
        /// Passes the company key to the base data class; nothing else is set up here.
        /// </summary>
        public BiddingOfferSupplierPriceHistoricalData(Guid CompanyID) : base(CompanyID) { }

        /// <summary>
        /// Inserts one price-history row and returns a new T that carries only the stored ID;
        /// price, date, bidding and supplier stay at their defaults on the returned object.
        /// </summary>
        public override T Add(T data)
        {
            using (_conn)
            {
                this.Open();

                // Pulls the bidding, product SKU and supplier keys through nested navigation
                // properties, so data must have BiddingProduct.Bidding, BiddingProduct.Product and
                // BiddingSupplier.Supplier filled in before the call.
                SqlParameter[] pars = new SqlParameter[] {
                     new SqlParameter("@BiddingOfferSupplierPriceHistoricalID", data.BiddingOfferSupplierPriceHistoricalID),
                     new SqlParameter("@BiddingID", data.BiddingProduct.Bidding.BiddingID),
                    new SqlParameter("@ProductSKU",  data.BiddingProduct.Product.ProductSKU),
                     new SqlParameter("@SupplierID", data.BiddingSupplier.Supplier.SupplierID),
                     new SqlParameter("@BiddingOfferSupplierPriceHistoricalPrice",data.BiddingOfferSupplierPriceHistoricalPrice),
                     new SqlParameter("@BiddingOfferSupplierPriceHistoricalDate", data.BiddingOfferSupplierPriceHistoricalDate)

                };
                // InputOutput sends the caller's ID in and lets the procedure write the stored ID
                // back into the same parameter, which is read after execution.
                pars[0].Direction = ParameterDirection.InputOutput;
                // Index 4 is the price parameter; it is typed as Money so the value is sent as a
                // SQL money type rather than as the inferred decimal type.
                pars[4].SqlDbType = SqlDbType.Money;
                SqlCommand command = new SqlCommand("Bidding.prcBiddingOfferSupplierPriceHistorical_ADD", _conn, null);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(pars);
                T res = new T();
                // Any affected-row count of 1 or more counts as success; 0 or a negative count
                // goes to the exception branch.
                if (command.ExecuteNonQuery() >= 1)
                {
                    // Recupero el nuevo ID
                    res.BiddingOfferSupplierPriceHistoricalID = Guid.Parse(command.Parameters[0].Value.ToString());
                }
                else
                    throw new ApplicationException("The command of add contract doesn't work");

                // Close runs only when the state is not Open; in every other case the using
                // block's dispose ends the connection.
                if (_conn.State != ConnectionState.Open)
                    this.Close();

                return res;
            }
        }

        /// <summary>
        /// Deletes by ID alone and throws when the procedure reports fewer than one affected row,
        /// for example when no row has that ID.
        /// </summary>
        public override void Delete(T data)
        {
            using (_conn)
            {
                this.Open();

                SqlParameter[] pars = new SqlParameter[] { new SqlParameter("@BiddingOfferSupplierPriceHistoricalID", data.BiddingOfferSupplierPriceHistoricalID) };

                SqlCommand command = new SqlCommand("Bidding.prcBiddingOfferSupplierPriceHistorical_DEL", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(pars);

                int res = command.ExecuteNonQuery();

                if (res < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Sends only the record ID and the supplier ID, so the update procedure receives no price,
        /// date, bidding or product values.
        /// </summary>
        public override void Update(T data)
        {
            using (_conn)
            {
                this.Open();

                // BiddingSupplier.Supplier must be non-null here, since the supplier ID is read
                // through it.
                SqlParameter[] pars = new SqlParameter[] {
                     new SqlParameter("@BiddingOfferSupplierPriceHistoricalID", data.BiddingOfferSupplierPriceHistoricalID),

                     new SqlParameter("@SupplierID", data.BiddingSupplier.Supplier.SupplierID),

                };

                SqlCommand command = new SqlCommand("Bidding.prcBiddingOfferSupplierPriceHistorical_UPD", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(pars);

                int res = command.ExecuteNonQuery();

                if (res < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Returns the row of the key, or a new, empty T when no row comes back.
        /// </summary>
        public override T Get(Guid identifer)
        {

            // The parameter is built before the connection opens, and the result object is created
            // up front so the method can return it even when no row matches.
            SqlParameter pars = new SqlParameter("@BiddingOfferSupplierPriceHistoricalID", identifer);
            SqlDataReader reader = null;
            T BiddingProduct = new T();
            using (_conn)
            {
                this.Open();

                SqlCommand command = new SqlCommand("Bidding.prcGetBiddingOfferSupplierPriceHistorical", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(pars);

                reader = command.ExecuteReader();
                using (reader)
                {

                    if (reader.HasRows)
                    {
                        // Returns from inside the loop on the first row, so any further rows are
                        // ignored; the reader and connection are still disposed because both using
                        // blocks unwind on return.
                        while (reader.Read())
                        {
                            BiddingProduct.BiddingOfferSupplierPriceHistoricalID = reader.GetSqlGuid(reader.GetOrdinal("BiddingOfferSupplierPriceHistoricalID")).Value;
                            BiddingProduct.BiddingOfferSupplierPriceHistoricalPrice = reader.GetSqlMoney(reader.GetOrdinal("BiddingOfferSupplierPriceHistoricalPrice")).Value;
                            BiddingProduct.BiddingOfferSupplierPriceHistoricalDate = reader.GetSqlDateTime(reader.GetOrdinal("BiddingOfferSupplierPriceHistoricalDate")).Value;
                            // The supplier and bidding-product objects carry only their IDs; names
                            // and other fields stay unset.
                            BiddingProduct.BiddingSupplier.Supplier = new Supplier<Guid> { SupplierID = reader.GetSqlGuid(reader.GetOrdinal("SupplierID")).Value };
                            BiddingProduct.BiddingProduct = new BiddingProduct<Guid> { BiddingProductID = reader.GetSqlGuid(reader.GetOrdinal("BiddingProductID")).Value };
                            return BiddingProduct;
                        }
                    }
                }
            }

            return BiddingProduct;

        }
        /// <summary>
        /// With gridOptions, AddFilter adds the paging and filter parameters to the paged
        /// procedure; with null, the plain list procedure runs with no parameters and Total stays
        /// 0.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            int total = 0;
            List<T> BiddingOfferSupplierPriceHistoricalList = new List<T>();
            SqlDataReader reader = null;

            // The same null test chooses the procedure name here and adds the filter below, so the
            // paged procedure always gets its filter parameters.
            string store = gridOptions != null ? "Bidding.prcGetBiddingOfferSupplierPriceHistoricalPaginado" : "Bidding.prcGetBiddingOfferSupplierPriceHistoricalList";

            using (_conn)
            {
                this.Open();

                SqlCommand command = new SqlCommand(store, _conn);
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
                        while (reader.Read())
                        {
                            T pm = new T();
                            pm.BiddingOfferSupplierPriceHistoricalID = reader.GetSqlGuid(reader.GetOrdinal("BiddingOfferSupplierPriceHistoricalID")).Value;
                            pm.BiddingOfferSupplierPriceHistoricalPrice = reader.GetSqlMoney(reader.GetOrdinal("BiddingOfferSupplierPriceHistoricalPrice")).Value;
                            pm.BiddingOfferSupplierPriceHistoricalDate = reader.GetSqlDateTime(reader.GetOrdinal("BiddingOfferSupplierPriceHistoricalDate")).Value;
                            pm.BiddingSupplier.Supplier = new Supplier<Guid> { SupplierID = reader.GetSqlGuid(reader.GetOrdinal("SupplierID")).Value };
                            pm.BiddingProduct = new BiddingProduct<Guid> { BiddingProductID = reader.GetSqlGuid(reader.GetOrdinal("BiddingProductID")).Value };
                            // Rows is read only from the paged procedure, which returns the full
                            // match count on every row; each row overwrites total, so a page of 10
                            // rows all with Rows = 57 gives Total 57.
                            if (gridOptions != null)
                            {
                                total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            BiddingOfferSupplierPriceHistoricalList.Add(pm);
                        }
                    }
                }
            }

            // With no rows, Data is an empty list and Total is 0.
            return new GridResult<T>
            {
                Data = BiddingOfferSupplierPriceHistoricalList,
                Total = total
            };
        }
        /// <summary>
        /// When gridOptions is null the by-bidding procedure runs; otherwise its paged twin with
        /// the filter parameters of AddFilter.
        /// </summary>
        public GridResult<T> GetListByIdOptionTwo(Guid identifer, GridOptions gridOptions = null)

        {
            // total keeps 0 unless the paged procedure returns rows.
            int total = 0;

            List<T> dataList = new List<T>();
            SqlDataReader reader = null;
            SqlParameter pars = new SqlParameter("@BiddingID", identifer);
            var param = new SqlParameter[]
           {
                pars,
           };
            using (_conn)
            {
                // Calls CreateConnection before Open whenever the connection is Closed; the other
                // methods call Open directly.
                if (_conn.State == ConnectionState.Closed)
                {
                    CreateConnection();
                }
                
                this.Open();
                string commnad = gridOptions != null? "Bidding.prcGetBiddingOfferSupplierPriceHistoricalByBiddingPaginado" : "Bidding.prcGetBiddingOfferSupplierPriceHistoricalByBidding";
                SqlCommand command = new SqlCommand(commnad, _conn, null)
                { CommandType = CommandType.StoredProcedure };
                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }

                // The @BiddingID parameter is added after the filter parameters; SqlClient binds
                // stored-procedure parameters by name, so the order does not matter.
                command.Parameters.AddRange(param);

                reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // This mapping sets no record ID; it fills price, date, supplier ID
                            // and name, bidding-product ID, and the product's SKU and name.
                            T pm = new T();

                            BiddingProduct<Guid> zz = new BiddingProduct<Guid>();
                            Product<Guid> vv = new Product<Guid>();

                            Supplier<Guid> ss = new Supplier<Guid>
                            {
                                SupplierID = reader.GetSqlGuid(reader.GetOrdinal("SupplierID")).Value,
                                SupplierName = reader.GetSqlString(reader.GetOrdinal("SupplierName")).Value,


                            };
                            vv.ProductSKU = reader.GetSqlString(reader.GetOrdinal("ProductSKU")).Value;
                            vv.ProductName = reader.GetSqlString(reader.GetOrdinal("ProductName")).Value;
                            zz.BiddingProductID = reader.GetSqlGuid(reader.GetOrdinal("BiddingProductID")).Value;
                            pm.BiddingOfferSupplierPriceHistoricalPrice = reader.GetSqlMoney(reader.GetOrdinal("BiddingOfferSupplierPriceHistoricalPrice")).Value;
                            pm.BiddingOfferSupplierPriceHistoricalDate = reader.GetSqlDateTime(reader.GetOrdinal("BiddingOfferSupplierPriceHistoricalDate")).Value;
                            zz.Product = vv;
                            // A new BiddingSupplier is created for each row instead of relying on
                            // whatever T's constructor sets.
                            pm.BiddingSupplier = new BiddingSupplier<Guid>();
                            pm.BiddingSupplier.Supplier = ss;
                            pm.BiddingProduct = zz;

                            if (gridOptions != null)
                            {
                                total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }

                            dataList.Add(pm);
                        }
                    }
                }
            }

            return new GridResult<T>
            {
                Data = dataList,
                Total = total
            };
        }

        public GridResult<T> GetListByOtherValues(Guid identifer, Guid identifer3 = default, string identifer2 = null, GridOptions gridOptions = null)
        {

            int total = 0;

            List<T> resourceList = new List<T>();
            SqlDataReader reader = null;
            SqlParameter pars = new SqlParameter("@SupplierID", identifer);
            SqlParameter pars2 = new SqlParameter("@BiddingProductID", identifer3);
            var param = new SqlParameter[]
           {
                pars,
                pars2,
           };
            using (_conn)
            {
                this.Open();

                string commnad = gridOptions != null ? "Bidding.prcGetBiddingOfferSupplierPriceHistoricalBySupplierPaginado" : "Bidding.prcGetBiddingOfferSupplierPriceHistoricalBySupplier";
                SqlCommand command = new SqlCommand(commnad, _conn, null)
                { CommandType = CommandType.StoredProcedure };
                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }

                command.Parameters.AddRange(param);
                // CommandTimeout is in seconds, so 3600 lets this query run for up to one hour
                // before SqlClient gives up.
                command.CommandTimeout = 3600;

                reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        resourceList = new List<T>();
                        while (reader.Read())
                        {
                            T pm = new T();
                            Supplier<Guid> SupplierID = new Supplier<Guid>();
                            BiddingProduct<Guid> BiddingProductID = new BiddingProduct<Guid>();
                            // Each row gets its own Bidding object, linked under the bidding
                            // product so the caller can reach the BiddingID through
                            // pm.BiddingProduct.Bidding.
                            Bidding<Guid> BiddingID = new Bidding<Guid>();
                            pm.BiddingOfferSupplierPriceHistoricalID = reader.GetSqlGuid(reader.GetOrdinal("BiddingOfferSupplierPriceHistoricalID")).Value;
                            pm.BiddingOfferSupplierPriceHistoricalPrice = reader.GetSqlMoney(reader.GetOrdinal("BiddingOfferSupplierPriceHistoricalPrice")).Value;
                            pm.BiddingOfferSupplierPriceHistoricalDate = reader.GetSqlDateTime(reader.GetOrdinal("BiddingOfferSupplierPriceHistoricalDate")).Value;
                            SupplierID.SupplierID = reader.GetSqlGuid(reader.GetOrdinal("SupplierID")).Value;
                            BiddingID.BiddingID = reader.GetSqlGuid(reader.GetOrdinal("BiddingID")).Value;
                            BiddingProductID.Bidding = BiddingID;
                            BiddingProductID.BiddingProductID = reader.GetSqlGuid(reader.GetOrdinal("BiddingProductID")).Value;
                            // Assigns the supplier onto the existing BiddingSupplier of the new T,
                            // so T's constructor must create that object.
                            pm.BiddingSupplier.Supplier = SupplierID;
                            pm.BiddingProduct = BiddingProductID;

                            // The total comes from the Rows column of the last row read; the
                            // non-paged procedure leaves it at 0.
                            if (gridOptions != null)
                            {
                                total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }

                            resourceList.Add(pm);
                        }
                    }
                }
            }

            return new GridResult<T>
            {
                Data = resourceList,
                Total = total
            };



        }

    }

}
