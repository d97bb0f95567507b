-- Procedures of the Customer schema (tables [CUSTOMER].[...]); conventions as in IFF.sql.

CREATE PROCEDURE [Customer].[prcCustomer_ADD]
    @CustomerID uniqueidentifier = NULL OUTPUT,
    @CustomerTINNumber nvarchar(50),
    @CustomerName nvarchar(200),
    @CorporateSectorID uniqueidentifier,
    @CustomerState bit,
    @IntegrationModeID uniqueidentifier,
    @CustomerViePlatformIntegrationURI nvarchar(500) = NULL
AS
BEGIN
    IF @CustomerID IS NULL OR @CustomerID = '00000000-0000-0000-0000-000000000000' SET @CustomerID = NEWID();
    INSERT INTO [CUSTOMER].[Customer] (CustomerID, CustomerTINNumber, CustomerName, CorporateSectorID, CustomerState, IntegrationModeID, CustomerViePlatformIntegrationURI)
    VALUES (@CustomerID, @CustomerTINNumber, @CustomerName, @CorporateSectorID, @CustomerState, @IntegrationModeID, @CustomerViePlatformIntegrationURI);
END
GO

CREATE PROCEDURE [Customer].[prcCustomer_UPD]
    @CustomerID uniqueidentifier,
    @CustomerTINNumber nvarchar(50),
    @CustomerName nvarchar(200),
    @CorporateSectorID uniqueidentifier,
    @CustomerState bit,
    @IntegrationModeID uniqueidentifier,
    @CustomerViePlatformIntegrationURI nvarchar(500) = NULL
AS
BEGIN
    UPDATE [CUSTOMER].[Customer]
    SET CustomerTINNumber = @CustomerTINNumber, CustomerName = @CustomerName, CorporateSectorID = @CorporateSectorID,
        CustomerState = @CustomerState, IntegrationModeID = @IntegrationModeID,
        CustomerViePlatformIntegrationURI = @CustomerViePlatformIntegrationURI
    WHERE CustomerID = @CustomerID;
END
GO

CREATE PROCEDURE [Customer].[prcCustomer_DEL]
    @CustomerID uniqueidentifier
AS
BEGIN
    DELETE FROM [CUSTOMER].[Customer] WHERE CustomerID = @CustomerID;
END
GO

-- Read by position: ID, TIN, name, sector, state, integration mode, URI.
CREATE PROCEDURE [Customer].[prcGetCustomer]
    @CustomerID uniqueidentifier
AS
BEGIN
    SELECT CustomerID, CustomerTINNumber, CustomerName, CorporateSectorID, CustomerState, IntegrationModeID,
           CustomerViePlatformIntegrationURI
    FROM [CUSTOMER].[Customer] WHERE CustomerID = @CustomerID;
END
GO

CREATE PROCEDURE [Customer].[prcGetCustomerList]
AS
BEGIN
    SELECT CustomerID, CustomerTINNumber, CustomerName, CorporateSectorID, CustomerState, IntegrationModeID,
           CustomerViePlatformIntegrationURI
    FROM [CUSTOMER].[Customer] ORDER BY CustomerName;
END
GO

CREATE PROCEDURE [Customer].[prcGetCustomerPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT CustomerID, CustomerTINNumber, CustomerName, CorporateSectorID, CustomerState, IntegrationModeID,
           CustomerViePlatformIntegrationURI, COUNT(*) OVER () AS [Rows]
    FROM [CUSTOMER].[Customer]
    ORDER BY CustomerName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Customer].[prcCustomerAddress_ADD]
    @CustomerAddressID uniqueidentifier = NULL OUTPUT,
    @CustomerID uniqueidentifier,
    @CustomerAddressDescription nvarchar(200),
    @PurposeID uniqueidentifier,
    @AddressNumber nvarchar(200),
    @CityID uniqueidentifier,
    @PostalCode nvarchar(20) = NULL,
    @CustomerAddressPrincipal bit,
    @PrincipalForContry bit
AS
BEGIN
    IF @CustomerAddressID IS NULL OR @CustomerAddressID = '00000000-0000-0000-0000-000000000000' SET @CustomerAddressID = NEWID();
    INSERT INTO [CUSTOMER].[CustomerAddress] (CustomerAddressID, CustomerID, CustomerAddressDescription, PurposeID, AddressNumber, CityID, PostalCode, CustomerAddressPrincipal, PrincipalForContry)
    VALUES (@CustomerAddressID, @CustomerID, @CustomerAddressDescription, @PurposeID, @AddressNumber, @CityID, @PostalCode, @CustomerAddressPrincipal, @PrincipalForContry);
END
GO

CREATE PROCEDURE [Customer].[prcCustomerAddress_UPD]
    @CustomerAddressID uniqueidentifier,
    @CustomerID uniqueidentifier,
    @CustomerAddressDescription nvarchar(200),
    @PurposeID uniqueidentifier,
    @AddressNumber nvarchar(200),
    @CityID uniqueidentifier,
    @PostalCode nvarchar(20) = NULL,
    @CustomerAddressPrincipal bit,
    @PrincipalForContry bit
AS
BEGIN
    UPDATE [CUSTOMER].[CustomerAddress]
    SET CustomerID = @CustomerID, CustomerAddressDescription = @CustomerAddressDescription, PurposeID = @PurposeID,
        AddressNumber = @AddressNumber, CityID = @CityID, PostalCode = @PostalCode,
        CustomerAddressPrincipal = @CustomerAddressPrincipal, PrincipalForContry = @PrincipalForContry
    WHERE CustomerAddressID = @CustomerAddressID;
END
GO

CREATE PROCEDURE [Customer].[prcCustomerAddress_DEL]
    @CustomerAddressID uniqueidentifier
AS
BEGIN
    DELETE FROM [CUSTOMER].[CustomerAddress] WHERE CustomerAddressID = @CustomerAddressID;
END
GO

-- Read by position: ID, customer, description, purpose, number, city, the two flags, postal code.
CREATE PROCEDURE [Customer].[prcGetCustomerAddress]
    @CustomerAddressID uniqueidentifier
AS
BEGIN
    SELECT CustomerAddressID, CustomerID, CustomerAddressDescription, PurposeID, AddressNumber, CityID,
           CustomerAddressPrincipal, PrincipalForContry, PostalCode
    FROM [CUSTOMER].[CustomerAddress] WHERE CustomerAddressID = @CustomerAddressID;
END
GO

-- Every address, or those of @CustomerId when it is sent; with the customer's and the purpose's names.
CREATE PROCEDURE [Customer].[prcGetCustomerAddressList]
    @CustomerId uniqueidentifier = NULL
AS
BEGIN
    SELECT a.CustomerAddressID, a.CustomerID, c.CustomerName, a.CustomerAddressDescription, a.PurposeID, p.PurposeName,
           a.AddressNumber, a.CityID, a.PostalCode, a.CustomerAddressPrincipal, a.PrincipalForContry
    FROM [CUSTOMER].[CustomerAddress] a
    JOIN [CUSTOMER].[Customer] c ON c.CustomerID = a.CustomerID
    JOIN [IFF].[AdressPurpose] p ON p.PurposeID = a.PurposeID
    WHERE @CustomerId IS NULL OR a.CustomerID = @CustomerId
    ORDER BY a.CustomerAddressDescription;
END
GO

CREATE PROCEDURE [Customer].[prcGetCustomerAddressPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @CustomerId uniqueidentifier = NULL
AS
BEGIN
    SELECT a.CustomerAddressID, a.CustomerID, c.CustomerName, a.CustomerAddressDescription, a.PurposeID, p.PurposeName,
           a.AddressNumber, a.CityID, a.PostalCode, a.CustomerAddressPrincipal, a.PrincipalForContry,
           COUNT(*) OVER () AS [Rows]
    FROM [CUSTOMER].[CustomerAddress] a
    JOIN [CUSTOMER].[Customer] c ON c.CustomerID = a.CustomerID
    JOIN [IFF].[AdressPurpose] p ON p.PurposeID = a.PurposeID
    WHERE @CustomerId IS NULL OR a.CustomerID = @CustomerId
    ORDER BY a.CustomerAddressDescription
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Customer].[prcCustomerContact_ADD]
    @CustomerContactID uniqueidentifier = NULL OUTPUT,
    @CustomerID uniqueidentifier,
    @CustomerContactDecripcion nvarchar(200),
    @ContactTypeID uniqueidentifier,
    @CustomerContactAdress nvarchar(200),
    @CustomerContactNumber nvarchar(50),
    @CustomerContactPrincipal bit
AS
BEGIN
    IF @CustomerContactID IS NULL OR @CustomerContactID = '00000000-0000-0000-0000-000000000000' SET @CustomerContactID = NEWID();
    INSERT INTO [CUSTOMER].[CustomerContact] (CustomerContactID, CustomerID, CustomerContactDecripcion, ContactTypeID, CustomerContactAdress, CustomerContactNumber, CustomerContactPrincipal)
    VALUES (@CustomerContactID, @CustomerID, @CustomerContactDecripcion, @ContactTypeID, @CustomerContactAdress, @CustomerContactNumber, @CustomerContactPrincipal);
END
GO

CREATE PROCEDURE [Customer].[prcCustomerContact_UPD]
    @CustomerContactID uniqueidentifier,
    @CustomerID uniqueidentifier,
    @CustomerContactDecripcion nvarchar(200),
    @ContactTypeID uniqueidentifier,
    @CustomerContactAdress nvarchar(200),
    @CustomerContactNumber nvarchar(50),
    @CustomerContactPrincipal bit
AS
BEGIN
    UPDATE [CUSTOMER].[CustomerContact]
    SET CustomerID = @CustomerID, CustomerContactDecripcion = @CustomerContactDecripcion, ContactTypeID = @ContactTypeID,
        CustomerContactAdress = @CustomerContactAdress, CustomerContactNumber = @CustomerContactNumber,
        CustomerContactPrincipal = @CustomerContactPrincipal
    WHERE CustomerContactID = @CustomerContactID;
END
GO

CREATE PROCEDURE [Customer].[prcCustomerContact_DEL]
    @CustomerContactID uniqueidentifier
AS
BEGIN
    DELETE FROM [CUSTOMER].[CustomerContact] WHERE CustomerContactID = @CustomerContactID;
END
GO

-- Read by position: ID, customer, description, contact type, address, number, principal flag.
CREATE PROCEDURE [Customer].[prcGetCustomerContact]
    @CustomerContactID uniqueidentifier
AS
BEGIN
    SELECT CustomerContactID, CustomerID, CustomerContactDecripcion, ContactTypeID, CustomerContactAdress,
           CustomerContactNumber, CustomerContactPrincipal
    FROM [CUSTOMER].[CustomerContact] WHERE CustomerContactID = @CustomerContactID;
END
GO

-- Shapes chosen: GetList (no @CustomerId) reads the column ContactTypeName as the type's id, while
-- GetListPaginadoById (with @CustomerId) reads it as the type's name, with the customer's name;
-- so without @CustomerId every contact comes with its type id under that name, and with it the
-- customer's contacts come with the type's and the customer's names.
CREATE PROCEDURE [Customer].[prcGetCustomerContactList]
    @CustomerId uniqueidentifier = NULL
AS
BEGIN
    IF @CustomerId IS NULL
        SELECT CustomerContactID, CustomerID, CustomerContactDecripcion, ContactTypeID AS ContactTypeName,
               CustomerContactAdress, CustomerContactNumber, CustomerContactPrincipal
        FROM [CUSTOMER].[CustomerContact]
        ORDER BY CustomerContactDecripcion;
    ELSE
        SELECT k.CustomerContactID, k.CustomerID, c.CustomerName, k.CustomerContactDecripcion, k.ContactTypeID, t.ContactTypeName,
               k.CustomerContactAdress, k.CustomerContactNumber, k.CustomerContactPrincipal
        FROM [CUSTOMER].[CustomerContact] k
        JOIN [CUSTOMER].[Customer] c ON c.CustomerID = k.CustomerID
        JOIN [IFF].[ContactType] t ON t.ContactTypeID = k.ContactTypeID
        WHERE k.CustomerID = @CustomerId
        ORDER BY k.CustomerContactDecripcion;
END
GO

-- The shapes of prcGetCustomerContactList, one page of them, with the total in [Rows].
CREATE PROCEDURE [Customer].[prcGetCustomerContactPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @CustomerId uniqueidentifier = NULL
AS
BEGIN
    IF @CustomerId IS NULL
        SELECT CustomerContactID, CustomerID, CustomerContactDecripcion, ContactTypeID AS ContactTypeName,
               CustomerContactAdress, CustomerContactNumber, CustomerContactPrincipal, COUNT(*) OVER () AS [Rows]
        FROM [CUSTOMER].[CustomerContact]
        ORDER BY CustomerContactDecripcion
        OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
    ELSE
        SELECT k.CustomerContactID, k.CustomerID, c.CustomerName, k.CustomerContactDecripcion, k.ContactTypeID, t.ContactTypeName,
               k.CustomerContactAdress, k.CustomerContactNumber, k.CustomerContactPrincipal, COUNT(*) OVER () AS [Rows]
        FROM [CUSTOMER].[CustomerContact] k
        JOIN [CUSTOMER].[Customer] c ON c.CustomerID = k.CustomerID
        JOIN [IFF].[ContactType] t ON t.ContactTypeID = k.ContactTypeID
        WHERE k.CustomerID = @CustomerId
        ORDER BY k.CustomerContactDecripcion
        OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO
