/*
 * Records supplier offers on bidding products and reads stored offers back. MakeOffer handles each
 * offer in its own transaction scope: it first writes the supplier product through the SBSSupplier
 * connection, then writes the product link, the offer, its price history and the validated
 * variables through the main connection, and finally writes the variables back through the
 * supplier connection. Several procedures return IDs through InputOutput parameters, and these are
 * copied into the item's nested objects so that later procedures receive them. Failures are
 * collected per item rather than thrown. The two readers run one stored procedure on the shared
 * _conn, map each row into a new T, and return a GridResult.
 */
using Dapper;
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Core.OfferSupplier;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.InteropServices;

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
        /// Returns one ErroresOfertar for each item whose steps failed, so an empty list means
        /// every item completed its scope. IsRehabilitate only matters when the supplier procedure
        /// returns a different SupplierProductID: when it is true, the item keeps its existing
        /// BiddinOfferSupplierID instead of getting a new one.
        /// </summary>
        public List<ErroresOfertar> MakeOffer(List<MakeOfferDomain<Guid>> makeOfferDomains, bool IsRehabilitate)
        {
            // Each entry pairs the failing item's ProductSKU with the exception text, and entries
            // keep the input order.
            List<ErroresOfertar> erroresOfertar = new List<ErroresOfertar>();
            // Holds each ExecuteNonQuery count and is reset to zero after every step, so it is
            // still zero when it seeds the validation procedure's @Result parameter.
            int rowsAffected = 0;

            // This runs outside the per-item try block. If the SBSSupplier entry is missing,
            // SupplierCON is null, the next line throws to the caller, and no item is processed.
            var SupplierCON = System.Configuration.ConfigurationManager.ConnectionStrings["SBSSupplier"];
            string SupplierBossConnection = SupplierCON.ConnectionString;
            // Crear los parametros de configuracion de la transaccion
            var transactionOption = new System.Transactions.TransactionOptions()
            {
                IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted,
                Timeout = new TimeSpan(0, 8, 0)
            };

            // Each item gets its own scope with the ReadCommitted, eight-minute options built
            // above, and a failure in one item does not stop the loop.
            foreach (var item in makeOfferDomains)
            {
                // With TransactionScopeOption.Required the scope joins a caller's ambient
                // transaction if there is one, and otherwise starts a new one. When Complete is
                // not reached, disposing the scope rolls back this item's writes.
                using (System.Transactions.TransactionScope scope = new System.Transactions.TransactionScope(System.Transactions.TransactionScopeOption.Required, transactionOption))
                {
                    // Every exception from the steps below is turned into an error entry, which
                    // lets the loop go on to the next item.
                    try
                    {
                        //Conectamos con la BD de Suppliers
                        using (SqlConnection conn = new SqlConnection(SupplierBossConnection))
                        {
                            // The connection is opened inside the scope, so by default it enlists
                            // in the item's transaction. That is why the commands below pass a
                            // null SqlTransaction.
                            conn.Open();
                            var spSupplierProductADD = new SqlCommand("Supplier.prcSupplierProduct_ADDOffer", conn, null)
                            {
                                CommandType = CommandType.StoredProcedure
                            };

                            // The order matters: index 0 must stay @SupplierProductID, because it
                            // is marked InputOutput and read back by position.
                            var parSupplierProductADD = new[]{
                                new SqlParameter("@SupplierProductID", item.SupplierProduct.SupplierProductID),
                                new SqlParameter("@SupplierProductSKU", item.SupplierProduct.SupplierProductSKU),
                                new SqlParameter("@SupplierProductName", item.SupplierProduct.SupplierProductName),
                                new SqlParameter("@SupplierProductLookUp", item.SupplierProduct.SupplierProductLookUp),
                                new SqlParameter("@CategoryID", item.SupplierProduct.Category.CategoryID),
                                new SqlParameter("@SupplierID", item.SupplierProduct.Supplier.SupplierID)
                            };
                            // The procedure may write back a different SupplierProductID than the
                            // one sent, and the code below compares the two.
                            parSupplierProductADD[0].Direction = ParameterDirection.InputOutput;
                            spSupplierProductADD.Parameters.AddRange(parSupplierProductADD);
                            // The command allows 3600 seconds, but the scope's eight-minute
                            // timeout can abort the transaction sooner.
                            spSupplierProductADD.CommandTimeout = 3600;
                            rowsAffected = spSupplierProductADD.ExecuteNonQuery();
                            // If the output comes back as DBNull, ToString gives text that
                            // Guid.Parse rejects. The FormatException is then caught by the
                            // general handler and the item is reported as an error.
                            var SupplierProductADDId = Guid.Parse(spSupplierProductADD.Parameters[0].Value.ToString());

                            // A different returned ID re-keys the item. Example: send A and
                            // receive B; then ProductSupplierProduct.SupplierProduct and every
                            // variable's SupplierProduct become B, both ProductSupplierProduct
                            // holders get one fresh ID, and each variable gets a fresh ID of its
                            // own.
                            if (SupplierProductADDId != item.SupplierProduct.SupplierProductID)
                            {
                                var bosOfferSupplierId = item.BiddinOfferSupplier.BiddinOfferSupplierID;
                                // Without rehabilitation the offer gets a new ID; with it, the ID
                                // read above is written back unchanged.
                                if (!IsRehabilitate)
                                {
                                    bosOfferSupplierId = Guid.NewGuid();
                                }

                                // A single new ID is shared by item.ProductSupplierProduct, the
                                // offer's ProductSupplierProduct and every variable, so the
                                // product-link, offer and variable procedures all receive the same
                                // value.
                                var productSupplierProductADDVar = Guid.NewGuid();
                                item.ProductSupplierProduct.SupplierProduct.SupplierProductID = SupplierProductADDId;
                                item.BiddinOfferSupplier.BiddinOfferSupplierID = bosOfferSupplierId;
                                item.ProductSupplierProduct.ProductSupplierProductID = productSupplierProductADDVar;
                                item.BiddinOfferSupplier.ProductSupplierProduct.ProductSupplierProductID = productSupplierProductADDVar;

                                // This loop enumerates SupplierProductVariables without the null
                                // check used later, so a null list here throws and the item is
                                // recorded as an error.
                                foreach (var spv in item.SupplierProductVariables)
                                {
                                    spv.SupplierProductVariableID = Guid.NewGuid();
                                    spv.ProductSupplierProduct.ProductSupplierProductID = productSupplierProductADDVar;
                                    spv.SupplierProduct.SupplierProductID = SupplierProductADDId;
                                }
                            }
                            // Reset after the supplier step; the returned count is not checked.
                            rowsAffected = 0;
                        }

                        //Conectamos con la BD de SBS
                        using (SqlConnection conn = new SqlConnection(_strConn))
                        {
                            // Opening inside the scope enlists this second connection in the same
                            // per-item transaction.
                            conn.Open();
                            // SetCompanySessionVariable runs on this connection before any
                            // procedure below, so whatever it sets applies to all of them.
                            SetCompanySessionVariable(conn);
                            var spProductSupplierProductADD = new SqlCommand("Product.prcProductSupplierProduct_ADDOffer", conn, null)
                            {
                                CommandType = CommandType.StoredProcedure
                            };

                            // Index 0 (@ProductSupplierProductID) is made InputOutput and index 4
                            // (@Price) gets a money type, so these two positions must not move.
                            var parAssignPackageTypeADD = new[]{
                                new SqlParameter("@ProductSupplierProductID", item.ProductSupplierProduct.ProductSupplierProductID),
                                new SqlParameter("@ProductID", item.ProductSupplierProduct.Product.ProductID),
                                new SqlParameter("@SupplierProductID", item.ProductSupplierProduct.SupplierProduct.SupplierProductID),
                                new SqlParameter("@TypeSaleTaxName", item.ProductSupplierProduct.TypeSaleTax.TypeSaleTaxName),
                                new SqlParameter("@Price", item.ProductSupplierProduct.Price),
                                new SqlParameter("@BiddingOfferSupplierID", item.BiddinOfferSupplier.BiddinOfferSupplierID),
                                new SqlParameter("@BiddingSupplierID", item.BiddinOfferSupplier.BiddingSupplier.BiddingSupplierID)
                            };
                            parAssignPackageTypeADD[0].Direction = ParameterDirection.InputOutput;
                            // DbType.Currency sends @Price as SQL money rather than the type
                            // inferred from the value.
                            parAssignPackageTypeADD[4].DbType = DbType.Currency;
                            spProductSupplierProductADD.Parameters.AddRange(parAssignPackageTypeADD);
                            spProductSupplierProductADD.CommandTimeout = 3600;
                            rowsAffected = spProductSupplierProductADD.ExecuteNonQuery();
                            // The ID the procedure returns may differ from the one sent, whether
                            // that was the original ID or the fresh one set in the re-key branch.
                            var productSupplierProductADDId = Guid.Parse(spProductSupplierProductADD.Parameters[0].Value.ToString());
                            // On a mismatch only the offer's ProductSupplierProduct and the
                            // variables take the returned ID, and item.ProductSupplierProduct
                            // keeps the ID that was sent. Example: send C and receive D; the offer
                            // and the variables then carry D.
                            if (productSupplierProductADDId != item.ProductSupplierProduct.ProductSupplierProductID)
                            {
                                item.BiddinOfferSupplier.ProductSupplierProduct.ProductSupplierProductID = productSupplierProductADDId;
                                foreach (var spv in item.SupplierProductVariables)
                                {
                                    spv.ProductSupplierProduct.ProductSupplierProductID = productSupplierProductADDId;
                                }
                            }

                            rowsAffected = 0;


                            // This must run after the product-link step, because it sends the
                            // possibly updated ProductSupplierProductID held on the offer.
                            var spBiddenOfferSupplierADD = new SqlCommand("Bidding.prcBiddingOfferSupplier_ADDOffer", conn, null)
                            {
                                CommandType = CommandType.StoredProcedure
                            };

                            var paramspBiddenOfferSupplierADD = new[]{
                                new SqlParameter("@BiddingOfferSupplierID", item.BiddinOfferSupplier.BiddinOfferSupplierID),
                                new SqlParameter("@Quantity", item.BiddinOfferSupplier.Quantity),
                                new SqlParameter("@MinimumQuantity", item.BiddinOfferSupplier.MinimumQuantity),
                                new SqlParameter("@Discount", item.BiddinOfferSupplier.Discount),
                                new SqlParameter("@Comment", item.BiddinOfferSupplier.Comment),
                                new SqlParameter("@DeliveryDays", item.BiddinOfferSupplier.DeliveryDays),
                                new SqlParameter("@BiddingSupplierID", item.BiddinOfferSupplier.BiddingSupplier.BiddingSupplierID),
                                new SqlParameter("@BiddingProductID", item.BiddinOfferSupplier.BiddingProduct.BiddingProductID),
                                new SqlParameter("@ProductSupplierProductID", item.BiddinOfferSupplier.ProductSupplierProduct.ProductSupplierProductID)
                            };
                            // The offer procedure can replace @BiddingOfferSupplierID, and the
                            // value is read back from index 0.
                            paramspBiddenOfferSupplierADD[0].Direction = ParameterDirection.InputOutput;
                            spBiddenOfferSupplierADD.Parameters.AddRange(paramspBiddenOfferSupplierADD);
                            spBiddenOfferSupplierADD.CommandTimeout = 3600;
                            rowsAffected = spBiddenOfferSupplierADD.ExecuteNonQuery();
                            // The returned offer ID overwrites the item's. The validation and
                            // variable procedures both send this value, so they must follow this
                            // step.
                            item.BiddinOfferSupplier.BiddinOfferSupplierID = Guid.Parse(spBiddenOfferSupplierADD.Parameters[0].Value.ToString());
                            rowsAffected = 0;

                            // The price-history write has no output parameter and takes every ID
                            // from item.BiddingOfferSupplierPriceHistorical, not from the re-keyed
                            // objects above.
                            var spBiddinOfferSupplierPriceHistorical = new SqlCommand("Bidding.prcBiddingOfferSupplierPriceHistorical_ADDOffer", conn, null)
                            {
                                CommandType = CommandType.StoredProcedure
                            };
                            // The historical price is sent as Currency through the initializer,
                            // matching the @Price handling above.
                            var paramBiddinOfferSupplierPriceHistorical = new[] {
                                new SqlParameter("@BiddingOfferSupplierPriceHistoricalID", item.BiddingOfferSupplierPriceHistorical.BiddingOfferSupplierPriceHistoricalID),
                                new SqlParameter("@BiddingOfferSupplierPriceHistoricalDate", item.BiddingOfferSupplierPriceHistorical.BiddingOfferSupplierPriceHistoricalDate),
                                new SqlParameter("@BiddingOfferSupplierPriceHistoricalPrice", item.BiddingOfferSupplierPriceHistorical.BiddingOfferSupplierPriceHistoricalPrice) { DbType = DbType.Currency },
                                new SqlParameter("@BiddingProductID", item.BiddingOfferSupplierPriceHistorical.BiddingProduct.BiddingProductID),
                                new SqlParameter("@BiddingSupplierID", item.BiddingOfferSupplierPriceHistorical.BiddingSupplier.BiddingSupplierID)
                            };
                            spBiddinOfferSupplierPriceHistorical.Parameters.AddRange(paramBiddinOfferSupplierPriceHistorical);
                            spBiddinOfferSupplierPriceHistorical.CommandTimeout = 3600;
                            rowsAffected = spBiddinOfferSupplierPriceHistorical.ExecuteNonQuery();
                            rowsAffected = 0;

                            // Validation only runs when there are variables. A null or empty list
                            // skips both this step and the supplier-side variable write.
                            if (item.SupplierProductVariables != null && item.SupplierProductVariables.Count > 0)
                            {

                                var spSupplierProductVariableValidateIfUpdateADD = new SqlCommand("[SUPPLIER].[prcSupplierProductVariable_ValidateOffer]", conn, null)
                                {
                                    CommandType = CommandType.StoredProcedure
                                };

                                // The whole variable list travels as one JSON string.
                                // @ProductSupplierProductID comes from the first variable, and
                                // @Result starts at rowsAffected, which is zero here.
                                var parSupplierProductVariableValidateIfUpdateADD = new[]{
                                    new SqlParameter("@VariableValue", JsonConvert.SerializeObject(item.SupplierProductVariables)),
                                    new SqlParameter("@ProductSupplierProductID", item.SupplierProductVariables.FirstOrDefault().ProductSupplierProduct.ProductSupplierProductID),
                                    new SqlParameter("@Result",rowsAffected){ Direction= ParameterDirection.InputOutput },
                                    new SqlParameter("@BiddingOfferSupplierID", item.BiddinOfferSupplier.BiddinOfferSupplierID)
                                };
                                spSupplierProductVariableValidateIfUpdateADD.Parameters.AddRange(parSupplierProductVariableValidateIfUpdateADD);
                                spSupplierProductVariableValidateIfUpdateADD.CommandTimeout = 3600;
                                // The reader returns the validated rows, which become the new
                                // variable list below.
                                var varaibleReader = spSupplierProductVariableValidateIfUpdateADD.ExecuteReader();
                                List<SupplierProductVariable<Guid>> list = new List<SupplierProductVariable<Guid>>();
                                // PSP and SP are taken from the first variable before the list is
                                // replaced, and the same two references are given to every new
                                // row.
                                var PSP = item.SupplierProductVariables.FirstOrDefault().ProductSupplierProduct;
                                var SP = item.SupplierProductVariables.FirstOrDefault().SupplierProduct;
                                using (varaibleReader)
                                {

                                    // If no rows come back, the list stays empty and the
                                    // supplier-side variable write below is skipped.
                                    if (varaibleReader.HasRows)
                                    {
                                        while (varaibleReader.Read())
                                        {
                                            // Reading .Value from GetSqlGuid, GetSqlBoolean or
                                            // GetSqlString throws SqlNullValueException when the
                                            // column is NULL. The item is then recorded as an
                                            // error and its scope rolls back.
                                            list.Add(new SupplierProductVariable<Guid>()
                                            {
                                                SupplierProductVariableID = varaibleReader.GetSqlGuid(varaibleReader.GetOrdinal("SupplierProductVariableID")).Value,
                                                ProductSupplierProduct = PSP,
                                                SupplierProduct = SP,
                                                IsUpdateSPV = varaibleReader.GetSqlBoolean(varaibleReader.GetOrdinal("IsUpdate")).Value,
                                                VariableValue = varaibleReader.GetSqlString(varaibleReader.GetOrdinal("VariableValue")).Value,
                                                IsUpdateSPVBos = varaibleReader.GetSqlBoolean(varaibleReader.GetOrdinal("IsUpdateSPVBos")).Value,
                                                Variable = new Variable<Guid>()
                                                {
                                                    VariableID = varaibleReader.GetSqlGuid(varaibleReader.GetOrdinal("VariableID")).Value,
                                                }
                                            });
                                        }
                                    }
                                }

                                // The input variables are replaced by the procedure's rows, which
                                // carry the IsUpdateSPV and IsUpdateSPVBos flags. This replacement
                                // decides whether the next block runs and what it serializes.
                                item.SupplierProductVariables = list;
                            }
                        }

                        // This third connection, back to the supplier database, opens inside the
                        // same scope, so its write commits or rolls back together with the steps
                        // above.
                        if (item.SupplierProductVariables != null && item.SupplierProductVariables.Count > 0)
                        {
                            //Conectamos con la BD de Suppliers
                            using (SqlConnection conn = new SqlConnection(SupplierBossConnection))
                            {
                                conn.Open();
                                var spSupplierProductVariableADD = new SqlCommand("Supplier.prcSupplierProductVariable_ADDOffer", conn, null)
                                {
                                    CommandType = CommandType.StoredProcedure
                                };

                                // The JSON here is the validated list, including its update flags,
                                // not the list the caller passed in.
                                var parSupplierProductVariableADD = new[]{
                                    new SqlParameter("@VariableValue", JsonConvert.SerializeObject(item.SupplierProductVariables)),
                                    new SqlParameter("@SupplierProductID", item.SupplierProductVariables.FirstOrDefault().SupplierProduct.SupplierProductID),
                                    new SqlParameter("@BiddingOfferSupplierID", item.BiddinOfferSupplier.BiddinOfferSupplierID)
                                };
                                spSupplierProductVariableADD.Parameters.AddRange(parSupplierProductVariableADD);
                                spSupplierProductVariableADD.CommandTimeout = 3600;
                                rowsAffected = spSupplierProductVariableADD.ExecuteNonQuery();
                                rowsAffected = 0;
                            }
                        }
                        // Complete is reached only after every step has succeeded. Any exception
                        // skips it, so disposing the scope undoes the item's writes on all three
                        // connections.
                        scope.Complete();
                    }
                    catch (System.Transactions.TransactionAbortedException ex)
                    {
                        // When there is an inner exception, its message is appended directly after
                        // the outer one with no separator. Example: "Aborted." followed by
                        // "Timeout." gives "Aborted.Timeout.".
                        if (ex.InnerException != null)
                        {
                            erroresOfertar.Add(new ErroresOfertar()
                            {
                                Product = item.BiddinOfferSupplier.BiddingProduct.Product.ProductSKU,
                                ErrorMessage = ex.Message + ex.InnerException.Message
                            });
                        }
                        else
                        {
                            erroresOfertar.Add(new ErroresOfertar()
                            {
                                Product = item.BiddinOfferSupplier.BiddingProduct.Product.ProductSKU,
                                ErrorMessage = ex.Message
                            });
                        }
                        rowsAffected = 0;
                    }
                    catch (DbException dbex)
                    {
                        // DbException covers provider errors such as SqlException raised by the
                        // procedures. Its text is built in the same way as in the handler above.
                        if (dbex.InnerException != null)
                        {
                            erroresOfertar.Add(new ErroresOfertar()
                            {
                                Product = item.BiddinOfferSupplier.BiddingProduct.Product.ProductSKU,
                                ErrorMessage = dbex.Message + dbex.InnerException.Message
                            });
                        }
                        else
                        {
                            erroresOfertar.Add(new ErroresOfertar()
                            {
                                Product = item.BiddinOfferSupplier.BiddingProduct.Product.ProductSKU,
                                ErrorMessage = dbex.Message
                            });
                        }
                        rowsAffected = 0;
                    }
                    catch (Exception ex)
                    {
                        // Catches everything else, including the FormatException from Guid.Parse
                        // and the SqlNullValueException from the reader mapping.
                        if (ex.InnerException != null)
                        {
                            erroresOfertar.Add(new ErroresOfertar()
                            {
                                Product = item.BiddinOfferSupplier.BiddingProduct.Product.ProductSKU,
                                ErrorMessage = ex.Message + ex.InnerException.Message
                            });
                        }
                        else
                        {
                            erroresOfertar.Add(new ErroresOfertar()
                            {
                                Product = item.BiddinOfferSupplier.BiddingProduct.Product.ProductSKU,
                                ErrorMessage = ex.Message
                            });
                        }
                        rowsAffected = 0;
                    }
                }
            }

            // The list holds only the items that failed; the items that succeeded show their
            // results through the IDs written back into makeOfferDomains.
            return erroresOfertar;
        }

        /// <summary>
        /// When gridOptions is given, the paged procedure and AddFilter are used and Total comes
        /// from the Rows column. When it is null, the unpaged procedure runs and Total is the
        /// number of rows read.
        /// </summary>
        public GridResult<T> GetProductsOfferByBiddingSupplier(Guid BiddingSupplierID, GridOptions gridOptions = null)
        {

            var data = new List<T>();
            var total = 0;
            var commandText = string.Empty;
            var spParameters = new[]{
                new SqlParameter("@BiddingSupplierID", BiddingSupplierID)
            };
            // The procedure is chosen only by whether gridOptions is null.
            commandText = gridOptions != null ? "[Bidding].[prc_GetProductsOfferPaginado]" : "Bidding.prc_GetProductsOffer";

            // The using block disposes the shared _conn field when the read finishes.
            using (_conn)
            {
                Open();
                SqlDataReader result = null;
                SqlCommand command = new SqlCommand(commandText, _conn, null)
                {
                    CommandType = CommandType.StoredProcedure
                };
                command.Parameters.AddRange(spParameters);

                if (gridOptions != null)
                {
                    // AddFilter returns the command, and the result is reassigned, so any
                    // parameters it adds go to the command that is executed.
                    command = AddFilter(gridOptions, command);
                }

                command.CommandTimeout = 600;

                result = command.ExecuteReader();
                using (result)
                {

                    if (result.HasRows)
                    {
                        data = new List<T>();

                        while (result.Read())
                        {

                            // Activator.CreateInstance<T> is used to build each T, which the new()
                            // constraint on T allows.
                            var boss = Activator.CreateInstance<T>();
                            var product = new Product<Guid>();

                            var biddingProduct = new BiddingProduct<Guid>();
                            var spv = new SupplierProductVariable<Guid>();

                            product.ProductID = result.GetSqlGuid("ProductID");
                            product.ProductSKU = result.GetSqlString("ProductSKU");
                            product.ProductName = result.GetSqlString("ProductName");
                            product.ProductLookUp = result.GetSqlString("ProductLookUp");

                            biddingProduct.Product = product;

                            // The VariableValue column is stored in
                            // biddingProduct.ManufacturerName.
                            biddingProduct.ManufacturerName = result.GetSqlString("VariableValue");

                            boss.BiddinOfferSupplierID = result.GetSqlGuid("BiddinOfferSupplierID");
                            boss.Quantity = result.GetSqlInt32("Quantity");
                            boss.Discount = result.GetSqlDecimal("Discount");
                            boss.Comment = result.GetSqlString("Comment");
                            boss.MinimumQuantity = result.GetSqlInt32("MinimumQuantity");
                            boss.DeliveryDays = result.GetSqlInt32("DeliveryDays");

                            var biddingSupplier = new BiddingSupplier<Guid>();                          
                            biddingSupplier.BiddingSupplierID = result.GetSqlGuid("BiddingSupplierID");
                            boss.BiddingSupplier = biddingSupplier;


                            // productSupplierProduct and biddingProduct share the same product
                            // instance, so a change through one is seen through the other.
                            var productSupplierProduct = new ProductSupplierProduct<Guid>();
                            productSupplierProduct.Price = result.GetSqlMoney("Price");
                            productSupplierProduct.Product = product;
                            boss.ProductSupplierProduct = productSupplierProduct;
                            boss.BiddingProduct = biddingProduct;

                            if (gridOptions != null)
                            {
                                // Rows is read on every row, and the value from the last row read
                                // is the one returned.
                                total = result.GetSqlInt32("Rows");
                            }
                            data.Add(boss);
                        }

                    }
                }
            }
            // An unpaged call reports the number of rows read, and zero when the reader has no
            // rows.
            if (gridOptions == null)
            {
                total = data.Count;
            }
            return new GridResult<T>() { Data = data, Total = total };
        }

        /// <summary>
        /// Returns the offers for one bidding product, each with its supplier and awarded option.
        /// Rows without a ProductSupplierProductID are dropped, and Total is never assigned, so it
        /// is returned as zero.
        /// </summary>
        public GridResult<T> GetPodiumByBiddingProduct(Guid BiddingProductID)
        {

            var data = new List<T>();
            var total = 0;
            var commandText = string.Empty;
            var spParameters = new[]{
                new SqlParameter("@BiddingProductID", BiddingProductID)
            };
            commandText = "[Bidding].[prcGetPodiumByBiddingProduct]";

            using (_conn)
            {
                Open();
                SqlDataReader result = null;
                SqlCommand command = new SqlCommand(commandText, _conn, null)
                {
                    CommandType = CommandType.StoredProcedure
                };
                command.Parameters.AddRange(spParameters);               
                
                command.CommandTimeout = 600;

                result = command.ExecuteReader();
                using (result)
                {

                    if (result.HasRows)
                    {
                        data = new List<T>();

                        while (result.Read())
                        {        
                            // A NULL ProductSupplierProductID excludes the row, so Data can hold
                            // fewer entries than the procedure returned.
                            if (!result.IsDBNull(result.GetOrdinal("ProductSupplierProductID")))
                            {
                                var boss = Activator.CreateInstance<T>();
                                var supplier = new Supplier<Guid>();
                                var biddingSupplier = new BiddingSupplier<Guid>();
                                // The awarded option's ID, name and position come from the same
                                // row as the supplier.
                                var awardedOption = new AwardedOption<Guid>();

                                supplier.SupplierID = result.GetSqlGuid("SupplierID");
                                supplier.SupplierName = result.GetSqlString("SupplierName");                           

                                awardedOption.AwardedOptionID = result.GetSqlGuid("AwardedOptionID");
                                awardedOption.AwardedOptionName = result.GetSqlString("AwardedOptionName");
                                awardedOption.AwardedOptionPosition = result.GetSqlInt32("AwardedOptionPosition");

                                biddingSupplier.Supplier = supplier;

                                boss.BiddingSupplier = biddingSupplier;                               
                                boss.AwardedOption = awardedOption;
                                boss.BiddinOfferSupplierID = result.GetSqlGuid("BiddinOfferSupplierID");
                                data.Add(boss);
                            }
                          
                        }

                    }
                }
            }
            // Total stays at its initial zero, so only Data.Count reflects the number of offers
            // returned.
            return new GridResult<T>() { Data = data, Total = total };
        }
    }
}
