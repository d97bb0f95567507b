/*
 * Maps contract-product rows between domain objects and SQL Server stored procedures in the
 * Contract and PurchaseOrder schemas. Each method opens the shared connection inside a using
 * block, builds a stored-procedure command with SqlParameter values taken from the entity or from
 * identifiers, and runs it. Write methods check the affected-row count, and read methods turn each
 * result row into a new T built with Activator.CreateInstance. The list methods pick a paged or
 * unpaged procedure depending on whether GridOptions is supplied, and return the rows with a total
 * in a GridResult.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Standard.Data;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public partial class ContractProductData<T, C, Cu, PM, P, PT, PU, TST, M, Cat, B, BS, PuM> : BaseData<T, Guid>, ISpecializedData<T, Guid, Guid> where T : Core.Domain.Contract.ContractProduct<Guid>
                                                                                   where C : Core.Domain.Contract.Contract<Guid>
                                                                                   where Cu : Core.Domain.IFF.Currency<Guid>
                                                                                   where PM : Core.Domain.IFF.PaymentMethod<Guid>
                                                                                   where P : Core.Domain.Product.Product<Guid>
                                                                                   where PT : Core.Domain.IFF.ProductType<Guid>
                                                                                   where PU : Core.Domain.IFF.PackageUnit<Guid>
                                                                                   where TST : Core.Domain.IFF.TypeSaleTax<Guid>
                                                                                   where M : Core.Domain.IFF.Manufacturer<Guid>
                                                                                   where Cat : Core.Domain.IFF.Category<Guid>
                                                                                   where B : Core.Domain.Bidding.Bidding<Guid>
                                                                                   where BS : Core.Domain.IFF.BiddingStatus<Guid>
                                                                                   where PuM : Core.Domain.IFF.PurchaseMethod<Guid>
    {
        // Passes the company identifier straight to BaseData; no other state is set here.
        public ContractProductData(Guid CompanyID) : base(CompanyID) { }



        #region IData's methods
        // Inserts a contract product through Contract.prcContractProduct_ADD and returns a new T
        // that carries only the ContractProductID reported back by the procedure. The other fields
        // of the argument are not copied into the result.
        public override T Add(T data)
        {
            // The using block disposes the shared connection field when the method leaves, so
            // every call depends on Open to make it usable again.
            using (_conn)
            {
                Open();

                // data.Contract and data.Product must be non-null, because their IDs are
                // dereferenced here. A null comment or delivery date is passed as the SqlParameter
                // value as it stands.
                var parameters = new SqlParameter[] {
                    new SqlParameter("@ContractProductID",        data.ContractProductID),
                    new SqlParameter("@ContractID",               data.Contract.ContractID),
                    new SqlParameter("@ProductID",                data.Product.ProductID),
                    new SqlParameter("@ContractProductQuantity",  data.ContractProductQuantity),
                    new SqlParameter("@ContractProductComment",   data.ContractProductComment),
                    new SqlParameter("@ContractProductDeliveryDate",   data.ContractProductDeliveryDate)
                };
                // The ID parameter is InputOutput so the procedure can write the stored key back
                // into it. The read after execution uses index 0, so this parameter must stay
                // first in the array.
                parameters[0].Direction = ParameterDirection.InputOutput;

                var command = new SqlCommand("Contract.prcContractProduct_ADD", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);

                // The returned instance is created before execution, so it starts with default
                // values until the output ID is copied in.
                T contractProduct = Activator.CreateInstance<T>();

                // An affected-row count of 1 or more counts as success. Any smaller count,
                // including the -1 that ExecuteNonQuery returns when no rows are counted, throws
                // an ApplicationException.
                if (command.ExecuteNonQuery() >= 1)
                {
                    // The output value is turned into text and parsed back into a Guid. A DBNull
                    // output gives an empty string here, and Guid.Parse then throws a
                    // FormatException.
                    contractProduct.ContractProductID = Guid.Parse(command.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return contractProduct;
            }
        }

        // Removes a contract product by ContractProductID alone, through
        // Contract.prcContractProduct_DEL. No other field of the argument is read.
        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();

                var parameters = new SqlParameter[] {
                    new SqlParameter("@ContractProductID", data.ContractProductID)
                };

                var command = new SqlCommand("Contract.prcContractProduct_DEL", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);

                // The procedure reports how many rows it affected. A count below 1, such as an
                // unknown ID, raises an ApplicationException instead of returning quietly.
                int result = command.ExecuteNonQuery();

                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");


            }
        }

        // Rewrites a contract product through Contract.prcContractProduct_UPD, including its lock
        // state, lock reason and lock comment.
        public override void Update(T data)
        {
            using (_conn)
            {
                Open();

                // Contract, Product and ContractProductLockReason must all be non-null on the
                // argument, because their IDs are read while this array is built.
                var parameters = new SqlParameter[] {
                    new SqlParameter("@ContractProductID",              data.ContractProductID),
                    new SqlParameter("@ContractID",                     data.Contract.ContractID),
                    new SqlParameter("@ProductID",                      data.Product.ProductID),
                    new SqlParameter("@ContractProductQuantity",        data.ContractProductQuantity),
                    new SqlParameter("@ContractProductComment",         data.ContractProductComment),
                    new SqlParameter("@ContractProductDeliveryDate",    data.ContractProductDeliveryDate),
                    new SqlParameter("@ContractProductLockReasonID",    data.ContractProductLockReason.ContractProductLockReasonID),
                    new SqlParameter("@ContractProductLock",            data.ContractProductLock),
                    new SqlParameter("@ContractProductLockComment",     data.ContractProductLockComment)
                };

                var command = new SqlCommand("Contract.prcContractProduct_UPD", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);

                // As in Delete, an affected-row count below 1 throws, so an update that matches no
                // row is reported as an error.
                int result = command.ExecuteNonQuery();

                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");


            }
        }

        // Loads one contract product by ID through Contract.prcGetcontractproduct, reading columns
        // by position rather than by name. It returns as soon as the first row is mapped. When
        // there are no rows, it returns a freshly created T that holds only default values, not
        // null.
        public override T Get(Guid identifer)
        {
            // The identifier travels as @ContractProductID. The reader variable is declared
            // outside so the using statement below can assign it.
            SqlParameter[] parameters = { new SqlParameter("@ContractProductID", identifer) };
            SqlDataReader reader = null;
            T contractProduct = Activator.CreateInstance<T>();

            using (_conn)
            {
                Open();
                SqlCommand command = new SqlCommand("Contract.prcGetcontractproduct", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(parameters[0]);



                // Disposing the reader ends the result stream before the connection's own using
                // block closes.
                using (reader = command.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // New Contract, Product and lock-reason objects are made for each row
                            // and then attached to the result, so any nested objects that T
                            // created are replaced.
                            Core.Domain.Contract.Contract<Guid> itemContract = new Core.Domain.Contract.Contract<Guid>();
                            Core.Domain.Product.Product<Guid> itemProduct = new Core.Domain.Product.Product<Guid>();
                            Core.Domain.IFF.ContractProductLockReason<Guid> itemContractProductLock = new Core.Domain.IFF.ContractProductLockReason<Guid>();
                            // The ordinals assume a fixed column order: 0 ID, 1 contract, 2
                            // product, 3 quantity, 4 comment, 5 lock flag, 6 lock reason, 7 lock
                            // comment, 8 delivery date, 9 product name. Changing the procedure's
                            // SELECT order breaks this mapping.
                            contractProduct.ContractProductID = reader.GetSqlGuid(0).Value;
                            itemContract.ContractID = reader.GetSqlGuid(1).Value;
                            itemProduct.ProductID = reader.GetSqlGuid(2).Value;
                            itemProduct.ProductName = reader.GetSqlString(9).Value;
                            contractProduct.ContractProductQuantity = reader.GetSqlInt32(3).Value;
                            // Columns 4, 6 and 7 may be NULL and fall back to string.Empty or
                            // Guid.Empty. The other columns are read without a null check, so a
                            // NULL there throws a SqlNullValueException from .Value.
                            contractProduct.ContractProductComment = !reader.IsDBNull(4) ? reader.GetSqlString(4).Value : string.Empty;
                            contractProduct.ContractProductLock = reader.GetSqlBoolean(5).Value;
                            itemContractProductLock.ContractProductLockReasonID = !reader.IsDBNull(6) ? reader.GetSqlGuid(6).Value : Guid.Empty;
                            contractProduct.ContractProductLockComment = !reader.IsDBNull(7) ? reader.GetSqlString(7).Value : string.Empty;
                            contractProduct.ContractProductDeliveryDate = reader.GetSqlDateTime(8).Value;

                            contractProduct.Contract = itemContract;
                            contractProduct.Product = itemProduct;
                            contractProduct.ContractProductLockReason = itemContractProductLock;

                            // Only the first row is used. Any further rows the procedure returns
                            // are ignored.
                            return contractProduct;
                        }
                    }
                }
            }

            // Reached only when the reader has no rows, and returns the default-valued instance
            // created above.
            return contractProduct;
        }

        // Lists contract products. With gridOptions it calls the paged procedure and adds filter
        // parameters through AddFilter; without it, it calls the plain list procedure and Total
        // stays 0.
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            int total = 0;
            List<T> list = new List<T>();
            string spName = gridOptions != null ? "Contract.prcGetContractProductPaginado" : "Contract.prcGetContractProductList";

            using (_conn)
            {
                Open();
                SqlCommand command = new SqlCommand(spName, _conn);
                command.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    // The return value of AddFilter is ignored here, so this call relies on
                    // AddFilter changing the command it is given.
                    AddFilter(gridOptions, command);
                }

                SqlDataReader reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            T contractProduct = Activator.CreateInstance<T>();
                            // Writes ContractID into the Contract that the newly created T already
                            // holds, rather than assigning a new Contract object.
                            contractProduct.Contract.ContractID = reader.GetSqlGuid(reader.GetOrdinal("ContractID")).Value;
                            contractProduct.ContractProductID = reader.GetSqlGuid(reader.GetOrdinal("ContractProductID")).Value;
                            contractProduct.ContractProductQuantity = reader.GetSqlInt32(reader.GetOrdinal("ContractProductQuantity")).Value;
                            // Indexing the reader yields DBNull for a NULL column, and
                            // DBNull.ToString() is an empty string. That is how a NULL comment
                            // becomes string.Empty and a NULL delivery date becomes null without
                            // calling IsDBNull.
                            contractProduct.ContractProductComment = !string.IsNullOrEmpty(reader["ContractProductComment"].ToString())
                                                                      ? reader.GetSqlString(reader.GetOrdinal("ContractProductComment")).Value : string.Empty;
                            contractProduct.ContractProductDeliveryDate = string.IsNullOrEmpty(reader["ContractProductDeliveryDate"].ToString())
                                                                          ? null : (DateTime?)reader.GetSqlDateTime(reader.GetOrdinal("ContractProductDeliveryDate")).Value;

                            // In paged mode every row carries the "Rows" column. It is read on
                            // each row and the last value read becomes Total. For example, a page
                            // of 10 rows out of 57 matches gives Total 57.
                            if (gridOptions != null)
                            {
                                total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }

                            list.Add(contractProduct);
                        }
                    }
                }
            }

            return new GridResult<T>
            {
                Data = list,
                Total = total
            };
        }

        // Lists the products of one contract, passing the id as @ContractID to the by-contract
        // procedure, which is paged when gridOptions is given. Each row is built with fresh
        // Contract and Product objects, including the supplier ID and the category, type and
        // manufacturer names.
        public GridResult<T> GetListByIdOptionTwo(Guid id, GridOptions gridOptions = null)
        {
            int total = 0;
            List<T> list = new List<T>();

            SqlParameter[] parameters = {
                new SqlParameter("@ContractID", id)
            };

            string spName = gridOptions != null ? "Contract.prcGetContractProductByContractPaginado" : "Contract.prcGetContractProductByContract";

            using (_conn)
            {
                Open();



                SqlCommand command = new SqlCommand(spName, _conn);
                command.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    // Here the command returned by AddFilter replaces the local command, and the
                    // @ContractID parameter is added after the filter parameters.
                    command = AddFilter(gridOptions, command);
                }

                command.Parameters.AddRange(parameters);
                SqlDataReader reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        // The list is recreated only when rows exist. An empty result keeps the
                        // list created above, so Data is never null.
                        list = new List<T>();
                        while (reader.Read())
                        {
                            T contractProduct = Activator.CreateInstance<T>();
                            contractProduct.ContractProductID = reader.GetSqlGuid(reader.GetOrdinal("ContractProductID")).Value;
                            // ContractName, the supplier ID and the product text columns are read
                            // without null checks, so the procedure must return non-NULL values
                            // for them.
                            contractProduct.Contract = new Core.Domain.Contract.Contract<Guid>
                            {
                                ContractID = reader.GetSqlGuid(reader.GetOrdinal("ContractID")).Value,
                                ContractName = reader.GetSqlString(reader.GetOrdinal("ContractName")).Value,
                                Supplier = new Core.Domain.Supplier.Supplier<Guid> { SupplierID = reader.GetSqlGuid(reader.GetOrdinal("SupplierID")).Value }
                            };

                            contractProduct.Product = new Core.Domain.Product.Product<Guid>
                            {
                                ProductID = reader.GetSqlGuid(reader.GetOrdinal("ProductID")).Value,
                                ProductName = reader.GetSqlString(reader.GetOrdinal("ProductName")).Value,
                                ProductSKU = reader.GetSqlString(reader.GetOrdinal("ProductSKU")).Value,
                                ProductLookUp = reader.GetSqlString(reader.GetOrdinal("ProductLookUp")).Value,
                                Category = new Core.Domain.IFF.Category<Guid> { CategoryName = reader.GetSqlString(reader.GetOrdinal("CategoryName")).Value },
                                ProductType = new Core.Domain.IFF.ProductType<Guid> { ProductTypeName = reader.GetSqlString(reader.GetOrdinal("ProductTypeName")).Value },
                                Manufacturer = new Core.Domain.IFF.Manufacturer<Guid> { ManufacturerName = reader.GetSqlString(reader.GetOrdinal("ManufacturerName")).Value }
                            };
                            contractProduct.ContractProductQuantity = reader.GetSqlInt32(reader.GetOrdinal("ContractProductQuantity")).Value;
                            // This comment column is null-checked with IsDBNull, while the
                            // delivery date uses the empty-string test on the indexer. Both end up
                            // as string.Empty or null when the column is NULL.
                            contractProduct.ContractProductComment = !reader.IsDBNull(reader.GetOrdinal("ContractProductComment")) ? reader.GetSqlString(reader.GetOrdinal("ContractProductComment")).Value : string.Empty;
                            contractProduct.ContractProductDeliveryDate = string.IsNullOrEmpty(reader["ContractProductDeliveryDate"].ToString()) ?
                                                                            null : (DateTime?)reader.GetSqlDateTime(reader.GetOrdinal("ContractProductDeliveryDate")).Value;
                            // ContractProductLock is read directly, so a NULL value here throws.
                            contractProduct.ContractProductLock = reader.GetSqlBoolean(reader.GetOrdinal("ContractProductLock")).Value;
                            // As in GetList, Total takes the "Rows" value of the last row read and
                            // stays 0 in unpaged mode.
                            if (gridOptions != null)
                            {
                                total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }

                            list.Add(contractProduct);
                        }
                    }
                }
            }

            return new GridResult<T>
            {
                Data = list,
                Total = total
            };
        }

        // Lists contract products by supplier (identifer, sent as @SupplierID) and contract
        // (identifer3, sent as @ContractID, Guid.Empty when omitted). identifer2 selects the
        // query. Null or empty uses the Contract supplier procedures, the exact text
        // "PurchaseOrder" uses the PurchaseOrder-schema procedures, and any other value is parsed
        // as a product Guid for the by-product procedures. Each choice has a paged variant used
        // when gridOptions is supplied.
        public GridResult<T> GetListByOtherValues(Guid identifer, Guid identifer3 = default(Guid), string identifer2 = null, GridOptions gridOptions = null)
        {
            int total = 0;
            List<T> list = new List<T>();

            SqlParameter[] parameters = {
                new SqlParameter("@SupplierID", identifer),
                new SqlParameter("@ContractID", identifer3)
            };

            using (_conn)
            {
                Open();

                var spName = string.Empty;

                // The comparison with "PurchaseOrder" is an ordinal, case-sensitive Equals, so
                // "purchaseorder" falls through to the product branch and fails Guid.Parse.
                if (string.IsNullOrEmpty(identifer2))
                {
                    spName = gridOptions != null ? "Contract.prcGetProductsContractsBySupplierPaginado" : "Contract.prcGetProductsContractsBySupplier";
                }
                else if (identifer2.Equals("PurchaseOrder"))
                {
                    spName = gridOptions != null ? "PurchaseOrder.prcGetProductsContractsBySupplierPaginado" : "PurchaseOrder.prcGetProductsContractsBySupplier";
                }
                else
                {
                    spName = gridOptions != null ? "Contract.prcGetProductsContractsByProductPaginado" : "Contract.prcGetProductsContractsByProduct";
                }

                // The third argument is a null transaction, so the command runs outside any
                // explicit transaction.
                SqlCommand command = new SqlCommand(spName, _conn, null);
                command.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    // As in GetList, only changes that AddFilter makes to this command object take
                    // effect, because its return value is discarded.
                    AddFilter(gridOptions, command);
                }

                // The first two branches send the same @SupplierID and @ContractID pair. The
                // product branch adds @ProductID to that pair.
                if (string.IsNullOrEmpty(identifer2))
                {
                    command.Parameters.AddRange(parameters);
                }
                else if (identifer2.Equals("PurchaseOrder"))
                {
                    command.Parameters.AddRange(parameters);
                }
                else
                {
                    // Guid.Parse throws a FormatException when identifer2 is neither empty,
                    // "PurchaseOrder" nor a Guid string, and this happens before the reader is
                    // opened.
                    var ProductID = Guid.Parse(identifer2);

                    var parameters2 = new SqlParameter[]
                    {
                        new SqlParameter("@SupplierID", identifer),
                        new SqlParameter("@ContractID", identifer3),
                        new SqlParameter("@ProductID", ProductID)
                    };

                    command.Parameters.AddRange(parameters2);

                }



                SqlDataReader reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        list = new List<T>();
                        while (reader.Read())
                        {
                            // Every row gets its own set of nested objects and local defaults, so
                            // values from one row never carry over into the next.
                            T contractProduct = Activator.CreateInstance<T>();
                            Core.Domain.Contract.Contract<Guid> itemContract = new Core.Domain.Contract.Contract<Guid>();
                            Core.Domain.Product.Product<Guid> itemProduct = new Core.Domain.Product.Product<Guid>();
                            Core.Domain.Bidding.BiddinOfferSupplier<Guid> itemBiddinOfferSupplier = new Core.Domain.Bidding.BiddinOfferSupplier<Guid>();
                            Core.Domain.IFF.TypeSaleTax<Guid> itemTypeSaleTax = new Core.Domain.IFF.TypeSaleTax<Guid>();
                            Core.Domain.IFF.Category<Guid> itemCategory = new Core.Domain.IFF.Category<Guid>();
                            Core.Domain.Bidding.Bidding<Guid> itemBidding = new Core.Domain.Bidding.Bidding<Guid>();
                            // These locals hold the defaults used when the nullable columns are
                            // NULL: empty strings, zero quantities, false for the lock flag,
                            // Guid.Empty for the lock reason, and the default DateTime value.
                            string itemContractProductComment = string.Empty;
                            string itemAdjudicado = string.Empty;
                            string comment = string.Empty;
                            int itemBiddinOfferSupplierQuantity = 0;
                            int itemBiddinOfferSupplierMinimumQuantity = 0;
                            bool itemContractProductLock = false;
                            Core.Domain.IFF.ContractProductLockReason<Guid> itemContractProductLockReason = new Core.Domain.IFF.ContractProductLockReason<Guid>();
                            Guid itemContractProductLockReasonID = Guid.Empty;
                            string itemContractProductLockReasonName = string.Empty;
                            DateTime itemContractProductDeliveryDate = new DateTime();

                            // The six columns checked here are shared by both branches and are
                            // read only when not NULL, so a NULL delivery date becomes the default
                            // DateTime instead of null.
                            if (!reader.IsDBNull(reader.GetOrdinal("ContractProductComment"))) itemContractProductComment = reader.GetSqlString(reader.GetOrdinal("ContractProductComment")).Value;
                            if (!reader.IsDBNull(reader.GetOrdinal("ContractProductDeliveryDate"))) itemContractProductDeliveryDate = reader.GetSqlDateTime(reader.GetOrdinal("ContractProductDeliveryDate")).Value;
                            if (!reader.IsDBNull(reader.GetOrdinal("AwardedOptionName"))) itemAdjudicado = reader.GetSqlString(reader.GetOrdinal("AwardedOptionName")).Value;
                            if (!reader.IsDBNull(reader.GetOrdinal("Comment"))) comment = reader.GetSqlString(reader.GetOrdinal("Comment")).Value;
                            if (!reader.IsDBNull(reader.GetOrdinal("Quantity"))) itemBiddinOfferSupplierQuantity = reader.GetSqlInt32(reader.GetOrdinal("Quantity")).Value;
                            if (!reader.IsDBNull(reader.GetOrdinal("MinimumQuantity"))) itemBiddinOfferSupplierMinimumQuantity = reader.GetSqlInt32(reader.GetOrdinal("MinimumQuantity")).Value;

                            // The supplier and purchase-order queries share one mapping. The
                            // by-product query uses the else branch, which reads the same core
                            // columns but handles the lock columns differently.
                            if ((string.IsNullOrEmpty(identifer2)) || (identifer2.Equals("PurchaseOrder")))
                            {
                                contractProduct.ContractProductID = reader.GetSqlGuid(reader.GetOrdinal("ContractProductID")).Value;
                                itemContract.ContractID = reader.GetSqlGuid(reader.GetOrdinal("ContractID")).Value;
                                itemContract.ContractName = reader.GetSqlString(reader.GetOrdinal("ContractName")).Value;
                                // QuantityPOP, Discount, ProductSKU, CategoryName and
                                // TypeSaleTaxName are read with no null check in either branch, so
                                // each procedure must return non-NULL values for them.
                                contractProduct.PurchaseOrderProductQuantity = reader.GetSqlInt32(reader.GetOrdinal("QuantityPOP")).Value;
                                itemBidding.BiddingID = reader.GetSqlGuid(reader.GetOrdinal("BiddingID")).Value;
                                itemContract.Bidding = itemBidding;
                                contractProduct.ContractProductQuantity = reader.GetSqlInt32(reader.GetOrdinal("ContractProductQuantity")).Value;
                                contractProduct.ContractProductComment = itemContractProductComment;
                                contractProduct.ContractProductDeliveryDate = itemContractProductDeliveryDate;
                                contractProduct.Adjudicado = itemAdjudicado;


                                itemBiddinOfferSupplier.Quantity = itemBiddinOfferSupplierQuantity;
                                itemBiddinOfferSupplier.Discount = reader.GetSqlDecimal(reader.GetOrdinal("Discount")).Value;
                                itemBiddinOfferSupplier.Comment = comment;
                                itemBiddinOfferSupplier.MinimumQuantity = itemBiddinOfferSupplierMinimumQuantity;


                                itemProduct.ProductID = reader.GetSqlGuid(reader.GetOrdinal("ProductID")).Value;
                                itemProduct.ProductSKU = reader.GetSqlString(reader.GetOrdinal("ProductSKU")).Value;
                                itemProduct.ProductName = reader.GetSqlString(reader.GetOrdinal("ProductName")).Value;

                                itemCategory.CategoryName = reader.GetSqlString(reader.GetOrdinal("CategoryName")).Value;
                                itemProduct.Category = itemCategory;

                                itemTypeSaleTax.TypeSaleTaxName = reader.GetSqlString(reader.GetOrdinal("TypeSaleTaxName")).Value;

                                // The product object is shared: it is attached to the bidding
                                // offer here and also set as contractProduct.Product below, so
                                // both paths refer to the same instance.
                                itemBiddinOfferSupplier.BiddingProduct = new Core.Domain.Bidding.BiddingProduct<Guid>
                                {
                                    Product = itemProduct
                                };
                                // Price is looked up by column name through a string-argument
                                // GetSqlMoney call on the reader, unlike the ordinal lookups
                                // elsewhere.
                                itemBiddinOfferSupplier.ProductSupplierProduct = new Core.Domain.Product.ProductSupplierProduct<Guid>
                                {
                                    Price = reader.GetSqlMoney("Price")
                                };

                                contractProduct.Product = itemProduct;
                                contractProduct.Contract = itemContract;
                                // The tax type is attached after construction here, while the else
                                // branch sets it inside the object initializer. The resulting
                                // object graph is the same.
                                itemBiddinOfferSupplier.ProductSupplierProduct.TypeSaleTax = itemTypeSaleTax;

                                // In this branch the lock flag, lock reason ID and lock reason
                                // name are nullable and fall back to false, Guid.Empty and
                                // string.Empty.
                                if (!reader.IsDBNull(reader.GetOrdinal("ContractProductLock"))) itemContractProductLock = reader.GetSqlBoolean(reader.GetOrdinal("ContractProductLock")).Value;
                                if (!reader.IsDBNull(reader.GetOrdinal("ContractProductLockReasonID"))) itemContractProductLockReasonID = reader.GetSqlGuid(reader.GetOrdinal("ContractProductLockReasonID")).Value;
                                if (!reader.IsDBNull(reader.GetOrdinal("ContractProductLockReasonName"))) itemContractProductLockReasonName = reader.GetSqlString(reader.GetOrdinal("ContractProductLockReasonName")).Value;

                                itemContractProductLockReason.ContractProductLockReasonID = itemContractProductLockReasonID;
                                itemContractProductLockReason.ContractProductLockReasonName = itemContractProductLockReasonName;

                                contractProduct.ContractProductLock = itemContractProductLock;
                                contractProduct.ContractProductLockReason = itemContractProductLockReason;
                                contractProduct.BiddingOfferSupplier = itemBiddinOfferSupplier;

                                // The line total is the offer price times the contract quantity.
                                // For example, a price of 12.50 and a quantity of 4 gives 50.00.
                                // The product branch does not set TotalPrice, so there it keeps
                                // whatever value T starts with.
                                contractProduct.TotalPrice = itemBiddinOfferSupplier.ProductSupplierProduct.Price * contractProduct.ContractProductQuantity;
                            }
                            else
                            {
                                // The product branch builds no lock reason object and reads
                                // ContractProductLock without a null check, so a NULL lock flag
                                // throws here.
                                itemBidding.BiddingID = reader.GetSqlGuid(reader.GetOrdinal("BiddingID")).Value;
                                contractProduct.ContractProductID = reader.GetSqlGuid(reader.GetOrdinal("ContractProductID")).Value;

                                itemContract.Bidding = itemBidding;
                                itemContract.ContractID = reader.GetSqlGuid(reader.GetOrdinal("ContractID")).Value;
                                contractProduct.ContractProductQuantity = reader.GetSqlInt32(reader.GetOrdinal("ContractProductQuantity")).Value;
                                contractProduct.ContractProductComment = itemContractProductComment;
                                contractProduct.ContractProductDeliveryDate = itemContractProductDeliveryDate;
                                contractProduct.Adjudicado = itemAdjudicado;

                                itemBiddinOfferSupplier.Quantity = itemBiddinOfferSupplierQuantity;
                                itemBiddinOfferSupplier.Discount = reader.GetSqlDecimal(reader.GetOrdinal("Discount")).Value;
                                itemBiddinOfferSupplier.Comment = comment;
                                itemBiddinOfferSupplier.MinimumQuantity = itemBiddinOfferSupplierMinimumQuantity;

                                itemProduct.ProductID = reader.GetSqlGuid(reader.GetOrdinal("ProductID")).Value;
                                itemProduct.ProductSKU = reader.GetSqlString(reader.GetOrdinal("ProductSKU")).Value;
                                itemProduct.ProductName = reader.GetSqlString(reader.GetOrdinal("ProductName")).Value;

                                itemCategory.CategoryName = reader.GetSqlString(reader.GetOrdinal("CategoryName")).Value;
                                itemProduct.Category = itemCategory;

                                itemTypeSaleTax.TypeSaleTaxName = reader.GetSqlString(reader.GetOrdinal("TypeSaleTaxName")).Value;

                                itemBiddinOfferSupplier.BiddingProduct = new Core.Domain.Bidding.BiddingProduct<Guid>
                                {
                                    Product = itemProduct
                                };

                                itemBiddinOfferSupplier.ProductSupplierProduct = new Core.Domain.Product.ProductSupplierProduct<Guid>
                                {
                                    Price = reader.GetSqlMoney("Price"),
                                    TypeSaleTax = itemTypeSaleTax
                                };
                                itemContract.ContractName = reader.GetSqlString(reader.GetOrdinal("ContractName")).Value;
                                contractProduct.Product = itemProduct;
                                contractProduct.Contract = itemContract;
                                contractProduct.BiddingOfferSupplier = itemBiddinOfferSupplier;

                                // This branch also reads QuantityPOP, so all three procedure
                                // families must return that column.
                                contractProduct.PurchaseOrderProductQuantity = reader.GetSqlInt32(reader.GetOrdinal("QuantityPOP")).Value;

                                contractProduct.ContractProductLock = reader.GetSqlBoolean(reader.GetOrdinal("ContractProductLock")).Value;

                            }

                            // Total keeps the "Rows" value of the last row in paged mode and stays
                            // 0 otherwise. An empty result returns the list created before the
                            // query, so Data is never null.
                            if (gridOptions != null)
                            {
                                total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }

                            list.Add(contractProduct);
                        }
                    }
                }
            }

            return new GridResult<T>
            {
                Data = list,
                Total = total
            };
        }
        #endregion


    }
}
