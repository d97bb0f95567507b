-- Procedures of the Supplier schema (see IFF.sql for the conventions every schema's file follows).
-- A supplier's years in business (SupplierTrayectory) are the whole years from its founding date to
-- today, written as SupplierData.GetTrayectory writes them.

CREATE PROCEDURE [Supplier].[prcSupplier_ADD]
    @SupplierID uniqueidentifier = NULL OUTPUT,
    @SupplierName nvarchar(200),
    @SupplierTIN nvarchar(50),
    @SupplierFundationDate datetime = NULL,
    @SalesExperienceID uniqueidentifier,
    @SupplierEmployeesNumber int,
    @AcknowledgmentID uniqueidentifier,
    @SupplierNegotiableRates bit,
    @SupplierDeadlinesFlexibility bit,
    @SupplierChangeQuantityFlexibility bit
AS
BEGIN
    IF @SupplierID IS NULL OR @SupplierID = '00000000-0000-0000-0000-000000000000' SET @SupplierID = NEWID();
    INSERT INTO [Supplier].[Supplier] (SupplierID, SupplierName, SupplierTIN, SupplierFundationDate, SalesExperienceID, SupplierEmployeesNumber, AcknowledgmentID, SupplierNegotiableRates, SupplierDeadlinesFlexibility, SupplierChangeQuantityFlexibility)
    VALUES (@SupplierID, @SupplierName, @SupplierTIN, @SupplierFundationDate, @SalesExperienceID, @SupplierEmployeesNumber, @AcknowledgmentID, @SupplierNegotiableRates, @SupplierDeadlinesFlexibility, @SupplierChangeQuantityFlexibility);
END
GO

CREATE PROCEDURE [Supplier].[prcSupplier_UPD]
    @SupplierID uniqueidentifier,
    @SupplierName nvarchar(200),
    @SupplierTIN nvarchar(50),
    @SupplierFundationDate datetime = NULL,
    @SalesExperienceID uniqueidentifier,
    @SupplierEmployeesNumber int,
    @AcknowledgmentID uniqueidentifier,
    @SupplierNegotiableRates bit,
    @SupplierDeadlinesFlexibility bit,
    @SupplierChangeQuantityFlexibility bit
AS
BEGIN
    UPDATE [Supplier].[Supplier]
    SET SupplierName = @SupplierName, SupplierTIN = @SupplierTIN, SupplierFundationDate = @SupplierFundationDate,
        SalesExperienceID = @SalesExperienceID, SupplierEmployeesNumber = @SupplierEmployeesNumber, AcknowledgmentID = @AcknowledgmentID,
        SupplierNegotiableRates = @SupplierNegotiableRates, SupplierDeadlinesFlexibility = @SupplierDeadlinesFlexibility,
        SupplierChangeQuantityFlexibility = @SupplierChangeQuantityFlexibility
    WHERE SupplierID = @SupplierID;
END
GO

CREATE PROCEDURE [Supplier].[prcSupplier_DEL]
    @SupplierID uniqueidentifier
AS
BEGIN
    DELETE FROM [Supplier].[Supplier] WHERE SupplierID = @SupplierID;
END
GO

CREATE PROCEDURE [Supplier].[prcGetSupplier]
    @SupplierID uniqueidentifier
AS
BEGIN
    DECLARE @Today nvarchar(30) = CONVERT(nvarchar(30), GETDATE(), 120);
    SELECT s.SupplierID, s.SupplierName, s.SupplierTIN, s.SupplierFundationDate,
        s.SalesExperienceID, e.SalesExperienceVolume, e.SalesExperienceWeight,
        N'                 ' + CAST(CAST(SUBSTRING(@Today, 1, 4) AS int) - CAST(SUBSTRING(CONVERT(nvarchar(30), s.SupplierFundationDate, 120), 1, 4) AS int)
            - CASE WHEN SUBSTRING(@Today, 6, 5) < SUBSTRING(CONVERT(nvarchar(30), s.SupplierFundationDate, 120), 6, 5) THEN 1 ELSE 0 END AS nvarchar(10)) + N' Año(s)' AS SupplierTrayectory,
        s.AcknowledgmentID, a.AcknowledgmentName, a.AcknowledgmentWeight,
        s.SupplierEmployeesNumber, s.SupplierNegotiableRates, s.SupplierDeadlinesFlexibility, s.SupplierChangeQuantityFlexibility
    FROM [Supplier].[Supplier] s
    JOIN [IFF].[SalesExperience] e ON e.SalesExperienceID = s.SalesExperienceID
    JOIN [IFF].[Acknowledgment] a ON a.AcknowledgmentID = s.AcknowledgmentID
    WHERE s.SupplierID = @SupplierID;
END
GO

CREATE PROCEDURE [Supplier].[prcGetSupplierByTIN]
    @TIN nvarchar(50)
AS
BEGIN
    SELECT SupplierID, SupplierName, SupplierTIN, SupplierFundationDate FROM [Supplier].[Supplier] WHERE SupplierTIN = @TIN;
END
GO

-- @aprobado: NULL lists every supplier; 1 the suppliers that some company has linked and keeps
-- active (COMPANY.CompanySupplier with CompanySupplierState = 1), 0 the others.
CREATE PROCEDURE [Supplier].[prcGetSupplierList]
    @aprobado bit = NULL
AS
BEGIN
    SELECT s.SupplierID, s.SupplierName, s.SupplierTIN, s.SupplierFundationDate, s.SalesExperienceID, e.SalesExperienceVolume,
        s.AcknowledgmentID, a.AcknowledgmentName, s.SupplierEmployeesNumber, s.SupplierNegotiableRates, s.SupplierDeadlinesFlexibility, s.SupplierChangeQuantityFlexibility
    FROM [Supplier].[Supplier] s
    JOIN [IFF].[SalesExperience] e ON e.SalesExperienceID = s.SalesExperienceID
    JOIN [IFF].[Acknowledgment] a ON a.AcknowledgmentID = s.AcknowledgmentID
    WHERE @aprobado IS NULL
       OR @aprobado = CASE WHEN EXISTS (SELECT 1 FROM [COMPANY].[CompanySupplier] cs WHERE cs.SupplierID = s.SupplierID AND cs.CompanySupplierState = 1) THEN 1 ELSE 0 END
    ORDER BY s.SupplierName;
END
GO

CREATE PROCEDURE [Supplier].[prcGetSupplierPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @aprobado bit = NULL
AS
BEGIN
    SELECT s.SupplierID, s.SupplierName, s.SupplierTIN, s.SupplierFundationDate, s.SalesExperienceID, e.SalesExperienceVolume,
        s.AcknowledgmentID, a.AcknowledgmentName, s.SupplierEmployeesNumber, s.SupplierNegotiableRates, s.SupplierDeadlinesFlexibility, s.SupplierChangeQuantityFlexibility,
        COUNT(*) OVER () AS [Rows]
    FROM [Supplier].[Supplier] s
    JOIN [IFF].[SalesExperience] e ON e.SalesExperienceID = s.SalesExperienceID
    JOIN [IFF].[Acknowledgment] a ON a.AcknowledgmentID = s.AcknowledgmentID
    WHERE @aprobado IS NULL
       OR @aprobado = CASE WHEN EXISTS (SELECT 1 FROM [COMPANY].[CompanySupplier] cs WHERE cs.SupplierID = s.SupplierID AND cs.CompanySupplierState = 1) THEN 1 ELSE 0 END
    ORDER BY s.SupplierName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The supplier group of GetListByIdOptionTwo is a city: the suppliers with an address in it.
CREATE PROCEDURE [Supplier].[prcGetSupplierListBySupplierGroup]
    @SupplierGroupID uniqueidentifier
AS
BEGIN
    SELECT s.SupplierID, s.SupplierName, s.SupplierTIN, s.SupplierFundationDate, s.SalesExperienceID, e.SalesExperienceVolume,
        s.AcknowledgmentID, a.AcknowledgmentName, s.SupplierEmployeesNumber, s.SupplierNegotiableRates, s.SupplierDeadlinesFlexibility, s.SupplierChangeQuantityFlexibility
    FROM [Supplier].[Supplier] s
    JOIN [IFF].[SalesExperience] e ON e.SalesExperienceID = s.SalesExperienceID
    JOIN [IFF].[Acknowledgment] a ON a.AcknowledgmentID = s.AcknowledgmentID
    WHERE EXISTS (SELECT 1 FROM [Supplier].[SupplierAddress] d WHERE d.SupplierID = s.SupplierID AND d.CityID = @SupplierGroupID)
    ORDER BY s.SupplierName;
END
GO

CREATE PROCEDURE [Supplier].[prcGetSupplierBySupplierGroupPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SupplierGroupID uniqueidentifier
AS
BEGIN
    SELECT s.SupplierID, s.SupplierName, s.SupplierTIN, s.SupplierFundationDate, s.SalesExperienceID, e.SalesExperienceVolume,
        s.AcknowledgmentID, a.AcknowledgmentName, s.SupplierEmployeesNumber, s.SupplierNegotiableRates, s.SupplierDeadlinesFlexibility, s.SupplierChangeQuantityFlexibility,
        COUNT(*) OVER () AS [Rows]
    FROM [Supplier].[Supplier] s
    JOIN [IFF].[SalesExperience] e ON e.SalesExperienceID = s.SalesExperienceID
    JOIN [IFF].[Acknowledgment] a ON a.AcknowledgmentID = s.AcknowledgmentID
    WHERE EXISTS (SELECT 1 FROM [Supplier].[SupplierAddress] d WHERE d.SupplierID = s.SupplierID AND d.CityID = @SupplierGroupID)
    ORDER BY s.SupplierName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Supplier].[prcSupplierAddress_ADD]
    @SupplierAddressID uniqueidentifier = NULL OUTPUT,
    @SupplierID uniqueidentifier,
    @SupplierAddressDescription nvarchar(200),
    @PurposeID uniqueidentifier,
    @AddressNumber nvarchar(50),
    @CityID uniqueidentifier,
    @PostalCode nvarchar(20) = NULL,
    @SupplierAddressPrincipal bit,
    @PrincipalForContry bit
AS
BEGIN
    IF @SupplierAddressID IS NULL OR @SupplierAddressID = '00000000-0000-0000-0000-000000000000' SET @SupplierAddressID = NEWID();
    INSERT INTO [Supplier].[SupplierAddress] (SupplierAddressID, SupplierID, SupplierAddressDescription, PurposeID, AddressNumber, CityID, PostalCode, SupplierAddressPrincipal, PrincipalForContry)
    VALUES (@SupplierAddressID, @SupplierID, @SupplierAddressDescription, @PurposeID, @AddressNumber, @CityID, @PostalCode, @SupplierAddressPrincipal, @PrincipalForContry);
END
GO

CREATE PROCEDURE [Supplier].[prcSupplierAddress_UPD]
    @SupplierAddressID uniqueidentifier,
    @SupplierID uniqueidentifier,
    @SupplierAddressDescription nvarchar(200),
    @PurposeID uniqueidentifier,
    @AddressNumber nvarchar(50),
    @CityID uniqueidentifier,
    @PostalCode nvarchar(20) = NULL,
    @SupplierAddressPrincipal bit,
    @PrincipalForContry bit
AS
BEGIN
    UPDATE [Supplier].[SupplierAddress]
    SET SupplierID = @SupplierID, SupplierAddressDescription = @SupplierAddressDescription, PurposeID = @PurposeID, AddressNumber = @AddressNumber,
        CityID = @CityID, PostalCode = @PostalCode, SupplierAddressPrincipal = @SupplierAddressPrincipal, PrincipalForContry = @PrincipalForContry
    WHERE SupplierAddressID = @SupplierAddressID;
END
GO

CREATE PROCEDURE [Supplier].[prcSupplierAddress_DEL]
    @SupplierAddressID uniqueidentifier
AS
BEGIN
    DELETE FROM [Supplier].[SupplierAddress] WHERE SupplierAddressID = @SupplierAddressID;
END
GO

CREATE PROCEDURE [Supplier].[prcGetSupplierAddress]
    @SupplierAddressID uniqueidentifier
AS
BEGIN
    SELECT SupplierAddressID, SupplierID, SupplierAddressDescription, PurposeID, AddressNumber, CityID, SupplierAddressPrincipal, PrincipalForContry, PostalCode
    FROM [Supplier].[SupplierAddress] WHERE SupplierAddressID = @SupplierAddressID;
END
GO

-- @SupplierId NULL lists every address, otherwise one supplier's.
CREATE PROCEDURE [Supplier].[prcGetSupplierAddressList]
    @SupplierId uniqueidentifier = NULL
AS
BEGIN
    SELECT d.SupplierAddressID, d.SupplierID, d.SupplierAddressDescription, d.PurposeID, p.PurposeName, d.AddressNumber, d.CityID, d.PostalCode,
        d.SupplierAddressPrincipal, d.PrincipalForContry
    FROM [Supplier].[SupplierAddress] d
    JOIN [IFF].[AdressPurpose] p ON p.PurposeID = d.PurposeID
    WHERE @SupplierId IS NULL OR d.SupplierID = @SupplierId
    ORDER BY d.SupplierAddressDescription;
END
GO

CREATE PROCEDURE [Supplier].[prcGetSupplierAddressPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SupplierId uniqueidentifier = NULL
AS
BEGIN
    SELECT d.SupplierAddressID, d.SupplierID, d.SupplierAddressDescription, d.PurposeID, p.PurposeName, d.AddressNumber, d.CityID, d.PostalCode,
        d.SupplierAddressPrincipal, d.PrincipalForContry, COUNT(*) OVER () AS [Rows]
    FROM [Supplier].[SupplierAddress] d
    JOIN [IFF].[AdressPurpose] p ON p.PurposeID = d.PurposeID
    WHERE @SupplierId IS NULL OR d.SupplierID = @SupplierId
    ORDER BY d.SupplierAddressDescription
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Supplier].[prcSupplierCategory_ADD]
    @SupplierCategoryID uniqueidentifier = NULL OUTPUT,
    @SupplierID uniqueidentifier,
    @CategoryID uniqueidentifier
AS
BEGIN
    IF @SupplierCategoryID IS NULL OR @SupplierCategoryID = '00000000-0000-0000-0000-000000000000' SET @SupplierCategoryID = NEWID();
    INSERT INTO [Supplier].[SupplierCategory] (SupplierCategoryID, SupplierID, CategoryID) VALUES (@SupplierCategoryID, @SupplierID, @CategoryID);
END
GO

CREATE PROCEDURE [Supplier].[prcSupplierCategory_UPD]
    @SupplierCategoryID uniqueidentifier,
    @SupplierID uniqueidentifier,
    @CategoryID uniqueidentifier
AS
BEGIN
    UPDATE [Supplier].[SupplierCategory] SET SupplierID = @SupplierID, CategoryID = @CategoryID WHERE SupplierCategoryID = @SupplierCategoryID;
END
GO

CREATE PROCEDURE [Supplier].[prcSupplierCategory_DEL]
    @SupplierCategoryID uniqueidentifier
AS
BEGIN
    DELETE FROM [Supplier].[SupplierCategory] WHERE SupplierCategoryID = @SupplierCategoryID;
END
GO

CREATE PROCEDURE [Supplier].[prcGetSupplierCategory]
    @SupplierCategoryID uniqueidentifier
AS
BEGIN
    SELECT SupplierCategoryID, SupplierID, CategoryID FROM [Supplier].[SupplierCategory] WHERE SupplierCategoryID = @SupplierCategoryID;
END
GO

CREATE PROCEDURE [Supplier].[prcGetSupplierCategoryList]
AS
BEGIN
    SELECT SupplierCategoryID, SupplierID, CategoryID FROM [Supplier].[SupplierCategory];
END
GO

CREATE PROCEDURE [Supplier].[prcGetSupplierCategoryPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT SupplierCategoryID, SupplierID, CategoryID, COUNT(*) OVER () AS [Rows]
    FROM [Supplier].[SupplierCategory]
    ORDER BY SupplierCategoryID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Supplier].[prcGetSupplierCategoryBySupplier]
    @SupplierID uniqueidentifier
AS
BEGIN
    SELECT sc.SupplierCategoryID, sc.SupplierID, sc.CategoryID, c.CategoryName
    FROM [Supplier].[SupplierCategory] sc
    JOIN [IFF].[Category] c ON c.CategoryID = sc.CategoryID
    WHERE sc.SupplierID = @SupplierID
    ORDER BY c.CategoryName;
END
GO

CREATE PROCEDURE [Supplier].[prcGetSupplierCategoryPaginadoBySupplier]
    @Page int = 1,
    @PageSize int = 10,
    @SupplierID uniqueidentifier
AS
BEGIN
    SELECT sc.SupplierCategoryID, sc.SupplierID, sc.CategoryID, c.CategoryName, COUNT(*) OVER () AS [Rows]
    FROM [Supplier].[SupplierCategory] sc
    JOIN [IFF].[Category] c ON c.CategoryID = sc.CategoryID
    WHERE sc.SupplierID = @SupplierID
    ORDER BY c.CategoryName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Supplier].[prcSupplierCertification_ADD]
    @SupplierCertificationID uniqueidentifier = NULL OUTPUT,
    @SupplierID uniqueidentifier,
    @CertificationID uniqueidentifier,
    @SupplierCertificationValidity datetime
AS
BEGIN
    IF @SupplierCertificationID IS NULL OR @SupplierCertificationID = '00000000-0000-0000-0000-000000000000' SET @SupplierCertificationID = NEWID();
    INSERT INTO [Supplier].[SupplierCertification] (SupplierCertificationID, SupplierID, CertificationID, SupplierCertificationValidity)
    VALUES (@SupplierCertificationID, @SupplierID, @CertificationID, @SupplierCertificationValidity);
END
GO

CREATE PROCEDURE [Supplier].[prcSupplierCertification_UPD]
    @SupplierCertificationID uniqueidentifier,
    @SupplierID uniqueidentifier,
    @CertificationID uniqueidentifier,
    @SupplierCertificationValidity datetime
AS
BEGIN
    UPDATE [Supplier].[SupplierCertification]
    SET SupplierID = @SupplierID, CertificationID = @CertificationID, SupplierCertificationValidity = @SupplierCertificationValidity
    WHERE SupplierCertificationID = @SupplierCertificationID;
END
GO

CREATE PROCEDURE [Supplier].[prcSupplierCertification_DEL]
    @SupplierCertificationID uniqueidentifier
AS
BEGIN
    DELETE FROM [Supplier].[SupplierCertification] WHERE SupplierCertificationID = @SupplierCertificationID;
END
GO

CREATE PROCEDURE [Supplier].[prcGetSupplierCertification]
    @SupplierCertificationID uniqueidentifier
AS
BEGIN
    SELECT SupplierCertificationID, SupplierID, CertificationID, SupplierCertificationValidity
    FROM [Supplier].[SupplierCertification] WHERE SupplierCertificationID = @SupplierCertificationID;
END
GO

-- The full lists name the supplier's ID "Supplier", as SupplierCertificationData.GetList reads it.
CREATE PROCEDURE [Supplier].[prcGetSupplierCertificationList]
AS
BEGIN
    SELECT SupplierCertificationID, SupplierID AS Supplier, CertificationID, SupplierCertificationValidity
    FROM [Supplier].[SupplierCertification];
END
GO

CREATE PROCEDURE [Supplier].[prcGetSupplierCertificationPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT SupplierCertificationID, SupplierID AS Supplier, CertificationID, SupplierCertificationValidity, COUNT(*) OVER () AS [Rows]
    FROM [Supplier].[SupplierCertification]
    ORDER BY SupplierCertificationID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Supplier].[prcGetSupplierCertificationBySupplierList]
    @SupplierID uniqueidentifier
AS
BEGIN
    SELECT sc.SupplierCertificationID, sc.SupplierID, sc.CertificationID, c.CertificationName, sc.SupplierCertificationValidity
    FROM [Supplier].[SupplierCertification] sc
    JOIN [IFF].[Certification] c ON c.CertificationID = sc.CertificationID
    WHERE sc.SupplierID = @SupplierID
    ORDER BY c.CertificationName;
END
GO

CREATE PROCEDURE [Supplier].[prcGetSupplierCertificationBySupplierPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SupplierID uniqueidentifier
AS
BEGIN
    SELECT sc.SupplierCertificationID, sc.SupplierID, sc.CertificationID, c.CertificationName, sc.SupplierCertificationValidity, COUNT(*) OVER () AS [Rows]
    FROM [Supplier].[SupplierCertification] sc
    JOIN [IFF].[Certification] c ON c.CertificationID = sc.CertificationID
    WHERE sc.SupplierID = @SupplierID
    ORDER BY c.CertificationName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Supplier].[prcSupplierContact_ADD]
    @SupplierContactID uniqueidentifier = NULL OUTPUT,
    @SupplierID uniqueidentifier,
    @SupplierContactDecripcion nvarchar(200),
    @ContactTypeID uniqueidentifier,
    @SupplierContactAdress nvarchar(200),
    @SupplierContactNumber nvarchar(50),
    @SupplierContactPrincipal bit
AS
BEGIN
    IF @SupplierContactID IS NULL OR @SupplierContactID = '00000000-0000-0000-0000-000000000000' SET @SupplierContactID = NEWID();
    INSERT INTO [Supplier].[SupplierContact] (SupplierContactID, SupplierID, SupplierContactDecripcion, ContactTypeID, SupplierContactAdress, SupplierContactNumber, SupplierContactPrincipal)
    VALUES (@SupplierContactID, @SupplierID, @SupplierContactDecripcion, @ContactTypeID, @SupplierContactAdress, @SupplierContactNumber, @SupplierContactPrincipal);
END
GO

CREATE PROCEDURE [Supplier].[prcSupplierContact_UPD]
    @SupplierContactID uniqueidentifier,
    @SupplierID uniqueidentifier,
    @SupplierContactDecripcion nvarchar(200),
    @ContactTypeID uniqueidentifier,
    @SupplierContactAdress nvarchar(200),
    @SupplierContactNumber nvarchar(50),
    @SupplierContactPrincipal bit
AS
BEGIN
    UPDATE [Supplier].[SupplierContact]
    SET SupplierID = @SupplierID, SupplierContactDecripcion = @SupplierContactDecripcion, ContactTypeID = @ContactTypeID,
        SupplierContactAdress = @SupplierContactAdress, SupplierContactNumber = @SupplierContactNumber, SupplierContactPrincipal = @SupplierContactPrincipal
    WHERE SupplierContactID = @SupplierContactID;
END
GO

CREATE PROCEDURE [Supplier].[prcSupplierContact_DEL]
    @SupplierContactID uniqueidentifier
AS
BEGIN
    DELETE FROM [Supplier].[SupplierContact] WHERE SupplierContactID = @SupplierContactID;
END
GO

CREATE PROCEDURE [Supplier].[prcGetSupplierContact]
    @SupplierContactID uniqueidentifier
AS
BEGIN
    SELECT SupplierContactID, SupplierID, SupplierContactDecripcion, ContactTypeID, SupplierContactAdress, SupplierContactNumber, SupplierContactPrincipal
    FROM [Supplier].[SupplierContact] WHERE SupplierContactID = @SupplierContactID;
END
GO

-- Without @SupplierId (SupplierContactData.GetList) every contact comes back and the column
-- ContactTypeName carries the contact type's ID, which GetList reads as a Guid to load the type;
-- with it (GetListPaginadoById) one supplier's contacts come back with the type's name there.
CREATE PROCEDURE [Supplier].[prcGetSupplierContactList]
    @SupplierId uniqueidentifier = NULL
AS
BEGIN
    IF @SupplierId IS NULL
        SELECT c.SupplierContactID, c.SupplierContactDecripcion, c.ContactTypeID AS ContactTypeName, c.SupplierContactAdress, c.SupplierContactNumber,
            c.SupplierContactPrincipal, s.SupplierName
        FROM [Supplier].[SupplierContact] c
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
        ORDER BY c.SupplierContactDecripcion;
    ELSE
        SELECT c.SupplierContactID, c.SupplierContactDecripcion, t.ContactTypeName, c.SupplierContactAdress, c.SupplierContactNumber,
            c.SupplierContactPrincipal, s.SupplierName
        FROM [Supplier].[SupplierContact] c
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
        JOIN [IFF].[ContactType] t ON t.ContactTypeID = c.ContactTypeID
        WHERE c.SupplierID = @SupplierId
        ORDER BY c.SupplierContactDecripcion;
END
GO

CREATE PROCEDURE [Supplier].[prcGetSupplierContactPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SupplierId uniqueidentifier = NULL
AS
BEGIN
    IF @SupplierId IS NULL
        SELECT c.SupplierContactID, c.SupplierContactDecripcion, c.ContactTypeID AS ContactTypeName, c.SupplierContactAdress, c.SupplierContactNumber,
            c.SupplierContactPrincipal, s.SupplierName, COUNT(*) OVER () AS [Rows]
        FROM [Supplier].[SupplierContact] c
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
        ORDER BY c.SupplierContactDecripcion
        OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
    ELSE
        SELECT c.SupplierContactID, c.SupplierContactDecripcion, t.ContactTypeName, c.SupplierContactAdress, c.SupplierContactNumber,
            c.SupplierContactPrincipal, s.SupplierName, COUNT(*) OVER () AS [Rows]
        FROM [Supplier].[SupplierContact] c
        JOIN [Supplier].[Supplier] s ON s.SupplierID = c.SupplierID
        JOIN [IFF].[ContactType] t ON t.ContactTypeID = c.ContactTypeID
        WHERE c.SupplierID = @SupplierId
        ORDER BY c.SupplierContactDecripcion
        OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Supplier].[prcSupplierUsers_ADD]
    @SupplierUsersID uniqueidentifier = NULL OUTPUT,
    @SupplierParentID uniqueidentifier,
    @SupplierUserID uniqueidentifier,
    @IsActive bit
AS
BEGIN
    IF @SupplierUsersID IS NULL OR @SupplierUsersID = '00000000-0000-0000-0000-000000000000' SET @SupplierUsersID = NEWID();
    INSERT INTO [Supplier].[SupplierUsers] (SupplierUsersID, SupplierParentID, SupplierUserID, IsActive)
    VALUES (@SupplierUsersID, @SupplierParentID, @SupplierUserID, @IsActive);
END
GO

CREATE PROCEDURE [Supplier].[prcSupplierUsers_UPD]
    @SupplierUsersID uniqueidentifier,
    @SupplierParentID uniqueidentifier,
    @SupplierUserID uniqueidentifier,
    @IsActive bit
AS
BEGIN
    UPDATE [Supplier].[SupplierUsers] SET SupplierParentID = @SupplierParentID, SupplierUserID = @SupplierUserID, IsActive = @IsActive
    WHERE SupplierUsersID = @SupplierUsersID;
END
GO

CREATE PROCEDURE [Supplier].[prcSupplierUsers_DEL]
    @SupplierUsersID uniqueidentifier
AS
BEGIN
    DELETE FROM [Supplier].[SupplierUsers] WHERE SupplierUsersID = @SupplierUsersID;
END
GO

-- SupplierUsersData.Get: the link of the supplier that acts as a user (@SupplierID is the user).
CREATE PROCEDURE [Supplier].[prcGetSupplierUsersBySupplier]
    @SupplierID uniqueidentifier
AS
BEGIN
    SELECT SupplierUsersID, SupplierParentID, SupplierUserID, IsActive FROM [Supplier].[SupplierUsers] WHERE SupplierUserID = @SupplierID;
END
GO

CREATE PROCEDURE [Supplier].[prcGetSupplierUsersList]
AS
BEGIN
    SELECT SupplierUsersID, SupplierParentID, SupplierUserID, IsActive FROM [Supplier].[SupplierUsers];
END
GO

CREATE PROCEDURE [Supplier].[prcGetSupplierUsersPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT SupplierUsersID, SupplierParentID, SupplierUserID, IsActive, COUNT(*) OVER () AS [Rows]
    FROM [Supplier].[SupplierUsers]
    ORDER BY SupplierUsersID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The links under one parent supplier. @Email (GetListByOtherValues) is taken but filters nothing:
-- no table of this database holds an e-mail of a supplier user.
CREATE PROCEDURE [Supplier].[prcGetSupplierUsersBySupplierParent]
    @SupplierID uniqueidentifier,
    @Email nvarchar(200) = NULL
AS
BEGIN
    SELECT SupplierUsersID, SupplierParentID, SupplierUserID, IsActive FROM [Supplier].[SupplierUsers] WHERE SupplierParentID = @SupplierID;
END
GO

CREATE PROCEDURE [Supplier].[prcGetSupplierUsersBySupplierParentPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SupplierID uniqueidentifier,
    @Email nvarchar(200) = NULL
AS
BEGIN
    SELECT SupplierUsersID, SupplierParentID, SupplierUserID, IsActive, COUNT(*) OVER () AS [Rows]
    FROM [Supplier].[SupplierUsers]
    WHERE SupplierParentID = @SupplierID
    ORDER BY SupplierUsersID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- SupplierUsersData.GetListPaginadoById: the links a supplier takes part in, as parent or as user.
CREATE PROCEDURE [Supplier].[prcGetSupplierUsersPaginadoBySupplier]
    @SupplierID uniqueidentifier
AS
BEGIN
    SELECT SupplierUsersID, SupplierParentID, SupplierUserID, IsActive
    FROM [Supplier].[SupplierUsers]
    WHERE SupplierParentID = @SupplierID OR SupplierUserID = @SupplierID;
END
GO

CREATE PROCEDURE [Supplier].[prcGetSupplierUsersPaginadoBySupplierPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SupplierID uniqueidentifier
AS
BEGIN
    SELECT SupplierUsersID, SupplierParentID, SupplierUserID, IsActive, COUNT(*) OVER () AS [Rows]
    FROM [Supplier].[SupplierUsers]
    WHERE SupplierParentID = @SupplierID OR SupplierUserID = @SupplierID
    ORDER BY SupplierUsersID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Supplier].[prcSupplierProduct_UPD]
    @SupplierProductID uniqueidentifier,
    @SupplierProductSKU nvarchar(100),
    @SupplierProductName nvarchar(200)
AS
BEGIN
    UPDATE [Supplier].[SupplierProduct] SET SupplierProductSKU = @SupplierProductSKU, SupplierProductName = @SupplierProductName
    WHERE SupplierProductID = @SupplierProductID;
END
GO

-- A supplier's products are the supplier products in the categories the supplier holds
-- (Supplier.SupplierCategory): a supplier product carries no supplier of its own.
CREATE PROCEDURE [Supplier].[GetSupplierProductBySupplier]
    @SupplierID uniqueidentifier
AS
BEGIN
    SELECT p.SupplierProductID, p.SupplierProductSKU, p.SupplierProductName, p.SupplierProductState, c.CategoryName
    FROM [Supplier].[SupplierProduct] p
    JOIN [IFF].[Category] c ON c.CategoryID = p.CategoryID
    WHERE EXISTS (SELECT 1 FROM [Supplier].[SupplierCategory] sc WHERE sc.SupplierID = @SupplierID AND sc.CategoryID = p.CategoryID)
    ORDER BY p.SupplierProductName;
END
GO

CREATE PROCEDURE [Supplier].[GetSupplierProductBySupplierPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SupplierID uniqueidentifier
AS
BEGIN
    SELECT p.SupplierProductID, p.SupplierProductSKU, p.SupplierProductName, p.SupplierProductState, c.CategoryName, COUNT(*) OVER () AS [Rows]
    FROM [Supplier].[SupplierProduct] p
    JOIN [IFF].[Category] c ON c.CategoryID = p.CategoryID
    WHERE EXISTS (SELECT 1 FROM [Supplier].[SupplierCategory] sc WHERE sc.SupplierID = @SupplierID AND sc.CategoryID = p.CategoryID)
    ORDER BY p.SupplierProductName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Supplier].[prcGetSupplierProductBySKU]
    @SupplierProductSKU nvarchar(100)
AS
BEGIN
    SELECT SupplierProductID FROM [Supplier].[SupplierProduct] WHERE SupplierProductSKU = @SupplierProductSKU;
END
GO

-- The product of that SKU and name among the supplier's products (see GetSupplierProductBySupplier).
CREATE PROCEDURE [Supplier].[GetSupplierProductBySKUandName]
    @SupplierProductSKU nvarchar(100),
    @SupplierProductName nvarchar(200),
    @SupplierID uniqueidentifier
AS
BEGIN
    SELECT p.SupplierProductID
    FROM [Supplier].[SupplierProduct] p
    WHERE p.SupplierProductSKU = @SupplierProductSKU AND p.SupplierProductName = @SupplierProductName
      AND EXISTS (SELECT 1 FROM [Supplier].[SupplierCategory] sc WHERE sc.SupplierID = @SupplierID AND sc.CategoryID = p.CategoryID);
END
GO

-- The evaluation formula is the one row of Supplier.EvaluationFormula; UpdateFormula rewrites it.
CREATE PROCEDURE [Supplier].[prcUpdateFormula]
    @Formulation nvarchar(max)
AS
BEGIN
    UPDATE [Supplier].[EvaluationFormula] SET Formulation = @Formulation;
END
GO

CREATE PROCEDURE [Supplier].[prcGetEvaluationFormulas]
AS
BEGIN
    SELECT IdFormula, Formulation FROM [Supplier].[EvaluationFormula];
END
GO

CREATE PROCEDURE [Supplier].[prcGetEvaluationParameters]
AS
BEGIN
    SELECT ParameterName, ObjectName, ObjectParameter FROM [Supplier].[EvaluationParameter] ORDER BY ParameterName;
END
GO

-- ---- Supplier offers (BiddinOfferSupplierData.MakeOffer, DeleteOfferSupplier) ----

-- MakeOffer's supplier product: the supplier's product with this SKU (a supplier's products are
-- those in the categories it holds, see GetSupplierProductBySupplier), its name, look-up and
-- category updated; else a new one with @SupplierProductID (a new id when it is empty).
CREATE PROCEDURE [Supplier].[prcSupplierProduct_ADDOffer]
    @SupplierProductID uniqueidentifier = NULL OUTPUT,
    @SupplierProductSKU nvarchar(100) = NULL,
    @SupplierProductName nvarchar(200) = NULL,
    @SupplierProductLookUp nvarchar(200) = NULL,
    @CategoryID uniqueidentifier = NULL,
    @SupplierID uniqueidentifier
AS
BEGIN
    DECLARE @ExistingID uniqueidentifier;
    SELECT @ExistingID = p.SupplierProductID FROM [Supplier].[SupplierProduct] p
    WHERE p.SupplierProductSKU = @SupplierProductSKU
        AND EXISTS (SELECT 1 FROM [Supplier].[SupplierCategory] sc WHERE sc.SupplierID = @SupplierID AND sc.CategoryID = p.CategoryID);
    IF @ExistingID IS NOT NULL
    BEGIN
        SET @SupplierProductID = @ExistingID;
        UPDATE [Supplier].[SupplierProduct]
        SET SupplierProductName = @SupplierProductName, SupplierProductLookUp = ISNULL(@SupplierProductLookUp, @SupplierProductName),
            CategoryID = @CategoryID
        WHERE SupplierProductID = @ExistingID;
    END
    ELSE
    BEGIN
        IF @SupplierProductID IS NULL OR @SupplierProductID = '00000000-0000-0000-0000-000000000000' SET @SupplierProductID = NEWID();
        INSERT INTO [Supplier].[SupplierProduct] (SupplierProductID, SupplierProductSKU, SupplierProductName,
            SupplierProductLookUp, SupplierProductState, CategoryID)
        VALUES (@SupplierProductID, @SupplierProductSKU, @SupplierProductName,
            ISNULL(@SupplierProductLookUp, @SupplierProductName), 1, @CategoryID);
    END
END
GO

-- MakeOffer's check of an offer's variables. @VariableValue is the JSON list of the offer's
-- SupplierProductVariable objects (SupplierProductVariableID, Variable.VariableID, VariableValue).
-- One row per variable: the supplier product's own variable of that kind if it has one (else the
-- id sent), IsUpdate when the supplier product lacks that value, IsUpdateSPVBos when the offer
-- lacks it; @Result is the number of variables.
CREATE PROCEDURE [Supplier].[prcSupplierProductVariable_ValidateOffer]
    @VariableValue nvarchar(max),
    @ProductSupplierProductID uniqueidentifier,
    @Result int = 0 OUTPUT,
    @BiddingOfferSupplierID uniqueidentifier
AS
BEGIN
    SELECT CAST(UPPER(ISNULL(spv.SupplierProductVariableID, JSON_VALUE(j.[value], '$.SupplierProductVariableID'))) AS uniqueidentifier) AS SupplierProductVariableID,
        CAST(CASE WHEN spv.VariableValue IS NULL OR spv.VariableValue <> JSON_VALUE(j.[value], '$.VariableValue') THEN 1 ELSE 0 END AS bit) AS IsUpdate,
        JSON_VALUE(j.[value], '$.VariableValue') AS VariableValue,
        CAST(CASE WHEN EXISTS (SELECT 1 FROM [Supplier].[SupplierProductVariableBiddingOfferSupplier] vb
            WHERE vb.BiddinOfferSupplierID = @BiddingOfferSupplierID AND vb.SupplierProductVariableID = spv.SupplierProductVariableID
                AND vb.VariableValue = JSON_VALUE(j.[value], '$.VariableValue')) THEN 0 ELSE 1 END AS bit) AS IsUpdateSPVBos,
        CAST(UPPER(JSON_VALUE(j.[value], '$.Variable.VariableID')) AS uniqueidentifier) AS VariableID
    FROM OPENJSON(@VariableValue) AS j
        LEFT JOIN [Supplier].[SupplierProductVariable] spv ON spv.VariableID = JSON_VALUE(j.[value], '$.Variable.VariableID')
            AND spv.SupplierProductID = (SELECT SupplierProductID FROM [PRODUCT].[ProductSupplierProduct] WHERE ProductSupplierProductID = @ProductSupplierProductID);
    SET @Result = @@ROWCOUNT;
END
GO

-- MakeOffer's variables (@VariableValue: the JSON list the check above gave): the supplier
-- product's values flagged IsUpdateSPV are written, and the offer's values flagged IsUpdateSPVBos.
CREATE PROCEDURE [Supplier].[prcSupplierProductVariable_ADDOffer]
    @VariableValue nvarchar(max),
    @SupplierProductID uniqueidentifier,
    @BiddingOfferSupplierID uniqueidentifier
AS
BEGIN
    UPDATE [Supplier].[SupplierProductVariable]
    SET VariableValue = (SELECT JSON_VALUE(j.[value], '$.VariableValue') FROM OPENJSON(@VariableValue) AS j
        WHERE JSON_VALUE(j.[value], '$.SupplierProductVariableID') = [Supplier].[SupplierProductVariable].SupplierProductVariableID)
    WHERE SupplierProductVariableID IN (SELECT JSON_VALUE(j.[value], '$.SupplierProductVariableID') FROM OPENJSON(@VariableValue) AS j
        WHERE JSON_VALUE(j.[value], '$.IsUpdateSPV') = 1);
    INSERT INTO [Supplier].[SupplierProductVariable] (SupplierProductVariableID, SupplierProductID, VariableID, VariableValue)
    SELECT UPPER(JSON_VALUE(j.[value], '$.SupplierProductVariableID')), @SupplierProductID,
        UPPER(JSON_VALUE(j.[value], '$.Variable.VariableID')), JSON_VALUE(j.[value], '$.VariableValue')
    FROM OPENJSON(@VariableValue) AS j
    WHERE JSON_VALUE(j.[value], '$.IsUpdateSPV') = 1
        AND NOT EXISTS (SELECT 1 FROM [Supplier].[SupplierProductVariable] x
            WHERE x.SupplierProductVariableID = JSON_VALUE(j.[value], '$.SupplierProductVariableID'));
    DELETE FROM [Supplier].[SupplierProductVariableBiddingOfferSupplier]
    WHERE BiddinOfferSupplierID = @BiddingOfferSupplierID
        AND SupplierProductVariableID IN (SELECT JSON_VALUE(j.[value], '$.SupplierProductVariableID') FROM OPENJSON(@VariableValue) AS j
            WHERE JSON_VALUE(j.[value], '$.IsUpdateSPVBos') = 1);
    INSERT INTO [Supplier].[SupplierProductVariableBiddingOfferSupplier] (SupplierProductVariableBiddingOfferSupplierID,
        SupplierProductVariableID, BiddinOfferSupplierID, VariableValue)
    SELECT NEWID(), UPPER(JSON_VALUE(j.[value], '$.SupplierProductVariableID')), @BiddingOfferSupplierID, JSON_VALUE(j.[value], '$.VariableValue')
    FROM OPENJSON(@VariableValue) AS j
    WHERE JSON_VALUE(j.[value], '$.IsUpdateSPVBos') = 1;
END
GO

-- DeleteOfferSupplier's second step, the supplier-side data of the removed offer: the variable
-- values the supplier product keeps for offers that no longer exist, and, when no remaining offer
-- uses the supplier product, its variables, its links to products and the supplier product
-- itself. @OfferDate is not needed for that.
CREATE PROCEDURE [Supplier].[prcDeleteSupplierData]
    @SupplierProductID uniqueidentifier,
    @OfferDate datetime = NULL
AS
BEGIN
    DELETE FROM [Supplier].[SupplierProductVariableBiddingOfferSupplier]
    WHERE SupplierProductVariableID IN (SELECT SupplierProductVariableID FROM [Supplier].[SupplierProductVariable] WHERE SupplierProductID = @SupplierProductID)
        AND BiddinOfferSupplierID NOT IN (SELECT BiddinOfferSupplierID FROM [BIDDING].[BiddingOfferSupplier]);
    IF NOT EXISTS (SELECT 1 FROM [BIDDING].[BiddingOfferSupplier] o
            JOIN [PRODUCT].[ProductSupplierProduct] psp ON psp.ProductSupplierProductID = o.ProductSupplierProductID
        WHERE psp.SupplierProductID = @SupplierProductID)
    BEGIN
        DELETE FROM [Supplier].[SupplierProductVariable] WHERE SupplierProductID = @SupplierProductID;
        DELETE FROM [PRODUCT].[ProductSupplierProduct] WHERE SupplierProductID = @SupplierProductID;
        DELETE FROM [Supplier].[SupplierProduct] WHERE SupplierProductID = @SupplierProductID;
    END
END
GO
