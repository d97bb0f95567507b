-- Procedures of the PRODUCT schema (conventions: see the top of IFF.sql).

-- @VariablesOfProduct (the product's variables as JSON) is taken and not stored here: a product's
-- variables are written through IFF.prcProductVariable_ADD.
CREATE PROCEDURE [PRODUCT].[prcProduct_ADD]
    @ProductID uniqueidentifier = NULL OUTPUT,
    @ProductSKU nvarchar(50),
    @ProductName nvarchar(250),
    @ProductLookUp nvarchar(250) = NULL,
    @ProductTypeID uniqueidentifier,
    @PackageUnitID uniqueidentifier,
    @TypeSaleTaxID uniqueidentifier,
    @ProductPriceControl bit,
    @ManufacturerID uniqueidentifier,
    @ProductState bit,
    @CategoryID uniqueidentifier = NULL,
    @LastPrice money = 0,
    @LastQuantity int = 0,
    @VariablesOfProduct nvarchar(max) = NULL
AS
BEGIN
    IF @ProductID IS NULL OR @ProductID = '00000000-0000-0000-0000-000000000000' SET @ProductID = NEWID();
    INSERT INTO [PRODUCT].[Product] (ProductID, ProductSKU, ProductName, ProductLookUp, ProductTypeID, PackageUnitID, TypeSaleTaxID,
        ProductPriceControl, ManufacturerID, ProductState, CategoryID, LastPrice, LastQuantity)
    VALUES (@ProductID, @ProductSKU, @ProductName, @ProductLookUp, @ProductTypeID, @PackageUnitID, @TypeSaleTaxID,
        @ProductPriceControl, @ManufacturerID, @ProductState, NULLIF(@CategoryID, '00000000-0000-0000-0000-000000000000'), ISNULL(@LastPrice, 0), ISNULL(@LastQuantity, 0));
END
GO

CREATE PROCEDURE [PRODUCT].[prcProduct_UPD]
    @ProductID uniqueidentifier,
    @ProductSKU nvarchar(50),
    @ProductName nvarchar(250),
    @ProductLookUp nvarchar(250) = NULL,
    @ProductTypeID uniqueidentifier,
    @PackageUnitID uniqueidentifier,
    @TypeSaleTaxID uniqueidentifier,
    @ProductPriceControl bit,
    @ManufacturerID uniqueidentifier,
    @ProductState bit,
    @CategoryID uniqueidentifier = NULL,
    @LastPrice money = 0,
    @LastQuantity int = 0,
    @VariablesOfProduct nvarchar(max) = NULL
AS
BEGIN
    UPDATE [PRODUCT].[Product] SET ProductSKU = @ProductSKU, ProductName = @ProductName, ProductLookUp = @ProductLookUp,
        ProductTypeID = @ProductTypeID, PackageUnitID = @PackageUnitID, TypeSaleTaxID = @TypeSaleTaxID,
        ProductPriceControl = @ProductPriceControl, ManufacturerID = @ManufacturerID, ProductState = @ProductState,
        CategoryID = NULLIF(@CategoryID, '00000000-0000-0000-0000-000000000000'), LastPrice = ISNULL(@LastPrice, 0), LastQuantity = ISNULL(@LastQuantity, 0)
    WHERE ProductID = @ProductID;
END
GO

CREATE PROCEDURE [PRODUCT].[prcProduct_DEL]
    @ProductID uniqueidentifier
AS
BEGIN
    DELETE FROM [PRODUCT].[Product] WHERE ProductID = @ProductID;
END
GO

CREATE PROCEDURE [PRODUCT].[prcGetProduct]
    @ProductID uniqueidentifier
AS
BEGIN
    SELECT ProductID, ProductSKU, ProductName, ProductLookUp, ProductTypeID, PackageUnitID, TypeSaleTaxID,
        ProductPriceControl, ManufacturerID, ProductState, CategoryID, LastPrice, LastQuantity
    FROM [PRODUCT].[Product] WHERE ProductID = @ProductID;
END
GO

CREATE PROCEDURE [PRODUCT].[prcGetProductList_2]
AS
BEGIN
    SELECT p.ProductID, p.ProductSKU, p.ProductName, p.ProductLookUp, pt.ProductTypeName, pu.PackageUnitName, t.TypeSaleTaxName,
        p.ProductPriceControl, m.ManufacturerName, p.ProductState, ISNULL(c.CategoryName, '') AS CategoryName
    FROM [PRODUCT].[Product] p
        JOIN [IFF].[ProductType] pt ON pt.ProductTypeID = p.ProductTypeID
        JOIN [IFF].[PackageUnit] pu ON pu.PackageUnitID = p.PackageUnitID
        JOIN [IFF].[TypeSaleTax] t ON t.TypeSaleTaxID = p.TypeSaleTaxID
        JOIN [IFF].[Manufacturer] m ON m.ManufacturerID = p.ManufacturerID
        LEFT JOIN [IFF].[Category] c ON c.CategoryID = p.CategoryID
    ORDER BY p.ProductName;
END
GO

CREATE PROCEDURE [PRODUCT].[prcGetProductPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT p.ProductID, p.ProductSKU, p.ProductName, p.ProductLookUp, pt.ProductTypeName, pu.PackageUnitName, t.TypeSaleTaxName,
        p.ProductPriceControl, m.ManufacturerName, p.ProductState, ISNULL(c.CategoryName, '') AS CategoryName, COUNT(*) OVER () AS [Rows]
    FROM [PRODUCT].[Product] p
        JOIN [IFF].[ProductType] pt ON pt.ProductTypeID = p.ProductTypeID
        JOIN [IFF].[PackageUnit] pu ON pu.PackageUnitID = p.PackageUnitID
        JOIN [IFF].[TypeSaleTax] t ON t.TypeSaleTaxID = p.TypeSaleTaxID
        JOIN [IFF].[Manufacturer] m ON m.ManufacturerID = p.ManufacturerID
        LEFT JOIN [IFF].[Category] c ON c.CategoryID = p.CategoryID
    ORDER BY p.ProductName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [PRODUCT].[prcGetProductListByProductType]
    @ProductTypeID uniqueidentifier
AS
BEGIN
    SELECT p.ProductID, p.ProductSKU, p.ProductName, p.ProductLookUp, pt.ProductTypeName, pu.PackageUnitName,
        p.ProductPriceControl, m.ManufacturerName, p.ProductState, c.CategoryName
    FROM [PRODUCT].[Product] p
        JOIN [IFF].[ProductType] pt ON pt.ProductTypeID = p.ProductTypeID
        JOIN [IFF].[PackageUnit] pu ON pu.PackageUnitID = p.PackageUnitID
        JOIN [IFF].[Manufacturer] m ON m.ManufacturerID = p.ManufacturerID
        LEFT JOIN [IFF].[Category] c ON c.CategoryID = p.CategoryID
    WHERE p.ProductTypeID = @ProductTypeID
    ORDER BY p.ProductName;
END
GO

CREATE PROCEDURE [PRODUCT].[prcGetProductListByProductTypePaginado]
    @Page int = 1,
    @PageSize int = 10,
    @ProductTypeID uniqueidentifier
AS
BEGIN
    SELECT p.ProductID, p.ProductSKU, p.ProductName, p.ProductLookUp, pt.ProductTypeName, pu.PackageUnitName,
        p.ProductPriceControl, m.ManufacturerName, p.ProductState, c.CategoryName, COUNT(*) OVER () AS [Rows]
    FROM [PRODUCT].[Product] p
        JOIN [IFF].[ProductType] pt ON pt.ProductTypeID = p.ProductTypeID
        JOIN [IFF].[PackageUnit] pu ON pu.PackageUnitID = p.PackageUnitID
        JOIN [IFF].[Manufacturer] m ON m.ManufacturerID = p.ManufacturerID
        LEFT JOIN [IFF].[Category] c ON c.CategoryID = p.CategoryID
    WHERE p.ProductTypeID = @ProductTypeID
    ORDER BY p.ProductName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The products whose SKU contains @ProductSKU.
CREATE PROCEDURE [PRODUCT].[prcGetProductsBySKU]
    @ProductSKU nvarchar(50)
AS
BEGIN
    SELECT ProductID, ProductName, ProductSKU FROM [PRODUCT].[Product]
    WHERE ProductSKU LIKE '%' + @ProductSKU + '%'
    ORDER BY ProductSKU;
END
GO

CREATE PROCEDURE [PRODUCT].[prcGetProductsBySKUPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @ProductSKU nvarchar(50)
AS
BEGIN
    SELECT ProductID, ProductName, ProductSKU, COUNT(*) OVER () AS [Rows] FROM [PRODUCT].[Product]
    WHERE ProductSKU LIKE '%' + @ProductSKU + '%'
    ORDER BY ProductSKU
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- Adds a product whose type, package unit, sale tax, manufacturer and category come by name;
-- an unknown name (the category's may be missing) adds nothing.
CREATE PROCEDURE [PRODUCT].[prcProduct_ADD_Masive]
    @ProductID uniqueidentifier = NULL OUTPUT,
    @ProductSKU nvarchar(50),
    @ProductName nvarchar(250),
    @ProductLookUp nvarchar(250) = NULL,
    @ProductTypeName nvarchar(100),
    @PackageUnitName nvarchar(100),
    @TypeSaleTaxName nvarchar(100),
    @ProductPriceControl bit,
    @ManufacturerName nvarchar(100),
    @ProductState bit,
    @CategoryName nvarchar(100) = NULL,
    @LastPrice money = 0,
    @LastQuantity int = 0,
    @LastSupplier nvarchar(250) = NULL,
    @VariablesOfProduct nvarchar(max) = NULL
AS
BEGIN
    IF @ProductID IS NULL OR @ProductID = '00000000-0000-0000-0000-000000000000' SET @ProductID = NEWID();
    INSERT INTO [PRODUCT].[Product] (ProductID, ProductSKU, ProductName, ProductLookUp, ProductTypeID, PackageUnitID, TypeSaleTaxID,
        ProductPriceControl, ManufacturerID, ProductState, CategoryID, LastPrice, LastQuantity, LastSupplier)
    SELECT TOP (1) @ProductID, @ProductSKU, @ProductName, @ProductLookUp, pt.ProductTypeID, pu.PackageUnitID, t.TypeSaleTaxID,
        @ProductPriceControl, m.ManufacturerID, @ProductState,
        (SELECT TOP (1) c.CategoryID FROM [IFF].[Category] c WHERE c.CategoryName = @CategoryName),
        ISNULL(@LastPrice, 0), ISNULL(@LastQuantity, 0), @LastSupplier
    FROM [IFF].[ProductType] pt, [IFF].[PackageUnit] pu, [IFF].[TypeSaleTax] t, [IFF].[Manufacturer] m
    WHERE pt.ProductTypeName = @ProductTypeName AND pu.PackageUnitName = @PackageUnitName
        AND t.TypeSaleTaxName = @TypeSaleTaxName AND m.ManufacturerName = @ManufacturerName;
END
GO

-- Changes the name and state of the products with the given SKU.
CREATE PROCEDURE [PRODUCT].[prcProduct_UPD_Masive]
    @ProductSKU nvarchar(50),
    @ProductName nvarchar(250),
    @ProductState bit
AS
BEGIN
    UPDATE [PRODUCT].[Product] SET ProductName = @ProductName, ProductState = @ProductState WHERE ProductSKU = @ProductSKU;
END
GO

CREATE PROCEDURE [PRODUCT].[prcProduct_UPD_LastInfo]
    @ProductID uniqueidentifier,
    @LastSupplier nvarchar(250) = NULL,
    @LastPrice money,
    @LastQuantity int,
    @LastBrand nvarchar(250) = NULL
AS
BEGIN
    UPDATE [PRODUCT].[Product] SET LastSupplier = @LastSupplier, LastPrice = @LastPrice, LastQuantity = @LastQuantity, LastBrand = @LastBrand
    WHERE ProductID = @ProductID;
END
GO

-- One uploaded product, as the element
--   <Product ProductSKU="" ProductName="" ProductLookUp="" ProductTypeName="" PackageUnitName=""
--            TypeSaleTaxName="" ManufacturerName="" CategoryName="" ProductPriceControl="0|1" ProductState="0|1" />
-- added as prcProduct_ADD_Masive adds one (an unknown name adds nothing). @Token names the
-- upload; no upload log is kept, so it is not stored.
CREATE PROCEDURE [PRODUCT].[prcProduct_INSXML]
    @xmlElements nvarchar(max),
    @Token uniqueidentifier = NULL
AS
BEGIN
    DECLARE @x xml = @xmlElements;
    DECLARE @ProductSKU nvarchar(50) = @x.value('(/*/@ProductSKU)[1]', 'nvarchar(50)'),
        @ProductName nvarchar(250) = @x.value('(/*/@ProductName)[1]', 'nvarchar(250)'),
        @ProductLookUp nvarchar(250) = @x.value('(/*/@ProductLookUp)[1]', 'nvarchar(250)'),
        @ProductTypeName nvarchar(100) = @x.value('(/*/@ProductTypeName)[1]', 'nvarchar(100)'),
        @PackageUnitName nvarchar(100) = @x.value('(/*/@PackageUnitName)[1]', 'nvarchar(100)'),
        @TypeSaleTaxName nvarchar(100) = @x.value('(/*/@TypeSaleTaxName)[1]', 'nvarchar(100)'),
        @ManufacturerName nvarchar(100) = @x.value('(/*/@ManufacturerName)[1]', 'nvarchar(100)'),
        @CategoryName nvarchar(100) = @x.value('(/*/@CategoryName)[1]', 'nvarchar(100)'),
        @ProductPriceControl bit = @x.value('(/*/@ProductPriceControl)[1]', 'bit'),
        @ProductState bit = @x.value('(/*/@ProductState)[1]', 'bit');
    EXEC [PRODUCT].[prcProduct_ADD_Masive] @ProductSKU = @ProductSKU, @ProductName = @ProductName, @ProductLookUp = @ProductLookUp,
        @ProductTypeName = @ProductTypeName, @PackageUnitName = @PackageUnitName, @TypeSaleTaxName = @TypeSaleTaxName,
        @ProductPriceControl = @ProductPriceControl, @ManufacturerName = @ManufacturerName, @ProductState = @ProductState,
        @CategoryName = @CategoryName;
END
GO

-- One uploaded change, as the element <ProductUpdate ProductSKU="" ProductName="" ProductState="0|1" />,
-- applied as prcProduct_UPD_Masive applies it. @Token as in prcProduct_INSXML.
CREATE PROCEDURE [PRODUCT].[prcProduct_INSXMLUpdate]
    @xmlElements nvarchar(max),
    @Token uniqueidentifier = NULL
AS
BEGIN
    DECLARE @x xml = @xmlElements;
    DECLARE @ProductSKU nvarchar(50) = @x.value('(/*/@ProductSKU)[1]', 'nvarchar(50)'),
        @ProductName nvarchar(250) = @x.value('(/*/@ProductName)[1]', 'nvarchar(250)'),
        @ProductState bit = @x.value('(/*/@ProductState)[1]', 'bit');
    EXEC [PRODUCT].[prcProduct_UPD_Masive] @ProductSKU = @ProductSKU, @ProductName = @ProductName, @ProductState = @ProductState;
END
GO

-- A product's variables, with their type and the product's category.
CREATE PROCEDURE [PRODUCT].[prcGetProductVariableofProduct]
    @ProductID uniqueidentifier
AS
BEGIN
    SELECT pv.ProductVariableID, pv.VariableValue, v.VariableID, v.VariableName, v.VariableDescription, v.VariableAlias,
        v.VariableFormat, v.VariableIsRequired, v.VariableToSupplier, v.VariableValues, vt.VariableTypeID, vt.VariableTypeName, p.CategoryID
    FROM [PRODUCT].[ProductVariable] pv
        JOIN [PRODUCT].[Product] p ON p.ProductID = pv.ProductID
        JOIN [IFF].[Variable] v ON v.VariableID = pv.VariableID
        JOIN [IFF].[VariableType] vt ON vt.VariableTypeID = v.VariableTypeID
    WHERE pv.ProductID = @ProductID
    ORDER BY v.VariableName;
END
GO

CREATE PROCEDURE [Product].[prcProductSupplierProduct_UPD]
    @ProductSupplierProductID uniqueidentifier,
    @ProductQualityID uniqueidentifier
AS
BEGIN
    UPDATE [PRODUCT].[ProductSupplierProduct] SET ProductQualityID = @ProductQualityID WHERE ProductSupplierProductID = @ProductSupplierProductID;
END
GO

-- The session company's product-supplier-product links with their product's name, SKU and sales
-- tax, and the supplier of the supplier product (the first by name among the suppliers that hold
-- its category). Quantity is the product's last bought quantity (PRODUCT.Product.LastQuantity).
CREATE PROCEDURE [Product].[prcGetProductSupplierProductList]
AS
BEGIN
    SELECT psp.ProductSupplierProductID, psp.Price, p.ProductName, p.ProductSKU,
        ISNULL((SELECT MIN(s.SupplierName) FROM [Supplier].[SupplierCategory] sc JOIN [Supplier].[Supplier] s ON s.SupplierID = sc.SupplierID
                WHERE sc.CategoryID = sp.CategoryID), N'') AS SupplierName,
        ISNULL(t.TypeSaleTaxName, N'') AS TypeSaleTaxName, p.LastQuantity AS Quantity
    FROM [PRODUCT].[ProductSupplierProduct] psp
    JOIN [PRODUCT].[Product] p ON p.ProductID = psp.ProductID
    JOIN [Supplier].[SupplierProduct] sp ON sp.SupplierProductID = psp.SupplierProductID
    LEFT JOIN [IFF].[TypeSaleTax] t ON t.TypeSaleTaxID = p.TypeSaleTaxID
    WHERE psp.CompanyID = SESSION_CONTEXT(N'CompanyID')
    ORDER BY p.ProductName;
END
GO

CREATE PROCEDURE [Product].[prcGetProductSupplierProductPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT psp.ProductSupplierProductID, psp.Price, p.ProductName, p.ProductSKU,
        ISNULL((SELECT MIN(s.SupplierName) FROM [Supplier].[SupplierCategory] sc JOIN [Supplier].[Supplier] s ON s.SupplierID = sc.SupplierID
                WHERE sc.CategoryID = sp.CategoryID), N'') AS SupplierName,
        ISNULL(t.TypeSaleTaxName, N'') AS TypeSaleTaxName, p.LastQuantity AS Quantity, COUNT(*) OVER () AS [Rows]
    FROM [PRODUCT].[ProductSupplierProduct] psp
    JOIN [PRODUCT].[Product] p ON p.ProductID = psp.ProductID
    JOIN [Supplier].[SupplierProduct] sp ON sp.SupplierProductID = psp.SupplierProductID
    LEFT JOIN [IFF].[TypeSaleTax] t ON t.TypeSaleTaxID = p.TypeSaleTaxID
    WHERE psp.CompanyID = SESSION_CONTEXT(N'CompanyID')
    ORDER BY p.ProductName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- MakeOffer's link of a product to a supplier product: the existing link of the two (its price and
-- sale tax updated) or a new one with @ProductSupplierProductID (a new id when it is empty), for
-- the company of the session. @BiddingOfferSupplierID and @BiddingSupplierID are not needed.
CREATE PROCEDURE [Product].[prcProductSupplierProduct_ADDOffer]
    @ProductSupplierProductID uniqueidentifier = NULL OUTPUT,
    @ProductID uniqueidentifier,
    @SupplierProductID uniqueidentifier,
    @TypeSaleTaxName nvarchar(100) = NULL,
    @Price money,
    @BiddingOfferSupplierID uniqueidentifier = NULL,
    @BiddingSupplierID uniqueidentifier = NULL
AS
BEGIN
    DECLARE @ExistingID uniqueidentifier;
    DECLARE @TypeSaleTaxID uniqueidentifier;
    SELECT @TypeSaleTaxID = TypeSaleTaxID FROM [IFF].[TypeSaleTax] WHERE TypeSaleTaxName = @TypeSaleTaxName;
    SELECT @ExistingID = ProductSupplierProductID FROM [PRODUCT].[ProductSupplierProduct]
    WHERE ProductID = @ProductID AND SupplierProductID = @SupplierProductID;
    IF @ExistingID IS NOT NULL
    BEGIN
        SET @ProductSupplierProductID = @ExistingID;
        UPDATE [PRODUCT].[ProductSupplierProduct] SET Price = @Price, TypeSaleTaxID = @TypeSaleTaxID
        WHERE ProductSupplierProductID = @ExistingID;
    END
    ELSE
    BEGIN
        IF @ProductSupplierProductID IS NULL OR @ProductSupplierProductID = '00000000-0000-0000-0000-000000000000' SET @ProductSupplierProductID = NEWID();
        INSERT INTO [PRODUCT].[ProductSupplierProduct] (ProductSupplierProductID, CompanyID, ProductID, SupplierProductID, TypeSaleTaxID, Price)
        VALUES (@ProductSupplierProductID, SESSION_CONTEXT(N'CompanyID'), @ProductID, @SupplierProductID, @TypeSaleTaxID, @Price);
    END
END
GO
