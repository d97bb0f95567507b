/*
 * Reads and maintains supplier offers on biddings through SQL Server stored procedures, using the
 * class's shared connection field, which Open prepares. One method runs the procedure that removes
 * expired simulated offers and reads the BiddinOfferSupplierID of each row it returns. The other
 * loads the products a bidding supplier can offer. It picks a paginated or unpaginated procedure
 * depending on whether grid options are given. It then folds the flat result rows into one offer
 * per bidding product, and each row that carries a supplier product variable adds it to that
 * offer's variable list. The offers come back with a total count taken either from the procedure
 * or from the built list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using Galsavel.Sinapsis.Core.Data;

using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Domain.Supplier;
namespace Galsavel.Sinapsis.Data.SQLServer
{
    public partial class BiddinOfferSupplierData<T,
         B,
         BS,
         C,
         PM,
         P,
         PT,
         PU,
         TST,
         M,
         Cat,
        AO,
        PuM> : BaseData<T, Guid>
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
        /// Runs the expired simulated offer procedure with a long timeout. For each result row it
        /// creates a new offer object holding only its BiddinOfferSupplierID and collects it in a
        /// local list.
        /// </summary>
        public void DeleteSimulatedOffersExpired()
        {
            List<T> _list = new List<T>();

            // The using block disposes the shared connection field when the block ends, so Open
            // inside it prepares that connection for this single call.
            using (_conn)
            {
                Open();

                SqlDataReader _dataReader = null;
                string _query = string.Empty;
               
                _query = "Bidding.prcBiddingOfferSupplier_DeleteSimulatedOffersExpired";

                SqlCommand _command = new SqlCommand(_query, _conn, null);

                _command.CommandType = CommandType.StoredProcedure;
                // CommandTimeout is in seconds, so the procedure may run for up to 1200 seconds
                // (20 minutes) before ADO.NET cancels it with an exception.
                _command.CommandTimeout = 1200;
                
                _dataReader = _command.ExecuteReader();

                using (_dataReader)
                {
                    // When the procedure returns no rows, no offer objects are created and the
                    // method simply returns.
                    if (_dataReader.HasRows)
                    {
                        _list = new List<T>();

                        while (_dataReader.Read())
                        {
                            T _item = Activator.CreateInstance<T>();

                            _item.BiddinOfferSupplierID = _dataReader.GetSqlGuid("BiddinOfferSupplierID");
                            
                            _list.Add(_item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the offers for one bidding supplier as a GridResult of offers plus a total. The
        /// same two parameters go to either procedure. SupplierID is passed to no procedure; it
        /// only fills the Supplier of each returned offer's BiddingSupplier.
        /// </summary>
        public GridResult<T> GetProductsToOffer2(Guid BiddingSupplierID, Guid SupplierID, bool Rehabilitate, GridOptions gridOptions = null)
        {
            List<T> _list = new List<T>();
            int _count = 0;

            var parameters = new[] {
                        new SqlParameter("@BiddingSupplierID",BiddingSupplierID),
                        new SqlParameter("@Rehabilitate", Rehabilitate)
            };

            using (_conn)
            {
                Open();

                // A non-null gridOptions selects the paginated procedure, which also returns a
                // Rows column used for the total. Null selects the plain procedure, which returns
                // every row at once.
                string _query = gridOptions != null ? "Bidding.prc_GetProductsToOfferPaginado" : "[Bidding].[prc_GetProductsToOffer]";

                SqlCommand _command = new SqlCommand(_query, _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    // AddFilter receives the command and returns the one to use, so the
                    // reassignment keeps whatever it adds for paging or filtering. The
                    // BiddingSupplierID and Rehabilitate parameters are added afterwards, onto
                    // that returned command.
                    _command = AddFilter(gridOptions, _command);
                }

                _command.Parameters.AddRange(parameters);
                // 120 seconds, much shorter than the deletion procedure's timeout.
                _command.CommandTimeout = 120;

                SqlDataReader _dataReader = _command.ExecuteReader();

                using (_dataReader)
                {                    
                    if (_dataReader.HasRows)
                    {
                        // Reset on every row. It records whether the current row carries a
                        // supplier product variable belonging to the offer.
                        bool flagCheckSupplierProductVariable;

                        while (_dataReader.Read())
                        {
                            // Rows whose BiddingSupplierID differs from the requested one are
                            // skipped entirely. That includes their Rows value, so they never
                            // affect the paginated total.
                            if (_dataReader.GetSqlGuid("BiddingSupplierID") == BiddingSupplierID)
                            {

                                T _item = Activator.CreateInstance<T>();
                                Product<Guid> _product = new Product<Guid>() { };
                                BiddingProduct<Guid> _biddingProduct = new BiddingProduct<Guid>() { };
                                ProductSupplierProduct<Guid> _productSupplierProduct = new ProductSupplierProduct<Guid>() { };
                                SupplierProductVariable<Guid> _supplierProductVariable = new SupplierProductVariable<Guid>() { };
                                List<SupplierProductVariable<Guid>> _listSupplierProductVariable = new List<SupplierProductVariable<Guid>>();
                                SupplierProduct<Guid> _supplierProduct = new SupplierProduct<Guid>() { };

                                Category<Guid> _category = new Category<Guid>() { };
                                Variable<Guid> _oVariable = new Variable<Guid>() { };
                                ProductType<Guid> _productType = new ProductType<Guid>() { };
                                TypeSaleTax<Guid> _typeSaleTax = new TypeSaleTax<Guid>() { };
                                Manufacturer<Guid> _manufacturerAD = new Manufacturer<Guid>() { };
                                PackageUnit<Guid> _packageUnitAD = new PackageUnit<Guid>() { };
                                VariableType<Guid> _variableType = new VariableType<Guid>() { };
                                ProductQuality<Guid> _productQuality = new ProductQuality<Guid>() { };
                                BiddingSupplier<Guid> _biddingSupplier = new BiddingSupplier<Guid> { };
                                Galsavel.Sinapsis.Core.Domain.Supplier.Supplier<Guid> _supplier = new Galsavel.Sinapsis.Core.Domain.Supplier.Supplier<Guid>() { };

                                flagCheckSupplierProductVariable = false;
                                // The bidding product ID is the grouping key. All rows sharing it
                                // are folded into a single offer.
                                Guid BiddingProductAux = _dataReader.GetSqlGuid("BiddingProductID");

                                // A non-empty SupplierProductVariableBiddingOfferSupplierID marks
                                // the row as carrying a variable. Rows holding Guid.Empty there
                                // still create the offer when they come first, but they add no
                                // variable.
                                if (_dataReader.GetSqlGuid("SupplierProductVariableBiddingOfferSupplierID") != Guid.Empty)
                                {
                                    flagCheckSupplierProductVariable = true;
                                }

                                // Find does a linear search over the offers built so far, matching
                                // on BiddingProductID, so rows for one bidding product need not be
                                // adjacent. Example: rows A(variable), A(variable), B(no variable)
                                // give two offers, A with two variables and B with an empty list.
                                _item = _list.Find(p => p.BiddingProduct.BiddingProductID.Equals(BiddingProductAux));

                                if (_item != null)
                                {
                                    if (flagCheckSupplierProductVariable)
                                    {
                                        _supplierProductVariable.SupplierProductVariableID = _dataReader.GetSqlGuid("SupplierProductVariableID");
                                        _oVariable.VariableID = _dataReader.GetSqlGuid("VariableID");
                                        _oVariable.VariableFormat = _dataReader.GetSqlString("VariableFormat");
                                        _oVariable.VariableToSupplier = _dataReader.GetSqlBoolean("VariableToSupplier");
                                        _oVariable.VariableIsRequired = _dataReader.GetSqlBoolean("VariableIsRequired");
                                        _oVariable.VariableName = _dataReader.GetSqlString("VariableName");
                                        _oVariable.VariableDescription = _dataReader.GetSqlString("VariableDescription");
                                        _variableType.VariableTypeID = _dataReader.GetSqlGuid("VariableTypeID");
                                        _variableType.VariableTypeName = _dataReader.GetSqlString("VariableTypeName");
                                        _oVariable.VariableValues = _dataReader.GetSqlString("VariableValues");
                                        _oVariable.VariableValuesDelimited = SqlClientExtensions.GetValueFromOwnJson(_dataReader.GetSqlString("VariableValues"));
                                        _oVariable.VariableAlias = _dataReader.GetSqlString("VariableAlias");
                                        _oVariable.VariableType = _variableType;
                                        _supplierProductVariable.VariableValue = _dataReader.GetSqlString("VariableValue");
                                        _supplierProductVariable.Variable = _oVariable;
                                        // Appends to the list instance assigned when this offer's
                                        // first row was read.
                                        // SupplierProduct.ListSupplierProductVariable holds that
                                        // same list, so the offer sees the new variable.
                                        _item.ProductSupplierProduct.SupplierProduct.ListSupplierProductVariable.Add(_supplierProductVariable);
                                    }

                                }
                                else
                                {
                                    // This is the first row for this bidding product, so the full
                                    // offer graph is built from its columns. Later rows for the
                                    // same product only contribute variables.
                                    _item = Activator.CreateInstance<T>();

                                    _biddingProduct.Identifier = _dataReader.GetSqlGuid("BiddingProductIDByBidding");
                                    _item.BOSConcatFeatureOffer = _dataReader.GetSqlString("BOSConcatFeatureOffer");
                                    _biddingProduct.BiddingProductID = _dataReader.GetSqlGuid("BiddingProductID");
                                    _biddingProduct.BiddingProductQuantity = _dataReader.GetSqlInt32("BiddingProductQuantityByBidding");
                                    _biddingProduct.BiddingProductComment = _dataReader.GetSqlString("BiddingProductCommentByBidding");
                                    _biddingProduct.BiddingProductDeliveryDate = _dataReader.GetSqlDateTime("BiddingProductDeliveryDateByBidding");
                                    _biddingProduct.ManufacturerID = _dataReader.GetSqlGuid("ManufacturerID");
                                    _biddingProduct.ManufacturerRequired = _dataReader.GetSqlBoolean("ManufacturerRequired");
                                    _biddingProduct.Bidding = new Bidding<Guid>()
                                    {
                                        BiddingName = _dataReader.GetSqlString("BiddingNameByBidding")
                                    };
                                    _product.ProductID = _dataReader.GetSqlGuid("ProductID");
                                    _product.ProductSKU = _dataReader.GetSqlString("ProductSKU");
                                    _product.ProductName = _dataReader.GetSqlString("ProductName");
                                    _product.ProductLookUp = _dataReader.GetSqlString("ProductLookUp");
                                    _productType.ProductTypeName = _dataReader.GetSqlString("ProductTypeName");
                                    _packageUnitAD.PackageUnitName = _dataReader.GetSqlString("PackageUnitName");
                                    _product.ProductPriceControl = _dataReader.GetSqlBoolean("ProductPriceControl");
                                    _manufacturerAD.ManufacturerName = _dataReader.GetSqlString("ManufacturerName");
                                    _product.ProductState = _dataReader.GetSqlBoolean("ProductState");
                                    _product.ProductType = _productType;
                                    // The same TypeSaleTax instance is later given to the
                                    // ProductSupplierProduct. The name read further down,
                                    // including the No Aplica default, therefore also shows on the
                                    // product.
                                    _product.TypeSaleTax = _typeSaleTax;
                                    _product.Manufacturer = _manufacturerAD;
                                    _product.PackageUnit = _packageUnitAD;
                                    _category.CategoryID = _dataReader.GetSqlGuid("CategoryID");
                                    _category.CategoryName = _dataReader.GetSqlString("CategoryName");
                                    _product.Category = _category;
                                    _biddingProduct.Product = _product;
                                    // The variable fields are read on every first row whether or
                                    // not the flag is set. The variable only joins the offer's
                                    // list when the flag is set.
                                    _supplierProductVariable.SupplierProductVariableID = _dataReader.GetSqlGuid("SupplierProductVariableID");
                                    _oVariable.VariableID = _dataReader.GetSqlGuid("VariableID");
                                    _oVariable.VariableFormat = _dataReader.GetSqlString("VariableFormat");
                                    _oVariable.VariableToSupplier = _dataReader.GetSqlBoolean("VariableToSupplier");
                                    _oVariable.VariableIsRequired = _dataReader.GetSqlBoolean("VariableIsRequired");
                                    _oVariable.VariableName = _dataReader.GetSqlString("VariableName");
                                    _oVariable.VariableDescription = _dataReader.GetSqlString("VariableDescription");
                                    _variableType.VariableTypeID = _dataReader.GetSqlGuid("VariableTypeID");
                                    _variableType.VariableTypeName = _dataReader.GetSqlString("VariableTypeName");
                                    _oVariable.VariableValues = _dataReader.GetSqlString("VariableValues");
                                    _oVariable.VariableValuesDelimited = SqlClientExtensions.GetValueFromOwnJson(_dataReader.GetSqlString("VariableValues"));
                                    _oVariable.VariableAlias = _dataReader.GetSqlString("VariableAlias");
                                    _oVariable.VariableType = _variableType;
                                    _supplierProductVariable.VariableValue = _dataReader.GetSqlString("VariableValue");
                                    _supplierProductVariable.Variable = _oVariable;
                                    _supplierProduct.SupplierProductID = _dataReader.GetSqlGuid("SupplierProductID");
                                    _supplierProduct.SupplierProductSKU = _dataReader.GetSqlString("SupplierProductSKU");
                                    _supplierProduct.SupplierProductName = _dataReader.GetSqlString("SupplierProductName");
                                    _supplierProduct.SupplierProductLookUp = _dataReader.GetSqlString("SupplierProductLookUp");
                                    // _productType and _category are the same instances the
                                    // product holds. These repeated assignments write into the
                                    // objects the product already references, so the product sees
                                    // the same values.
                                    _productType.ProductTypeName = _dataReader.GetSqlString("ProductTypeName");
                                    _supplierProduct.SupplierProductState = _dataReader.GetSqlBoolean("SupplierProductState");
                                    _supplierProduct.ProductType = _productType;
                                    _category.CategoryName = _dataReader.GetSqlString("CategoryName");
                                    _supplierProduct.Category = _category;
                                    _supplierProductVariable.SupplierProduct = _supplierProduct;
                                    if (flagCheckSupplierProductVariable)
                                    {
                                        _listSupplierProductVariable.Add(_supplierProductVariable);
                                    }

                                    // Every new offer gets a list, empty when its first row has no
                                    // variable. Later rows for the same product can then append to
                                    // it directly.
                                    _supplierProduct.ListSupplierProductVariable = _listSupplierProductVariable;

                                    _productSupplierProduct.ProductSupplierProductID = _dataReader.GetSqlGuid("ProductSupplierProductID");
                                    _productSupplierProduct.Product = _product;
                                    _productSupplierProduct.SupplierProduct = _supplierProduct;
                                    _productSupplierProduct.Price = _dataReader.GetSqlMoney("Price");
                                    _productQuality.ProductQualityID = _dataReader.GetSqlGuid("ProductQualityID");
                                    _productQuality.ProductQualityValue = _dataReader.GetSqlInt32("ProductQualityValue");
                                    _productSupplierProduct.ProductQuality = _productQuality;
                                    _typeSaleTax.TypeSaleTaxName = _dataReader.GetSqlString("TypeSaleTaxName");
                                    // A null or empty tax type name is replaced by the fixed text
                                    // No Aplica. Consumers therefore always see a non-empty label.
                                    if (string.IsNullOrEmpty(_typeSaleTax.TypeSaleTaxName))
                                    {
                                        _typeSaleTax.TypeSaleTaxName = "No Aplica";
                                    }
                                    _productSupplierProduct.TypeSaleTax = _typeSaleTax;

                                    _item.BiddinOfferSupplierID = _dataReader.GetSqlGuid("BiddinOfferSupplierID");
                                    _item.Quantity = _dataReader.GetSqlInt32("Quantity"); ;
                                    _item.Discount = _dataReader.GetSqlDecimal("Discount"); ;
                                    _item.Comment = _dataReader.GetSqlString("Comment"); ;
                                    _item.MinimumQuantity = _dataReader.GetSqlInt32("MinimumQuantity"); ;
                                    _item.DeliveryDays = _dataReader.GetSqlInt32("DeliveryDays"); ;
                                    _biddingSupplier.BiddingSupplierID = _dataReader.GetSqlGuid("BiddingSupplierID");
                                    // The supplier ID comes from the caller's argument, not from
                                    // the result set.
                                    _supplier.SupplierID = SupplierID;
                                    _biddingSupplier.Supplier = _supplier;
                                    _item.BiddingSupplier = _biddingSupplier;
                                    _item.BiddingProduct = _biddingProduct;
                                    _item.ProductSupplierProduct = _productSupplierProduct;
                                    _list.Add(_item);
                                }

                                // With paging, the total comes from the Rows column and is
                                // overwritten on each matching row, so the last matching row's
                                // value is kept. If no row matches, the total stays 0.
                                if (gridOptions != null)
                                {
                                    _count = _dataReader.GetSqlInt32("Rows");
                                }
                            }
                        }
                    }
                }
            }

            // Without paging, every matching offer is already in the list. The total is therefore
            // the number of distinct bidding products built, not the number of rows read.
            if (gridOptions == null)
            {
                _count = _list.Count;
            }

            return new GridResult<T>()
            {
                Data = _list,
                Total = _count
            };
        }
    }
}
