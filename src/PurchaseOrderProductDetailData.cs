/*
 * Reads and writes purchase-order detail rows in SQL Server through stored procedures in the
 * PurchaseOrder schema, mapping each result row into a new T with nested product, order, supplier
 * and logistics objects built for that row alone. Every method wraps the shared _conn field in a
 * using block, so the connection is disposed when the method returns or throws. Add checks the
 * connection state first and calls CreateConnection when it is closed, while the other methods
 * call Open() directly. Four list methods pick a plain or Paginado procedure depending on whether
 * GridOptions is given, and report Total from a Rows column only in the paginated case. Write
 * methods treat fewer than one affected row as failure and throw ApplicationException.
 */
using Dapper;
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Domain.PurchaseOrder;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Standard.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Linq;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// Generic over T so callers can supply any PurchaseOrderProductDetail&lt;Guid&gt; subtype; the
    /// new() constraint is what lets every read method create a fresh T per row, and the Guid key
    /// given to BaseData matches the Guid identifiers passed to each procedure.
    /// </summary>
    public class PurchaseOrderProductDetailData<T> : BaseData<T, Guid>
where T : PurchaseOrderProductDetail<Guid>, new()
    {
        /// <summary>
        /// Passes CompanyID to BaseData unchanged; nothing in this class stores or reads it.
        /// </summary>
        public PurchaseOrderProductDetailData(Guid CompanyID) : base(CompanyID)
        {
        }

        /// <summary>
        /// Inserts one detail row through the _ADD procedure and returns a new T carrying only the
        /// identifier read back from the output parameter; no other property of data is copied onto
        /// the returned object, so callers needing them must keep data.
        /// </summary>
        public override T Add(T data)
        {
            // The using block disposes the shared _conn field when Add returns or throws; a
            // connection found Closed on entry is handed to CreateConnection before opening.
            using (_conn)
            {
                if (_conn.State == ConnectionState.Closed) CreateConnection();
                // If the connection is already open it is closed first, so Open() below always
                // starts from a closed connection and an open connection on entry is reset rather
                // than reused.
                if (_conn.State == ConnectionState.Open) Close();
                Open();

                //Parámetros - Entradas o Salidas
                SqlParameter[] sqlParameters = {
                      new SqlParameter("@PurchaseOrderProductDetailID", data.PurchaseOrderProductDetailID),
                      new SqlParameter("@PurchaseOrderProductID", data.PurchaseOrderProduct.PurchaseOrderProductID),
                      new SqlParameter("@LogisticCompanyID", data.LogisticCompany.LogisticCompanyID),
                      new SqlParameter("@PurchaseOrderProductDeliveryGuide", data.PurchaseOrderProductDeliveryGuide),
                      new SqlParameter("@PurchaseOrderProductDeliveryDate", data.PurchaseOrderProductDeliveryDate),
                      new SqlParameter("@PurchaseOrderProductDeliveryQuantity", data.PurchaseOrderProductDeliveryQuantity),
                      new SqlParameter("@PurchaseOrderProductDeliveryComment", data.PurchaseOrderProductDeliveryComment),
                      new SqlParameter("@PurchaseOrderProductReceivedDate", data.PurchaseOrderProductReceivedDate),
                      new SqlParameter("@PurchaseOrderProductReceivedQuantity", data.PurchaseOrderProductReceivedQuantity),
                      new SqlParameter("@PurchaseOrderProductReceivedComment", data.PurchaseOrderProductReceivedComment),
                      new SqlParameter("@IsReceived", data.IsReceived)
                };

                //El output id
                sqlParameters[0].Direction = ParameterDirection.InputOutput;

                //Comando
                SqlCommand sqlCommand = new SqlCommand("PurchaseOrder.prcPurchaseOrderProductDetail_ADD", _conn);
                sqlCommand.CommandType = CommandType.StoredProcedure;
                // AddRange keeps array order, so Parameters[0] after execution is still the
                // identifier parameter marked InputOutput above, which is where the written-back
                // ID is read from.
                sqlCommand.Parameters.AddRange(sqlParameters);

                // On success the output value is turned into text with ToString and passed to
                // Guid.Parse, so a value that is not a Guid string throws FormatException; any
                // ExecuteNonQuery result below 1, including -1, takes the else branch.
                T product = new T();

                //Número de filas afectadas
                if (sqlCommand.ExecuteNonQuery() >= 1)
                {
                    //Tomando el id del output
                    product.PurchaseOrderProductDetailID = Guid.Parse(sqlCommand.Parameters[0].Value.ToString());
                }
                else
                {
                    // The exception leaves through the using block, which disposes the connection;
                    // the same message text is used by Delete, Update and
                    // UpdatePurchaseOrderFromVie, so callers cannot tell these operations apart by
                    // message.
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                //Retorno del producto
                return product;
            }
        }

        /// <summary>
        /// Deletes the detail row whose PurchaseOrderProductDetailID matches data; only that
        /// property is read, so a T carrying just the identifier is enough.
        /// </summary>
        public override void Delete(T data)
        {
            using (_conn)
            {
                // Open() is called with no state check, unlike Add.
                Open();
                SqlParameter[] sqlParameters =
                {
                    new SqlParameter("@PurchaseOrderProductDetailID", data.PurchaseOrderProductDetailID),

                };

                SqlCommand sqlCommand = new SqlCommand("PurchaseOrder.prcPurchaseOrderProductDetail_DEL", _conn);
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.AddRange(sqlParameters);
                int rowsAffected = sqlCommand.ExecuteNonQuery();

                // A result below 1 throws ApplicationException, so a delete that affects no row is
                // reported as an error rather than ignored.
                if (rowsAffected < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override void Update(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] sqlParameters =
                {
                    new SqlParameter("@PurchaseOrderProductDetailID", data.PurchaseOrderProductDetailID),
                    new SqlParameter("@PurchaseOrderProductReceivedQuantity", data.PurchaseOrderProductReceivedQuantity),
                    new SqlParameter("@PurchaseOrderProductReceivedComment", data.PurchaseOrderProductReceivedComment),
                    new SqlParameter("@UserReceivedID", data.Identifier)

                };
                SqlCommand sqlCommand = new SqlCommand("PurchaseOrder.prcPurchaseOrderProductDetail_UPD", _conn);
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.AddRange(sqlParameters);
                int rowsAffected = sqlCommand.ExecuteNonQuery();

                // Same rule as Delete: fewer than one affected row raises ApplicationException.
                if (rowsAffected < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Fetches one detail by identifier and maps its scalar columns onto a new T; related
        /// objects such as PurchaseOrderProduct and LogisticCompany are not filled from the reader.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter sqlParameter = new SqlParameter("@PurchaseOrderProductDetailID", identifer);
            SqlDataReader reader = null;
            // obj is created before the query so that when the procedure returns no rows the
            // method still returns a T whose properties hold only their defaults; callers can tell
            // not-found only by inspecting the identifier.
            T obj = new T();
            using (_conn)
            {
                Open();
                string cmdText = "PurchaseOrder.prcGetPurchaseOrderProductDetail";

                SqlCommand sqlCommand = new SqlCommand(cmdText, _conn);
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.Add(sqlParameter);
                // ExecuteReader runs the procedure; the reader is disposed by its own using block
                // before the connection's block ends.
                reader = sqlCommand.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {

                        while (reader.Read())
                        {
                            LogisticCompany<Guid> logisticCompany = new LogisticCompany<Guid>();
                            PurchaseOrderProduct<Guid> purchaseOrderProduct = new PurchaseOrderProduct<Guid>();
                            Product<Guid> product = new Product<Guid>();
                            PurchaseOrder<Guid> purchaseOrger = new PurchaseOrder<Guid>();

                            // Every column is unwrapped with .Value without a DBNull check, so a
                            // NULL in any of them, including PurchaseOrderProductReceivedDate,
                            // which the list methods treat as possibly NULL, throws
                            // SqlNullValueException.
                            obj.PurchaseOrderProductDetailID = reader.GetSqlGuid(reader.GetOrdinal("PurchaseOrderProductDetailID")).Value;
                            obj.PurchaseOrderProductDeliveryGuide = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderProductDeliveryGuide")).Value;
                            obj.PurchaseOrderProductDeliveryDate = reader.GetSqlDateTime(reader.GetOrdinal("PurchaseOrderProductDeliveryDate")).Value;
                            obj.PurchaseOrderProductDeliveryQuantity = reader.GetSqlInt32(reader.GetOrdinal("PurchaseOrderProductDeliveryQuantity")).Value;
                            obj.PurchaseOrderProductDeliveryComment = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderProductDeliveryComment")).Value;
                            obj.PurchaseOrderProductReceivedDate = reader.GetSqlDateTime(reader.GetOrdinal("PurchaseOrderProductReceivedDate")).Value;
                            obj.PurchaseOrderProductReceivedQuantity = reader.GetSqlInt32(reader.GetOrdinal("PurchaseOrderProductReceivedQuantity")).Value;
                            obj.PurchaseOrderProductReceivedComment = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderProductReceivedComment")).Value;
                            obj.IsReceived = reader.GetSqlBoolean(reader.GetOrdinal("IsReceived")).Value;

                            // Returning inside the loop means only the first row is used; any
                            // further rows are ignored.
                            return obj;
                        }
                    }
                }
            }
            // Reached only when the reader has no rows; obj is the default instance created above.
            return obj;
        }

        /// <summary>
        /// Lists detail rows for one purchase order, keeping only the first row for each
        /// PurchaseOrderProductID, and uses the Paginado procedure when gridOptions is supplied.
        /// </summary>
        public GridResult<T> GetListByIdOptionTwo(Guid identifer, GridOptions gridOptions = null)
        {
            int count = 0;
            List<T> internalData = new List<T>();
            SqlParameter[] sqlParameters = { new SqlParameter("@PurchaseOrderID", identifer) };

            using (_conn)
            {
                Open();

                // Null gridOptions selects the unpaged procedure and leaves count at 0; non-null
                // selects the Paginado variant, the only case in which the Rows column is read
                // below.
                string storedProcudure = gridOptions == null ? "PurchaseOrder.prcGetProductsPurchaseOrdersSended" : "PurchaseOrder.prcGetProductsPurchaseOrdersSendedPaginado";
                SqlCommand sqlCommand = new SqlCommand(storedProcudure, _conn) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    //Agregar el filtro
                    AddFilter(gridOptions, sqlCommand);
                }

                // The order identifier is appended after AddFilter runs, so in the paginated case
                // the filter parameters come first in the collection; stored procedure parameters
                // are sent by name, so this order does not change how they are matched.
                sqlCommand.Parameters.AddRange(sqlParameters);

                var dataReader = sqlCommand.ExecuteReader();

                using (dataReader)
                {
                    if (dataReader.HasRows)
                    {
                        internalData = new List<T>();
                        while (dataReader.Read())
                        {
                            // The key is read before the duplicate check so it can be compared
                            // against items already collected.
                            Guid PurchaseOrderProductID = dataReader.GetSqlGuid(dataReader.GetOrdinal("PurchaseOrderProductID")).Value;
                            if (gridOptions != null)
                            {
                                // count is overwritten on every row, including rows skipped just
                                // below, so Total ends as the Rows value of the last row read.
                                count = dataReader.GetSqlInt32(dataReader.GetOrdinal("Rows")).Value;
                            }

                            // Only the first row for each PurchaseOrderProductID is kept: rows for
                            // products A, A, B yield two items, A from the first row and B. The
                            // check scans the whole list each time, so cost grows with the square
                            // of the number of kept items.
                            if (internalData.Any(x => ((PurchaseOrderProductDetail<Guid>)x).PurchaseOrderProduct.PurchaseOrderProductID == PurchaseOrderProductID))
                            {
                                continue;
                            }

                            T obj = new T();
                            Product<Guid> product = new Product<Guid>();
                            PurchaseOrderProduct<Guid> purchaseOrderProduct = new PurchaseOrderProduct<Guid>();
                            BiddinOfferSupplier<Guid> biddingOfferSupplier = new BiddinOfferSupplier<Guid>();
                            PurchaseOrder<Guid> purchaseOrder = new PurchaseOrder<Guid>();

                            product.ProductName = dataReader.GetSqlString(dataReader.GetOrdinal("ProductName")).Value;
                            product.ProductSKU = dataReader.GetSqlString(dataReader.GetOrdinal("ProductSKU")).Value;
                            biddingOfferSupplier.ProductSupplierProduct = new ProductSupplierProduct<Guid>();
                            biddingOfferSupplier.ProductSupplierProduct.Price = dataReader.GetSqlMoney("Price");

                            obj.PurchaseOrderProductDetailID = dataReader.GetSqlGuid(dataReader.GetOrdinal("PurchaseOrderProductDetailID")).Value;
                            purchaseOrderProduct.PurchaseOrderProductID = PurchaseOrderProductID;
                            // Delivery quantity and comment fall back to 0 and an empty string
                            // when NULL; the delivery date just below has no such fallback and
                            // throws on NULL.
                            obj.PurchaseOrderProductDeliveryQuantity = !dataReader.IsDBNull(dataReader.GetOrdinal("PurchaseOrderProductDeliveryQuantity")) ? dataReader.GetSqlInt32(dataReader.GetOrdinal("PurchaseOrderProductDeliveryQuantity")).Value : 0;
                            obj.PurchaseOrderProductDeliveryComment = !dataReader.IsDBNull(dataReader.GetOrdinal("PurchaseOrderProductDeliveryComment")) ? dataReader.GetSqlString(dataReader.GetOrdinal("PurchaseOrderProductDeliveryComment")).Value : string.Empty;
                            obj.PurchaseOrderProductDeliveryDate = dataReader.GetSqlDateTime(dataReader.GetOrdinal("PurchaseOrderProductDeliveryDate")).Value;
                            // ReceivedQuantity is read from the
                            // PurchaseOrderProductDeliveryQuantity column, without the NULL check
                            // used for the same column above.
                            obj.PurchaseOrderProductReceivedQuantity = dataReader.GetSqlInt32(dataReader.GetOrdinal("PurchaseOrderProductDeliveryQuantity")).Value;
                            
                            // The guide becomes the logistics company's tracking URI template with
                            // the placeholder {{NoGuia}} replaced by the raw guide: a template
                            // 'track/{{NoGuia}}' and guide 'G77' give 'track/G77'. A template
                            // without the placeholder comes back unchanged, and a NULL in either
                            // column throws.
                            obj.PurchaseOrderProductDeliveryGuide = dataReader.GetSqlString(dataReader.GetOrdinal("LogisticCompanyTrackingURI")).Value.Replace("{{NoGuia}}",dataReader.GetSqlString(dataReader.GetOrdinal("PurchaseOrderProductDeliveryGuide")).Value);
                            purchaseOrderProduct.Product = product;
                            obj.PurchaseOrderProduct = purchaseOrderProduct;
                            obj.BiddingOfferSupplier = biddingOfferSupplier;
                            purchaseOrderProduct.Product = product;
                            obj.PurchaseOrderProduct = purchaseOrderProduct;
                            obj.BiddingOfferSupplier = biddingOfferSupplier;

                            // Only rows with a new key reach this point, so the list holds one
                            // item per PurchaseOrderProductID in the order the reader returns
                            // them.
                            internalData.Add(obj);
                        }
                    }
                }
            }

            // Without grid options Total stays 0.
            return new GridResult<T>
            {
                Data = internalData,
                Total = count
            };
        }

        /// <summary>
        /// Same shape as GetListByIdOptionTwo for one purchase order, but runs the
        /// SendedandReceived procedures and also fills receipt details as display strings plus the
        /// ordered and purpose quantities.
        /// </summary>
        public GridResult<T> GetListPaginadoById(Guid id, GridOptions gridOptions = null)
        {
            int count = 0;
            List<T> internalData = new List<T>();
            SqlParameter[] sqlParameters = { new SqlParameter("@PurchaseOrderID", id) };

            using (_conn)
            {
                Open();

                // gridOptions chooses between the plain and Paginado procedures; only the Paginado
                // result is read for the Rows column below.
                string storedProcudure = gridOptions == null ? "PurchaseOrder.prcGetProductsPurchaseOrdersSendedandReceived" : "PurchaseOrder.prcGetProductsPurchaseOrdersSendedandReceivedPaginado";
                SqlCommand sqlCommand = new SqlCommand(storedProcudure, _conn) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    //Agregar el filtro
                    AddFilter(gridOptions, sqlCommand);
                }

                // Same ordering as in GetListByIdOptionTwo: filter parameters first, then
                // @PurchaseOrderID.
                sqlCommand.Parameters.AddRange(sqlParameters);

                var dataReader = sqlCommand.ExecuteReader();

                using (dataReader)
                {
                    if (dataReader.HasRows)
                    {
                        internalData = new List<T>();
                        while (dataReader.Read())
                        {
                            Guid PurchaseOrderProductID = dataReader.GetSqlGuid(dataReader.GetOrdinal("PurchaseOrderProductID")).Value;
                            if (gridOptions != null)
                            {
                                // As above, Total ends as the Rows value of the last row read,
                                // skipped duplicates included.
                                count = dataReader.GetSqlInt32(dataReader.GetOrdinal("Rows")).Value;
                            }

                            // Later rows with the same PurchaseOrderProductID are dropped even
                            // when their received values differ from the first row kept.
                            if (internalData.Any(x => ((PurchaseOrderProductDetail<Guid>)x).PurchaseOrderProduct.PurchaseOrderProductID == PurchaseOrderProductID))
                            {
                                continue;
                            }

                            T obj = new T();
                            Product<Guid> product = new Product<Guid>();
                            PurchaseOrderProduct<Guid> purchaseOrderProduct = new PurchaseOrderProduct<Guid>();
                            BiddinOfferSupplier<Guid> biddingOfferSupplier = new BiddinOfferSupplier<Guid>();
                            PurchaseOrder<Guid> purchaseOrder = new PurchaseOrder<Guid>();

                            product.ProductName = dataReader.GetSqlString(dataReader.GetOrdinal("ProductName")).Value;
                            product.ProductSKU = dataReader.GetSqlString(dataReader.GetOrdinal("ProductSKU")).Value;
                            biddingOfferSupplier.ProductSupplierProduct = new ProductSupplierProduct<Guid>();
                            biddingOfferSupplier.ProductSupplierProduct.Price = dataReader.GetSqlMoney("Price");

                            // The detail identifier is taken from the first row kept for each
                            // product and is read without a NULL check.
                            obj.PurchaseOrderProductDetailID = dataReader.GetSqlGuid(dataReader.GetOrdinal("PurchaseOrderProductDetailID")).Value;
                            purchaseOrderProduct.PurchaseOrderProductID = PurchaseOrderProductID;
                            obj.PurchaseOrderProductDeliveryQuantity = !dataReader.IsDBNull(dataReader.GetOrdinal("PurchaseOrderProductDeliveryQuantity")) ? dataReader.GetSqlInt32(dataReader.GetOrdinal("PurchaseOrderProductDeliveryQuantity")).Value : 0;
                            obj.PurchaseOrderProductDeliveryComment = !dataReader.IsDBNull(dataReader.GetOrdinal("PurchaseOrderProductDeliveryComment")) ? dataReader.GetSqlString(dataReader.GetOrdinal("PurchaseOrderProductDeliveryComment")).Value : string.Empty;
                            obj.PurchaseOrderProductDeliveryDate = dataReader.GetSqlDateTime(dataReader.GetOrdinal("PurchaseOrderProductDeliveryDate")).Value;                            
                            // Built as in GetListByIdOptionTwo: the {{NoGuia}} placeholder in the
                            // tracking URI is replaced by the guide value.
                            obj.PurchaseOrderProductDeliveryGuide = dataReader.GetSqlString(dataReader.GetOrdinal("LogisticCompanyTrackingURI")).Value.Replace("{{NoGuia}}", dataReader.GetSqlString(dataReader.GetOrdinal("PurchaseOrderProductDeliveryGuide")).Value);

                            // Receipt fields are exposed as strings so a missing value can show
                            // 'Sin Información' instead of a default number or date; the date uses
                            // DateTime.ToString(), so its format follows the current culture.
                            obj.PurchaseOrderProductReceivedQuantityString = !dataReader.IsDBNull(dataReader.GetOrdinal("PurchaseOrderProductReceivedQuantity")) ? dataReader.GetSqlInt32(dataReader.GetOrdinal("PurchaseOrderProductReceivedQuantity")).Value.ToString(): "Sin Información";
                            obj.PurchaseOrderProductReceivedCommentString = !dataReader.IsDBNull(dataReader.GetOrdinal("PurchaseOrderProductReceivedComment")) ? dataReader.GetSqlString(dataReader.GetOrdinal("PurchaseOrderProductReceivedComment")).Value : "Sin Información";
                            obj.PurchaseOrderProductReceivedDateString = !dataReader.IsDBNull(dataReader.GetOrdinal("PurchaseOrderProductReceivedDate")) ? dataReader.GetSqlDateTime(dataReader.GetOrdinal("PurchaseOrderProductReceivedDate")).Value.ToString() : "Sin Información";
                            obj.IsReceived = dataReader.GetSqlBoolean(dataReader.GetOrdinal("IsReceived")).Value;
                            // Recibidas is a status label: 'Enviadas' when IsReceived is false and
                            // 'Recibidas' when true; IsReceived itself has no NULL fallback.
                            obj.Recibidas = !obj.IsReceived ? "Enviadas" : "Recibidas";
                                                            
                            // Purpose and ordered quantity are stored on the PurchaseOrderProduct,
                            // not on the detail, and are read without NULL checks.
                            purchaseOrderProduct.PurchaseOrderProductQuantityPurpose = dataReader.GetSqlInt32(dataReader.GetOrdinal("PurchaseOrderProductQuantityPurpose")).Value;                            
                            purchaseOrderProduct.PurchaseOrderProductQuantity = dataReader.GetSqlInt32(dataReader.GetOrdinal("PurchaseOrderProductQuantity")).Value;                            
                            
                            purchaseOrderProduct.Product = product;
                            obj.PurchaseOrderProduct = purchaseOrderProduct;
                            obj.BiddingOfferSupplier = biddingOfferSupplier;
                            purchaseOrderProduct.Product = product;
                            obj.PurchaseOrderProduct = purchaseOrderProduct;
                            obj.BiddingOfferSupplier = biddingOfferSupplier;

                            internalData.Add(obj);
                        }
                    }
                }
            }

            // Without grid options Total stays 0.
            return new GridResult<T>
            {
                Data = internalData,
                Total = count
            };
        }
        public GridResult<T> GetListByIdOptionOne(Guid identifer, GridOptions gridOptions = null)
        {
            int count = 0;
            List<T> internalData = new List<T>();
            SqlParameter[] sqlParameters = { new SqlParameter("@PurchaseOrderProductID", identifer) };

            using (_conn)
            {
                Open();
                // The Paginado procedure is used only when gridOptions is supplied, and only then
                // is the Rows column read.
                string storedProcudure = gridOptions == null ? "PurchaseOrder.prcGetDetailPurchaseOrderProductbyPurchaseOrderProduct" : "PurchaseOrder.prcGetDetailPurchaseOrderProductbyPurchaseOrderProductPaginado";
                SqlCommand sqlCommand = new SqlCommand(storedProcudure, _conn) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    //Agregar el filtro
                    AddFilter(gridOptions, sqlCommand);
                }

                sqlCommand.Parameters.AddRange(sqlParameters);

                var dataReader = sqlCommand.ExecuteReader();

                using (dataReader)
                {
                    if (dataReader.HasRows)
                    {
                        internalData = new List<T>();
                        while (dataReader.Read())
                        {
                            // All nested objects are created anew for each row, so items never
                            // share a Product, PurchaseOrderProduct or LogisticCompany instance.
                            T obj = new T();
                            Product<Guid> product = new Product<Guid>();
                            PurchaseOrderProduct<Guid> purchaseOrderProduct = new PurchaseOrderProduct<Guid>();
                            BiddinOfferSupplier<Guid> biddingOfferSupplier = new BiddinOfferSupplier<Guid>();
                            LogisticCompany<Guid> logisticCompany = new LogisticCompany<Guid>();
                            PurchaseOrder<Guid> purchaseOrder = new PurchaseOrder<Guid>();

                            if (gridOptions != null)
                            {
                                // When paginated, Total follows the Rows value of the last row
                                // read.
                                count = dataReader.GetSqlInt32(dataReader.GetOrdinal("Rows")).Value;
                            }

                            product.ProductName = dataReader.GetSqlString(dataReader.GetOrdinal("ProductName")).Value;
                            product.ProductSKU = dataReader.GetSqlString(dataReader.GetOrdinal("ProductSKU")).Value;
                            biddingOfferSupplier.ProductSupplierProduct = new ProductSupplierProduct<Guid>();
                            biddingOfferSupplier.ProductSupplierProduct.Price = dataReader.GetSqlMoney("Price");
                            // Only PurchaseOrderProductID is set on the order product; this method
                            // does not read PurchaseOrderProductDetailID into obj.
                            purchaseOrderProduct.PurchaseOrderProductID = dataReader.GetSqlGuid(dataReader.GetOrdinal("PurchaseOrderProductID")).Value;
                            obj.PurchaseOrderProductDeliveryGuide = !dataReader.IsDBNull(dataReader.GetOrdinal("PurchaseOrderProductDeliveryGuide")) ? dataReader.GetSqlString(dataReader.GetOrdinal("PurchaseOrderProductDeliveryGuide")).Value : string.Empty;
                            // A NULL delivery date becomes new DateTime(), which is
                            // DateTime.MinValue, so a year-1 date in the result means the column
                            // was NULL.
                            obj.PurchaseOrderProductDeliveryDate = !dataReader.IsDBNull(dataReader.GetOrdinal("PurchaseOrderProductDeliveryDate")) ? dataReader.GetSqlDateTime(dataReader.GetOrdinal("PurchaseOrderProductDeliveryDate")).Value : new DateTime();
                            obj.PurchaseOrderProductDeliveryQuantity = !dataReader.IsDBNull(dataReader.GetOrdinal("PurchaseOrderProductDeliveryQuantity")) ? dataReader.GetSqlInt32(dataReader.GetOrdinal("PurchaseOrderProductDeliveryQuantity")).Value : 0;
                            obj.PurchaseOrderProductDeliveryComment = !dataReader.IsDBNull(dataReader.GetOrdinal("PurchaseOrderProductDeliveryComment")) ? dataReader.GetSqlString(dataReader.GetOrdinal("PurchaseOrderProductDeliveryComment")).Value : string.Empty;

                            // Received date and quantity are assigned only when present; otherwise
                            // they keep whatever defaults new T gives them, unlike the delivery
                            // fields, which get explicit fallbacks.
                            if (!dataReader.IsDBNull(dataReader.GetOrdinal("PurchaseOrderProductReceivedDate")))
                            {
                                obj.PurchaseOrderProductReceivedDate = dataReader.GetSqlDateTime(dataReader.GetOrdinal("PurchaseOrderProductReceivedDate")).Value;
                            }

                            if (!dataReader.IsDBNull(dataReader.GetOrdinal("PurchaseOrderProductReceivedQuantity")))
                            {
                                obj.PurchaseOrderProductReceivedQuantity = dataReader.GetSqlInt32(dataReader.GetOrdinal("PurchaseOrderProductReceivedQuantity")).Value;
                            }

                            // A LogisticCompany is attached for every row, with an empty name when
                            // the column is NULL, so obj.LogisticCompany.LogisticCompanyName can
                            // be read without a null check on the result.
                            logisticCompany.LogisticCompanyName = !dataReader.IsDBNull(dataReader.GetOrdinal("LogisticCompanyName")) ? dataReader.GetSqlString(dataReader.GetOrdinal("LogisticCompanyName")).Value : string.Empty;
                            obj.LogisticCompany = logisticCompany;
                            obj.PurchaseOrderProductReceivedComment = !dataReader.IsDBNull(dataReader.GetOrdinal("PurchaseOrderProductReceivedComment")) ? dataReader.GetSqlString(dataReader.GetOrdinal("PurchaseOrderProductReceivedComment")).Value : string.Empty;
                            obj.PurchaseOrderProduct = purchaseOrderProduct;
                            internalData.Add(obj);
                        }
                    }
                }
            }

            // Without grid options Total stays 0.
            return new GridResult<T>
            {
                Data = internalData,
                Total = count
            };
        }

        public GridResult<T> GetListByOtherValues(Guid identifer, Guid identifer3 = new Guid(), string identifer2 = null, GridOptions gridOptions = null)
        {
            int count = 0;
            List<T> internalData = new List<T>();
            SqlParameter[] sqlParameters = { new SqlParameter("@SupplierID", identifer), new SqlParameter("@PurchaseOrderID", identifer3) };

            using (_conn)
            {
                Open();
                // The Paginado procedure is chosen only when gridOptions is supplied.
                string storedProcudure = gridOptions == null ? "PurchaseOrder.prcGetProductsPurchaseOrdersBySupplierForSend" : "PurchaseOrder.prcGetProductsPurchaseOrdersBySupplierForSendPaginado";
                SqlCommand sqlCommand = new SqlCommand(storedProcudure, _conn) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    //Agregar el filtro
                    AddFilter(gridOptions, sqlCommand);
                }

                sqlCommand.Parameters.AddRange(sqlParameters);

                var dataReader = sqlCommand.ExecuteReader();

                using (dataReader)
                {
                    if (dataReader.HasRows)
                    {
                        internalData = new List<T>();
                        while (dataReader.Read())
                        {
                            T obj = new T();
                            Product<Guid> product = new Product<Guid>();
                            PurchaseOrderProduct<Guid> purchaseOrderProduct = new PurchaseOrderProduct<Guid>();
                            BiddinOfferSupplier<Guid> biddingOfferSupplier = new BiddinOfferSupplier<Guid>();
                            PurchaseOrder<Guid> purchaseOrder = new PurchaseOrder<Guid>();
                            if (gridOptions != null)
                            {
                                // count follows the Rows value of each row, so Total is the last
                                // row's value when paginated and 0 otherwise.
                                count = dataReader.GetSqlInt32(dataReader.GetOrdinal("Rows")).Value;
                            }

                            // When identifer2 is null or empty each row is fully mapped; otherwise
                            // the block is skipped and an empty T is still added per row, so the
                            // list length matches the row count but the items carry no data.
                            if (string.IsNullOrEmpty(identifer2))
                            {
                                product.ProductName = dataReader.GetSqlString(dataReader.GetOrdinal("ProductName")).Value;
                                product.ProductSKU = dataReader.GetSqlString(dataReader.GetOrdinal("ProductSKU")).Value;
                                biddingOfferSupplier.ProductSupplierProduct = new ProductSupplierProduct<Guid>();
                                biddingOfferSupplier.ProductSupplierProduct.Price = dataReader.GetSqlMoney("Price");

                                // The purchase order is linked through
                                // PurchaseOrderProduct.PurchaseOrder below, so callers reach it
                                // via obj.PurchaseOrderProduct.
                                purchaseOrder.PurchaseOrderID = dataReader.GetSqlGuid(dataReader.GetOrdinal("PurchaseOrderID")).Value;
                                purchaseOrder.PurchaseOrderName = dataReader.GetSqlString(dataReader.GetOrdinal("PurchaseOrderName")).Value;
                                purchaseOrderProduct.PurchaseOrderProductID = dataReader.GetSqlGuid(dataReader.GetOrdinal("PurchaseOrderProductID")).Value;
                                obj.PurchaseOrderProductDeliveryQuantity = !dataReader.IsDBNull(dataReader.GetOrdinal("PurchaseOrderProductDeliveryQuantity")) ? dataReader.GetSqlInt32(dataReader.GetOrdinal("PurchaseOrderProductDeliveryQuantity")).Value : 0;
                                purchaseOrderProduct.PurchaseOrderProductQuantity = dataReader.GetSqlInt32(dataReader.GetOrdinal("PurchaseOrderProductQuantity")).Value;
                                // Available is the ordered quantity minus the delivered quantity,
                                // with a NULL delivered count taken as 0: ordered 10 and delivered
                                // 4 give 6. The int subtraction is unchecked, so a delivered count
                                // above the ordered count gives a negative value.
                                obj.PurchaseOrderProductQuantityAvaliable = purchaseOrderProduct.PurchaseOrderProductQuantity - obj.PurchaseOrderProductDeliveryQuantity;
                                // DeliveryQuantity is then overwritten with the available amount,
                                // so it no longer holds the delivered count read above; with the
                                // numbers above it becomes 6.
                                obj.PurchaseOrderProductDeliveryQuantity = obj.PurchaseOrderProductQuantityAvaliable;
                                purchaseOrderProduct.Product = product;
                                purchaseOrderProduct.PurchaseOrder = purchaseOrder;
                                obj.PurchaseOrderProduct = purchaseOrderProduct;
                                obj.BiddingOfferSupplier = biddingOfferSupplier;
                            }
                            internalData.Add(obj);
                        }
                    }
                }
            }

            return new GridResult<T>
            {
                Data = internalData,
                Total = count
            };
        }

        /// <summary>
        /// Sends XML and a user ID to prcSendProductsfromSupplierUI and maps the rows the procedure
        /// returns into items carrying product, order name, guide, delivery quantity, comment and
        /// logistics company.
        /// </summary>
        public GridResult<T> SendProductsfromSupplier(List<XElement> products, Guid UserID)
        {
            // count is never changed in this method, so the returned Total is always 0 however
            // many rows come back.
            int count = 0;
            List<T> internalData = new List<T>();
            // Only the first XElement is sent, serialized with ToString(); any further elements
            // are ignored, and an empty list makes FirstOrDefault return null so ToString() throws
            // NullReferenceException before the connection is opened.
            SqlParameter[] sqlParameters = { new SqlParameter("@xmlElements", products.FirstOrDefault().ToString()), new SqlParameter("@UserID", UserID) };

            using (_conn)
            {
                Open();
                string storedProcudure = "PurchaseOrder.prcSendProductsfromSupplierUI";
                SqlCommand sqlCommand = new SqlCommand(storedProcudure, _conn) { CommandType = CommandType.StoredProcedure };

                sqlCommand.Parameters.AddRange(sqlParameters);

                // The procedure is run with ExecuteReader, so no affected-row count is checked;
                // the returned rows are the only output.
                var dataReader = sqlCommand.ExecuteReader();

                using (dataReader)
                {
                    if (dataReader.HasRows)
                    {
                        internalData = new List<T>();
                        while (dataReader.Read())
                        {
                            T obj = new T();
                            Product<Guid> product = new Product<Guid>();
                            PurchaseOrderProduct<Guid> purchaseOrderProduct = new PurchaseOrderProduct<Guid>();
                            PurchaseOrder<Guid> purchaseOrder = new PurchaseOrder<Guid>();


                            LogisticCompany<Guid> logisticCompany = new LogisticCompany<Guid>();
                            product.ProductName = dataReader.GetSqlString(dataReader.GetOrdinal("ProductName")).Value;
                            product.ProductSKU = dataReader.GetSqlString(dataReader.GetOrdinal("ProductSKU")).Value;
                            purchaseOrder.PurchaseOrderName = dataReader.GetSqlString(dataReader.GetOrdinal("PurchaseOrderName")).Value;
                            purchaseOrderProduct.PurchaseOrder = purchaseOrder;
                            purchaseOrderProduct.Product = product;
                            obj.PurchaseOrderProductDeliveryGuide = !dataReader.IsDBNull(dataReader.GetOrdinal("PurchaseOrderProductDeliveryGuide")) ? dataReader.GetSqlString(dataReader.GetOrdinal("PurchaseOrderProductDeliveryGuide")).Value : string.Empty;
                            obj.PurchaseOrderProductDeliveryQuantity = !dataReader.IsDBNull(dataReader.GetOrdinal("PurchaseOrderProductDeliveryQuantity")) ? dataReader.GetSqlInt32(dataReader.GetOrdinal("PurchaseOrderProductDeliveryQuantity")).Value : 0;
                            obj.PurchaseOrderProductDeliveryComment = !dataReader.IsDBNull(dataReader.GetOrdinal("PurchaseOrderProductDeliveryComment")) ? dataReader.GetSqlString(dataReader.GetOrdinal("PurchaseOrderProductDeliveryComment")).Value : string.Empty;
                            // Guide, quantity and comment have NULL fallbacks, while product name,
                            // SKU, order name and LogisticCompanyName do not and throw
                            // SqlNullValueException on NULL.
                            logisticCompany.LogisticCompanyName = dataReader.GetSqlString(dataReader.GetOrdinal("LogisticCompanyName")).Value;
                            obj.LogisticCompany = logisticCompany;
                            obj.PurchaseOrderProduct = purchaseOrderProduct;
                            internalData.Add(obj);
                        }
                    }
                }
            }

            return new GridResult<T>
            {
                Data = internalData,
                Total = count
            };
        }

        public void UpdatePurchaseOrderFromVie(List<XElement> xmlElements, Guid Token)
        {
            int count = 0;

            // As in SendProductsfromSupplier, elements after the first are ignored and an empty
            // list throws NullReferenceException when ToString() is called on null, before any
            // database work.
            SqlParameter[] parameters = { new SqlParameter("@xmlElements", xmlElements.FirstOrDefault().ToString()), new SqlParameter("@TokenID", Token) };

            string cmd = "PurchaseOrder.UpdatePurchaseOrderFromVie";
            // The command is bound to _conn before the using block but only executed after Open()
            // inside it.
            SqlCommand command = new SqlCommand(cmd, _conn) { CommandType = CommandType.StoredProcedure };

            using (_conn)
            {
                Open();
                command.Parameters.AddRange(parameters);
                int rows = command.ExecuteNonQuery();

                // Fewer than one affected row raises ApplicationException.
                if (rows < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Loads, for a token, one T per returned row, each with its own PurchaseOrder, Supplier,
        /// PurchaseOrderStatus, Product, Category, PurchaseOrderProduct and LogisticCompany
        /// objects.
        /// </summary>
        public List<T> GetPurchaseOrderforVieInterface(Guid Token)
        {
            var parameters = new[]
                   {
                     new SqlParameter("@TokenID", Token)
                     };

            var lista = new List<T>();
            var l = new List<PurchaseOrderProductDetail<Guid>>();

            using (_conn)
            {
                Open();
                SqlDataReader dr = null;
                string cmdText = String.Empty;
                cmdText = "PurchaseOrder.prcGetPurchaseOrderforVieInterface";

                var comand = new SqlCommand(cmdText, _conn);
                comand.CommandType = CommandType.StoredProcedure;
                comand.Parameters.AddRange(parameters);

                dr = comand.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        // With no rows the empty list created above is returned, never null.
                        lista = new List<T>();
                        while (dr.Read())
                        {

                            T purchaseOrderProductDetail = new T();
                            PurchaseOrder<Guid> purchaseOrder = new PurchaseOrder<Guid>();
                            Category<Guid> category = new Category<Guid>();
                            Product<Guid> product = new Product<Guid>();
                            Supplier<Guid> supplier = new Supplier<Guid>();
                            PurchaseOrderProduct<Guid> purchOrderProduct = new PurchaseOrderProduct<Guid>();
                            LogisticCompany<Guid> logistic = new LogisticCompany<Guid>();
                            PurchaseOrderStatus<Guid> status = new PurchaseOrderStatus<Guid>();

                            //Orden de Compra,
                            purchaseOrder.PurchaseOrderID = dr.GetSqlGuid(dr.GetOrdinal("PurchaseOrderID")).Value;
                            // Every column here is unwrapped with .Value without a DBNull check,
                            // so a NULL in any of them throws SqlNullValueException and no list is
                            // returned.
                            product.ProductSKU = dr.GetSqlString(dr.GetOrdinal("ProductSKU")).Value;
                            product.ProductName = dr.GetSqlString(dr.GetOrdinal("ProductName")).Value;
                            // Category hangs off the Product, and Supplier and PurchaseOrderStatus
                            // off the PurchaseOrder, so callers reach them from the detail via
                            // PurchaseOrderProduct.
                            category.CategoryName = dr.GetSqlString(dr.GetOrdinal("CategoryName")).Value;
                            product.Category = category;
                            supplier.SupplierName = dr.GetSqlString(dr.GetOrdinal("SupplierName")).Value;
                            supplier.SupplierTIN = dr.GetSqlString(dr.GetOrdinal("SupplierTIN")).Value;
                            purchaseOrder.PurchaseOrderCode = dr.GetSqlString(dr.GetOrdinal("PurchaseOrderCode")).Value;
                            purchaseOrder.PurchaseOrderName = dr.GetSqlString(dr.GetOrdinal("PurchaseOrderName")).Value;
                            purchaseOrder.PurchaseOrderDate = dr.GetSqlDateTime(dr.GetOrdinal("PurchaseOrderDate")).Value;
                            status.PurchaseOrderStatusName = dr.GetSqlString(dr.GetOrdinal("PurchaseOrderStatusName")).Value;
                            purchaseOrder.Supplier = supplier;
                            purchaseOrder.PurchaseOrderStatus = status;
                            // The order's Identifier is not read from the reader; it is set to the
                            // Token that was queried, so every returned order carries the caller's
                            // token.
                            purchaseOrder.Identifier = Token;

                            //PurchaseOrderProductDetail,                            
                            purchOrderProduct.PurchaseOrderProductID = dr.GetSqlGuid(dr.GetOrdinal("PurchaseOrderProductID")).Value;
                            purchOrderProduct.PurchaseOrderProductComment = dr.GetSqlString(dr.GetOrdinal("PurchaseOrderProductComment")).Value;
                            purchOrderProduct.PurchaseOrderProductQuantity = dr.GetSqlInt32(dr.GetOrdinal("PurchaseOrderProductQuantity")).Value;
                            purchOrderProduct.PurchaseOrderProductQuantityPurpose = dr.GetSqlInt32(dr.GetOrdinal("PurchaseOrderProductQuantityPurpose")).Value;
                            purchOrderProduct.PurchaseOrder = purchaseOrder;
                            purchOrderProduct.Product = product;
                            // Separate PurchaseOrder and Product objects are built for each row,
                            // so rows of the same order yield distinct instances with equal values
                            // rather than one shared object.
                            purchaseOrderProductDetail.PurchaseOrderProductDetailID = dr.GetSqlGuid(dr.GetOrdinal("PurchaseOrderProductDetailID")).Value;
                            purchaseOrderProductDetail.PurchaseOrderProductDeliveryDate = dr.GetSqlDateTime(dr.GetOrdinal("PurchaseOrderProductDeliveryDate")).Value;
                            purchaseOrderProductDetail.PurchaseOrderProductDeliveryQuantity = dr.GetSqlInt32(dr.GetOrdinal("PurchaseOrderProductDeliveryQuantity")).Value;
                            purchaseOrderProductDetail.PurchaseOrderProductDeliveryComment = dr.GetSqlString(dr.GetOrdinal("PurchaseOrderProductDeliveryComment")).Value;
                            purchaseOrderProductDetail.PurchaseOrderProductDeliveryGuide = dr.GetSqlString(dr.GetOrdinal("PurchaseOrderProductDeliveryGuide")).Value;
                            logistic.LogisticCompanyName = dr.GetSqlString(dr.GetOrdinal("LogisticCompanyName")).Value;
                            purchaseOrderProductDetail.LogisticCompany = logistic;
                            purchaseOrderProductDetail.PurchaseOrderProduct = purchOrderProduct;
                            lista.Add(purchaseOrderProductDetail);
                        }
                    }
                }
            }

            // Items keep the order the procedure returns them in; no deduplication by
            // PurchaseOrderProductID is applied here, unlike GetListByIdOptionTwo and
            // GetListPaginadoById.
            return lista;
        }


    }
}
