-- Procedures of the PurchaseOrder schema (conventions: see the top of IFF.sql).

-- The products a purchase order can take from a supplier's contracts (only @ContractID's when it
-- is sent): as Contract.prcGetProductsContractsBySupplier, for contracts whose status is agreed
-- and neither closed nor cancelled, and products not locked.
CREATE PROCEDURE [PurchaseOrder].[prcGetProductsContractsBySupplier]
    @SupplierID uniqueidentifier,
    @ContractID uniqueidentifier = NULL
AS
BEGIN
    SELECT cp.ContractProductID, cp.ContractID, c.ContractName, c.BiddingID, cp.ProductID, p.ProductSKU, p.ProductName,
        ISNULL(cat.CategoryName, '') AS CategoryName, t.TypeSaleTaxName, cp.ContractProductQuantity, cp.ContractProductComment,
        cp.ContractProductDeliveryDate, ao.AwardedOptionName, o.Comment, o.Quantity, o.MinimumQuantity,
        CAST(ISNULL(o.Discount, 0) AS decimal(18,2)) AS Discount, psp.Price,
        (SELECT ISNULL(SUM(pop.PurchaseOrderProductQuantity), 0) FROM [PurchaseOrder].[PurchaseOrderProduct] pop
            JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
            WHERE po.ContractID = cp.ContractID AND pop.ProductID = cp.ProductID AND pop.StatusProduct = 1) AS QuantityPOP,
        cp.ContractProductLock, cp.ContractProductLockReasonID, lr.ContractProductLockReasonName
    FROM [Contract].[ContractProduct] cp
        JOIN [Contract].[Contract] c ON c.ContractID = cp.ContractID
        JOIN [IFF].[ContractStatus] cs ON cs.ContractStatusID = c.ContractStatusID
        JOIN [PRODUCT].[Product] p ON p.ProductID = cp.ProductID
        JOIN [IFF].[TypeSaleTax] t ON t.TypeSaleTaxID = p.TypeSaleTaxID
        LEFT JOIN [IFF].[Category] cat ON cat.CategoryID = p.CategoryID
        LEFT JOIN [IFF].[ContractProductLockReason] lr ON lr.ContractProductLockReasonID = cp.ContractProductLockReasonID
        LEFT JOIN [Bidding].[BiddingProduct] bp ON bp.BiddingID = c.BiddingID AND bp.ProductID = cp.ProductID
        LEFT JOIN [Bidding].[BiddingSupplier] bs ON bs.BiddingID = c.BiddingID AND bs.SupplierID = c.SupplierID
        LEFT JOIN [Bidding].[BiddinOfferSupplier] o ON o.BiddingProductID = bp.BiddingProductID AND o.BiddingSupplierID = bs.BiddingSupplierID AND o.AwardedOptionID IS NOT NULL
        LEFT JOIN [IFF].[AwardedOption] ao ON ao.AwardedOptionID = o.AwardedOptionID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE c.SupplierID = @SupplierID
        AND (@ContractID IS NULL OR @ContractID = '00000000-0000-0000-0000-000000000000' OR cp.ContractID = @ContractID)
        AND cs.ContractStatusAgree = 1 AND cs.ContractStatusClosed = 0 AND cs.ContractStatusCancel = 0 AND cp.ContractProductLock = 0
    ORDER BY c.ContractName, p.ProductName;
END
GO

CREATE PROCEDURE [PurchaseOrder].[prcGetProductsContractsBySupplierPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SortField nvarchar(100) = NULL,
    @SortDirection nvarchar(4) = NULL,
    @SupplierID uniqueidentifier,
    @ContractID uniqueidentifier = NULL
AS
BEGIN
    SELECT cp.ContractProductID, cp.ContractID, c.ContractName, c.BiddingID, cp.ProductID, p.ProductSKU, p.ProductName,
        ISNULL(cat.CategoryName, '') AS CategoryName, t.TypeSaleTaxName, cp.ContractProductQuantity, cp.ContractProductComment,
        cp.ContractProductDeliveryDate, ao.AwardedOptionName, o.Comment, o.Quantity, o.MinimumQuantity,
        CAST(ISNULL(o.Discount, 0) AS decimal(18,2)) AS Discount, psp.Price,
        (SELECT ISNULL(SUM(pop.PurchaseOrderProductQuantity), 0) FROM [PurchaseOrder].[PurchaseOrderProduct] pop
            JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
            WHERE po.ContractID = cp.ContractID AND pop.ProductID = cp.ProductID AND pop.StatusProduct = 1) AS QuantityPOP,
        cp.ContractProductLock, cp.ContractProductLockReasonID, lr.ContractProductLockReasonName, COUNT(*) OVER () AS [Rows]
    FROM [Contract].[ContractProduct] cp
        JOIN [Contract].[Contract] c ON c.ContractID = cp.ContractID
        JOIN [IFF].[ContractStatus] cs ON cs.ContractStatusID = c.ContractStatusID
        JOIN [PRODUCT].[Product] p ON p.ProductID = cp.ProductID
        JOIN [IFF].[TypeSaleTax] t ON t.TypeSaleTaxID = p.TypeSaleTaxID
        LEFT JOIN [IFF].[Category] cat ON cat.CategoryID = p.CategoryID
        LEFT JOIN [IFF].[ContractProductLockReason] lr ON lr.ContractProductLockReasonID = cp.ContractProductLockReasonID
        LEFT JOIN [Bidding].[BiddingProduct] bp ON bp.BiddingID = c.BiddingID AND bp.ProductID = cp.ProductID
        LEFT JOIN [Bidding].[BiddingSupplier] bs ON bs.BiddingID = c.BiddingID AND bs.SupplierID = c.SupplierID
        LEFT JOIN [Bidding].[BiddinOfferSupplier] o ON o.BiddingProductID = bp.BiddingProductID AND o.BiddingSupplierID = bs.BiddingSupplierID AND o.AwardedOptionID IS NOT NULL
        LEFT JOIN [IFF].[AwardedOption] ao ON ao.AwardedOptionID = o.AwardedOptionID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE c.SupplierID = @SupplierID
        AND (@ContractID IS NULL OR @ContractID = '00000000-0000-0000-0000-000000000000' OR cp.ContractID = @ContractID)
        AND cs.ContractStatusAgree = 1 AND cs.ContractStatusClosed = 0 AND cs.ContractStatusCancel = 0 AND cp.ContractProductLock = 0
    ORDER BY c.ContractName, p.ProductName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO
