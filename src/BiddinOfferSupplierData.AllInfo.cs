/*
 * Reads bidding-offer data from SQL Server stored procedures and maps each result row into
 * instances of the generic offer type T. All three methods follow the same path. They open the
 * shared _conn inside a using block and build a stored-procedure command that always carries
 * @BiddingID. They then run a data reader and turn rows into T objects, returning them as a list
 * or as a GridResult. GetAllInfo merges every row with the same BiddinOfferSupplierID into one
 * item with a growing variable list. The other two methods produce one item per row, and the
 * simulated-rehabilitation call aborts with an exception on the first row that reports an error.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Standard.Data;
using System.Xml.Linq;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// Data layer from Bidding Offer.
    /// </summary>
    /// <typeparam name="T">Generic parameter for Model.</typeparam>
    /// <typeparam name="B">Generic parameter for Bidding.</typeparam>
    /// <typeparam name="BS">Generic parameter for BiddingStatus.</typeparam>
    /// <typeparam name="C">Generic parameter for Currency.</typeparam>
    /// <typeparam name="PM">Generic parameter for PaymentMethod.</typeparam>
    /// <typeparam name="P">Generic parameter for Product.</typeparam>
    /// <typeparam name="PT">Generic parameter for ProductType.</typeparam>
    /// <typeparam name="PU">Generic parameter for PackageUnit.</typeparam>
    /// <typeparam name="TST">Generic parameter for  TypeSaleTax.</typeparam>
    /// <typeparam name="M">Generic parameter for Manufacturer.</typeparam>
    /// <typeparam name="Cat">Generic parameter for Category.</typeparam>
    /// <typeparam name="AO">Generic parameter for AwardedOption.</typeparam>
    public partial class BiddinOfferSupplierData<T, B, BS, C, PM, P, PT, PU, TST, M, Cat, AO, PuM> : Core.Data.BaseData<T, Guid>, ISpecializedData<T, Guid, Guid>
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
        /// Gets a list of BiddinOfferSupplier whith possibilityes. 
        /// </summary>
        /// <param name="BiddingID">Indicates the Bidding Identifier.</param>
        /// <param name="ProductID">Indicates the Product Identifier.</param>
        /// <returns>Indicates a valid element.</returns>
        public GridResult<T> GetAllInfo(Guid BiddingID, Guid ProductID)

        {
            // Only @BiddingID goes in here; @ProductID is added to the command later, and only
            // when a specific product is requested.
            SqlParameter[] parameters = {
                new SqlParameter("@BiddingID", BiddingID),
            };

            // Declared outside the using so the reader returned by ExecuteReader can be bound to
            // the using block further down.
            SqlDataReader reader = null;
            string SP = string.Empty;
            // Starts as an empty list so that a result with no rows still returns a non-null Data
            // collection.
            List<T> listData = new List<T>();

            // Disposing through the field closes the connection this instance holds when the
            // method ends, including when ExecuteReader or the row mapping throws; the field still
            // points at that object afterwards, which is why its state is checked before use.
            using (_conn)
            {
                // A connection in the Closed state, which includes one already disposed by an
                // earlier call, is rebuilt through CreateConnection before opening.
                if (_conn.State == ConnectionState.Closed)
                {
                    CreateConnection();
                }

                // Any state other than Open, including a freshly created connection, leads to an
                // Open call before the command runs.
                if (_conn.State != ConnectionState.Open)
                {
                    Open();
                }

                // The command is built while SP is still empty, so CommandText must be assigned
                // after the procedure is chosen.
                SqlCommand cmd = new SqlCommand(SP, _conn, null);

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameters);
                // Guid.Empty selects the massive procedure for every product of the bidding; any
                // other value selects the individual procedure and adds @ProductID, so that
                // procedure receives both parameters.
                if (ProductID != System.Guid.Empty)
                {
                    SP = "Bidding.prcGetBiddingProductParent_Massive_Indv";
                    cmd.Parameters.Add(new SqlParameter("@ProductID", ProductID));
                }
                else
                {
                    SP = "Bidding.prcGetBiddingProductParent_Massive";
                }

                cmd.CommandText = SP;

                // CommandTimeout is in seconds, so 6000 allows this query up to 100 minutes, ten
                // times the 600 used by the other two methods.
                cmd.CommandTimeout = 6000;
                reader = cmd.ExecuteReader();

                // The reader is disposed when this block ends, before the result is built and
                // returned.
                using (reader)
                {
                    // With no rows the loop is skipped and the method returns an empty Data list
                    // with Total 0.
                    if (reader.HasRows)
                    {
                        listData = new List<T>();
                        while (reader.Read())
                        {
                            // This instance does not survive: the lookup two statements below
                            // replaces p with a list element or with null.
                            T p = Activator.CreateInstance<T>();

                            // All these objects are created fresh for every row, so nothing is
                            // shared between rows, though within one row several of them end up
                            // referenced from more than one parent.
                            Product<Guid> objProduct = new Product<Guid>();
                            BiddingProduct<Guid> objBiddingProduct = new BiddingProduct<Guid>();
                            ProductSupplierProduct<Guid> objProductSupplierProduct = new ProductSupplierProduct<Guid>();
                            SupplierProductVariable<Guid> objSupplierProductVariable = new SupplierProductVariable<Guid>();
                            List<SupplierProductVariable<Guid>> objListSupplierProductVariable = new List<SupplierProductVariable<Guid>>();
                            SupplierProduct<Guid> objSupplierProduct = new SupplierProduct<Guid>();
                            Category<Guid> objCategory = new Category<Guid>();
                            Variable<Guid> objVariable = new Variable<Guid>();
                            AwardedOption<Guid> objAwardedOption = new AwardedOption<Guid>();
                            ProductType<Guid> objProductType = new ProductType<Guid>();
                            TypeSaleTax<Guid> objTypeSaleTax = new TypeSaleTax<Guid>();
                            Manufacturer<Guid> objManufacturer = new Manufacturer<Guid>();
                            PackageUnit<Guid> objPackageUnit = new PackageUnit<Guid>();
                            VariableType<Guid> objVariableType = new VariableType<Guid>();
                            ProductQuality<Guid> objProductQuality = new ProductQuality<Guid>();
                            BiddingSupplier<Guid> objBiddingSupplier = new BiddingSupplier<Guid>();

                            Supplier<Guid> objSupplier = new Supplier<Guid>();

                            Bidding<Guid> objBidding = new Bidding<Guid>();
                            Currency<Guid> objCurrency = new Currency<Guid>();
                            PaymentMethod<Guid> objPaymentMethod = new PaymentMethod<Guid>();

                            // The offer identifier is the grouping key: rows sharing it describe
                            // one offer and differ only in their variable columns.
                            Guid BOSAux = reader.GetSqlGuid("BiddinOfferSupplierID");

                            // Find scans the whole list, so rows for the same offer need not be
                            // adjacent; the cost grows with the list, since each row compares
                            // against every offer already collected.
                            p = listData.Find(x => x.BiddinOfferSupplierID.Equals(BOSAux));

                            // A match means the offer already exists. Only the variable columns of
                            // this row are read, and the other columns of the repeated row are
                            // ignored.
                            if (p != null)
                            {
                                objSupplierProductVariable.SupplierProductVariableID = reader.GetSqlGuid("SupplierProductVariableID");
                                objVariable.VariableID = reader.GetSqlGuid("VariableID");
                                objVariable.VariableFormat = reader.GetSqlString("VariableFormat");
                                objVariable.VariableToSupplier = reader.GetSqlBoolean("VariableToSupplier");
                                objVariable.VariableIsRequired = reader.GetSqlBoolean("VariableIsRequired");
                                objVariable.VariableName = reader.GetSqlString("VariableName");
                                objVariable.VariableDescription = reader.GetSqlString("VariableDescription");
                                objVariableType.VariableTypeID = reader.GetSqlGuid("VariableTypeID");
                                objVariableType.VariableTypeName = reader.GetSqlString("VariableTypeName");
                                objVariable.VariableValues = reader.GetSqlString("VariableValues");
                                objVariable.VariableValuesDelimited = reader.GetSqlString("VariableValues").GetValueFromOwnJson();
                                objVariable.VariableAlias = reader.GetSqlString("VariableAlias");
                                objVariable.VariableType = objVariableType;
                                objSupplierProductVariable.VariableValue = reader.GetSqlString("VariableValue");
                                objSupplierProductVariable.Variable = objVariable;
                                // This relies on the first row for the offer having set
                                // ProductSupplierProduct.SupplierProduct.ListSupplierProductVariable
                                // in the else branch. Example: rows X/V1, X/V2, Y/V3 give two
                                // offers, X with [V1, V2] and Y with [V3].
                                p.ProductSupplierProduct.SupplierProduct.ListSupplierProductVariable.Add(objSupplierProductVariable);
                            }
                            else
                            {
                                // A new instance replaces the null returned by Find for an offer
                                // not seen before.
                                p = Activator.CreateInstance<T>();
                                // Identifier comes from the BiddingProductIDByBidding column while
                                // BiddingProductID comes from its own column; BiddingProductID is
                                // read again from the same column a few lines below.
                                objBiddingProduct.Identifier = reader.GetSqlGuid("BiddingProductIDByBidding");
                                objBiddingProduct.BiddingProductID = reader.GetSqlGuid("BiddingProductID");
                                objBiddingProduct.BiddingProductQuantity = reader.GetSqlInt32("BiddingProductQuantity");
                                objBiddingProduct.BiddingProductComment = reader.GetSqlString("BiddingProductComment");
                                objBiddingProduct.BiddingProductDeliveryDate = reader.GetSqlDateTime("BiddingProductDeliveryDate");
                                objBiddingProduct.BiddingProductID = reader.GetSqlGuid("BiddingProductID");
                                // The Awarded flag is filled from the column named Adjudicado.
                                objBiddingProduct.Awarded = reader.GetSqlBoolean("Adjudicado");
                                objBiddingProduct.ControlKey = reader.GetSqlGuid("ControlKey");
                                objProduct.ProductID = reader.GetSqlGuid("ProductID");
                                objProduct.ProductSKU = reader.GetSqlString("ProductSKU");
                                objProduct.ProductName = reader.GetSqlString("ProductName");
                                objProduct.ProductLookUp = reader.GetSqlString("ProductLookUp");
                                objProduct.LastPrice = reader.GetSqlMoney("LastPrice");
                                objProduct.LastQuantity = reader.GetSqlInt32("LastQuantity");
                                objProduct.LastSupplier = reader.GetSqlString("LastSupplier");
                                objProductType.ProductTypeName = reader.GetSqlString("ProductTypeName");
                                objPackageUnit.PackageUnitName = reader.GetSqlString("PackageUnitName");
                                objProduct.ProductPriceControl = reader.GetSqlBoolean("ProductPriceControl");
                                objManufacturer.ManufacturerName = reader.GetSqlString("ManufacturerName");
                                objProduct.ProductState = reader.GetSqlBoolean("ProductState");
                                // These are references, so objects filled later in this branch
                                // still appear on the product. TypeSaleTax, for example, gets its
                                // ID and name further down and the product sees them.
                                objProduct.ProductType = objProductType;
                                objProduct.TypeSaleTax = objTypeSaleTax;
                                objProduct.Manufacturer = objManufacturer;
                                objProduct.PackageUnit = objPackageUnit;
                                objCategory.CategoryID = reader.GetSqlGuid("CategoryID");
                                objCategory.CategoryName = reader.GetSqlString("CategoryName");
                                objProduct.Category = objCategory;
                                objBiddingProduct.Product = objProduct;
                                // This variable mapping repeats the one in the matched branch
                                // column for column; a change to one must be made in the other, or
                                // grouped rows would carry differently filled variables.
                                objSupplierProductVariable.SupplierProductVariableID = reader.GetSqlGuid("SupplierProductVariableID");
                                objVariable.VariableID = reader.GetSqlGuid("VariableID");
                                objVariable.VariableFormat = reader.GetSqlString("VariableFormat");
                                objVariable.VariableToSupplier = reader.GetSqlBoolean("VariableToSupplier");
                                objVariable.VariableIsRequired = reader.GetSqlBoolean("VariableIsRequired");
                                objVariable.VariableName = reader.GetSqlString("VariableName");
                                objVariable.VariableDescription = reader.GetSqlString("VariableDescription");
                                objVariableType.VariableTypeID = reader.GetSqlGuid("VariableTypeID");
                                objVariableType.VariableTypeName = reader.GetSqlString("VariableTypeName");
                                objVariable.VariableValues = reader.GetSqlString("VariableValues");
                                objVariable.VariableValuesDelimited = reader.GetSqlString("VariableValues").GetValueFromOwnJson();
                                objVariable.VariableAlias = reader.GetSqlString("VariableAlias");
                                objVariable.VariableType = objVariableType;
                                objSupplierProductVariable.VariableValue = reader.GetSqlString("VariableValue");
                                objSupplierProductVariable.Variable = objVariable;
                                objSupplierProduct.SupplierProductID = reader.GetSqlGuid("SupplierProductID");
                                objSupplierProduct.SupplierProductSKU = reader.GetSqlString("SupplierProductSKU");
                                objSupplierProduct.SupplierProductName = reader.GetSqlString("SupplierProductName");
                                objSupplierProduct.SupplierProductLookUp = reader.GetSqlString("SupplierProductLookUp");
                                // objProductType is the same instance already attached to the
                                // product, so the product and the supplier product share one
                                // ProductType object.
                                objProductType.ProductTypeName = reader.GetSqlString("ProductTypeName");
                                objSupplierProduct.SupplierProductState = reader.GetSqlBoolean("SupplierProductState");
                                objSupplierProduct.ProductType = objProductType;
                                // objCategory is also the instance attached to the product; the
                                // name is rewritten from the same column, and the CategoryID read
                                // earlier shows on both parents.
                                objCategory.CategoryName = reader.GetSqlString("CategoryName");
                                objSupplierProduct.Category = objCategory;
                                objSupplierProductVariable.SupplierProduct = objSupplierProduct;
                                // The list built here is the one that later rows for the same
                                // offer append to in the matched branch.
                                objListSupplierProductVariable.Add(objSupplierProductVariable);
                                objSupplierProduct.ListSupplierProductVariable = objListSupplierProductVariable;
                                objProductSupplierProduct.ProductSupplierProductID = reader.GetSqlGuid("ProductSupplierProductID");
                                objProductSupplierProduct.Product = objProduct;
                                objProductSupplierProduct.SupplierProduct = objSupplierProduct;
                                // objTypeSaleTax is the instance already given to the product, so
                                // the product and ProductSupplierProduct share its ID and name.
                                objTypeSaleTax.TypeSaleTaxID = reader.GetSqlGuid("TypeSaleTaxID");
                                objTypeSaleTax.TypeSaleTaxName = reader.GetSqlString("TypeSaleTaxName");
                                objProductSupplierProduct.Price = reader.GetSqlMoney("Price");
                                objProductQuality.ProductQualityID = reader.GetSqlGuid("ProductQualityID");
                                objProductQuality.ProductQualityValue = reader.GetSqlInt32("ProductQualityValue");
                                objProductSupplierProduct.TypeSaleTax = objTypeSaleTax;
                                objProductSupplierProduct.ProductQuality = objProductQuality;
                                objTypeSaleTax.TypeSaleTaxName = reader.GetSqlString("TypeSaleTaxName");
                                objProductSupplierProduct.TypeSaleTax = objTypeSaleTax;
                                objProductSupplierProduct.ControlKeyProductQuality = reader.GetSqlGuid("ControlKeyProductQuality");
                                // This identifier is what the Find lookup matches later rows
                                // against.
                                p.BiddinOfferSupplierID = reader.GetSqlGuid("BiddinOfferSupplierID");
                                p.Quantity = reader.GetSqlInt32("Quantity");
                                p.Discount = reader.GetSqlDecimal("Discount");
                                p.Comment = reader.GetSqlString("Comment");
                                p.MinimumQuantity = reader.GetSqlInt32("MinimumQuantity");
                                p.DeliveryDays = reader.GetSqlInt32("DeliveryDays");

                                objSupplier.SupplierID = reader.GetSqlGuid("SupplierID");
                                objSupplier.SupplierName = reader.GetSqlString("SupplierName");
                                objSupplier.SupplierTIN = reader.GetSqlString("SupplierTIN");
                                objBiddingSupplier.BiddingSupplierID = reader.GetSqlGuid("BiddingSupplierID");
                                objBiddingSupplier.Supplier = objSupplier;

                                // One Bidding instance is built per offer and attached to both the
                                // BiddingProduct and the BiddingSupplier below.
                                objBidding.BiddingID = reader.GetSqlGuid("BiddingID");
                                objBidding.BiddingCode = reader.GetSqlString("BiddingCode");
                                objBidding.BiddingName = reader.GetSqlString("BiddingName");
                                objBidding.BiddingIsPrivate = reader.GetSqlBoolean("BiddingIsPrivate");
                                objBidding.BiddingHasEndPrice = reader.GetSqlBoolean("BiddingHasEndPrice");
                                objBidding.BiddingComment = reader.GetSqlString("BiddingComment");
                                objBidding.BiddingComment = reader.GetSqlString("BiddingComment");
                                objBidding.BiddingStartDate = reader.GetSqlDateTime("BiddingStartDate");
                                objBidding.BiddingEndDate = reader.GetSqlDateTime("BiddingEndDate");
                                objCurrency.CurrencyID = reader.GetSqlGuid("CurrencyID");
                                objCurrency.CurrencyCode = reader.GetSqlString("CurrencyCode");
                                objCurrency.CurrencyName = reader.GetSqlString("CurrencyName");
                                objPaymentMethod.PaymentMethodID = reader.GetSqlGuid("PaymentMethodID");
                                objPaymentMethod.PaymentMethodName = reader.GetSqlString("PaymentMethodName");
                                objBidding.Currency = objCurrency;
                                objBidding.PaymentMethod = objPaymentMethod;
                                // Status and purchase method carry only their names from the
                                // result; no identifiers are read for them.
                                objBidding.BiddingStatus = new BiddingStatus<Guid>() { BiddingStatusName = reader.GetSqlString("BiddingStatusName") };
                                objBidding.PurchaseMethod = new PurchaseMethod<Guid>() { PurchaseMethodName = reader.GetSqlString("PurchaseMethodName") };
                                objBiddingProduct.Bidding = objBidding;
                                objBiddingSupplier.Bidding = objBidding;

                                // The awarded option is taken once, from the first row of each
                                // offer.
                                objAwardedOption.AwardedOptionID = reader.GetSqlGuid("AwardedOptionID");
                                objAwardedOption.AwardedOptionName = reader.GetSqlString("AwardedOptionName");
                                objAwardedOption.AwardedOptionIcon = reader.GetSqlString("AwardedOptionIcon");
                                objAwardedOption.AwardedOptionPosition = reader.GetSqlInt32("AwardedOptionPosition");
                                p.AwardedOption = objAwardedOption;
                                p.BiddingSupplier = objBiddingSupplier;
                                p.BiddingProduct = objBiddingProduct;
                                p.ProductSupplierProduct = objProductSupplierProduct;
                                // Only this branch adds to the list, so each BiddinOfferSupplierID
                                // appears in the result once.
                                listData.Add(p);
                            }
                        }
                    }
                }


                // Total is left at 0; callers get the count only from Data.
                return new GridResult<T>() { Data = listData, Total = 0 };
            }
        }

        /// <summary>
        /// Gets a BiddinOfferSupplier with possibilityes. 
        /// </summary>
        /// <param name="BiddingID">The identifier of bidding.</param>
        public IEnumerable<T> GetProductsNotOffer(Guid BiddingID)
        {
            // Returned as is when the procedure yields no rows, so the result is never null.
            List<T> listData = new List<T>();
            using (_conn)
            {
                // Open is called directly here, without the state check and CreateConnection call
                // that GetAllInfo makes first.
                Open();
                SqlDataReader reader = null;
                string query = string.Empty;
                query = "Bidding.prcGetOffersNotMaded";

                SqlParameter[] parameters = {
                new SqlParameter("@BiddingID", BiddingID)};

                SqlCommand cmd = new SqlCommand(query, _conn, null);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameters);
                // 600 seconds allows up to ten minutes for the procedure.
                cmd.CommandTimeout = 600;
                reader = cmd.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {

                        listData = new List<T>();
                        // One T per row, with no grouping: a supplier and product pair appearing
                        // in two rows yields two items.
                        while (reader.Read())
                        {
                            // Only AwardAutomatic and IsActive are filled on each result item; the
                            // other offer members keep whatever the parameterless constructor
                            // gives.
                            T BiddingOffer = Activator.CreateInstance<T>();
                            AwardAutomatic<Guid> AwardAutomatic = new AwardAutomatic<Guid>();
                            BiddingProduct<Guid> BiddingProduct = new BiddingProduct<Guid>();
                            Supplier<Guid> Supplier = new Supplier<Guid>();
                            BiddingSupplier<Guid> BiddingSupplier = new BiddingSupplier<Guid>();
                            Supplier.SupplierID = reader.GetSqlGuid("SupplierID");
                            Supplier.SupplierName = reader.GetSqlString("SupplierName");
                            BiddingProduct.BiddingProductID = reader.GetSqlGuid("BiddingProductID");
                            BiddingProduct.Product = new Product<Guid>() { ProductSKU = reader.GetSqlString("ProductSKU"), ProductName = reader.GetSqlString("ProductName") };
                            // The awarded-option name carries a composite key, the bidding-product
                            // identifier and the supplier identifier joined by a slash, rather
                            // than a name read from the result.
                            AwardAutomatic.AwardedOption = new AwardedOption<Guid>() { AwardedOptionName = string.Format("{0}/{1}", BiddingProduct.BiddingProductID, Supplier.SupplierID) };
                            AwardAutomatic.BiddingProduct = BiddingProduct;
                            // The same Supplier instance is referenced by AwardAutomatic and by
                            // its BiddingSupplier.
                            AwardAutomatic.Supplier = Supplier;
                            BiddingSupplier.Supplier = Supplier;
                            BiddingSupplier.BiddingSupplierID = reader.GetSqlGuid("BiddingSupplierID");
                            AwardAutomatic.BiddingSupplier = BiddingSupplier;
                            BiddingOffer.AwardAutomatic = AwardAutomatic;
                            // IsActive carries the HasContract column of the row.
                            BiddingOffer.IsActive = reader.GetSqlBoolean("HasContract");
                            listData.Add(BiddingOffer);
                        }
                    }
                }

                return listData;
            }
        }

        /// <summary>
        /// Gets a BiddinOfferSupplier with possibilityes. 
        /// </summary>
        /// <param name="xmlElements">XML with products to update the price in bidding.</param>
        /// <param name="identifer">Identifer of user who is making the changes.</param>
        /// <param name="BiddingID">Indicates the Bidding Identifier.</param>
        public GridResult<T> UpdateRehabilitateMassiveSimulated(List<XElement> xmlElements, Guid identifer, Guid BiddingID)
        {
            List<T> listData = new List<T>();
            using (_conn)
            {
                // Like GetProductsNotOffer, this opens the field connection directly, and the
                // using above disposes it on return or on the error thrown below.
                Open();
                SqlDataReader reader = null;
                string query = string.Empty;
                query = "Bidding.prcBiddingOfferSupplier_SimulatedRehabilitate";

                // Only the first element of the list is sent, as its XML text; an empty list makes
                // FirstOrDefault return null and ToString throw NullReferenceException before the
                // command is built.
                SqlParameter[] parameters = {
                new SqlParameter("@xmlElements", xmlElements.FirstOrDefault().ToString()),
                new SqlParameter("@BiddingID", BiddingID)};

                SqlCommand cmd = new SqlCommand(query, _conn, null);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameters);
                // 600 seconds allows up to ten minutes for the procedure.
                cmd.CommandTimeout = 600;
                reader = cmd.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {

                        listData = new List<T>();
                        while (reader.Read())
                        {
                            // Each row is checked before mapping. The first non-empty ErrorMessage
                            // throws, discarding rows already collected, while the reader and
                            // connection are disposed as the exception leaves the using blocks.
                            string ErrorMessage = reader.GetSqlString("ErrorMessage");
                            if (!string.IsNullOrEmpty(ErrorMessage))
                            {
                                throw new Exception(ErrorMessage);
                            }

                            // Each item carries only a BiddingSupplier with the supplier's name
                            // and one further text; no offer fields are set.
                            T objBiddingOfferSupplier = Activator.CreateInstance<T>();
                            BiddingSupplier<Guid> objBiddingSupplier = new BiddingSupplier<Guid>();
                            Supplier<Guid> Supplier = new Supplier<Guid>();
                            Supplier.SupplierName = reader.GetSqlString("SupplierName");
                            // The SupplierContactAdress column is stored in SupplierTrayectory.
                            Supplier.SupplierTrayectory = reader.GetSqlString("SupplierContactAdress");
                            objBiddingSupplier.Supplier = Supplier;
                            objBiddingOfferSupplier.BiddingSupplier = objBiddingSupplier;
                            listData.Add(objBiddingOfferSupplier);
                        }
                    }
                }

                // As in GetAllInfo, Total stays 0 and the row count is available only through
                // Data.
                return new GridResult<T>() { Data = listData, Total = 0 };
            }
        }
    }
}
