-- Procedures of the dbo schema: the source of the historical consumption, read through
-- CrystalCnx.

-- One window of the source rows, numbered from 1 in the order of their dates: the rows numbered
-- @init to @offset (0 and 5000, then 5001 and 10000, ...), read by position.
CREATE PROCEDURE [dbo].[SP_loadHistoricalConsumption]
    @init int,
    @offset int
AS
BEGIN
    SELECT s.BirthDate, s.Genre, s.City, s.Department, s.EntityCode, s.EntityName, s.EntryNum, s.EntryDate, s.[Day], s.[Month],
        s.[Year], s.DiagnosisCode, s.DiagnosisName, s.ProductSKU, s.ProductName, s.ProductSKUHomologation, s.FunctionalUnitCode,
        s.FunctionalUnitName, s.Quantity, s.MeasureUnit
    FROM (SELECT h.*, ROW_NUMBER() OVER (ORDER BY h.[Year], h.[Month], h.[Day], h.EntryNum, h.HistoricalConsumptionID) AS RowNumber
        FROM [dbo].[HistoricalConsumptionSource] h) s
    WHERE s.RowNumber BETWEEN @init AND @offset
    ORDER BY s.RowNumber;
END
GO

-- The same window of the source rows, each with its ID.
CREATE PROCEDURE [dbo].[SP_loadHistoricalConsumptionV2]
    @init int,
    @offset int
AS
BEGIN
    SELECT s.HistoricalConsumptionID, s.BirthDate, s.Genre, s.City, s.Department, s.EntityCode, s.EntityName, s.EntryNum, s.EntryDate,
        s.[Day], s.[Month], s.[Year], s.DiagnosisCode, s.DiagnosisName, s.ProductSKU, s.ProductName, s.ProductSKUHomologation,
        s.FunctionalUnitCode, s.FunctionalUnitName, s.Quantity, s.MeasureUnit
    FROM (SELECT h.*, ROW_NUMBER() OVER (ORDER BY h.[Year], h.[Month], h.[Day], h.EntryNum, h.HistoricalConsumptionID) AS RowNumber
        FROM [dbo].[HistoricalConsumptionSource] h) s
    WHERE s.RowNumber BETWEEN @init AND @offset
    ORDER BY s.RowNumber;
END
GO
