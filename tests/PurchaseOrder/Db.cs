using System;
using System.Configuration;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.Tests.PurchaseOrder
{
    /// <summary>
    /// Puts the rows an order rests on straight into the stand-in: a company, a supplier with its
    /// principal contact, a contract on a bidding, the supplier's awarded products, a purchase
    /// order status and a logistic company.
    /// </summary>
    class Db
    {
        public readonly string Tag = Guid.NewGuid().ToString("N").Substring(0, 12);
        public Guid CompanyID = Guid.NewGuid(), SupplierID = Guid.NewGuid(), BiddingID = Guid.NewGuid(), ContractID = Guid.NewGuid(),
            StatusID = Guid.NewGuid(), LogisticCompanyID = Guid.NewGuid(), CategoryID = Guid.NewGuid();
        public string SupplierName => "Supplier " + Tag;
        public string ContractName => "Contract " + Tag;
        public string ContactAddress => "sales." + Tag + "@supplier.test";

        public static void Exec(string text, params object[] nameValues)
        {
            using (var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
            {
                conn.Open();
                var cmd = new SqlCommand(text, conn);
                for (int i = 0; i < nameValues.Length; i += 2)
                    cmd.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1] ?? DBNull.Value);
                cmd.ExecuteNonQuery();
            }
        }

        public Db()
        {
            Guid currency = Guid.NewGuid(), payment = Guid.NewGuid();
            Exec("INSERT INTO COMPANY.Company (CompanyID, CompanyName) VALUES (@co, @con);" +
                 "INSERT INTO Supplier.Supplier (SupplierID, SupplierName, SupplierTIN, SalesExperienceID, SupplierEmployeesNumber, AcknowledgmentID, " +
                 "SupplierNegotiableRates, SupplierDeadlinesFlexibility, SupplierChangeQuantityFlexibility) VALUES (@s, @sn, @tin, NEWID(), 10, NEWID(), 0, 0, 0);" +
                 "INSERT INTO Supplier.SupplierContact (SupplierContactID, SupplierID, SupplierContactDecripcion, ContactTypeID, SupplierContactAdress, " +
                 "SupplierContactNumber, SupplierContactPrincipal) VALUES (NEWID(), @s, 'Sales', NEWID(), @mail, '555', 1);" +
                 "INSERT INTO IFF.Currency (CurrencyID, CurrencyCode, CurrencyName) VALUES (@cur, 'COP', @curn);" +
                 "INSERT INTO IFF.PaymentMethod (PaymentMethodID, PaymentMethodName, PaymentMethodWeight) VALUES (@pm, @pmn, 1);" +
                 "INSERT INTO BIDDING.Bidding (BiddingID, BiddingCode, BiddingName, BiddingIsPrivate, BiddingHasEndPrice, BiddingStartDate, BiddingStatusID, " +
                 "CurrencyID, PaymentMethodID, PurchaseMethodID) VALUES (@b, @tag, @tag, 0, 0, GETDATE(), NEWID(), @cur, @pm, NEWID());" +
                 "INSERT INTO BIDDING.BiddingSupplier (BiddingSupplierID, BiddingID, SupplierID) VALUES (NEWID(), @b, @s);" +
                 "INSERT INTO Contract.Contract (ContractID, ContractCode, ContractName, ContractStartDate, BiddingID, SupplierID, CurrencyID, " +
                 "PaymentMethodID, ContractStatusID) VALUES (@c, @cc, @cn, GETDATE(), @b, @s, @cur, @pm, NEWID());" +
                 "INSERT INTO IFF.PurchaseOrderStatus (PurchaseOrderStatusID, PurchaseOrderStatusName, PurchaseOrderStatusOrder, PurchaseOrderStatusCreated) " +
                 "VALUES (@st, @stn, 1, 1);" +
                 "INSERT INTO IFF.LogisticCompany (LogisticCompanyID, LogisticCompanyName, LogisticCompanyTrackingURI) VALUES (@lc, @lcn, 'https://track.test/{{NoGuia}}');" +
                 "INSERT INTO IFF.Category (CategoryID, CategoryName, CategoryWeight) VALUES (@cat, @catn, 1)",
                "@co", CompanyID, "@con", "Company " + Tag, "@s", SupplierID, "@sn", SupplierName, "@tin", "TIN-" + Tag, "@mail", ContactAddress,
                "@cur", currency, "@curn", "Peso " + Tag, "@pm", payment, "@pmn", "Credit " + Tag, "@b", BiddingID, "@tag", Tag,
                "@c", ContractID, "@cc", "CT-" + Tag, "@cn", ContractName, "@st", StatusID, "@stn", "Created " + Tag,
                "@lc", LogisticCompanyID, "@lcn", "Logistic " + Tag, "@cat", CategoryID, "@catn", "Category " + Tag);
        }

        /// <summary>
        /// A product of the contract (quantity 100) that the supplier was awarded at price with the
        /// discount, under its supplier SKU "S-" + sku.
        /// </summary>
        public Guid Product(string sku, decimal price = 90m, decimal discount = 10m)
        {
            Guid product = Guid.NewGuid(), supplierProduct = Guid.NewGuid(), psp = Guid.NewGuid(), biddingProduct = Guid.NewGuid(),
                type = Guid.NewGuid(), unit = Guid.NewGuid(), tax = Guid.NewGuid(), maker = Guid.NewGuid();
            Exec("INSERT INTO IFF.ProductType (ProductTypeID, ProductTypeName) VALUES (@ty, @tyn);" +
                 "INSERT INTO IFF.PackageUnit (PackageUnitID, PackageUnitName) VALUES (@u, @un);" +
                 "INSERT INTO IFF.TypeSaleTax (TypeSaleTaxID, TypeSaleTaxName, TypeSaleTaxPercent, TypeSaleTaxState) VALUES (@tx, @txn, 19, 1);" +
                 "INSERT INTO IFF.Manufacturer (ManufacturerID, ManufacturerName) VALUES (@m, @mn);" +
                 "INSERT INTO PRODUCT.Product (ProductID, ProductSKU, ProductName, ProductLookUp, ProductTypeID, PackageUnitID, TypeSaleTaxID, " +
                 "ProductPriceControl, ManufacturerID, ProductState, CategoryID) VALUES (@p, @sku, @pn, @sku, @ty, @u, @tx, 0, @m, 1, @cat);" +
                 "INSERT INTO Supplier.SupplierProduct (SupplierProductID, SupplierProductSKU, SupplierProductName, SupplierProductLookUp, ProductTypeID, " +
                 "SupplierProductState, CategoryID) VALUES (@sp, @ssku, @spn, @ssku, @ty, 1, @cat);" +
                 "INSERT INTO PRODUCT.ProductSupplierProduct (ProductSupplierProductID, ProductID, SupplierProductID, ProductQualityID, Price) " +
                 "VALUES (@psp, @p, @sp, NEWID(), @price);" +
                 "INSERT INTO BIDDING.BiddingProduct (BiddingProductID, BiddingID, ProductID, BiddingProductQuantity) VALUES (@bp, @b, @p, 100);" +
                 "INSERT INTO BIDDING.BiddinOfferSupplier (BiddinOfferSupplierID, BiddingSupplierID, BiddingProductID, ProductSupplierProductID, Discount, AwardedOptionID) " +
                 "SELECT NEWID(), bs.BiddingSupplierID, @bp, @psp, @d, NEWID() FROM BIDDING.BiddingSupplier bs WHERE bs.BiddingID = @b AND bs.SupplierID = @s;" +
                 "INSERT INTO Contract.ContractProduct (ContractProductID, ContractID, ProductID, ContractProductQuantity, ContractProductComment) " +
                 "VALUES (NEWID(), @c, @p, 100, @cpc)",
                "@ty", type, "@tyn", "Type " + sku, "@u", unit, "@un", "Box " + sku, "@tx", tax, "@txn", "VAT " + sku, "@m", maker, "@mn", "Maker " + sku,
                "@p", product, "@sku", sku, "@pn", "Product " + sku, "@cat", CategoryID, "@sp", supplierProduct, "@ssku", "S-" + sku,
                "@spn", "Supplier product " + sku, "@psp", psp, "@price", price, "@bp", biddingProduct, "@b", BiddingID, "@d", discount,
                "@s", SupplierID, "@c", ContractID, "@cpc", "Contract terms " + sku);
            return product;
        }

        /// <summary>A purchase order status of its own, with the flags given.</summary>
        public static Guid Status(string name, bool completed = false)
        {
            var id = Guid.NewGuid();
            Exec("INSERT INTO IFF.PurchaseOrderStatus (PurchaseOrderStatusID, PurchaseOrderStatusName, PurchaseOrderStatusOrder, PurchaseOrderStatusCompleted) " +
                 "VALUES (@id, @n, 2, @c)", "@id", id, "@n", name, "@c", completed);
            return id;
        }

        /// <summary>A delivery address of a new customer in a new city.</summary>
        public Guid Address(out string customerName, out string cityName)
        {
            Guid country = Guid.NewGuid(), state = Guid.NewGuid(), city = Guid.NewGuid(), customer = Guid.NewGuid(), address = Guid.NewGuid();
            customerName = "Customer " + Tag;
            cityName = "City " + Tag;
            Exec("INSERT INTO IFF.Country (CountryID, CountryName) VALUES (@co, @tag);" +
                 "INSERT INTO IFF.GeographicalState (GeographicalStateID, GeographicalStateName, CountryID) VALUES (@st, @stn, @co);" +
                 "INSERT INTO IFF.City (CityID, CityName, GeographicalStateID) VALUES (@ci, @cin, @st);" +
                 "INSERT INTO CUSTOMER.Customer (CustomerID, CustomerTINNumber, CustomerName, CorporateSectorID, CustomerState, IntegrationModeID) " +
                 "VALUES (@cu, @tag, @cun, NEWID(), 1, NEWID());" +
                 "INSERT INTO CUSTOMER.CustomerAddress (CustomerAddressID, CustomerID, CustomerAddressDescription, PurposeID, AddressNumber, CityID, " +
                 "CustomerAddressPrincipal, PrincipalForContry) VALUES (@a, @cu, 'Warehouse', NEWID(), 'Street 1 # 2-3', @ci, 1, 0)",
                "@co", country, "@tag", Tag, "@st", state, "@stn", "State " + Tag, "@ci", city, "@cin", cityName, "@cu", customer,
                "@cun", customerName, "@a", address);
            return address;
        }

        /// <summary>The Values of an order on this contract with one line per (product, quantity).</summary>
        public string OrderValues(Guid orderId, string code, Guid tokenId, params (Guid product, int quantity)[] lines)
        {
            var products = string.Join(",", Array.ConvertAll(lines, l =>
                "{\"ProductID\":\"" + l.product + "\",\"PurchaseOrderProductQuantity\":" + l.quantity + ",\"PurchaseOrderProductComment\":\"Line of " + code + "\"}"));
            return "{\"PurchaseOrderID\":\"" + orderId + "\",\"PurchaseOrderCode\":\"" + code + "\",\"PurchaseOrderName\":\"Order " + code +
                   "\",\"ContractID\":\"" + ContractID + "\",\"PurchaseOrderStatusID\":\"" + StatusID + "\",\"TokenID\":\"" + tokenId +
                   "\",\"Products\":[" + products + "]}";
        }
    }
}
