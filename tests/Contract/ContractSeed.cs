using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.Contract;
using Galsavel.Sinapsis.Core.Domain.Customer;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;

namespace Galsavel.Sinapsis.Data.Tests.Contract
{
    /// <summary>
    /// Rows the contract tests stand on, made with fresh ids: a company, lookups, a supplier, a
    /// bidding in which the supplier's offers on three products (prices 12.50 each) are awarded,
    /// and a default and an agreed contract status.
    /// </summary>
    sealed class ContractSeed
    {
        public readonly string Tag = Guid.NewGuid().ToString("N").Substring(0, 10);
        public readonly Guid CompanyID = Guid.NewGuid(), CurrencyID = Guid.NewGuid(), PaymentMethodID = Guid.NewGuid(),
            PurchaseMethodID = Guid.NewGuid(), BiddingID = Guid.NewGuid(), SupplierID = Guid.NewGuid(), CategoryID = Guid.NewGuid(),
            DefaultStatusID = Guid.NewGuid(), AgreeStatusID = Guid.NewGuid(), AwardedOptionID = Guid.NewGuid(), TypeID = Guid.NewGuid(),
            MakerID = Guid.NewGuid(), TaxID = Guid.NewGuid();
        public readonly Guid[] ProductIDs = { Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid() };

        public ContractSeed()
        {
            Sql(@"INSERT INTO COMPANY.Company (CompanyID, CompanyName) VALUES (@Co, 'Company ' + @T);
INSERT INTO IFF.Currency (CurrencyID, CurrencyCode, CurrencyName) VALUES (@Cu, 'C', 'Currency ' + @T);
INSERT INTO IFF.PaymentMethod (PaymentMethodID, PaymentMethodName, PaymentMethodWeight) VALUES (@Pm, 'Payment ' + @T, 1);
INSERT INTO IFF.PurchaseMethod (PurchaseMethodID, PurchaseMethodName) VALUES (@Pu, 'Purchase ' + @T);
INSERT INTO IFF.ContractStatus (ContractStatusID, ContractStatusName, ContractStatusDefault) VALUES (@Sd, 'Default ' + @T, 1);
INSERT INTO IFF.ContractStatus (ContractStatusID, ContractStatusName, ContractStatusAgree) VALUES (@Sa, 'Agreed ' + @T, 1);
INSERT INTO IFF.ProductType (ProductTypeID, ProductTypeName) VALUES (@Ty, 'Type ' + @T);
INSERT INTO IFF.Manufacturer (ManufacturerID, ManufacturerName) VALUES (@Ma, 'Maker ' + @T);
INSERT INTO IFF.TypeSaleTax (TypeSaleTaxID, TypeSaleTaxName, TypeSaleTaxState) VALUES (@Tx, 'Tax ' + @T, 1);
INSERT INTO IFF.Category (CategoryID, CategoryName, CategoryWeight) VALUES (@Ca, 'Category ' + @T, 1);
INSERT INTO IFF.AwardedOption (AwardedOptionID, AwardedOptionName) VALUES (@Ao, 'Awarded ' + @T);
INSERT INTO Supplier.Supplier (SupplierID, SupplierName, SupplierTIN, SalesExperienceID, SupplierEmployeesNumber, AcknowledgmentID,
    SupplierNegotiableRates, SupplierDeadlinesFlexibility, SupplierChangeQuantityFlexibility) VALUES (@Su, 'Supplier ' + @T, 'TIN' + @T, NEWID(), 1, NEWID(), 0, 0, 0);
INSERT INTO BIDDING.Bidding (BiddingID, BiddingCode, BiddingName, BiddingIsPrivate, BiddingHasEndPrice, BiddingStartDate, BiddingStatusID,
    CurrencyID, PaymentMethodID, PurchaseMethodID) VALUES (@Bi, 'B' + @T, 'Bidding ' + @T, 0, 0, GETDATE(), NEWID(), @Cu, @Pm, @Pu);
INSERT INTO BIDDING.BiddingSupplier (BiddingSupplierID, BiddingID, SupplierID) VALUES (@Bs, @Bi, @Su);",
                ("@T", Tag), ("@Co", CompanyID), ("@Cu", CurrencyID), ("@Pm", PaymentMethodID), ("@Pu", PurchaseMethodID),
                ("@Sd", DefaultStatusID), ("@Sa", AgreeStatusID), ("@Ty", TypeID), ("@Ma", MakerID), ("@Tx", TaxID),
                ("@Ca", CategoryID), ("@Ao", AwardedOptionID), ("@Su", SupplierID), ("@Bi", BiddingID), ("@Bs", Guid.NewGuid()));
            for (int i = 0; i < ProductIDs.Length; i++)
                Sql(@"INSERT INTO PRODUCT.Product (ProductID, ProductSKU, ProductName, ProductTypeID, PackageUnitID, TypeSaleTaxID, ProductPriceControl,
    ManufacturerID, ProductState, CategoryID)
VALUES (@P, 'SKU' + @N, 'Product ' + @N, @Ty, NEWID(), @Tx, 0, @Ma, 1, @Ca);
INSERT INTO PRODUCT.ProductSupplierProduct (ProductSupplierProductID, ProductID, SupplierProductID, ProductQualityID, Price) VALUES (@Ps, @P, NEWID(), NEWID(), 12.5);
INSERT INTO BIDDING.BiddingProduct (BiddingProductID, BiddingID, ProductID, BiddingProductQuantity, BiddingProductDeliveryDate) VALUES (@Bp, @Bi, @P, 10, '2030-01-15');
INSERT INTO BIDDING.BiddinOfferSupplier (BiddinOfferSupplierID, BiddingSupplierID, BiddingProductID, ProductSupplierProductID, Quantity,
    Discount, Comment, MinimumQuantity, AwardedOptionID)
SELECT NEWID(), BiddingSupplierID, @Bp, @Ps, 4 + @I, 1.5, 'Offer ' + @N, 1, @Ao FROM BIDDING.BiddingSupplier WHERE BiddingID = @Bi;",
                    ("@N", i + Tag), ("@Ty", TypeID), ("@Ma", MakerID), ("@Tx", TaxID), ("@I", i), ("@P", ProductIDs[i]), ("@Ps", Guid.NewGuid()), ("@Bp", Guid.NewGuid()),
                    ("@Bi", BiddingID), ("@Ca", CategoryID), ("@Ao", AwardedOptionID));
        }

        public static void Sql(string text, params (string Name, object Value)[] values)
        {
            using (var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
            {
                conn.Open();
                var cmd = new SqlCommand(text, conn);
                foreach (var v in values) cmd.Parameters.AddWithValue(v.Name, v.Value);
                cmd.ExecuteNonQuery();
            }
        }

        public static ContractData<Contract<Guid>, Currency<Guid>, PaymentMethod<Guid>, Bidding<Guid>, BiddingStatus<Guid>, PurchaseMethod<Guid>> Contracts(Guid company) =>
            new ContractData<Contract<Guid>, Currency<Guid>, PaymentMethod<Guid>, Bidding<Guid>, BiddingStatus<Guid>, PurchaseMethod<Guid>>(company);

        /// <summary>Makes the contract of the supplier's awarded products not under contract yet (only
        /// <paramref name="product"/> when given) through ContractData.Add, and returns it with its id.</summary>
        public Contract<Guid> AddContract(Guid product = default(Guid), bool agree = false)
        {
            var contract = new Contract<Guid>
            {
                ContractID = Guid.NewGuid(), ContractName = "Contract " + Tag + " " + Guid.NewGuid().ToString("N").Substring(0, 4),
                ContractCode = "K" + Tag, ContractComments = "Comments " + Tag, ContractStartDate = new DateTime(2030, 1, 1),
                ContractEndDate = new DateTime(2030, 12, 31), Currency = new Currency<Guid> { CurrencyID = CurrencyID },
                PaymentMethod = new PaymentMethod<Guid> { PaymentMethodID = PaymentMethodID }, Bidding = new Bidding<Guid> { BiddingID = BiddingID },
                Supplier = new Supplier<Guid> { SupplierID = SupplierID }, ProductID = product, AutomaticContractAgree = agree
            };
            Contracts(CompanyID).Add(contract);
            return contract;
        }
    }
}
