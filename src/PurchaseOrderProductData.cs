/*
 * Reads and writes purchase order product rows in SQL Server by calling stored procedures in the
 * PurchaseOrder schema. Each result row is mapped into a freshly created T, along with the
 * purchase order, product, supplier, contract and pricing objects attached to it. Every method
 * works on the inherited _conn inside a using block, so the connection is disposed when the method
 * returns and each call opens it again through the base class. The write methods check the
 * affected-row count and throw ApplicationException when it is below one. The three list queries
 * pick a paged or unpaged procedure depending on whether GridOptions is supplied, and only the
 * paged form fills the total from a Rows column.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.PurchaseOrder;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Standard.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// PurchaseOrderProduct
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class PurchaseOrderProductData<T> : BaseData<T, Guid>, ISpecializedData<T, Guid, Guid> where T : PurchaseOrderProduct<Guid>
    {
        /// <summary>
        /// if you pass a data Id
        /// </summary>
        /// <param name="CompanyID"></param>
        public PurchaseOrderProductData(Guid CompanyID) : base(CompanyID)
        {

        }

        /// <summary>
        /// Add Purchase Order Product
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override T Add(T data)
        {
            // The using block disposes the shared _conn when Add returns or throws, so no
            // connection stays open on this instance between calls.
            using (_conn)
            {
                // A closed connection, including one disposed by an earlier call's using block, is
                // passed through CreateConnection before the open below.
                if (_conn.State == ConnectionState.Closed)
                {
                    CreateConnection();
                }
                // An already open connection is closed first, so the Open call below is never made
                // on an open connection.
                if (_conn.State == ConnectionState.Open)
                {
                    Close();
                }

                // At this point the connection is closed in every branch above, and Open here
                // starts the session used by the command.
                Open();

                // data.PurchaseOrder and data.Product must be non-null because their IDs are read
                // while this array is built. A null either one throws NullReferenceException
                // before any command runs.
                SqlParameter[] param = new SqlParameter[]
                {
                           new SqlParameter("@PurchaseOrderProductID", data.PurchaseOrderProductID),
                           new SqlParameter("@PurchaseOrderID", data.PurchaseOrder.PurchaseOrderID),
                           new SqlParameter("@ProductID", data.Product.ProductID),
                           new SqlParameter("@PurchaseOrderProductQuantity", data.PurchaseOrderProductQuantity),
                           new SqlParameter("@PurchaseOrderProductComment", data.PurchaseOrderProductComment)
                };
                // The ID parameter is InputOutput, so it is sent with the caller's value and its
                // value is read again after execution to fill the returned instance.
                param[0].Direction = ParameterDirection.InputOutput;
                // The command is bound to the connection opened above; the five parameters are
                // added before execution.
                SqlCommand command = new SqlCommand("PurchaseOrder.prcPurchaseOrderProduct_ADD", _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };


                command.Parameters.AddRange(param);
                // The result is a new T rather than the passed-in data, so only
                // PurchaseOrderProductID is set on it and every other member keeps its default.
                T cs = Activator.CreateInstance<T>();
                // ExecuteNonQuery returns the affected-row count. Zero, or -1 when the procedure
                // suppresses row counts, falls to the throw branch even if a row was written.
                if (command.ExecuteNonQuery() >= 1)
                {
                    // The output value is turned into text and parsed, so a value that is not GUID
                    // text, including DBNull, which yields an empty string, raises FormatException
                    // here.
                    cs.PurchaseOrderProductID = Guid.Parse(command.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
                return cs;
            }

        }

        /// <summary>
        /// Delete Purchase Order Product by Identifier
        /// </summary>
        /// <param name="data"></param>
        public override void Delete(T data)
        {
            using (_conn)
            {
                // Opening is left to the base class here, with no state check or CreateConnection
                // call before it as in Add.
                Open();

                // Only the identifier is sent; every other member of data is ignored, and data
                // itself must be non-null.
                SqlParameter[] param = new SqlParameter[]
                {
                           new SqlParameter("@PurchaseOrderProductID", data.PurchaseOrderProductID)
                };

                SqlCommand command = new SqlCommand("PurchaseOrder.prcPurchaseOrderProduct_DEL", _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };


                command.Parameters.AddRange(param);
                // The affected-row count decides success: a count below one, meaning no row was
                // affected or counts were suppressed, is reported as an ApplicationException.
                var res = command.ExecuteNonQuery();
                if (res < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
            }
        }

        /// <summary>
        /// Update Purchase Order
        /// </summary>
        /// <param name="data"></param>
        public override void Update(T data)
        {
            using (_conn)
            {
                // Same opening path as Delete, with no state check before Open.
                Open();
                // Same five values as Add, but the ID is a plain input and nothing is read back.
                // data.PurchaseOrder and data.Product must again be non-null, or building the
                // array throws NullReferenceException.
                SqlParameter[] param = new SqlParameter[]
                {
                           new SqlParameter("@PurchaseOrderProductID", data.PurchaseOrderProductID),
                            new SqlParameter("@PurchaseOrderID", data.PurchaseOrder.PurchaseOrderID),
                            new SqlParameter("@ProductID", data.Product.ProductID),
                            new SqlParameter("@PurchaseOrderProductQuantity", data.PurchaseOrderProductQuantity),
                           new SqlParameter("@PurchaseOrderProductComment", data.PurchaseOrderProductComment)
                };


                SqlCommand command = new SqlCommand("PurchaseOrder.prcPurchaseOrderProduct_UPD", _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };


                command.Parameters.AddRange(param);
                // A count below one throws, so an update whose values leave no affected row is
                // treated as a failure rather than returned silently.
                var res = command.ExecuteNonQuery();
                if (res < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }


            }
        }

        /// <summary>
        /// Update productswith rejecPurchase
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        public async Task RejectPurchaseOrderProducts(Dictionary<string, object> dic)
        {
            using (_conn)
            {
                // The connection is opened before the dictionary is read, so a bad dictionary
                // throws with the connection open; the using block still disposes it.
                Open();
                // The dictionary must hold all three keys; a missing one throws
                // KeyNotFoundException. A Justification that is not a string throws
                // InvalidCastException, a null ID value throws NullReferenceException on unboxing,
                // and an ID that is not a boxed Guid throws InvalidCastException.
                string Justification = (string)dic["Justification"];
                Guid PurchaseOrderProductID = (Guid)dic["PurchaseOrderProductID"];
                Guid PurchaseOrderID = (Guid)dic["PurchaseOrderID"];

                SqlParameter[] param = new SqlParameter[]
                {
                    new SqlParameter("@Justification", Justification),
                    new SqlParameter("@PurchaseOrderProductID", PurchaseOrderProductID),
                    new SqlParameter("@PurchaseOrderID", PurchaseOrderID)
                };

                SqlCommand command = new SqlCommand("PurchaseOrder.RejectPurchaseOrderProducts", _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };


                command.Parameters.AddRange(param);
                // Awaited inside the using block, so the connection is disposed only after the
                // command completes and its row count has been checked.
                var res = await command.ExecuteNonQueryAsync();
                if (res < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }


            }
        }

        /// <summary>
        /// Get data for purchase order ProductBy Identifier
        /// </summary>
        /// <param name="identifer"></param>
        /// <returns></returns>
        public override T Get(Guid identifer)
        {
            // The parameter is built outside the using block and added to the command once it
            // exists.
            SqlParameter param = new SqlParameter("@PurchaseOrderProductID", identifer);
            SqlDataReader reader = null;
            // The T is created before the query so an identifier with no matching row still
            // returns an instance, with every member at its default.
            T PurchaseOrderProduct = Activator.CreateInstance<T>();

            using (_conn)
            {
                Open();

                SqlCommand command = new SqlCommand("PurchaseOrder.prcGetPurchaseOrderProduct", _conn, null)
                {
                    CommandType = CommandType.StoredProcedure
                };
                command.Parameters.Add(param);
                reader = command.ExecuteReader();
                using (reader)
                {
                    // HasRows guards the loop, but the loop returns on its first pass, so only the
                    // first row is mapped even if the procedure yields several.
                    if (reader.HasRows)
                    {

                        while (reader.Read())
                        {
                            PurchaseOrder<Guid> Po = new PurchaseOrder<Guid>();
                            Core.Domain.Product.Product<Guid> productPO = new Core.Domain.Product.Product<Guid>();
                            Core.Domain.Contract.ContractProduct<Guid> ContractProduct = new Core.Domain.Contract.ContractProduct<Guid>();
                            Core.Domain.Bidding.BiddingProduct<Guid> Bp = new Core.Domain.Bidding.BiddingProduct<Guid>();
                            Core.Domain.Bidding.BiddinOfferSupplier<Guid> BS = new Core.Domain.Bidding.BiddinOfferSupplier<Guid>();
                            string ContractProductComment = string.Empty;
                            string ContractComment = string.Empty;
                            int ContractProductQuantity = 0;
                            DateTime ContractProductDeliveryDate = default(DateTime);

                            // These four columns may be NULL, so each is checked with IsDBNull and
                            // otherwise keeps its default: an empty string, 0, or
                            // default(DateTime). For example, a row with a NULL delivery date
                            // leaves ContractProductDeliveryDate at default(DateTime).
                            if (!reader.IsDBNull(reader.GetOrdinal("PurchaseOrderProductComment")))
                                ContractProductComment = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderProductComment")).Value;

                            if (!reader.IsDBNull(reader.GetOrdinal("ContractProductDeliveryDate")))
                                ContractProductDeliveryDate = reader.GetSqlDateTime(reader.GetOrdinal("ContractProductDeliveryDate")).Value;

                            if (!reader.IsDBNull(reader.GetOrdinal("ContractProductComment")))
                                ContractComment = reader.GetSqlString(reader.GetOrdinal("ContractProductComment")).Value;

                            if (!reader.IsDBNull(reader.GetOrdinal("ContractProductQuantity")))
                                ContractProductQuantity = reader.GetSqlInt32(reader.GetOrdinal("ContractProductQuantity")).Value;

                            Core.Domain.Product.ProductSupplierProduct<Guid> sp = new Core.Domain.Product.ProductSupplierProduct<Guid>();
                            // Price is read by column name rather than by ordinal, and without the
                            // IsDBNull guard used for the columns above.
                            sp.Price = reader.GetSqlMoney("Price");
          
          
                            // The price reaches the result only through this chain:
                            // ProductSupplierProduct into BiddingOfferSupplier into
                            // ContractProduct, which is attached to the result below.
                            BS.ProductSupplierProduct = sp;

                            // From here on, values are unwrapped with .Value and no null check, so
                            // a NULL in PurchaseOrderProductID, PurchaseOrderID,
                            // PurchaseOrderProductQuantity, ProductID, ProductSKU or ProductName
                            // throws SqlNullValueException.
                            ContractProduct.BiddingOfferSupplier = BS;
                            //Get Information PurchaseOrder Product
                            PurchaseOrderProduct.PurchaseOrderProductID = reader.GetSqlGuid(reader.GetOrdinal("PurchaseOrderProductID")).Value;
                            Po.PurchaseOrderID = reader.GetSqlGuid(reader.GetOrdinal("PurchaseOrderID")).Value;
                            PurchaseOrderProduct.PurchaseOrderProductQuantity = reader.GetSqlInt32(reader.GetOrdinal("PurchaseOrderProductQuantity")).Value;
                            // Column names and targets cross here. The PurchaseOrderProductComment
                            // column reaches the product comment through the local named
                            // ContractProductComment. The ContractProductComment column reaches
                            // the contract product through ContractComment.
                            PurchaseOrderProduct.PurchaseOrderProductComment = ContractProductComment;
                            ContractProduct.ContractProductComment = ContractComment;
                            ContractProduct.ContractProductQuantity = ContractProductQuantity;
                            ContractProduct.ContractProductDeliveryDate = ContractProductDeliveryDate;

                            productPO.ProductID = reader.GetSqlGuid(reader.GetOrdinal("ProductID")).Value;
                            productPO.ProductSKU = reader.GetSqlString(reader.GetOrdinal("ProductSKU")).Value;
                            productPO.ProductName = reader.GetSqlString(reader.GetOrdinal("ProductName")).Value;

                            Bp.Product = productPO;

                            // The same Product instance is shared by the contract product and the
                            // result, so a change made through either path shows in both.
                            ContractProduct.Product = productPO;

                            PurchaseOrderProduct.Product = productPO;
                            PurchaseOrderProduct.PurchaseOrder = Po;
                            PurchaseOrderProduct.ContractProduct = ContractProduct;


                            // Returning inside the using blocks disposes the reader and then the
                            // connection before the caller receives the result.
                            return PurchaseOrderProduct;
                        }
                    }
                }

            }
            // Reached only when the reader has no rows; the default-valued instance created before
            // the query is returned.
            return PurchaseOrderProduct;


        }

        /// <summary>
        /// Get List by 
        /// </summary>
        /// <param name="identifer"></param>
        /// <param name="gridOptions"></param>
        /// <returns></returns>
        public GridResult<T> GetListByIdOptionTwo(Guid identifer, GridOptions gridOptions = null)
        {
            List<T> data = new List<T>();
            int total = 0;
            bool thisIsReject = false;


            // The reject flag is inferred from the grid options: exactly two GridColumns sets
            // @Reject to true, and null options or any other count leaves it false. For example,
            // two columns call the paged procedure with @Reject true, while no options call the
            // unpaged procedure with @Reject false. A GridOptions whose GridColumns is null throws
            // NullReferenceException here.
            if (gridOptions != null)
            {
                if (gridOptions.GridColumns.Count == 2)
                {
                    thisIsReject = true;
                }
            }

            SqlParameter[] param = new SqlParameter[]
                {
                           new SqlParameter("@PurchaseOrderID", identifer),
                          new SqlParameter("@Reject", thisIsReject),

                };
            using (_conn)
            {
                Open();

                // Supplying grid options switches to the paged procedure. Without them, every row
                // the unpaged procedure returns for the purchase order is mapped, and the total
                // stays 0.
                string sproc = gridOptions != null ? "PurchaseOrder.prcGetPurchaseOrderProductByPurchaseOrderPaginado" : "PurchaseOrder.prcGetPurchaseOrderProductByPurchaseOrder";

                SqlCommand command = new SqlCommand(sproc, _conn, null)
                {
                    CommandType = CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    // AddFilter adds its parameters before @PurchaseOrderID and @Reject.
                    // Stored-procedure parameters are matched by name, so this order does not
                    // change what the procedure receives.
                    AddFilter(gridOptions, command);
                }

                command.Parameters.AddRange(param);

                // The parameter array was built before the connection opened and is attached to
                // the command here, just before execution.
                SqlDataReader reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Each row gets its own T and a fresh graph of related objects, so no
                            // instance is shared between list items.
                            T PurchaseOrderProduct = Activator.CreateInstance<T>();
                            PurchaseOrder<Guid> Po = new PurchaseOrder<Guid>();
                            Core.Domain.IFF.PurchaseOrderStatus<Guid> posta = new Core.Domain.IFF.PurchaseOrderStatus<Guid>();
                            Core.Domain.Product.Product<Guid> productPO = new Core.Domain.Product.Product<Guid>();
                            Core.Domain.Supplier.Supplier<Guid> sup = new Core.Domain.Supplier.Supplier<Guid>();
                            Core.Domain.Bidding.BiddinOfferSupplier<Guid> BiddingSupp = new Core.Domain.Bidding.BiddinOfferSupplier<Guid>();
                            Core.Domain.Contract.ContractProduct<Guid> ContractProduct = new Core.Domain.Contract.ContractProduct<Guid>();
                            Core.Domain.IFF.TypeSaleTax<Guid> typeSaleTax = new Core.Domain.IFF.TypeSaleTax<Guid>();


                            //Info Bidding
                            BiddingSupp.Discount = reader.GetSqlDecimal(reader.GetOrdinal("Discount")).Value;

                            typeSaleTax.TypeSaleTaxName = reader.GetSqlString(reader.GetOrdinal("TypeSaleTaxName")).Value;
                            //Get Information PurchaseOrder Product
                            PurchaseOrderProduct.PurchaseOrderProductID = reader.GetSqlGuid(reader.GetOrdinal("PurchaseOrderProductID")).Value;
                            Po.PurchaseOrderID = reader.GetSqlGuid(reader.GetOrdinal("PurchaseOrderID")).Value;
                            Po.PurchaseOrderCode = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderCode")).Value;
                            Po.PurchaseOrderName = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderName")).Value;
                            // The status comes from the same row and is attached to Po, so each
                            // item has its own status object even when several rows belong to one
                            // purchase order.
                            posta.PurchaseOrderStatusID = reader.GetSqlGuid(reader.GetOrdinal("PurchaseOrderStatusID")).Value;
                            posta.PurchaseOrderStatusAgree = reader.GetSqlBoolean(reader.GetOrdinal("PurchaseOrderStatusAgree")).Value;
                            posta.PurchaseOrderStatusPartialSended = reader.GetSqlBoolean(reader.GetOrdinal("PurchaseOrderStatusPartialSended")).Value;
                            Po.PurchaseOrderStatus = posta;

                            PurchaseOrderProduct.PurchaseOrder = Po;

                            productPO.ProductID = reader.GetSqlGuid(reader.GetOrdinal("ProductID")).Value;
                            productPO.ProductName = reader.GetSqlString(reader.GetOrdinal("ProductName")).Value;
                            productPO.ProductSKU = reader.GetSqlString(reader.GetOrdinal("ProductSKU")).Value;
                            productPO.ProductLookUp = reader.GetSqlString(reader.GetOrdinal("ProductLookUp")).Value;
                            PurchaseOrderProduct.Product = productPO;
                            // These reads use .Value with no null check, so the procedure must
                            // return non-NULL quantity, purpose quantity and comment for every
                            // row, or SqlNullValueException is thrown and the whole list is lost.
                            PurchaseOrderProduct.PurchaseOrderProductQuantity = reader.GetSqlInt32(reader.GetOrdinal("PurchaseOrderProductQuantity")).Value;
                            PurchaseOrderProduct.PurchaseOrderProductQuantityPurpose = reader.GetSqlInt32(reader.GetOrdinal("PurchaseOrderProductQuantityPurpose")).Value;
                            PurchaseOrderProduct.PurchaseOrderProductComment = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderProductComment")).Value;

                            // Rejection data may be absent. A missing column makes GetOrdinal
                            // throw IndexOutOfRangeException, and a NULL makes .Value throw
                            // SqlNullValueException. Either way the catch resets both members, so
                            // a row with a justification but a NULL date ends with an empty
                            // justification and a null date.
                            try
                            {
                                PurchaseOrderProduct.RejectionJustification = reader.GetSqlString(reader.GetOrdinal("RejectionJustification")).Value;
                                PurchaseOrderProduct.RejectionDate = reader.GetSqlDateTime(reader.GetOrdinal("RejectionDate")).Value;
                            }
                            catch (Exception)
                            {
                                PurchaseOrderProduct.RejectionJustification = "";
                                PurchaseOrderProduct.RejectionDate = null;
                            }

                            PurchaseOrderProduct.StatusProduct = reader.GetSqlBoolean(reader.GetOrdinal("StatusProduct")).Value;

                            // The supplier is attached to the purchase order, not to the product,
                            // so callers reach it through PurchaseOrder.Supplier.
                            sup.SupplierID = reader.GetSqlGuid(reader.GetOrdinal("SupplierID")).Value;
                            sup.SupplierName = reader.GetSqlString(reader.GetOrdinal("SupplierName")).Value;
                            sup.SupplierTIN = reader.GetSqlString(reader.GetOrdinal("SupplierTIN")).Value;
                            Po.Supplier = sup;

                            Core.Domain.Product.ProductSupplierProduct<Guid> sp = new Core.Domain.Product.ProductSupplierProduct<Guid>();
                            sp.Price = reader.GetSqlMoney("Price");

                            BiddingSupp.ProductSupplierProduct = sp;
                            // TypeSaleTax is set through BiddingSupp.ProductSupplierProduct, which
                            // at this point is the sp assigned just above.
                            BiddingSupp.ProductSupplierProduct.TypeSaleTax = typeSaleTax;
                            ContractProduct.BiddingOfferSupplier = BiddingSupp;


                            PurchaseOrderProduct.ContractProduct = ContractProduct;
                            if (gridOptions != null)
                            {
                                // Rows is read on every row, and each read overwrites the previous
                                // one, so the total is whatever the last row holds.
                                total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }

                            data.Add(PurchaseOrderProduct);
                        }
                    }
                }

            }


            // With no rows, Data is an empty list and Total is 0, never null.
            return new GridResult<T>()
            {
                Data = data,
                Total = total
            };
        }

        /// <summary>
        /// Get List by identifier
        /// </summary>
        /// <param name="id"></param>
        /// <param name="gridOptions"></param>
        /// <returns></returns>
        public GridResult<T> GetListPaginadoById(Guid id, GridOptions gridOptions = null)
        {
            int total = 0;
            List<T> data = new List<T>();
            // The identifier is sent as @ContractID, so this list is filtered by contract rather
            // than by purchase order.
            SqlParameter[] param = new SqlParameter[]
            {
                           new SqlParameter("@ContractID", id)
            };

            using (_conn)
            {
                Open();
                // As in the other list queries, grid options select the paged procedure and the
                // extra filter parameters.
                string sproc = gridOptions != null ? "PurchaseOrder.prcGetPurchaseOrderProductByContractPaginado" : "PurchaseOrder.prcGetPurchaseOrderProductByContract";

                SqlCommand command = new SqlCommand(sproc, _conn, null)
                {
                    CommandType = CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    AddFilter(gridOptions, command);
                }
                command.Parameters.AddRange(param);

                SqlDataReader reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        data = new List<T>();

                        while (reader.Read())
                        {

                            // Each row builds a new T and purchase order graph; the purchase order
                            // and status are attached to it.
                            T PurchaseOrderProduct = Activator.CreateInstance<T>();
                            PurchaseOrder<Guid> Po = new PurchaseOrder<Guid>();
                            Core.Domain.IFF.PurchaseOrderStatus<Guid> posta = new Core.Domain.IFF.PurchaseOrderStatus<Guid>();
                            Core.Domain.Product.Product<Guid> productPO = new Core.Domain.Product.Product<Guid>();
                            Core.Domain.Supplier.Supplier<Guid> sup = new Core.Domain.Supplier.Supplier<Guid>();
                            Core.Domain.Bidding.BiddinOfferSupplier<Guid> BiddingSupp = new Core.Domain.Bidding.BiddinOfferSupplier<Guid>();
                            Core.Domain.Contract.ContractProduct<Guid> ContractProduct = new Core.Domain.Contract.ContractProduct<Guid>();
                            int? purchaseQuantity = null;
                            string justification = string.Empty;
                            //Get Information PurchaseOrder Product
                            PurchaseOrderProduct.PurchaseOrderProductID = reader.GetSqlGuid(reader.GetOrdinal("PurchaseOrderProductID")).Value;
                            Po.PurchaseOrderID = reader.GetSqlGuid(reader.GetOrdinal("PurchaseOrderID")).Value;
                            Po.PurchaseOrderCode = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderCode")).Value;
                            Po.PurchaseOrderName = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderName")).Value;
                            posta.PurchaseOrderStatusID = reader.GetSqlGuid(reader.GetOrdinal("PurchaseOrderStatusID")).Value;
                            posta.PurchaseOrderStatusAgree = reader.GetSqlBoolean(reader.GetOrdinal("PurchaseOrderStatusAgree")).Value;
                            posta.PurchaseOrderStatusPartialSended = reader.GetSqlBoolean(reader.GetOrdinal("PurchaseOrderStatusPartialSended")).Value;
                            Po.PurchaseOrderStatus = posta;

                            PurchaseOrderProduct.PurchaseOrder = Po;


                            // The product fields are unwrapped with .Value, so every row needs
                            // non-NULL ProductID, ProductName, ProductSKU, ProductLookUp, quantity
                            // and comment.
                            productPO.ProductID = reader.GetSqlGuid(reader.GetOrdinal("ProductID")).Value;
                            productPO.ProductName = reader.GetSqlString(reader.GetOrdinal("ProductName")).Value;
                            productPO.ProductSKU = reader.GetSqlString(reader.GetOrdinal("ProductSKU")).Value;
                            productPO.ProductLookUp = reader.GetSqlString(reader.GetOrdinal("ProductLookUp")).Value;
                            PurchaseOrderProduct.Product = productPO;
                            PurchaseOrderProduct.PurchaseOrderProductQuantity = reader.GetSqlInt32(reader.GetOrdinal("PurchaseOrderProductQuantity")).Value;
                            PurchaseOrderProduct.PurchaseOrderProductComment = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderProductComment")).Value;


                            sup.SupplierID = reader.GetSqlGuid(reader.GetOrdinal("SupplierID")).Value;
                            sup.SupplierName = reader.GetSqlString(reader.GetOrdinal("SupplierName")).Value;
                            sup.SupplierTIN = reader.GetSqlString(reader.GetOrdinal("SupplierTIN")).Value;

                            // Price is again read by column name, in the same way as in Get.
                            Core.Domain.Product.ProductSupplierProduct<Guid> sp = new Core.Domain.Product.ProductSupplierProduct<Guid>();
                            sp.Price = reader.GetSqlMoney("Price");

                            
                            BiddingSupp.ProductSupplierProduct = sp;

                            ContractProduct.BiddingOfferSupplier = BiddingSupp;

                            posta.PurchaseOrderStatusID = reader.GetSqlGuid(reader.GetOrdinal("PurchaseOrderStatusID")).Value;
                            posta.PurchaseOrderStatusAgree = reader.GetSqlBoolean(reader.GetOrdinal("PurchaseOrderStatusAgree")).Value;
                            posta.PurchaseOrderStatusPartialSended = reader.GetSqlBoolean(reader.GetOrdinal("PurchaseOrderStatusPartialSended")).Value;

                            if (gridOptions != null)
                            {
                                // Only the paged procedure is expected to return Rows; the last
                                // row read sets the total.
                                total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }

                            data.Add(PurchaseOrderProduct);
                        }
                    }
                }

            }


            // Without grid options the total stays 0 even when items are returned.
            return new GridResult<T>()
            {
                Data = data,
                Total = total
            };

        }

        /// <summary>
        /// Get PurchaseOrderProducts by Other Inputs
        /// </summary>
        /// <param name="identifer"></param>
        /// <param name="identifer3"></param>
        /// <param name="identifer2"></param>
        /// <param name="gridOptions"></param>
        /// <returns></returns>
        public GridResult<T> GetListByOtherValues(Guid identifer, Guid identifer3 = default(Guid), string identifer2 = null, GridOptions gridOptions = null)
        {
            int total = 0;
            List<T> data = new List<T>();
            // identifer is sent as @SupplierID and identifer3 as @PurchaseOrderID. When identifer3
            // is omitted it defaults to Guid.Empty and is still sent.
            SqlParameter[] param = new SqlParameter[]
            {
                           new SqlParameter("@SupplierID", identifer),
                           new SqlParameter("@PurchaseOrderID", identifer3)
            };

            using (_conn)
            {
                Open();
                string sproc = string.Empty;
                // identifer2 selects the query: null or empty uses the by-supplier procedures, and
                // any other value uses the by-product ones. gridOptions then picks the paged or
                // unpaged form, giving four possible procedures.
                if (string.IsNullOrEmpty(identifer2))
                {
                    sproc = gridOptions != null ? "PurchaseOrder.prcGetProductsPurchaseOrdersBySupplierPaginado" : "PurchaseOrder.prcGetProductsPurchaseOrdersBySupplier";
                }
                else
                {
                    sproc = gridOptions != null ? "PurchaseOrder.prcGetProductsPurchaseOrdersByProductPaginado" : "PurchaseOrder.prcGetProductsPurchaseOrdersByProduct";
                }


                SqlCommand command = new SqlCommand(sproc, _conn, null)
                {
                    CommandType = CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    AddFilter(gridOptions, command);
                }

                // In the supplier branch the prepared two-parameter array is used. The product
                // branch builds its own array with the same two values plus @ProductID.
                if (string.IsNullOrEmpty(identifer2))
                {
                    command.Parameters.AddRange(param);
                }
                else
                {
                    // identifer2 must be GUID text; Guid.Parse throws FormatException otherwise.
                    // This happens after the connection is open, and the using block still
                    // disposes it.
                    Guid ProductIDFtr = Guid.Parse(identifer2);
                    SqlParameter[] paramT = new SqlParameter[]
                    {
                           new SqlParameter("@SupplierID", identifer),
                           new SqlParameter("@PurchaseOrderID", identifer3),
                           new SqlParameter("@ProductID", ProductIDFtr)
                    };

                    command.Parameters.AddRange(paramT);
                }


                SqlDataReader reader = command.ExecuteReader();



                using (reader)
                {
                    if (reader.HasRows)
                    {
                        data = new List<T>();
                        while (reader.Read())
                        {

                            T purchaseOrderProduct = Activator.CreateInstance<T>();
                            PurchaseOrder<Guid> Po = new PurchaseOrder<Guid>();
                            Core.Domain.Product.Product<Guid> productPO = new Core.Domain.Product.Product<Guid>();
                            Core.Domain.Contract.ContractProduct<Guid> ContractProduct = new Core.Domain.Contract.ContractProduct<Guid>();
                            Core.Domain.Bidding.BiddingProduct<Guid> Bp = new Core.Domain.Bidding.BiddingProduct<Guid>();
                            Core.Domain.Bidding.BiddinOfferSupplier<Guid> BS = new Core.Domain.Bidding.BiddinOfferSupplier<Guid>();
                            string ContractProductComment = string.Empty;
                            Core.Domain.IFF.TypeSaleTax<Guid> typeSaleTax = new Core.Domain.IFF.TypeSaleTax<Guid>();
                            string ContractComment = string.Empty;
                            int ContractProductQuantity = 0;
                            DateTime ContractProductDeliveryDate = default(DateTime);

                            // These four contract columns may be NULL and keep their defaults when
                            // they are; the ContractProductComment column is checked for both
                            // comment locals.
                            if (!reader.IsDBNull(reader.GetOrdinal("ContractProductComment")))
                                ContractProductComment = reader.GetSqlString(reader.GetOrdinal("ContractProductComment")).Value;

                            if (!reader.IsDBNull(reader.GetOrdinal("ContractProductDeliveryDate")))
                                ContractProductDeliveryDate = reader.GetSqlDateTime(reader.GetOrdinal("ContractProductDeliveryDate")).Value;

                            if (!reader.IsDBNull(reader.GetOrdinal("ContractProductComment")))
                                ContractComment = reader.GetSqlString(reader.GetOrdinal("ContractProductComment")).Value;

                            if (!reader.IsDBNull(reader.GetOrdinal("ContractProductQuantity")))
                                ContractProductQuantity = reader.GetSqlInt32(reader.GetOrdinal("ContractProductQuantity")).Value;

                            Core.Domain.Product.ProductSupplierProduct<Guid> sp = new Core.Domain.Product.ProductSupplierProduct<Guid>();
                            // Price, Discount and TypeSaleTaxName have no null guard, so a NULL in
                            // Discount or TypeSaleTaxName throws SqlNullValueException for the
                            // whole call.
                            sp.Price = reader.GetSqlMoney("Price");

                            BS.ProductSupplierProduct = sp;
                            BS.Discount = reader.GetSqlDecimal(reader.GetOrdinal("Discount")).Value;
                            typeSaleTax.TypeSaleTaxName = reader.GetSqlString(reader.GetOrdinal("TypeSaleTaxName")).Value;
                            BS.ProductSupplierProduct.TypeSaleTax = typeSaleTax;
                            ContractProduct.BiddingOfferSupplier = BS;
                            //Get Information PurchaseOrder Product
                            purchaseOrderProduct.PurchaseOrderProductID = reader.GetSqlGuid(reader.GetOrdinal("PurchaseOrderProductID")).Value;
                            Po.PurchaseOrderID = reader.GetSqlGuid(reader.GetOrdinal("PurchaseOrderID")).Value;
                            purchaseOrderProduct.PurchaseOrderProductQuantity = reader.GetSqlInt32(reader.GetOrdinal("PurchaseOrderProductQuantity")).Value;
                            purchaseOrderProduct.PurchaseOrderProductQuantityPurpose = reader.GetSqlInt32(reader.GetOrdinal("PurchaseOrderProductQuantityPurpose")).Value;
                            // Here both the product's comment and the contract product's comment
                            // take the ContractProductComment column. In Get, the product comment
                            // comes from PurchaseOrderProductComment instead.
                            purchaseOrderProduct.PurchaseOrderProductComment = ContractProductComment;
                            ContractProduct.ContractProductComment = ContractComment;
                            ContractProduct.ContractProductQuantity = ContractProductQuantity;
                            ContractProduct.ContractProductDeliveryDate = ContractProductDeliveryDate;

                            productPO.ProductID = reader.GetSqlGuid(reader.GetOrdinal("ProductID")).Value;
                            productPO.ProductSKU = reader.GetSqlString(reader.GetOrdinal("ProductSKU")).Value;
                            productPO.ProductName = reader.GetSqlString(reader.GetOrdinal("ProductName")).Value;

                            Bp.Product = productPO;

                            ContractProduct.Product = productPO;

                            purchaseOrderProduct.Product = productPO;
                            purchaseOrderProduct.PurchaseOrder = Po;
                            purchaseOrderProduct.ContractProduct = ContractProduct;
                            // The name is set through purchaseOrderProduct.PurchaseOrder, which is
                            // the same Po object assigned just above.
                            purchaseOrderProduct.PurchaseOrder.PurchaseOrderName = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderName")).Value;

                            if (gridOptions != null)
                            {
                                // As in the other paged queries, the last row's Rows value becomes
                                // the total.
                                total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }

                            data.Add(purchaseOrderProduct);
                        }
                    }
                }

            }


            return new GridResult<T>()
            {
                Data = data,
                Total = total
            };

        }

        /// <summary>
        /// Get PurchaseOrders Last Entrys
        /// </summary>
        /// <returns></returns>
        public GridResult<T> GetProductsPurchaseOrdersforUpdate(Guid PurchaseOrderID)
        {
            // One unpaged procedure with no grid options; the result's Total is the number of
            // mapped rows, so no Rows column is read.
            SqlParameter[] param = new SqlParameter[]
            {
                           new SqlParameter("@PurchaseOrderID", PurchaseOrderID)
            };

            List<T> data = new List<T>();
            using (_conn)
            {
                Open();
                SqlDataReader reader = null;
                string sproc = string.Empty;
                sproc = "PurchaseOrder.prcGetProductsPurchaseOrdersforUpdate";

                SqlCommand command = new SqlCommand(sproc, _conn, null)
                {
                    CommandType = CommandType.StoredProcedure
                };


                command.Parameters.AddRange(param);
                reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        data = new List<T>();


                        while (reader.Read())
                        {
                            // Each item carries only a Product holding the Last values and
                            // ProductID; the T's own identifier, purchase order and contract
                            // product stay at their defaults.
                            T purchaseOrderProduct = Activator.CreateInstance<T>();
                            Core.Domain.Product.Product<Guid> productPO = new Core.Domain.Product.Product<Guid>();
                            // Price is read by ordinal here and unwrapped with .Value, so a NULL
                            // price throws SqlNullValueException, as do a NULL quantity, supplier
                            // name or product ID.
                            productPO.LastPrice = reader.GetSqlMoney(reader.GetOrdinal("Price")).Value;
                            productPO.LastQuantity = reader.GetSqlInt32(reader.GetOrdinal("PurchaseOrderProductQuantity")).Value;
                            productPO.LastSupplier = reader.GetSqlString(reader.GetOrdinal("SupplierName")).Value;
                            productPO.ProductID = reader.GetSqlGuid(reader.GetOrdinal("ProductID")).Value;
                            // LastBrand is reset to null for every row so no brand carries over
                            // from the previous product.
                            productPO.LastBrand = null;
                            try
                            {
                                // GetSqlString(...).Value never returns null. A null VariableValue
                                // is skipped; a null LastBrand throws SqlNullValueException, which
                                // the catch below absorbs.
                                if (!reader.IsDBNull(reader.GetOrdinal("VariableValue")))
                                {
                                    productPO.LastBrand = reader.GetSqlString(reader.GetOrdinal("VariableValue")).Value;
                                }

                                // Outcomes by case: with both brand columns set, the LastBrand
                                // column wins. With only VariableValue set, reading LastBrand
                                // throws and the VariableValue brand is kept. With only LastBrand
                                // set, it is used. With neither set, the value stays null.
                                if (productPO.LastBrand != null || Convert.ToString(reader.GetSqlString(reader.GetOrdinal("LastBrand")).Value) != null)
                                {
                                    productPO.LastBrand = reader.GetSqlString(reader.GetOrdinal("LastBrand")).Value;
                                }
                            }
                            catch
                            {

                            }



                            purchaseOrderProduct.Product = productPO;

                            data.Add(purchaseOrderProduct);
                        }
                    }
                }

            }


            // Total equals the item count, so a caller sees 0 for an empty result and never a
            // server-side count.
            return new GridResult<T>()
            {
                Data = data,
                Total = data.Count
            };

        }

        /// <summary>
        /// Save
        /// </summary>
        /// <param name="Products"></param>
        public void UpdateQuantitySupplierTaked(System.Collections.Generic.List<XElement> Products)
        {
            // Only the first XElement is serialized with ToString and sent as @xmlElements; later
            // elements in the list are not sent. An empty list makes FirstOrDefault return null,
            // so ToString throws NullReferenceException before the connection is touched.
            SqlParameter[] param = new SqlParameter[]
                           {
                                new SqlParameter("@xmlElements", Products.FirstOrDefault().ToString())
                           };




            string sproc = "PurchaseOrder.UpdateQuantitySupplierTaked";

            // The command is bound to _conn before the using block opens it; its parameters are
            // added only after Open.
            SqlCommand command = new SqlCommand(sproc, _conn)
            {
                CommandType = CommandType.StoredProcedure
            };


            using (_conn)
            {
                Open();
                command.Parameters.AddRange(param);
                // A count below one, including -1 when row counts are suppressed, throws
                // ApplicationException after the XML has already been sent.
                var res = command.ExecuteNonQuery();
                if (res < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
            }
        }
    }
}
