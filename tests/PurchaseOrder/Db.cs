/*
 * Writes, by raw SQL, every row a purchase order test needs. Each name and code carries a
 * 12-character Tag, so several instances can live side by side in one database. The constructor
 * adds a company, a supplier with a principal contact, a currency and payment method, a bidding
 * the supplier takes part in, a contract, a created status, a logistic company and a category.
 * Product then adds products awarded to that supplier in that bidding and listed on the contract.
 * OrderValues builds the JSON text taken as an order's Values. Address and the static Status add
 * rows an order can later point to.
 */
using System;

namespace Galsavel.Sinapsis.Data.Tests.PurchaseOrder
{
    /// <summary>
    /// Puts the rows an order rests on straight into the stand-in: a company, a supplier with its
    /// principal contact, a contract on a bidding, the supplier's awarded products, a purchase
    /// order status and a logistic company.
    /// </summary>
    class Db
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without dashes. The first 12 keep names short while
        /// making clashes between instances unlikely.
        /// </summary>
        public readonly string Tag = Guid.NewGuid().ToString("N").Substring(0, 12);
        /// <summary>
        /// Each instance gets its own IDs. The constructor inserts rows under them, and tests
        /// compare query results against them.
        /// </summary>
        public Guid CompanyID = Guid.NewGuid(), SupplierID = Guid.NewGuid(), BiddingID = Guid.NewGuid(), ContractID = Guid.NewGuid(),
            StatusID = Guid.NewGuid(), LogisticCompanyID = Guid.NewGuid(), CategoryID = Guid.NewGuid();
        public string SupplierName => "Supplier " + Tag;
        public string ContractName => "Contract " + Tag;
        /// <summary>
        /// The principal contact's value. Tests expect some queries to return it in the supplier
        /// name field.
        /// </summary>
        public string ContactAddress => "sales." + Tag + "@supplier.test";

        public Db()
        {
            // Only needed inside the batch, so these are not kept as fields.
            Guid currency = Guid.NewGuid(), payment = Guid.NewGuid();
            // One batch with positional parameters @p0 to @p20 in argument order. Reused
            // parameters tie the rows together: @p2 is the supplier, @p6 the currency, @p8 the
            // payment method and @p10 the bidding. Columns filled with NEWID() get IDs that no row
            // here holds. The status is flagged as created, and OrderValues gives every new order
            // this status.
            Sql.Exec("INSERT INTO COMPANY.Company (CompanyID, CompanyName) VALUES (@p0, @p1);" +
                     "INSERT INTO Supplier.Supplier (SupplierID, SupplierName, SupplierTIN, SalesExperienceID, SupplierEmployeesNumber, AcknowledgmentID, " +
                     "SupplierNegotiableRates, SupplierDeadlinesFlexibility, SupplierChangeQuantityFlexibility) VALUES (@p2, @p3, @p4, NEWID(), 10, NEWID(), 0, 0, 0);" +
                     "INSERT INTO Supplier.SupplierContact (SupplierContactID, SupplierID, SupplierContactDecripcion, ContactTypeID, SupplierContactAdress, " +
                     "SupplierContactNumber, SupplierContactPrincipal) VALUES (NEWID(), @p2, 'Sales', NEWID(), @p5, '555', 1);" +
                     "INSERT INTO IFF.Currency (CurrencyID, CurrencyCode, CurrencyName) VALUES (@p6, 'COP', @p7);" +
                     "INSERT INTO IFF.PaymentMethod (PaymentMethodID, PaymentMethodName, PaymentMethodWeight) VALUES (@p8, @p9, 1);" +
                     "INSERT INTO BIDDING.Bidding (BiddingID, BiddingCode, BiddingName, BiddingIsPrivate, BiddingHasEndPrice, BiddingStartDate, BiddingStatusID, " +
                     "CurrencyID, PaymentMethodID, PurchaseMethodID) VALUES (@p10, @p11, @p11, 0, 0, GETDATE(), NEWID(), @p6, @p8, NEWID());" +
                     "INSERT INTO BIDDING.BiddingSupplier (BiddingSupplierID, BiddingID, SupplierID) VALUES (NEWID(), @p10, @p2);" +
                     "INSERT INTO Contract.Contract (ContractID, ContractCode, ContractName, ContractStartDate, BiddingID, SupplierID, CurrencyID, " +
                     "PaymentMethodID, ContractStatusID) VALUES (@p12, @p13, @p14, GETDATE(), @p10, @p2, @p6, @p8, NEWID());" +
                     "INSERT INTO IFF.PurchaseOrderStatus (PurchaseOrderStatusID, PurchaseOrderStatusName, PurchaseOrderStatusOrder, PurchaseOrderStatusCreated) " +
                     "VALUES (@p15, @p16, 1, 1);" +
                     "INSERT INTO IFF.LogisticCompany (LogisticCompanyID, LogisticCompanyName, LogisticCompanyTrackingURI) VALUES (@p17, @p18, 'https://track.test/{{NoGuia}}');" +
                     "INSERT INTO IFF.Category (CategoryID, CategoryName, CategoryWeight) VALUES (@p19, @p20, 1)",
                CompanyID, "Company " + Tag, SupplierID, SupplierName, "TIN-" + Tag, ContactAddress, currency, "Peso " + Tag, payment,
                "Credit " + Tag, BiddingID, Tag, ContractID, "CT-" + Tag, ContractName, StatusID, "Created " + Tag, LogisticCompanyID,
                "Logistic " + Tag, CategoryID, "Category " + Tag);
        }

        /// <summary>
        /// A product of the contract (quantity 100) that the supplier was awarded at price with the
        /// discount, under its supplier SKU "S-" + sku.
        /// </summary>
        public Guid Product(string sku, decimal price = 90m, decimal discount = 10m)
        {
            // Each call makes its own type, unit, tax, manufacturer, product and supplier product.
            // Products of one Db therefore share only the category, bidding, supplier and
            // contract.
            Guid product = Guid.NewGuid(), supplierProduct = Guid.NewGuid(), psp = Guid.NewGuid(), biddingProduct = Guid.NewGuid(),
                type = Guid.NewGuid(), unit = Guid.NewGuid(), tax = Guid.NewGuid(), maker = Guid.NewGuid();
            // The product-supplier link (@p15) carries the price, and the bidding offer joins it
            // to the bidding product with the discount. The offer finds its BiddingSupplierID with
            // a SELECT on the participation row the constructor wrote, so without that row no
            // offer is inserted. The SKU also serves as the product's lookup value, and "S-" plus
            // the SKU as the supplier product's.
            Sql.Exec("INSERT INTO IFF.ProductType (ProductTypeID, ProductTypeName) VALUES (@p0, @p1);" +
                     "INSERT INTO IFF.PackageUnit (PackageUnitID, PackageUnitName) VALUES (@p2, @p3);" +
                     "INSERT INTO IFF.TypeSaleTax (TypeSaleTaxID, TypeSaleTaxName, TypeSaleTaxPercent, TypeSaleTaxState) VALUES (@p4, @p5, 19, 1);" +
                     "INSERT INTO IFF.Manufacturer (ManufacturerID, ManufacturerName) VALUES (@p6, @p7);" +
                     "INSERT INTO PRODUCT.Product (ProductID, ProductSKU, ProductName, ProductLookUp, ProductTypeID, PackageUnitID, TypeSaleTaxID, " +
                     "ProductPriceControl, ManufacturerID, ProductState, CategoryID) VALUES (@p8, @p9, @p10, @p9, @p0, @p2, @p4, 0, @p6, 1, @p11);" +
                     "INSERT INTO Supplier.SupplierProduct (SupplierProductID, SupplierProductSKU, SupplierProductName, SupplierProductLookUp, ProductTypeID, " +
                     "SupplierProductState, CategoryID) VALUES (@p12, @p13, @p14, @p13, @p0, 1, @p11);" +
                     "INSERT INTO PRODUCT.ProductSupplierProduct (ProductSupplierProductID, ProductID, SupplierProductID, ProductQualityID, Price) " +
                     "VALUES (@p15, @p8, @p12, NEWID(), @p16);" +
                     "INSERT INTO BIDDING.BiddingProduct (BiddingProductID, BiddingID, ProductID, BiddingProductQuantity) VALUES (@p17, @p18, @p8, 100);" +
                     "INSERT INTO BIDDING.BiddingOfferSupplier (BiddinOfferSupplierID, BiddingSupplierID, BiddingProductID, ProductSupplierProductID, Discount, AwardedOptionID) " +
                     "SELECT NEWID(), bs.BiddingSupplierID, @p17, @p15, @p19, NEWID() FROM BIDDING.BiddingSupplier bs WHERE bs.BiddingID = @p18 AND bs.SupplierID = @p20;" +
                     "INSERT INTO Contract.ContractProduct (ContractProductID, ContractID, ProductID, ContractProductQuantity, ContractProductComment) " +
                     "VALUES (NEWID(), @p21, @p8, 100, @p22)",
                type, "Type " + sku, unit, "Box " + sku, tax, "VAT " + sku, maker, "Maker " + sku, product, sku, "Product " + sku, CategoryID,
                supplierProduct, "S-" + sku, "Supplier product " + sku, psp, price, biddingProduct, BiddingID, discount, SupplierID, ContractID,
                "Contract terms " + sku);
            // Orders refer to this ID in their lines, while file loads find the product by its
            // SKU.
            return product;
        }

        /// <summary>A purchase order status of its own, with the flags given.</summary>
        public static Guid Status(string name, bool completed = false)
        {
            // Needs no instance. Its order is 2, and the created flag is not set by this insert.
            var id = Guid.NewGuid();
            Sql.Exec("INSERT INTO IFF.PurchaseOrderStatus (PurchaseOrderStatusID, PurchaseOrderStatusName, PurchaseOrderStatusOrder, PurchaseOrderStatusCompleted) " +
                     "VALUES (@p0, @p1, 2, @p2)", id, name, completed);
            return id;
        }

        /// <summary>A delivery address of a new customer in a new city.</summary>
        public Guid Address(out string customerName, out string cityName)
        {
            Guid country = Guid.NewGuid(), state = Guid.NewGuid(), city = Guid.NewGuid(), customer = Guid.NewGuid(), address = Guid.NewGuid();
            customerName = "Customer " + Tag;
            cityName = "City " + Tag;
            // The Tag serves both as the country name and as the customer's TIN (@p1). The address
            // is marked as the customer's principal one and lies in the new city.
            Sql.Exec("INSERT INTO IFF.Country (CountryID, CountryName) VALUES (@p0, @p1);" +
                     "INSERT INTO IFF.GeographicalState (GeographicalStateID, GeographicalStateName, CountryID) VALUES (@p2, @p3, @p0);" +
                     "INSERT INTO IFF.City (CityID, CityName, GeographicalStateID) VALUES (@p4, @p5, @p2);" +
                     "INSERT INTO CUSTOMER.Customer (CustomerID, CustomerTINNumber, CustomerName, CorporateSectorID, CustomerState, IntegrationModeID) " +
                     "VALUES (@p6, @p1, @p7, NEWID(), 1, NEWID());" +
                     "INSERT INTO CUSTOMER.CustomerAddress (CustomerAddressID, CustomerID, CustomerAddressDescription, PurposeID, AddressNumber, CityID, " +
                     "CustomerAddressPrincipal, PrincipalForContry) VALUES (@p8, @p6, 'Warehouse', NEWID(), 'Street 1 # 2-3', @p4, 1, 0)",
                country, Tag, state, "State " + Tag, city, cityName, customer, customerName, address);
            return address;
        }

        /// <summary>The Values of an order on this contract with one line per (product, quantity).</summary>
        public string OrderValues(Guid orderId, string code, Guid tokenId, params (Guid product, int quantity)[] lines)
        {
            // Each (product, quantity) pair becomes one JSON object, and with no lines the
            // Products array is empty. For example, (P, 5) gives
            // {"ProductID":"P","PurchaseOrderProductQuantity":5,"PurchaseOrderProductComment":"Line
            // of " plus the code}.
            var products = string.Join(",", Array.ConvertAll(lines, l =>
                "{\"ProductID\":\"" + l.product + "\",\"PurchaseOrderProductQuantity\":" + l.quantity + ",\"PurchaseOrderProductComment\":\"Line of " + code + "\"}"));
            // Values are concatenated as they are, so the code should hold no characters JSON
            // would need escaped. Every order built here refers to this Db's contract and created
            // status.
            return "{\"PurchaseOrderID\":\"" + orderId + "\",\"PurchaseOrderCode\":\"" + code + "\",\"PurchaseOrderName\":\"Order " + code +
                   "\",\"ContractID\":\"" + ContractID + "\",\"PurchaseOrderStatusID\":\"" + StatusID + "\",\"TokenID\":\"" + tokenId +
                   "\",\"Products\":[" + products + "]}";
        }
    }
}
