/*
 * Loads the products that one bidding supplier can offer by running a stored procedure and folding
 * its flat rows into one offer object per bidding product. The caller passes grid options to get
 * the paged procedure and its filters, or null to get every row. The first row seen for a bidding
 * product builds the whole object graph. Later rows for the same product only add another supplier
 * product variable to that object. The list and a total come back as a GridResult.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain;
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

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
        /// Rows are grouped by BiddingProductID. For example, rows (A with variable x), (B without
        /// variable), (A with variable y) give two items: A, whose supplier product holds variables
        /// x and y, and B, whose list is empty. Rehabilitate is passed straight through to the
        /// procedure. With null gridOptions, Total is the number of grouped items, not the number
        /// of rows.
        /// </summary>
        public GridResult<T> GetProductsToOffer(Guid BiddingSupplierID, bool Rehabilitate, GridOptions gridOptions = null)
        {
            // ls is both the result list and the lookup used to merge rows of the same bidding
            // product. count stays 0 when the reader has no rows.
            var ls = new List<T>();
            int count = 0;
            SqlParameter[] parameters ={
                                      new SqlParameter("@BiddingSupplierID", BiddingSupplierID),
                                      new SqlParameter("@Rehabilitate", Rehabilitate)
                                  };

            // The connection in the _conn field is opened by Open() and is disposed when this
            // block ends.
            using (_conn)
            {
                Open();
                // Paged and unpaged calls use different procedures. Both take the same two
                // parameters added below.
                string cmdText = (gridOptions != null) ? "Bidding.prc_GetProductsToOfferPaginado" : "[Bidding].[prc_GetProductsToOffer]";
                var cmd = new SqlCommand(cmdText, _conn) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    // AddFilter may return a different command, so the result replaces cmd. The
                    // two base parameters are added after the filter parameters, on whichever
                    // command comes back.
                    cmd = AddFilter(gridOptions, cmd);
                }

                cmd.Parameters.AddRange(parameters);
                // CommandTimeout is in seconds, so the procedure may run for up to two minutes
                // before SqlClient throws.
                cmd.CommandTimeout = 120;
                var reader = cmd.ExecuteReader();

                using (reader)
                {
                    // An empty result skips the loop, leaving an empty list with Total 0.
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            T item = Activator.CreateInstance<T>();
                            // A fresh set of entity objects is made for each row. In the merge
                            // branch only the variable, its type and the supplier product variable
                            // are filled; the rest are left unused.
                            var product = new Product<Guid>();
                            var bidProduct = new BiddingProduct<Guid>();
                            var supplierProduct = new ProductSupplierProduct<Guid>();
                            var supplierproductvariable = new SupplierProductVariable<Guid>();
                            List<SupplierProductVariable<Guid>> spvl = new List<SupplierProductVariable<Guid>>();
                            var sp = new SupplierProduct<Guid>();
                            var category = new Category<Guid>();
                            var variable = new Variable<Guid>();
                            var productType = new ProductType<Guid>();
                            var typeSaleTax = new TypeSaleTax<Guid>();
                            var manufacturer = new Manufacturer<Guid>();
                            var packageUnit = new PackageUnit<Guid>();
                            var variableType = new VariableType<Guid>();
                            var productQuality = new ProductQuality<Guid>();
                            //se valida que el route traiga una variable o no
                            bool routeWithVariable = false;
                            // This key decides whether the row starts a new item or extends an
                            // earlier one.
                            Guid BiddingProductAux = reader.GetSqlGuid("BiddingProductID");
                            // A non-empty offer-variable ID marks a row that carries a supplier
                            // product variable. A row with an empty one adds no variable in either
                            // branch.
                            if (reader.GetSqlGuid("SupplierProductVariableBiddingOfferSupplierID") != Guid.Empty)
                            {
                                routeWithVariable = true;
                            }

                            // List.Find returns null when no earlier item has this bidding
                            // product. The search is linear, so merging costs grow with the number
                            // of items already read.
                            item = ls.Find(p => p.BiddingProduct.BiddingProductID.Equals(BiddingProductAux));
                            if (item != null)
                            {
                                // Rows after the first for a bidding product add nothing else:
                                // offer fields, price and product data from these rows are
                                // ignored.
                                if (routeWithVariable)
                                {
                                    /*SupplierProductVariable*/
                                    supplierproductvariable.SupplierProductVariableID = reader.GetSqlGuid("SupplierProductVariableID");
                                    variable.VariableID = reader.GetSqlGuid("VariableID");
                                    variable.VariableFormat = reader.GetSqlString("VariableFormat");
                                    variable.VariableToSupplier = reader.GetSqlBoolean("VariableToSupplier");
                                    variable.VariableIsRequired = reader.GetSqlBoolean("VariableIsRequired");
                                    variable.VariableName = reader.GetSqlString("VariableName");
                                    variable.VariableDescription = reader.GetSqlString("VariableDescription");
                                    /*VariableType*/
                                    variableType.VariableTypeID = reader.GetSqlGuid("VariableTypeID");
                                    variableType.VariableTypeName = reader.GetSqlString("VariableTypeName");
                                    variable.VariableValues = reader.GetSqlString("VariableValues");
                                    // The delimited form is derived from the same VariableValues
                                    // column through the shared helper. The raw string is also
                                    // kept on the line above.
                                    variable.VariableValuesDelimited = SqlClientExtensions.GetValueFromOwnJson(reader.GetSqlString("VariableValues"));
                                    variable.VariableAlias = (reader.GetSqlString("VariableAlias"));

                                    variable.VariableType = variableType;
                                    supplierproductvariable.VariableValue = (reader.GetSqlString("VariableValue"));
                                    supplierproductvariable.Variable = variable;
                                    //SupplierProductVariable PadreHijo
                                    item.ProductSupplierProduct.SupplierProduct.ListSupplierProductVariable.Add(supplierproductvariable);
                                }
                            }
                            else
                            {
                                // Everything below runs once per bidding product, so all offer,
                                // product and price fields come from the first row seen for it.
                                item = Activator.CreateInstance<T>();
                                /*Bidding*/
                                bidProduct.Identifier = reader.GetSqlGuid("BiddingProductIDByBidding");
                                item.BOSConcatFeatureOffer = reader.GetSqlString("BOSConcatFeatureOffer");
                                /*BiddingProduct*/
                                bidProduct.BiddingProductID = reader.GetSqlGuid("BiddingProductID");
                                // Quantity, comment and delivery date are taken from the
                                // bidding-level columns, not from the offer's own Quantity column
                                // read further down.
                                bidProduct.BiddingProductQuantity = reader.GetSqlInt32("BiddingProductQuantityByBidding");
                                bidProduct.BiddingProductComment = reader.GetSqlString("BiddingProductCommentByBidding");
                                bidProduct.BiddingProductDeliveryDate = reader.GetSqlDateTime("BiddingProductDeliveryDateByBidding");
                                bidProduct.ManufacturerID = reader.GetSqlGuid("ManufacturerID");
                                bidProduct.ManufacturerRequired = reader.GetSqlBoolean("ManufacturerRequired");
                                // The Bidding here carries only its name; no ID is set.
                                bidProduct.Bidding = new Bidding<Guid>
                                {
                                    BiddingName = reader.GetSqlString("BiddingNameByBidding")
                                };

                                /*Product*/
                                product.ProductID = reader.GetSqlGuid("ProductID");
                                product.ProductSKU = reader.GetSqlString("ProductSKU");
                                product.ProductName = reader.GetSqlString("ProductName");
                                product.ProductLookUp = reader.GetSqlString("ProductLookUp");
                                productType.ProductTypeName = reader.GetSqlString("ProductTypeName");
                                packageUnit.PackageUnitName = reader.GetSqlString("PackageUnitName");
                                product.ProductPriceControl = reader.GetSqlBoolean("ProductPriceControl");
                                manufacturer.ManufacturerName = reader.GetSqlString("ManufacturerName");
                                product.ProductState = reader.GetSqlBoolean("ProductState");
                                // productType, typeSaleTax, manufacturer and packageUnit are
                                // linked by reference. typeSaleTax gets its name only later, but
                                // the product sees it because both point to the same object.
                                product.ProductType = productType;
                                product.TypeSaleTax = typeSaleTax;
                                product.Manufacturer = manufacturer;
                                product.PackageUnit = packageUnit;
                                /*Category*/
                                category.CategoryID = reader.GetSqlGuid("CategoryID");
                                category.CategoryName = reader.GetSqlString("CategoryName");
                                // The same category instance is later given to the supplier
                                // product, so product and supplier product share one Category
                                // object.
                                product.Category = category;

                                bidProduct.Product = product;
                                /*SupplierProductVariable*/
                                supplierproductvariable.SupplierProductVariableID = reader.GetSqlGuid("SupplierProductVariableID");

                                /*Variable*/
                                variable.VariableID = reader.GetSqlGuid("VariableID");
                                variable.VariableFormat = reader.GetSqlString("VariableFormat");
                                variable.VariableToSupplier = reader.GetSqlBoolean("VariableToSupplier");
                                variable.VariableIsRequired = reader.GetSqlBoolean("VariableIsRequired");
                                variable.VariableName = reader.GetSqlString("VariableName");
                                variable.VariableDescription = reader.GetSqlString("VariableDescription");
                                /*VariableType*/
                                variableType.VariableTypeID = reader.GetSqlGuid("VariableTypeID");
                                variableType.VariableTypeName = reader.GetSqlString("VariableTypeName");
                                variable.VariableValues = reader.GetSqlString("VariableValues");
                                variable.VariableValuesDelimited = SqlClientExtensions.GetValueFromOwnJson(reader.GetSqlString("VariableValues"));
                                variable.VariableAlias = (reader.GetSqlString("VariableAlias"));
                                variable.VariableType = variableType;
                                supplierproductvariable.VariableValue = (reader.GetSqlString("VariableValue"));
                                supplierproductvariable.Variable = variable;
                                /*SupplierProduct*/
                                sp.SupplierProductID = reader.GetSqlGuid("SupplierProductID");
                                sp.SupplierProductSKU = reader.GetSqlString("SupplierProductSKU");
                                sp.SupplierProductName = reader.GetSqlString("SupplierProductName");
                                sp.SupplierProductLookUp = reader.GetSqlString("SupplierProductLookUp");
                                // productType is the instance already on the product. This sets
                                // the same column value again, and both product and supplier
                                // product end up sharing it.
                                productType.ProductTypeName = reader.GetSqlString("ProductTypeName");
                                sp.SupplierProductState = reader.GetSqlBoolean("SupplierProductState");
                                sp.ProductType = productType;
                                /*Category*/
                                
                                category.CategoryName = reader.GetSqlString("CategoryName");
                                sp.Category = category;

                                // The back-reference from the variable to its supplier product is
                                // set whether or not the variable is added to the list.
                                supplierproductvariable.SupplierProduct = sp;
                                //Se valida que el route tenga detectada una variable
                                if (routeWithVariable)
                                {
                                    // Only rows flagged as carrying a variable put it into the
                                    // list. A first row without one leaves the list empty, and
                                    // later rows for the same product may still fill it.
                                    spvl.Add(supplierproductvariable);
                                }
                                // The list is always assigned, even when empty, so later merged
                                // rows can call Add on it without a null check.
                                sp.ListSupplierProductVariable = spvl;
                                /*supplierProducts*/
                                supplierProduct.ProductSupplierProductID = reader.GetSqlGuid("ProductSupplierProductID");
                                supplierProduct.Product = product;
                                supplierProduct.SupplierProduct = sp;
                                // Price comes from the first row for this bidding product. Later
                                // rows do not update it.
                                supplierProduct.Price = reader.GetSqlMoney("Price");

                                /*ProductQuality*/
                                productQuality.ProductQualityID = reader.GetSqlGuid("ProductQualityID");
                                productQuality.ProductQualityValue = reader.GetSqlInt32("ProductQualityValue");

                                supplierProduct.ProductQuality = productQuality;

                                /*TypeSaleTax*/
                                typeSaleTax.TypeSaleTaxName = reader.GetSqlString("TypeSaleTaxName");
                                // An empty or null tax name becomes "No Aplica". The object is
                                // shared with the product, so both show that text.
                                if(string.IsNullOrEmpty(typeSaleTax.TypeSaleTaxName))
                                {
                                    typeSaleTax.TypeSaleTaxName = "No Aplica";
                                }
                                supplierProduct.TypeSaleTax = typeSaleTax;
                                // Offer-level fields of the item are read here from the first row
                                // only.
                                item.BiddinOfferSupplierID = reader.GetSqlGuid("BiddinOfferSupplierID");
                                item.Quantity = reader.GetSqlInt32("Quantity");
                                item.Discount = reader.GetSqlDecimal("Discount");
                                item.Comment = reader.GetSqlString("Comment");
                                item.MinimumQuantity = reader.GetSqlInt32("MinimumQuantity");
                                item.DeliveryDays = reader.GetSqlInt32("DeliveryDays");
                                // The BiddingSupplier carries only its ID, read from the row
                                // rather than from the method argument.
                                BiddingSupplier<Guid> bs = new BiddingSupplier<Guid>();
                                bs.BiddingSupplierID = reader.GetSqlGuid("BiddingSupplierID");
                                item.BiddingSupplier = bs;

                                item.BiddingProduct = bidProduct;
                                item.ProductSupplierProduct = supplierProduct;
                                // Added only in the new-item branch, so ls holds exactly one entry
                                // per distinct BiddingProductID.
                                ls.Add(item);


                            }

                            // In paged mode the Rows column is read on every row, so the value
                            // from the last row read becomes Total.
                            if (gridOptions != null)
                            {
                                count = reader.GetSqlInt32("Rows");
                            }
                        }
                    }
                }
            }

            // In unpaged mode the total is the count of grouped items, as no Rows column is read.
            if (gridOptions == null)
            {
                count = ls.Count;
            }
            // Total is the paged count or the distinct-item count; Data holds the merged items in
            // the order their first rows arrived.
            var gridResult = new GridResult<T>
            {
                Data = ls,
                Total = count
            };
            return gridResult;

        }


    }
}
