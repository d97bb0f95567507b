/*
 * Reads and writes supplier offer records in a bidding process through stored procedures in the
 * Bidding schema, and maps the rows into the generic domain objects given as type parameters. Add,
 * Delete and Update send one command each and throw ApplicationException when no rows are
 * affected. Get builds one fully nested offer, while GetList, GetBOStoOffRehabilitate and
 * GetListByIdOptionTwo return GridResult lists with fewer fields filled in. Every method runs
 * inside using (_conn), so the shared connection field is disposed when the method finishes.
 * Awarded options are loaded row by row through a separate AwardedOptionData lookup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public partial class BiddinOfferSupplierData<T, B, BS, C, PM, P, PT, PU, TST, M, Cat, AO, PuM> : BaseData<T, Guid>
        where T : BiddinOfferSupplier<Guid>, new()
        where B : Bidding<Guid>
        where BS : BiddingStatus<Guid>
        where C : Currency<Guid>
        where PM : PaymentMethod<Guid>
        where P : Product<Guid>
        where PT : ProductType<Guid>
        where PU : PackageUnit<Guid>
        where TST : TypeSaleTax<Guid>
        where M : Manufacturer<Guid>
        where Cat : Category<Guid>, new()
        where AO : AwardedOption<Guid>
        where PuM : PurchaseMethod<Guid>, new()
    {
        /// <summary>
        /// Bidding data object built in the constructor with the same company ID; in the readers it
        /// is only used to call CreateConnection once per row.
        /// </summary>
        private BiddingData<B, BS, C, PM, PuM> _Bidding;
        /// <summary>
        /// Product data object, also scoped to the company ID passed to the constructor.
        /// </summary>
        private ProductData<P, PT, PU, TST, M, Cat> _Product;
        /// <summary>
        /// Awarded option lookup, created here without a company ID, unlike the two fields above;
        /// Get and GetList call its Get once for every row they read.
        /// </summary>
        private AwardedOptionData<AO> _AwardedOption = new AwardedOptionData<AO>();

        /// <summary>
        /// Passes the company ID both to the base class and to the bidding and product data
        /// objects, so all three work for the same company.
        /// </summary>
        public BiddinOfferSupplierData(Guid CompanyID) : base(CompanyID)
        {
            _Bidding = new BiddingData<B, BS, C, PM, PuM>(CompanyID);
            _Product = new ProductData<P, PT, PU, TST, M, Cat>(CompanyID);
        }

        [Obsolete]
        public override T Add(T data)
        {
            // The using block disposes _conn on exit, including when the ApplicationException
            // below is thrown.
            using (_conn)
            {
                Open();
                var parameters = new[] {
                    new SqlParameter("@BiddinOfferSupplierID", data.BiddinOfferSupplierID),
                    new SqlParameter("@BiddingSupplierID", data.BiddingSupplier.BiddingSupplierID),
                    new SqlParameter("@ProductID", data.BiddingProduct.Product.ProductID),
                    new SqlParameter("@Quantity", data.Quantity),
                    new SqlParameter("@Discount", data.Discount),
                    new SqlParameter("@Comment", data.Comment),
                    new SqlParameter("@MinimumQuantity", data.MinimumQuantity)
                };
                // The offer ID parameter is InputOutput so the stored procedure can write an ID
                // back; that value is read after execution to fill in the returned object.
                parameters[0].Direction = ParameterDirection.InputOutput;

                var cmd = new SqlCommand("Bidding.prcBiddinOfferSupplier_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameters);
                // The result is a new T, not the input object, so callers get back only the ID and
                // none of the fields they passed in.
                var p = Activator.CreateInstance<T>();

                // ExecuteNonQuery returns the number of affected rows; any value below 1 (0 or -1)
                // is treated as failure and raises an exception instead of returning an object.
                if (cmd.ExecuteNonQuery() < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                else
                {
                    // The output value is converted through ToString and Guid.Parse, so a null or
                    // non-GUID output would throw here.
                    p.BiddinOfferSupplierID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                return p;
            }
        }

        [Obsolete]
        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();
                var parameters = new[] {
                    new SqlParameter("@BiddinOfferSupplierID", data.BiddinOfferSupplierID)
                };
                // Delete sends only the offer ID; BiddingSupplier, BiddingProduct and the other
                // members of data are not read.
                parameters[0].Direction = ParameterDirection.InputOutput;

                var cmd = new SqlCommand("Bidding.prcBiddinOfferSupplier_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameters);
                var returnValue = cmd.ExecuteNonQuery();
                if (returnValue < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// BiddingSupplier, BiddingProduct, AwardedOption, RehabilitateReason and AwardChangeReason
        /// on data must all be set, because each is dereferenced while the parameter array is
        /// built, before any database call is made.
        /// </summary>
        public override void Update(T data)
        {
            using (_conn)
            {
                // Unlike Add and Delete, this checks the connection state first: CreateConnection
                // when Closed, then Open whenever the state is anything other than Open.
                if (_conn.State == ConnectionState.Closed)
                {
                    this.CreateConnection();
                }

                if (_conn.State != ConnectionState.Open)
                {
                    this.Open();
                }

                // The awarded option is sent by name, while rehabilitate and award change reasons
                // are sent by ID. The product is sent as the BiddingProductID, which differs from
                // Add, where it is sent as the ProductID.
                var parameters = new[] {
                    new SqlParameter("@BiddinOfferSupplierID", data.BiddinOfferSupplierID),
                    new SqlParameter("@BiddingSupplierID", data.BiddingSupplier.BiddingSupplierID),
                    new SqlParameter("@BiddingProductID", data.BiddingProduct.BiddingProductID),
                     new SqlParameter("@AwardedOptionName", data.AwardedOption.AwardedOptionName),
                      new SqlParameter("@RehabilitateDate", data.RehabilitateDate),
                      new SqlParameter("@Rehabilitate", data.Rehabilitate),
                      new SqlParameter("@RehabilitateReasonID", data.RehabilitateReason.RehabilitateReasonID),
                      new SqlParameter("@AwardChangeComment", data.AwardChangeComment),
                    new SqlParameter("@AwardChangeReasonID", data.AwardChangeReason.AwardChangeReasonID)

                };
                var cmd = new SqlCommand("Bidding.prcBiddinOfferSupplier_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameters);
                var returnValue = cmd.ExecuteNonQuery();
                // Same row-count rule as Add: fewer than one affected row raises
                // ApplicationException.
                if (returnValue < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Returns the first row of the result mapped into a nested object graph. If the procedure
        /// returns no rows, the caller gets a default-constructed T whose members were never set.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter parameter = new SqlParameter("@biddinoffersupplierID", identifer);

            SqlDataReader dr = null;
            // Created before the reader runs so the method can still return a non-null T when
            // nothing is found.
            var item = Activator.CreateInstance<T>();
            using (_conn)
            {
                if (_conn.State == ConnectionState.Closed)
                {
                    this.CreateConnection();
                }

                if (_conn.State != ConnectionState.Open)
                {
                    this.Open();
                }
                var cmd = new SqlCommand("Bidding.prcGetbiddinoffersupplier", _conn, null);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(parameter);

                dr = cmd.ExecuteReader();
                using (dr)
                {
                    // The loop body ends with a return, so at most one row is ever mapped; any
                    // further rows are ignored.
                    if (dr.HasRows)
                        while (dr.Read())
                        {
                            // The nested objects are built as the base generic types
                            // (Bidding<Guid>, Product<Guid> and so on), not as the type parameters
                            // B or P.
                            var bidding = new Bidding<Guid>();
                            var bs = new BiddingSupplier<Guid>();
                            var s = new Supplier<Guid>();
                            var p = new Product<Guid>();
                            var pq = new ProductQuality<Guid>();
                            var tst = new TypeSaleTax<Guid>();
                            AwardedOption<Guid> ao = new AwardedOption<Guid>();
                            DateTime? rehabilitateDate = null;
                            RehabilitateReason<Guid> rr = new RehabilitateReason<Guid>();
                            AwardChangeReason<Guid> acr = new AwardChangeReason<Guid>();
                            BiddingProduct<Guid> bp = new BiddingProduct<Guid>();
                            int deliveryDays = 0;
                            string awardChangeComment = string.Empty;
                            // il faut obtenir specific classes et assigner dans le single object

                            // BIDDING
                            bidding.BiddingName = dr.GetSqlString("BiddingName");
                            bidding.BiddingID = dr.GetSqlGuid("BiddingID");

                            // Supplier
                            s.SupplierName = dr.GetSqlString("SupplierName");
                            s.SupplierID = dr.GetSqlGuid("SupplierID");
                            bs.BiddingSupplierID = dr.GetSqlGuid("BiddingSupplierID");
                            bs.Supplier = s;
                            bs.Bidding = bidding;


                            // PRODUCT
                            p.ProductID = dr.GetSqlGuid("ProductID");
                            p.ProductName = dr.GetSqlString("ProductName");

                            // The offer ID and the supplier link are set here, but the
                            // BiddingProduct is assigned only at the end, once its ID has been
                            // read.
                            item.BiddinOfferSupplierID = dr.GetSqlGuid("BiddinOfferSupplierID");
                            item.BiddingSupplier = bs;


                            bp.Product = p;

                            // PSP
                            var psp = new ProductSupplierProduct<Guid>();
                            psp.Price = dr.GetSqlMoney("Price");

                            pq.ProductQualityID = dr.GetSqlGuid("ProductQualityID");
                            psp.ProductQuality = pq;

                            item.ProductSupplierProduct = psp;
                            item.Quantity = dr.GetSqlInt32("Quantity");
                            item.Discount = dr.GetSqlDecimal("Discount");


                            #region Awarded Option Object
                            // Runs a separate lookup for each row while this reader is still open,
                            // and casts the result to AwardedOption<Guid>.
                            ao = (AwardedOption<Guid>)_AwardedOption.Get(dr.GetSqlGuid("AwardedOptionID"));
                            item.AwardedOption = ao;
                            #endregion

                            item.Comment = dr.GetSqlString("Comment");
                            item.MinimumQuantity = dr.GetSqlInt32("MinimumQuantity");
                            tst.TypeSaleTaxID = dr.GetSqlGuid("TypeSaleTaxID");
                            #region Rehabilitate
                            // This null check uses a fixed column position while the read uses a
                            // column name, so the branch depends on the order of columns the
                            // procedure returns. When the value is null, RehabilitateDate stays
                            // null.
                            if (!dr.IsDBNull(18))
                                rehabilitateDate = dr.GetSqlDateTime("RehabilitateDate");

                            // When this position is null, the reason object keeps its default
                            // values instead of becoming null, so later code can dereference
                            // item.RehabilitateReason without a null check.
                            if (!dr.IsDBNull(20))
                            {
                                rr.RehabilitateReasonID = dr.GetSqlGuid("RehabilitateReasonID");
                                rr.RehabilitateReasonName = dr.GetSqlString("RehabilitateReasonName");
                            }

                            item.RehabilitateReason = rr;
                            item.RehabilitateDate = rehabilitateDate;
                            #endregion

                            #region DeliveryDays
                            // DeliveryDays falls back to 0 when the column at this fixed position
                            // is null.
                            if (!dr.IsDBNull(22))
                                deliveryDays = dr.GetSqlInt32("DeliveryDays");
                            item.DeliveryDays = deliveryDays;
                            #endregion

                            _Bidding.CreateConnection();

                            #region AwardChangeComment
                            // The award change columns are null-checked by name through
                            // GetOrdinal, so they do not depend on column order. A null comment
                            // becomes string.Empty.
                            if (!dr.IsDBNull(dr.GetOrdinal("AwardChangeComment")))
                                awardChangeComment = dr.GetSqlString("AwardChangeComment");
                            #endregion

                            #region AwardChangeReason
                            // As with the rehabilitate reason, a null ID leaves an empty reason
                            // object rather than null on item.AwardChangeReason.
                            if (!dr.IsDBNull(dr.GetOrdinal("AwardChangeReasonID")))
                            {
                                acr.AwardChangeReasonID = dr.GetSqlGuid("AwardChangeReasonID");
                                acr.AwardChangeReasonName = dr.GetSqlString("AwardChangeReasonName");
                            }

                            item.AwardChangeReason = acr;
                            item.AwardChangeComment = awardChangeComment;
                            #endregion

                            #region BiddingProduct
                            bp.BiddingProductID = dr.GetSqlGuid("BiddingProductID");
                            #endregion


                            item.BiddingProduct = bp;
                            item.IsActive = dr.GetSqlBoolean("HasContract");
                            // IsActive comes from the HasContract column, so it reflects whether
                            // the offer has a contract.
                            return (T)item;
                        }

                }
            }
            // Reached only when the reader had no rows.
            return item;
        }

        /// <summary>
        /// With gridOptions the paged procedure is used and filters are added; without them the
        /// full list procedure runs and Total stays 0.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            int total = 0;
            var tList = new List<T>();

            using (_conn)
            {
                this.Open();

                // The choice of procedure and the call to AddFilter below both hinge on
                // gridOptions being non-null.
                var proc = gridOptions != null ? "Bidding.prcGetbiddinoffersupplierPaginado" : "Bidding.prcGetBiddinOfferSupplierList";

                var cmd = new SqlCommand(proc, _conn) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    // AddFilter returns the command to execute, and that returned command replaces
                    // cmd.
                    cmd = AddFilter(gridOptions, cmd);
                }

                var dr = cmd.ExecuteReader();

                using (dr)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            var item = Activator.CreateInstance<T>();
                            // BIDDING
                            var bd = new Bidding<Guid>
                            {
                                BiddingName = dr.GetSqlString("BiddingName")
                            };


                            // Supplier
                            var s = new Supplier<Guid>
                            {
                                SupplierID = dr.GetSqlGuid("SupplierID"),
                                SupplierName = dr.GetSqlString("SupplierName")
                            };
                            var bs = new BiddingSupplier<Guid>
                            {
                                BiddingSupplierID = dr.GetSqlGuid("BiddingSupplierID"),
                                Supplier = s,
                                Bidding = bd
                            };

                            // PRODUCT
                            var p = new Product<Guid>
                            {
                                ProductID = dr.GetSqlGuid("ProductID"),
                                ProductName = dr.GetSqlString("ProductName")
                            };

                            item.BiddinOfferSupplierID = dr.GetSqlGuid("BiddinOfferSupplierID");
                            item.BiddingSupplier = bs;

                            // List rows carry only the product on BiddingProduct; no
                            // BiddingProductID, bidding ID, rehabilitate data or award change data
                            // is read here.
                            item.BiddingProduct = new BiddingProduct<Guid> { Product = p };
                            // PSP
                            var psp = new ProductSupplierProduct<Guid>
                            {
                                Price = dr.GetSqlMoney("Price")
                            };

                            item.ProductSupplierProduct = psp;
                            item.Quantity = dr.GetSqlInt32("Quantity");
                            item.Discount = dr.GetSqlDecimal("Discount");
                            // One awarded option lookup per row, as in Get; a list of N rows
                            // performs N extra lookups.
                            item.AwardedOption = (AwardedOption<Guid>)_AwardedOption.Get(dr.GetSqlGuid("AwardedOptionID"));

                            _Bidding.CreateConnection();

                            if (gridOptions != null)
                            {
                                // The paged procedure repeats the total count in a Rows column on
                                // every row, and each row overwrites total. For example, a page of
                                // 10 rows that each carry Rows = 57 ends with Total = 57.
                                total = dr.GetSqlInt32("Rows");
                            }

                            tList.Add(item);
                        }
                    }
                }
            }

            // An empty result gives an empty list and Total 0.
            return new GridResult<T> { Data = tList, Total = total };
        }

        /// <summary>
        /// Returns offers listed by the GetBOStoOffRehabilitate procedure, with only the offer ID
        /// set on each item. Total is always 0.
        /// </summary>
        public GridResult<T> GetBOStoOffRehabilitate()
        {
            SqlDataReader dr = null;
            string proc = string.Empty;

            proc = "[Bidding].[GetBOStoOffRehabilitate]";

            var tList = new List<T>();

            using (_conn)
            {
                if (_conn.State == ConnectionState.Closed)
                {
                    this.CreateConnection();
                }
                if (_conn.State != ConnectionState.Open)
                {
                    this.Open();
                }

                var cmd = new SqlCommand(proc, _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                // CommandTimeout is in seconds, so this allows up to 6000 seconds (100 minutes)
                // before the command times out.
                cmd.CommandTimeout = 6000;

                dr = cmd.ExecuteReader();

                using (dr)
                {
                    if (dr.HasRows)
                    {
                        // Replaces the list created above with a new empty one; when there are no
                        // rows, the first empty list is returned, so Data is never null.
                        tList = new List<T>();
                        while (dr.Read())
                        {
                            var item = Activator.CreateInstance<T>();


                            // Only the ID column is read; every other member of T keeps its
                            // default value.
                            item.BiddinOfferSupplierID = dr.GetSqlGuid("BiddinOfferSupplierID");

                            tList.Add(item);
                        }
                    }
                }
            }

            // Total is fixed at 0 whatever the row count, so callers must use Data.Count for the
            // number of results.
            return new GridResult<T> { Data = tList, Total = 0 };
        }

        /// <summary>
        /// Lists the products of one bidding, identified by identifer. Each returned T has only
        /// BiddingProduct.Product filled in, with its ID and name.
        /// </summary>
        public GridResult<T> GetListByIdOptionTwo(Guid identifer, GridOptions gridOptions = null)
        {
            int total = 0;
            var tList = new List<T>();

            SqlParameter[] parameters =
            {
                new SqlParameter("@BiddingID", identifer)
            };
            // As in GetList, a non-null gridOptions picks the paged procedure and adds filters.
            var proc = gridOptions != null ? "Bidding.prcGetBiddingProductParentPaginado" : "Bidding.prcGetBiddingProductParent";
            using (_conn)
            {
                this.Open();

                var cmd = new SqlCommand(proc, _conn) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    cmd = AddFilter(gridOptions, cmd);
                }

                // The @BiddingID parameter is added after AddFilter, so it is attached to
                // whichever command AddFilter returned.
                cmd.Parameters.AddRange(parameters);

                var dr = cmd.ExecuteReader();

                using (dr)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            var item = Activator.CreateInstance<T>();
                            var p = new Product<Guid>
                            {
                                ProductID = dr.GetSqlGuid("ProductID"),
                                ProductName = dr.GetSqlString("ProductName")
                            };

                            // Each item wraps its product in a new BiddingProduct without a
                            // BiddingProductID, and no offer ID or supplier is set.
                            item.BiddingProduct = new BiddingProduct<Guid>
                            {
                                Product = p
                            };

                            if (gridOptions != null)
                            {
                                // Total is taken from the Rows column and overwritten on each row,
                                // so the last row's value is kept; it stays 0 when gridOptions is
                                // null.
                                total = dr.GetSqlInt32("Rows");
                            }

                            tList.Add(item);
                        }
                    }
                }
            }

            // No rows gives an empty Data list and Total 0 in both modes.
            return new GridResult<T> { Data = tList, Total = total };
        }
    }
}
