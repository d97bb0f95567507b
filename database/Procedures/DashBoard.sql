-- Procedures of the DashBoard schema: the series of the admin dashboard's graphics, one row per
-- group with the count in the first column and the group's name in the second.

-- Biddings per category (through their BiddingCategory rows).
CREATE PROCEDURE [DashBoard].[getGraphBiddingByCategory]
AS
BEGIN
    SELECT COUNT(DISTINCT b.BiddingID) AS Total, c.CategoryName
    FROM [BIDDING].[Bidding] b
    INNER JOIN [BIDDING].[BiddingCategory] bc ON bc.BiddingID = b.BiddingID
    INNER JOIN [IFF].[Category] c ON c.CategoryID = bc.CategoryID
    GROUP BY c.CategoryID, c.CategoryName
    ORDER BY c.CategoryName;
END
GO

-- Biddings per bidding status.
CREATE PROCEDURE [DashBoard].[getGraphBiddingByState]
AS
BEGIN
    SELECT COUNT(*) AS Total, s.BiddingStatusName
    FROM [BIDDING].[Bidding] b
    INNER JOIN [IFF].[BiddingStatus] s ON s.BiddingStatusID = b.BiddingStatusID
    GROUP BY s.BiddingStatusID, s.BiddingStatusName
    ORDER BY s.BiddingStatusName;
END
GO

-- Suppliers per category (through their SupplierCategory rows).
CREATE PROCEDURE [DashBoard].[getGraphSupplierByCategory]
AS
BEGIN
    SELECT COUNT(DISTINCT s.SupplierID) AS Total, c.CategoryName
    FROM [Supplier].[Supplier] s
    INNER JOIN [Supplier].[SupplierCategory] sc ON sc.SupplierID = s.SupplierID
    INNER JOIN [IFF].[Category] c ON c.CategoryID = sc.CategoryID
    GROUP BY c.CategoryID, c.CategoryName
    ORDER BY c.CategoryName;
END
GO

-- Purchase orders per supplier (the supplier of the order's contract).
CREATE PROCEDURE [DashBoard].[getGraphPurchaseOrderBySupplier]
AS
BEGIN
    SELECT COUNT(*) AS Total, s.SupplierName
    FROM [PurchaseOrder].[PurchaseOrder] po
    INNER JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
    INNER JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
    GROUP BY s.SupplierID, s.SupplierName
    ORDER BY s.SupplierName;
END
GO
