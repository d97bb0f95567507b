-- Procedures of the PurchasePlanning schema: purchase plannings, their products and the
-- historical consumption they are planned from (conventions: see the top of IFF.sql).

-- Creates a planning from @DataValue (PurchasePlanning.Values), a JSON object with the planning's
-- members and its products: {"PurchasePlanningID"?, "PurchasePlanningCode", "PurchasePlanningDescription",
-- "PurchasePlanningInitDate", "PurchasePlanningEndDate", "PlanningTime", "AverageType", "AlertType",
-- "Products": [{"ProductID", "PurchasePlanningProductConsumption", "PurchasePlanningProductQuantityToBuy",
-- "PurchasePlanningProductQuantityAvailable", "AlertType"? (default: the planning's)}]}.
CREATE PROCEDURE [PurchasePlanning].[prcCreatePurchasePlanning]
    @DataValue nvarchar(max)
AS
BEGIN
    DECLARE @PurchasePlanningID uniqueidentifier = ISNULL(NULLIF(JSON_VALUE(@DataValue, '$.PurchasePlanningID'), '00000000-0000-0000-0000-000000000000'), NEWID());
    DECLARE @InitDate datetime = JSON_VALUE(@DataValue, '$.PurchasePlanningInitDate');
    DECLARE @EndDate datetime = JSON_VALUE(@DataValue, '$.PurchasePlanningEndDate');
    DECLARE @AlertType int = JSON_VALUE(@DataValue, '$.AlertType');
    INSERT INTO [PurchasePlanning].[PurchasePlanning] (PurchasePlanningID, PurchasePlanningCode, PurchasePlanningDescription,
        PurchasePlanningInitDate, PurchasePlanningEndDate, PlanningTime, AverageType, AlertType)
    VALUES (@PurchasePlanningID, JSON_VALUE(@DataValue, '$.PurchasePlanningCode'), JSON_VALUE(@DataValue, '$.PurchasePlanningDescription'),
        @InitDate, @EndDate, JSON_VALUE(@DataValue, '$.PlanningTime'), JSON_VALUE(@DataValue, '$.AverageType'), @AlertType);
    INSERT INTO [PurchasePlanning].[PurchasePlanningProduct] (PurchasePlanningProductID, PurchasePlanningID, ProductID,
        PurchasePlanningProductConsumption, PurchasePlanningProductQuantityToBuy, PurchasePlanningProductQuantityAvailable, AlertType)
    SELECT NEWID(), @PurchasePlanningID, JSON_VALUE(p.value, '$.ProductID'), JSON_VALUE(p.value, '$.PurchasePlanningProductConsumption'),
        JSON_VALUE(p.value, '$.PurchasePlanningProductQuantityToBuy'), JSON_VALUE(p.value, '$.PurchasePlanningProductQuantityAvailable'),
        ISNULL(JSON_VALUE(p.value, '$.AlertType'), @AlertType)
    FROM OPENJSON(@DataValue, '$.Products') AS p;
END
GO

CREATE PROCEDURE [PurchasePlanning].[prcPurchasePlanning_UPD]
    @PurchasePlanningID uniqueidentifier,
    @PurchasePlanningCode nvarchar(50),
    @PurchasePlanningDescription nvarchar(500),
    @PurchasePlanningInitDate datetime,
    @PurchasePlanningEndDate datetime,
    @PlanningTime int,
    @AlertType int,
    @AverageType int
AS
BEGIN
    UPDATE [PurchasePlanning].[PurchasePlanning]
    SET PurchasePlanningCode = @PurchasePlanningCode, PurchasePlanningDescription = @PurchasePlanningDescription,
        PurchasePlanningInitDate = @PurchasePlanningInitDate, PurchasePlanningEndDate = @PurchasePlanningEndDate,
        PlanningTime = @PlanningTime, AlertType = @AlertType, AverageType = @AverageType
    WHERE PurchasePlanningID = @PurchasePlanningID;
END
GO

-- Deletes the planning with its products.
CREATE PROCEDURE [PurchasePlanning].[prcPurchasePlanning_DEL]
    @PurchasePlanningID uniqueidentifier
AS
BEGIN
    DELETE FROM [PurchasePlanning].[PurchasePlanningProduct] WHERE PurchasePlanningID = @PurchasePlanningID;
    DELETE FROM [PurchasePlanning].[PurchasePlanning] WHERE PurchasePlanningID = @PurchasePlanningID;
END
GO

-- Read by position: AverageType is column 6 and AlertType column 7.
CREATE PROCEDURE [PurchasePlanning].[prcGetPurchasePlanning]
    @PurchasePlanningID uniqueidentifier
AS
BEGIN
    SELECT pp.PurchasePlanningID, pp.PurchasePlanningCode, pp.PurchasePlanningDescription, pp.PurchasePlanningInitDate,
        pp.PurchasePlanningEndDate, pp.PlanningTime, pp.AverageType, pp.AlertType
    FROM [PurchasePlanning].[PurchasePlanning] pp
    WHERE pp.PurchasePlanningID = @PurchasePlanningID;
END
GO

CREATE PROCEDURE [PurchasePlanning].[prcGetPurchasePlanningList]
AS
BEGIN
    SELECT pp.PurchasePlanningID, pp.PurchasePlanningCode, pp.PurchasePlanningDescription, pp.PurchasePlanningInitDate,
        pp.PurchasePlanningEndDate, pp.PlanningTime, pp.AverageType, pp.AlertType
    FROM [PurchasePlanning].[PurchasePlanning] pp
    ORDER BY pp.PurchasePlanningInitDate DESC, pp.PurchasePlanningCode;
END
GO

CREATE PROCEDURE [PurchasePlanning].[prcGetPurchasePlanningPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT pp.PurchasePlanningID, pp.PurchasePlanningCode, pp.PurchasePlanningDescription, pp.PurchasePlanningInitDate,
        pp.PurchasePlanningEndDate, pp.PlanningTime, pp.AverageType, pp.AlertType, COUNT(*) OVER () AS [Rows]
    FROM [PurchasePlanning].[PurchasePlanning] pp
    ORDER BY pp.PurchasePlanningInitDate DESC, pp.PurchasePlanningCode
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [PurchasePlanning].[prcPurchasePlanningProduct_DEL]
    @PurchasePlanningProductID uniqueidentifier
AS
BEGIN
    DELETE FROM [PurchasePlanning].[PurchasePlanningProduct] WHERE PurchasePlanningProductID = @PurchasePlanningProductID;
END
GO

-- The products of every planning (the List/Paginado ones) or of @PurchasePlanningID (the Filter
-- ones), with their product's category, type and package unit.
CREATE PROCEDURE [PurchasePlanning].[prcGetPurchasePlanningProductList]
AS
BEGIN
    SELECT PurchasePlanningProduct.PurchasePlanningProductID, PurchasePlanningProduct.PurchasePlanningID, PurchasePlanningProduct.ProductID,
        PurchasePlanningProduct.PurchasePlanningProductConsumption, PurchasePlanningProduct.PurchasePlanningProductQuantityToBuy,
        PurchasePlanningProduct.PurchasePlanningProductQuantityAvailable, Product.ProductName, Product.ProductSKU, Category.CategoryName,
        ProductType.ProductTypeName, PackageUnit.PackageUnitName, PurchasePlanningProduct.AlertType
    FROM [PurchasePlanning].[PurchasePlanningProduct] PurchasePlanningProduct
        INNER JOIN [PRODUCT].[Product] Product ON Product.ProductID = PurchasePlanningProduct.ProductID
        INNER JOIN [IFF].[Category] Category ON Category.CategoryID = Product.CategoryID
        INNER JOIN [IFF].[ProductType] ProductType ON ProductType.ProductTypeID = Product.ProductTypeID
        INNER JOIN [IFF].[PackageUnit] PackageUnit ON PackageUnit.PackageUnitID = Product.PackageUnitID
    ORDER BY Product.ProductName;
END
GO

CREATE PROCEDURE [PurchasePlanning].[prcGetPurchasePlanningProductPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT PurchasePlanningProduct.PurchasePlanningProductID, PurchasePlanningProduct.PurchasePlanningID, PurchasePlanningProduct.ProductID,
        PurchasePlanningProduct.PurchasePlanningProductConsumption, PurchasePlanningProduct.PurchasePlanningProductQuantityToBuy,
        PurchasePlanningProduct.PurchasePlanningProductQuantityAvailable, Product.ProductName, Product.ProductSKU, Category.CategoryName,
        ProductType.ProductTypeName, PackageUnit.PackageUnitName, PurchasePlanningProduct.AlertType, COUNT(*) OVER () AS [Rows]
    FROM [PurchasePlanning].[PurchasePlanningProduct] PurchasePlanningProduct
        INNER JOIN [PRODUCT].[Product] Product ON Product.ProductID = PurchasePlanningProduct.ProductID
        INNER JOIN [IFF].[Category] Category ON Category.CategoryID = Product.CategoryID
        INNER JOIN [IFF].[ProductType] ProductType ON ProductType.ProductTypeID = Product.ProductTypeID
        INNER JOIN [IFF].[PackageUnit] PackageUnit ON PackageUnit.PackageUnitID = Product.PackageUnitID
    ORDER BY Product.ProductName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [PurchasePlanning].[prcGetPurchasePlanningProductListFilter]
    @PurchasePlanningID uniqueidentifier
AS
BEGIN
    SELECT PurchasePlanningProduct.PurchasePlanningProductID, PurchasePlanningProduct.PurchasePlanningID, PurchasePlanningProduct.ProductID,
        PurchasePlanningProduct.PurchasePlanningProductConsumption, PurchasePlanningProduct.PurchasePlanningProductQuantityToBuy,
        PurchasePlanningProduct.PurchasePlanningProductQuantityAvailable, Product.ProductName, Product.ProductSKU, Category.CategoryName,
        ProductType.ProductTypeName, PackageUnit.PackageUnitName, PurchasePlanningProduct.AlertType
    FROM [PurchasePlanning].[PurchasePlanningProduct] PurchasePlanningProduct
        INNER JOIN [PRODUCT].[Product] Product ON Product.ProductID = PurchasePlanningProduct.ProductID
        INNER JOIN [IFF].[Category] Category ON Category.CategoryID = Product.CategoryID
        INNER JOIN [IFF].[ProductType] ProductType ON ProductType.ProductTypeID = Product.ProductTypeID
        INNER JOIN [IFF].[PackageUnit] PackageUnit ON PackageUnit.PackageUnitID = Product.PackageUnitID
    WHERE PurchasePlanningProduct.PurchasePlanningID = @PurchasePlanningID
    ORDER BY Product.ProductName;
END
GO

CREATE PROCEDURE [PurchasePlanning].[prcGetPurchasePlanningProductFilterPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @PurchasePlanningID uniqueidentifier
AS
BEGIN
    SELECT PurchasePlanningProduct.PurchasePlanningProductID, PurchasePlanningProduct.PurchasePlanningID, PurchasePlanningProduct.ProductID,
        PurchasePlanningProduct.PurchasePlanningProductConsumption, PurchasePlanningProduct.PurchasePlanningProductQuantityToBuy,
        PurchasePlanningProduct.PurchasePlanningProductQuantityAvailable, Product.ProductName, Product.ProductSKU, Category.CategoryName,
        ProductType.ProductTypeName, PackageUnit.PackageUnitName, PurchasePlanningProduct.AlertType, COUNT(*) OVER () AS [Rows]
    FROM [PurchasePlanning].[PurchasePlanningProduct] PurchasePlanningProduct
        INNER JOIN [PRODUCT].[Product] Product ON Product.ProductID = PurchasePlanningProduct.ProductID
        INNER JOIN [IFF].[Category] Category ON Category.CategoryID = Product.CategoryID
        INNER JOIN [IFF].[ProductType] ProductType ON ProductType.ProductTypeID = Product.ProductTypeID
        INNER JOIN [IFF].[PackageUnit] PackageUnit ON PackageUnit.PackageUnitID = Product.PackageUnitID
    WHERE PurchasePlanningProduct.PurchasePlanningID = @PurchasePlanningID
    ORDER BY Product.ProductName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- A page of the products of every planning that match @filters: a WHERE clause over the aliases
-- PurchasePlanningProduct, Product, Category, ProductType and PackageUnit, as the repository's
-- count query uses them (" Where [Product].[ProductName] like '%x%' "), or empty for all.
CREATE PROCEDURE [PurchasePlanning].[prcGetPurchasePlanningProductsPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @filters nvarchar(max) = NULL
AS
BEGIN
    DECLARE @sql nvarchar(max) = N'SELECT PurchasePlanningProduct.PurchasePlanningProductID, PurchasePlanningProduct.PurchasePlanningID,
        PurchasePlanningProduct.ProductID, PurchasePlanningProduct.PurchasePlanningProductConsumption,
        PurchasePlanningProduct.PurchasePlanningProductQuantityToBuy, PurchasePlanningProduct.PurchasePlanningProductQuantityAvailable,
        Product.ProductName, Product.ProductSKU, Category.CategoryName, ProductType.ProductTypeName, PackageUnit.PackageUnitName,
        PurchasePlanningProduct.AlertType
    FROM [PurchasePlanning].[PurchasePlanningProduct] PurchasePlanningProduct
        INNER JOIN [PRODUCT].[Product] Product ON Product.ProductID = PurchasePlanningProduct.ProductID
        INNER JOIN [IFF].[Category] Category ON Category.CategoryID = Product.CategoryID
        INNER JOIN [IFF].[ProductType] ProductType ON ProductType.ProductTypeID = Product.ProductTypeID
        INNER JOIN [IFF].[PackageUnit] PackageUnit ON PackageUnit.PackageUnitID = Product.PackageUnitID '
        + ISNULL(@filters, N'') + N' ORDER BY Product.ProductName OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY';
    EXEC sp_executesql @sql, N'@Page int, @PageSize int', @Page, @PageSize;
END
GO

-- Copies a batch of source rows: @jsonElements is a JSON array of HistoricalConsumption objects
-- (their member names as keys); each row gets a new HistoricalConsumptionID.
CREATE PROCEDURE [PurchasePlanning].[prcSaveMassHistoricalConsumptions]
    @jsonElements nvarchar(max)
AS
BEGIN
    INSERT INTO [PurchasePlanning].[HistoricalConsumption] (HistoricalConsumptionID, BirthDate, Genre, City, Department, EntityCode,
        EntityName, EntryNum, EntryDate, [Day], [Month], [Year], DiagnosisCode, DiagnosisName, ProductSKU, ProductName,
        ProductSKUHomologation, FunctionalUnitCode, FunctionalUnitName, Quantity, MeasureUnit)
    SELECT NEWID(), JSON_VALUE(h.value, '$.BirthDate'), JSON_VALUE(h.value, '$.Genre'), JSON_VALUE(h.value, '$.City'),
        JSON_VALUE(h.value, '$.Department'), JSON_VALUE(h.value, '$.EntityCode'), JSON_VALUE(h.value, '$.EntityName'),
        JSON_VALUE(h.value, '$.EntryNum'), JSON_VALUE(h.value, '$.EntryDate'), JSON_VALUE(h.value, '$.Day'),
        JSON_VALUE(h.value, '$.Month'), JSON_VALUE(h.value, '$.Year'), JSON_VALUE(h.value, '$.DiagnosisCode'),
        JSON_VALUE(h.value, '$.DiagnosisName'), JSON_VALUE(h.value, '$.ProductSKU'), JSON_VALUE(h.value, '$.ProductName'),
        JSON_VALUE(h.value, '$.ProductSKUHomologation'), JSON_VALUE(h.value, '$.FunctionalUnitCode'),
        JSON_VALUE(h.value, '$.FunctionalUnitName'), JSON_VALUE(h.value, '$.Quantity'), JSON_VALUE(h.value, '$.MeasureUnit')
    FROM OPENJSON(@jsonElements) AS h;
END
GO

CREATE PROCEDURE [PurchasePlanning].[prcGetHistoricalConsumptionList]
AS
BEGIN
    SELECT h.HistoricalConsumptionID, h.BirthDate, h.Genre, h.City, h.Department, h.EntityCode, h.EntityName, h.EntryNum, h.EntryDate,
        h.[Day], h.[Month], h.[Year], h.DiagnosisCode, h.DiagnosisName, h.ProductSKU, h.ProductName, h.ProductSKUHomologation,
        h.FunctionalUnitCode, h.FunctionalUnitName, h.Quantity, h.MeasureUnit
    FROM [PurchasePlanning].[HistoricalConsumption] h
    ORDER BY h.[Year], h.[Month], h.[Day], h.EntryNum;
END
GO

CREATE PROCEDURE [PurchasePlanning].[prcGetHistoricalConsumptionPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT h.HistoricalConsumptionID, h.BirthDate, h.Genre, h.City, h.Department, h.EntityCode, h.EntityName, h.EntryNum, h.EntryDate,
        h.[Day], h.[Month], h.[Year], h.DiagnosisCode, h.DiagnosisName, h.ProductSKU, h.ProductName, h.ProductSKUHomologation,
        h.FunctionalUnitCode, h.FunctionalUnitName, h.Quantity, h.MeasureUnit, COUNT(*) OVER () AS [Rows]
    FROM [PurchasePlanning].[HistoricalConsumption] h
    ORDER BY h.[Year], h.[Month], h.[Day], h.EntryNum
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The consumption of the products whose SKU is in @Products (SKUs separated by commas), read by
-- position in the order of the source (no ID).
CREATE PROCEDURE [PurchasePlanning].[prcGetHistoricalConsumptionByProduct]
    @Products nvarchar(max)
AS
BEGIN
    SELECT h.BirthDate, h.Genre, h.City, h.Department, h.EntityCode, h.EntityName, h.EntryNum, h.EntryDate, h.[Day], h.[Month],
        h.[Year], h.DiagnosisCode, h.DiagnosisName, h.ProductSKU, h.ProductName, h.ProductSKUHomologation, h.FunctionalUnitCode,
        h.FunctionalUnitName, h.Quantity, h.MeasureUnit
    FROM [PurchasePlanning].[HistoricalConsumption] h
    WHERE ',' + @Products + ',' LIKE '%,' + h.ProductSKU + ',%'
    ORDER BY h.ProductSKU, h.[Year], h.[Month], h.[Day], h.EntryNum;
END
GO

-- Per product of @Products (SKUs separated by commas): Average, its consumption per period (the
-- total over the number of periods with consumption; a period is a year when @Average is '2',
-- else a month), and QuantityToBuy, that average times @Period periods.
CREATE PROCEDURE [PurchasePlanning].[prcGetHCAverageInfo]
    @Products nvarchar(max),
    @Average nvarchar(10) = NULL,
    @Period nvarchar(10) = NULL
AS
BEGIN
    SELECT h.ProductSKU AS Product,
        CAST(CAST(SUM(h.Quantity) AS decimal(18,2)) / COUNT(DISTINCT CASE WHEN @Average = '2' THEN h.[Year] ELSE h.[Year] * 100 + h.[Month] END) AS decimal(18,2)) AS Average,
        CAST(CAST(SUM(h.Quantity) AS decimal(18,2)) / COUNT(DISTINCT CASE WHEN @Average = '2' THEN h.[Year] ELSE h.[Year] * 100 + h.[Month] END)
            * CAST(ISNULL(@Period, '0') AS int) AS decimal(18,2)) AS QuantityToBuy
    FROM [PurchasePlanning].[HistoricalConsumption] h
    WHERE ',' + @Products + ',' LIKE '%,' + h.ProductSKU + ',%'
    GROUP BY h.ProductSKU
    ORDER BY h.ProductSKU;
END
GO

-- Per product of @Products (SKUs separated by commas) and period (XAxis: the year when @Average
-- is '2', else yyyyMM), the consumption of the period in Average; only the entity @Entity and the
-- diagnosis @Diagnosis (their codes) when they are sent.
CREATE PROCEDURE [PurchasePlanning].[prcGetHCConsolidated]
    @Products nvarchar(max),
    @Average nvarchar(10) = NULL,
    @Entity nvarchar(50) = NULL,
    @Diagnosis nvarchar(50) = NULL
AS
BEGIN
    SELECT h.ProductSKU AS Product, CAST(SUM(h.Quantity) AS decimal(18,2)) AS Average,
        CAST(CASE WHEN @Average = '2' THEN h.[Year] ELSE h.[Year] * 100 + h.[Month] END AS nvarchar(10)) AS XAxis
    FROM [PurchasePlanning].[HistoricalConsumption] h
    WHERE ',' + @Products + ',' LIKE '%,' + h.ProductSKU + ',%'
        AND (ISNULL(@Entity, '') = '' OR h.EntityCode = @Entity)
        AND (ISNULL(@Diagnosis, '') = '' OR h.DiagnosisCode = @Diagnosis)
    GROUP BY h.ProductSKU, CASE WHEN @Average = '2' THEN h.[Year] ELSE h.[Year] * 100 + h.[Month] END
    ORDER BY h.ProductSKU, XAxis;
END
GO

-- Checks an upload of consumption rows: @xmlElements is <Products><Product Fila="" ProductSKU=""/>
-- ...</Products>; each row whose SKU is no product's comes back with its row number and the error.
CREATE PROCEDURE [PurchasePlanning].[prcValidateProductsForHistoricalConsumption]
    @xmlElements nvarchar(max),
    @Usuario uniqueidentifier = NULL
AS
BEGIN
    DECLARE @xml xml = @xmlElements;
    SELECT T.c.value('@Fila', 'int') AS Fila, T.c.value('@ProductSKU', 'nvarchar(50)') AS ProductSKU, 'El producto no existe' AS Error
    FROM @xml.nodes('/Products/Product') AS T(c)
    WHERE NOT EXISTS (SELECT 1 FROM [PRODUCT].[Product] p WHERE p.ProductSKU = T.c.value('@ProductSKU', 'nvarchar(50)'))
    ORDER BY T.c.value('@Fila', 'int');
END
GO
