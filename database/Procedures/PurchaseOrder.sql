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
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = cp.ProductID AND o.SupplierID = c.SupplierID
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
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = cp.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [IFF].[AwardedOption] ao ON ao.AwardedOptionID = o.AwardedOptionID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE c.SupplierID = @SupplierID
        AND (@ContractID IS NULL OR @ContractID = '00000000-0000-0000-0000-000000000000' OR cp.ContractID = @ContractID)
        AND cs.ContractStatusAgree = 1 AND cs.ContractStatusClosed = 0 AND cs.ContractStatusCancel = 0 AND cp.ContractProductLock = 0
    ORDER BY c.ContractName, p.ProductName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- Purchase orders, their product lines and the shipments of each line. The price and
-- discount of a line are those of the supplier's awarded offer (an AwardedOptionID) on the
-- contract's bidding product, as in prcGetProductsContractsBySupplier. An order's supplier is its
-- contract's.

-- Creates an order from @DataValue (PurchaseOrder.Values), a JSON object:
-- {"PurchaseOrderID"?, "PurchaseOrderCode", "PurchaseOrderName", "PurchaseOrderDate"?, "ContractID",
--  "CustomerAddressID"?, "PurchaseOrderStatusID"? (default:
--  the first status flagged PurchaseOrderStatusCreated), "IsAward"?, "TokenID"?,
--  "Products": [{"ProductID", "PurchaseOrderProductQuantity", "PurchaseOrderProductComment"?}]}.
-- The order goes to the company of the session context.
CREATE PROCEDURE [PurchaseOrder].[prcCreatePurchaseOrder]
    @DataValue nvarchar(max)
AS
BEGIN
    DECLARE @PurchaseOrderID uniqueidentifier = ISNULL(NULLIF(JSON_VALUE(@DataValue, '$.PurchaseOrderID'), '00000000-0000-0000-0000-000000000000'), NEWID());
    DECLARE @ContractID uniqueidentifier = JSON_VALUE(@DataValue, '$.ContractID');
    DECLARE @PurchaseOrderStatusID uniqueidentifier = JSON_VALUE(@DataValue, '$.PurchaseOrderStatusID');
    DECLARE @PurchaseOrderDate datetime = ISNULL(JSON_VALUE(@DataValue, '$.PurchaseOrderDate'), GETDATE());
    IF @PurchaseOrderStatusID IS NULL
        SET @PurchaseOrderStatusID = (SELECT TOP 1 st.PurchaseOrderStatusID FROM [IFF].[PurchaseOrderStatus] st
            WHERE st.PurchaseOrderStatusCreated = 1 ORDER BY st.PurchaseOrderStatusOrder);
    INSERT INTO [PurchaseOrder].[PurchaseOrder] (PurchaseOrderID, PurchaseOrderCode, PurchaseOrderName, PurchaseOrderDate, ContractID,
        CompanyID, CustomerAddressID, PurchaseOrderStatusID, IsAward, TokenID)
    VALUES (@PurchaseOrderID, JSON_VALUE(@DataValue, '$.PurchaseOrderCode'), JSON_VALUE(@DataValue, '$.PurchaseOrderName'), @PurchaseOrderDate,
        @ContractID, CAST(SESSION_CONTEXT(N'CompanyID') AS uniqueidentifier),
        NULLIF(JSON_VALUE(@DataValue, '$.CustomerAddressID'), '00000000-0000-0000-0000-000000000000'), @PurchaseOrderStatusID,
        ISNULL(JSON_VALUE(@DataValue, '$.IsAward'), 0), ISNULL(JSON_VALUE(@DataValue, '$.TokenID'), NEWID()));
    INSERT INTO [PurchaseOrder].[PurchaseOrderProduct] (PurchaseOrderProductID, PurchaseOrderID, ProductID, PurchaseOrderProductQuantity, PurchaseOrderProductComment)
    SELECT NEWID(), @PurchaseOrderID, JSON_VALUE(p.value, '$.ProductID'), JSON_VALUE(p.value, '$.PurchaseOrderProductQuantity'),
        JSON_VALUE(p.value, '$.PurchaseOrderProductComment')
    FROM OPENJSON(@DataValue, '$.Products') AS p;
END
GO

CREATE PROCEDURE [PurchaseOrder].[prcPurchaseOrder_UPD]
    @PurchaseOrderID uniqueidentifier,
    @PurchaseOrderStatusID uniqueidentifier,
    @CustomerAddresID uniqueidentifier = NULL,
    @PurchaseOrderReasonID uniqueidentifier = NULL,
    @PurchaseOrderReasonComment nvarchar(max) = NULL,
    @PurchaseOrderStatusReason nvarchar(max) = NULL
AS
BEGIN
    UPDATE [PurchaseOrder].[PurchaseOrder]
    SET PurchaseOrderStatusID = @PurchaseOrderStatusID,
        CustomerAddressID = NULLIF(@CustomerAddresID, '00000000-0000-0000-0000-000000000000'),
        PurchaseOrderReasonID = NULLIF(@PurchaseOrderReasonID, '00000000-0000-0000-0000-000000000000'),
        PurchaseOrderReasonComment = @PurchaseOrderReasonComment,
        PurchaseOrderStatusReason = @PurchaseOrderStatusReason
    WHERE PurchaseOrderID = @PurchaseOrderID;
END
GO

-- Deletes the order with its product lines and their shipments.
CREATE PROCEDURE [PurchaseOrder].[prcPurchaseOrder_DEL]
    @PurchaseOrderID uniqueidentifier
AS
BEGIN
    DELETE FROM [PurchaseOrder].[PurchaseOrderProductDetail] WHERE PurchaseOrderProductID IN
        (SELECT pop.PurchaseOrderProductID FROM [PurchaseOrder].[PurchaseOrderProduct] pop WHERE pop.PurchaseOrderID = @PurchaseOrderID);
    DELETE FROM [PurchaseOrder].[PurchaseOrderProduct] WHERE PurchaseOrderID = @PurchaseOrderID;
    DELETE FROM [PurchaseOrder].[PurchaseOrder] WHERE PurchaseOrderID = @PurchaseOrderID;
END
GO

-- ContractID and ContractName are read by position (3 and 4).
CREATE PROCEDURE [PurchaseOrder].[prcGetPurchaseOrder]
    @PurchaseOrderID uniqueidentifier
AS
BEGIN
    SELECT po.PurchaseOrderID, po.PurchaseOrderCode, po.PurchaseOrderName, c.ContractID, c.ContractName, c.BiddingID,
        s.SupplierID, s.SupplierName, s.SupplierTIN, st.PurchaseOrderStatusID, st.PurchaseOrderStatusName, st.PurchaseOrderStatusOrder,
        st.PurchaseOrderStatusDefault, st.PurchaseOrderStatusRead, st.PurchaseOrderStatusAgree, st.PurchaseOrderStatusDisagree,
        st.PurchaseOrderStatusCancel, st.PurchaseOrderStatusPartialSended, st.PurchaseOrderStatusCompleted, st.PurchaseOrderStatusCreated,
        cu.CustomerName, ci.CityName, gs.GeographicalStateName, ca.AddressNumber, ca.CustomerAddressID,
        po.PurchaseOrderStatusReason, po.IsAward, po.PurchaseOrderReasonComment, po.PurchaseOrderReasonID, r.PurchaseOrderReasonName,
        po.PurchaseOrderDate
    FROM [PurchaseOrder].[PurchaseOrder] po
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
        JOIN [IFF].[PurchaseOrderStatus] st ON st.PurchaseOrderStatusID = po.PurchaseOrderStatusID
        LEFT JOIN [CUSTOMER].[CustomerAddress] ca ON ca.CustomerAddressID = po.CustomerAddressID
        LEFT JOIN [CUSTOMER].[Customer] cu ON cu.CustomerID = ca.CustomerID
        LEFT JOIN [IFF].[City] ci ON ci.CityID = ca.CityID
        LEFT JOIN [IFF].[GeographicalState] gs ON gs.GeographicalStateID = ci.GeographicalStateID
        LEFT JOIN [IFF].[PurchaseOrderReason] r ON r.PurchaseOrderReasonID = po.PurchaseOrderReasonID
    WHERE po.PurchaseOrderID = @PurchaseOrderID;
END
GO

-- The orders in one status.
CREATE PROCEDURE [PurchaseOrder].[prcGetPurchaseOrderListFilter]
    @PurchaseOrderStatusID uniqueidentifier
AS
BEGIN
    SELECT c.ContractName, c.ContractCode, po.PurchaseOrderID, po.PurchaseOrderName, po.PurchaseOrderCode,
        st.PurchaseOrderStatusID, st.PurchaseOrderStatusName, st.PurchaseOrderStatusPartialSended, s.SupplierName,
        cu.CustomerName, ci.CityName, gs.GeographicalStateName, ca.AddressNumber, ca.CustomerAddressID, po.IsAward
    FROM [PurchaseOrder].[PurchaseOrder] po
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
        JOIN [IFF].[PurchaseOrderStatus] st ON st.PurchaseOrderStatusID = po.PurchaseOrderStatusID
        LEFT JOIN [CUSTOMER].[CustomerAddress] ca ON ca.CustomerAddressID = po.CustomerAddressID
        LEFT JOIN [CUSTOMER].[Customer] cu ON cu.CustomerID = ca.CustomerID
        LEFT JOIN [IFF].[City] ci ON ci.CityID = ca.CityID
        LEFT JOIN [IFF].[GeographicalState] gs ON gs.GeographicalStateID = ci.GeographicalStateID
    WHERE po.PurchaseOrderStatusID = @PurchaseOrderStatusID
    ORDER BY po.PurchaseOrderDate DESC, po.PurchaseOrderCode;
END
GO

CREATE PROCEDURE [PurchaseOrder].[prcGetPurchaseOrderPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @PurchaseOrderStatusID uniqueidentifier
AS
BEGIN
    SELECT c.ContractName, c.ContractCode, po.PurchaseOrderID, po.PurchaseOrderName, po.PurchaseOrderCode,
        st.PurchaseOrderStatusID, st.PurchaseOrderStatusName, st.PurchaseOrderStatusPartialSended, s.SupplierName,
        cu.CustomerName, ci.CityName, gs.GeographicalStateName, ca.AddressNumber, ca.CustomerAddressID, po.IsAward,
        COUNT(*) OVER () AS [Rows]
    FROM [PurchaseOrder].[PurchaseOrder] po
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
        JOIN [IFF].[PurchaseOrderStatus] st ON st.PurchaseOrderStatusID = po.PurchaseOrderStatusID
        LEFT JOIN [CUSTOMER].[CustomerAddress] ca ON ca.CustomerAddressID = po.CustomerAddressID
        LEFT JOIN [CUSTOMER].[Customer] cu ON cu.CustomerID = ca.CustomerID
        LEFT JOIN [IFF].[City] ci ON ci.CityID = ca.CityID
        LEFT JOIN [IFF].[GeographicalState] gs ON gs.GeographicalStateID = ci.GeographicalStateID
    WHERE po.PurchaseOrderStatusID = @PurchaseOrderStatusID
    ORDER BY po.PurchaseOrderDate DESC, po.PurchaseOrderCode
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The orders of a contract; the address columns are read by position: 2 (checked for NULL),
-- then customer name, city, state, address number and address ID at 3 to 7.
CREATE PROCEDURE [PurchaseOrder].[prcGetPurchaseOrderbyContract]
    @ContractID uniqueidentifier
AS
BEGIN
    SELECT c.ContractName, po.PurchaseOrderName, cu.CustomerID, cu.CustomerName, ci.CityName, gs.GeographicalStateName,
        ca.AddressNumber, ca.CustomerAddressID
    FROM [PurchaseOrder].[PurchaseOrder] po
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        LEFT JOIN [CUSTOMER].[CustomerAddress] ca ON ca.CustomerAddressID = po.CustomerAddressID
        LEFT JOIN [CUSTOMER].[Customer] cu ON cu.CustomerID = ca.CustomerID
        LEFT JOIN [IFF].[City] ci ON ci.CityID = ca.CityID
        LEFT JOIN [IFF].[GeographicalState] gs ON gs.GeographicalStateID = ci.GeographicalStateID
    WHERE po.ContractID = @ContractID
    ORDER BY po.PurchaseOrderDate DESC, po.PurchaseOrderCode;
END
GO

CREATE PROCEDURE [PurchaseOrder].[prcGetPurchaseOrderbyContractPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @ContractID uniqueidentifier
AS
BEGIN
    SELECT c.ContractName, po.PurchaseOrderName, cu.CustomerID, cu.CustomerName, ci.CityName, gs.GeographicalStateName,
        ca.AddressNumber, ca.CustomerAddressID, COUNT(*) OVER () AS [Rows]
    FROM [PurchaseOrder].[PurchaseOrder] po
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        LEFT JOIN [CUSTOMER].[CustomerAddress] ca ON ca.CustomerAddressID = po.CustomerAddressID
        LEFT JOIN [CUSTOMER].[Customer] cu ON cu.CustomerID = ca.CustomerID
        LEFT JOIN [IFF].[City] ci ON ci.CityID = ca.CityID
        LEFT JOIN [IFF].[GeographicalState] gs ON gs.GeographicalStateID = ci.GeographicalStateID
    WHERE po.ContractID = @ContractID
    ORDER BY po.PurchaseOrderDate DESC, po.PurchaseOrderCode
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- One order of a supplier, with its status, contract and delivery address ("Info").
CREATE PROCEDURE [PurchaseOrder].[prcGetPurchaseOrderByPurchaseOrderandSupplier]
    @SupplierID uniqueidentifier,
    @PurchaseOrderID uniqueidentifier
AS
BEGIN
    SELECT po.PurchaseOrderID, po.PurchaseOrderCode, po.PurchaseOrderName, po.PurchaseOrderDate, s.SupplierName, s.SupplierTIN,
        c.ContractName, c.ContractCode, st.PurchaseOrderStatusID, st.PurchaseOrderStatusName, st.PurchaseOrderStatusDefault,
        st.PurchaseOrderStatusRead, st.PurchaseOrderStatusAgree, st.PurchaseOrderStatusDisagree, st.PurchaseOrderStatusCancel,
        st.PurchaseOrderStatusPartialSended, st.PurchaseOrderStatusCompleted, st.PurchaseOrderStatusCreated,
        gs.GeographicalStateName, ci.CityName, cu.CustomerName, ca.AddressNumber, po.PurchaseOrderStatusReason
    FROM [PurchaseOrder].[PurchaseOrder] po
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
        JOIN [IFF].[PurchaseOrderStatus] st ON st.PurchaseOrderStatusID = po.PurchaseOrderStatusID
        LEFT JOIN [CUSTOMER].[CustomerAddress] ca ON ca.CustomerAddressID = po.CustomerAddressID
        LEFT JOIN [CUSTOMER].[Customer] cu ON cu.CustomerID = ca.CustomerID
        LEFT JOIN [IFF].[City] ci ON ci.CityID = ca.CityID
        LEFT JOIN [IFF].[GeographicalState] gs ON gs.GeographicalStateID = ci.GeographicalStateID
    WHERE c.SupplierID = @SupplierID AND po.PurchaseOrderID = @PurchaseOrderID;
END
GO

CREATE PROCEDURE [PurchaseOrder].[prcGetPurchaseOrderByPurchaseOrderandSupplierPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SupplierID uniqueidentifier,
    @PurchaseOrderID uniqueidentifier
AS
BEGIN
    SELECT po.PurchaseOrderID, po.PurchaseOrderCode, po.PurchaseOrderName, po.PurchaseOrderDate, s.SupplierName, s.SupplierTIN,
        c.ContractName, c.ContractCode, st.PurchaseOrderStatusID, st.PurchaseOrderStatusName, st.PurchaseOrderStatusDefault,
        st.PurchaseOrderStatusRead, st.PurchaseOrderStatusAgree, st.PurchaseOrderStatusDisagree, st.PurchaseOrderStatusCancel,
        st.PurchaseOrderStatusPartialSended, st.PurchaseOrderStatusCompleted, st.PurchaseOrderStatusCreated,
        gs.GeographicalStateName, ci.CityName, cu.CustomerName, ca.AddressNumber, po.PurchaseOrderStatusReason, COUNT(*) OVER () AS [Rows]
    FROM [PurchaseOrder].[PurchaseOrder] po
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
        JOIN [IFF].[PurchaseOrderStatus] st ON st.PurchaseOrderStatusID = po.PurchaseOrderStatusID
        LEFT JOIN [CUSTOMER].[CustomerAddress] ca ON ca.CustomerAddressID = po.CustomerAddressID
        LEFT JOIN [CUSTOMER].[Customer] cu ON cu.CustomerID = ca.CustomerID
        LEFT JOIN [IFF].[City] ci ON ci.CityID = ca.CityID
        LEFT JOIN [IFF].[GeographicalState] gs ON gs.GeographicalStateID = ci.GeographicalStateID
    WHERE c.SupplierID = @SupplierID AND po.PurchaseOrderID = @PurchaseOrderID
    ORDER BY po.PurchaseOrderCode
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- A supplier's orders, in @PurchaseOrderStatusID when it is not empty; @Tipo 'En Tramite' keeps
-- the orders in process (status neither completed nor cancelled).
CREATE PROCEDURE [PurchaseOrder].[prcGetPurchaseOrdersBySupplier]
    @SupplierID uniqueidentifier,
    @PurchaseOrderStatusID uniqueidentifier = NULL,
    @Tipo nvarchar(50) = NULL
AS
BEGIN
    SELECT po.PurchaseOrderID, po.PurchaseOrderCode, po.PurchaseOrderName, po.PurchaseOrderDate, c.ContractName,
        st.PurchaseOrderStatusPartialSended, st.PurchaseOrderStatusName, co.CompanyID, co.CompanyName
    FROM [PurchaseOrder].[PurchaseOrder] po
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [IFF].[PurchaseOrderStatus] st ON st.PurchaseOrderStatusID = po.PurchaseOrderStatusID
        JOIN [COMPANY].[Company] co ON co.CompanyID = po.CompanyID
    WHERE c.SupplierID = @SupplierID
        AND (@PurchaseOrderStatusID IS NULL OR @PurchaseOrderStatusID = '00000000-0000-0000-0000-000000000000' OR po.PurchaseOrderStatusID = @PurchaseOrderStatusID)
        AND (ISNULL(@Tipo, '') <> 'En Tramite' OR (st.PurchaseOrderStatusCompleted = 0 AND st.PurchaseOrderStatusCancel = 0))
    ORDER BY po.PurchaseOrderDate DESC, po.PurchaseOrderCode;
END
GO

CREATE PROCEDURE [PurchaseOrder].[prcGetPurchaseOrdersBySupplierPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SupplierID uniqueidentifier,
    @PurchaseOrderStatusID uniqueidentifier = NULL,
    @Tipo nvarchar(50) = NULL
AS
BEGIN
    SELECT po.PurchaseOrderID, po.PurchaseOrderCode, po.PurchaseOrderName, po.PurchaseOrderDate, c.ContractName,
        st.PurchaseOrderStatusPartialSended, st.PurchaseOrderStatusName, co.CompanyID, co.CompanyName, COUNT(*) OVER () AS [Rows]
    FROM [PurchaseOrder].[PurchaseOrder] po
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [IFF].[PurchaseOrderStatus] st ON st.PurchaseOrderStatusID = po.PurchaseOrderStatusID
        JOIN [COMPANY].[Company] co ON co.CompanyID = po.CompanyID
    WHERE c.SupplierID = @SupplierID
        AND (@PurchaseOrderStatusID IS NULL OR @PurchaseOrderStatusID = '00000000-0000-0000-0000-000000000000' OR po.PurchaseOrderStatusID = @PurchaseOrderStatusID)
        AND (ISNULL(@Tipo, '') <> 'En Tramite' OR (st.PurchaseOrderStatusCompleted = 0 AND st.PurchaseOrderStatusCancel = 0))
    ORDER BY po.PurchaseOrderDate DESC, po.PurchaseOrderCode
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- Loads product lines of existing orders from a file: @xmlElements is
-- <PurchaseOrders><PurchaseOrder PurchaseOrderCode="" ProductSKU="" Quantity="" Comment=""/>...</PurchaseOrders>.
-- A record whose order code and product SKU exist adds the line; every record comes back with
-- its outcome (Error, Reason) and the e-mail of the order supplier's principal contact.
CREATE PROCEDURE [PurchaseOrder].[CreatePurchaseOrderXLSData]
    @xmlElements nvarchar(max),
    @UserID uniqueidentifier = NULL
AS
BEGIN
    DECLARE @xml xml = @xmlElements;
    INSERT INTO [PurchaseOrder].[PurchaseOrderProduct] (PurchaseOrderProductID, PurchaseOrderID, ProductID, PurchaseOrderProductQuantity, PurchaseOrderProductComment)
    SELECT NEWID(), po.PurchaseOrderID, p.ProductID, T.c.value('@Quantity', 'int'), T.c.value('@Comment', 'nvarchar(max)')
    FROM @xml.nodes('/PurchaseOrders/PurchaseOrder') AS T(c)
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderCode = T.c.value('@PurchaseOrderCode', 'nvarchar(50)')
        JOIN [PRODUCT].[Product] p ON p.ProductSKU = T.c.value('@ProductSKU', 'nvarchar(50)');
    SELECT T.c.value('@PurchaseOrderCode', 'nvarchar(50)') AS PurchaseOrderCode, T.c.value('@ProductSKU', 'nvarchar(50)') AS ProductSKU,
        CASE WHEN po.PurchaseOrderID IS NULL THEN 'La orden de compra no existe' WHEN p.ProductID IS NULL THEN 'El producto no existe'
            ELSE 'Producto cargado' END AS Reason,
        (SELECT TOP 1 sc.SupplierContactAdress FROM [Supplier].[SupplierContact] sc WHERE sc.SupplierID = c.SupplierID
            ORDER BY sc.SupplierContactPrincipal DESC) AS SupplierEmail,
        CAST(CASE WHEN po.PurchaseOrderID IS NULL OR p.ProductID IS NULL THEN 1 ELSE 0 END AS bit) AS Error
    FROM @xml.nodes('/PurchaseOrders/PurchaseOrder') AS T(c)
        LEFT JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderCode = T.c.value('@PurchaseOrderCode', 'nvarchar(50)')
        LEFT JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        LEFT JOIN [PRODUCT].[Product] p ON p.ProductSKU = T.c.value('@ProductSKU', 'nvarchar(50)');
END
GO

CREATE PROCEDURE [PurchaseOrder].[CreatePurchaseOrderXLSDataPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @xmlElements nvarchar(max),
    @UserID uniqueidentifier = NULL
AS
BEGIN
    DECLARE @xml xml = @xmlElements;
    INSERT INTO [PurchaseOrder].[PurchaseOrderProduct] (PurchaseOrderProductID, PurchaseOrderID, ProductID, PurchaseOrderProductQuantity, PurchaseOrderProductComment)
    SELECT NEWID(), po.PurchaseOrderID, p.ProductID, T.c.value('@Quantity', 'int'), T.c.value('@Comment', 'nvarchar(max)')
    FROM @xml.nodes('/PurchaseOrders/PurchaseOrder') AS T(c)
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderCode = T.c.value('@PurchaseOrderCode', 'nvarchar(50)')
        JOIN [PRODUCT].[Product] p ON p.ProductSKU = T.c.value('@ProductSKU', 'nvarchar(50)');
    SELECT T.c.value('@PurchaseOrderCode', 'nvarchar(50)') AS PurchaseOrderCode, T.c.value('@ProductSKU', 'nvarchar(50)') AS ProductSKU,
        CASE WHEN po.PurchaseOrderID IS NULL THEN 'La orden de compra no existe' WHEN p.ProductID IS NULL THEN 'El producto no existe'
            ELSE 'Producto cargado' END AS Reason,
        (SELECT TOP 1 sc.SupplierContactAdress FROM [Supplier].[SupplierContact] sc WHERE sc.SupplierID = c.SupplierID
            ORDER BY sc.SupplierContactPrincipal DESC) AS SupplierEmail,
        CAST(CASE WHEN po.PurchaseOrderID IS NULL OR p.ProductID IS NULL THEN 1 ELSE 0 END AS bit) AS Error,
        COUNT(*) OVER () AS [Rows]
    FROM @xml.nodes('/PurchaseOrders/PurchaseOrder') AS T(c)
        LEFT JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderCode = T.c.value('@PurchaseOrderCode', 'nvarchar(50)')
        LEFT JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        LEFT JOIN [PRODUCT].[Product] p ON p.ProductSKU = T.c.value('@ProductSKU', 'nvarchar(50)')
    ORDER BY (SELECT NULL)
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- Confirms the orders of @xmlElements (<PurchaseOrders><PurchaseOrder PurchaseOrderID=""/>...
-- </PurchaseOrders>): they take the delivery address @AddressID and the reason @ReasonID with the
-- comment @Reason; returns each order's name with the address of its supplier's principal contact.
CREATE PROCEDURE [PurchaseOrder].[ConfirmPurchaseOrder]
    @xmlElements nvarchar(max),
    @AddressID uniqueidentifier,
    @ReasonID uniqueidentifier = NULL,
    @Reason nvarchar(max) = NULL
AS
BEGIN
    DECLARE @xml xml = @xmlElements;
    UPDATE [PurchaseOrder].[PurchaseOrder]
    SET CustomerAddressID = @AddressID,
        PurchaseOrderReasonID = NULLIF(@ReasonID, '00000000-0000-0000-0000-000000000000'),
        PurchaseOrderReasonComment = @Reason
    WHERE PurchaseOrderID IN (SELECT T.c.value('@PurchaseOrderID', 'uniqueidentifier') FROM @xml.nodes('/PurchaseOrders/PurchaseOrder') AS T(c));
    SELECT sc.SupplierContactAdress, po.PurchaseOrderName
    FROM [PurchaseOrder].[PurchaseOrder] po
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [Supplier].[SupplierContact] sc ON sc.SupplierID = c.SupplierID AND sc.SupplierContactPrincipal = 1
    WHERE po.PurchaseOrderID IN (SELECT T.c.value('@PurchaseOrderID', 'uniqueidentifier') FROM @xml.nodes('/PurchaseOrders/PurchaseOrder') AS T(c))
    ORDER BY po.PurchaseOrderName;
END
GO

CREATE PROCEDURE [PurchaseOrder].[prcPurchaseOrderProduct_ADD]
    @PurchaseOrderProductID uniqueidentifier = NULL OUTPUT,
    @PurchaseOrderID uniqueidentifier,
    @ProductID uniqueidentifier,
    @PurchaseOrderProductQuantity int,
    @PurchaseOrderProductComment nvarchar(max) = NULL
AS
BEGIN
    IF @PurchaseOrderProductID IS NULL OR @PurchaseOrderProductID = '00000000-0000-0000-0000-000000000000' SET @PurchaseOrderProductID = NEWID();
    INSERT INTO [PurchaseOrder].[PurchaseOrderProduct] (PurchaseOrderProductID, PurchaseOrderID, ProductID, PurchaseOrderProductQuantity, PurchaseOrderProductComment)
    VALUES (@PurchaseOrderProductID, @PurchaseOrderID, @ProductID, @PurchaseOrderProductQuantity, @PurchaseOrderProductComment);
END
GO

CREATE PROCEDURE [PurchaseOrder].[prcPurchaseOrderProduct_UPD]
    @PurchaseOrderProductID uniqueidentifier,
    @PurchaseOrderID uniqueidentifier,
    @ProductID uniqueidentifier,
    @PurchaseOrderProductQuantity int,
    @PurchaseOrderProductComment nvarchar(max) = NULL
AS
BEGIN
    UPDATE [PurchaseOrder].[PurchaseOrderProduct]
    SET PurchaseOrderID = @PurchaseOrderID, ProductID = @ProductID, PurchaseOrderProductQuantity = @PurchaseOrderProductQuantity,
        PurchaseOrderProductComment = @PurchaseOrderProductComment
    WHERE PurchaseOrderProductID = @PurchaseOrderProductID;
END
GO

-- Deletes the line with its shipments.
CREATE PROCEDURE [PurchaseOrder].[prcPurchaseOrderProduct_DEL]
    @PurchaseOrderProductID uniqueidentifier
AS
BEGIN
    DELETE FROM [PurchaseOrder].[PurchaseOrderProductDetail] WHERE PurchaseOrderProductID = @PurchaseOrderProductID;
    DELETE FROM [PurchaseOrder].[PurchaseOrderProduct] WHERE PurchaseOrderProductID = @PurchaseOrderProductID;
END
GO

-- Rejects one line of an order: it leaves the active lines (StatusProduct 0) with the
-- justification and the date of the rejection.
CREATE PROCEDURE [PurchaseOrder].[RejectPurchaseOrderProducts]
    @Justification nvarchar(max),
    @PurchaseOrderProductID uniqueidentifier,
    @PurchaseOrderID uniqueidentifier
AS
BEGIN
    UPDATE [PurchaseOrder].[PurchaseOrderProduct]
    SET StatusProduct = 0, RejectionJustification = @Justification, RejectionDate = GETDATE()
    WHERE PurchaseOrderProductID = @PurchaseOrderProductID AND PurchaseOrderID = @PurchaseOrderID;
END
GO

CREATE PROCEDURE [PurchaseOrder].[prcGetPurchaseOrderProduct]
    @PurchaseOrderProductID uniqueidentifier
AS
BEGIN
    SELECT pop.PurchaseOrderProductID, pop.PurchaseOrderID, pop.PurchaseOrderProductQuantity, pop.PurchaseOrderProductComment,
        cp.ContractProductDeliveryDate, cp.ContractProductComment, cp.ContractProductQuantity, psp.Price,
        p.ProductID, p.ProductSKU, p.ProductName
    FROM [PurchaseOrder].[PurchaseOrderProduct] pop
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [PRODUCT].[Product] p ON p.ProductID = pop.ProductID
        LEFT JOIN [Contract].[ContractProduct] cp ON cp.ContractID = po.ContractID AND cp.ProductID = pop.ProductID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = pop.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE pop.PurchaseOrderProductID = @PurchaseOrderProductID;
END
GO

-- The lines of an order: the active ones, or with @Reject = 1 the rejected ones.
CREATE PROCEDURE [PurchaseOrder].[prcGetPurchaseOrderProductByPurchaseOrder]
    @PurchaseOrderID uniqueidentifier,
    @Reject bit = 0
AS
BEGIN
    SELECT pop.PurchaseOrderProductID, po.PurchaseOrderID, po.PurchaseOrderCode, po.PurchaseOrderName, st.PurchaseOrderStatusID,
        st.PurchaseOrderStatusAgree, st.PurchaseOrderStatusPartialSended, p.ProductID, p.ProductName, p.ProductSKU,
        ISNULL(p.ProductLookUp, '') AS ProductLookUp, pop.PurchaseOrderProductQuantity, pop.PurchaseOrderProductQuantityPurpose,
        ISNULL(pop.PurchaseOrderProductComment, '') AS PurchaseOrderProductComment, pop.RejectionJustification, pop.RejectionDate,
        pop.StatusProduct, s.SupplierID, s.SupplierName, s.SupplierTIN, psp.Price, CAST(ISNULL(o.Discount, 0) AS decimal(18,2)) AS Discount,
        t.TypeSaleTaxName
    FROM [PurchaseOrder].[PurchaseOrderProduct] pop
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
        JOIN [IFF].[PurchaseOrderStatus] st ON st.PurchaseOrderStatusID = po.PurchaseOrderStatusID
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
        JOIN [PRODUCT].[Product] p ON p.ProductID = pop.ProductID
        JOIN [IFF].[TypeSaleTax] t ON t.TypeSaleTaxID = p.TypeSaleTaxID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = pop.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE pop.PurchaseOrderID = @PurchaseOrderID AND pop.StatusProduct = CASE WHEN @Reject = 1 THEN 0 ELSE 1 END
    ORDER BY p.ProductName;
END
GO

CREATE PROCEDURE [PurchaseOrder].[prcGetPurchaseOrderProductByPurchaseOrderPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @PurchaseOrderID uniqueidentifier,
    @Reject bit = 0
AS
BEGIN
    SELECT pop.PurchaseOrderProductID, po.PurchaseOrderID, po.PurchaseOrderCode, po.PurchaseOrderName, st.PurchaseOrderStatusID,
        st.PurchaseOrderStatusAgree, st.PurchaseOrderStatusPartialSended, p.ProductID, p.ProductName, p.ProductSKU,
        ISNULL(p.ProductLookUp, '') AS ProductLookUp, pop.PurchaseOrderProductQuantity, pop.PurchaseOrderProductQuantityPurpose,
        ISNULL(pop.PurchaseOrderProductComment, '') AS PurchaseOrderProductComment, pop.RejectionJustification, pop.RejectionDate,
        pop.StatusProduct, s.SupplierID, s.SupplierName, s.SupplierTIN, psp.Price, CAST(ISNULL(o.Discount, 0) AS decimal(18,2)) AS Discount,
        t.TypeSaleTaxName, COUNT(*) OVER () AS [Rows]
    FROM [PurchaseOrder].[PurchaseOrderProduct] pop
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
        JOIN [IFF].[PurchaseOrderStatus] st ON st.PurchaseOrderStatusID = po.PurchaseOrderStatusID
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
        JOIN [PRODUCT].[Product] p ON p.ProductID = pop.ProductID
        JOIN [IFF].[TypeSaleTax] t ON t.TypeSaleTaxID = p.TypeSaleTaxID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = pop.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE pop.PurchaseOrderID = @PurchaseOrderID AND pop.StatusProduct = CASE WHEN @Reject = 1 THEN 0 ELSE 1 END
    ORDER BY p.ProductName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The lines of every order of a contract.
CREATE PROCEDURE [PurchaseOrder].[prcGetPurchaseOrderProductByContract]
    @ContractID uniqueidentifier
AS
BEGIN
    SELECT pop.PurchaseOrderProductID, po.PurchaseOrderID, po.PurchaseOrderCode, po.PurchaseOrderName, st.PurchaseOrderStatusID,
        st.PurchaseOrderStatusAgree, st.PurchaseOrderStatusPartialSended, p.ProductID, p.ProductName, p.ProductSKU,
        ISNULL(p.ProductLookUp, '') AS ProductLookUp, pop.PurchaseOrderProductQuantity,
        ISNULL(pop.PurchaseOrderProductComment, '') AS PurchaseOrderProductComment, s.SupplierID, s.SupplierName, s.SupplierTIN, psp.Price
    FROM [PurchaseOrder].[PurchaseOrderProduct] pop
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
        JOIN [IFF].[PurchaseOrderStatus] st ON st.PurchaseOrderStatusID = po.PurchaseOrderStatusID
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
        JOIN [PRODUCT].[Product] p ON p.ProductID = pop.ProductID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = pop.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE po.ContractID = @ContractID
    ORDER BY po.PurchaseOrderCode, p.ProductName;
END
GO

CREATE PROCEDURE [PurchaseOrder].[prcGetPurchaseOrderProductByContractPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @ContractID uniqueidentifier
AS
BEGIN
    SELECT pop.PurchaseOrderProductID, po.PurchaseOrderID, po.PurchaseOrderCode, po.PurchaseOrderName, st.PurchaseOrderStatusID,
        st.PurchaseOrderStatusAgree, st.PurchaseOrderStatusPartialSended, p.ProductID, p.ProductName, p.ProductSKU,
        ISNULL(p.ProductLookUp, '') AS ProductLookUp, pop.PurchaseOrderProductQuantity,
        ISNULL(pop.PurchaseOrderProductComment, '') AS PurchaseOrderProductComment, s.SupplierID, s.SupplierName, s.SupplierTIN, psp.Price,
        COUNT(*) OVER () AS [Rows]
    FROM [PurchaseOrder].[PurchaseOrderProduct] pop
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
        JOIN [IFF].[PurchaseOrderStatus] st ON st.PurchaseOrderStatusID = po.PurchaseOrderStatusID
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
        JOIN [PRODUCT].[Product] p ON p.ProductID = pop.ProductID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = pop.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE po.ContractID = @ContractID
    ORDER BY po.PurchaseOrderCode, p.ProductName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The lines of a supplier's orders (of @PurchaseOrderID only when it is not empty; the ByProduct
-- ones of @ProductID only), with the contract's terms for the product and the awarded offer.

CREATE PROCEDURE [PurchaseOrder].[prcGetProductsPurchaseOrdersBySupplier]
    @SupplierID uniqueidentifier,
    @PurchaseOrderID uniqueidentifier = NULL
AS
BEGIN
    SELECT cp.ContractProductComment, cp.ContractProductDeliveryDate, cp.ContractProductQuantity, psp.Price,
        CAST(ISNULL(o.Discount, 0) AS decimal(18,2)) AS Discount, t.TypeSaleTaxName, pop.PurchaseOrderProductID, po.PurchaseOrderID,
        pop.PurchaseOrderProductQuantity, pop.PurchaseOrderProductQuantityPurpose, p.ProductID, p.ProductSKU, p.ProductName, po.PurchaseOrderName
    FROM [PurchaseOrder].[PurchaseOrderProduct] pop
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [PRODUCT].[Product] p ON p.ProductID = pop.ProductID
        JOIN [IFF].[TypeSaleTax] t ON t.TypeSaleTaxID = p.TypeSaleTaxID
        LEFT JOIN [Contract].[ContractProduct] cp ON cp.ContractID = po.ContractID AND cp.ProductID = pop.ProductID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = pop.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE c.SupplierID = @SupplierID
        AND (@PurchaseOrderID IS NULL OR @PurchaseOrderID = '00000000-0000-0000-0000-000000000000' OR po.PurchaseOrderID = @PurchaseOrderID)
    ORDER BY po.PurchaseOrderCode, p.ProductName;
END
GO

CREATE PROCEDURE [PurchaseOrder].[prcGetProductsPurchaseOrdersBySupplierPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SupplierID uniqueidentifier,
    @PurchaseOrderID uniqueidentifier = NULL
AS
BEGIN
    SELECT cp.ContractProductComment, cp.ContractProductDeliveryDate, cp.ContractProductQuantity, psp.Price,
        CAST(ISNULL(o.Discount, 0) AS decimal(18,2)) AS Discount, t.TypeSaleTaxName, pop.PurchaseOrderProductID, po.PurchaseOrderID,
        pop.PurchaseOrderProductQuantity, pop.PurchaseOrderProductQuantityPurpose, p.ProductID, p.ProductSKU, p.ProductName, po.PurchaseOrderName, COUNT(*) OVER () AS [Rows]
    FROM [PurchaseOrder].[PurchaseOrderProduct] pop
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [PRODUCT].[Product] p ON p.ProductID = pop.ProductID
        JOIN [IFF].[TypeSaleTax] t ON t.TypeSaleTaxID = p.TypeSaleTaxID
        LEFT JOIN [Contract].[ContractProduct] cp ON cp.ContractID = po.ContractID AND cp.ProductID = pop.ProductID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = pop.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE c.SupplierID = @SupplierID
        AND (@PurchaseOrderID IS NULL OR @PurchaseOrderID = '00000000-0000-0000-0000-000000000000' OR po.PurchaseOrderID = @PurchaseOrderID)
    ORDER BY po.PurchaseOrderCode, p.ProductName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [PurchaseOrder].[prcGetProductsPurchaseOrdersByProduct]
    @SupplierID uniqueidentifier,
    @PurchaseOrderID uniqueidentifier = NULL,
    @ProductID uniqueidentifier
AS
BEGIN
    SELECT cp.ContractProductComment, cp.ContractProductDeliveryDate, cp.ContractProductQuantity, psp.Price,
        CAST(ISNULL(o.Discount, 0) AS decimal(18,2)) AS Discount, t.TypeSaleTaxName, pop.PurchaseOrderProductID, po.PurchaseOrderID,
        pop.PurchaseOrderProductQuantity, pop.PurchaseOrderProductQuantityPurpose, p.ProductID, p.ProductSKU, p.ProductName, po.PurchaseOrderName
    FROM [PurchaseOrder].[PurchaseOrderProduct] pop
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [PRODUCT].[Product] p ON p.ProductID = pop.ProductID
        JOIN [IFF].[TypeSaleTax] t ON t.TypeSaleTaxID = p.TypeSaleTaxID
        LEFT JOIN [Contract].[ContractProduct] cp ON cp.ContractID = po.ContractID AND cp.ProductID = pop.ProductID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = pop.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE c.SupplierID = @SupplierID
        AND (@PurchaseOrderID IS NULL OR @PurchaseOrderID = '00000000-0000-0000-0000-000000000000' OR po.PurchaseOrderID = @PurchaseOrderID)
        AND pop.ProductID = @ProductID
    ORDER BY po.PurchaseOrderCode, p.ProductName;
END
GO

CREATE PROCEDURE [PurchaseOrder].[prcGetProductsPurchaseOrdersByProductPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SupplierID uniqueidentifier,
    @PurchaseOrderID uniqueidentifier = NULL,
    @ProductID uniqueidentifier
AS
BEGIN
    SELECT cp.ContractProductComment, cp.ContractProductDeliveryDate, cp.ContractProductQuantity, psp.Price,
        CAST(ISNULL(o.Discount, 0) AS decimal(18,2)) AS Discount, t.TypeSaleTaxName, pop.PurchaseOrderProductID, po.PurchaseOrderID,
        pop.PurchaseOrderProductQuantity, pop.PurchaseOrderProductQuantityPurpose, p.ProductID, p.ProductSKU, p.ProductName, po.PurchaseOrderName, COUNT(*) OVER () AS [Rows]
    FROM [PurchaseOrder].[PurchaseOrderProduct] pop
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [PRODUCT].[Product] p ON p.ProductID = pop.ProductID
        JOIN [IFF].[TypeSaleTax] t ON t.TypeSaleTaxID = p.TypeSaleTaxID
        LEFT JOIN [Contract].[ContractProduct] cp ON cp.ContractID = po.ContractID AND cp.ProductID = pop.ProductID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = pop.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE c.SupplierID = @SupplierID
        AND (@PurchaseOrderID IS NULL OR @PurchaseOrderID = '00000000-0000-0000-0000-000000000000' OR po.PurchaseOrderID = @PurchaseOrderID)
        AND pop.ProductID = @ProductID
    ORDER BY po.PurchaseOrderCode, p.ProductName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The last purchase data of each product of an order, which a caller copies to the product: the
-- awarded offer's price, the quantity, the supplier, the product's variable value and its
-- manufacturer as the brand.
CREATE PROCEDURE [PurchaseOrder].[prcGetProductsPurchaseOrdersforUpdate]
    @PurchaseOrderID uniqueidentifier
AS
BEGIN
    SELECT CAST(ISNULL(psp.Price, 0) AS money) AS Price, pop.PurchaseOrderProductQuantity, s.SupplierName, pop.ProductID,
        (SELECT MAX(pv.VariableValue) FROM [PRODUCT].[ProductVariable] pv WHERE pv.ProductID = pop.ProductID) AS VariableValue,
        m.ManufacturerName AS LastBrand
    FROM [PurchaseOrder].[PurchaseOrderProduct] pop
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
        JOIN [PRODUCT].[Product] p ON p.ProductID = pop.ProductID
        LEFT JOIN [IFF].[Manufacturer] m ON m.ManufacturerID = p.ManufacturerID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = pop.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE pop.PurchaseOrderID = @PurchaseOrderID
    ORDER BY p.ProductName;
END
GO

-- Sets the quantity the supplier takes of each line: @xmlElements is
-- <Products><Product PurchaseOrderProductID="" Quantity=""/>...</Products>.
CREATE PROCEDURE [PurchaseOrder].[UpdateQuantitySupplierTaked]
    @xmlElements nvarchar(max)
AS
BEGIN
    DECLARE @xml xml = @xmlElements;
    UPDATE [PurchaseOrder].[PurchaseOrderProduct]
    SET PurchaseOrderProductQuantityPurpose = (SELECT T.c.value('@Quantity', 'int') FROM @xml.nodes('/Products/Product') AS T(c)
        WHERE T.c.value('@PurchaseOrderProductID', 'uniqueidentifier') = PurchaseOrderProductID)
    WHERE PurchaseOrderProductID IN (SELECT T.c.value('@PurchaseOrderProductID', 'uniqueidentifier') FROM @xml.nodes('/Products/Product') AS T(c));
END
GO

CREATE PROCEDURE [PurchaseOrder].[prcPurchaseOrderProductDetail_ADD]
    @PurchaseOrderProductDetailID uniqueidentifier = NULL OUTPUT,
    @PurchaseOrderProductID uniqueidentifier,
    @LogisticCompanyID uniqueidentifier,
    @PurchaseOrderProductDeliveryGuide nvarchar(100),
    @PurchaseOrderProductDeliveryDate datetime,
    @PurchaseOrderProductDeliveryQuantity int,
    @PurchaseOrderProductDeliveryComment nvarchar(max) = NULL,
    @PurchaseOrderProductReceivedDate datetime = NULL,
    @PurchaseOrderProductReceivedQuantity int = NULL,
    @PurchaseOrderProductReceivedComment nvarchar(max) = NULL,
    @IsReceived bit = 0
AS
BEGIN
    IF @PurchaseOrderProductDetailID IS NULL OR @PurchaseOrderProductDetailID = '00000000-0000-0000-0000-000000000000' SET @PurchaseOrderProductDetailID = NEWID();
    INSERT INTO [PurchaseOrder].[PurchaseOrderProductDetail] (PurchaseOrderProductDetailID, PurchaseOrderProductID, LogisticCompanyID,
        PurchaseOrderProductDeliveryGuide, PurchaseOrderProductDeliveryDate, PurchaseOrderProductDeliveryQuantity, PurchaseOrderProductDeliveryComment,
        PurchaseOrderProductReceivedDate, PurchaseOrderProductReceivedQuantity, PurchaseOrderProductReceivedComment, IsReceived)
    VALUES (@PurchaseOrderProductDetailID, @PurchaseOrderProductID, @LogisticCompanyID, @PurchaseOrderProductDeliveryGuide,
        @PurchaseOrderProductDeliveryDate, @PurchaseOrderProductDeliveryQuantity, @PurchaseOrderProductDeliveryComment,
        @PurchaseOrderProductReceivedDate, @PurchaseOrderProductReceivedQuantity, @PurchaseOrderProductReceivedComment, @IsReceived);
END
GO

-- Records the receipt of a shipment by the user @UserReceivedID.
CREATE PROCEDURE [PurchaseOrder].[prcPurchaseOrderProductDetail_UPD]
    @PurchaseOrderProductDetailID uniqueidentifier,
    @PurchaseOrderProductReceivedQuantity int,
    @PurchaseOrderProductReceivedComment nvarchar(max) = NULL,
    @UserReceivedID uniqueidentifier = NULL
AS
BEGIN
    UPDATE [PurchaseOrder].[PurchaseOrderProductDetail]
    SET PurchaseOrderProductReceivedQuantity = @PurchaseOrderProductReceivedQuantity,
        PurchaseOrderProductReceivedComment = @PurchaseOrderProductReceivedComment,
        PurchaseOrderProductReceivedDate = GETDATE(), IsReceived = 1, UserReceivedID = @UserReceivedID
    WHERE PurchaseOrderProductDetailID = @PurchaseOrderProductDetailID;
END
GO

CREATE PROCEDURE [PurchaseOrder].[prcPurchaseOrderProductDetail_DEL]
    @PurchaseOrderProductDetailID uniqueidentifier
AS
BEGIN
    DELETE FROM [PurchaseOrder].[PurchaseOrderProductDetail] WHERE PurchaseOrderProductDetailID = @PurchaseOrderProductDetailID;
END
GO

-- A shipment not yet received gives its delivery date as the receipt date; IsReceived tells.
CREATE PROCEDURE [PurchaseOrder].[prcGetPurchaseOrderProductDetail]
    @PurchaseOrderProductDetailID uniqueidentifier
AS
BEGIN
    SELECT d.PurchaseOrderProductDetailID, d.PurchaseOrderProductDeliveryGuide, d.PurchaseOrderProductDeliveryDate,
        d.PurchaseOrderProductDeliveryQuantity, ISNULL(d.PurchaseOrderProductDeliveryComment, '') AS PurchaseOrderProductDeliveryComment,
        CAST(ISNULL(d.PurchaseOrderProductReceivedDate, d.PurchaseOrderProductDeliveryDate) AS datetime) AS PurchaseOrderProductReceivedDate, ISNULL(d.PurchaseOrderProductReceivedQuantity, 0) AS PurchaseOrderProductReceivedQuantity,
        ISNULL(d.PurchaseOrderProductReceivedComment, '') AS PurchaseOrderProductReceivedComment, d.IsReceived
    FROM [PurchaseOrder].[PurchaseOrderProductDetail] d
    WHERE d.PurchaseOrderProductDetailID = @PurchaseOrderProductDetailID;
END
GO

-- The shipments of an order's lines, the latest first.
CREATE PROCEDURE [PurchaseOrder].[prcGetProductsPurchaseOrdersSended]
    @PurchaseOrderID uniqueidentifier
AS
BEGIN
    SELECT pop.PurchaseOrderProductID, p.ProductName, p.ProductSKU, psp.Price, d.PurchaseOrderProductDetailID,
        d.PurchaseOrderProductDeliveryQuantity, d.PurchaseOrderProductDeliveryComment, d.PurchaseOrderProductDeliveryDate,
        lc.LogisticCompanyTrackingURI, d.PurchaseOrderProductDeliveryGuide
    FROM [PurchaseOrder].[PurchaseOrderProductDetail] d
        JOIN [PurchaseOrder].[PurchaseOrderProduct] pop ON pop.PurchaseOrderProductID = d.PurchaseOrderProductID
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [PRODUCT].[Product] p ON p.ProductID = pop.ProductID
        JOIN [IFF].[LogisticCompany] lc ON lc.LogisticCompanyID = d.LogisticCompanyID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = pop.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE pop.PurchaseOrderID = @PurchaseOrderID
    ORDER BY d.PurchaseOrderProductDeliveryDate DESC;
END
GO

CREATE PROCEDURE [PurchaseOrder].[prcGetProductsPurchaseOrdersSendedPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @PurchaseOrderID uniqueidentifier
AS
BEGIN
    SELECT pop.PurchaseOrderProductID, p.ProductName, p.ProductSKU, psp.Price, d.PurchaseOrderProductDetailID,
        d.PurchaseOrderProductDeliveryQuantity, d.PurchaseOrderProductDeliveryComment, d.PurchaseOrderProductDeliveryDate,
        lc.LogisticCompanyTrackingURI, d.PurchaseOrderProductDeliveryGuide, COUNT(*) OVER () AS [Rows]
    FROM [PurchaseOrder].[PurchaseOrderProductDetail] d
        JOIN [PurchaseOrder].[PurchaseOrderProduct] pop ON pop.PurchaseOrderProductID = d.PurchaseOrderProductID
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [PRODUCT].[Product] p ON p.ProductID = pop.ProductID
        JOIN [IFF].[LogisticCompany] lc ON lc.LogisticCompanyID = d.LogisticCompanyID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = pop.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE pop.PurchaseOrderID = @PurchaseOrderID
    ORDER BY d.PurchaseOrderProductDeliveryDate DESC
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The shipments of an order's lines with their receipt, the latest first.
CREATE PROCEDURE [PurchaseOrder].[prcGetProductsPurchaseOrdersSendedandReceived]
    @PurchaseOrderID uniqueidentifier
AS
BEGIN
    SELECT pop.PurchaseOrderProductID, p.ProductName, p.ProductSKU, psp.Price, d.PurchaseOrderProductDetailID,
        d.PurchaseOrderProductDeliveryQuantity, d.PurchaseOrderProductDeliveryComment, d.PurchaseOrderProductDeliveryDate,
        lc.LogisticCompanyTrackingURI, d.PurchaseOrderProductDeliveryGuide, d.PurchaseOrderProductReceivedQuantity,
        d.PurchaseOrderProductReceivedComment, d.PurchaseOrderProductReceivedDate, d.IsReceived,
        pop.PurchaseOrderProductQuantityPurpose, pop.PurchaseOrderProductQuantity
    FROM [PurchaseOrder].[PurchaseOrderProductDetail] d
        JOIN [PurchaseOrder].[PurchaseOrderProduct] pop ON pop.PurchaseOrderProductID = d.PurchaseOrderProductID
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [PRODUCT].[Product] p ON p.ProductID = pop.ProductID
        JOIN [IFF].[LogisticCompany] lc ON lc.LogisticCompanyID = d.LogisticCompanyID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = pop.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE pop.PurchaseOrderID = @PurchaseOrderID
    ORDER BY d.PurchaseOrderProductDeliveryDate DESC;
END
GO

CREATE PROCEDURE [PurchaseOrder].[prcGetProductsPurchaseOrdersSendedandReceivedPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @PurchaseOrderID uniqueidentifier
AS
BEGIN
    SELECT pop.PurchaseOrderProductID, p.ProductName, p.ProductSKU, psp.Price, d.PurchaseOrderProductDetailID,
        d.PurchaseOrderProductDeliveryQuantity, d.PurchaseOrderProductDeliveryComment, d.PurchaseOrderProductDeliveryDate,
        lc.LogisticCompanyTrackingURI, d.PurchaseOrderProductDeliveryGuide, d.PurchaseOrderProductReceivedQuantity,
        d.PurchaseOrderProductReceivedComment, d.PurchaseOrderProductReceivedDate, d.IsReceived,
        pop.PurchaseOrderProductQuantityPurpose, pop.PurchaseOrderProductQuantity, COUNT(*) OVER () AS [Rows]
    FROM [PurchaseOrder].[PurchaseOrderProductDetail] d
        JOIN [PurchaseOrder].[PurchaseOrderProduct] pop ON pop.PurchaseOrderProductID = d.PurchaseOrderProductID
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [PRODUCT].[Product] p ON p.ProductID = pop.ProductID
        JOIN [IFF].[LogisticCompany] lc ON lc.LogisticCompanyID = d.LogisticCompanyID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = pop.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE pop.PurchaseOrderID = @PurchaseOrderID
    ORDER BY d.PurchaseOrderProductDeliveryDate DESC
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- Every shipment of one order line.
CREATE PROCEDURE [PurchaseOrder].[prcGetDetailPurchaseOrderProductbyPurchaseOrderProduct]
    @PurchaseOrderProductID uniqueidentifier
AS
BEGIN
    SELECT p.ProductName, p.ProductSKU, psp.Price, pop.PurchaseOrderProductID, d.PurchaseOrderProductDeliveryGuide,
        d.PurchaseOrderProductDeliveryDate, d.PurchaseOrderProductDeliveryQuantity, d.PurchaseOrderProductDeliveryComment,
        d.PurchaseOrderProductReceivedDate, d.PurchaseOrderProductReceivedQuantity, lc.LogisticCompanyName,
        d.PurchaseOrderProductReceivedComment
    FROM [PurchaseOrder].[PurchaseOrderProductDetail] d
        JOIN [PurchaseOrder].[PurchaseOrderProduct] pop ON pop.PurchaseOrderProductID = d.PurchaseOrderProductID
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [PRODUCT].[Product] p ON p.ProductID = pop.ProductID
        LEFT JOIN [IFF].[LogisticCompany] lc ON lc.LogisticCompanyID = d.LogisticCompanyID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = pop.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE d.PurchaseOrderProductID = @PurchaseOrderProductID
    ORDER BY d.PurchaseOrderProductDeliveryDate;
END
GO

CREATE PROCEDURE [PurchaseOrder].[prcGetDetailPurchaseOrderProductbyPurchaseOrderProductPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @PurchaseOrderProductID uniqueidentifier
AS
BEGIN
    SELECT p.ProductName, p.ProductSKU, psp.Price, pop.PurchaseOrderProductID, d.PurchaseOrderProductDeliveryGuide,
        d.PurchaseOrderProductDeliveryDate, d.PurchaseOrderProductDeliveryQuantity, d.PurchaseOrderProductDeliveryComment,
        d.PurchaseOrderProductReceivedDate, d.PurchaseOrderProductReceivedQuantity, lc.LogisticCompanyName,
        d.PurchaseOrderProductReceivedComment, COUNT(*) OVER () AS [Rows]
    FROM [PurchaseOrder].[PurchaseOrderProductDetail] d
        JOIN [PurchaseOrder].[PurchaseOrderProduct] pop ON pop.PurchaseOrderProductID = d.PurchaseOrderProductID
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [PRODUCT].[Product] p ON p.ProductID = pop.ProductID
        LEFT JOIN [IFF].[LogisticCompany] lc ON lc.LogisticCompanyID = d.LogisticCompanyID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = pop.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE d.PurchaseOrderProductID = @PurchaseOrderProductID
    ORDER BY d.PurchaseOrderProductDeliveryDate
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The lines of a supplier's orders (of @PurchaseOrderID only when it is not empty) that it can
-- ship, with the quantity shipped so far (NULL when none).
CREATE PROCEDURE [PurchaseOrder].[prcGetProductsPurchaseOrdersBySupplierForSend]
    @SupplierID uniqueidentifier,
    @PurchaseOrderID uniqueidentifier = NULL
AS
BEGIN
    SELECT p.ProductName, p.ProductSKU, psp.Price, po.PurchaseOrderID, po.PurchaseOrderName, pop.PurchaseOrderProductID,
        CAST((SELECT SUM(d.PurchaseOrderProductDeliveryQuantity) FROM [PurchaseOrder].[PurchaseOrderProductDetail] d
            WHERE d.PurchaseOrderProductID = pop.PurchaseOrderProductID) AS int) AS PurchaseOrderProductDeliveryQuantity,
        pop.PurchaseOrderProductQuantity
    FROM [PurchaseOrder].[PurchaseOrderProduct] pop
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [PRODUCT].[Product] p ON p.ProductID = pop.ProductID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = pop.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE c.SupplierID = @SupplierID
        AND (@PurchaseOrderID IS NULL OR @PurchaseOrderID = '00000000-0000-0000-0000-000000000000' OR po.PurchaseOrderID = @PurchaseOrderID)
    ORDER BY po.PurchaseOrderCode, p.ProductName;
END
GO

CREATE PROCEDURE [PurchaseOrder].[prcGetProductsPurchaseOrdersBySupplierForSendPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SupplierID uniqueidentifier,
    @PurchaseOrderID uniqueidentifier = NULL
AS
BEGIN
    SELECT p.ProductName, p.ProductSKU, psp.Price, po.PurchaseOrderID, po.PurchaseOrderName, pop.PurchaseOrderProductID,
        CAST((SELECT SUM(d.PurchaseOrderProductDeliveryQuantity) FROM [PurchaseOrder].[PurchaseOrderProductDetail] d
            WHERE d.PurchaseOrderProductID = pop.PurchaseOrderProductID) AS int) AS PurchaseOrderProductDeliveryQuantity,
        pop.PurchaseOrderProductQuantity, COUNT(*) OVER () AS [Rows]
    FROM [PurchaseOrder].[PurchaseOrderProduct] pop
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [PRODUCT].[Product] p ON p.ProductID = pop.ProductID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = pop.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE c.SupplierID = @SupplierID
        AND (@PurchaseOrderID IS NULL OR @PurchaseOrderID = '00000000-0000-0000-0000-000000000000' OR po.PurchaseOrderID = @PurchaseOrderID)
    ORDER BY po.PurchaseOrderCode, p.ProductName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- A supplier ships order lines: @xmlElements is <Products><Product PurchaseOrderProductID=""
-- LogisticCompanyID="" PurchaseOrderProductDeliveryGuide="" PurchaseOrderProductDeliveryQuantity=""
-- PurchaseOrderProductDeliveryComment=""/>...</Products>; each becomes a shipment sent today by
-- @UserID, and comes back with its product, order and logistic company.
CREATE PROCEDURE [PurchaseOrder].[prcSendProductsfromSupplierUI]
    @xmlElements nvarchar(max),
    @UserID uniqueidentifier = NULL
AS
BEGIN
    DECLARE @xml xml = @xmlElements;
    INSERT INTO [PurchaseOrder].[PurchaseOrderProductDetail] (PurchaseOrderProductDetailID, PurchaseOrderProductID, LogisticCompanyID,
        PurchaseOrderProductDeliveryGuide, PurchaseOrderProductDeliveryDate, PurchaseOrderProductDeliveryQuantity,
        PurchaseOrderProductDeliveryComment, IsReceived, UserSendID)
    SELECT NEWID(), T.c.value('@PurchaseOrderProductID', 'uniqueidentifier'), T.c.value('@LogisticCompanyID', 'uniqueidentifier'),
        T.c.value('@PurchaseOrderProductDeliveryGuide', 'nvarchar(100)'), GETDATE(), T.c.value('@PurchaseOrderProductDeliveryQuantity', 'int'),
        T.c.value('@PurchaseOrderProductDeliveryComment', 'nvarchar(max)'), 0, @UserID
    FROM @xml.nodes('/Products/Product') AS T(c);
    SELECT p.ProductName, p.ProductSKU, po.PurchaseOrderName,
        T.c.value('@PurchaseOrderProductDeliveryGuide', 'nvarchar(100)') AS PurchaseOrderProductDeliveryGuide,
        T.c.value('@PurchaseOrderProductDeliveryQuantity', 'int') AS PurchaseOrderProductDeliveryQuantity,
        T.c.value('@PurchaseOrderProductDeliveryComment', 'nvarchar(max)') AS PurchaseOrderProductDeliveryComment, lc.LogisticCompanyName
    FROM @xml.nodes('/Products/Product') AS T(c)
        JOIN [PurchaseOrder].[PurchaseOrderProduct] pop ON pop.PurchaseOrderProductID = T.c.value('@PurchaseOrderProductID', 'uniqueidentifier')
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
        JOIN [PRODUCT].[Product] p ON p.ProductID = pop.ProductID
        JOIN [IFF].[LogisticCompany] lc ON lc.LogisticCompanyID = T.c.value('@LogisticCompanyID', 'uniqueidentifier');
END
GO

-- The customer's receiving system (VIE) confirms shipments of the orders of @TokenID:
-- @xmlElements is <Details><Detail PurchaseOrderProductDetailID="" PurchaseOrderProductReceivedQuantity=""
-- PurchaseOrderProductReceivedComment=""/>...</Details>; each shipment is marked received today.
CREATE PROCEDURE [PurchaseOrder].[UpdatePurchaseOrderFromVie]
    @xmlElements nvarchar(max),
    @TokenID uniqueidentifier
AS
BEGIN
    DECLARE @xml xml = @xmlElements;
    UPDATE [PurchaseOrder].[PurchaseOrderProductDetail]
    SET PurchaseOrderProductReceivedQuantity = (SELECT T.c.value('@PurchaseOrderProductReceivedQuantity', 'int') FROM @xml.nodes('/Details/Detail') AS T(c)
            WHERE T.c.value('@PurchaseOrderProductDetailID', 'uniqueidentifier') = PurchaseOrderProductDetailID),
        PurchaseOrderProductReceivedComment = (SELECT T.c.value('@PurchaseOrderProductReceivedComment', 'nvarchar(max)') FROM @xml.nodes('/Details/Detail') AS T(c)
            WHERE T.c.value('@PurchaseOrderProductDetailID', 'uniqueidentifier') = PurchaseOrderProductDetailID),
        PurchaseOrderProductReceivedDate = GETDATE(), IsReceived = 1
    WHERE PurchaseOrderProductDetailID IN (SELECT T.c.value('@PurchaseOrderProductDetailID', 'uniqueidentifier') FROM @xml.nodes('/Details/Detail') AS T(c))
        AND PurchaseOrderProductID IN (SELECT pop.PurchaseOrderProductID FROM [PurchaseOrder].[PurchaseOrderProduct] pop
            JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID WHERE po.TokenID = @TokenID);
END
GO

-- The shipments of the orders of @TokenID, for the customer's receiving system (VIE).
CREATE PROCEDURE [PurchaseOrder].[prcGetPurchaseOrderforVieInterface]
    @TokenID uniqueidentifier
AS
BEGIN
    SELECT po.PurchaseOrderID, p.ProductSKU, p.ProductName, ISNULL(cat.CategoryName, '') AS CategoryName, s.SupplierName, s.SupplierTIN,
        po.PurchaseOrderCode, po.PurchaseOrderName, po.PurchaseOrderDate, st.PurchaseOrderStatusName, pop.PurchaseOrderProductID,
        ISNULL(pop.PurchaseOrderProductComment, '') AS PurchaseOrderProductComment, pop.PurchaseOrderProductQuantity,
        pop.PurchaseOrderProductQuantityPurpose, d.PurchaseOrderProductDetailID, d.PurchaseOrderProductDeliveryDate,
        d.PurchaseOrderProductDeliveryQuantity, ISNULL(d.PurchaseOrderProductDeliveryComment, '') AS PurchaseOrderProductDeliveryComment,
        d.PurchaseOrderProductDeliveryGuide, lc.LogisticCompanyName
    FROM [PurchaseOrder].[PurchaseOrderProductDetail] d
        JOIN [PurchaseOrder].[PurchaseOrderProduct] pop ON pop.PurchaseOrderProductID = d.PurchaseOrderProductID
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
        JOIN [IFF].[PurchaseOrderStatus] st ON st.PurchaseOrderStatusID = po.PurchaseOrderStatusID
        JOIN [PRODUCT].[Product] p ON p.ProductID = pop.ProductID
        JOIN [IFF].[LogisticCompany] lc ON lc.LogisticCompanyID = d.LogisticCompanyID
        LEFT JOIN [IFF].[Category] cat ON cat.CategoryID = p.CategoryID
    WHERE po.TokenID = @TokenID
    ORDER BY po.PurchaseOrderCode, p.ProductName, d.PurchaseOrderProductDeliveryDate;
END
GO

-- The lines of the order @PurchaseOrderCode for the ERP export, with the contract's payment
-- method and currency, the awarded offer's price, discount and supplier product, the product's
-- tax and category and its variable value (the SKU of one category).
CREATE PROCEDURE [PurchaseOrder].[prcprcGetPurchaseOrderProductforVIEERP]
    @PurchaseOrderCode nvarchar(50)
AS
BEGIN
    SELECT po.PurchaseOrderCode, po.PurchaseOrderName, pm.PaymentMethodName, cur.CurrencyName, s.SupplierName, s.SupplierTIN,
        st.PurchaseOrderStatusName, pop.PurchaseOrderProductQuantity, t.TypeSaleTaxName,
        CAST(ISNULL(t.TypeSaleTaxPercent, 0) AS decimal(18,2)) AS TypeSaleTaxPercent, psp.Price, sp.SupplierProductName,
        sp.SupplierProductSKU, CAST(ISNULL(o.Discount, 0) AS decimal(18,2)) AS Discount, p.CategoryID,
        (SELECT MAX(pv.VariableValue) FROM [PRODUCT].[ProductVariable] pv WHERE pv.ProductID = p.ProductID) AS VariableValue,
        p.ProductName
    FROM [PurchaseOrder].[PurchaseOrderProduct] pop
        JOIN [PurchaseOrder].[PurchaseOrder] po ON po.PurchaseOrderID = pop.PurchaseOrderID
        JOIN [IFF].[PurchaseOrderStatus] st ON st.PurchaseOrderStatusID = po.PurchaseOrderStatusID
        JOIN [Contract].[Contract] c ON c.ContractID = po.ContractID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
        JOIN [IFF].[PaymentMethod] pm ON pm.PaymentMethodID = c.PaymentMethodID
        JOIN [IFF].[Currency] cur ON cur.CurrencyID = c.CurrencyID
        JOIN [PRODUCT].[Product] p ON p.ProductID = pop.ProductID
        JOIN [IFF].[TypeSaleTax] t ON t.TypeSaleTaxID = p.TypeSaleTaxID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = pop.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
        LEFT JOIN [Supplier].[SupplierProduct] sp ON sp.SupplierProductID = psp.SupplierProductID
    WHERE po.PurchaseOrderCode = @PurchaseOrderCode
    ORDER BY p.ProductName;
END
GO
