-- Procedures of the Contract schema (conventions: see the top of IFF.sql).
-- A contract row read in full joins its currency, payment method, bidding, status and supplier.

-- Creates the contract of one supplier of an awarded bidding: the contract row with the id,
-- names and dates sent, in the status whose ContractStatusAgree is set when
-- @AutomaticContractAgree is 1, else in the default status (ContractStatusDefault; the lowest
-- ContractStatusOrder wins), for the company of the session; and one ContractProduct per offer
-- of @SupplierID awarded in @BiddingID (an offer is awarded when it has an AwardedOptionID),
-- only for @ProductID when it is sent, and only for products that no contract of this bidding
-- and supplier holds yet (quantity: the offer's, else the bidding product's; comment and delivery
-- date: the bidding product's), marking those offers HasContract. Nothing is added when no such
-- product is left, so the call counts 0 rows.
CREATE PROCEDURE [Contract].[prcCreateContactFromBidding]
    @ContractID uniqueidentifier,
    @ContractName nvarchar(250),
    @ContractCode nvarchar(100),
    @ContractComments nvarchar(max) = NULL,
    @ContractStartDate datetime,
    @ContractEndDate datetime = NULL,
    @CurrencyID uniqueidentifier,
    @PaymentMethodID uniqueidentifier,
    @BiddingID uniqueidentifier,
    @SupplierID uniqueidentifier,
    @ProductID uniqueidentifier = NULL,
    @AutomaticContractAgree bit = 0
AS
BEGIN
    DECLARE @ContractStatusID uniqueidentifier;
    IF @ProductID = '00000000-0000-0000-0000-000000000000' SET @ProductID = NULL;
    IF @AutomaticContractAgree = 1
        SELECT @ContractStatusID = ContractStatusID FROM [IFF].[ContractStatus] WHERE ContractStatusAgree = 1 ORDER BY ContractStatusOrder DESC, ContractStatusName DESC;
    ELSE
        SELECT @ContractStatusID = ContractStatusID FROM [IFF].[ContractStatus] WHERE ContractStatusDefault = 1 ORDER BY ContractStatusOrder DESC, ContractStatusName DESC;
    IF EXISTS (SELECT 1 FROM [Bidding].[BiddingOfferSupplier] o
            JOIN [Bidding].[BiddingSupplier] bs ON bs.BiddingSupplierID = o.BiddingSupplierID
            JOIN [Bidding].[BiddingProduct] bp ON bp.BiddingProductID = o.BiddingProductID
        WHERE bp.BiddingID = @BiddingID AND bs.SupplierID = @SupplierID AND o.AwardedOptionID IS NOT NULL
            AND (@ProductID IS NULL OR bp.ProductID = @ProductID)
            AND NOT EXISTS (SELECT 1 FROM [Contract].[ContractProduct] cp JOIN [Contract].[Contract] c ON c.ContractID = cp.ContractID
                WHERE c.BiddingID = @BiddingID AND c.SupplierID = @SupplierID AND cp.ProductID = bp.ProductID))
    BEGIN
        INSERT INTO [Contract].[Contract] (ContractID, ContractCode, ContractName, ContractComments, ContractStartDate, ContractEndDate,
            BiddingID, SupplierID, CurrencyID, PaymentMethodID, ContractStatusID, AutomaticContractAgree, CompanyID)
        VALUES (@ContractID, @ContractCode, @ContractName, @ContractComments, @ContractStartDate, @ContractEndDate,
            @BiddingID, @SupplierID, @CurrencyID, @PaymentMethodID, @ContractStatusID, ISNULL(@AutomaticContractAgree, 0), SESSION_CONTEXT(N'CompanyID'));
        INSERT INTO [Contract].[ContractProduct] (ContractProductID, ContractID, ProductID, ContractProductQuantity, ContractProductComment, ContractProductDeliveryDate)
        SELECT NEWID(), @ContractID, bp.ProductID, ISNULL(o.Quantity, bp.BiddingProductQuantity), bp.BiddingProductComment, bp.BiddingProductDeliveryDate
        FROM [Bidding].[BiddingOfferSupplier] o
            JOIN [Bidding].[BiddingSupplier] bs ON bs.BiddingSupplierID = o.BiddingSupplierID
            JOIN [Bidding].[BiddingProduct] bp ON bp.BiddingProductID = o.BiddingProductID
        WHERE bp.BiddingID = @BiddingID AND bs.SupplierID = @SupplierID AND o.AwardedOptionID IS NOT NULL
            AND (@ProductID IS NULL OR bp.ProductID = @ProductID)
            AND NOT EXISTS (SELECT 1 FROM [Contract].[ContractProduct] cp JOIN [Contract].[Contract] c ON c.ContractID = cp.ContractID
                WHERE c.BiddingID = @BiddingID AND c.SupplierID = @SupplierID AND cp.ProductID = bp.ProductID AND cp.ContractID <> @ContractID);
        UPDATE [Bidding].[BiddingOfferSupplier] SET HasContract = 1
        WHERE AwardedOptionID IS NOT NULL
            AND BiddingSupplierID IN (SELECT BiddingSupplierID FROM [Bidding].[BiddingSupplier] WHERE BiddingID = @BiddingID AND SupplierID = @SupplierID)
            AND BiddingProductID IN (SELECT bp.BiddingProductID FROM [Bidding].[BiddingProduct] bp
                JOIN [Contract].[ContractProduct] cp ON cp.ProductID = bp.ProductID AND cp.ContractID = @ContractID WHERE bp.BiddingID = @BiddingID);
    END
END
GO

CREATE PROCEDURE [Contract].[prcContract_UPD]
    @ContractID uniqueidentifier,
    @ContractStatusID uniqueidentifier,
    @ContractEndDate datetime = NULL,
    @ContractStatusReason nvarchar(max) = NULL
AS
BEGIN
    UPDATE [Contract].[Contract] SET ContractStatusID = @ContractStatusID, ContractEndDate = @ContractEndDate,
        ContractStatusReason = @ContractStatusReason
    WHERE ContractID = @ContractID;
END
GO

-- Removes the contract with its products, categories, customers, blocks and joins; the awarded
-- offers it held lose their HasContract mark.
CREATE PROCEDURE [Contract].[prcContract_DEL]
    @ContractID uniqueidentifier
AS
BEGIN
    UPDATE [Bidding].[BiddingOfferSupplier] SET HasContract = 0
    WHERE BiddinOfferSupplierID IN (SELECT o.BiddinOfferSupplierID FROM [Contract].[Contract] c
        JOIN [Bidding].[BiddingSupplier] bs ON bs.BiddingID = c.BiddingID AND bs.SupplierID = c.SupplierID
        JOIN [Bidding].[BiddingProduct] bp ON bp.BiddingID = c.BiddingID
        JOIN [Contract].[ContractProduct] cp ON cp.ContractID = c.ContractID AND cp.ProductID = bp.ProductID
        JOIN [Bidding].[BiddingOfferSupplier] o ON o.BiddingSupplierID = bs.BiddingSupplierID AND o.BiddingProductID = bp.BiddingProductID
        WHERE c.ContractID = @ContractID);
    DELETE FROM [Contract].[ContractProduct] WHERE ContractID = @ContractID;
    DELETE FROM [Contract].[ContractCategory] WHERE ContractID = @ContractID;
    DELETE FROM [Contract].[ContractCustomer] WHERE ContractID = @ContractID;
    DELETE FROM [Contract].[ContractBlock] WHERE ContractID = @ContractID OR ContractParentID = @ContractID;
    DELETE FROM [Contract].[JoinContract] WHERE Contract_PrincipalID = @ContractID OR Contract_JoinID = @ContractID;
    DELETE FROM [Contract].[Contract] WHERE ContractID = @ContractID;
END
GO

CREATE PROCEDURE [Contract].[prcGetContract]
    @ContractID uniqueidentifier
AS
BEGIN
    SELECT c.ContractID, c.ContractName, c.ContractStartDate, c.ContractEndDate, c.CurrencyID, cu.CurrencyName,
        c.PaymentMethodID, pm.PaymentMethodName, c.BiddingID, b.BiddingName, c.ContractCode, c.ContractComments,
        c.ContractStatusID, cs.ContractStatusName, cs.ContractStatusOrder, cs.ContractStatusDefault, cs.ContractStatusClosed,
        cs.ContractStatusRead, cs.ContractStatusAgree, cs.ContractStatusDisagree, cs.ContractStatusCancel,
        s.SupplierName, s.SupplierTIN, c.ContractStatusReason, c.SupplierID
    FROM [Contract].[Contract] c
        JOIN [IFF].[Currency] cu ON cu.CurrencyID = c.CurrencyID
        JOIN [IFF].[PaymentMethod] pm ON pm.PaymentMethodID = c.PaymentMethodID
        JOIN [Bidding].[Bidding] b ON b.BiddingID = c.BiddingID
        JOIN [IFF].[ContractStatus] cs ON cs.ContractStatusID = c.ContractStatusID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
    WHERE c.ContractID = @ContractID;
END
GO

-- Read by position (ContractData.GetList): 0 id, 2 name, 6 start, 7 end, 9 currency, 10 payment
-- method, 11 the bidding's end date, 12 status reason, 18 and 19 the bidding's purchase method.
CREATE PROCEDURE [Contract].[prcGetContractTest]
AS
BEGIN
    SELECT c.ContractID, c.ContractCode, c.ContractName, c.ContractComments, c.BiddingID, c.SupplierID,
        c.ContractStartDate, c.ContractEndDate, c.ContractStatusID, c.CurrencyID, c.PaymentMethodID, b.BiddingEndDate,
        c.ContractStatusReason, b.BiddingName, s.SupplierName, cs.ContractStatusName, cu.CurrencyName, pm.PaymentMethodName,
        b.PurchaseMethodID, pum.PurchaseMethodName
    FROM [Contract].[Contract] c
        JOIN [IFF].[Currency] cu ON cu.CurrencyID = c.CurrencyID
        JOIN [IFF].[PaymentMethod] pm ON pm.PaymentMethodID = c.PaymentMethodID
        JOIN [Bidding].[Bidding] b ON b.BiddingID = c.BiddingID
        JOIN [IFF].[PurchaseMethod] pum ON pum.PurchaseMethodID = b.PurchaseMethodID
        JOIN [IFF].[ContractStatus] cs ON cs.ContractStatusID = c.ContractStatusID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
    ORDER BY c.ContractName;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractTestPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT c.ContractID, c.ContractCode, c.ContractName, c.ContractComments, c.BiddingID, c.SupplierID,
        c.ContractStartDate, c.ContractEndDate, c.ContractStatusID, c.CurrencyID, c.PaymentMethodID, b.BiddingEndDate,
        c.ContractStatusReason, b.BiddingName, s.SupplierName, cs.ContractStatusName, cu.CurrencyName, pm.PaymentMethodName,
        b.PurchaseMethodID, pum.PurchaseMethodName, COUNT(*) OVER () AS [Rows]
    FROM [Contract].[Contract] c
        JOIN [IFF].[Currency] cu ON cu.CurrencyID = c.CurrencyID
        JOIN [IFF].[PaymentMethod] pm ON pm.PaymentMethodID = c.PaymentMethodID
        JOIN [Bidding].[Bidding] b ON b.BiddingID = c.BiddingID
        JOIN [IFF].[PurchaseMethod] pum ON pum.PurchaseMethodID = b.PurchaseMethodID
        JOIN [IFF].[ContractStatus] cs ON cs.ContractStatusID = c.ContractStatusID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
    ORDER BY c.ContractName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The contracts in one status.
CREATE PROCEDURE [Contract].[prcGetContractListFilter]
    @ContractStatusID uniqueidentifier
AS
BEGIN
    SELECT c.ContractID, c.ContractName, c.ContractStartDate, c.ContractEndDate, cu.CurrencyName, pm.PaymentMethodName,
        b.BiddingName, c.ContractCode, c.ContractComments, c.ContractStatusID, cs.ContractStatusName, cs.ContractStatusAgree,
        s.SupplierName, c.SupplierID
    FROM [Contract].[Contract] c
        JOIN [IFF].[Currency] cu ON cu.CurrencyID = c.CurrencyID
        JOIN [IFF].[PaymentMethod] pm ON pm.PaymentMethodID = c.PaymentMethodID
        JOIN [Bidding].[Bidding] b ON b.BiddingID = c.BiddingID
        JOIN [IFF].[ContractStatus] cs ON cs.ContractStatusID = c.ContractStatusID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
    WHERE c.ContractStatusID = @ContractStatusID
    ORDER BY c.ContractName;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractListFilterPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @ContractStatusID uniqueidentifier
AS
BEGIN
    SELECT c.ContractID, c.ContractName, c.ContractStartDate, c.ContractEndDate, cu.CurrencyName, pm.PaymentMethodName,
        b.BiddingName, c.ContractCode, c.ContractComments, c.ContractStatusID, cs.ContractStatusName, cs.ContractStatusAgree,
        s.SupplierName, c.SupplierID, COUNT(*) OVER () AS [Rows]
    FROM [Contract].[Contract] c
        JOIN [IFF].[Currency] cu ON cu.CurrencyID = c.CurrencyID
        JOIN [IFF].[PaymentMethod] pm ON pm.PaymentMethodID = c.PaymentMethodID
        JOIN [Bidding].[Bidding] b ON b.BiddingID = c.BiddingID
        JOIN [IFF].[ContractStatus] cs ON cs.ContractStatusID = c.ContractStatusID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
    WHERE c.ContractStatusID = @ContractStatusID
    ORDER BY c.ContractName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The contracts still to create from a bidding: one row per supplier with an awarded offer
-- (AwardedOptionID set) on a product that no contract of this bidding and supplier holds yet,
-- with the bidding's currency and payment method and a proposed code "<BiddingCode>-<SupplierTIN>".
CREATE PROCEDURE [Contract].[prcGetContractsforCreate]
    @BiddingID uniqueidentifier
AS
BEGIN
    SELECT s.SupplierID, s.SupplierName, b.CurrencyID, b.PaymentMethodID, b.BiddingCode + '-' + s.SupplierTIN AS ContractCode
    FROM [Bidding].[Bidding] b
        JOIN [Bidding].[BiddingSupplier] bs ON bs.BiddingID = b.BiddingID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = bs.SupplierID
    WHERE b.BiddingID = @BiddingID
        AND EXISTS (SELECT 1 FROM [Bidding].[BiddingOfferSupplier] o
                JOIN [Bidding].[BiddingProduct] bp ON bp.BiddingProductID = o.BiddingProductID
            WHERE o.BiddingSupplierID = bs.BiddingSupplierID AND o.AwardedOptionID IS NOT NULL
                AND NOT EXISTS (SELECT 1 FROM [Contract].[ContractProduct] cp JOIN [Contract].[Contract] c ON c.ContractID = cp.ContractID
                    WHERE c.BiddingID = b.BiddingID AND c.SupplierID = s.SupplierID AND cp.ProductID = bp.ProductID))
    ORDER BY s.SupplierName;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractsforCreatePaginado]
    @Page int = 1,
    @PageSize int = 10,
    @BiddingID uniqueidentifier
AS
BEGIN
    SELECT s.SupplierID, s.SupplierName, b.CurrencyID, b.PaymentMethodID, b.BiddingCode + '-' + s.SupplierTIN AS ContractCode,
        COUNT(*) OVER () AS [Rows]
    FROM [Bidding].[Bidding] b
        JOIN [Bidding].[BiddingSupplier] bs ON bs.BiddingID = b.BiddingID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = bs.SupplierID
    WHERE b.BiddingID = @BiddingID
        AND EXISTS (SELECT 1 FROM [Bidding].[BiddingOfferSupplier] o
                JOIN [Bidding].[BiddingProduct] bp ON bp.BiddingProductID = o.BiddingProductID
            WHERE o.BiddingSupplierID = bs.BiddingSupplierID AND o.AwardedOptionID IS NOT NULL
                AND NOT EXISTS (SELECT 1 FROM [Contract].[ContractProduct] cp JOIN [Contract].[Contract] c ON c.ContractID = cp.ContractID
                    WHERE c.BiddingID = b.BiddingID AND c.SupplierID = s.SupplierID AND cp.ProductID = bp.ProductID))
    ORDER BY s.SupplierName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- One contract of one supplier, in full.
CREATE PROCEDURE [Contract].[prcGetContractSupplierByContractandSupplier]
    @SupplierID uniqueidentifier,
    @ContractID uniqueidentifier
AS
BEGIN
    SELECT c.ContractID, c.ContractCode, c.ContractName, c.ContractStartDate, c.ContractEndDate, c.ContractComments,
        b.BiddingName, cu.CurrencyName, pm.PaymentMethodName, s.SupplierName, s.SupplierTIN, c.ContractStatusReason,
        c.ContractStatusID, cs.ContractStatusName, cs.ContractStatusOrder, cs.ContractStatusDefault, cs.ContractStatusClosed,
        cs.ContractStatusRead, cs.ContractStatusAgree, cs.ContractStatusDisagree, cs.ContractStatusCancel
    FROM [Contract].[Contract] c
        JOIN [IFF].[Currency] cu ON cu.CurrencyID = c.CurrencyID
        JOIN [IFF].[PaymentMethod] pm ON pm.PaymentMethodID = c.PaymentMethodID
        JOIN [Bidding].[Bidding] b ON b.BiddingID = c.BiddingID
        JOIN [IFF].[ContractStatus] cs ON cs.ContractStatusID = c.ContractStatusID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
    WHERE c.SupplierID = @SupplierID AND c.ContractID = @ContractID;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractSupplierByContractandSupplierPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SupplierID uniqueidentifier,
    @ContractID uniqueidentifier
AS
BEGIN
    SELECT c.ContractID, c.ContractCode, c.ContractName, c.ContractStartDate, c.ContractEndDate, c.ContractComments,
        b.BiddingName, cu.CurrencyName, pm.PaymentMethodName, s.SupplierName, s.SupplierTIN, c.ContractStatusReason,
        c.ContractStatusID, cs.ContractStatusName, cs.ContractStatusOrder, cs.ContractStatusDefault, cs.ContractStatusClosed,
        cs.ContractStatusRead, cs.ContractStatusAgree, cs.ContractStatusDisagree, cs.ContractStatusCancel,
        COUNT(*) OVER () AS [Rows]
    FROM [Contract].[Contract] c
        JOIN [IFF].[Currency] cu ON cu.CurrencyID = c.CurrencyID
        JOIN [IFF].[PaymentMethod] pm ON pm.PaymentMethodID = c.PaymentMethodID
        JOIN [Bidding].[Bidding] b ON b.BiddingID = c.BiddingID
        JOIN [IFF].[ContractStatus] cs ON cs.ContractStatusID = c.ContractStatusID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
    WHERE c.SupplierID = @SupplierID AND c.ContractID = @ContractID
    ORDER BY c.ContractName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- A supplier's contracts with the company that made each: all of them, or those in
-- @ContractSupplierStatusID when it is sent; @Tipo 'En Tramite' keeps the ones whose status is
-- not closed.
CREATE PROCEDURE [Contract].[prcGetContractsBySupplier]
    @SupplierID uniqueidentifier,
    @ContractSupplierStatusID uniqueidentifier = NULL,
    @Tipo nvarchar(50) = NULL
AS
BEGIN
    SELECT c.ContractID, c.ContractCode, c.ContractName, c.ContractStartDate, c.ContractEndDate, b.BiddingName,
        pm.PaymentMethodName, cu.CurrencyName, cs.ContractStatusName, co.CompanyID, co.CompanyName
    FROM [Contract].[Contract] c
        JOIN [IFF].[Currency] cu ON cu.CurrencyID = c.CurrencyID
        JOIN [IFF].[PaymentMethod] pm ON pm.PaymentMethodID = c.PaymentMethodID
        JOIN [Bidding].[Bidding] b ON b.BiddingID = c.BiddingID
        JOIN [IFF].[ContractStatus] cs ON cs.ContractStatusID = c.ContractStatusID
        JOIN [COMPANY].[Company] co ON co.CompanyID = c.CompanyID
    WHERE c.SupplierID = @SupplierID
        AND (@ContractSupplierStatusID IS NULL OR @ContractSupplierStatusID = '00000000-0000-0000-0000-000000000000' OR c.ContractStatusID = @ContractSupplierStatusID)
        AND (@Tipo IS NULL OR @Tipo <> 'En Tramite' OR cs.ContractStatusClosed = 0)
    ORDER BY c.ContractName;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractsBySupplierPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SupplierID uniqueidentifier,
    @ContractSupplierStatusID uniqueidentifier = NULL,
    @Tipo nvarchar(50) = NULL
AS
BEGIN
    SELECT c.ContractID, c.ContractCode, c.ContractName, c.ContractStartDate, c.ContractEndDate, b.BiddingName,
        pm.PaymentMethodName, cu.CurrencyName, cs.ContractStatusName, co.CompanyID, co.CompanyName,
        COUNT(*) OVER () AS [Rows]
    FROM [Contract].[Contract] c
        JOIN [IFF].[Currency] cu ON cu.CurrencyID = c.CurrencyID
        JOIN [IFF].[PaymentMethod] pm ON pm.PaymentMethodID = c.PaymentMethodID
        JOIN [Bidding].[Bidding] b ON b.BiddingID = c.BiddingID
        JOIN [IFF].[ContractStatus] cs ON cs.ContractStatusID = c.ContractStatusID
        JOIN [COMPANY].[Company] co ON co.CompanyID = c.CompanyID
    WHERE c.SupplierID = @SupplierID
        AND (@ContractSupplierStatusID IS NULL OR @ContractSupplierStatusID = '00000000-0000-0000-0000-000000000000' OR c.ContractStatusID = @ContractSupplierStatusID)
        AND (@Tipo IS NULL OR @Tipo <> 'En Tramite' OR cs.ContractStatusClosed = 0)
    ORDER BY c.ContractName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The contracts purchase orders can be made on: those whose status is agreed and neither
-- closed nor cancelled. [Rows] is always there (the caller reads it when it passes options).
CREATE PROCEDURE [Contract].[prcGetContractsforPurchaseOrderCreate]
AS
BEGIN
    SELECT c.ContractID, c.ContractName, c.ContractStartDate, c.ContractEndDate, c.ContractCode, c.ContractComments,
        c.ContractStatusID, s.SupplierName, c.SupplierID, COUNT(*) OVER () AS [Rows]
    FROM [Contract].[Contract] c
        JOIN [IFF].[ContractStatus] cs ON cs.ContractStatusID = c.ContractStatusID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
    WHERE cs.ContractStatusAgree = 1 AND cs.ContractStatusClosed = 0 AND cs.ContractStatusCancel = 0
    ORDER BY c.ContractName;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractList]
AS
BEGIN
    SELECT c.ContractID, c.ContractName, c.ContractStartDate, c.ContractEndDate, cu.CurrencyName, pm.PaymentMethodName,
        b.BiddingName, c.ContractCode, c.ContractComments, c.ContractStatusID, cs.ContractStatusName
    FROM [Contract].[Contract] c
        JOIN [IFF].[Currency] cu ON cu.CurrencyID = c.CurrencyID
        JOIN [IFF].[PaymentMethod] pm ON pm.PaymentMethodID = c.PaymentMethodID
        JOIN [Bidding].[Bidding] b ON b.BiddingID = c.BiddingID
        JOIN [IFF].[ContractStatus] cs ON cs.ContractStatusID = c.ContractStatusID
    ORDER BY c.ContractName;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractListPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT c.ContractID, c.ContractName, c.ContractStartDate, c.ContractEndDate, cu.CurrencyName, pm.PaymentMethodName,
        b.BiddingName, c.ContractCode, c.ContractComments, c.ContractStatusID, cs.ContractStatusName, COUNT(*) OVER () AS [Rows]
    FROM [Contract].[Contract] c
        JOIN [IFF].[Currency] cu ON cu.CurrencyID = c.CurrencyID
        JOIN [IFF].[PaymentMethod] pm ON pm.PaymentMethodID = c.PaymentMethodID
        JOIN [Bidding].[Bidding] b ON b.BiddingID = c.BiddingID
        JOIN [IFF].[ContractStatus] cs ON cs.ContractStatusID = c.ContractStatusID
    ORDER BY c.ContractName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The contracts of a bidding, but @ContractID when it is sent (the ones it can be joined with).
CREATE PROCEDURE [Contract].[prcGetContractsByBidding]
    @BiddingID uniqueidentifier,
    @ContractID uniqueidentifier = NULL
AS
BEGIN
    SELECT c.ContractID, c.ContractName, c.ContractCode, c.ContractEndDate, b.BiddingName
    FROM [Contract].[Contract] c
        JOIN [Bidding].[Bidding] b ON b.BiddingID = c.BiddingID
    WHERE c.BiddingID = @BiddingID AND (@ContractID IS NULL OR c.ContractID <> @ContractID)
    ORDER BY c.ContractName;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractsByBiddingPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @BiddingID uniqueidentifier,
    @ContractID uniqueidentifier = NULL
AS
BEGIN
    SELECT c.ContractID, c.ContractName, c.ContractCode, c.ContractEndDate, b.BiddingName, COUNT(*) OVER () AS [Rows]
    FROM [Contract].[Contract] c
        JOIN [Bidding].[Bidding] b ON b.BiddingID = c.BiddingID
    WHERE c.BiddingID = @BiddingID AND (@ContractID IS NULL OR c.ContractID <> @ContractID)
    ORDER BY c.ContractName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- ---- Contract blocks ----

CREATE PROCEDURE [Contract].[prcContractBlock_ADD]
    @ContractBlockID uniqueidentifier = NULL,
    @ContractID uniqueidentifier,
    @ContractParentID uniqueidentifier,
    @GenerateContractReasonID uniqueidentifier,
    @GenerateContractReasonComment nvarchar(max),
    @User uniqueidentifier,
    @Block bit
AS
BEGIN
    IF @ContractBlockID IS NULL OR @ContractBlockID = '00000000-0000-0000-0000-000000000000' SET @ContractBlockID = NEWID();
    INSERT INTO [Contract].[ContractBlock] (ContractBlockID, ContractID, ContractParentID, GenerateContractReasonID, GenerateContractReasonComment, [User], Block)
    VALUES (@ContractBlockID, @ContractID, @ContractParentID, @GenerateContractReasonID, @GenerateContractReasonComment, @User, @Block);
END
GO

CREATE PROCEDURE [Contract].[prcContractBlock_UPD]
    @ContractBlockID uniqueidentifier,
    @ContractID uniqueidentifier,
    @ContractParentID uniqueidentifier,
    @GenerateContractReasonID uniqueidentifier,
    @GenerateContractReasonComment nvarchar(max),
    @User uniqueidentifier,
    @Block bit
AS
BEGIN
    UPDATE [Contract].[ContractBlock] SET ContractID = @ContractID, ContractParentID = @ContractParentID,
        GenerateContractReasonID = @GenerateContractReasonID, GenerateContractReasonComment = @GenerateContractReasonComment,
        [User] = @User, Block = @Block
    WHERE ContractBlockID = @ContractBlockID;
END
GO

CREATE PROCEDURE [Contract].[prcContractBlock_DEL]
    @ContractBlockID uniqueidentifier
AS
BEGIN
    DELETE FROM [Contract].[ContractBlock] WHERE ContractBlockID = @ContractBlockID;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractBlock]
    @ContractBlockID uniqueidentifier
AS
BEGIN
    SELECT cb.ContractBlockID, cb.GenerateContractReasonComment, cb.[User], cb.Block,
        p.ContractID AS ContractParentContractID, p.ContractCode AS ContractParentContractCode, p.ContractName AS ContractParentContractName,
        c.ContractID, c.ContractCode, c.ContractName, g.GenerateContractReasonID, g.GenerateContractReasonName
    FROM [Contract].[ContractBlock] cb
        JOIN [Contract].[Contract] p ON p.ContractID = cb.ContractParentID
        JOIN [Contract].[Contract] c ON c.ContractID = cb.ContractID
        JOIN [IFF].[GenerateContractReason] g ON g.GenerateContractReasonID = cb.GenerateContractReasonID
    WHERE cb.ContractBlockID = @ContractBlockID;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractBlockList]
AS
BEGIN
    SELECT ContractBlockID, ContractID, ContractParentID, GenerateContractReasonID, GenerateContractReasonComment, [User], Block
    FROM [Contract].[ContractBlock];
END
GO

CREATE PROCEDURE [Contract].[prcGetContractBlockPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT ContractBlockID, ContractID, ContractParentID, GenerateContractReasonID, GenerateContractReasonComment, [User], Block,
        COUNT(*) OVER () AS [Rows]
    FROM [Contract].[ContractBlock]
    ORDER BY ContractBlockID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The blocks of one (generated) contract.
CREATE PROCEDURE [Contract].[prcGetContractBlockByContract]
    @ContractID uniqueidentifier
AS
BEGIN
    SELECT ContractBlockID, ContractID, ContractParentID, GenerateContractReasonID, GenerateContractReasonComment, [User], Block
    FROM [Contract].[ContractBlock]
    WHERE ContractID = @ContractID;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractBlockByContractPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @ContractID uniqueidentifier
AS
BEGIN
    SELECT ContractBlockID, ContractID, ContractParentID, GenerateContractReasonID, GenerateContractReasonComment, [User], Block,
        COUNT(*) OVER () AS [Rows]
    FROM [Contract].[ContractBlock]
    WHERE ContractID = @ContractID
    ORDER BY ContractBlockID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractBlockPaginadoByContract]
    @ContractID uniqueidentifier
AS
BEGIN
    SELECT ContractBlockID, ContractID, ContractParentID, GenerateContractReasonID, GenerateContractReasonComment, [User], Block
    FROM [Contract].[ContractBlock]
    WHERE ContractID = @ContractID;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractBlockPaginadoByContractPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @ContractID uniqueidentifier
AS
BEGIN
    SELECT ContractBlockID, ContractID, ContractParentID, GenerateContractReasonID, GenerateContractReasonComment, [User], Block,
        COUNT(*) OVER () AS [Rows]
    FROM [Contract].[ContractBlock]
    WHERE ContractID = @ContractID
    ORDER BY ContractBlockID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The blocks whose parent is @ContractID and whose generated contract holds @ProductID.
CREATE PROCEDURE [Contract].[prcGetContractBlockByContractParentandProduct]
    @ContractID uniqueidentifier,
    @ProductID uniqueidentifier
AS
BEGIN
    SELECT cb.ContractBlockID, cb.GenerateContractReasonComment, cb.[User], cb.Block,
        p.ContractID AS ContractParentContractID, p.ContractCode AS ContractParentContractCode, p.ContractName AS ContractParentContractName,
        c.ContractID, c.ContractCode, c.ContractName, g.GenerateContractReasonID, g.GenerateContractReasonName
    FROM [Contract].[ContractBlock] cb
        JOIN [Contract].[Contract] p ON p.ContractID = cb.ContractParentID
        JOIN [Contract].[Contract] c ON c.ContractID = cb.ContractID
        JOIN [IFF].[GenerateContractReason] g ON g.GenerateContractReasonID = cb.GenerateContractReasonID
    WHERE cb.ContractParentID = @ContractID
        AND EXISTS (SELECT 1 FROM [Contract].[ContractProduct] cp WHERE cp.ContractID = cb.ContractID AND cp.ProductID = @ProductID)
    ORDER BY c.ContractName;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractBlockByContractParentandProductPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @ContractID uniqueidentifier,
    @ProductID uniqueidentifier
AS
BEGIN
    SELECT cb.ContractBlockID, cb.GenerateContractReasonComment, cb.[User], cb.Block,
        p.ContractID AS ContractParentContractID, p.ContractCode AS ContractParentContractCode, p.ContractName AS ContractParentContractName,
        c.ContractID, c.ContractCode, c.ContractName, g.GenerateContractReasonID, g.GenerateContractReasonName,
        COUNT(*) OVER () AS [Rows]
    FROM [Contract].[ContractBlock] cb
        JOIN [Contract].[Contract] p ON p.ContractID = cb.ContractParentID
        JOIN [Contract].[Contract] c ON c.ContractID = cb.ContractID
        JOIN [IFF].[GenerateContractReason] g ON g.GenerateContractReasonID = cb.GenerateContractReasonID
    WHERE cb.ContractParentID = @ContractID
        AND EXISTS (SELECT 1 FROM [Contract].[ContractProduct] cp WHERE cp.ContractID = cb.ContractID AND cp.ProductID = @ProductID)
    ORDER BY c.ContractName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- ---- Contract categories ----

CREATE PROCEDURE [Contract].[prcContractCategory_ADD]
    @ContractCategoryID uniqueidentifier = NULL OUTPUT,
    @ContractID uniqueidentifier,
    @CategoryID uniqueidentifier
AS
BEGIN
    IF @ContractCategoryID IS NULL OR @ContractCategoryID = '00000000-0000-0000-0000-000000000000' SET @ContractCategoryID = NEWID();
    INSERT INTO [Contract].[ContractCategory] (ContractCategoryID, ContractID, CategoryID) VALUES (@ContractCategoryID, @ContractID, @CategoryID);
END
GO

-- The caller sends the category id as @SupplierID.
CREATE PROCEDURE [Contract].[prcContractCategory_UPD]
    @ContractCategoryID uniqueidentifier,
    @ContractID uniqueidentifier,
    @SupplierID uniqueidentifier
AS
BEGIN
    UPDATE [Contract].[ContractCategory] SET ContractID = @ContractID, CategoryID = @SupplierID WHERE ContractCategoryID = @ContractCategoryID;
END
GO

CREATE PROCEDURE [Contract].[prcContractCategory_DEL]
    @ContractCategoryID uniqueidentifier
AS
BEGIN
    DELETE FROM [Contract].[ContractCategory] WHERE ContractCategoryID = @ContractCategoryID;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractCategory]
    @ContractCategoryID uniqueidentifier
AS
BEGIN
    SELECT ContractCategoryID, ContractID, CategoryID FROM [Contract].[ContractCategory] WHERE ContractCategoryID = @ContractCategoryID;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractCategoryList]
AS
BEGIN
    SELECT ContractCategoryID, ContractID, CategoryID FROM [Contract].[ContractCategory];
END
GO

CREATE PROCEDURE [Contract].[prcGetContractCategoryPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT ContractCategoryID, ContractID, CategoryID, COUNT(*) OVER () AS [Rows]
    FROM [Contract].[ContractCategory]
    ORDER BY ContractCategoryID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractCategoryByContract]
    @ContractID uniqueidentifier
AS
BEGIN
    SELECT cc.ContractCategoryID, cc.ContractID, cc.CategoryID, c.CategoryName
    FROM [Contract].[ContractCategory] cc
        JOIN [IFF].[Category] c ON c.CategoryID = cc.CategoryID
    WHERE cc.ContractID = @ContractID
    ORDER BY c.CategoryName;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractCategoryByContractPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @ContractID uniqueidentifier
AS
BEGIN
    SELECT cc.ContractCategoryID, cc.ContractID, cc.CategoryID, c.CategoryName, COUNT(*) OVER () AS [Rows]
    FROM [Contract].[ContractCategory] cc
        JOIN [IFF].[Category] c ON c.CategoryID = cc.CategoryID
    WHERE cc.ContractID = @ContractID
    ORDER BY c.CategoryName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractCategoryPaginadoByContract]
    @Page int = 1,
    @PageSize int = 10,
    @ContractID uniqueidentifier
AS
BEGIN
    SELECT cc.ContractCategoryID, cc.ContractID, cc.CategoryID, c.CategoryName, COUNT(*) OVER () AS [Rows]
    FROM [Contract].[ContractCategory] cc
        JOIN [IFF].[Category] c ON c.CategoryID = cc.CategoryID
    WHERE cc.ContractID = @ContractID
    ORDER BY c.CategoryName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- ---- Contract customers ----

CREATE PROCEDURE [Contract].[prcContractCustomer_ADD]
    @ContractCustomerID uniqueidentifier = NULL OUTPUT,
    @ContractID uniqueidentifier,
    @CustomerID uniqueidentifier
AS
BEGIN
    IF @ContractCustomerID IS NULL OR @ContractCustomerID = '00000000-0000-0000-0000-000000000000' SET @ContractCustomerID = NEWID();
    INSERT INTO [Contract].[ContractCustomer] (ContractCustomerID, ContractID, CustomerID) VALUES (@ContractCustomerID, @ContractID, @CustomerID);
END
GO

CREATE PROCEDURE [Contract].[prcContractCustomer_UPD]
    @ContractCustomerID uniqueidentifier,
    @ContractID uniqueidentifier,
    @CustomerID uniqueidentifier
AS
BEGIN
    UPDATE [Contract].[ContractCustomer] SET ContractID = @ContractID, CustomerID = @CustomerID WHERE ContractCustomerID = @ContractCustomerID;
END
GO

CREATE PROCEDURE [Contract].[prcContractCustomer_DEL]
    @ContractCustomerID uniqueidentifier
AS
BEGIN
    DELETE FROM [Contract].[ContractCustomer] WHERE ContractCustomerID = @ContractCustomerID;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractCustomer]
    @ContractCustomerID uniqueidentifier
AS
BEGIN
    SELECT ContractCustomerID, ContractID, CustomerID FROM [Contract].[ContractCustomer] WHERE ContractCustomerID = @ContractCustomerID;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractCustomerList]
AS
BEGIN
    SELECT ContractCustomerID, ContractID, CustomerID FROM [Contract].[ContractCustomer];
END
GO

CREATE PROCEDURE [Contract].[prcGetContractCustomerPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT ContractCustomerID, ContractID, CustomerID, COUNT(*) OVER () AS [Rows]
    FROM [Contract].[ContractCustomer]
    ORDER BY ContractCustomerID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractCustomerByContract]
    @ContractID uniqueidentifier
AS
BEGIN
    SELECT cc.ContractCustomerID, cc.ContractID, cc.CustomerID, c.CustomerName
    FROM [Contract].[ContractCustomer] cc
        JOIN [CUSTOMER].[Customer] c ON c.CustomerID = cc.CustomerID
    WHERE cc.ContractID = @ContractID
    ORDER BY c.CustomerName;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractCustomerByContractPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @ContractID uniqueidentifier
AS
BEGIN
    SELECT cc.ContractCustomerID, cc.ContractID, cc.CustomerID, c.CustomerName, COUNT(*) OVER () AS [Rows]
    FROM [Contract].[ContractCustomer] cc
        JOIN [CUSTOMER].[Customer] c ON c.CustomerID = cc.CustomerID
    WHERE cc.ContractID = @ContractID
    ORDER BY c.CustomerName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractCustomerByCustomer]
    @CustomerID uniqueidentifier
AS
BEGIN
    SELECT ContractCustomerID, ContractID, CustomerID FROM [Contract].[ContractCustomer] WHERE CustomerID = @CustomerID;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractCustomerByCustomerPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @CustomerID uniqueidentifier
AS
BEGIN
    SELECT ContractCustomerID, ContractID, CustomerID, COUNT(*) OVER () AS [Rows]
    FROM [Contract].[ContractCustomer]
    WHERE CustomerID = @CustomerID
    ORDER BY ContractCustomerID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- A customer's links to @ContractID and to the contracts generated from it (ContractBlock
-- children); all of the customer's links when @ContractID is empty.
CREATE PROCEDURE [Contract].[prcGetContractCustomerListParent]
    @CustomerID uniqueidentifier,
    @ContractID uniqueidentifier = NULL
AS
BEGIN
    SELECT cc.ContractCustomerID, cc.ContractID, cc.CustomerID
    FROM [Contract].[ContractCustomer] cc
    WHERE cc.CustomerID = @CustomerID
        AND (@ContractID IS NULL OR @ContractID = '00000000-0000-0000-0000-000000000000' OR cc.ContractID = @ContractID
            OR cc.ContractID IN (SELECT cb.ContractID FROM [Contract].[ContractBlock] cb WHERE cb.ContractParentID = @ContractID));
END
GO

CREATE PROCEDURE [Contract].[prcGetContractCustomerListParentPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @CustomerID uniqueidentifier,
    @ContractID uniqueidentifier = NULL
AS
BEGIN
    SELECT cc.ContractCustomerID, cc.ContractID, cc.CustomerID, COUNT(*) OVER () AS [Rows]
    FROM [Contract].[ContractCustomer] cc
    WHERE cc.CustomerID = @CustomerID
        AND (@ContractID IS NULL OR @ContractID = '00000000-0000-0000-0000-000000000000' OR cc.ContractID = @ContractID
            OR cc.ContractID IN (SELECT cb.ContractID FROM [Contract].[ContractBlock] cb WHERE cb.ContractParentID = @ContractID))
    ORDER BY cc.ContractCustomerID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- ---- Joined contracts ----

CREATE PROCEDURE [Contract].[prcJoinContract_ADD]
    @JoinContractID uniqueidentifier = NULL OUTPUT,
    @Contract_PrincipalID uniqueidentifier,
    @Contract_JoinID uniqueidentifier
AS
BEGIN
    IF @JoinContractID IS NULL OR @JoinContractID = '00000000-0000-0000-0000-000000000000' SET @JoinContractID = NEWID();
    INSERT INTO [Contract].[JoinContract] (JoinContractID, Contract_PrincipalID, Contract_JoinID) VALUES (@JoinContractID, @Contract_PrincipalID, @Contract_JoinID);
END
GO

CREATE PROCEDURE [Contract].[prcJoinContract_UPD]
    @JoinContractID uniqueidentifier,
    @Contract_PrincipalID uniqueidentifier,
    @Contract_JoinID uniqueidentifier
AS
BEGIN
    UPDATE [Contract].[JoinContract] SET Contract_PrincipalID = @Contract_PrincipalID, Contract_JoinID = @Contract_JoinID WHERE JoinContractID = @JoinContractID;
END
GO

CREATE PROCEDURE [Contract].[prcJoinContract_DEL]
    @JoinContractID uniqueidentifier
AS
BEGIN
    DELETE FROM [Contract].[JoinContract] WHERE JoinContractID = @JoinContractID;
END
GO

CREATE PROCEDURE [Contract].[prcGetJoinContract]
    @JoinContractID uniqueidentifier
AS
BEGIN
    SELECT JoinContractID, Contract_PrincipalID, Contract_JoinID FROM [Contract].[JoinContract] WHERE JoinContractID = @JoinContractID;
END
GO

CREATE PROCEDURE [Contract].[prcGetJoinContractList]
AS
BEGIN
    SELECT JoinContractID, Contract_PrincipalID, Contract_JoinID FROM [Contract].[JoinContract];
END
GO

CREATE PROCEDURE [Contract].[prcGetJoinContractPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT JoinContractID, Contract_PrincipalID, Contract_JoinID, COUNT(*) OVER () AS [Rows]
    FROM [Contract].[JoinContract]
    ORDER BY JoinContractID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The contracts joined to the principal contract @ContractID.
CREATE PROCEDURE [Contract].[prcGetJoinContractsByContract]
    @ContractID uniqueidentifier
AS
BEGIN
    SELECT JoinContractID, Contract_PrincipalID, Contract_JoinID FROM [Contract].[JoinContract] WHERE Contract_PrincipalID = @ContractID;
END
GO

CREATE PROCEDURE [Contract].[prcGetJoinContractsByContractPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @ContractID uniqueidentifier
AS
BEGIN
    SELECT JoinContractID, Contract_PrincipalID, Contract_JoinID, COUNT(*) OVER () AS [Rows]
    FROM [Contract].[JoinContract]
    WHERE Contract_PrincipalID = @ContractID
    ORDER BY JoinContractID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The joins of the principal contract @ContractID whose joined contract holds products.
CREATE PROCEDURE [Contract].[prcGetJoinContractsByContract_Products]
    @ContractID uniqueidentifier
AS
BEGIN
    SELECT j.JoinContractID, j.Contract_PrincipalID, j.Contract_JoinID
    FROM [Contract].[JoinContract] j
    WHERE j.Contract_PrincipalID = @ContractID
        AND EXISTS (SELECT 1 FROM [Contract].[ContractProduct] cp WHERE cp.ContractID = j.Contract_JoinID);
END
GO

CREATE PROCEDURE [Contract].[prcGetJoinContractsByContract_ProductsPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @ContractID uniqueidentifier
AS
BEGIN
    SELECT j.JoinContractID, j.Contract_PrincipalID, j.Contract_JoinID, COUNT(*) OVER () AS [Rows]
    FROM [Contract].[JoinContract] j
    WHERE j.Contract_PrincipalID = @ContractID
        AND EXISTS (SELECT 1 FROM [Contract].[ContractProduct] cp WHERE cp.ContractID = j.Contract_JoinID)
    ORDER BY j.JoinContractID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- [quantity]: how many joins link @ContractPrincipalID to @ContractJoinID (0: nothing to unjoin).
CREATE PROCEDURE [Contract].[prcValidateUnJoinContract]
    @ContractPrincipalID uniqueidentifier,
    @ContractJoinID uniqueidentifier
AS
BEGIN
    SELECT COUNT(*) AS quantity FROM [Contract].[JoinContract]
    WHERE Contract_PrincipalID = @ContractPrincipalID AND Contract_JoinID = @ContractJoinID;
END
GO

-- ---- Contract products ----

CREATE PROCEDURE [Contract].[prcContractProduct_ADD]
    @ContractProductID uniqueidentifier = NULL OUTPUT,
    @ContractID uniqueidentifier,
    @ProductID uniqueidentifier,
    @ContractProductQuantity int,
    @ContractProductComment nvarchar(max) = NULL,
    @ContractProductDeliveryDate datetime = NULL
AS
BEGIN
    IF @ContractProductID IS NULL OR @ContractProductID = '00000000-0000-0000-0000-000000000000' SET @ContractProductID = NEWID();
    INSERT INTO [Contract].[ContractProduct] (ContractProductID, ContractID, ProductID, ContractProductQuantity, ContractProductComment, ContractProductDeliveryDate)
    VALUES (@ContractProductID, @ContractID, @ProductID, @ContractProductQuantity, @ContractProductComment, @ContractProductDeliveryDate);
END
GO

CREATE PROCEDURE [Contract].[prcContractProduct_UPD]
    @ContractProductID uniqueidentifier,
    @ContractID uniqueidentifier,
    @ProductID uniqueidentifier,
    @ContractProductQuantity int,
    @ContractProductComment nvarchar(max) = NULL,
    @ContractProductDeliveryDate datetime = NULL,
    @ContractProductLockReasonID uniqueidentifier = NULL,
    @ContractProductLock bit = 0,
    @ContractProductLockComment nvarchar(max) = NULL
AS
BEGIN
    IF @ContractProductLockReasonID = '00000000-0000-0000-0000-000000000000' SET @ContractProductLockReasonID = NULL;
    UPDATE [Contract].[ContractProduct] SET ContractID = @ContractID, ProductID = @ProductID,
        ContractProductQuantity = @ContractProductQuantity, ContractProductComment = @ContractProductComment,
        ContractProductDeliveryDate = @ContractProductDeliveryDate, ContractProductLockReasonID = @ContractProductLockReasonID,
        ContractProductLock = @ContractProductLock, ContractProductLockComment = @ContractProductLockComment
    WHERE ContractProductID = @ContractProductID;
END
GO

CREATE PROCEDURE [Contract].[prcContractProduct_DEL]
    @ContractProductID uniqueidentifier
AS
BEGIN
    DELETE FROM [Contract].[ContractProduct] WHERE ContractProductID = @ContractProductID;
END
GO

CREATE PROCEDURE [Contract].[prcGetcontractproduct]
    @ContractProductID uniqueidentifier
AS
BEGIN
    SELECT cp.ContractProductID, cp.ContractID, cp.ProductID, cp.ContractProductQuantity, cp.ContractProductComment,
        cp.ContractProductLock, cp.ContractProductLockReasonID, cp.ContractProductLockComment, cp.ContractProductDeliveryDate,
        p.ProductName
    FROM [Contract].[ContractProduct] cp
        JOIN [PRODUCT].[Product] p ON p.ProductID = cp.ProductID
    WHERE cp.ContractProductID = @ContractProductID;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractProductList]
AS
BEGIN
    SELECT ContractProductID, ContractID, ProductID, ContractProductQuantity, ContractProductComment,
        ContractProductDeliveryDate, ContractProductLock
    FROM [Contract].[ContractProduct];
END
GO

CREATE PROCEDURE [Contract].[prcGetContractProductPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT ContractProductID, ContractID, ProductID, ContractProductQuantity, ContractProductComment,
        ContractProductDeliveryDate, ContractProductLock, COUNT(*) OVER () AS [Rows]
    FROM [Contract].[ContractProduct]
    ORDER BY ContractProductID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractProductByContract]
    @ContractID uniqueidentifier
AS
BEGIN
    SELECT cp.ContractProductID, cp.ContractID, c.ContractName, c.SupplierID, cp.ProductID, p.ProductName, p.ProductSKU,
        ISNULL(p.ProductLookUp, '') AS ProductLookUp, ISNULL(cat.CategoryName, '') AS CategoryName, pt.ProductTypeName, m.ManufacturerName,
        cp.ContractProductQuantity, cp.ContractProductComment, cp.ContractProductDeliveryDate,
        cp.ContractProductLock
    FROM [Contract].[ContractProduct] cp
        JOIN [Contract].[Contract] c ON c.ContractID = cp.ContractID
        JOIN [PRODUCT].[Product] p ON p.ProductID = cp.ProductID
        JOIN [IFF].[ProductType] pt ON pt.ProductTypeID = p.ProductTypeID
        JOIN [IFF].[Manufacturer] m ON m.ManufacturerID = p.ManufacturerID
        LEFT JOIN [IFF].[Category] cat ON cat.CategoryID = p.CategoryID
    WHERE cp.ContractID = @ContractID
    ORDER BY p.ProductName;
END
GO

CREATE PROCEDURE [Contract].[prcGetContractProductByContractPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @ContractID uniqueidentifier
AS
BEGIN
    SELECT cp.ContractProductID, cp.ContractID, c.ContractName, c.SupplierID, cp.ProductID, p.ProductName, p.ProductSKU,
        ISNULL(p.ProductLookUp, '') AS ProductLookUp, ISNULL(cat.CategoryName, '') AS CategoryName, pt.ProductTypeName, m.ManufacturerName,
        cp.ContractProductQuantity, cp.ContractProductComment, cp.ContractProductDeliveryDate,
        cp.ContractProductLock, COUNT(*) OVER () AS [Rows]
    FROM [Contract].[ContractProduct] cp
        JOIN [Contract].[Contract] c ON c.ContractID = cp.ContractID
        JOIN [PRODUCT].[Product] p ON p.ProductID = cp.ProductID
        JOIN [IFF].[ProductType] pt ON pt.ProductTypeID = p.ProductTypeID
        JOIN [IFF].[Manufacturer] m ON m.ManufacturerID = p.ManufacturerID
        LEFT JOIN [IFF].[Category] cat ON cat.CategoryID = p.CategoryID
    WHERE cp.ContractID = @ContractID
    ORDER BY p.ProductName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- A supplier's contract products (only those of @ContractID when it is sent) with the awarded
-- offer they come from (the supplier's offer with an AwardedOptionID on the bidding product),
-- its price, and [QuantityPOP]: the quantity of the product in active purchase-order lines of the
-- contract.
CREATE PROCEDURE [Contract].[prcGetProductsContractsBySupplier]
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
        JOIN [PRODUCT].[Product] p ON p.ProductID = cp.ProductID
        JOIN [IFF].[TypeSaleTax] t ON t.TypeSaleTaxID = p.TypeSaleTaxID
        LEFT JOIN [IFF].[Category] cat ON cat.CategoryID = p.CategoryID
        LEFT JOIN [IFF].[ContractProductLockReason] lr ON lr.ContractProductLockReasonID = cp.ContractProductLockReasonID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = cp.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [IFF].[AwardedOption] ao ON ao.AwardedOptionID = o.AwardedOptionID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE c.SupplierID = @SupplierID
        AND (@ContractID IS NULL OR @ContractID = '00000000-0000-0000-0000-000000000000' OR cp.ContractID = @ContractID)
    ORDER BY c.ContractName, p.ProductName;
END
GO

CREATE PROCEDURE [Contract].[prcGetProductsContractsBySupplierPaginado]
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
        JOIN [PRODUCT].[Product] p ON p.ProductID = cp.ProductID
        JOIN [IFF].[TypeSaleTax] t ON t.TypeSaleTaxID = p.TypeSaleTaxID
        LEFT JOIN [IFF].[Category] cat ON cat.CategoryID = p.CategoryID
        LEFT JOIN [IFF].[ContractProductLockReason] lr ON lr.ContractProductLockReasonID = cp.ContractProductLockReasonID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = cp.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [IFF].[AwardedOption] ao ON ao.AwardedOptionID = o.AwardedOptionID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE c.SupplierID = @SupplierID
        AND (@ContractID IS NULL OR @ContractID = '00000000-0000-0000-0000-000000000000' OR cp.ContractID = @ContractID)
    ORDER BY c.ContractName, p.ProductName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- As prcGetProductsContractsBySupplier, for one product.
CREATE PROCEDURE [Contract].[prcGetProductsContractsByProduct]
    @SupplierID uniqueidentifier,
    @ContractID uniqueidentifier = NULL,
    @ProductID uniqueidentifier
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
        JOIN [PRODUCT].[Product] p ON p.ProductID = cp.ProductID
        JOIN [IFF].[TypeSaleTax] t ON t.TypeSaleTaxID = p.TypeSaleTaxID
        LEFT JOIN [IFF].[Category] cat ON cat.CategoryID = p.CategoryID
        LEFT JOIN [IFF].[ContractProductLockReason] lr ON lr.ContractProductLockReasonID = cp.ContractProductLockReasonID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = cp.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [IFF].[AwardedOption] ao ON ao.AwardedOptionID = o.AwardedOptionID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE c.SupplierID = @SupplierID
        AND (@ContractID IS NULL OR @ContractID = '00000000-0000-0000-0000-000000000000' OR cp.ContractID = @ContractID)
        AND cp.ProductID = @ProductID
    ORDER BY c.ContractName, p.ProductName;
END
GO

CREATE PROCEDURE [Contract].[prcGetProductsContractsByProductPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SupplierID uniqueidentifier,
    @ContractID uniqueidentifier = NULL,
    @ProductID uniqueidentifier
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
        JOIN [PRODUCT].[Product] p ON p.ProductID = cp.ProductID
        JOIN [IFF].[TypeSaleTax] t ON t.TypeSaleTaxID = p.TypeSaleTaxID
        LEFT JOIN [IFF].[Category] cat ON cat.CategoryID = p.CategoryID
        LEFT JOIN [IFF].[ContractProductLockReason] lr ON lr.ContractProductLockReasonID = cp.ContractProductLockReasonID
        LEFT JOIN [BIDDING].[View_AwardedOffer] o ON o.BiddingID = c.BiddingID AND o.ProductID = cp.ProductID AND o.SupplierID = c.SupplierID
        LEFT JOIN [IFF].[AwardedOption] ao ON ao.AwardedOptionID = o.AwardedOptionID
        LEFT JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
    WHERE c.SupplierID = @SupplierID
        AND (@ContractID IS NULL OR @ContractID = '00000000-0000-0000-0000-000000000000' OR cp.ContractID = @ContractID)
        AND cp.ProductID = @ProductID
    ORDER BY c.ContractName, p.ProductName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The supplier and product pairs of a bidding's offers, for extra contracts (BiddinOfferSupplierData.
-- GetContractsExtraforCreate, also behind GenerateExcelUpdate): narrowed to @ProductID when it names
-- one of the bidding's products, else all of them. @TipoConsulta is not needed. Paged when @Page and
-- @PageSize come (BaseData.AddFilter), else every row.
CREATE PROCEDURE [Contract].[prcGetContractsExtraforCreate]
    @BiddingID uniqueidentifier,
    @ProductID uniqueidentifier = NULL,
    @TipoConsulta nvarchar(100) = NULL,
    @Page int = NULL,
    @PageSize int = NULL
AS
BEGIN
    SELECT s.SupplierID, s.SupplierName, s.SupplierTIN, s.SupplierFundationDate, p.ProductID, p.ProductSKU,
        p.ProductName, p.ProductLookUp, bp.BiddingProductID, COUNT(*) OVER () AS [Rows]
    FROM [BIDDING].[BiddingOfferSupplier] o
        JOIN [BIDDING].[BiddingProduct] bp ON bp.BiddingProductID = o.BiddingProductID
        JOIN [PRODUCT].[Product] p ON p.ProductID = bp.ProductID
        JOIN [BIDDING].[BiddingSupplier] bs ON bs.BiddingSupplierID = o.BiddingSupplierID
        JOIN [Supplier].[Supplier] s ON s.SupplierID = bs.SupplierID
    WHERE bp.BiddingID = @BiddingID
        AND (bp.ProductID = @ProductID OR NOT EXISTS (SELECT 1 FROM [BIDDING].[BiddingProduct] x
            WHERE x.BiddingID = @BiddingID AND x.ProductID = @ProductID))
    ORDER BY p.ProductSKU, s.SupplierName
    OFFSET (ISNULL(@Page, 1) - 1) * ISNULL(@PageSize, 0) ROWS FETCH NEXT ISNULL(@PageSize, 2147483647) ROWS ONLY;
END
GO
