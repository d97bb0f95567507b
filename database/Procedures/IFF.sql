-- Procedures of the IFF schema. Conventions of every schema's file:
-- *_ADD gives a new id to its InputOutput id when it comes in empty; *_ADD, *_UPD and *_DEL
-- return the rows they change. Paged lists take the @Page (1-based), @PageSize, @SortField and
-- @SortDirection that BaseData.AddFilter sends and repeat the total in a [Rows] column.

CREATE PROCEDURE [IFF].[prcCountry_ADD]
    @CountryID uniqueidentifier = NULL OUTPUT,
    @CountryName nvarchar(100)
AS
BEGIN
    IF @CountryID IS NULL OR @CountryID = '00000000-0000-0000-0000-000000000000' SET @CountryID = NEWID();
    INSERT INTO [IFF].[Country] (CountryID, CountryName) VALUES (@CountryID, @CountryName);
END
GO

CREATE PROCEDURE [IFF].[prcCountry_UPD]
    @CountryID uniqueidentifier,
    @CountryName nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[Country] SET CountryName = @CountryName WHERE CountryID = @CountryID;
END
GO

CREATE PROCEDURE [IFF].[prcCountry_DEL]
    @CountryID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[Country] WHERE CountryID = @CountryID;
END
GO

CREATE PROCEDURE [IFF].[prcGetCountry]
    @CountryID uniqueidentifier
AS
BEGIN
    SELECT CountryID, CountryName FROM [IFF].[Country] WHERE CountryID = @CountryID;
END
GO

CREATE PROCEDURE [IFF].[prcGetCountryList]
AS
BEGIN
    SELECT CountryID, CountryName FROM [IFF].[Country] ORDER BY CountryName;
END
GO

CREATE PROCEDURE [IFF].[prcGetCountryPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SortField nvarchar(100) = NULL,
    @SortDirection nvarchar(4) = NULL
AS
BEGIN
    SELECT CountryID, CountryName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[Country]
    ORDER BY CountryName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcCurrency_ADD]
    @CurrencyID uniqueidentifier = NULL OUTPUT,
    @CurrencyCode nvarchar(10),
    @CurrencyName nvarchar(100)
AS
BEGIN
    IF @CurrencyID IS NULL OR @CurrencyID = '00000000-0000-0000-0000-000000000000' SET @CurrencyID = NEWID();
    INSERT INTO [IFF].[Currency] (CurrencyID, CurrencyCode, CurrencyName) VALUES (@CurrencyID, @CurrencyCode, @CurrencyName);
END
GO

CREATE PROCEDURE [IFF].[prcCurrency_UPD]
    @CurrencyID uniqueidentifier,
    @CurrencyCode nvarchar(10),
    @CurrencyName nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[Currency] SET CurrencyCode = @CurrencyCode, CurrencyName = @CurrencyName WHERE CurrencyID = @CurrencyID;
END
GO

CREATE PROCEDURE [IFF].[prcCurrency_DEL]
    @CurrencyID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[Currency] WHERE CurrencyID = @CurrencyID;
END
GO

CREATE PROCEDURE [IFF].[prcGetCurrency]
    @CurrencyID uniqueidentifier
AS
BEGIN
    SELECT CurrencyID, CurrencyCode, CurrencyName FROM [IFF].[Currency] WHERE CurrencyID = @CurrencyID;
END
GO

CREATE PROCEDURE [IFF].[prcGetCurrencyList]
AS
BEGIN
    SELECT CurrencyID, CurrencyCode, CurrencyName FROM [IFF].[Currency] ORDER BY CurrencyName;
END
GO

CREATE PROCEDURE [IFF].[prcGetCurrencyPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SortField nvarchar(100) = NULL,
    @SortDirection nvarchar(4) = NULL
AS
BEGIN
    SELECT CurrencyID, CurrencyCode, CurrencyName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[Currency]
    ORDER BY CurrencyName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcPaymentMethod_ADD]
    @PaymentMethodID uniqueidentifier = NULL OUTPUT,
    @PaymentMethodName nvarchar(100),
    @PaymentMethodWeight int
AS
BEGIN
    IF @PaymentMethodID IS NULL OR @PaymentMethodID = '00000000-0000-0000-0000-000000000000' SET @PaymentMethodID = NEWID();
    INSERT INTO [IFF].[PaymentMethod] (PaymentMethodID, PaymentMethodName, PaymentMethodWeight) VALUES (@PaymentMethodID, @PaymentMethodName, @PaymentMethodWeight);
END
GO

CREATE PROCEDURE [IFF].[prcPaymentMethod_UPD]
    @PaymentMethodID uniqueidentifier,
    @PaymentMethodName nvarchar(100),
    @PaymentMethodWeight int
AS
BEGIN
    UPDATE [IFF].[PaymentMethod] SET PaymentMethodName = @PaymentMethodName, PaymentMethodWeight = @PaymentMethodWeight WHERE PaymentMethodID = @PaymentMethodID;
END
GO

CREATE PROCEDURE [IFF].[prcPaymentMethod_DEL]
    @PaymentMethodID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[PaymentMethod] WHERE PaymentMethodID = @PaymentMethodID;
END
GO

CREATE PROCEDURE [IFF].[prcGetPaymentMethod]
    @PaymentMethodID uniqueidentifier
AS
BEGIN
    SELECT PaymentMethodID, PaymentMethodName, PaymentMethodWeight FROM [IFF].[PaymentMethod] WHERE PaymentMethodID = @PaymentMethodID;
END
GO

CREATE PROCEDURE [IFF].[prcGetPaymentMethodList]
AS
BEGIN
    SELECT PaymentMethodID, PaymentMethodName, PaymentMethodWeight FROM [IFF].[PaymentMethod] ORDER BY PaymentMethodName;
END
GO

CREATE PROCEDURE [IFF].[prcGetPaymentMethodPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @SortField nvarchar(100) = NULL,
    @SortDirection nvarchar(4) = NULL
AS
BEGIN
    SELECT PaymentMethodID, PaymentMethodName, PaymentMethodWeight, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[PaymentMethod]
    ORDER BY PaymentMethodName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO
