-- The Sinapsis database in its plainest working form: the tables and views the library reads
-- and writes, with the SQL Server types of their columns. Procedures are in Procedures/.

CREATE TABLE [IFF].[Country] (
    [CountryID] uniqueidentifier NOT NULL PRIMARY KEY,
    [CountryName] nvarchar(100) NOT NULL
);

CREATE TABLE [IFF].[Currency] (
    [CurrencyID] uniqueidentifier NOT NULL PRIMARY KEY,
    [CurrencyCode] nvarchar(10) NOT NULL,
    [CurrencyName] nvarchar(100) NOT NULL
);

CREATE TABLE [IFF].[PaymentMethod] (
    [PaymentMethodID] uniqueidentifier NOT NULL PRIMARY KEY,
    [PaymentMethodName] nvarchar(100) NOT NULL,
    [PaymentMethodWeight] int NOT NULL
);
