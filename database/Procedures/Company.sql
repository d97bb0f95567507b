-- Procedures of the Company schema (tables [COMPANY].[...]); conventions as in IFF.sql.

CREATE PROCEDURE [Company].[prcCompanyAddress_ADD]
    @CompanyAddressID uniqueidentifier = NULL OUTPUT,
    @CompanyID uniqueidentifier,
    @CompanyAddressDescription nvarchar(200),
    @PurposeID uniqueidentifier,
    @AddressNumber nvarchar(200),
    @CityID uniqueidentifier,
    @PostalCode nvarchar(20) = NULL,
    @CompanyAddressPrincipal bit,
    @PrincipalForContry bit
AS
BEGIN
    IF @CompanyAddressID IS NULL OR @CompanyAddressID = '00000000-0000-0000-0000-000000000000' SET @CompanyAddressID = NEWID();
    INSERT INTO [COMPANY].[CompanyAddress] (CompanyAddressID, CompanyID, CompanyAddressDescription, PurposeID, AddressNumber, CityID, PostalCode, CompanyAddressPrincipal, PrincipalForContry)
    VALUES (@CompanyAddressID, @CompanyID, @CompanyAddressDescription, @PurposeID, @AddressNumber, @CityID, @PostalCode, @CompanyAddressPrincipal, @PrincipalForContry);
END
GO

CREATE PROCEDURE [Company].[prcCompanyAddress_UPD]
    @CompanyAddressID uniqueidentifier,
    @CompanyID uniqueidentifier,
    @CompanyAddressDescription nvarchar(200),
    @PurposeID uniqueidentifier,
    @AddressNumber nvarchar(200),
    @CityID uniqueidentifier,
    @PostalCode nvarchar(20) = NULL,
    @CompanyAddressPrincipal bit,
    @PrincipalForContry bit
AS
BEGIN
    UPDATE [COMPANY].[CompanyAddress]
    SET CompanyID = @CompanyID, CompanyAddressDescription = @CompanyAddressDescription, PurposeID = @PurposeID,
        AddressNumber = @AddressNumber, CityID = @CityID, PostalCode = @PostalCode,
        CompanyAddressPrincipal = @CompanyAddressPrincipal, PrincipalForContry = @PrincipalForContry
    WHERE CompanyAddressID = @CompanyAddressID;
END
GO

CREATE PROCEDURE [Company].[prcCompanyAddress_DEL]
    @CompanyAddressID uniqueidentifier
AS
BEGIN
    DELETE FROM [COMPANY].[CompanyAddress] WHERE CompanyAddressID = @CompanyAddressID;
END
GO

-- Read by position: ID, CompanyID, description, purpose, number, city, the two flags, postal code.
CREATE PROCEDURE [Company].[prcGetCompanyAddress]
    @CompanyAddressID uniqueidentifier
AS
BEGIN
    SELECT CompanyAddressID, CompanyID, CompanyAddressDescription, PurposeID, AddressNumber, CityID,
           CompanyAddressPrincipal, PrincipalForContry, PostalCode
    FROM [COMPANY].[CompanyAddress] WHERE CompanyAddressID = @CompanyAddressID;
END
GO

CREATE PROCEDURE [Company].[prcGetCompanyAddressList]
AS
BEGIN
    SELECT CompanyAddressID, CompanyID, CompanyAddressDescription, PurposeID, AddressNumber, CityID,
           PostalCode, CompanyAddressPrincipal, PrincipalForContry
    FROM [COMPANY].[CompanyAddress] ORDER BY CompanyAddressDescription;
END
GO

CREATE PROCEDURE [Company].[prcGetCompanyAddressPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT CompanyAddressID, CompanyID, CompanyAddressDescription, PurposeID, AddressNumber, CityID,
           PostalCode, CompanyAddressPrincipal, PrincipalForContry, COUNT(*) OVER () AS [Rows]
    FROM [COMPANY].[CompanyAddress]
    ORDER BY CompanyAddressDescription
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- Read by position: ID, description, purpose, number, city, postal code, the two flags, CompanyID.
CREATE PROCEDURE [Company].[prcGetCompanyAddressListByCompany]
    @CompanyID uniqueidentifier
AS
BEGIN
    SELECT CompanyAddressID, CompanyAddressDescription, PurposeID, AddressNumber, CityID, PostalCode,
           CompanyAddressPrincipal, PrincipalForContry, CompanyID
    FROM [COMPANY].[CompanyAddress] WHERE CompanyID = @CompanyID ORDER BY CompanyAddressDescription;
END
GO

CREATE PROCEDURE [Company].[prcGetCompanyAddressListByCompanyPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @CompanyID uniqueidentifier
AS
BEGIN
    SELECT CompanyAddressID, CompanyAddressDescription, PurposeID, AddressNumber, CityID, PostalCode,
           CompanyAddressPrincipal, PrincipalForContry, CompanyID, COUNT(*) OVER () AS [Rows]
    FROM [COMPANY].[CompanyAddress] WHERE CompanyID = @CompanyID
    ORDER BY CompanyAddressDescription
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Company].[prcCompanyContact_ADD]
    @CompanyContactID uniqueidentifier = NULL OUTPUT,
    @CompanyID uniqueidentifier,
    @CompanyContactDecripcion nvarchar(200),
    @ContactTypeID uniqueidentifier,
    @CompanyContactAdress nvarchar(200),
    @CompanyContactNumber nvarchar(50),
    @CompanyContactPrincipal bit
AS
BEGIN
    IF @CompanyContactID IS NULL OR @CompanyContactID = '00000000-0000-0000-0000-000000000000' SET @CompanyContactID = NEWID();
    INSERT INTO [COMPANY].[CompanyContact] (CompanyContactID, CompanyID, CompanyContactDecripcion, ContactTypeID, CompanyContactAdress, CompanyContactNumber, CompanyContactPrincipal)
    VALUES (@CompanyContactID, @CompanyID, @CompanyContactDecripcion, @ContactTypeID, @CompanyContactAdress, @CompanyContactNumber, @CompanyContactPrincipal);
END
GO

CREATE PROCEDURE [Company].[prcCompanyContact_UPD]
    @CompanyContactID uniqueidentifier,
    @CompanyID uniqueidentifier,
    @CompanyContactDecripcion nvarchar(200),
    @ContactTypeID uniqueidentifier,
    @CompanyContactAdress nvarchar(200),
    @CompanyContactNumber nvarchar(50),
    @CompanyContactPrincipal bit
AS
BEGIN
    UPDATE [COMPANY].[CompanyContact]
    SET CompanyID = @CompanyID, CompanyContactDecripcion = @CompanyContactDecripcion, ContactTypeID = @ContactTypeID,
        CompanyContactAdress = @CompanyContactAdress, CompanyContactNumber = @CompanyContactNumber,
        CompanyContactPrincipal = @CompanyContactPrincipal
    WHERE CompanyContactID = @CompanyContactID;
END
GO

CREATE PROCEDURE [Company].[prcCompanyContact_DEL]
    @CompanyContactID uniqueidentifier
AS
BEGIN
    DELETE FROM [COMPANY].[CompanyContact] WHERE CompanyContactID = @CompanyContactID;
END
GO

-- Read by position: ID, CompanyID, description, contact type, address, number, principal flag.
CREATE PROCEDURE [Company].[prcGetCompanyContact]
    @CompanyContactID uniqueidentifier
AS
BEGIN
    SELECT CompanyContactID, CompanyID, CompanyContactDecripcion, ContactTypeID, CompanyContactAdress,
           CompanyContactNumber, CompanyContactPrincipal
    FROM [COMPANY].[CompanyContact] WHERE CompanyContactID = @CompanyContactID;
END
GO

CREATE PROCEDURE [Company].[prcGetCompanyContactList]
AS
BEGIN
    SELECT CompanyContactID, CompanyID, CompanyContactDecripcion, ContactTypeID, CompanyContactAdress,
           CompanyContactNumber, CompanyContactPrincipal
    FROM [COMPANY].[CompanyContact] ORDER BY CompanyContactDecripcion;
END
GO

CREATE PROCEDURE [Company].[prcGetCompanyContactPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT CompanyContactID, CompanyID, CompanyContactDecripcion, ContactTypeID, CompanyContactAdress,
           CompanyContactNumber, CompanyContactPrincipal, COUNT(*) OVER () AS [Rows]
    FROM [COMPANY].[CompanyContact]
    ORDER BY CompanyContactDecripcion
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- Read by position: ID, description, contact type, address, number, principal flag, CompanyID.
CREATE PROCEDURE [Company].[prcGetCompanyContactListByCompany]
    @CompanyID uniqueidentifier
AS
BEGIN
    SELECT CompanyContactID, CompanyContactDecripcion, ContactTypeID, CompanyContactAdress,
           CompanyContactNumber, CompanyContactPrincipal, CompanyID
    FROM [COMPANY].[CompanyContact] WHERE CompanyID = @CompanyID ORDER BY CompanyContactDecripcion;
END
GO

CREATE PROCEDURE [Company].[prcGetCompanyContactListByCompanyPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @CompanyID uniqueidentifier
AS
BEGIN
    SELECT CompanyContactID, CompanyContactDecripcion, ContactTypeID, CompanyContactAdress,
           CompanyContactNumber, CompanyContactPrincipal, CompanyID, COUNT(*) OVER () AS [Rows]
    FROM [COMPANY].[CompanyContact] WHERE CompanyID = @CompanyID
    ORDER BY CompanyContactDecripcion
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- Company-supplier links belong to the company in the session context; a new link is active
-- (CompanySupplierState 1).
CREATE PROCEDURE [Company].[prcCompanySupplier_ADD]
    @CompanySupplierID uniqueidentifier = NULL,
    @SupplierID uniqueidentifier
AS
BEGIN
    IF @CompanySupplierID IS NULL OR @CompanySupplierID = '00000000-0000-0000-0000-000000000000' SET @CompanySupplierID = NEWID();
    INSERT INTO [COMPANY].[CompanySupplier] (CompanySupplierID, CompanyID, SupplierID, CompanySupplierState)
    VALUES (@CompanySupplierID, SESSION_CONTEXT(N'CompanyID'), @SupplierID, 1);
END
GO

CREATE PROCEDURE [Company].[prcCompanySupplier_UPD]
    @CompanySupplierID uniqueidentifier,
    @CompanySupplierState bit
AS
BEGIN
    UPDATE [COMPANY].[CompanySupplier] SET CompanySupplierState = @CompanySupplierState WHERE CompanySupplierID = @CompanySupplierID;
END
GO

CREATE PROCEDURE [Company].[prcGetCompanySupplier]
    @CompanySupplierID uniqueidentifier
AS
BEGIN
    SELECT cs.CompanySupplierID, s.SupplierID, s.SupplierName, s.SupplierTIN, s.SupplierFundationDate, s.SupplierEmployeesNumber,
        s.SupplierNegotiableRates, s.SupplierDeadlinesFlexibility, s.SupplierChangeQuantityFlexibility,
        s.AcknowledgmentID, a.AcknowledgmentName, s.SalesExperienceID, e.SalesExperienceVolume, cs.CompanySupplierState
    FROM [COMPANY].[CompanySupplier] cs
    JOIN [Supplier].[Supplier] s ON s.SupplierID = cs.SupplierID
    JOIN [IFF].[Acknowledgment] a ON a.AcknowledgmentID = s.AcknowledgmentID
    JOIN [IFF].[SalesExperience] e ON e.SalesExperienceID = s.SalesExperienceID
    WHERE cs.CompanySupplierID = @CompanySupplierID;
END
GO

-- The session company's active suppliers that hold a category (Supplier.SupplierCategory): with
-- @BiddingID, one of that bidding's categories (BIDDING.BiddingCategory); with the empty Guid (the
-- default GetSupplierActiveByCategory sends), any. @Usuario and @Entidad are taken and filter nothing.
CREATE PROCEDURE [Company].[prcGetSupplierActiveByCategory]
    @Page int = 1,
    @PageSize int = 10,
    @Usuario uniqueidentifier = NULL,
    @Entidad nvarchar(200) = NULL,
    @BiddingID uniqueidentifier = NULL
AS
BEGIN
    IF @BiddingID IS NULL OR @BiddingID = '00000000-0000-0000-0000-000000000000'
        SELECT s.SupplierID, s.SupplierName
        FROM [COMPANY].[CompanySupplier] cs
        JOIN [Supplier].[Supplier] s ON s.SupplierID = cs.SupplierID
        WHERE cs.CompanyID = SESSION_CONTEXT(N'CompanyID') AND cs.CompanySupplierState = 1
          AND EXISTS (SELECT 1 FROM [Supplier].[SupplierCategory] sc WHERE sc.SupplierID = s.SupplierID)
        ORDER BY s.SupplierName;
    ELSE
        SELECT s.SupplierID, s.SupplierName
        FROM [COMPANY].[CompanySupplier] cs
        JOIN [Supplier].[Supplier] s ON s.SupplierID = cs.SupplierID
        WHERE cs.CompanyID = SESSION_CONTEXT(N'CompanyID') AND cs.CompanySupplierState = 1
          AND EXISTS (SELECT 1 FROM [Supplier].[SupplierCategory] sc JOIN [BIDDING].[BiddingCategory] bc ON bc.CategoryID = sc.CategoryID
                      WHERE sc.SupplierID = s.SupplierID AND bc.BiddingID = @BiddingID)
        ORDER BY s.SupplierName;
END
GO

-- The session company's suppliers in the state @CompanySupplierState. @TypeFilter, which
-- GetCompanySupplierByState sets from the grid's filter, orders them by TIN ('nit') or by name
-- ('name'). @DeleteSupplier and @BCSupplier are taken and filter nothing.
CREATE PROCEDURE [Company].[prcGetCompanySupplierByStateList]
    @CompanySupplierState bit,
    @TypeFilter nvarchar(10) = N'name',
    @DeleteSupplier bit = 0,
    @BCSupplier nvarchar(50) = NULL
AS
BEGIN
    SELECT cs.CompanySupplierID, cs.CompanySupplierState, s.SupplierID, s.SupplierName, s.SupplierTIN
    FROM [COMPANY].[CompanySupplier] cs
    JOIN [Supplier].[Supplier] s ON s.SupplierID = cs.SupplierID
    WHERE cs.CompanyID = SESSION_CONTEXT(N'CompanyID') AND cs.CompanySupplierState = @CompanySupplierState
    ORDER BY CASE WHEN @TypeFilter = N'nit' THEN s.SupplierTIN ELSE s.SupplierName END;
END
GO

CREATE PROCEDURE [Company].[prcGetCompanySupplierByStatePaginado]
    @Page int = 1,
    @PageSize int = 10,
    @CompanySupplierState bit,
    @TypeFilter nvarchar(10) = N'name',
    @DeleteSupplier bit = 0,
    @BCSupplier nvarchar(50) = NULL
AS
BEGIN
    SELECT cs.CompanySupplierID, cs.CompanySupplierState, s.SupplierID, s.SupplierName, s.SupplierTIN, COUNT(*) OVER () AS [Rows]
    FROM [COMPANY].[CompanySupplier] cs
    JOIN [Supplier].[Supplier] s ON s.SupplierID = cs.SupplierID
    WHERE cs.CompanyID = SESSION_CONTEXT(N'CompanyID') AND cs.CompanySupplierState = @CompanySupplierState
    ORDER BY CASE WHEN @TypeFilter = N'nit' THEN s.SupplierTIN ELSE s.SupplierName END
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO
