/*
 * Gives a read-only view of purchase order products for the VIEERP integration. Every standard
 * data operation throws NotSupportedException, so GetProductListByPurchaseOrderCode is the one
 * working entry point. That method runs a single stored procedure for a purchase order code and
 * builds, for each row, a detached graph of order, status, contract, supplier, tax type, offer and
 * product objects that hold only the columns the procedure returns. It also grosses up the stored
 * price by the offer's discount, computes the line total from it, and picks which column supplies
 * the product SKU based on the row's category.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.Contract;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Domain.PurchaseOrder;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class VIEERPIntegrationData<T> :
        BaseData<T, Guid> where T : PurchaseOrderProduct<Guid>
    {
        /// <summary>
        /// The company key goes to the base constructor, which supplies _conn. The tax data objects
        /// instead build their own connection.
        /// </summary>
        public VIEERPIntegrationData(Guid CompanyID) : base(CompanyID)
        {
        }

        /// <summary>
        /// Add, Delete, Get, GetList and Update all throw NotSupportedException.
        /// </summary>
        public override T Add(T data)
        {
            throw new NotSupportedException();
        }
        public override void Delete(T data)
        {
            throw new NotSupportedException();
        }
        public override T Get(Guid identifer)
        {
            throw new NotSupportedException();
        }
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            throw new NotSupportedException();
        }
        public override void Update(T data)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Returns one entry per row the procedure yields for the code, in the order the rows are
        /// returned. A code with no rows gives an empty list, not null.
        /// </summary>
        public List<T> GetProductListByPurchaseOrderCode(string purchaseordercode)
        {
            // Serves as the percentage base of the discount gross-up below.
            int tax_rate = 100;
            var _dataRows = new List<T>();

            SqlParameter[] sqlParameter = {
                                          new SqlParameter("@PurchaseOrderCode", purchaseordercode)
                                          };
            using (_conn)
            {
                Open();

                const string StoreProcedure = "PurchaseOrder.prcprcGetPurchaseOrderProductforVIEERP";
                // The third argument is a null transaction, so the command runs outside any
                // explicit transaction.
                var myCommand = new SqlCommand(StoreProcedure, _conn, null)
                {
                    CommandType = CommandType.StoredProcedure
                };

                myCommand.Parameters.AddRange(sqlParameter);

                SqlDataReader myReader = myCommand.ExecuteReader();
                using (myReader)
                {
                    if (myReader.HasRows)
                    {
                        while (myReader.Read())
                        {
                            // New objects are created for every row, so no two rows share nested
                            // instances.
                            var _dataRow = Activator.CreateInstance<T>();
                            var _purchaseorder = new PurchaseOrder<Guid>();
                            var _purchaseordersaid = new PurchaseOrderStatus<Guid>();
                            var _Supplier = new Supplier<Guid>();
                            var _ProductSupplierProduct = new ProductSupplierProduct<Guid>();
                            var _SupplierProduct = new SupplierProduct<Guid>();

                            var _Contract = new Contract<Guid>();
                            var _PaymentMethod = new PaymentMethod<Guid>();
                            var _Currency = new Currency<Guid>();

                            var _BidddingOfferSupplier = new BiddinOfferSupplier<Guid>();
                            var _ContracProduct = new ContractProduct<Guid>();
                            var _product = new Product<Guid>();

                            var _TypeSaleTax = new TypeSaleTax<Guid>();

                            // Columns are read by name. Each string column goes through Value, so
                            // a NULL in any of them throws.
                            _purchaseorder.PurchaseOrderCode = myReader.GetSqlString(myReader.GetOrdinal("PurchaseOrderCode")).Value;
                            _purchaseorder.PurchaseOrderName = myReader.GetSqlString(myReader.GetOrdinal("PurchaseOrderName")).Value;
                            _PaymentMethod.PaymentMethodName = myReader.GetSqlString(myReader.GetOrdinal("PaymentMethodName")).Value;
                            _Contract.PaymentMethod = _PaymentMethod;
                            _Currency.CurrencyName = myReader.GetSqlString(myReader.GetOrdinal("CurrencyName")).Value;
                            _Contract.Currency = _Currency;
                            _purchaseorder.Contract = _Contract;
                            _Supplier.SupplierName = myReader.GetSqlString(myReader.GetOrdinal("SupplierName")).Value;
                            _Supplier.SupplierTIN = myReader.GetSqlString(myReader.GetOrdinal("SupplierTIN")).Value;
                            _purchaseorder.Supplier = _Supplier;
                            // The order is attached before its status is filled in. Because the
                            // row holds the same reference, the status set just below still shows
                            // through the row.
                            _dataRow.PurchaseOrder = _purchaseorder;
                            _purchaseordersaid.PurchaseOrderStatusName = myReader.GetSqlString(myReader.GetOrdinal("PurchaseOrderStatusName")).Value;
                            _purchaseorder.PurchaseOrderStatus = _purchaseordersaid;
                            _dataRow.PurchaseOrderProductQuantity = myReader.GetSqlInt32(myReader.GetOrdinal("PurchaseOrderProductQuantity")).Value;

                            _TypeSaleTax.TypeSaleTaxName = myReader.GetSqlString(myReader.GetOrdinal("TypeSaleTaxName")).Value;
                            _TypeSaleTax.TypeSaleTaxPercent = myReader.GetSqlDecimal(myReader.GetOrdinal("TypeSaleTaxPercent")).Value;

                            _ProductSupplierProduct.TypeSaleTax = _TypeSaleTax;
                            // Price is kept as SqlMoney straight from the reader, without Value,
                            // and is the price the gross-up below replaces.
                            _ProductSupplierProduct.Price = myReader.GetSqlMoney(myReader.GetOrdinal("Price"));
                            _SupplierProduct.SupplierProductName = myReader.GetSqlString(myReader.GetOrdinal("SupplierProductName")).Value;
                            _SupplierProduct.SupplierProductSKU = myReader.GetSqlString(myReader.GetOrdinal("SupplierProductSKU")).Value;
                            _ProductSupplierProduct.SupplierProduct = _SupplierProduct;
                            _BidddingOfferSupplier.ProductSupplierProduct = _ProductSupplierProduct;
                            _BidddingOfferSupplier.Discount = myReader.GetSqlDecimal(myReader.GetOrdinal("Discount")).Value;
                            _ContracProduct.BiddingOfferSupplier = _BidddingOfferSupplier;

                            // Grosses up the stored price by the discount: price * 100 / (100 -
                            // discount). Example: 90 at a 10 percent discount gives 9000 / 90 =
                            // 100. A discount of 100 leaves the stored price as it is.
                            if (tax_rate - _BidddingOfferSupplier.Discount != 0)
                            {
                                _BidddingOfferSupplier.ProductSupplierProduct.Price = ((_BidddingOfferSupplier.ProductSupplierProduct.Price * 100) / (tax_rate - _BidddingOfferSupplier.Discount)).Value;
                            }

                            _dataRow.ContractProduct = _ContracProduct;
                            // The total uses the grossed-up price, not the stored one. Example:
                            // quantity 3, stored price 90 and discount 10 give price 100 and total
                            // 300.
                            _dataRow.TotalPrice = _dataRow.PurchaseOrderProductQuantity * _dataRow.ContractProduct.BiddingOfferSupplier.ProductSupplierProduct.Price;

                            // GetGuid throws when CategoryID is NULL.
                            Guid categoryId = myReader.GetGuid(myReader.GetOrdinal("CategoryID"));
                            // Guid.ToString yields lowercase hex, so it is upper-cased before the
                            // exact string comparison with the upper-case constant. For that
                            // category the SKU comes from the VariableValue column, and otherwise
                            // from the supplier's SKU.
                            if (categoryId.ToString().ToUpper() == "A9571FBF-23E4-4082-8206-4CEAA4162649")
                            {
                                _product.ProductSKU = myReader.GetSqlString(myReader.GetOrdinal("VariableValue")).Value;
                            }
                            else
                            {
                                _product.ProductSKU = myReader.GetSqlString(myReader.GetOrdinal("SupplierProductSKU")).Value;
                            }
                            _product.ProductName = myReader.GetSqlString(myReader.GetOrdinal("ProductName")).Value;
                            _dataRow.Product = _product;
                            _dataRows.Add(_dataRow);
                        }
                    }
                }
            }
            // The list is complete and detached by the time it is returned, and the connection has
            // already been disposed.
            return _dataRows;
        }

    }
}
