/*
 * Tests the contract-product repository with rows built by ContractSeed. The tests cover reading a
 * seeded contract's lines, adding, locking and deleting a line, and listing a supplier's lines
 * with their awarded offers. They also cover filtering the lines that purchase orders can take
 * once the contract is agreed. Data creates a new repository for each call, constructed with
 * Guid.Empty.
 */
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.Contract;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Contract
{
    [Collection("Database")]
    public class ContractProductDataTests
    {
        /// <summary>
        /// The thirteen type arguments fix the domain types the repository builds for contracts,
        /// products, biddings and their lookups.
        /// </summary>
        static ContractProductData<ContractProduct<Guid>, Contract<Guid>, Currency<Guid>, PaymentMethod<Guid>, Product<Guid>, ProductType<Guid>,
            PackageUnit<Guid>, TypeSaleTax<Guid>, Manufacturer<Guid>, Category<Guid>, Bidding<Guid>, BiddingStatus<Guid>, PurchaseMethod<Guid>> Data() =>
            new ContractProductData<ContractProduct<Guid>, Contract<Guid>, Currency<Guid>, PaymentMethod<Guid>, Product<Guid>, ProductType<Guid>,
                PackageUnit<Guid>, TypeSaleTax<Guid>, Manufacturer<Guid>, Category<Guid>, Bidding<Guid>, BiddingStatus<Guid>, PurchaseMethod<Guid>>(Guid.Empty);

        [Fact]
        public void AddGetListsUpdateAndDelete()
        {
            var seed = new ContractSeed();
            // A contract made for product 0 only. The list by contract id is expected to hold
            // exactly one line, with quantity 4, an empty comment and the seeded delivery date.
            var contract = seed.AddContract(seed.ProductIDs[0]);
            var fromBidding = Data().GetListByIdOptionTwo(contract.ContractID).Data.Single();
            Assert.Equal("Product 0" + seed.Tag, fromBidding.Product.ProductName);
            Assert.Equal("Maker " + seed.Tag, fromBidding.Product.Manufacturer.ManufacturerName);
            Assert.Equal(4, fromBidding.ContractProductQuantity);
            Assert.Equal(string.Empty, fromBidding.ContractProductComment);
            Assert.Equal(new DateTime(2030, 1, 15), fromBidding.ContractProductDeliveryDate);
            // Total is the number of lines, 1, whatever the page size.
            Assert.Equal(1, Data().GetListByIdOptionTwo(contract.ContractID, new GridOptions { Page = 1, PageSize = 5 }).Total);

            var added = Data().Add(new ContractProduct<Guid> { Contract = contract, Product = new Product<Guid> { ProductID = seed.ProductIDs[1] },
                ContractProductQuantity = 7, ContractProductComment = "Extra", ContractProductDeliveryDate = new DateTime(2030, 3, 1) });
            var read = Data().Get(added.ContractProductID);
            Assert.Equal("Product 1" + seed.Tag, read.Product.ProductName);
            Assert.Equal(7, read.ContractProductQuantity);
            Assert.Equal("Extra", read.ContractProductComment);
            var data = Data();
            var all = data.GetList();
            Assert.Equal(contract.ContractID, all.Data.Single(x => x.ContractProductID == added.ContractProductID).Contract.ContractID);
            // The Total of a one-row page must equal the full count.
            Assert.Equal(all.Data.Count(), data.GetList(new GridOptions { Page = 1, PageSize = 1 }).Total);

            var reason = Guid.NewGuid();
            // A lock reason row is inserted directly so the update can point to an existing id.
            Sql.Exec("INSERT INTO IFF.ContractProductLockReason (ContractProductLockReasonID, ContractProductLockReasonName) VALUES (@p0, 'Lock')", reason);
            read.ContractProductLock = true;
            read.ContractProductLockReason = new ContractProductLockReason<Guid> { ContractProductLockReasonID = reason };
            read.ContractProductLockComment = "Stop";
            // Update stores the lock flag, reason id and comment together, and the fresh Get
            // confirms all three.
            Data().Update(read);
            var locked = Data().Get(added.ContractProductID);
            Assert.True(locked.ContractProductLock);
            Assert.Equal(reason, locked.ContractProductLockReason.ContractProductLockReasonID);
            Assert.Equal("Stop", locked.ContractProductLockComment);

            Data().Delete(added);
            // After Delete, Get returns an object with an empty id rather than null.
            Assert.Equal(Guid.Empty, Data().Get(added.ContractProductID).ContractProductID);
        }

        [Fact]
        public void SupplierListsCarryTheAwardedOfferAndPurchaseOrdersTakeAgreedUnlockedOnes()
        {
            var seed = new ContractSeed();
            var contract = seed.AddContract();
            // Page size 2 still reports a Total of 3, the full count of this supplier's lines in
            // the contract.
            var bySupplier = Data().GetListByOtherValues(seed.SupplierID, contract.ContractID, null, new GridOptions { Page = 1, PageSize = 2 });
            Assert.Equal(3, bySupplier.Total);
            // Without contract or product filters, product 0's line carries the awarded offer's
            // option name, its discount, its tax name and a total price of 50.
            var first = Data().GetListByOtherValues(seed.SupplierID).Data.Single(x => x.Product.ProductID == seed.ProductIDs[0]);
            Assert.Equal("Awarded " + seed.Tag, first.Adjudicado);
            Assert.Equal(1.5m, first.BiddingOfferSupplier.Discount);
            Assert.Equal("Tax " + seed.Tag, first.BiddingOfferSupplier.ProductSupplierProduct.TypeSaleTax.TypeSaleTaxName);
            Assert.Equal(50m, first.TotalPrice.Value);
            // The third argument filters by product id passed as a string. Product 1's line has
            // quantity 5.
            var byProduct = Data().GetListByOtherValues(seed.SupplierID, contract.ContractID, seed.ProductIDs[1].ToString()).Data.Single();
            Assert.Equal(5, byProduct.ContractProductQuantity);

            // Before the contract is agreed, the purchase-order filter yields no lines.
            Assert.Empty(Data().GetListByOtherValues(seed.SupplierID, identifer2: "PurchaseOrder").Data);
            contract.ContractStatus = new ContractStatus<Guid> { ContractStatusID = seed.AgreeStatusID };
            // Moving the contract to the agreed status through the contract repository is expected
            // to make its lines eligible for purchase orders.
            ContractSeed.Contracts(seed.CompanyID).Update(contract);
            first.Product.ProductID = seed.ProductIDs[0];
            first.ContractProductLock = true;
            // Locking product 0's line is expected to drop it from the purchase-order list below.
            Data().Update(first);
            // A purchase order for product 1 with quantity 3 is inserted directly. It supplies the
            // quantity the list reports for that line.
            Sql.Exec(@"INSERT INTO PurchaseOrder.PurchaseOrder (PurchaseOrderID, ContractID) VALUES (@p0, @p1);
INSERT INTO PurchaseOrder.PurchaseOrderProduct (PurchaseOrderProductID, PurchaseOrderID, ProductID, PurchaseOrderProductQuantity) VALUES (NEWID(), @p0, @p2, 3);",
                Guid.NewGuid(), contract.ContractID, seed.ProductIDs[1]);
            var forOrders = Data().GetListByOtherValues(seed.SupplierID, contract.ContractID, "PurchaseOrder");
            // Of the three lines, the locked one drops out, leaving two.
            Assert.Equal(2, forOrders.Data.Count());
            Assert.DoesNotContain(forOrders.Data, x => x.Product.ProductID == seed.ProductIDs[0]);
            Assert.Equal(3, forOrders.Data.Single(x => x.Product.ProductID == seed.ProductIDs[1]).PurchaseOrderProductQuantity);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new ContractProduct<Guid> { ContractProductID = Guid.NewGuid(), Product = new Product<Guid>(),
                ContractProductLockReason = new ContractProductLockReason<Guid>() };

            // Update and Delete must each throw for an id that matches no row.
            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
