-- Procedures of the Feature schema; conventions as in IFF.sql.

-- Every company's settings, with the feature's and the company's names; GetList reads the
-- setting's id from a column named CurrencyID.
CREATE PROCEDURE [Feature].[prcGetFeatureConfigurationCompanyList]
AS
BEGIN
    SELECT fc.FeatureConfigurationCompanyID AS CurrencyID, fc.FeatureConfigurationID, f.FeatureConfigurationName,
           f.FeatureConfigurationDescription, fc.CompanyID, c.CompanyName, fc.FeatureConfigurationCompanyValue
    FROM [Feature].[FeatureConfigurationCompany] fc
    JOIN [Feature].[FeatureConfiguration] f ON f.FeatureConfigurationID = fc.FeatureConfigurationID
    JOIN [COMPANY].[Company] c ON c.CompanyID = fc.CompanyID
    ORDER BY c.CompanyName, f.FeatureConfigurationName;
END
GO

CREATE PROCEDURE [Feature].[prcGetFeatureConfigurationCompanyPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT fc.FeatureConfigurationCompanyID AS CurrencyID, fc.FeatureConfigurationID, f.FeatureConfigurationName,
           f.FeatureConfigurationDescription, fc.CompanyID, c.CompanyName, fc.FeatureConfigurationCompanyValue,
           COUNT(*) OVER () AS [Rows]
    FROM [Feature].[FeatureConfigurationCompany] fc
    JOIN [Feature].[FeatureConfiguration] f ON f.FeatureConfigurationID = fc.FeatureConfigurationID
    JOIN [COMPANY].[Company] c ON c.CompanyID = fc.CompanyID
    ORDER BY c.CompanyName, f.FeatureConfigurationName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The settings of the session's company (SESSION_CONTEXT('CompanyID'), set by the repository),
-- of the feature named @FeatureConfigurationName, or of every feature when it is NULL; a page of
-- them when the paging parameters are sent.
CREATE PROCEDURE [Feature].[prcGetFeatureConfigurationCompany]
    @FeatureConfigurationName nvarchar(100) = NULL,
    @Page int = NULL,
    @PageSize int = NULL
AS
BEGIN
    SELECT f.FeatureConfigurationID, f.FeatureConfigurationName, f.FeatureConfigurationDescription,
           fc.FeatureConfigurationCompanyValue
    FROM [Feature].[FeatureConfigurationCompany] fc
    JOIN [Feature].[FeatureConfiguration] f ON f.FeatureConfigurationID = fc.FeatureConfigurationID
    WHERE fc.CompanyID = SESSION_CONTEXT(N'CompanyID')
      AND (@FeatureConfigurationName IS NULL OR f.FeatureConfigurationName = @FeatureConfigurationName)
    ORDER BY f.FeatureConfigurationName
    OFFSET (ISNULL(@Page, 1) - 1) * ISNULL(@PageSize, 2147483647) ROWS FETCH NEXT ISNULL(@PageSize, 2147483647) ROWS ONLY;
END
GO

CREATE PROCEDURE [Feature].[prcFeatureConfigurationCompany_UPD]
    @FeatureConfigurationCompanyID uniqueidentifier,
    @FeatureConfigurationCompanyValue nvarchar(max)
AS
BEGIN
    UPDATE [Feature].[FeatureConfigurationCompany]
    SET FeatureConfigurationCompanyValue = @FeatureConfigurationCompanyValue
    WHERE FeatureConfigurationCompanyID = @FeatureConfigurationCompanyID;
END
GO
