-- Procedures of the BIDDING schema (conventions: see the top of IFF.sql).

-- Final step of the bidding wizard: makes a bidding of the user's draft and returns its id in
-- @BiddingIDOut. The draft is the user's BiddingWorkData rows (BiddingWorkDataUserID = @Usuario),
-- each named (BiddingWorkDataEntity) after the Bidding column its value fills: BiddingCode,
-- BiddingName, BiddingIsPrivate and BiddingHasEndPrice ("1"/"0" or "true"/"false"), BiddingComment,
-- BiddingStartDate and BiddingEndDate, CurrencyID, PaymentMethodID, PurchaseMethodID; any number
-- of CategoryID and CustomerID rows become the bidding's categories and customers, and the draft's
-- product lines (BiddingWorkDataProduct) whose Token is the user become its products. A user
-- without a BiddingCode in the draft gets no bidding (no rows added).
CREATE PROCEDURE [BIDDING].[prcBiddingPasoFinalWizardOferta]
    @Usuario uniqueidentifier,
    @BiddingStatusID uniqueidentifier,
    @BiddingIDOut uniqueidentifier = NULL OUTPUT
AS
BEGIN
    DECLARE @BiddingID uniqueidentifier = NEWID();
    DECLARE @BiddingCode nvarchar(50) = (SELECT TOP (1) BiddingWorkDataValue FROM [BIDDING].[BiddingWorkData] WHERE BiddingWorkDataUserID = @Usuario AND BiddingWorkDataEntity = 'BiddingCode'),
        @BiddingName nvarchar(250) = (SELECT TOP (1) BiddingWorkDataValue FROM [BIDDING].[BiddingWorkData] WHERE BiddingWorkDataUserID = @Usuario AND BiddingWorkDataEntity = 'BiddingName'),
        @BiddingIsPrivate bit = (SELECT TOP (1) BiddingWorkDataValue FROM [BIDDING].[BiddingWorkData] WHERE BiddingWorkDataUserID = @Usuario AND BiddingWorkDataEntity = 'BiddingIsPrivate'),
        @BiddingHasEndPrice bit = (SELECT TOP (1) BiddingWorkDataValue FROM [BIDDING].[BiddingWorkData] WHERE BiddingWorkDataUserID = @Usuario AND BiddingWorkDataEntity = 'BiddingHasEndPrice'),
        @BiddingComment nvarchar(max) = (SELECT TOP (1) BiddingWorkDataValue FROM [BIDDING].[BiddingWorkData] WHERE BiddingWorkDataUserID = @Usuario AND BiddingWorkDataEntity = 'BiddingComment'),
        @BiddingStartDate datetime = (SELECT TOP (1) BiddingWorkDataValue FROM [BIDDING].[BiddingWorkData] WHERE BiddingWorkDataUserID = @Usuario AND BiddingWorkDataEntity = 'BiddingStartDate'),
        @BiddingEndDate datetime = (SELECT TOP (1) BiddingWorkDataValue FROM [BIDDING].[BiddingWorkData] WHERE BiddingWorkDataUserID = @Usuario AND BiddingWorkDataEntity = 'BiddingEndDate'),
        @CurrencyID uniqueidentifier = (SELECT TOP (1) BiddingWorkDataValue FROM [BIDDING].[BiddingWorkData] WHERE BiddingWorkDataUserID = @Usuario AND BiddingWorkDataEntity = 'CurrencyID'),
        @PaymentMethodID uniqueidentifier = (SELECT TOP (1) BiddingWorkDataValue FROM [BIDDING].[BiddingWorkData] WHERE BiddingWorkDataUserID = @Usuario AND BiddingWorkDataEntity = 'PaymentMethodID'),
        @PurchaseMethodID uniqueidentifier = (SELECT TOP (1) BiddingWorkDataValue FROM [BIDDING].[BiddingWorkData] WHERE BiddingWorkDataUserID = @Usuario AND BiddingWorkDataEntity = 'PurchaseMethodID');
    IF @BiddingCode IS NULL RETURN;
    INSERT INTO [BIDDING].[Bidding] (BiddingID, BiddingCode, BiddingName, BiddingIsPrivate, BiddingHasEndPrice, BiddingComment, BiddingStartDate,
        BiddingEndDate, BiddingStatusID, CurrencyID, PaymentMethodID, BiddingCreationDate, BiddingCreationUser, PurchaseMethodID, BiddingRehabilitate)
    VALUES (@BiddingID, @BiddingCode, @BiddingName, ISNULL(@BiddingIsPrivate, 0), ISNULL(@BiddingHasEndPrice, 0), @BiddingComment, ISNULL(@BiddingStartDate, GETDATE()),
        @BiddingEndDate, @BiddingStatusID, @CurrencyID, @PaymentMethodID, GETDATE(), CONVERT(nvarchar(100), @Usuario), @PurchaseMethodID, 0);
    INSERT INTO [BIDDING].[BiddingCategory] (BiddingCategoryID, BiddingID, CategoryID)
    SELECT NEWID(), @BiddingID, UPPER(BiddingWorkDataValue) FROM [BIDDING].[BiddingWorkData]
    WHERE BiddingWorkDataUserID = @Usuario AND BiddingWorkDataEntity = 'CategoryID';
    INSERT INTO [BIDDING].[BiddingCustomer] (BiddingCustomerID, BiddingID, CustomerID)
    SELECT NEWID(), @BiddingID, UPPER(BiddingWorkDataValue) FROM [BIDDING].[BiddingWorkData]
    WHERE BiddingWorkDataUserID = @Usuario AND BiddingWorkDataEntity = 'CustomerID';
    INSERT INTO [BIDDING].[BiddingProduct] (BiddingProductID, BiddingID, ProductID, BiddingProductQuantity, BiddingProductComment,
        BiddingProductDeliveryDate, ManufacturerID, ManufacturerRequired)
    SELECT NEWID(), @BiddingID, ProductID, BiddingProductQuantity, BiddingProductComment, BiddingProductDeliveryDate, ManufacturerID, ManufacturerRequired
    FROM [BIDDING].[BiddingWorkDataProduct] WHERE Token = @Usuario;
    SET @BiddingIDOut = @BiddingID;
END
GO

CREATE PROCEDURE [BIDDING].[prcBidding_UPD]
    @BiddingID uniqueidentifier,
    @BiddingCode nvarchar(50),
    @BiddingName nvarchar(250),
    @BiddingIsPrivate bit,
    @BiddingHasEndPrice bit,
    @BiddingComment nvarchar(max) = NULL,
    @BiddingStartDate datetime,
    @BiddingEndDate datetime = NULL,
    @BiddingStatusID uniqueidentifier,
    @CurrencyID uniqueidentifier,
    @PaymentMethodID uniqueidentifier,
    @BiddingCreationDate datetime = NULL,
    @BiddingCreationUser nvarchar(100) = NULL,
    @PurchaseMethodID uniqueidentifier,
    @BiddingRehabilitate bit = 0
AS
BEGIN
    UPDATE [BIDDING].[Bidding] SET BiddingCode = @BiddingCode, BiddingName = @BiddingName, BiddingIsPrivate = @BiddingIsPrivate,
        BiddingHasEndPrice = @BiddingHasEndPrice, BiddingComment = @BiddingComment, BiddingStartDate = @BiddingStartDate,
        BiddingEndDate = @BiddingEndDate, BiddingStatusID = @BiddingStatusID, CurrencyID = @CurrencyID, PaymentMethodID = @PaymentMethodID,
        BiddingCreationDate = @BiddingCreationDate, BiddingCreationUser = @BiddingCreationUser, PurchaseMethodID = @PurchaseMethodID,
        BiddingRehabilitate = ISNULL(@BiddingRehabilitate, 0)
    WHERE BiddingID = @BiddingID;
END
GO

CREATE PROCEDURE [BIDDING].[prcBidding_DEL]
    @BiddingID uniqueidentifier
AS
BEGIN
    DELETE FROM [BIDDING].[Bidding] WHERE BiddingID = @BiddingID;
END
GO

-- Columns by position: 0-12 the bidding's, 13 BiddingStatusName, 14 CurrencyCode, 15 CurrencyName,
-- 16 PaymentMethodName, 17 PaymentMethodWeight, 18 PurchaseMethodID, 19 PurchaseMethodName,
-- 20 BiddingItemsQuantity (its product lines), 21 BiddingRehabilitate.
CREATE PROCEDURE [BIDDING].[prcGetBidding]
    @BiddingID uniqueidentifier
AS
BEGIN
    SELECT b.BiddingID, b.BiddingCode, b.BiddingName, b.BiddingIsPrivate, b.BiddingHasEndPrice, ISNULL(b.BiddingComment, '') AS BiddingComment,
        b.BiddingStartDate, b.BiddingEndDate, b.BiddingStatusID, b.CurrencyID, b.PaymentMethodID, b.BiddingCreationDate, b.BiddingCreationUser,
        s.BiddingStatusName, c.CurrencyCode, c.CurrencyName, pm.PaymentMethodName, pm.PaymentMethodWeight, b.PurchaseMethodID, pu.PurchaseMethodName,
        (SELECT COUNT(*) FROM [BIDDING].[BiddingProduct] bp WHERE bp.BiddingID = b.BiddingID) AS BiddingItemsQuantity, b.BiddingRehabilitate
    FROM [BIDDING].[Bidding] b
        JOIN [IFF].[BiddingStatus] s ON s.BiddingStatusID = b.BiddingStatusID
        JOIN [IFF].[Currency] c ON c.CurrencyID = b.CurrencyID
        JOIN [IFF].[PaymentMethod] pm ON pm.PaymentMethodID = b.PaymentMethodID
        JOIN [IFF].[PurchaseMethod] pu ON pu.PurchaseMethodID = b.PurchaseMethodID
    WHERE b.BiddingID = @BiddingID;
END
GO

-- Publishes the biddings whose start has come: those in a default status (BiddingStatusDefault = 1)
-- with BiddingStartDate <= GETDATE() move to the publish status (BiddingStatusPublish = 1, the
-- lowest BiddingStatusOrder). Returns the biddings moved, with their new status.
CREATE PROCEDURE [BIDDING].[Prc_ActualizaEstadoPublicada]
AS
BEGIN
    DECLARE @Publish uniqueidentifier = (SELECT TOP (1) BiddingStatusID FROM [IFF].[BiddingStatus] WHERE BiddingStatusPublish = 1 ORDER BY BiddingStatusOrder);
    SELECT b.BiddingID, s.BiddingStatusID
    FROM [BIDDING].[Bidding] b JOIN [IFF].[BiddingStatus] s ON s.BiddingStatusID = @Publish
    WHERE b.BiddingStartDate <= GETDATE() AND b.BiddingStatusID IN (SELECT BiddingStatusID FROM [IFF].[BiddingStatus] WHERE BiddingStatusDefault = 1)
    ORDER BY b.BiddingStartDate;
    UPDATE [BIDDING].[Bidding] SET BiddingStatusID = @Publish
    WHERE @Publish IS NOT NULL AND BiddingStartDate <= GETDATE() AND BiddingStatusID IN (SELECT BiddingStatusID FROM [IFF].[BiddingStatus] WHERE BiddingStatusDefault = 1);
END
GO

-- As Prc_ActualizaEstadoPublicada, one page of the biddings moved.
CREATE PROCEDURE [BIDDING].[Prc_ActualizaEstadoPublicadaPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SortField nvarchar(100) = NULL,
    @SortDirection nvarchar(4) = NULL
AS
BEGIN
    DECLARE @Publish uniqueidentifier = (SELECT TOP (1) BiddingStatusID FROM [IFF].[BiddingStatus] WHERE BiddingStatusPublish = 1 ORDER BY BiddingStatusOrder);
    SELECT b.BiddingID, s.BiddingStatusID, COUNT(*) OVER () AS [Rows]
    FROM [BIDDING].[Bidding] b JOIN [IFF].[BiddingStatus] s ON s.BiddingStatusID = @Publish
    WHERE b.BiddingStartDate <= GETDATE() AND b.BiddingStatusID IN (SELECT BiddingStatusID FROM [IFF].[BiddingStatus] WHERE BiddingStatusDefault = 1)
    ORDER BY b.BiddingStartDate
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
    UPDATE [BIDDING].[Bidding] SET BiddingStatusID = @Publish
    WHERE @Publish IS NOT NULL AND BiddingStartDate <= GETDATE() AND BiddingStatusID IN (SELECT BiddingStatusID FROM [IFF].[BiddingStatus] WHERE BiddingStatusDefault = 1);
END
GO

-- The biddings of a status and of a category (an empty id filters nothing). Semaforo: 'Rojo' once
-- the bidding's end date has passed, else 'Verde'.
CREATE PROCEDURE [BIDDING].[prcGetbiddingListFilter]
    @BiddingStatusID uniqueidentifier = NULL,
    @CategoryID uniqueidentifier = NULL
AS
BEGIN
    SELECT b.BiddingID, b.BiddingCode, b.BiddingName, b.BiddingIsPrivate, b.BiddingHasEndPrice, b.BiddingComment, b.BiddingStartDate,
        b.BiddingEndDate, b.BiddingCreationDate, b.BiddingCreationUser, s.BiddingStatusName, s.BiddingStatusPublish, c.CurrencyName,
        pm.PaymentMethodName, pu.PurchaseMethodName,
        CASE WHEN b.BiddingEndDate < GETDATE() THEN 'Rojo' ELSE 'Verde' END AS Semaforo
    FROM [BIDDING].[Bidding] b
        JOIN [IFF].[BiddingStatus] s ON s.BiddingStatusID = b.BiddingStatusID
        JOIN [IFF].[Currency] c ON c.CurrencyID = b.CurrencyID
        JOIN [IFF].[PaymentMethod] pm ON pm.PaymentMethodID = b.PaymentMethodID
        JOIN [IFF].[PurchaseMethod] pu ON pu.PurchaseMethodID = b.PurchaseMethodID
    WHERE (ISNULL(@BiddingStatusID, '00000000-0000-0000-0000-000000000000') = '00000000-0000-0000-0000-000000000000' OR b.BiddingStatusID = @BiddingStatusID)
        AND (ISNULL(@CategoryID, '00000000-0000-0000-0000-000000000000') = '00000000-0000-0000-0000-000000000000'
            OR EXISTS (SELECT 1 FROM [BIDDING].[BiddingCategory] bc WHERE bc.BiddingID = b.BiddingID AND bc.CategoryID = @CategoryID))
    ORDER BY b.BiddingStartDate DESC;
END
GO

CREATE PROCEDURE [BIDDING].[prcGetbiddingFilterPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SortField nvarchar(100) = NULL,
    @SortDirection nvarchar(4) = NULL,
    @BiddingStatusID uniqueidentifier = NULL,
    @CategoryID uniqueidentifier = NULL
AS
BEGIN
    SELECT b.BiddingID, b.BiddingCode, b.BiddingName, b.BiddingIsPrivate, b.BiddingHasEndPrice, b.BiddingComment, b.BiddingStartDate,
        b.BiddingEndDate, b.BiddingCreationDate, b.BiddingCreationUser, s.BiddingStatusName, s.BiddingStatusPublish, c.CurrencyName,
        pm.PaymentMethodName, pu.PurchaseMethodName,
        CASE WHEN b.BiddingEndDate < GETDATE() THEN 'Rojo' ELSE 'Verde' END AS Semaforo, COUNT(*) OVER () AS [Rows]
    FROM [BIDDING].[Bidding] b
        JOIN [IFF].[BiddingStatus] s ON s.BiddingStatusID = b.BiddingStatusID
        JOIN [IFF].[Currency] c ON c.CurrencyID = b.CurrencyID
        JOIN [IFF].[PaymentMethod] pm ON pm.PaymentMethodID = b.PaymentMethodID
        JOIN [IFF].[PurchaseMethod] pu ON pu.PurchaseMethodID = b.PurchaseMethodID
    WHERE (ISNULL(@BiddingStatusID, '00000000-0000-0000-0000-000000000000') = '00000000-0000-0000-0000-000000000000' OR b.BiddingStatusID = @BiddingStatusID)
        AND (ISNULL(@CategoryID, '00000000-0000-0000-0000-000000000000') = '00000000-0000-0000-0000-000000000000'
            OR EXISTS (SELECT 1 FROM [BIDDING].[BiddingCategory] bc WHERE bc.BiddingID = b.BiddingID AND bc.CategoryID = @CategoryID))
    ORDER BY b.BiddingStartDate DESC
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The contacts of the suppliers invited to a bidding: supplier name, contact address.
CREATE PROCEDURE [BIDDING].[prcGetSuppliersByBidding]
    @BiddingID uniqueidentifier
AS
BEGIN
    SELECT s.SupplierName, sc.SupplierContactAdress
    FROM [BIDDING].[BiddingSupplier] bs
        JOIN [SUPPLIER].[Supplier] s ON s.SupplierID = bs.SupplierID
        JOIN [SUPPLIER].[SupplierContact] sc ON sc.SupplierID = s.SupplierID
    WHERE bs.BiddingID = @BiddingID
    ORDER BY s.SupplierName;
END
GO

-- The rehabilitated biddings whose end date has passed.
CREATE PROCEDURE [BIDDING].[GetBiddingtoOffRehabilitate]
AS
BEGIN
    SELECT BiddingID FROM [BIDDING].[Bidding] WHERE BiddingRehabilitate = 1 AND BiddingEndDate < GETDATE();
END
GO

-- The products of the categories of a bidding.
CREATE PROCEDURE [BIDDING].[prcGetProductsByCategory]
    @BiddingID uniqueidentifier
AS
BEGIN
    SELECT p.ProductID, p.ProductName, p.ProductSKU, p.ManufacturerID
    FROM [PRODUCT].[Product] p JOIN [BIDDING].[BiddingCategory] bc ON bc.CategoryID = p.CategoryID
    WHERE bc.BiddingID = @BiddingID
    ORDER BY p.ProductName;
END
GO

CREATE PROCEDURE [BIDDING].[prcGetProductsByCategoryPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SortField nvarchar(100) = NULL,
    @SortDirection nvarchar(4) = NULL,
    @BiddingID uniqueidentifier
AS
BEGIN
    SELECT p.ProductID, p.ProductName, p.ProductSKU, p.ManufacturerID, COUNT(*) OVER () AS [Rows]
    FROM [PRODUCT].[Product] p JOIN [BIDDING].[BiddingCategory] bc ON bc.CategoryID = p.CategoryID
    WHERE bc.BiddingID = @BiddingID
    ORDER BY p.ProductName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The products of a user's bidding draft (the product lines whose Token is the user), with the
-- manufacturer a line asks for.
CREATE PROCEDURE [BIDDING].[prcGetProductsforBiddingCreate]
    @BiddingWorkDataUserID uniqueidentifier
AS
BEGIN
    SELECT p.ProductID, p.ProductName, p.ProductSKU, w.ManufacturerID
    FROM [BIDDING].[BiddingWorkDataProduct] w JOIN [PRODUCT].[Product] p ON p.ProductID = w.ProductID
    WHERE w.Token = @BiddingWorkDataUserID
    ORDER BY p.ProductName;
END
GO

CREATE PROCEDURE [BIDDING].[prcGetProductsforBiddingCreatePaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SortField nvarchar(100) = NULL,
    @SortDirection nvarchar(4) = NULL,
    @BiddingWorkDataUserID uniqueidentifier
AS
BEGIN
    SELECT p.ProductID, p.ProductName, p.ProductSKU, w.ManufacturerID, COUNT(*) OVER () AS [Rows]
    FROM [BIDDING].[BiddingWorkDataProduct] w JOIN [PRODUCT].[Product] p ON p.ProductID = w.ProductID
    WHERE w.Token = @BiddingWorkDataUserID
    ORDER BY p.ProductName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [BIDDING].[prcBiddingCategory_ADD]
    @BiddingCategoryID uniqueidentifier = NULL OUTPUT,
    @BiddingID uniqueidentifier,
    @CategoryID uniqueidentifier
AS
BEGIN
    IF @BiddingCategoryID IS NULL OR @BiddingCategoryID = '00000000-0000-0000-0000-000000000000' SET @BiddingCategoryID = NEWID();
    INSERT INTO [BIDDING].[BiddingCategory] (BiddingCategoryID, BiddingID, CategoryID) VALUES (@BiddingCategoryID, @BiddingID, @CategoryID);
END
GO

CREATE PROCEDURE [BIDDING].[prcBiddingCategory_UPD]
    @BiddingCategoryID uniqueidentifier,
    @BiddingID uniqueidentifier,
    @CategoryID uniqueidentifier
AS
BEGIN
    UPDATE [BIDDING].[BiddingCategory] SET BiddingID = @BiddingID, CategoryID = @CategoryID WHERE BiddingCategoryID = @BiddingCategoryID;
END
GO

CREATE PROCEDURE [BIDDING].[prcBiddingCategory_DEL]
    @BiddingCategoryID uniqueidentifier
AS
BEGIN
    DELETE FROM [BIDDING].[BiddingCategory] WHERE BiddingCategoryID = @BiddingCategoryID;
END
GO

CREATE PROCEDURE [BIDDING].[prcGetBiddingCategory]
    @BiddingCategoryID uniqueidentifier
AS
BEGIN
    SELECT BiddingCategoryID, BiddingID, CategoryID FROM [BIDDING].[BiddingCategory] WHERE BiddingCategoryID = @BiddingCategoryID;
END
GO

CREATE PROCEDURE [BIDDING].[prcGetBiddingCategoryList]
AS
BEGIN
    SELECT BiddingCategoryID, BiddingID, CategoryID FROM [BIDDING].[BiddingCategory] ORDER BY BiddingID, CategoryID;
END
GO

CREATE PROCEDURE [BIDDING].[prcGetBiddingCategoryPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SortField nvarchar(100) = NULL,
    @SortDirection nvarchar(4) = NULL
AS
BEGIN
    SELECT BiddingCategoryID, BiddingID, CategoryID, COUNT(*) OVER () AS [Rows]
    FROM [BIDDING].[BiddingCategory]
    ORDER BY BiddingID, CategoryID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [BIDDING].[prcGetBiddingCategoryByBidding]
    @BiddingID uniqueidentifier
AS
BEGIN
    SELECT bc.BiddingCategoryID, bc.BiddingID, bc.CategoryID, c.CategoryName
    FROM [BIDDING].[BiddingCategory] bc JOIN [IFF].[Category] c ON c.CategoryID = bc.CategoryID
    WHERE bc.BiddingID = @BiddingID
    ORDER BY c.CategoryName;
END
GO

CREATE PROCEDURE [BIDDING].[prcGetBiddingCategoryByBiddingPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SortField nvarchar(100) = NULL,
    @SortDirection nvarchar(4) = NULL,
    @BiddingID uniqueidentifier
AS
BEGIN
    SELECT bc.BiddingCategoryID, bc.BiddingID, bc.CategoryID, c.CategoryName, COUNT(*) OVER () AS [Rows]
    FROM [BIDDING].[BiddingCategory] bc JOIN [IFF].[Category] c ON c.CategoryID = bc.CategoryID
    WHERE bc.BiddingID = @BiddingID
    ORDER BY c.CategoryName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- Called without the paging parameters, so it gives the first page of the defaults.
CREATE PROCEDURE [BIDDING].[prcGetBiddingCategoryPaginadoByBidding]
    @Page int = 1,
    @PageSize int = 10,
    @SortField nvarchar(100) = NULL,
    @SortDirection nvarchar(4) = NULL,
    @BiddingID uniqueidentifier
AS
BEGIN
    SELECT bc.BiddingCategoryID, bc.BiddingID, bc.CategoryID, c.CategoryName, COUNT(*) OVER () AS [Rows]
    FROM [BIDDING].[BiddingCategory] bc JOIN [IFF].[Category] c ON c.CategoryID = bc.CategoryID
    WHERE bc.BiddingID = @BiddingID
    ORDER BY c.CategoryName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [BIDDING].[prcBiddingCustomer_ADD]
    @BiddingCustomerID uniqueidentifier = NULL OUTPUT,
    @BiddingID uniqueidentifier,
    @CustomerID uniqueidentifier
AS
BEGIN
    IF @BiddingCustomerID IS NULL OR @BiddingCustomerID = '00000000-0000-0000-0000-000000000000' SET @BiddingCustomerID = NEWID();
    INSERT INTO [BIDDING].[BiddingCustomer] (BiddingCustomerID, BiddingID, CustomerID) VALUES (@BiddingCustomerID, @BiddingID, @CustomerID);
END
GO

CREATE PROCEDURE [BIDDING].[prcBiddingCustomer_UPD]
    @BiddingCustomerID uniqueidentifier,
    @BiddingID uniqueidentifier,
    @CustomerID uniqueidentifier
AS
BEGIN
    UPDATE [BIDDING].[BiddingCustomer] SET BiddingID = @BiddingID, CustomerID = @CustomerID WHERE BiddingCustomerID = @BiddingCustomerID;
END
GO

CREATE PROCEDURE [BIDDING].[prcBiddingCustomer_DEL]
    @BiddingCustomerID uniqueidentifier
AS
BEGIN
    DELETE FROM [BIDDING].[BiddingCustomer] WHERE BiddingCustomerID = @BiddingCustomerID;
END
GO

CREATE PROCEDURE [BIDDING].[prcGetBiddingCustomer]
    @BiddingCustomerID uniqueidentifier
AS
BEGIN
    SELECT BiddingCustomerID, BiddingID, CustomerID FROM [BIDDING].[BiddingCustomer] WHERE BiddingCustomerID = @BiddingCustomerID;
END
GO

CREATE PROCEDURE [BIDDING].[prcGetBiddingCustomerList]
AS
BEGIN
    SELECT BiddingCustomerID, BiddingID, CustomerID FROM [BIDDING].[BiddingCustomer] ORDER BY BiddingID, CustomerID;
END
GO

CREATE PROCEDURE [BIDDING].[prcGetBiddingCustomerPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SortField nvarchar(100) = NULL,
    @SortDirection nvarchar(4) = NULL
AS
BEGIN
    SELECT BiddingCustomerID, BiddingID, CustomerID, COUNT(*) OVER () AS [Rows]
    FROM [BIDDING].[BiddingCustomer]
    ORDER BY BiddingID, CustomerID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [BIDDING].[prcGetBiddingCustomerByBidding]
    @BiddingID uniqueidentifier
AS
BEGIN
    SELECT bc.BiddingCustomerID, bc.BiddingID, bc.CustomerID, c.CustomerName
    FROM [BIDDING].[BiddingCustomer] bc JOIN [CUSTOMER].[Customer] c ON c.CustomerID = bc.CustomerID
    WHERE bc.BiddingID = @BiddingID
    ORDER BY c.CustomerName;
END
GO

CREATE PROCEDURE [BIDDING].[prcGetBiddingCustomerByBiddingPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SortField nvarchar(100) = NULL,
    @SortDirection nvarchar(4) = NULL,
    @BiddingID uniqueidentifier
AS
BEGIN
    SELECT bc.BiddingCustomerID, bc.BiddingID, bc.CustomerID, c.CustomerName, COUNT(*) OVER () AS [Rows]
    FROM [BIDDING].[BiddingCustomer] bc JOIN [CUSTOMER].[Customer] c ON c.CustomerID = bc.CustomerID
    WHERE bc.BiddingID = @BiddingID
    ORDER BY c.CustomerName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [BIDDING].[prcGetBiddingCustomerByCustomer]
    @CustomerID uniqueidentifier
AS
BEGIN
    SELECT BiddingCustomerID, BiddingID, CustomerID FROM [BIDDING].[BiddingCustomer] WHERE CustomerID = @CustomerID ORDER BY BiddingID;
END
GO

-- Called without the paging parameters, so it gives the first page of the defaults.
CREATE PROCEDURE [BIDDING].[prcGetBiddingCustomerByCustomerPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SortField nvarchar(100) = NULL,
    @SortDirection nvarchar(4) = NULL,
    @CustomerID uniqueidentifier
AS
BEGIN
    SELECT BiddingCustomerID, BiddingID, CustomerID, COUNT(*) OVER () AS [Rows]
    FROM [BIDDING].[BiddingCustomer] WHERE CustomerID = @CustomerID
    ORDER BY BiddingID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The links of a customer and a bidding (an empty id filters nothing).
CREATE PROCEDURE [BIDDING].[prcGetBiddingCustomerListParent]
    @CustomerID uniqueidentifier = NULL,
    @BiddingID uniqueidentifier = NULL
AS
BEGIN
    SELECT BiddingCustomerID, BiddingID, CustomerID FROM [BIDDING].[BiddingCustomer]
    WHERE (ISNULL(@CustomerID, '00000000-0000-0000-0000-000000000000') = '00000000-0000-0000-0000-000000000000' OR CustomerID = @CustomerID)
        AND (ISNULL(@BiddingID, '00000000-0000-0000-0000-000000000000') = '00000000-0000-0000-0000-000000000000' OR BiddingID = @BiddingID)
    ORDER BY BiddingID, CustomerID;
END
GO

-- Called without the paging parameters, so it gives the first page of the defaults.
CREATE PROCEDURE [BIDDING].[prcGetBiddingCustomerListParentPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SortField nvarchar(100) = NULL,
    @SortDirection nvarchar(4) = NULL,
    @CustomerID uniqueidentifier = NULL,
    @BiddingID uniqueidentifier = NULL
AS
BEGIN
    SELECT BiddingCustomerID, BiddingID, CustomerID, COUNT(*) OVER () AS [Rows] FROM [BIDDING].[BiddingCustomer]
    WHERE (ISNULL(@CustomerID, '00000000-0000-0000-0000-000000000000') = '00000000-0000-0000-0000-000000000000' OR CustomerID = @CustomerID)
        AND (ISNULL(@BiddingID, '00000000-0000-0000-0000-000000000000') = '00000000-0000-0000-0000-000000000000' OR BiddingID = @BiddingID)
    ORDER BY BiddingID, CustomerID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [BIDDING].[prcBiddingPodiumCriteria_ADD]
    @BiddingPodiumCriteriaID uniqueidentifier = NULL OUTPUT,
    @BiddingID uniqueidentifier,
    @PodiumCriteriaID uniqueidentifier,
    @BiddingPodiumCriteriaWeight decimal(18,2),
    @BiddingPodiumCriteriaFirstUnequal bit,
    @BiddingPodiumCriteriaSecondUnequal bit
AS
BEGIN
    IF @BiddingPodiumCriteriaID IS NULL OR @BiddingPodiumCriteriaID = '00000000-0000-0000-0000-000000000000' SET @BiddingPodiumCriteriaID = NEWID();
    INSERT INTO [BIDDING].[BiddingPodiumCriteria] (BiddingPodiumCriteriaID, BiddingID, PodiumCriteriaID, BiddingPodiumCriteriaWeight,
        BiddingPodiumCriteriaFirstUnequal, BiddingPodiumCriteriaSecondUnequal)
    VALUES (@BiddingPodiumCriteriaID, @BiddingID, @PodiumCriteriaID, @BiddingPodiumCriteriaWeight, @BiddingPodiumCriteriaFirstUnequal, @BiddingPodiumCriteriaSecondUnequal);
END
GO

-- The weight is not sent, so it is kept.
CREATE PROCEDURE [BIDDING].[prcBiddingPodiumCriteria_UPD]
    @BiddingPodiumCriteriaID uniqueidentifier,
    @BiddingID uniqueidentifier,
    @PodiumCriteriaID uniqueidentifier,
    @BiddingPodiumCriteriaFirstUnequal bit,
    @BiddingPodiumCriteriaSecondUnequal bit
AS
BEGIN
    UPDATE [BIDDING].[BiddingPodiumCriteria] SET BiddingID = @BiddingID, PodiumCriteriaID = @PodiumCriteriaID,
        BiddingPodiumCriteriaFirstUnequal = @BiddingPodiumCriteriaFirstUnequal, BiddingPodiumCriteriaSecondUnequal = @BiddingPodiumCriteriaSecondUnequal
    WHERE BiddingPodiumCriteriaID = @BiddingPodiumCriteriaID;
END
GO

CREATE PROCEDURE [BIDDING].[prcBiddingPodiumCriteria_DEL]
    @BiddingPodiumCriteriaID uniqueidentifier
AS
BEGIN
    DELETE FROM [BIDDING].[BiddingPodiumCriteria] WHERE BiddingPodiumCriteriaID = @BiddingPodiumCriteriaID;
END
GO

-- The caller reads the row's own id from a column named PodiumCriteriaTemplateID.
CREATE PROCEDURE [BIDDING].[prcGetBiddingPodiumCriteria]
    @BiddingPodiumCriteriaID uniqueidentifier
AS
BEGIN
    SELECT bpc.BiddingPodiumCriteriaID AS PodiumCriteriaTemplateID, bpc.BiddingPodiumCriteriaWeight, bpc.BiddingPodiumCriteriaFirstUnequal,
        bpc.BiddingPodiumCriteriaSecondUnequal, b.BiddingID, b.BiddingCode, b.BiddingName, pc.PodiumCriteriaID, pc.PodiumCriteriaName, pc.PodiumCriteriaValue
    FROM [BIDDING].[BiddingPodiumCriteria] bpc
        JOIN [BIDDING].[Bidding] b ON b.BiddingID = bpc.BiddingID
        JOIN [IFF].[PodiumCriteria] pc ON pc.PodiumCriteriaID = bpc.PodiumCriteriaID
    WHERE bpc.BiddingPodiumCriteriaID = @BiddingPodiumCriteriaID;
END
GO

CREATE PROCEDURE [BIDDING].[prcGetBiddingPodiumCriteriaList]
AS
BEGIN
    SELECT BiddingPodiumCriteriaID, BiddingID, PodiumCriteriaID FROM [BIDDING].[BiddingPodiumCriteria] ORDER BY BiddingID, PodiumCriteriaID;
END
GO

CREATE PROCEDURE [BIDDING].[prcGetBiddingPodiumCriteriaPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SortField nvarchar(100) = NULL,
    @SortDirection nvarchar(4) = NULL
AS
BEGIN
    SELECT BiddingPodiumCriteriaID, BiddingID, PodiumCriteriaID, COUNT(*) OVER () AS [Rows]
    FROM [BIDDING].[BiddingPodiumCriteria]
    ORDER BY BiddingID, PodiumCriteriaID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- Columns 0-6 by position: id, weight, bidding id, code, name, criteria id, criteria name.
CREATE PROCEDURE [BIDDING].[prcGetBiddingPodiumCriteriaByBidding]
    @BiddingID uniqueidentifier
AS
BEGIN
    SELECT bpc.BiddingPodiumCriteriaID, bpc.BiddingPodiumCriteriaWeight, b.BiddingID, b.BiddingCode, b.BiddingName, pc.PodiumCriteriaID,
        pc.PodiumCriteriaName, bpc.BiddingPodiumCriteriaFirstUnequal, bpc.BiddingPodiumCriteriaSecondUnequal, pc.PodiumCriteriaValue
    FROM [BIDDING].[BiddingPodiumCriteria] bpc
        JOIN [BIDDING].[Bidding] b ON b.BiddingID = bpc.BiddingID
        JOIN [IFF].[PodiumCriteria] pc ON pc.PodiumCriteriaID = bpc.PodiumCriteriaID
    WHERE bpc.BiddingID = @BiddingID
    ORDER BY pc.PodiumCriteriaName;
END
GO

CREATE PROCEDURE [BIDDING].[prcBiddingWorkData_ADD]
    @BiddingWorkDataID uniqueidentifier = NULL OUTPUT,
    @BiddingWorkDataEntity nvarchar(100),
    @BiddingWorkDataUserID uniqueidentifier,
    @BiddingWorkDataValue nvarchar(max)
AS
BEGIN
    IF @BiddingWorkDataID IS NULL OR @BiddingWorkDataID = '00000000-0000-0000-0000-000000000000' SET @BiddingWorkDataID = NEWID();
    INSERT INTO [BIDDING].[BiddingWorkData] (BiddingWorkDataID, BiddingWorkDataEntity, BiddingWorkDataUserID, BiddingWorkDataValue)
    VALUES (@BiddingWorkDataID, @BiddingWorkDataEntity, @BiddingWorkDataUserID, @BiddingWorkDataValue);
END
GO

CREATE PROCEDURE [BIDDING].[prcBiddingWorkData_UPD]
    @BiddingWorkDataID uniqueidentifier,
    @BiddingWorkDataEntity nvarchar(100),
    @BiddingWorkDataUserID uniqueidentifier,
    @BiddingWorkDataValue nvarchar(max)
AS
BEGIN
    UPDATE [BIDDING].[BiddingWorkData] SET BiddingWorkDataEntity = @BiddingWorkDataEntity, BiddingWorkDataUserID = @BiddingWorkDataUserID,
        BiddingWorkDataValue = @BiddingWorkDataValue
    WHERE BiddingWorkDataID = @BiddingWorkDataID;
END
GO

CREATE PROCEDURE [BIDDING].[prcBiddingWorkData_DEL]
    @BiddingWorkDataID uniqueidentifier
AS
BEGIN
    DELETE FROM [BIDDING].[BiddingWorkData] WHERE BiddingWorkDataID = @BiddingWorkDataID;
END
GO

CREATE PROCEDURE [BIDDING].[prcGetBiddingWorkData]
    @BiddingWorkDataID uniqueidentifier
AS
BEGIN
    SELECT BiddingWorkDataID, BiddingWorkDataEntity, BiddingWorkDataUserID, BiddingWorkDataValue
    FROM [BIDDING].[BiddingWorkData] WHERE BiddingWorkDataID = @BiddingWorkDataID;
END
GO

-- A user's work data of one entity (no entity: all of them); a non-empty @BiddingWorkDataID keeps
-- that row only.
CREATE PROCEDURE [BIDDING].[prcGetBiddingWorkDataListParent]
    @BiddingWorkDataEntity nvarchar(100) = NULL,
    @BiddingWorkDataUserID uniqueidentifier,
    @BiddingWorkDataID uniqueidentifier = NULL
AS
BEGIN
    SELECT BiddingWorkDataID, BiddingWorkDataEntity, BiddingWorkDataUserID, BiddingWorkDataValue
    FROM [BIDDING].[BiddingWorkData]
    WHERE BiddingWorkDataUserID = @BiddingWorkDataUserID
        AND (@BiddingWorkDataEntity IS NULL OR BiddingWorkDataEntity = @BiddingWorkDataEntity)
        AND (ISNULL(@BiddingWorkDataID, '00000000-0000-0000-0000-000000000000') = '00000000-0000-0000-0000-000000000000' OR BiddingWorkDataID = @BiddingWorkDataID)
    ORDER BY BiddingWorkDataEntity, BiddingWorkDataValue;
END
GO

CREATE PROCEDURE [BIDDING].[prcGetBiddingWorkDataListParentPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SortField nvarchar(100) = NULL,
    @SortDirection nvarchar(4) = NULL,
    @BiddingWorkDataEntity nvarchar(100) = NULL,
    @BiddingWorkDataUserID uniqueidentifier,
    @BiddingWorkDataID uniqueidentifier = NULL
AS
BEGIN
    SELECT BiddingWorkDataID, BiddingWorkDataEntity, BiddingWorkDataUserID, BiddingWorkDataValue, COUNT(*) OVER () AS [Rows]
    FROM [BIDDING].[BiddingWorkData]
    WHERE BiddingWorkDataUserID = @BiddingWorkDataUserID
        AND (@BiddingWorkDataEntity IS NULL OR BiddingWorkDataEntity = @BiddingWorkDataEntity)
        AND (ISNULL(@BiddingWorkDataID, '00000000-0000-0000-0000-000000000000') = '00000000-0000-0000-0000-000000000000' OR BiddingWorkDataID = @BiddingWorkDataID)
    ORDER BY BiddingWorkDataEntity, BiddingWorkDataValue
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- A product line of a bidding draft (@Token), for the product of @ProductSKU: an unknown SKU adds
-- nothing. An empty @ManufacturerID is kept as NULL (no manufacturer asked for).
CREATE PROCEDURE [BIDDING].[prcBiddingWorkDataProductIndividual_ADD]
    @BiddingProductID uniqueidentifier = NULL,
    @BiddingID uniqueidentifier = NULL,
    @ProductSKU nvarchar(50),
    @BiddingProductQuantity int,
    @BiddingProductComment nvarchar(max) = NULL,
    @BiddingProductDeliveryDate datetime = NULL,
    @ManufacturerID uniqueidentifier = NULL,
    @ManufacturerRequired bit = 0,
    @Token uniqueidentifier
AS
BEGIN
    IF @BiddingProductID IS NULL OR @BiddingProductID = '00000000-0000-0000-0000-000000000000' SET @BiddingProductID = NEWID();
    INSERT INTO [BIDDING].[BiddingWorkDataProduct] (BiddingProductID, BiddingID, ProductID, BiddingProductQuantity, BiddingProductComment,
        BiddingProductDeliveryDate, ManufacturerID, ManufacturerRequired, Token)
    SELECT TOP (1) @BiddingProductID, NULLIF(@BiddingID, '00000000-0000-0000-0000-000000000000'), ProductID, @BiddingProductQuantity, @BiddingProductComment,
        @BiddingProductDeliveryDate, NULLIF(@ManufacturerID, '00000000-0000-0000-0000-000000000000'), ISNULL(@ManufacturerRequired, 0), @Token
    FROM [PRODUCT].[Product] WHERE ProductSKU = @ProductSKU;
END
GO

CREATE PROCEDURE [BIDDING].[prcBiddingWorkDataProductIndividual_UPD]
    @ProductSKU nvarchar(50),
    @Token uniqueidentifier,
    @BiddingProductQuantity int,
    @BiddingProductComment nvarchar(max) = NULL,
    @BiddingProductDeliveryDate datetime = NULL,
    @ManufacturerID uniqueidentifier = NULL,
    @ManufacturerRequired bit = 0
AS
BEGIN
    UPDATE [BIDDING].[BiddingWorkDataProduct] SET BiddingProductQuantity = @BiddingProductQuantity, BiddingProductComment = @BiddingProductComment,
        BiddingProductDeliveryDate = @BiddingProductDeliveryDate, ManufacturerID = NULLIF(@ManufacturerID, '00000000-0000-0000-0000-000000000000'),
        ManufacturerRequired = ISNULL(@ManufacturerRequired, 0)
    WHERE Token = @Token AND ProductID IN (SELECT ProductID FROM [PRODUCT].[Product] WHERE ProductSKU = @ProductSKU);
END
GO

CREATE PROCEDURE [BIDDING].[prcBiddingWorkDataProductIndividual_DEL]
    @ProductSKU nvarchar(50),
    @Token uniqueidentifier
AS
BEGIN
    DELETE FROM [BIDDING].[BiddingWorkDataProduct]
    WHERE Token = @Token AND ProductID IN (SELECT ProductID FROM [PRODUCT].[Product] WHERE ProductSKU = @ProductSKU);
END
GO

-- A supplier's price for the product line of @BiddingID whose product has @ProductSKU: a bidding
-- without such a line adds nothing.
CREATE PROCEDURE [BIDDING].[prcBiddingOfferSupplierPriceHistorical_ADD]
    @BiddingOfferSupplierPriceHistoricalID uniqueidentifier = NULL OUTPUT,
    @BiddingID uniqueidentifier,
    @ProductSKU nvarchar(50),
    @SupplierID uniqueidentifier,
    @BiddingOfferSupplierPriceHistoricalPrice money,
    @BiddingOfferSupplierPriceHistoricalDate datetime
AS
BEGIN
    IF @BiddingOfferSupplierPriceHistoricalID IS NULL OR @BiddingOfferSupplierPriceHistoricalID = '00000000-0000-0000-0000-000000000000'
        SET @BiddingOfferSupplierPriceHistoricalID = NEWID();
    INSERT INTO [BIDDING].[BiddingOfferSupplierPriceHistorical] (BiddingOfferSupplierPriceHistoricalID, BiddingProductID, SupplierID,
        BiddingOfferSupplierPriceHistoricalPrice, BiddingOfferSupplierPriceHistoricalDate)
    SELECT TOP (1) @BiddingOfferSupplierPriceHistoricalID, bp.BiddingProductID, @SupplierID, @BiddingOfferSupplierPriceHistoricalPrice, @BiddingOfferSupplierPriceHistoricalDate
    FROM [BIDDING].[BiddingProduct] bp JOIN [PRODUCT].[Product] p ON p.ProductID = bp.ProductID
    WHERE bp.BiddingID = @BiddingID AND p.ProductSKU = @ProductSKU;
END
GO

CREATE PROCEDURE [BIDDING].[prcBiddingOfferSupplierPriceHistorical_UPD]
    @BiddingOfferSupplierPriceHistoricalID uniqueidentifier,
    @SupplierID uniqueidentifier
AS
BEGIN
    UPDATE [BIDDING].[BiddingOfferSupplierPriceHistorical] SET SupplierID = @SupplierID
    WHERE BiddingOfferSupplierPriceHistoricalID = @BiddingOfferSupplierPriceHistoricalID;
END
GO

CREATE PROCEDURE [BIDDING].[prcBiddingOfferSupplierPriceHistorical_DEL]
    @BiddingOfferSupplierPriceHistoricalID uniqueidentifier
AS
BEGIN
    DELETE FROM [BIDDING].[BiddingOfferSupplierPriceHistorical] WHERE BiddingOfferSupplierPriceHistoricalID = @BiddingOfferSupplierPriceHistoricalID;
END
GO

CREATE PROCEDURE [BIDDING].[prcGetBiddingOfferSupplierPriceHistorical]
    @BiddingOfferSupplierPriceHistoricalID uniqueidentifier
AS
BEGIN
    SELECT BiddingOfferSupplierPriceHistoricalID, BiddingProductID, SupplierID, BiddingOfferSupplierPriceHistoricalPrice, BiddingOfferSupplierPriceHistoricalDate
    FROM [BIDDING].[BiddingOfferSupplierPriceHistorical] WHERE BiddingOfferSupplierPriceHistoricalID = @BiddingOfferSupplierPriceHistoricalID;
END
GO

CREATE PROCEDURE [BIDDING].[prcGetBiddingOfferSupplierPriceHistoricalList]
AS
BEGIN
    SELECT BiddingOfferSupplierPriceHistoricalID, BiddingProductID, SupplierID, BiddingOfferSupplierPriceHistoricalPrice, BiddingOfferSupplierPriceHistoricalDate
    FROM [BIDDING].[BiddingOfferSupplierPriceHistorical] ORDER BY BiddingOfferSupplierPriceHistoricalDate DESC;
END
GO

CREATE PROCEDURE [BIDDING].[prcGetBiddingOfferSupplierPriceHistoricalPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SortField nvarchar(100) = NULL,
    @SortDirection nvarchar(4) = NULL
AS
BEGIN
    SELECT BiddingOfferSupplierPriceHistoricalID, BiddingProductID, SupplierID, BiddingOfferSupplierPriceHistoricalPrice,
        BiddingOfferSupplierPriceHistoricalDate, COUNT(*) OVER () AS [Rows]
    FROM [BIDDING].[BiddingOfferSupplierPriceHistorical]
    ORDER BY BiddingOfferSupplierPriceHistoricalDate DESC
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The prices given on a bidding's product lines, with the supplier's and the product's names.
CREATE PROCEDURE [BIDDING].[prcGetBiddingOfferSupplierPriceHistoricalByBidding]
    @BiddingID uniqueidentifier
AS
BEGIN
    SELECT h.BiddingOfferSupplierPriceHistoricalID, h.SupplierID, s.SupplierName, p.ProductSKU, p.ProductName, h.BiddingProductID,
        h.BiddingOfferSupplierPriceHistoricalPrice, h.BiddingOfferSupplierPriceHistoricalDate
    FROM [BIDDING].[BiddingOfferSupplierPriceHistorical] h
        JOIN [BIDDING].[BiddingProduct] bp ON bp.BiddingProductID = h.BiddingProductID
        JOIN [PRODUCT].[Product] p ON p.ProductID = bp.ProductID
        JOIN [SUPPLIER].[Supplier] s ON s.SupplierID = h.SupplierID
    WHERE bp.BiddingID = @BiddingID
    ORDER BY p.ProductSKU, h.BiddingOfferSupplierPriceHistoricalDate DESC;
END
GO

-- A supplier's prices, of one product line when @BiddingProductID is not empty.
CREATE PROCEDURE [BIDDING].[prcGetBiddingOfferSupplierPriceHistoricalBySupplier]
    @SupplierID uniqueidentifier,
    @BiddingProductID uniqueidentifier = NULL
AS
BEGIN
    SELECT h.BiddingOfferSupplierPriceHistoricalID, h.BiddingOfferSupplierPriceHistoricalPrice, h.BiddingOfferSupplierPriceHistoricalDate,
        h.SupplierID, bp.BiddingID, h.BiddingProductID
    FROM [BIDDING].[BiddingOfferSupplierPriceHistorical] h
        JOIN [BIDDING].[BiddingProduct] bp ON bp.BiddingProductID = h.BiddingProductID
    WHERE h.SupplierID = @SupplierID
        AND (ISNULL(@BiddingProductID, '00000000-0000-0000-0000-000000000000') = '00000000-0000-0000-0000-000000000000' OR h.BiddingProductID = @BiddingProductID)
    ORDER BY h.BiddingOfferSupplierPriceHistoricalDate DESC;
END
GO

-- The contracts made from a bidding (Contract.Contract rows of @BiddingID).
CREATE PROCEDURE [Bidding].[prcGetContractsByBidding]
    @BiddingID uniqueidentifier
AS
BEGIN
    SELECT ContractID, ContractCode, ContractName FROM [Contract].[Contract] WHERE BiddingID = @BiddingID ORDER BY ContractName;
END
GO

CREATE PROCEDURE [Bidding].[prcGetContractsByBiddingPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SortField nvarchar(100) = NULL,
    @SortDirection nvarchar(4) = NULL,
    @BiddingID uniqueidentifier
AS
BEGIN
    SELECT ContractID, ContractCode, ContractName, COUNT(*) OVER () AS [Rows]
    FROM [Contract].[Contract]
    WHERE BiddingID = @BiddingID
    ORDER BY ContractName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO
