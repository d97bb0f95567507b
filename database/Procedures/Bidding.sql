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
    SELECT b.BiddingID, b.BiddingCode, b.BiddingName, b.BiddingIsPrivate, b.BiddingHasEndPrice, b.BiddingComment,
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
    @PageSize int = 10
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
    @PageSize int = 10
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

CREATE PROCEDURE [BIDDING].[prcGetBiddingCategoryPaginadoByBidding]
    @Page int = 1,
    @PageSize int = 10,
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
    @PageSize int = 10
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
    @BiddingPodiumCriteriaWeight decimal(18,2),
    @BiddingPodiumCriteriaFirstUnequal bit,
    @BiddingPodiumCriteriaSecondUnequal bit
AS
BEGIN
    UPDATE [BIDDING].[BiddingPodiumCriteria] SET BiddingID = @BiddingID, PodiumCriteriaID = @PodiumCriteriaID,
        BiddingPodiumCriteriaWeight = @BiddingPodiumCriteriaWeight,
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
    @PageSize int = 10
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

CREATE PROCEDURE [BIDDING].[prcGetBiddingPodiumCriteriaByBiddingPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @BiddingID uniqueidentifier
AS
BEGIN
    SELECT bpc.BiddingPodiumCriteriaID, bpc.BiddingPodiumCriteriaWeight, b.BiddingID, b.BiddingCode, b.BiddingName, pc.PodiumCriteriaID,
        pc.PodiumCriteriaName, bpc.BiddingPodiumCriteriaFirstUnequal, bpc.BiddingPodiumCriteriaSecondUnequal, pc.PodiumCriteriaValue,
        COUNT(*) OVER () AS [Rows]
    FROM [BIDDING].[BiddingPodiumCriteria] bpc
        JOIN [BIDDING].[Bidding] b ON b.BiddingID = bpc.BiddingID
        JOIN [IFF].[PodiumCriteria] pc ON pc.PodiumCriteriaID = bpc.PodiumCriteriaID
    WHERE bpc.BiddingID = @BiddingID
    ORDER BY pc.PodiumCriteriaName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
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
    @PageSize int = 10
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

CREATE PROCEDURE [BIDDING].[prcGetBiddingOfferSupplierPriceHistoricalByBiddingPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @BiddingID uniqueidentifier
AS
BEGIN
    SELECT h.BiddingOfferSupplierPriceHistoricalID, h.SupplierID, s.SupplierName, p.ProductSKU, p.ProductName, h.BiddingProductID,
        h.BiddingOfferSupplierPriceHistoricalPrice, h.BiddingOfferSupplierPriceHistoricalDate, COUNT(*) OVER () AS [Rows]
    FROM [BIDDING].[BiddingOfferSupplierPriceHistorical] h
        JOIN [BIDDING].[BiddingProduct] bp ON bp.BiddingProductID = h.BiddingProductID
        JOIN [PRODUCT].[Product] p ON p.ProductID = bp.ProductID
        JOIN [SUPPLIER].[Supplier] s ON s.SupplierID = h.SupplierID
    WHERE bp.BiddingID = @BiddingID
    ORDER BY p.ProductSKU, h.BiddingOfferSupplierPriceHistoricalDate DESC
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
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

CREATE PROCEDURE [BIDDING].[prcGetBiddingOfferSupplierPriceHistoricalBySupplierPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SupplierID uniqueidentifier,
    @BiddingProductID uniqueidentifier = NULL
AS
BEGIN
    SELECT h.BiddingOfferSupplierPriceHistoricalID, h.BiddingOfferSupplierPriceHistoricalPrice, h.BiddingOfferSupplierPriceHistoricalDate,
        h.SupplierID, bp.BiddingID, h.BiddingProductID, COUNT(*) OVER () AS [Rows]
    FROM [BIDDING].[BiddingOfferSupplierPriceHistorical] h
        JOIN [BIDDING].[BiddingProduct] bp ON bp.BiddingProductID = h.BiddingProductID
    WHERE h.SupplierID = @SupplierID
        AND (ISNULL(@BiddingProductID, '00000000-0000-0000-0000-000000000000') = '00000000-0000-0000-0000-000000000000' OR h.BiddingProductID = @BiddingProductID)
    ORDER BY h.BiddingOfferSupplierPriceHistoricalDate DESC
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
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

-- ---- Supplier offers (BiddinOfferSupplierData) ----
-- XML uploads are read with the xml type's nodes() and value(); any root element name is taken.

CREATE PROCEDURE [Bidding].[prcBiddinOfferSupplier_ADD]
    @BiddinOfferSupplierID uniqueidentifier = NULL OUTPUT,
    @BiddingSupplierID uniqueidentifier,
    @ProductID uniqueidentifier,
    @Quantity int = NULL,
    @Discount decimal(18,2) = NULL,
    @Comment nvarchar(max) = NULL,
    @MinimumQuantity int = 0
AS
BEGIN
    -- The offer goes on the bidding product of @ProductID in the bidding supplier's bidding.
    IF @BiddinOfferSupplierID IS NULL OR @BiddinOfferSupplierID = '00000000-0000-0000-0000-000000000000' SET @BiddinOfferSupplierID = NEWID();
    INSERT INTO [BIDDING].[BiddingOfferSupplier] (BiddinOfferSupplierID, BiddingSupplierID, BiddingProductID, Quantity, Discount, Comment, MinimumQuantity)
    SELECT @BiddinOfferSupplierID, bs.BiddingSupplierID, bp.BiddingProductID, @Quantity, @Discount, @Comment, ISNULL(@MinimumQuantity, 0)
    FROM [BIDDING].[BiddingSupplier] bs
        JOIN [BIDDING].[BiddingProduct] bp ON bp.BiddingID = bs.BiddingID
    WHERE bs.BiddingSupplierID = @BiddingSupplierID AND bp.ProductID = @ProductID;
END
GO

CREATE PROCEDURE [Bidding].[prcBiddinOfferSupplier_UPD]
    @BiddinOfferSupplierID uniqueidentifier,
    @BiddingSupplierID uniqueidentifier,
    @BiddingProductID uniqueidentifier,
    @AwardedOptionName nvarchar(100) = NULL,
    @RehabilitateDate datetime = NULL,
    @Rehabilitate bit = 0,
    @RehabilitateReasonID uniqueidentifier = NULL,
    @AwardChangeComment nvarchar(max) = NULL,
    @AwardChangeReasonID uniqueidentifier = NULL
AS
BEGIN
    -- The awarded option is found by its name; an empty reason id leaves the reason unset.
    UPDATE [BIDDING].[BiddingOfferSupplier]
    SET BiddingSupplierID = @BiddingSupplierID,
        BiddingProductID = @BiddingProductID,
        AwardedOptionID = (SELECT AwardedOptionID FROM [IFF].[AwardedOption] WHERE AwardedOptionName = @AwardedOptionName),
        RehabilitateDate = @RehabilitateDate,
        Rehabilitate = ISNULL(@Rehabilitate, 0),
        RehabilitateReasonID = NULLIF(@RehabilitateReasonID, '00000000-0000-0000-0000-000000000000'),
        AwardChangeComment = @AwardChangeComment,
        AwardChangeReasonID = NULLIF(@AwardChangeReasonID, '00000000-0000-0000-0000-000000000000')
    WHERE BiddinOfferSupplierID = @BiddinOfferSupplierID;
END
GO

CREATE PROCEDURE [Bidding].[prcBiddinOfferSupplier_DEL]
    @BiddinOfferSupplierID uniqueidentifier OUTPUT
AS
BEGIN
    DELETE FROM [BIDDING].[BiddingOfferSupplier] WHERE BiddinOfferSupplierID = @BiddinOfferSupplierID;
END
GO

-- Get reads RehabilitateDate, RehabilitateReasonID and DeliveryDays by position (18, 20, 22).
CREATE PROCEDURE [Bidding].[prcGetbiddinoffersupplier]
    @biddinoffersupplierID uniqueidentifier
AS
BEGIN
    SELECT b.BiddingName, b.BiddingID, s.SupplierName, s.SupplierID, bs.BiddingSupplierID,
        p.ProductID, p.ProductName, o.BiddinOfferSupplierID, psp.Price, psp.ProductQualityID,
        o.Quantity, o.Discount, o.AwardedOptionID, o.Comment, o.MinimumQuantity,
        p.TypeSaleTaxID, o.BiddingProductID, o.Rehabilitate, o.RehabilitateDate, o.HasContract,
        o.RehabilitateReasonID, rr.RehabilitateReasonName, o.DeliveryDays, o.AwardChangeComment,
        o.AwardChangeReasonID, acr.AwardChangeReasonName
    FROM [BIDDING].[BiddingOfferSupplier] o
        JOIN [BIDDING].[BiddingSupplier] bs ON bs.BiddingSupplierID = o.BiddingSupplierID
        JOIN [BIDDING].[Bidding] b ON b.BiddingID = bs.BiddingID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = bs.SupplierID
        JOIN [BIDDING].[BiddingProduct] bp ON bp.BiddingProductID = o.BiddingProductID
        JOIN [PRODUCT].[Product] p ON p.ProductID = bp.ProductID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
        LEFT JOIN [IFF].[RehabilitateReason] rr ON rr.RehabilitateReasonID = o.RehabilitateReasonID
        LEFT JOIN [IFF].[AwardChangeReason] acr ON acr.AwardChangeReasonID = o.AwardChangeReasonID
    WHERE o.BiddinOfferSupplierID = @biddinoffersupplierID;
END
GO

CREATE PROCEDURE [Bidding].[prcGetbiddinoffersupplierPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT b.BiddingName, bs.BiddingSupplierID, s.SupplierID, s.SupplierName, p.ProductID, p.ProductName,
        o.BiddinOfferSupplierID, psp.Price, o.Quantity, o.Discount, o.AwardedOptionID, COUNT(*) OVER () AS [Rows]
    FROM [BIDDING].[BiddingOfferSupplier] o
        JOIN [BIDDING].[BiddingSupplier] bs ON bs.BiddingSupplierID = o.BiddingSupplierID
        JOIN [BIDDING].[Bidding] b ON b.BiddingID = bs.BiddingID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = bs.SupplierID
        JOIN [BIDDING].[BiddingProduct] bp ON bp.BiddingProductID = o.BiddingProductID
        JOIN [PRODUCT].[Product] p ON p.ProductID = bp.ProductID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    ORDER BY b.BiddingName, p.ProductName, s.SupplierName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Bidding].[prcGetBiddinOfferSupplierList]
AS
BEGIN
    EXEC [Bidding].[prcGetbiddinoffersupplierPaginado] @Page = 1, @PageSize = 2147483647;
END
GO

-- Offers to take out of rehabilitation: rehabilitated offers whose rehabilitation date has passed.
CREATE PROCEDURE [Bidding].[GetBOStoOffRehabilitate]
AS
BEGIN
    SELECT BiddinOfferSupplierID FROM [BIDDING].[BiddingOfferSupplier]
    WHERE Rehabilitate = 1 AND RehabilitateDate < GETDATE();
END
GO

-- The products of a bidding.
CREATE PROCEDURE [Bidding].[prcGetBiddingProductParentPaginado]
    @BiddingID uniqueidentifier,
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT p.ProductID, p.ProductName, COUNT(*) OVER () AS [Rows]
    FROM [BIDDING].[BiddingProduct] bp
        JOIN [PRODUCT].[Product] p ON p.ProductID = bp.ProductID
    WHERE bp.BiddingID = @BiddingID
    ORDER BY p.ProductName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Bidding].[prcGetBiddingProductParent]
    @BiddingID uniqueidentifier
AS
BEGIN
    EXEC [Bidding].[prcGetBiddingProductParentPaginado] @BiddingID = @BiddingID, @Page = 1, @PageSize = 2147483647;
END
GO

-- The offers of one bidding product, with what the automatic award scores (price, quality and
-- the supplier's sales experience and acknowledgment weights).
CREATE PROCEDURE [Bidding].[prcGetBiddinOfferSupplierByBiddingProduct]
    @BiddingProductID uniqueidentifier
AS
BEGIN
    SELECT o.BiddinOfferSupplierID, s.SupplierID, s.SupplierName, bp.BiddingProductID, p.ProductID, p.ProductSKU,
        psp.Price, pq.ProductQualityValue, s.SupplierTIN, s.SupplierFundationDate, se.SalesExperienceID,
        se.SalesExperienceVolume, a.AcknowledgmentID, a.AcknowledgmentName, s.SupplierEmployeesNumber,
        s.SupplierNegotiableRates, s.SupplierDeadlinesFlexibility, s.SupplierChangeQuantityFlexibility,
        se.SalesExperienceWeight AS SEW, a.AcknowledgmentWeight AS AW
    FROM [BIDDING].[BiddingOfferSupplier] o
        JOIN [BIDDING].[BiddingSupplier] bs ON bs.BiddingSupplierID = o.BiddingSupplierID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = bs.SupplierID
        JOIN [BIDDING].[BiddingProduct] bp ON bp.BiddingProductID = o.BiddingProductID
        JOIN [PRODUCT].[Product] p ON p.ProductID = bp.ProductID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
        LEFT JOIN [IFF].[ProductQuality] pq ON pq.ProductQualityID = psp.ProductQualityID
        LEFT JOIN [IFF].[SalesExperience] se ON se.SalesExperienceID = s.SalesExperienceID
        LEFT JOIN [IFF].[Acknowledgment] a ON a.AcknowledgmentID = s.AcknowledgmentID
    WHERE o.BiddingProductID = @BiddingProductID
    ORDER BY s.SupplierName;
END
GO

-- The offers of a bidding, as above; with @Rehabilitate = 1 only the rehabilitated ones.
CREATE PROCEDURE [Bidding].[prcGetBiddinOfferSupplierByBidding]
    @BiddingID uniqueidentifier,
    @Rehabilitate bit = 0
AS
BEGIN
    SELECT o.BiddinOfferSupplierID, s.SupplierID, s.SupplierName, bp.BiddingProductID, p.ProductID, p.ProductSKU,
        p.ProductName, psp.Price, pq.ProductQualityValue, s.SupplierTIN, s.SupplierFundationDate,
        se.SalesExperienceID, se.SalesExperienceVolume, a.AcknowledgmentID, a.AcknowledgmentName,
        s.SupplierEmployeesNumber, s.SupplierNegotiableRates, s.SupplierDeadlinesFlexibility,
        s.SupplierChangeQuantityFlexibility, se.SalesExperienceWeight AS SEW, a.AcknowledgmentWeight AS AW,
        bs.BiddingSupplierID, o.HasContract
    FROM [BIDDING].[BiddingOfferSupplier] o
        JOIN [BIDDING].[BiddingSupplier] bs ON bs.BiddingSupplierID = o.BiddingSupplierID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = bs.SupplierID
        JOIN [BIDDING].[BiddingProduct] bp ON bp.BiddingProductID = o.BiddingProductID
        JOIN [PRODUCT].[Product] p ON p.ProductID = bp.ProductID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
        LEFT JOIN [IFF].[ProductQuality] pq ON pq.ProductQualityID = psp.ProductQualityID
        LEFT JOIN [IFF].[SalesExperience] se ON se.SalesExperienceID = s.SalesExperienceID
        LEFT JOIN [IFF].[Acknowledgment] a ON a.AcknowledgmentID = s.AcknowledgmentID
    WHERE bs.BiddingID = @BiddingID AND (@Rehabilitate = 0 OR o.Rehabilitate = 1)
    ORDER BY p.ProductSKU, s.SupplierName;
END
GO

-- Scores the offers of the bidding products in @xElements
-- (<Root><BiddingProduct BiddingProductID=""/></Root>): PriceScore = price weight * lowest price
-- of the product / the offer's price; ProductQualityScore = quality weight * quality value /
-- highest quality value of the product; SupplierScore = supplier weight * (sales experience weight
-- + acknowledgment weight) / 2; ScoreTotal their sum. Best first within each product, ties broken
-- by the first and second criteria ('Price', 'ScoreSupplier', 'ProductQuality').
CREATE PROCEDURE [Bidding].[prcMakeAwardCalculation_Bk]
    @xElements xml,
    @Price_Criteria decimal(18,2) = 0,
    @ScoreSupplier_Criteria decimal(18,2) = 0,
    @ProductQuality_Criteria decimal(18,2) = 0,
    @First_Criteria nvarchar(50) = '',
    @Second_Criteria nvarchar(50) = ''
AS
BEGIN
    ;WITH scores AS (
        SELECT o.BiddinOfferSupplierID, s.SupplierID, s.SupplierName, bp.BiddingProductID, p.ProductID, p.ProductSKU,
            ISNULL(@Price_Criteria * (SELECT MIN(xp.Price) FROM [BIDDING].[BiddingOfferSupplier] xo
                JOIN [PRODUCT].[ProductSupplierProduct] xp ON xp.ProductSupplierProductID = xo.ProductSupplierProductID
                WHERE xo.BiddingProductID = bp.BiddingProductID) / psp.Price, 0) AS PriceScore,
            ISNULL(@ProductQuality_Criteria * pq.ProductQualityValue / (SELECT MAX(xq.ProductQualityValue) FROM [BIDDING].[BiddingOfferSupplier] xo
                JOIN [PRODUCT].[ProductSupplierProduct] xp ON xp.ProductSupplierProductID = xo.ProductSupplierProductID
                JOIN [IFF].[ProductQuality] xq ON xq.ProductQualityID = xp.ProductQualityID
                WHERE xo.BiddingProductID = bp.BiddingProductID), 0) AS ProductQualityScore,
            ISNULL(@ScoreSupplier_Criteria * (ISNULL(se.SalesExperienceWeight, 0) + ISNULL(a.AcknowledgmentWeight, 0)) / 2, 0) AS SupplierScore
        FROM @xElements.nodes('/*/BiddingProduct') AS X(c)
            JOIN [BIDDING].[BiddingProduct] bp ON bp.BiddingProductID = X.c.value('@BiddingProductID', 'uniqueidentifier')
            JOIN [PRODUCT].[Product] p ON p.ProductID = bp.ProductID
            JOIN [BIDDING].[BiddingOfferSupplier] o ON o.BiddingProductID = bp.BiddingProductID
            JOIN [BIDDING].[BiddingSupplier] bs ON bs.BiddingSupplierID = o.BiddingSupplierID
            JOIN [Supplier].[Supplier] s ON s.SupplierID = bs.SupplierID
            LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
            LEFT JOIN [IFF].[ProductQuality] pq ON pq.ProductQualityID = psp.ProductQualityID
            LEFT JOIN [IFF].[SalesExperience] se ON se.SalesExperienceID = s.SalesExperienceID
            LEFT JOIN [IFF].[Acknowledgment] a ON a.AcknowledgmentID = s.AcknowledgmentID
    )
    SELECT BiddinOfferSupplierID, SupplierID, SupplierName, BiddingProductID, ProductID, ProductSKU,
        CAST(PriceScore + ProductQualityScore + SupplierScore AS decimal(18,2)) AS ScoreTotal,
        CAST(ProductQualityScore AS decimal(18,2)) AS ProductQualityScore,
        CAST(PriceScore AS decimal(18,2)) AS PriceScore,
        CAST(SupplierScore AS decimal(18,2)) AS SupplierScore
    FROM scores
    ORDER BY BiddingProductID, PriceScore + ProductQualityScore + SupplierScore DESC,
        CASE @First_Criteria WHEN 'Price' THEN PriceScore WHEN 'ScoreSupplier' THEN SupplierScore WHEN 'ProductQuality' THEN ProductQualityScore ELSE 0 END DESC,
        CASE @Second_Criteria WHEN 'Price' THEN PriceScore WHEN 'ScoreSupplier' THEN SupplierScore WHEN 'ProductQuality' THEN ProductQualityScore ELSE 0 END DESC;
END
GO

-- Awards the offers in @xElements (<Root><Offer BiddinOfferSupplierID="" AwardedOptionID=""/></Root>).
CREATE PROCEDURE [Bidding].[prcMakeAwardAutomatic]
    @xElements xml
AS
BEGIN
    UPDATE [BIDDING].[BiddingOfferSupplier]
    SET AwardedOptionID = (SELECT X.c.value('@AwardedOptionID', 'uniqueidentifier') FROM @xElements.nodes('/*/Offer') AS X(c)
        WHERE X.c.value('@BiddinOfferSupplierID', 'uniqueidentifier') = [BIDDING].[BiddingOfferSupplier].BiddinOfferSupplierID)
    WHERE BiddinOfferSupplierID IN (SELECT X.c.value('@BiddinOfferSupplierID', 'uniqueidentifier') FROM @xElements.nodes('/*/Offer') AS X(c));
END
GO

-- Per-supplier offer upload (CargueArchivo): @xmlElements is
-- <Root><BiddinOfferBiddingSupplier SupplierID=""/><Offer BiddingID="" ProductID="" Quantity="" Price=""/>...</Root>;
-- its offers replace the token's earlier rows in Temporary.BiddingOfferSupplier, and the biddings
-- of the upload that the supplier takes part in come back.
CREATE PROCEDURE [Bidding].[prcBiddingOfferSupplier_INSXML_BOSPaginado]
    @xmlElements xml,
    @Token uniqueidentifier,
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    DELETE FROM [Temporary].[BiddingOfferSupplier] WHERE Token = @Token;
    INSERT INTO [Temporary].[BiddingOfferSupplier] (TemporaryID, Token, BiddingID, ProductID, SupplierID, Quantity, Price)
    SELECT NEWID(), @Token, X.c.value('@BiddingID', 'uniqueidentifier'), X.c.value('@ProductID', 'uniqueidentifier'),
        @xmlElements.value('(/*/BiddinOfferBiddingSupplier/@SupplierID)[1]', 'uniqueidentifier'),
        X.c.value('@Quantity', 'int'), X.c.value('@Price', 'money')
    FROM @xmlElements.nodes('/*/Offer') AS X(c);
    SELECT b.BiddingID, b.BiddingName, s.SupplierID, s.SupplierName, COUNT(*) OVER () AS [Rows]
    FROM (SELECT DISTINCT BiddingID, SupplierID FROM [Temporary].[BiddingOfferSupplier] WHERE Token = @Token) t
        JOIN [BIDDING].[Bidding] b ON b.BiddingID = t.BiddingID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = t.SupplierID
        JOIN [BIDDING].[BiddingSupplier] bs ON bs.BiddingID = t.BiddingID AND bs.SupplierID = t.SupplierID
    ORDER BY b.BiddingName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Bidding].[prcBiddingOfferSupplier_INSXML_BOS]
    @xmlElements xml,
    @Token uniqueidentifier
AS
BEGIN
    EXEC [Bidding].[prcBiddingOfferSupplier_INSXML_BOSPaginado] @xmlElements = @xmlElements, @Token = @Token, @Page = 1, @PageSize = 2147483647;
END
GO

-- Massive award upload (CargueArchivo with a token): @xmlElements is
-- <Root><Award BiddingID="" ProductID="" SupplierID="" Position="1..3" AwardChangeComment="" AwardChangeReasonName=""/>...</Root>;
-- its rows replace the token's earlier ones in Temporary.BiddingOfferSupplier. One row per
-- product of the upload: OLD1-3 the suppliers now awarded in positions 1-3, NUEVO1-3 those the
-- upload puts there, ACTUAL1-3 the result (the new one where given, else the old); IsOld, IsExcel
-- and POSICION say where each of the nine slots comes from. totalact counts the upload rows whose
-- supplier has an offer on the product, totalconflictos those without, totalconflictoscantidaproductos
-- those whose offer's minimum quantity exceeds the quantity asked; IsDuplicate, a position given twice.
CREATE PROCEDURE [Bidding].[prcBiddingOfferSupplier_INSXML_MasivoPaginado]
    @xmlElements xml,
    @Token uniqueidentifier,
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    DELETE FROM [Temporary].[BiddingOfferSupplier] WHERE Token = @Token;
    INSERT INTO [Temporary].[BiddingOfferSupplier] (TemporaryID, Token, BiddingID, ProductID, SupplierID, Position, Reason, AwardChangeReasonName)
    SELECT NEWID(), @Token, X.c.value('@BiddingID', 'uniqueidentifier'), X.c.value('@ProductID', 'uniqueidentifier'),
        X.c.value('@SupplierID', 'uniqueidentifier'), X.c.value('@Position', 'int'),
        X.c.value('@AwardChangeComment', 'nvarchar(max)'), X.c.value('@AwardChangeReasonName', 'nvarchar(100)')
    FROM @xmlElements.nodes('/*/Award') AS X(c);
    ;WITH g AS (
        SELECT t.BiddingID, t.ProductID, bp.BiddingProductID,
            SUM(CASE WHEN o.BiddinOfferSupplierID IS NOT NULL THEN 1 ELSE 0 END) AS Ok,
            SUM(CASE WHEN o.BiddinOfferSupplierID IS NULL THEN 1 ELSE 0 END) AS Fail,
            SUM(CASE WHEN o.MinimumQuantity > bp.BiddingProductQuantity THEN 1 ELSE 0 END) AS FailQuantity,
            CASE WHEN COUNT(*) > COUNT(DISTINCT t.Position) THEN 1 ELSE 0 END AS Duplicate,
            MAX(t.Reason) AS AwardChangeComment, MAX(t.AwardChangeReasonName) AS AwardChangeReasonName
        FROM [Temporary].[BiddingOfferSupplier] t
            LEFT JOIN [BIDDING].[BiddingProduct] bp ON bp.BiddingID = t.BiddingID AND bp.ProductID = t.ProductID
            LEFT JOIN [BIDDING].[BiddingSupplier] bs ON bs.BiddingID = t.BiddingID AND bs.SupplierID = t.SupplierID
            LEFT JOIN [BIDDING].[BiddingOfferSupplier] o ON o.BiddingProductID = bp.BiddingProductID AND o.BiddingSupplierID = bs.BiddingSupplierID
        WHERE t.Token = @Token
        GROUP BY t.BiddingID, t.ProductID, bp.BiddingProductID
    ), n AS (
        SELECT g.*,
            (SELECT s.SupplierName FROM [BIDDING].[BiddingOfferSupplier] o JOIN [BIDDING].[BiddingSupplier] bs ON bs.BiddingSupplierID = o.BiddingSupplierID
                JOIN [Supplier].[Supplier] s ON s.SupplierID = bs.SupplierID JOIN [IFF].[AwardedOption] ao ON ao.AwardedOptionID = o.AwardedOptionID
                WHERE o.BiddingProductID = g.BiddingProductID AND ao.AwardedOptionPosition = 1) AS OLD1,
            (SELECT s.SupplierName FROM [BIDDING].[BiddingOfferSupplier] o JOIN [BIDDING].[BiddingSupplier] bs ON bs.BiddingSupplierID = o.BiddingSupplierID
                JOIN [Supplier].[Supplier] s ON s.SupplierID = bs.SupplierID JOIN [IFF].[AwardedOption] ao ON ao.AwardedOptionID = o.AwardedOptionID
                WHERE o.BiddingProductID = g.BiddingProductID AND ao.AwardedOptionPosition = 2) AS OLD2,
            (SELECT s.SupplierName FROM [BIDDING].[BiddingOfferSupplier] o JOIN [BIDDING].[BiddingSupplier] bs ON bs.BiddingSupplierID = o.BiddingSupplierID
                JOIN [Supplier].[Supplier] s ON s.SupplierID = bs.SupplierID JOIN [IFF].[AwardedOption] ao ON ao.AwardedOptionID = o.AwardedOptionID
                WHERE o.BiddingProductID = g.BiddingProductID AND ao.AwardedOptionPosition = 3) AS OLD3,
            (SELECT s.SupplierName FROM [Temporary].[BiddingOfferSupplier] t JOIN [Supplier].[Supplier] s ON s.SupplierID = t.SupplierID
                WHERE t.Token = @Token AND t.BiddingID = g.BiddingID AND t.ProductID = g.ProductID AND t.Position = 1) AS NUEVO1,
            (SELECT s.SupplierName FROM [Temporary].[BiddingOfferSupplier] t JOIN [Supplier].[Supplier] s ON s.SupplierID = t.SupplierID
                WHERE t.Token = @Token AND t.BiddingID = g.BiddingID AND t.ProductID = g.ProductID AND t.Position = 2) AS NUEVO2,
            (SELECT s.SupplierName FROM [Temporary].[BiddingOfferSupplier] t JOIN [Supplier].[Supplier] s ON s.SupplierID = t.SupplierID
                WHERE t.Token = @Token AND t.BiddingID = g.BiddingID AND t.ProductID = g.ProductID AND t.Position = 3) AS NUEVO3
        FROM g
    )
    SELECT BiddingID, ProductID, OLD1, OLD2, OLD3, NUEVO1, NUEVO2, NUEVO3,
        ISNULL(NUEVO1, OLD1) AS ACTUAL1, ISNULL(NUEVO2, OLD2) AS ACTUAL2, ISNULL(NUEVO3, OLD3) AS ACTUAL3,
        CAST(1 AS bit) AS IsOld1, CAST(1 AS bit) AS IsOld2, CAST(1 AS bit) AS IsOld3,
        CAST(0 AS bit) AS IsOld4, CAST(0 AS bit) AS IsOld5, CAST(0 AS bit) AS IsOld6,
        CAST(CASE WHEN NUEVO1 IS NULL THEN 1 ELSE 0 END AS bit) AS IsOld7,
        CAST(CASE WHEN NUEVO2 IS NULL THEN 1 ELSE 0 END AS bit) AS IsOld8,
        CAST(CASE WHEN NUEVO3 IS NULL THEN 1 ELSE 0 END AS bit) AS IsOld9,
        CAST(0 AS bit) AS IsExcel1, CAST(0 AS bit) AS IsExcel2, CAST(0 AS bit) AS IsExcel3,
        CAST(1 AS bit) AS IsExcel4, CAST(1 AS bit) AS IsExcel5, CAST(1 AS bit) AS IsExcel6,
        CAST(CASE WHEN NUEVO1 IS NULL THEN 0 ELSE 1 END AS bit) AS IsExcel7,
        CAST(CASE WHEN NUEVO2 IS NULL THEN 0 ELSE 1 END AS bit) AS IsExcel8,
        CAST(CASE WHEN NUEVO3 IS NULL THEN 0 ELSE 1 END AS bit) AS IsExcel9,
        1 AS POSICION1, 2 AS POSICION2, 3 AS POSICION3, 1 AS POSICION4, 2 AS POSICION5, 3 AS POSICION6,
        1 AS POSICION7, 2 AS POSICION8, 3 AS POSICION9,
        Ok AS totalact, Fail AS totalconflictos, FailQuantity AS totalconflictoscantidaproductos,
        CAST(Duplicate AS bit) AS IsDuplicate, AwardChangeComment, AwardChangeReasonName, COUNT(*) OVER () AS [Rows]
    FROM n
    ORDER BY BiddingID, ProductID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Bidding].[prcBiddingOfferSupplier_INSXML_Masivo]
    @xmlElements xml,
    @Token uniqueidentifier
AS
BEGIN
    EXEC [Bidding].[prcBiddingOfferSupplier_INSXML_MasivoPaginado] @xmlElements = @xmlElements, @Token = @Token, @Page = 1, @PageSize = 2147483647;
END
GO

-- A change of quantities (@xmlElements: <Root><BiddingProduct BiddingProductID="" Quantity=""/></Root>):
-- the offers it conflicts with, those whose minimum quantity exceeds the new quantity.
CREATE PROCEDURE [Bidding].[GetInfoChangeQuantityProductBidding]
    @xmlElements xml,
    @Token uniqueidentifier = NULL
AS
BEGIN
    SELECT p.ProductSKU, p.ProductName, X.c.value('@Quantity', 'int') AS RequestQuantity, o.MinimumQuantity AS MiniumQuantity,
        s.SupplierID, s.SupplierName, bp.BiddingProductID
    FROM @xmlElements.nodes('/*/BiddingProduct') AS X(c)
        JOIN [BIDDING].[BiddingProduct] bp ON bp.BiddingProductID = X.c.value('@BiddingProductID', 'uniqueidentifier')
        JOIN [PRODUCT].[Product] p ON p.ProductID = bp.ProductID
        JOIN [BIDDING].[BiddingOfferSupplier] o ON o.BiddingProductID = bp.BiddingProductID
        JOIN [BIDDING].[BiddingSupplier] bs ON bs.BiddingSupplierID = o.BiddingSupplierID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = bs.SupplierID
    WHERE o.MinimumQuantity > X.c.value('@Quantity', 'int')
    ORDER BY p.ProductSKU, s.SupplierName;
END
GO

-- Quality upload (@xmlElements: <Root><Offer BiddinOfferSupplierID="" ProductQualityValue="" Reason=""/></Root>):
-- the rows replace the token's earlier ones in Temporary.BiddingOfferSupplier; each offer whose
-- quality value exists gets that quality on its supplier product link. One row per product:
-- TotalOk the rows applied, TotalFail those whose quality value is unknown.
CREATE PROCEDURE [Bidding].[prcBiddingOfferSupplier_UpdateProductQualityMassive]
    @xmlElements xml,
    @Token uniqueidentifier
AS
BEGIN
    DELETE FROM [Temporary].[BiddingOfferSupplier] WHERE Token = @Token;
    INSERT INTO [Temporary].[BiddingOfferSupplier] (TemporaryID, Token, BiddinOfferSupplierID, BiddingID, ProductID, ProductQualityID, Reason)
    SELECT NEWID(), @Token, o.BiddinOfferSupplierID, bp.BiddingID, bp.ProductID,
        (SELECT pq.ProductQualityID FROM [IFF].[ProductQuality] pq WHERE pq.ProductQualityValue = X.c.value('@ProductQualityValue', 'int')),
        X.c.value('@Reason', 'nvarchar(max)')
    FROM @xmlElements.nodes('/*/Offer') AS X(c)
        JOIN [BIDDING].[BiddingOfferSupplier] o ON o.BiddinOfferSupplierID = X.c.value('@BiddinOfferSupplierID', 'uniqueidentifier')
        JOIN [BIDDING].[BiddingProduct] bp ON bp.BiddingProductID = o.BiddingProductID;
    UPDATE [PRODUCT].[ProductSupplierProduct]
    SET ProductQualityID = (SELECT MAX(t.ProductQualityID) FROM [Temporary].[BiddingOfferSupplier] t
        JOIN [BIDDING].[BiddingOfferSupplier] o ON o.BiddinOfferSupplierID = t.BiddinOfferSupplierID
        WHERE t.Token = @Token AND o.ProductSupplierProductID = [PRODUCT].[ProductSupplierProduct].ProductSupplierProductID)
    WHERE ProductSupplierProductID IN (SELECT o.ProductSupplierProductID FROM [Temporary].[BiddingOfferSupplier] t
        JOIN [BIDDING].[BiddingOfferSupplier] o ON o.BiddinOfferSupplierID = t.BiddinOfferSupplierID
        WHERE t.Token = @Token AND t.ProductQualityID IS NOT NULL);
    SELECT t.BiddingID, p.ProductID, p.ProductName, p.ProductSKU, MAX(t.Reason) AS Reason,
        SUM(CASE WHEN t.ProductQualityID IS NOT NULL THEN 1 ELSE 0 END) AS TotalOk,
        SUM(CASE WHEN t.ProductQualityID IS NULL THEN 1 ELSE 0 END) AS TotalFail
    FROM [Temporary].[BiddingOfferSupplier] t
        JOIN [PRODUCT].[Product] p ON p.ProductID = t.ProductID
    WHERE t.Token = @Token
    GROUP BY t.BiddingID, p.ProductID, p.ProductName, p.ProductSKU
    ORDER BY p.ProductSKU;
END
GO

-- Rehabilitation upload (@xmlElements: <Root><Supplier SupplierID="" RehabilitateReasonID="" RehabilitateDate=""/></Root>):
-- the offers of the listed suppliers in @BiddingID are rehabilitated until that date, and those
-- suppliers come back with the address of their principal contact. @Token is not used.
CREATE PROCEDURE [Bidding].[prcBiddingOfferSupplier_UpdateRehabilitateMassive]
    @xmlElements xml,
    @Token uniqueidentifier = NULL,
    @BiddingID uniqueidentifier
AS
BEGIN
    UPDATE [BIDDING].[BiddingOfferSupplier]
    SET Rehabilitate = 1,
        RehabilitateDate = (SELECT X.c.value('@RehabilitateDate', 'datetime') FROM @xmlElements.nodes('/*/Supplier') AS X(c)
            JOIN [BIDDING].[BiddingSupplier] bs ON bs.SupplierID = X.c.value('@SupplierID', 'uniqueidentifier')
            WHERE bs.BiddingSupplierID = [BIDDING].[BiddingOfferSupplier].BiddingSupplierID),
        RehabilitateReasonID = (SELECT X.c.value('@RehabilitateReasonID', 'uniqueidentifier') FROM @xmlElements.nodes('/*/Supplier') AS X(c)
            JOIN [BIDDING].[BiddingSupplier] bs ON bs.SupplierID = X.c.value('@SupplierID', 'uniqueidentifier')
            WHERE bs.BiddingSupplierID = [BIDDING].[BiddingOfferSupplier].BiddingSupplierID)
    WHERE BiddingSupplierID IN (SELECT bs.BiddingSupplierID FROM @xmlElements.nodes('/*/Supplier') AS X(c)
        JOIN [BIDDING].[BiddingSupplier] bs ON bs.SupplierID = X.c.value('@SupplierID', 'uniqueidentifier')
        WHERE bs.BiddingID = @BiddingID);
    SELECT s.SupplierName,
        (SELECT TOP 1 sc.SupplierContactAdress FROM [Supplier].[SupplierContact] sc WHERE sc.SupplierID = s.SupplierID
            ORDER BY sc.SupplierContactPrincipal DESC) AS SupplierContactAdress
    FROM @xmlElements.nodes('/*/Supplier') AS X(c)
        JOIN [BIDDING].[BiddingSupplier] bs ON bs.SupplierID = X.c.value('@SupplierID', 'uniqueidentifier') AND bs.BiddingID = @BiddingID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = bs.SupplierID;
END
GO

-- Simulated rehabilitation (@xmlElements: <Root><Supplier SupplierID="" ExpirationDate=""/></Root>):
-- the offers of the listed suppliers in @BiddingID are rehabilitated as a simulation that expires
-- at that date (prcBiddingOfferSupplier_DeleteSimulatedOffersExpired then deletes them). One row
-- per listed supplier, with an ErrorMessage when it takes no part in the bidding.
CREATE PROCEDURE [Bidding].[prcBiddingOfferSupplier_SimulatedRehabilitate]
    @xmlElements xml,
    @BiddingID uniqueidentifier
AS
BEGIN
    UPDATE [BIDDING].[BiddingOfferSupplier]
    SET Rehabilitate = 1,
        SimulatedExpiration = (SELECT X.c.value('@ExpirationDate', 'datetime') FROM @xmlElements.nodes('/*/Supplier') AS X(c)
            JOIN [BIDDING].[BiddingSupplier] bs ON bs.SupplierID = X.c.value('@SupplierID', 'uniqueidentifier')
            WHERE bs.BiddingSupplierID = [BIDDING].[BiddingOfferSupplier].BiddingSupplierID)
    WHERE BiddingSupplierID IN (SELECT bs.BiddingSupplierID FROM @xmlElements.nodes('/*/Supplier') AS X(c)
        JOIN [BIDDING].[BiddingSupplier] bs ON bs.SupplierID = X.c.value('@SupplierID', 'uniqueidentifier')
        WHERE bs.BiddingID = @BiddingID);
    SELECT CASE WHEN bs.BiddingSupplierID IS NULL
            THEN 'The supplier ' + ISNULL(s.SupplierName, X.c.value('@SupplierID', 'nvarchar(36)')) + ' takes no part in the bidding.' END AS ErrorMessage,
        s.SupplierName,
        (SELECT TOP 1 sc.SupplierContactAdress FROM [Supplier].[SupplierContact] sc WHERE sc.SupplierID = s.SupplierID
            ORDER BY sc.SupplierContactPrincipal DESC) AS SupplierContactAdress
    FROM @xmlElements.nodes('/*/Supplier') AS X(c)
        LEFT JOIN [Supplier].[Supplier] s ON s.SupplierID = X.c.value('@SupplierID', 'uniqueidentifier')
        LEFT JOIN [BIDDING].[BiddingSupplier] bs ON bs.SupplierID = s.SupplierID AND bs.BiddingID = @BiddingID;
END
GO

CREATE PROCEDURE [Bidding].[prcBiddingOfferSupplier_DeleteSimulatedOffersExpired]
AS
BEGIN
    SELECT BiddinOfferSupplierID FROM [BIDDING].[BiddingOfferSupplier] WHERE SimulatedExpiration < GETDATE();
    DELETE FROM [BIDDING].[BiddingOfferSupplier] WHERE SimulatedExpiration < GETDATE();
END
GO

-- Every offer of a bidding (@ProductID: of one product), one row per offer and variable value.
-- ControlKey is the bidding product's id and ControlKeyProductQuality the supplier product link's.
CREATE PROCEDURE [Bidding].[prcGetBiddingProductParent_Massive_Indv]
    @BiddingID uniqueidentifier,
    @ProductID uniqueidentifier = NULL
AS
BEGIN
    SELECT o.BiddinOfferSupplierID, vb.SupplierProductVariableBiddingOfferSupplierID, spv.SupplierProductVariableID,
        v.VariableID, v.VariableFormat, v.VariableToSupplier, v.VariableIsRequired, v.VariableName, v.VariableDescription,
        vt.VariableTypeID, vt.VariableTypeName, v.VariableValues, v.VariableAlias, vb.VariableValue,
        bp.BiddingProductID AS BiddingProductIDByBidding, bp.BiddingProductID, bp.BiddingProductQuantity,
        bp.BiddingProductComment, bp.BiddingProductDeliveryDate,
        CAST(CASE WHEN o.AwardedOptionID IS NULL THEN 0 ELSE 1 END AS bit) AS Adjudicado, bp.BiddingProductID AS ControlKey,
        p.ProductID, p.ProductSKU, p.ProductName, p.ProductLookUp, p.LastPrice, p.LastQuantity, p.LastSupplier,
        pt.ProductTypeName, pu.PackageUnitName, p.ProductPriceControl, m.ManufacturerName, p.ProductState,
        c.CategoryID, c.CategoryName, sp.SupplierProductID, sp.SupplierProductSKU, sp.SupplierProductName,
        sp.SupplierProductLookUp, sp.SupplierProductState, psp.ProductSupplierProductID, t.TypeSaleTaxID, t.TypeSaleTaxName,
        psp.Price, pq.ProductQualityID, pq.ProductQualityValue, psp.ProductSupplierProductID AS ControlKeyProductQuality,
        o.Quantity, o.Discount, o.Comment, o.MinimumQuantity, o.DeliveryDays,
        s.SupplierID, s.SupplierName, s.SupplierTIN, bs.BiddingSupplierID,
        b.BiddingID, b.BiddingCode, b.BiddingName, b.BiddingIsPrivate, b.BiddingHasEndPrice, b.BiddingComment,
        b.BiddingStartDate, b.BiddingEndDate, cu.CurrencyID, cu.CurrencyCode, cu.CurrencyName,
        pm.PaymentMethodID, pm.PaymentMethodName, st.BiddingStatusName, pum.PurchaseMethodName,
        ao.AwardedOptionID, ao.AwardedOptionName, ao.AwardedOptionIcon, ao.AwardedOptionPosition
    FROM [BIDDING].[BiddingOfferSupplier] o
        JOIN [BIDDING].[BiddingProduct] bp ON bp.BiddingProductID = o.BiddingProductID
        JOIN [BIDDING].[Bidding] b ON b.BiddingID = bp.BiddingID
        JOIN [BIDDING].[BiddingSupplier] bs ON bs.BiddingSupplierID = o.BiddingSupplierID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = bs.SupplierID
        JOIN [PRODUCT].[Product] p ON p.ProductID = bp.ProductID
        LEFT JOIN [IFF].[ProductType] pt ON pt.ProductTypeID = p.ProductTypeID
        LEFT JOIN [IFF].[PackageUnit] pu ON pu.PackageUnitID = p.PackageUnitID
        LEFT JOIN [IFF].[Manufacturer] m ON m.ManufacturerID = p.ManufacturerID
        LEFT JOIN [IFF].[Category] c ON c.CategoryID = p.CategoryID
        LEFT JOIN [IFF].[Currency] cu ON cu.CurrencyID = b.CurrencyID
        LEFT JOIN [IFF].[PaymentMethod] pm ON pm.PaymentMethodID = b.PaymentMethodID
        LEFT JOIN [IFF].[BiddingStatus] st ON st.BiddingStatusID = b.BiddingStatusID
        LEFT JOIN [IFF].[PurchaseMethod] pum ON pum.PurchaseMethodID = b.PurchaseMethodID
        LEFT JOIN [IFF].[AwardedOption] ao ON ao.AwardedOptionID = o.AwardedOptionID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
        LEFT JOIN [Supplier].[SupplierProduct] sp ON sp.SupplierProductID = psp.SupplierProductID
        LEFT JOIN [IFF].[TypeSaleTax] t ON t.TypeSaleTaxID = psp.TypeSaleTaxID
        LEFT JOIN [IFF].[ProductQuality] pq ON pq.ProductQualityID = psp.ProductQualityID
        LEFT JOIN [Supplier].[SupplierProductVariableBiddingOfferSupplier] vb ON vb.BiddinOfferSupplierID = o.BiddinOfferSupplierID
        LEFT JOIN [Supplier].[SupplierProductVariable] spv ON spv.SupplierProductVariableID = vb.SupplierProductVariableID
        LEFT JOIN [IFF].[Variable] v ON v.VariableID = spv.VariableID
        LEFT JOIN [IFF].[VariableType] vt ON vt.VariableTypeID = v.VariableTypeID
    WHERE bp.BiddingID = @BiddingID AND (@ProductID IS NULL OR bp.ProductID = @ProductID)
    ORDER BY p.ProductSKU, s.SupplierName, v.VariableName;
END
GO

CREATE PROCEDURE [Bidding].[prcGetBiddingProductParent_Massive]
    @BiddingID uniqueidentifier
AS
BEGIN
    EXEC [Bidding].[prcGetBiddingProductParent_Massive_Indv] @BiddingID = @BiddingID, @ProductID = NULL;
END
GO

-- The bidding products each supplier of a bidding has not offered on.
CREATE PROCEDURE [Bidding].[prcGetOffersNotMaded]
    @BiddingID uniqueidentifier
AS
BEGIN
    SELECT s.SupplierID, s.SupplierName, bp.BiddingProductID, p.ProductSKU, p.ProductName, bs.BiddingSupplierID,
        CAST(CASE WHEN EXISTS (SELECT 1 FROM [BIDDING].[BiddingOfferSupplier] x
            WHERE x.BiddingProductID = bp.BiddingProductID AND x.HasContract = 1) THEN 1 ELSE 0 END AS bit) AS HasContract
    FROM [BIDDING].[BiddingSupplier] bs
        JOIN [Supplier].[Supplier] s ON s.SupplierID = bs.SupplierID
        JOIN [BIDDING].[BiddingProduct] bp ON bp.BiddingID = bs.BiddingID
        JOIN [PRODUCT].[Product] p ON p.ProductID = bp.ProductID
    WHERE bs.BiddingID = @BiddingID
        AND NOT EXISTS (SELECT 1 FROM [BIDDING].[BiddingOfferSupplier] o
            WHERE o.BiddingSupplierID = bs.BiddingSupplierID AND o.BiddingProductID = bp.BiddingProductID)
    ORDER BY s.SupplierName, p.ProductSKU;
END
GO

-- The products of a bidding supplier's bidding, each with the supplier's offer on it if any and
-- one row per value of that offer's variables (SupplierProductVariableBiddingOfferSupplierID NULL
-- when it has none); with @Rehabilitate = 1 only the products of rehabilitated offers.
-- BOSConcatFeatureOffer is the offered supplier product's SKU and name.
CREATE PROCEDURE [Bidding].[prc_GetProductsToOfferPaginado]
    @BiddingSupplierID uniqueidentifier,
    @Rehabilitate bit = 0,
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT bp.BiddingProductID, vb.SupplierProductVariableBiddingOfferSupplierID, bp.BiddingProductID AS BiddingProductIDByBidding,
        sp.SupplierProductSKU + ' - ' + sp.SupplierProductName AS BOSConcatFeatureOffer,
        bp.BiddingProductQuantity AS BiddingProductQuantityByBidding, bp.BiddingProductComment AS BiddingProductCommentByBidding,
        bp.BiddingProductDeliveryDate AS BiddingProductDeliveryDateByBidding, bp.ManufacturerID, bp.ManufacturerRequired,
        b.BiddingName AS BiddingNameByBidding, p.ProductID, p.ProductSKU, p.ProductName, p.ProductLookUp,
        pt.ProductTypeName, pu.PackageUnitName, p.ProductPriceControl, m.ManufacturerName, p.ProductState,
        c.CategoryID, c.CategoryName, spv.SupplierProductVariableID, v.VariableID, v.VariableFormat, v.VariableToSupplier,
        v.VariableIsRequired, v.VariableName, v.VariableDescription, vt.VariableTypeID, vt.VariableTypeName,
        v.VariableValues, v.VariableAlias, vb.VariableValue, sp.SupplierProductID, sp.SupplierProductSKU,
        sp.SupplierProductName, sp.SupplierProductLookUp, sp.SupplierProductState, psp.ProductSupplierProductID,
        psp.Price, pq.ProductQualityID, pq.ProductQualityValue, t.TypeSaleTaxName, o.BiddinOfferSupplierID,
        o.Quantity, o.Discount, o.Comment, o.MinimumQuantity, o.DeliveryDays, bs.BiddingSupplierID,
        COUNT(*) OVER () AS [Rows]
    FROM [BIDDING].[BiddingSupplier] bs
        JOIN [BIDDING].[Bidding] b ON b.BiddingID = bs.BiddingID
        JOIN [BIDDING].[BiddingProduct] bp ON bp.BiddingID = bs.BiddingID
        JOIN [PRODUCT].[Product] p ON p.ProductID = bp.ProductID
        LEFT JOIN [IFF].[ProductType] pt ON pt.ProductTypeID = p.ProductTypeID
        LEFT JOIN [IFF].[PackageUnit] pu ON pu.PackageUnitID = p.PackageUnitID
        LEFT JOIN [IFF].[Manufacturer] m ON m.ManufacturerID = p.ManufacturerID
        LEFT JOIN [IFF].[Category] c ON c.CategoryID = p.CategoryID
        LEFT JOIN [BIDDING].[BiddingOfferSupplier] o ON o.BiddingSupplierID = bs.BiddingSupplierID AND o.BiddingProductID = bp.BiddingProductID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
        LEFT JOIN [Supplier].[SupplierProduct] sp ON sp.SupplierProductID = psp.SupplierProductID
        LEFT JOIN [IFF].[ProductQuality] pq ON pq.ProductQualityID = psp.ProductQualityID
        LEFT JOIN [IFF].[TypeSaleTax] t ON t.TypeSaleTaxID = psp.TypeSaleTaxID
        LEFT JOIN [Supplier].[SupplierProductVariableBiddingOfferSupplier] vb ON vb.BiddinOfferSupplierID = o.BiddinOfferSupplierID
        LEFT JOIN [Supplier].[SupplierProductVariable] spv ON spv.SupplierProductVariableID = vb.SupplierProductVariableID
        LEFT JOIN [IFF].[Variable] v ON v.VariableID = spv.VariableID
        LEFT JOIN [IFF].[VariableType] vt ON vt.VariableTypeID = v.VariableTypeID
    WHERE bs.BiddingSupplierID = @BiddingSupplierID AND (@Rehabilitate = 0 OR o.Rehabilitate = 1)
    ORDER BY p.ProductSKU, v.VariableName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Bidding].[prc_GetProductsToOffer]
    @BiddingSupplierID uniqueidentifier,
    @Rehabilitate bit = 0
AS
BEGIN
    EXEC [Bidding].[prc_GetProductsToOfferPaginado] @BiddingSupplierID = @BiddingSupplierID, @Rehabilitate = @Rehabilitate, @Page = 1, @PageSize = 2147483647;
END
GO

-- The offers of a bidding supplier. VariableValue is the lowest of the offer's variable values.
CREATE PROCEDURE [Bidding].[prc_GetProductsOfferPaginado]
    @BiddingSupplierID uniqueidentifier,
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT p.ProductID, p.ProductSKU, p.ProductName, p.ProductLookUp,
        (SELECT MIN(vb.VariableValue) FROM [Supplier].[SupplierProductVariableBiddingOfferSupplier] vb
            WHERE vb.BiddinOfferSupplierID = o.BiddinOfferSupplierID) AS VariableValue,
        o.BiddinOfferSupplierID, o.Quantity, o.Discount, o.Comment, o.MinimumQuantity, o.DeliveryDays,
        o.BiddingSupplierID, psp.Price, COUNT(*) OVER () AS [Rows]
    FROM [BIDDING].[BiddingOfferSupplier] o
        JOIN [BIDDING].[BiddingProduct] bp ON bp.BiddingProductID = o.BiddingProductID
        JOIN [PRODUCT].[Product] p ON p.ProductID = bp.ProductID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE o.BiddingSupplierID = @BiddingSupplierID
    ORDER BY p.ProductSKU
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Bidding].[prc_GetProductsOffer]
    @BiddingSupplierID uniqueidentifier
AS
BEGIN
    EXEC [Bidding].[prc_GetProductsOfferPaginado] @BiddingSupplierID = @BiddingSupplierID, @Page = 1, @PageSize = 2147483647;
END
GO

-- The products of a bidding supplier's bidding that it has not offered on.
CREATE PROCEDURE [Bidding].[prc_GetProductsNotOfferPaginado]
    @BiddingSupplierID uniqueidentifier,
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT p.ProductID, p.ProductSKU, p.ProductName, p.ProductLookUp, bp.BiddingProductQuantity, COUNT(*) OVER () AS [Rows]
    FROM [BIDDING].[BiddingSupplier] bs
        JOIN [BIDDING].[BiddingProduct] bp ON bp.BiddingID = bs.BiddingID
        JOIN [PRODUCT].[Product] p ON p.ProductID = bp.ProductID
    WHERE bs.BiddingSupplierID = @BiddingSupplierID
        AND NOT EXISTS (SELECT 1 FROM [BIDDING].[BiddingOfferSupplier] o
            WHERE o.BiddingSupplierID = bs.BiddingSupplierID AND o.BiddingProductID = bp.BiddingProductID)
    ORDER BY p.ProductSKU
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Bidding].[prc_GetProductsNotOffer]
    @BiddingSupplierID uniqueidentifier
AS
BEGIN
    EXEC [Bidding].[prc_GetProductsNotOfferPaginado] @BiddingSupplierID = @BiddingSupplierID, @Page = 1, @PageSize = 2147483647;
END
GO

-- The suppliers of a bidding product: the awarded offer of each (none: ProductSupplierProductID NULL).
CREATE PROCEDURE [Bidding].[prcGetPodiumByBiddingProduct]
    @BiddingProductID uniqueidentifier
AS
BEGIN
    SELECT s.SupplierID, s.SupplierName, o.ProductSupplierProductID, ao.AwardedOptionID, ao.AwardedOptionName,
        ao.AwardedOptionPosition, o.BiddinOfferSupplierID
    FROM [BIDDING].[BiddingProduct] bp
        JOIN [BIDDING].[BiddingSupplier] bs ON bs.BiddingID = bp.BiddingID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = bs.SupplierID
        LEFT JOIN [BIDDING].[BiddingOfferSupplier] o ON o.BiddingSupplierID = bs.BiddingSupplierID
            AND o.BiddingProductID = bp.BiddingProductID AND o.AwardedOptionID IS NOT NULL
        LEFT JOIN [IFF].[AwardedOption] ao ON ao.AwardedOptionID = o.AwardedOptionID
    WHERE bp.BiddingProductID = @BiddingProductID
    ORDER BY ao.AwardedOptionPosition, s.SupplierName;
END
GO

-- MakeOffer's offer: the bidding supplier's offer on the bidding product is written (a new one
-- with @BiddingOfferSupplierID, or a new id when it is empty), stamped with today's date.
CREATE PROCEDURE [Bidding].[prcBiddingOfferSupplier_ADDOffer]
    @BiddingOfferSupplierID uniqueidentifier = NULL OUTPUT,
    @Quantity int = NULL,
    @MinimumQuantity int = 0,
    @Discount decimal(18,2) = NULL,
    @Comment nvarchar(max) = NULL,
    @DeliveryDays int = NULL,
    @BiddingSupplierID uniqueidentifier,
    @BiddingProductID uniqueidentifier,
    @ProductSupplierProductID uniqueidentifier
AS
BEGIN
    DECLARE @ExistingID uniqueidentifier;
    SELECT @ExistingID = BiddinOfferSupplierID FROM [BIDDING].[BiddingOfferSupplier]
    WHERE BiddingSupplierID = @BiddingSupplierID AND BiddingProductID = @BiddingProductID;
    IF @ExistingID IS NOT NULL
    BEGIN
        SET @BiddingOfferSupplierID = @ExistingID;
        UPDATE [BIDDING].[BiddingOfferSupplier]
        SET ProductSupplierProductID = @ProductSupplierProductID, Quantity = @Quantity, MinimumQuantity = ISNULL(@MinimumQuantity, 0),
            Discount = @Discount, Comment = @Comment, DeliveryDays = @DeliveryDays, OfferDate = GETDATE()
        WHERE BiddinOfferSupplierID = @ExistingID;
    END
    ELSE
    BEGIN
        IF @BiddingOfferSupplierID IS NULL OR @BiddingOfferSupplierID = '00000000-0000-0000-0000-000000000000' SET @BiddingOfferSupplierID = NEWID();
        INSERT INTO [BIDDING].[BiddingOfferSupplier] (BiddinOfferSupplierID, BiddingSupplierID, BiddingProductID, ProductSupplierProductID,
            Quantity, MinimumQuantity, Discount, Comment, DeliveryDays, OfferDate)
        VALUES (@BiddingOfferSupplierID, @BiddingSupplierID, @BiddingProductID, @ProductSupplierProductID,
            @Quantity, ISNULL(@MinimumQuantity, 0), @Discount, @Comment, @DeliveryDays, GETDATE());
    END
END
GO

-- MakeOffer's price history row; the supplier is the bidding supplier's.
CREATE PROCEDURE [Bidding].[prcBiddingOfferSupplierPriceHistorical_ADDOffer]
    @BiddingOfferSupplierPriceHistoricalID uniqueidentifier = NULL,
    @BiddingOfferSupplierPriceHistoricalDate datetime = NULL,
    @BiddingOfferSupplierPriceHistoricalPrice money,
    @BiddingProductID uniqueidentifier,
    @BiddingSupplierID uniqueidentifier
AS
BEGIN
    IF @BiddingOfferSupplierPriceHistoricalID IS NULL OR @BiddingOfferSupplierPriceHistoricalID = '00000000-0000-0000-0000-000000000000' SET @BiddingOfferSupplierPriceHistoricalID = NEWID();
    INSERT INTO [BIDDING].[BiddingOfferSupplierPriceHistorical] (BiddingOfferSupplierPriceHistoricalID, BiddingProductID, SupplierID,
        BiddingOfferSupplierPriceHistoricalPrice, BiddingOfferSupplierPriceHistoricalDate)
    SELECT @BiddingOfferSupplierPriceHistoricalID, @BiddingProductID, SupplierID, @BiddingOfferSupplierPriceHistoricalPrice,
        ISNULL(@BiddingOfferSupplierPriceHistoricalDate, GETDATE())
    FROM [BIDDING].[BiddingSupplier] WHERE BiddingSupplierID = @BiddingSupplierID;
END
GO

-- DeleteOfferSupplier's first step: the offer's supplier product and date come back, and the
-- offer is deleted.
CREATE PROCEDURE [Bidding].[prcDeleteSupplierOffer]
    @BiddinOfferSupplierID uniqueidentifier
AS
BEGIN
    SELECT psp.SupplierProductID, o.OfferDate
    FROM [BIDDING].[BiddingOfferSupplier] o
        JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE o.BiddinOfferSupplierID = @BiddinOfferSupplierID;
    DELETE FROM [BIDDING].[BiddingOfferSupplier] WHERE BiddinOfferSupplierID = @BiddinOfferSupplierID;
END
GO
