/*
 * Builds, for each instance, a set of rows with new ids that a contract can be added from, and
 * adds contracts through the contract repository. The constructor first inserts the company,
 * lookups, supplier, bidding and the supplier's place in the bidding in one batch. It then
 * inserts, for each product, a product row, its supplier price, a bidding line and an offer. Every
 * name carries Tag, so tests can match rows by name in a shared database. AddContract relies on
 * all of these rows being in place before it runs.
 */
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.Contract;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Data.SQLServer;
using System;

namespace Galsavel.Sinapsis.Data.Tests.Contract
{
    /// <summary>
    /// Rows the contract tests stand on, made with fresh ids: a company, lookups, a supplier, a
    /// bidding in which the supplier's offers on three products (prices 12.50 each) are awarded,
    /// and a default and an agreed contract status.
    /// </summary>
    sealed class ContractSeed
    {
        /// <summary>
        /// Tag is the first 10 of the 32 hex digits of a new Guid in N format, so each seed marks
        /// its names with its own random prefix.
        /// </summary>
        public readonly string Tag = Guid.NewGuid().ToString("N").Substring(0, 10);
        public readonly Guid CompanyID = Guid.NewGuid(), CurrencyID = Guid.NewGuid(), PaymentMethodID = Guid.NewGuid(),
            PurchaseMethodID = Guid.NewGuid(), BiddingID = Guid.NewGuid(), SupplierID = Guid.NewGuid(), CategoryID = Guid.NewGuid(),
            DefaultStatusID = Guid.NewGuid(), AgreeStatusID = Guid.NewGuid(), AwardedOptionID = Guid.NewGuid(), TypeID = Guid.NewGuid(),
            MakerID = Guid.NewGuid(), TaxID = Guid.NewGuid();
        /// <summary>
        /// Three products match the three offers the constructor adds; tests pick single products
        /// by index to split them across contracts.
        /// </summary>
        public readonly Guid[] ProductIDs = { Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid() };

        public ContractSeed()
        {
            // The arguments are listed in the order of @p0 to @p14; the last, a new Guid, becomes
            // the BiddingSupplier id, which the product loop finds again through the bidding id.
            Sql.Exec(@"INSERT INTO COMPANY.Company (CompanyID, CompanyName) VALUES (@p1, 'Company ' + @p0);
INSERT INTO IFF.Currency (CurrencyID, CurrencyCode, CurrencyName) VALUES (@p2, 'C', 'Currency ' + @p0);
INSERT INTO IFF.PaymentMethod (PaymentMethodID, PaymentMethodName, PaymentMethodWeight) VALUES (@p3, 'Payment ' + @p0, 1);
INSERT INTO IFF.PurchaseMethod (PurchaseMethodID, PurchaseMethodName) VALUES (@p4, 'Purchase ' + @p0);
INSERT INTO IFF.ContractStatus (ContractStatusID, ContractStatusName, ContractStatusDefault) VALUES (@p5, 'Default ' + @p0, 1);
INSERT INTO IFF.ContractStatus (ContractStatusID, ContractStatusName, ContractStatusAgree) VALUES (@p6, 'Agreed ' + @p0, 1);
INSERT INTO IFF.ProductType (ProductTypeID, ProductTypeName) VALUES (@p7, 'Type ' + @p0);
INSERT INTO IFF.Manufacturer (ManufacturerID, ManufacturerName) VALUES (@p8, 'Maker ' + @p0);
INSERT INTO IFF.TypeSaleTax (TypeSaleTaxID, TypeSaleTaxName, TypeSaleTaxState) VALUES (@p9, 'Tax ' + @p0, 1);
INSERT INTO IFF.Category (CategoryID, CategoryName, CategoryWeight) VALUES (@p10, 'Category ' + @p0, 1);
INSERT INTO IFF.AwardedOption (AwardedOptionID, AwardedOptionName) VALUES (@p11, 'Awarded ' + @p0);
INSERT INTO Supplier.Supplier (SupplierID, SupplierName, SupplierTIN, SalesExperienceID, SupplierEmployeesNumber, AcknowledgmentID,
    SupplierNegotiableRates, SupplierDeadlinesFlexibility, SupplierChangeQuantityFlexibility) VALUES (@p12, 'Supplier ' + @p0, 'TIN' + @p0, NEWID(), 1, NEWID(), 0, 0, 0);
INSERT INTO BIDDING.Bidding (BiddingID, BiddingCode, BiddingName, BiddingIsPrivate, BiddingHasEndPrice, BiddingStartDate, BiddingStatusID,
    CurrencyID, PaymentMethodID, PurchaseMethodID) VALUES (@p13, 'B' + @p0, 'Bidding ' + @p0, 0, 0, GETDATE(), NEWID(), @p2, @p3, @p4);
INSERT INTO BIDDING.BiddingSupplier (BiddingSupplierID, BiddingID, SupplierID) VALUES (@p14, @p13, @p12);",
                Tag, CompanyID, CurrencyID, PaymentMethodID, PurchaseMethodID, DefaultStatusID, AgreeStatusID, TypeID, MakerID, TaxID, CategoryID,
                AwardedOptionID, SupplierID, BiddingID, Guid.NewGuid());
            // The offer is inserted with INSERT ... SELECT from BiddingSupplier by bidding id, so
            // it needs the batch above to have run. It yields one offer per product because this
            // bidding has one supplier row. @p0 is i + Tag, an int joined to a string, so product
            // 0 with tag abc gets SKU0abc. Quantity is 4 + i, giving offers of 4, 5 and 6, each
            // against a bidding line of 10 at a price of 12.5.
            for (int i = 0; i < ProductIDs.Length; i++)
                Sql.Exec(@"INSERT INTO PRODUCT.Product (ProductID, ProductSKU, ProductName, ProductTypeID, PackageUnitID, TypeSaleTaxID, ProductPriceControl,
    ManufacturerID, ProductState, CategoryID)
VALUES (@p5, 'SKU' + @p0, 'Product ' + @p0, @p1, NEWID(), @p3, 0, @p2, 1, @p9);
INSERT INTO PRODUCT.ProductSupplierProduct (ProductSupplierProductID, ProductID, SupplierProductID, ProductQualityID, Price) VALUES (@p6, @p5, NEWID(), NEWID(), 12.5);
INSERT INTO BIDDING.BiddingProduct (BiddingProductID, BiddingID, ProductID, BiddingProductQuantity, BiddingProductDeliveryDate) VALUES (@p7, @p8, @p5, 10, '2030-01-15');
INSERT INTO BIDDING.BiddingOfferSupplier (BiddinOfferSupplierID, BiddingSupplierID, BiddingProductID, ProductSupplierProductID, Quantity,
    Discount, Comment, MinimumQuantity, AwardedOptionID)
SELECT NEWID(), BiddingSupplierID, @p7, @p6, 4 + @p4, 1.5, 'Offer ' + @p0, 1, @p10 FROM BIDDING.BiddingSupplier WHERE BiddingID = @p8;",
                    i + Tag, TypeID, MakerID, TaxID, i, ProductIDs[i], Guid.NewGuid(), Guid.NewGuid(), BiddingID, CategoryID, AwardedOptionID);
        }

        /// <summary>
        /// Builds a new contract repository bound to the given company id on each call.
        /// </summary>
        public static ContractData<Contract<Guid>, Currency<Guid>, PaymentMethod<Guid>, Bidding<Guid>, BiddingStatus<Guid>, PurchaseMethod<Guid>> Contracts(Guid company) =>
            new ContractData<Contract<Guid>, Currency<Guid>, PaymentMethod<Guid>, Bidding<Guid>, BiddingStatus<Guid>, PurchaseMethod<Guid>>(company);

        /// <summary>Makes the contract of the supplier's awarded products not under contract yet (only
        /// <paramref name="product"/> when given) through ContractData.Add, and returns it with its id.</summary>
        public Contract<Guid> AddContract(Guid product = default(Guid), bool agree = false)
        {
            // ContractID is chosen here, and the same object is returned after Add, so callers
            // read the id from it; the four random hex digits vary each contract's name within one
            // seed.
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
