-- Procedures of the IFF schema. Conventions of every schema's file:
-- *_ADD gives a new id to its InputOutput id when it comes in empty; *_ADD, *_UPD and *_DEL
-- return the rows they change. Paged lists take the @Page (1-based) and @PageSize
-- that BaseData.AddFilter sends and repeat the total in a [Rows] column.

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
    @PageSize int = 10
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
    @PageSize int = 10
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
    @PageSize int = 10
AS
BEGIN
    SELECT PaymentMethodID, PaymentMethodName, PaymentMethodWeight, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[PaymentMethod]
    ORDER BY PaymentMethodName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcGetContactType]
    @ContactTypeID uniqueidentifier
AS
BEGIN
    SELECT ContactTypeID, ContactTypeName FROM [IFF].[ContactType] WHERE ContactTypeID = @ContactTypeID;
END
GO

-- Lookups (acknowledgments, address purposes, certifications, geography, documents, ...).

CREATE PROCEDURE [IFF].[prcAcknowledgment_ADD]
    @AcknowledgmentID uniqueidentifier = NULL OUTPUT,
    @AcknowledgmentName nvarchar(100)
AS
BEGIN
    IF @AcknowledgmentID IS NULL OR @AcknowledgmentID = '00000000-0000-0000-0000-000000000000' SET @AcknowledgmentID = NEWID();
    INSERT INTO [IFF].[Acknowledgment] (AcknowledgmentID, AcknowledgmentName) VALUES (@AcknowledgmentID, @AcknowledgmentName);
END
GO

CREATE PROCEDURE [IFF].[prcAcknowledgment_UPD]
    @AcknowledgmentID uniqueidentifier,
    @AcknowledgmentName nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[Acknowledgment] SET AcknowledgmentName = @AcknowledgmentName WHERE AcknowledgmentID = @AcknowledgmentID;
END
GO

CREATE PROCEDURE [IFF].[prcAcknowledgment_DEL]
    @AcknowledgmentID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[Acknowledgment] WHERE AcknowledgmentID = @AcknowledgmentID;
END
GO

CREATE PROCEDURE [IFF].[prcGetAcknowledgment]
    @AcknowledgmentID uniqueidentifier
AS
BEGIN
    SELECT AcknowledgmentID, AcknowledgmentName FROM [IFF].[Acknowledgment] WHERE AcknowledgmentID = @AcknowledgmentID;
END
GO

CREATE PROCEDURE [IFF].[prcGetAcknowledgmentList]
AS
BEGIN
    SELECT AcknowledgmentID, AcknowledgmentName FROM [IFF].[Acknowledgment] ORDER BY AcknowledgmentName;
END
GO

CREATE PROCEDURE [IFF].[prcGetAcknowledgmentPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT AcknowledgmentID, AcknowledgmentName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[Acknowledgment]
    ORDER BY AcknowledgmentName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcAdressPurpose_ADD]
    @PurposeID uniqueidentifier = NULL OUTPUT,
    @PurposeName nvarchar(100)
AS
BEGIN
    IF @PurposeID IS NULL OR @PurposeID = '00000000-0000-0000-0000-000000000000' SET @PurposeID = NEWID();
    INSERT INTO [IFF].[AdressPurpose] (PurposeID, PurposeName) VALUES (@PurposeID, @PurposeName);
END
GO

CREATE PROCEDURE [IFF].[prcAdressPurpose_UPD]
    @PurposeID uniqueidentifier,
    @PurposeName nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[AdressPurpose] SET PurposeName = @PurposeName WHERE PurposeID = @PurposeID;
END
GO

CREATE PROCEDURE [IFF].[prcAdressPurpose_DEL]
    @PurposeID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[AdressPurpose] WHERE PurposeID = @PurposeID;
END
GO

CREATE PROCEDURE [IFF].[prcGetAdressPurpose]
    @PurposeID uniqueidentifier
AS
BEGIN
    SELECT PurposeID, PurposeName FROM [IFF].[AdressPurpose] WHERE PurposeID = @PurposeID;
END
GO

CREATE PROCEDURE [IFF].[prcGetAdressPurposeList]
AS
BEGIN
    SELECT PurposeID, PurposeName FROM [IFF].[AdressPurpose] ORDER BY PurposeName;
END
GO

CREATE PROCEDURE [IFF].[prcGetAdressPurposePaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT PurposeID, PurposeName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[AdressPurpose]
    ORDER BY PurposeName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcCertification_ADD]
    @CertificationID uniqueidentifier = NULL OUTPUT,
    @CertificationName nvarchar(100),
    @CertificationWeight int
AS
BEGIN
    IF @CertificationID IS NULL OR @CertificationID = '00000000-0000-0000-0000-000000000000' SET @CertificationID = NEWID();
    INSERT INTO [IFF].[Certification] (CertificationID, CertificationName, CertificationWeight) VALUES (@CertificationID, @CertificationName, @CertificationWeight);
END
GO

CREATE PROCEDURE [IFF].[prcCertification_UPD]
    @CertificationID uniqueidentifier,
    @CertificationName nvarchar(100),
    @CertificationWeight int
AS
BEGIN
    UPDATE [IFF].[Certification] SET CertificationName = @CertificationName, CertificationWeight = @CertificationWeight WHERE CertificationID = @CertificationID;
END
GO

CREATE PROCEDURE [IFF].[prcCertification_DEL]
    @CertificationID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[Certification] WHERE CertificationID = @CertificationID;
END
GO

CREATE PROCEDURE [IFF].[prcGetCertification]
    @CertificationID uniqueidentifier
AS
BEGIN
    SELECT CertificationID, CertificationName, CertificationWeight FROM [IFF].[Certification] WHERE CertificationID = @CertificationID;
END
GO

CREATE PROCEDURE [IFF].[prcGetCertificationList]
AS
BEGIN
    SELECT CertificationID, CertificationName, CertificationWeight FROM [IFF].[Certification] ORDER BY CertificationName;
END
GO

CREATE PROCEDURE [IFF].[prcGetCertificationPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT CertificationID, CertificationName, CertificationWeight, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[Certification]
    ORDER BY CertificationName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcCorporateSector_ADD]
    @CorporateSectorID uniqueidentifier = NULL OUTPUT,
    @CorporateSectorName nvarchar(150)
AS
BEGIN
    IF @CorporateSectorID IS NULL OR @CorporateSectorID = '00000000-0000-0000-0000-000000000000' SET @CorporateSectorID = NEWID();
    INSERT INTO [IFF].[CorporateSector] (CorporateSectorID, CorporateSectorName) VALUES (@CorporateSectorID, @CorporateSectorName);
END
GO

CREATE PROCEDURE [IFF].[prcCorporateSector_UPD]
    @CorporateSectorID uniqueidentifier,
    @CorporateSectorName nvarchar(150)
AS
BEGIN
    UPDATE [IFF].[CorporateSector] SET CorporateSectorName = @CorporateSectorName WHERE CorporateSectorID = @CorporateSectorID;
END
GO

CREATE PROCEDURE [IFF].[prcCorporateSector_DEL]
    @CorporateSectorID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[CorporateSector] WHERE CorporateSectorID = @CorporateSectorID;
END
GO

CREATE PROCEDURE [IFF].[prcGetCorporateSector]
    @CorporateSectorID uniqueidentifier
AS
BEGIN
    SELECT CorporateSectorID, CorporateSectorName FROM [IFF].[CorporateSector] WHERE CorporateSectorID = @CorporateSectorID;
END
GO

CREATE PROCEDURE [IFF].[prcGetCorporateSectorList]
AS
BEGIN
    SELECT CorporateSectorID, CorporateSectorName FROM [IFF].[CorporateSector] ORDER BY CorporateSectorName;
END
GO

CREATE PROCEDURE [IFF].[prcGetCorporateSectorPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT CorporateSectorID, CorporateSectorName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[CorporateSector]
    ORDER BY CorporateSectorName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcDeliveryAgreement_ADD]
    @DeliveryAgreementID uniqueidentifier = NULL OUTPUT,
    @DeliveryAgreementName nvarchar(100)
AS
BEGIN
    IF @DeliveryAgreementID IS NULL OR @DeliveryAgreementID = '00000000-0000-0000-0000-000000000000' SET @DeliveryAgreementID = NEWID();
    INSERT INTO [IFF].[DeliveryAgreement] (DeliveryAgreementID, DeliveryAgreementName) VALUES (@DeliveryAgreementID, @DeliveryAgreementName);
END
GO

CREATE PROCEDURE [IFF].[prcDeliveryAgreement_UPD]
    @DeliveryAgreementID uniqueidentifier,
    @DeliveryAgreementName nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[DeliveryAgreement] SET DeliveryAgreementName = @DeliveryAgreementName WHERE DeliveryAgreementID = @DeliveryAgreementID;
END
GO

CREATE PROCEDURE [IFF].[prcDeliveryAgreement_DEL]
    @DeliveryAgreementID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[DeliveryAgreement] WHERE DeliveryAgreementID = @DeliveryAgreementID;
END
GO

CREATE PROCEDURE [IFF].[prcGetDeliveryAgreement]
    @DeliveryAgreementID uniqueidentifier
AS
BEGIN
    SELECT DeliveryAgreementID, DeliveryAgreementName FROM [IFF].[DeliveryAgreement] WHERE DeliveryAgreementID = @DeliveryAgreementID;
END
GO

CREATE PROCEDURE [IFF].[prcGetDeliveryAgreementList]
AS
BEGIN
    SELECT DeliveryAgreementID, DeliveryAgreementName FROM [IFF].[DeliveryAgreement] ORDER BY DeliveryAgreementName;
END
GO

CREATE PROCEDURE [IFF].[prcGetDeliveryAgreementPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT DeliveryAgreementID, DeliveryAgreementName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[DeliveryAgreement]
    ORDER BY DeliveryAgreementName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcDocument_ADD]
    @DocumentID uniqueidentifier = NULL OUTPUT,
    @DocumentName nvarchar(100),
    @HasTemplate bit,
    @TemplatePath nvarchar(500) = NULL,
    @FileName nvarchar(260) = NULL
AS
BEGIN
    IF @DocumentID IS NULL OR @DocumentID = '00000000-0000-0000-0000-000000000000' SET @DocumentID = NEWID();
    INSERT INTO [IFF].[Document] (DocumentID, DocumentName, HasTemplate, TemplatePath, FileName) VALUES (@DocumentID, @DocumentName, @HasTemplate, @TemplatePath, @FileName);
END
GO

CREATE PROCEDURE [IFF].[prcDocument_UPD]
    @DocumentID uniqueidentifier,
    @DocumentName nvarchar(100),
    @HasTemplate bit,
    @TemplatePath nvarchar(500) = NULL,
    @FileName nvarchar(260) = NULL
AS
BEGIN
    UPDATE [IFF].[Document] SET DocumentName = @DocumentName, HasTemplate = @HasTemplate, TemplatePath = @TemplatePath, FileName = @FileName WHERE DocumentID = @DocumentID;
END
GO

CREATE PROCEDURE [IFF].[prcDocument_DEL]
    @DocumentID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[Document] WHERE DocumentID = @DocumentID;
END
GO

CREATE PROCEDURE [IFF].[prcGetDocument]
    @DocumentID uniqueidentifier
AS
BEGIN
    SELECT DocumentID, DocumentName, HasTemplate, TemplatePath, FileName FROM [IFF].[Document] WHERE DocumentID = @DocumentID;
END
GO

CREATE PROCEDURE [IFF].[prcGetDocumentList]
AS
BEGIN
    SELECT DocumentID, DocumentName, HasTemplate, TemplatePath, FileName FROM [IFF].[Document] ORDER BY DocumentName;
END
GO

CREATE PROCEDURE [IFF].[prcGetDocumentPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT DocumentID, DocumentName, HasTemplate, TemplatePath, FileName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[Document]
    ORDER BY DocumentName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcDocumentType_ADD]
    @DocumentTypeID uniqueidentifier = NULL OUTPUT,
    @DocumentTypeName nvarchar(100),
    @DocumentTypeModule nvarchar(100)
AS
BEGIN
    IF @DocumentTypeID IS NULL OR @DocumentTypeID = '00000000-0000-0000-0000-000000000000' SET @DocumentTypeID = NEWID();
    INSERT INTO [IFF].[DocumentType] (DocumentTypeID, DocumentTypeName, DocumentTypeModule) VALUES (@DocumentTypeID, @DocumentTypeName, @DocumentTypeModule);
END
GO

CREATE PROCEDURE [IFF].[prcDocumentType_UPD]
    @DocumentTypeID uniqueidentifier,
    @DocumentTypeName nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[DocumentType] SET DocumentTypeName = @DocumentTypeName WHERE DocumentTypeID = @DocumentTypeID;
END
GO

CREATE PROCEDURE [IFF].[prcDocumentType_DEL]
    @DocumentTypeID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[DocumentType] WHERE DocumentTypeID = @DocumentTypeID;
END
GO

CREATE PROCEDURE [IFF].[prcGetDocumentType]
    @DocumentTypeID uniqueidentifier
AS
BEGIN
    SELECT DocumentTypeID, DocumentTypeName, DocumentTypeModule FROM [IFF].[DocumentType] WHERE DocumentTypeID = @DocumentTypeID;
END
GO

CREATE PROCEDURE [IFF].[prcGetDocumentTypeList]
AS
BEGIN
    SELECT DocumentTypeID AS DocumentID, DocumentTypeName AS DocumentName, DocumentTypeModule AS DocumentModule FROM [IFF].[DocumentType] ORDER BY DocumentTypeName;
END
GO

CREATE PROCEDURE [IFF].[prcGetDocumentTypePaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT DocumentTypeID AS DocumentID, DocumentTypeName AS DocumentName, DocumentTypeModule AS DocumentModule, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[DocumentType]
    ORDER BY DocumentTypeName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcLogisticCompany_ADD]
    @LogisticCompanyID uniqueidentifier = NULL OUTPUT,
    @LogisticCompanyName nvarchar(100),
    @LogisticCompanyPhone nvarchar(50) = NULL,
    @LogisticCompanyEmail nvarchar(100) = NULL,
    @LogisticCompanyTrackingURI nvarchar(500)
AS
BEGIN
    IF @LogisticCompanyID IS NULL OR @LogisticCompanyID = '00000000-0000-0000-0000-000000000000' SET @LogisticCompanyID = NEWID();
    INSERT INTO [IFF].[LogisticCompany] (LogisticCompanyID, LogisticCompanyName, LogisticCompanyPhone, LogisticCompanyEmail, LogisticCompanyTrackingURI) VALUES (@LogisticCompanyID, @LogisticCompanyName, @LogisticCompanyPhone, @LogisticCompanyEmail, @LogisticCompanyTrackingURI);
END
GO

CREATE PROCEDURE [IFF].[prcLogisticCompany_UPD]
    @LogisticCompanyID uniqueidentifier,
    @LogisticCompanyName nvarchar(100),
    @LogisticCompanyPhone nvarchar(50) = NULL,
    @LogisticCompanyEmail nvarchar(100) = NULL,
    @LogisticCompanyTrackingURI nvarchar(500)
AS
BEGIN
    UPDATE [IFF].[LogisticCompany] SET LogisticCompanyName = @LogisticCompanyName, LogisticCompanyPhone = @LogisticCompanyPhone, LogisticCompanyEmail = @LogisticCompanyEmail, LogisticCompanyTrackingURI = @LogisticCompanyTrackingURI WHERE LogisticCompanyID = @LogisticCompanyID;
END
GO

CREATE PROCEDURE [IFF].[prcLogisticCompany_DEL]
    @LogisticCompanyID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[LogisticCompany] WHERE LogisticCompanyID = @LogisticCompanyID;
END
GO

CREATE PROCEDURE [IFF].[prcGetLogisticCompany]
    @LogisticCompanyID uniqueidentifier
AS
BEGIN
    SELECT LogisticCompanyID, LogisticCompanyName, LogisticCompanyPhone, LogisticCompanyEmail, LogisticCompanyTrackingURI FROM [IFF].[LogisticCompany] WHERE LogisticCompanyID = @LogisticCompanyID;
END
GO

CREATE PROCEDURE [IFF].[prcGetLogisticCompanyList]
AS
BEGIN
    SELECT LogisticCompanyID, LogisticCompanyName, LogisticCompanyPhone, LogisticCompanyEmail, LogisticCompanyTrackingURI FROM [IFF].[LogisticCompany] ORDER BY LogisticCompanyName;
END
GO

CREATE PROCEDURE [IFF].[prcGetLogisticCompanyPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT LogisticCompanyID, LogisticCompanyName, LogisticCompanyPhone, LogisticCompanyEmail, LogisticCompanyTrackingURI, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[LogisticCompany]
    ORDER BY LogisticCompanyName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcRiskLevel_ADD]
    @RiskLevelID uniqueidentifier = NULL OUTPUT,
    @RiskLevelName nvarchar(100),
    @RiskLevelIndex int
AS
BEGIN
    IF @RiskLevelID IS NULL OR @RiskLevelID = '00000000-0000-0000-0000-000000000000' SET @RiskLevelID = NEWID();
    INSERT INTO [IFF].[RiskLevel] (RiskLevelID, RiskLevelName, RiskLevelIndex) VALUES (@RiskLevelID, @RiskLevelName, @RiskLevelIndex);
END
GO

CREATE PROCEDURE [IFF].[prcRiskLevel_UPD]
    @RiskLevelID uniqueidentifier,
    @RiskLevelName nvarchar(100),
    @RiskLevelIndex int
AS
BEGIN
    UPDATE [IFF].[RiskLevel] SET RiskLevelName = @RiskLevelName, RiskLevelIndex = @RiskLevelIndex WHERE RiskLevelID = @RiskLevelID;
END
GO

CREATE PROCEDURE [IFF].[prcRiskLevel_DEL]
    @RiskLevelID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[RiskLevel] WHERE RiskLevelID = @RiskLevelID;
END
GO

CREATE PROCEDURE [IFF].[prcGetRiskLevel]
    @RiskLevelID uniqueidentifier
AS
BEGIN
    SELECT RiskLevelID, RiskLevelName, RiskLevelIndex FROM [IFF].[RiskLevel] WHERE RiskLevelID = @RiskLevelID;
END
GO

CREATE PROCEDURE [IFF].[prcGetRiskLevelList]
AS
BEGIN
    SELECT RiskLevelID, RiskLevelName, RiskLevelIndex FROM [IFF].[RiskLevel] ORDER BY RiskLevelName;
END
GO

CREATE PROCEDURE [IFF].[prcGetRiskLevelPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT RiskLevelID, RiskLevelName, RiskLevelIndex, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[RiskLevel]
    ORDER BY RiskLevelName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcSalesExperience_ADD]
    @SalesExperienceID uniqueidentifier = NULL OUTPUT,
    @SalesExperienceVolume nvarchar(100)
AS
BEGIN
    IF @SalesExperienceID IS NULL OR @SalesExperienceID = '00000000-0000-0000-0000-000000000000' SET @SalesExperienceID = NEWID();
    INSERT INTO [IFF].[SalesExperience] (SalesExperienceID, SalesExperienceVolume) VALUES (@SalesExperienceID, @SalesExperienceVolume);
END
GO

CREATE PROCEDURE [IFF].[prcSalesExperience_UPD]
    @SalesExperienceID uniqueidentifier,
    @SalesExperienceVolume nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[SalesExperience] SET SalesExperienceVolume = @SalesExperienceVolume WHERE SalesExperienceID = @SalesExperienceID;
END
GO

CREATE PROCEDURE [IFF].[prcSalesExperience_DEL]
    @SalesExperienceID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[SalesExperience] WHERE SalesExperienceID = @SalesExperienceID;
END
GO

CREATE PROCEDURE [IFF].[prcGetSalesExperience]
    @SalesExperienceID uniqueidentifier
AS
BEGIN
    SELECT SalesExperienceID, SalesExperienceVolume FROM [IFF].[SalesExperience] WHERE SalesExperienceID = @SalesExperienceID;
END
GO

CREATE PROCEDURE [IFF].[prcGetSalesExperienceList]
AS
BEGIN
    SELECT SalesExperienceID, SalesExperienceVolume FROM [IFF].[SalesExperience] ORDER BY SalesExperienceVolume;
END
GO

CREATE PROCEDURE [IFF].[prcGetSalesExperiencePaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT SalesExperienceID, SalesExperienceVolume, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[SalesExperience]
    ORDER BY SalesExperienceVolume
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO


CREATE PROCEDURE [IFF].[prcGeographicalState_ADD]
    @GeographicalStateID uniqueidentifier = NULL OUTPUT,
    @GeographicalStateName nvarchar(100),
    @CountryID uniqueidentifier
AS
BEGIN
    IF @GeographicalStateID IS NULL OR @GeographicalStateID = '00000000-0000-0000-0000-000000000000' SET @GeographicalStateID = NEWID();
    INSERT INTO [IFF].[GeographicalState] (GeographicalStateID, GeographicalStateName, CountryID) VALUES (@GeographicalStateID, @GeographicalStateName, @CountryID);
END
GO

CREATE PROCEDURE [IFF].[prcGeographicalState_UPD]
    @GeographicalStateID uniqueidentifier,
    @GeographicalStateName nvarchar(100),
    @CountryID uniqueidentifier
AS
BEGIN
    UPDATE [IFF].[GeographicalState] SET GeographicalStateName = @GeographicalStateName, CountryID = @CountryID WHERE GeographicalStateID = @GeographicalStateID;
END
GO

CREATE PROCEDURE [IFF].[prcGeographicalState_DEL]
    @GeographicalStateID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[GeographicalState] WHERE GeographicalStateID = @GeographicalStateID;
END
GO

CREATE PROCEDURE [IFF].[prcGetGeographicalState]
    @GeographicalStateID uniqueidentifier
AS
BEGIN
    SELECT GeographicalStateID, GeographicalStateName, CountryID FROM [IFF].[GeographicalState] WHERE GeographicalStateID = @GeographicalStateID;
END
GO

CREATE PROCEDURE [IFF].[prcGetGeographicalStateList]
AS
BEGIN
    SELECT GeographicalStateID, GeographicalStateName, CountryID FROM [IFF].[GeographicalState] ORDER BY GeographicalStateName;
END
GO

CREATE PROCEDURE [IFF].[prcGetGeographicalStatePaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT GeographicalStateID, GeographicalStateName, CountryID, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[GeographicalState]
    ORDER BY GeographicalStateName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcGetGeographicalStateByCountry]
    @CountryID uniqueidentifier
AS
BEGIN
    SELECT GeographicalStateID, GeographicalStateName, CountryID FROM [IFF].[GeographicalState] WHERE CountryID = @CountryID ORDER BY GeographicalStateName;
END
GO

CREATE PROCEDURE [IFF].[prcGetGeographicalStateByCountryPaginado]
    @CountryID uniqueidentifier,
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT GeographicalStateID, GeographicalStateName, CountryID, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[GeographicalState]
    WHERE CountryID = @CountryID
    ORDER BY GeographicalStateName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcCity_ADD]
    @CityID uniqueidentifier = NULL OUTPUT,
    @CityName nvarchar(100),
    @GeographicalStateID uniqueidentifier
AS
BEGIN
    IF @CityID IS NULL OR @CityID = '00000000-0000-0000-0000-000000000000' SET @CityID = NEWID();
    INSERT INTO [IFF].[City] (CityID, CityName, GeographicalStateID) VALUES (@CityID, @CityName, @GeographicalStateID);
END
GO

CREATE PROCEDURE [IFF].[prcCity_UPD]
    @CityID uniqueidentifier,
    @CityName nvarchar(100),
    @GeographicalStateID uniqueidentifier
AS
BEGIN
    UPDATE [IFF].[City] SET CityName = @CityName, GeographicalStateID = @GeographicalStateID WHERE CityID = @CityID;
END
GO

CREATE PROCEDURE [IFF].[prcCity_DEL]
    @CityID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[City] WHERE CityID = @CityID;
END
GO

-- Columns by position: CityID, CityName, GeographicalStateID, GeographicalStateName, CountryName.
CREATE PROCEDURE [IFF].[prcGetCity]
    @CityID uniqueidentifier
AS
BEGIN
    SELECT c.CityID, c.CityName, s.GeographicalStateID, s.GeographicalStateName, p.CountryName
    FROM [IFF].[City] c
    JOIN [IFF].[GeographicalState] s ON s.GeographicalStateID = c.GeographicalStateID
    JOIN [IFF].[Country] p ON p.CountryID = s.CountryID
    WHERE c.CityID = @CityID;
END
GO

CREATE PROCEDURE [IFF].[prcGetCityList]
AS
BEGIN
    SELECT c.CityID, c.CityName, s.GeographicalStateID, s.GeographicalStateName, p.CountryID, p.CountryName
    FROM [IFF].[City] c
    JOIN [IFF].[GeographicalState] s ON s.GeographicalStateID = c.GeographicalStateID
    JOIN [IFF].[Country] p ON p.CountryID = s.CountryID
    ORDER BY c.CityName;
END
GO

CREATE PROCEDURE [IFF].[prcGetCityPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT c.CityID, c.CityName, s.GeographicalStateID, s.GeographicalStateName, p.CountryID, p.CountryName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[City] c
    JOIN [IFF].[GeographicalState] s ON s.GeographicalStateID = c.GeographicalStateID
    JOIN [IFF].[Country] p ON p.CountryID = s.CountryID
    ORDER BY c.CityName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcGetCityByGeographicalState]
    @GeographicalStateID uniqueidentifier
AS
BEGIN
    SELECT c.CityID, c.CityName, s.GeographicalStateID, s.GeographicalStateName, p.CountryID, p.CountryName
    FROM [IFF].[City] c
    JOIN [IFF].[GeographicalState] s ON s.GeographicalStateID = c.GeographicalStateID
    JOIN [IFF].[Country] p ON p.CountryID = s.CountryID
    WHERE c.GeographicalStateID = @GeographicalStateID
    ORDER BY c.CityName;
END
GO

CREATE PROCEDURE [IFF].[prcGetCityByGeographicalStatePaginado]
    @GeographicalStateID uniqueidentifier,
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT c.CityID, c.CityName, s.GeographicalStateID, s.GeographicalStateName, p.CountryID, p.CountryName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[City] c
    JOIN [IFF].[GeographicalState] s ON s.GeographicalStateID = c.GeographicalStateID
    JOIN [IFF].[Country] p ON p.CountryID = s.CountryID
    WHERE c.GeographicalStateID = @GeographicalStateID
    ORDER BY c.CityName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcCiudades_ADD]
    @CiudadesID uniqueidentifier = NULL OUTPUT,
    @CiudadesName nvarchar(100),
    @GeographicalStateID uniqueidentifier
AS
BEGIN
    IF @CiudadesID IS NULL OR @CiudadesID = '00000000-0000-0000-0000-000000000000' SET @CiudadesID = NEWID();
    INSERT INTO [IFF].[Ciudades] (CiudadesID, CiudadesName, GeographicalStateID) VALUES (@CiudadesID, @CiudadesName, @GeographicalStateID);
END
GO

CREATE PROCEDURE [IFF].[prcCiudades_UPD]
    @CiudadesID uniqueidentifier,
    @CiudadesName nvarchar(100),
    @GeographicalStateID uniqueidentifier
AS
BEGIN
    UPDATE [IFF].[Ciudades] SET CiudadesName = @CiudadesName, GeographicalStateID = @GeographicalStateID WHERE CiudadesID = @CiudadesID;
END
GO

CREATE PROCEDURE [IFF].[prcCiudades_DEL]
    @CiudadesID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[Ciudades] WHERE CiudadesID = @CiudadesID;
END
GO

-- Columns by position: CiudadesID, CiudadesName, GeographicalStateID, GeographicalStateName, CountryName.
CREATE PROCEDURE [IFF].[prcGetCiudades]
    @CiudadesID uniqueidentifier
AS
BEGIN
    SELECT c.CiudadesID, c.CiudadesName, s.GeographicalStateID, s.GeographicalStateName, p.CountryName
    FROM [IFF].[Ciudades] c
    JOIN [IFF].[GeographicalState] s ON s.GeographicalStateID = c.GeographicalStateID
    JOIN [IFF].[Country] p ON p.CountryID = s.CountryID
    WHERE c.CiudadesID = @CiudadesID;
END
GO

-- The branch office is the address purpose named 'Branch Office' (the first by ID if several).
CREATE PROCEDURE [IFF].[prcGetAdressPurposeBranchOffice]
AS
BEGIN
    SELECT TOP (1) PurposeID, PurposeName FROM [IFF].[AdressPurpose] WHERE PurposeName = N'Branch Office' ORDER BY PurposeID;
END
GO

-- The rows of one configuration entry, by name: ID, name, description, value (read by position).
CREATE PROCEDURE [IFF].[prcGetConfigurationTable]
    @ConfigurationTableName nvarchar(100)
AS
BEGIN
    SELECT ConfigurationTableID, ConfigurationTableName, ConfigurationTableDescription, ConfigurationTableValue
    FROM [IFF].[ConfigurationTable]
    WHERE ConfigurationTableName = @ConfigurationTableName
    ORDER BY ConfigurationTableDescription;
END
GO

CREATE PROCEDURE [IFF].[prcGetConfigurationTablePaginado]
    @Page int = 1,
    @PageSize int = 10,
    @ConfigurationTableName nvarchar(100)
AS
BEGIN
    SELECT ConfigurationTableID, ConfigurationTableName, ConfigurationTableDescription, ConfigurationTableValue, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[ConfigurationTable]
    WHERE ConfigurationTableName = @ConfigurationTableName
    ORDER BY ConfigurationTableDescription
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcCategory_ADD]
    @CategoryID uniqueidentifier = NULL OUTPUT,
    @CategoryName nvarchar(100),
    @CategoryWeight int
AS
BEGIN
    IF @CategoryID IS NULL OR @CategoryID = '00000000-0000-0000-0000-000000000000' SET @CategoryID = NEWID();
    INSERT INTO [IFF].[Category] (CategoryID, CategoryName, CategoryWeight) VALUES (@CategoryID, @CategoryName, @CategoryWeight);
END
GO

CREATE PROCEDURE [IFF].[prcCategory_UPD]
    @CategoryID uniqueidentifier,
    @CategoryName nvarchar(100),
    @CategoryWeight int
AS
BEGIN
    UPDATE [IFF].[Category] SET CategoryName = @CategoryName, CategoryWeight = @CategoryWeight WHERE CategoryID = @CategoryID;
END
GO

CREATE PROCEDURE [IFF].[prcCategory_DEL]
    @CategoryID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[Category] WHERE CategoryID = @CategoryID;
END
GO

CREATE PROCEDURE [IFF].[prcGetCategory]
    @CategoryID uniqueidentifier
AS
BEGIN
    SELECT CategoryID, CategoryName, CategoryParent, CategoryWeight
    FROM [IFF].[Category]
    WHERE CategoryID = @CategoryID;
END
GO

CREATE PROCEDURE [IFF].[prcGetCategoryList]
AS
BEGIN
    SELECT CategoryID, CategoryName, CategoryParent, CategoryWeight
    FROM [IFF].[Category]
    ORDER BY CategoryName;
END
GO

CREATE PROCEDURE [IFF].[prcGetCategoryPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT CategoryID, CategoryName, CategoryParent, CategoryWeight, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[Category]
    ORDER BY CategoryName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcIntegrationMode_ADD]
    @IntegrationModeID uniqueidentifier = NULL OUTPUT,
    @IntegrationModeName nvarchar(100)
AS
BEGIN
    IF @IntegrationModeID IS NULL OR @IntegrationModeID = '00000000-0000-0000-0000-000000000000' SET @IntegrationModeID = NEWID();
    INSERT INTO [IFF].[IntegrationMode] (IntegrationModeID, IntegrationModeName) VALUES (@IntegrationModeID, @IntegrationModeName);
END
GO

CREATE PROCEDURE [IFF].[prcIntegrationMode_UPD]
    @IntegrationModeID uniqueidentifier,
    @IntegrationModeName nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[IntegrationMode] SET IntegrationModeName = @IntegrationModeName WHERE IntegrationModeID = @IntegrationModeID;
END
GO

CREATE PROCEDURE [IFF].[prcIntegrationMode_DEL]
    @IntegrationModeID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[IntegrationMode] WHERE IntegrationModeID = @IntegrationModeID;
END
GO

CREATE PROCEDURE [IFF].[prcGetIntegrationMode]
    @IntegrationModeID uniqueidentifier
AS
BEGIN
    SELECT IntegrationModeID, IntegrationModeName
    FROM [IFF].[IntegrationMode]
    WHERE IntegrationModeID = @IntegrationModeID;
END
GO

CREATE PROCEDURE [IFF].[prcGetIntegrationModeList]
AS
BEGIN
    SELECT IntegrationModeID, IntegrationModeName
    FROM [IFF].[IntegrationMode]
    ORDER BY IntegrationModeName;
END
GO

CREATE PROCEDURE [IFF].[prcGetIntegrationModePaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT IntegrationModeID, IntegrationModeName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[IntegrationMode]
    ORDER BY IntegrationModeName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcManufacturer_ADD]
    @ManufacturerID uniqueidentifier = NULL OUTPUT,
    @ManufacturerName nvarchar(100)
AS
BEGIN
    IF @ManufacturerID IS NULL OR @ManufacturerID = '00000000-0000-0000-0000-000000000000' SET @ManufacturerID = NEWID();
    INSERT INTO [IFF].[Manufacturer] (ManufacturerID, ManufacturerName) VALUES (@ManufacturerID, @ManufacturerName);
END
GO

CREATE PROCEDURE [IFF].[prcManufacturer_UPD]
    @ManufacturerID uniqueidentifier,
    @ManufacturerName nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[Manufacturer] SET ManufacturerName = @ManufacturerName WHERE ManufacturerID = @ManufacturerID;
END
GO

CREATE PROCEDURE [IFF].[prcManufacturer_DEL]
    @ManufacturerID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[Manufacturer] WHERE ManufacturerID = @ManufacturerID;
END
GO

CREATE PROCEDURE [IFF].[prcGetManufacturer]
    @ManufacturerID uniqueidentifier
AS
BEGIN
    SELECT ManufacturerID, ManufacturerName
    FROM [IFF].[Manufacturer]
    WHERE ManufacturerID = @ManufacturerID;
END
GO

CREATE PROCEDURE [IFF].[prcGetManufacturerList]
AS
BEGIN
    SELECT ManufacturerID, ManufacturerName
    FROM [IFF].[Manufacturer]
    ORDER BY ManufacturerName;
END
GO

CREATE PROCEDURE [IFF].[prcGetManufacturerPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT ManufacturerID, ManufacturerName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[Manufacturer]
    ORDER BY ManufacturerName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcPackageUnit_ADD]
    @PackageUnitID uniqueidentifier = NULL OUTPUT,
    @PackageUnitName nvarchar(100)
AS
BEGIN
    IF @PackageUnitID IS NULL OR @PackageUnitID = '00000000-0000-0000-0000-000000000000' SET @PackageUnitID = NEWID();
    INSERT INTO [IFF].[PackageUnit] (PackageUnitID, PackageUnitName) VALUES (@PackageUnitID, @PackageUnitName);
END
GO

CREATE PROCEDURE [IFF].[prcPackageUnit_UPD]
    @PackageUnitID uniqueidentifier,
    @PackageUnitName nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[PackageUnit] SET PackageUnitName = @PackageUnitName WHERE PackageUnitID = @PackageUnitID;
END
GO

CREATE PROCEDURE [IFF].[prcPackageUnit_DEL]
    @PackageUnitID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[PackageUnit] WHERE PackageUnitID = @PackageUnitID;
END
GO

CREATE PROCEDURE [IFF].[prcGetPackageUnit]
    @PackageUnitID uniqueidentifier
AS
BEGIN
    SELECT PackageUnitID, PackageUnitName
    FROM [IFF].[PackageUnit]
    WHERE PackageUnitID = @PackageUnitID;
END
GO

CREATE PROCEDURE [IFF].[prcGetPackageUnitList]
AS
BEGIN
    SELECT PackageUnitID, PackageUnitName
    FROM [IFF].[PackageUnit]
    ORDER BY PackageUnitName;
END
GO

CREATE PROCEDURE [IFF].[prcGetPackageUnitPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT PackageUnitID, PackageUnitName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[PackageUnit]
    ORDER BY PackageUnitName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcPaymentCondition_ADD]
    @PaymentConditionID uniqueidentifier = NULL OUTPUT,
    @PaymentConditionName nvarchar(100)
AS
BEGIN
    IF @PaymentConditionID IS NULL OR @PaymentConditionID = '00000000-0000-0000-0000-000000000000' SET @PaymentConditionID = NEWID();
    INSERT INTO [IFF].[PaymentCondition] (PaymentConditionID, PaymentConditionName) VALUES (@PaymentConditionID, @PaymentConditionName);
END
GO

CREATE PROCEDURE [IFF].[prcPaymentCondition_UPD]
    @PaymentConditionID uniqueidentifier,
    @PaymentConditionName nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[PaymentCondition] SET PaymentConditionName = @PaymentConditionName WHERE PaymentConditionID = @PaymentConditionID;
END
GO

CREATE PROCEDURE [IFF].[prcPaymentCondition_DEL]
    @PaymentConditionID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[PaymentCondition] WHERE PaymentConditionID = @PaymentConditionID;
END
GO

CREATE PROCEDURE [IFF].[prcGetPaymentCondition]
    @PaymentConditionID uniqueidentifier
AS
BEGIN
    SELECT PaymentConditionID, PaymentConditionName
    FROM [IFF].[PaymentCondition]
    WHERE PaymentConditionID = @PaymentConditionID;
END
GO

CREATE PROCEDURE [IFF].[prcGetPaymentConditionList]
AS
BEGIN
    SELECT PaymentConditionID, PaymentConditionName
    FROM [IFF].[PaymentCondition]
    ORDER BY PaymentConditionName;
END
GO

CREATE PROCEDURE [IFF].[prcGetPaymentConditionPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT PaymentConditionID, PaymentConditionName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[PaymentCondition]
    ORDER BY PaymentConditionName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcProductType_ADD]
    @ProductTypeID uniqueidentifier = NULL OUTPUT,
    @ProductTypeName nvarchar(100)
AS
BEGIN
    IF @ProductTypeID IS NULL OR @ProductTypeID = '00000000-0000-0000-0000-000000000000' SET @ProductTypeID = NEWID();
    INSERT INTO [IFF].[ProductType] (ProductTypeID, ProductTypeName) VALUES (@ProductTypeID, @ProductTypeName);
END
GO

CREATE PROCEDURE [IFF].[prcProductType_UPD]
    @ProductTypeID uniqueidentifier,
    @ProductTypeName nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[ProductType] SET ProductTypeName = @ProductTypeName WHERE ProductTypeID = @ProductTypeID;
END
GO

CREATE PROCEDURE [IFF].[prcProductType_DEL]
    @ProductTypeID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[ProductType] WHERE ProductTypeID = @ProductTypeID;
END
GO

CREATE PROCEDURE [IFF].[prcGetProductType]
    @ProductTypeID uniqueidentifier
AS
BEGIN
    SELECT ProductTypeID, ProductTypeName
    FROM [IFF].[ProductType]
    WHERE ProductTypeID = @ProductTypeID;
END
GO

CREATE PROCEDURE [IFF].[prcGetProductTypeList]
AS
BEGIN
    SELECT ProductTypeID, ProductTypeName
    FROM [IFF].[ProductType]
    ORDER BY ProductTypeName;
END
GO

CREATE PROCEDURE [IFF].[prcGetProductTypePaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT ProductTypeID, ProductTypeName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[ProductType]
    ORDER BY ProductTypeName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcTypeSaleTax_ADD]
    @TypeSaleTaxID uniqueidentifier = NULL OUTPUT,
    @TypeSaleTaxName nvarchar(100),
    @TypeSaleTaxPercent decimal(18,2),
    @TypeSaleTaxState bit
AS
BEGIN
    IF @TypeSaleTaxID IS NULL OR @TypeSaleTaxID = '00000000-0000-0000-0000-000000000000' SET @TypeSaleTaxID = NEWID();
    INSERT INTO [IFF].[TypeSaleTax] (TypeSaleTaxID, TypeSaleTaxName, TypeSaleTaxPercent, TypeSaleTaxState) VALUES (@TypeSaleTaxID, @TypeSaleTaxName, @TypeSaleTaxPercent, @TypeSaleTaxState);
END
GO

CREATE PROCEDURE [IFF].[prcTypeSaleTax_UPD]
    @TypeSaleTaxID uniqueidentifier,
    @TypeSaleTaxName nvarchar(100),
    @TypeSaleTaxPercent decimal(18,2),
    @TypeSaleTaxState bit
AS
BEGIN
    UPDATE [IFF].[TypeSaleTax] SET TypeSaleTaxName = @TypeSaleTaxName, TypeSaleTaxPercent = @TypeSaleTaxPercent, TypeSaleTaxState = @TypeSaleTaxState WHERE TypeSaleTaxID = @TypeSaleTaxID;
END
GO

CREATE PROCEDURE [IFF].[prcTypeSaleTax_DEL]
    @TypeSaleTaxID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[TypeSaleTax] WHERE TypeSaleTaxID = @TypeSaleTaxID;
END
GO

CREATE PROCEDURE [IFF].[prcGetTypeSaleTax]
    @TypeSaleTaxID uniqueidentifier
AS
BEGIN
    SELECT TypeSaleTaxID, TypeSaleTaxName, TypeSaleTaxPercent, TypeSaleTaxState, TypeSaleTaxDefault
    FROM [IFF].[TypeSaleTax]
    WHERE TypeSaleTaxID = @TypeSaleTaxID;
END
GO

CREATE PROCEDURE [IFF].[prcGetTypeSaleTaxList]
AS
BEGIN
    SELECT TypeSaleTaxID, TypeSaleTaxName, TypeSaleTaxPercent, TypeSaleTaxState, TypeSaleTaxDefault
    FROM [IFF].[TypeSaleTax]
    ORDER BY TypeSaleTaxName;
END
GO

CREATE PROCEDURE [IFF].[prcGetTypeSaleTaxPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT TypeSaleTaxID, TypeSaleTaxName, TypeSaleTaxPercent, TypeSaleTaxState, TypeSaleTaxDefault, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[TypeSaleTax]
    ORDER BY TypeSaleTaxName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcTypeSaleTaxCalculate_ADD]
    @TypeSaleTaxCalculateID uniqueidentifier = NULL OUTPUT,
    @TypeSaleTaxID uniqueidentifier,
    @TypeSaleTaxCalculateOrigin nvarchar(100),
    @TypeSaleTaxCalculateMarginalBase decimal(18,2),
    @TypeSaleTaxCalculateRound bit,
    @TypeSaleTaxCalculateState bit
AS
BEGIN
    IF @TypeSaleTaxCalculateID IS NULL OR @TypeSaleTaxCalculateID = '00000000-0000-0000-0000-000000000000' SET @TypeSaleTaxCalculateID = NEWID();
    INSERT INTO [IFF].[TypeSaleTaxCalculate] (TypeSaleTaxCalculateID, TypeSaleTaxID, TypeSaleTaxCalculateOrigin, TypeSaleTaxCalculateMarginalBase, TypeSaleTaxCalculateRound, TypeSaleTaxCalculateState) VALUES (@TypeSaleTaxCalculateID, @TypeSaleTaxID, @TypeSaleTaxCalculateOrigin, @TypeSaleTaxCalculateMarginalBase, @TypeSaleTaxCalculateRound, @TypeSaleTaxCalculateState);
END
GO

CREATE PROCEDURE [IFF].[prcTypeSaleTaxCalculate_UPD]
    @TypeSaleTaxCalculateID uniqueidentifier,
    @TypeSaleTaxID uniqueidentifier,
    @TypeSaleTaxCalculateOrigin nvarchar(100),
    @TypeSaleTaxCalculateMarginalBase decimal(18,2),
    @TypeSaleTaxCalculateRound bit,
    @TypeSaleTaxCalculateState bit
AS
BEGIN
    UPDATE [IFF].[TypeSaleTaxCalculate] SET TypeSaleTaxID = @TypeSaleTaxID, TypeSaleTaxCalculateOrigin = @TypeSaleTaxCalculateOrigin, TypeSaleTaxCalculateMarginalBase = @TypeSaleTaxCalculateMarginalBase, TypeSaleTaxCalculateRound = @TypeSaleTaxCalculateRound, TypeSaleTaxCalculateState = @TypeSaleTaxCalculateState WHERE TypeSaleTaxCalculateID = @TypeSaleTaxCalculateID;
END
GO

CREATE PROCEDURE [IFF].[prcTypeSaleTaxCalculate_DEL]
    @TypeSaleTaxCalculateID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[TypeSaleTaxCalculate] WHERE TypeSaleTaxCalculateID = @TypeSaleTaxCalculateID;
END
GO

CREATE PROCEDURE [IFF].[prcGetTypeSaleTaxCalculate]
    @TypeSaleTaxCalculateID uniqueidentifier
AS
BEGIN
    SELECT TypeSaleTaxCalculateID, TypeSaleTaxID, TypeSaleTaxCalculateOrigin, TypeSaleTaxCalculateMarginalBase, TypeSaleTaxCalculateRound, TypeSaleTaxCalculateState
    FROM [IFF].[TypeSaleTaxCalculate]
    WHERE TypeSaleTaxCalculateID = @TypeSaleTaxCalculateID;
END
GO

CREATE PROCEDURE [IFF].[prcGetTypeSaleTaxCalculateList]
AS
BEGIN
    SELECT TypeSaleTaxCalculateID, TypeSaleTaxID, TypeSaleTaxCalculateOrigin, TypeSaleTaxCalculateMarginalBase, TypeSaleTaxCalculateRound, TypeSaleTaxCalculateState
    FROM [IFF].[TypeSaleTaxCalculate]
    ORDER BY TypeSaleTaxCalculateOrigin;
END
GO

CREATE PROCEDURE [IFF].[prcGetTypeSaleTaxCalculatePaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT TypeSaleTaxCalculateID, TypeSaleTaxID, TypeSaleTaxCalculateOrigin, TypeSaleTaxCalculateMarginalBase, TypeSaleTaxCalculateRound, TypeSaleTaxCalculateState, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[TypeSaleTaxCalculate]
    ORDER BY TypeSaleTaxCalculateOrigin
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcVariable_ADD]
    @VariableID uniqueidentifier = NULL OUTPUT,
    @VariableName nvarchar(100),
    @VariableDescription nvarchar(500),
    @VariableTypeID uniqueidentifier,
    @VariableIsRequired bit,
    @VariableFormat nvarchar(100),
    @VariableToSupplier bit,
    @VariableValues nvarchar(max)
AS
BEGIN
    IF @VariableID IS NULL OR @VariableID = '00000000-0000-0000-0000-000000000000' SET @VariableID = NEWID();
    INSERT INTO [IFF].[Variable] (VariableID, VariableName, VariableDescription, VariableTypeID, VariableIsRequired, VariableFormat, VariableToSupplier, VariableValues) VALUES (@VariableID, @VariableName, @VariableDescription, @VariableTypeID, @VariableIsRequired, @VariableFormat, @VariableToSupplier, @VariableValues);
END
GO

CREATE PROCEDURE [IFF].[prcVariable_UPD]
    @VariableID uniqueidentifier,
    @VariableName nvarchar(100),
    @VariableDescription nvarchar(500),
    @VariableTypeID uniqueidentifier,
    @VariableIsRequired bit,
    @VariableFormat nvarchar(100),
    @VariableToSupplier bit,
    @VariableValues nvarchar(max)
AS
BEGIN
    UPDATE [IFF].[Variable] SET VariableName = @VariableName, VariableDescription = @VariableDescription, VariableTypeID = @VariableTypeID, VariableIsRequired = @VariableIsRequired, VariableFormat = @VariableFormat, VariableToSupplier = @VariableToSupplier, VariableValues = @VariableValues WHERE VariableID = @VariableID;
END
GO

CREATE PROCEDURE [IFF].[prcVariable_DEL]
    @VariableID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[Variable] WHERE VariableID = @VariableID;
END
GO

CREATE PROCEDURE [IFF].[prcGetVariable]
    @VariableID uniqueidentifier
AS
BEGIN
    SELECT v.VariableID, v.VariableName, v.VariableDescription, v.VariableTypeID, vt.VariableTypeName, v.VariableIsRequired, v.VariableFormat, v.VariableToSupplier, v.VariableValues
    FROM [IFF].[Variable] v
    INNER JOIN [IFF].[VariableType] vt ON vt.VariableTypeID = v.VariableTypeID
    WHERE v.VariableID = @VariableID;
END
GO

CREATE PROCEDURE [IFF].[prcGetVariableList]
AS
BEGIN
    SELECT v.VariableID, v.VariableName, v.VariableDescription, v.VariableTypeID, vt.VariableTypeName, v.VariableIsRequired, v.VariableFormat, v.VariableToSupplier, v.VariableValues
    FROM [IFF].[Variable] v
    INNER JOIN [IFF].[VariableType] vt ON vt.VariableTypeID = v.VariableTypeID
    ORDER BY v.VariableName;
END
GO

CREATE PROCEDURE [IFF].[prcGetVariablePaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT v.VariableID, v.VariableName, v.VariableDescription, v.VariableTypeID, vt.VariableTypeName, v.VariableIsRequired, v.VariableFormat, v.VariableToSupplier, v.VariableValues, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[Variable] v
    INNER JOIN [IFF].[VariableType] vt ON vt.VariableTypeID = v.VariableTypeID
    ORDER BY v.VariableName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO


CREATE PROCEDURE [IFF].[prcCountryCategoryVariable_ADD]
    @CountryCategoryVariableID uniqueidentifier = NULL OUTPUT,
    @Country uniqueidentifier,
    @Category uniqueidentifier,
    @Variable uniqueidentifier
AS
BEGIN
    IF @CountryCategoryVariableID IS NULL OR @CountryCategoryVariableID = '00000000-0000-0000-0000-000000000000' SET @CountryCategoryVariableID = NEWID();
    INSERT INTO [IFF].[CountryCategoryVariable] (CountryCategoryVariableID, CountryID, CategoryID, VariableID) VALUES (@CountryCategoryVariableID, @Country, @Category, @Variable);
END
GO

CREATE PROCEDURE [IFF].[prcCountryCategoryVariable_UPD]
    @CountryCategoryVariableID uniqueidentifier,
    @Country uniqueidentifier,
    @Category uniqueidentifier,
    @Variable uniqueidentifier
AS
BEGIN
    UPDATE [IFF].[CountryCategoryVariable] SET CountryID = @Country, CategoryID = @Category, VariableID = @Variable WHERE CountryCategoryVariableID = @CountryCategoryVariableID;
END
GO

CREATE PROCEDURE [IFF].[prcCountryCategoryVariable_DEL]
    @CountryCategoryVariableID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[CountryCategoryVariable] WHERE CountryCategoryVariableID = @CountryCategoryVariableID;
END
GO

CREATE PROCEDURE [IFF].[prcGetCountryCategoryVariable]
    @CountryCategoryVariableID uniqueidentifier
AS
BEGIN
    SELECT CountryCategoryVariableID, CountryID, CategoryID, VariableID
    FROM [IFF].[CountryCategoryVariable]
    WHERE CountryCategoryVariableID = @CountryCategoryVariableID;
END
GO

CREATE PROCEDURE [IFF].[prcGetCountryCategoryVariableList]
AS
BEGIN
    SELECT ccv.CountryCategoryVariableID, ccv.CountryID, ccv.CategoryID, c.CategoryName, ccv.VariableID, v.VariableFormat, v.VariableToSupplier,
        v.VariableIsRequired, v.VariableName, v.VariableDescription, v.VariableTypeID, vt.VariableTypeName, v.VariableValues
    FROM [IFF].[CountryCategoryVariable] ccv
    INNER JOIN [IFF].[Category] c ON c.CategoryID = ccv.CategoryID
    INNER JOIN [IFF].[Variable] v ON v.VariableID = ccv.VariableID
    INNER JOIN [IFF].[VariableType] vt ON vt.VariableTypeID = v.VariableTypeID
    ORDER BY c.CategoryName, v.VariableName;
END
GO

CREATE PROCEDURE [IFF].[prcGetCountryCategoryVariablePaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT ccv.CountryCategoryVariableID, ccv.CountryID, ccv.CategoryID, c.CategoryName, ccv.VariableID, v.VariableFormat, v.VariableToSupplier,
        v.VariableIsRequired, v.VariableName, v.VariableDescription, v.VariableTypeID, vt.VariableTypeName, v.VariableValues, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[CountryCategoryVariable] ccv
    INNER JOIN [IFF].[Category] c ON c.CategoryID = ccv.CategoryID
    INNER JOIN [IFF].[Variable] v ON v.VariableID = ccv.VariableID
    INNER JOIN [IFF].[VariableType] vt ON vt.VariableTypeID = v.VariableTypeID
    ORDER BY c.CategoryName, v.VariableName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcGetCountryCategoryVariableListByCountry]
    @CountryID uniqueidentifier
AS
BEGIN
    SELECT ccv.CountryCategoryVariableID, ccv.CountryID, ccv.CategoryID, c.CategoryName, ccv.VariableID, v.VariableFormat, v.VariableToSupplier,
        v.VariableIsRequired, v.VariableName, v.VariableDescription, v.VariableTypeID, vt.VariableTypeName, v.VariableAlias, v.VariableValues
    FROM [IFF].[CountryCategoryVariable] ccv
    INNER JOIN [IFF].[Category] c ON c.CategoryID = ccv.CategoryID
    INNER JOIN [IFF].[Variable] v ON v.VariableID = ccv.VariableID
    INNER JOIN [IFF].[VariableType] vt ON vt.VariableTypeID = v.VariableTypeID
    WHERE ccv.CountryID = @CountryID
    ORDER BY c.CategoryName, v.VariableName;
END
GO

CREATE PROCEDURE [IFF].[prcGetCountryCategoryVariableListByCategory]
    @CategoryID uniqueidentifier
AS
BEGIN
    SELECT ccv.CountryCategoryVariableID, ccv.CountryID, ccv.CategoryID, c.CategoryName, ccv.VariableID, v.VariableFormat, v.VariableToSupplier,
        v.VariableIsRequired, v.VariableName, v.VariableDescription, v.VariableTypeID, vt.VariableTypeName, v.VariableAlias, v.VariableValues
    FROM [IFF].[CountryCategoryVariable] ccv
    INNER JOIN [IFF].[Category] c ON c.CategoryID = ccv.CategoryID
    INNER JOIN [IFF].[Variable] v ON v.VariableID = ccv.VariableID
    INNER JOIN [IFF].[VariableType] vt ON vt.VariableTypeID = v.VariableTypeID
    WHERE ccv.CategoryID = @CategoryID
    ORDER BY v.VariableName;
END
GO

-- Bidding, contract, order and team lookups.

CREATE PROCEDURE [IFF].[prcAwardChangeReason_ADD]
    @AwardChangeReasonID uniqueidentifier = NULL OUTPUT,
    @AwardChangeReasonName nvarchar(100)
AS
BEGIN
    IF @AwardChangeReasonID IS NULL OR @AwardChangeReasonID = '00000000-0000-0000-0000-000000000000' SET @AwardChangeReasonID = NEWID();
    INSERT INTO [IFF].[AwardChangeReason] (AwardChangeReasonID, AwardChangeReasonName) VALUES (@AwardChangeReasonID, @AwardChangeReasonName);
END
GO

CREATE PROCEDURE [IFF].[prcAwardChangeReason_UPD]
    @AwardChangeReasonID uniqueidentifier,
    @AwardChangeReasonName nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[AwardChangeReason] SET AwardChangeReasonName = @AwardChangeReasonName WHERE AwardChangeReasonID = @AwardChangeReasonID;
END
GO

CREATE PROCEDURE [IFF].[prcAwardChangeReason_DEL]
    @AwardChangeReasonID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[AwardChangeReason] WHERE AwardChangeReasonID = @AwardChangeReasonID;
END
GO

CREATE PROCEDURE [IFF].[prcGetAwardChangeReason]
    @AwardChangeReasonID uniqueidentifier
AS
BEGIN
    SELECT AwardChangeReasonID, AwardChangeReasonName FROM [IFF].[AwardChangeReason] WHERE AwardChangeReasonID = @AwardChangeReasonID;
END
GO

CREATE PROCEDURE [IFF].[prcGetAwardChangeReasonList]
AS
BEGIN
    SELECT AwardChangeReasonID, AwardChangeReasonName FROM [IFF].[AwardChangeReason] ORDER BY AwardChangeReasonName;
END
GO

CREATE PROCEDURE [IFF].[prcGetAwardChangeReasonPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT AwardChangeReasonID, AwardChangeReasonName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[AwardChangeReason]
    ORDER BY AwardChangeReasonName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- AwardedOption: the lists return ID, name, position and extra flag in that order (read by position).

CREATE PROCEDURE [IFF].[prcAwardedOption_ADD]
    @AwardedOptionID uniqueidentifier = NULL OUTPUT,
    @AwardedOptionName nvarchar(100)
AS
BEGIN
    IF @AwardedOptionID IS NULL OR @AwardedOptionID = '00000000-0000-0000-0000-000000000000' SET @AwardedOptionID = NEWID();
    INSERT INTO [IFF].[AwardedOption] (AwardedOptionID, AwardedOptionName) VALUES (@AwardedOptionID, @AwardedOptionName);
END
GO

CREATE PROCEDURE [IFF].[prcAwardedOption_UPD]
    @AwardedOptionID uniqueidentifier,
    @AwardedOptionName nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[AwardedOption] SET AwardedOptionName = @AwardedOptionName WHERE AwardedOptionID = @AwardedOptionID;
END
GO

CREATE PROCEDURE [IFF].[prcAwardedOption_DEL]
    @AwardedOptionID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[AwardedOption] WHERE AwardedOptionID = @AwardedOptionID;
END
GO

CREATE PROCEDURE [IFF].[prcGetAwardedOption]
    @AwardedOptionID uniqueidentifier
AS
BEGIN
    SELECT AwardedOptionID, AwardedOptionName FROM [IFF].[AwardedOption] WHERE AwardedOptionID = @AwardedOptionID;
END
GO

CREATE PROCEDURE [IFF].[prcGetAwardedOptionList]
AS
BEGIN
    SELECT AwardedOptionID, AwardedOptionName, AwardedOptionPosition, AwardedOptionExtra FROM [IFF].[AwardedOption] ORDER BY AwardedOptionPosition, AwardedOptionName;
END
GO

CREATE PROCEDURE [IFF].[prcGetAwardedOptionPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT AwardedOptionID, AwardedOptionName, AwardedOptionPosition, AwardedOptionExtra, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[AwardedOption]
    ORDER BY AwardedOptionPosition, AwardedOptionName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcBiddingStatus_ADD]
    @BiddingStatusID uniqueidentifier = NULL OUTPUT,
    @BiddingStatusName nvarchar(100),
    @BiddingStatusDefault bit
AS
BEGIN
    IF @BiddingStatusID IS NULL OR @BiddingStatusID = '00000000-0000-0000-0000-000000000000' SET @BiddingStatusID = NEWID();
    INSERT INTO [IFF].[BiddingStatus] (BiddingStatusID, BiddingStatusName, BiddingStatusDefault) VALUES (@BiddingStatusID, @BiddingStatusName, @BiddingStatusDefault);
END
GO

CREATE PROCEDURE [IFF].[prcBiddingStatus_UPD]
    @BiddingStatusID uniqueidentifier,
    @BiddingStatusName nvarchar(100),
    @BiddingStatusDefault bit
AS
BEGIN
    UPDATE [IFF].[BiddingStatus] SET BiddingStatusName = @BiddingStatusName, BiddingStatusDefault = @BiddingStatusDefault WHERE BiddingStatusID = @BiddingStatusID;
END
GO

CREATE PROCEDURE [IFF].[prcBiddingStatus_DEL]
    @BiddingStatusID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[BiddingStatus] WHERE BiddingStatusID = @BiddingStatusID;
END
GO

-- prcGetBiddingStatus: BiddingStatusData.Get takes the rows of other ids as the status's options
-- and the row of the id asked for as the status itself. The options chosen here are all the
-- other statuses, by order; no rows when the id is unknown.
CREATE PROCEDURE [IFF].[prcGetBiddingStatus]
    @BiddingStatusID uniqueidentifier
AS
BEGIN
    SELECT BiddingStatusID, BiddingStatusName, BiddingStatusDefault, BiddingFinished, BiddingStatusLock, BiddingStatusPublish, BiddingStatusOrder, BiddingStatusAward, BiddingStatusClosed
    FROM [IFF].[BiddingStatus]
    WHERE EXISTS (SELECT 1 FROM [IFF].[BiddingStatus] WHERE BiddingStatusID = @BiddingStatusID)
    ORDER BY BiddingStatusOrder, BiddingStatusName;
END
GO

CREATE PROCEDURE [IFF].[prcGetBiddingStatusList]
AS
BEGIN
    SELECT BiddingStatusID, BiddingStatusName, BiddingStatusDefault, BiddingFinished, BiddingStatusLock, BiddingStatusPublish, BiddingStatusOrder, BiddingStatusAward, BiddingStatusClosed FROM [IFF].[BiddingStatus] ORDER BY BiddingStatusOrder, BiddingStatusName;
END
GO

CREATE PROCEDURE [IFF].[prcGetBiddingStatusPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT BiddingStatusID, BiddingStatusName, BiddingStatusDefault, BiddingFinished, BiddingStatusLock, BiddingStatusPublish, BiddingStatusOrder, BiddingStatusAward, BiddingStatusClosed, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[BiddingStatus]
    ORDER BY BiddingStatusOrder, BiddingStatusName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcContractProductLockReason_ADD]
    @ContractProductLockReasonID uniqueidentifier = NULL OUTPUT,
    @ContractProductLockReasonName nvarchar(100)
AS
BEGIN
    IF @ContractProductLockReasonID IS NULL OR @ContractProductLockReasonID = '00000000-0000-0000-0000-000000000000' SET @ContractProductLockReasonID = NEWID();
    INSERT INTO [IFF].[ContractProductLockReason] (ContractProductLockReasonID, ContractProductLockReasonName) VALUES (@ContractProductLockReasonID, @ContractProductLockReasonName);
END
GO

CREATE PROCEDURE [IFF].[prcContractProductLockReason_UPD]
    @ContractProductLockReasonID uniqueidentifier,
    @ContractProductLockReasonName nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[ContractProductLockReason] SET ContractProductLockReasonName = @ContractProductLockReasonName WHERE ContractProductLockReasonID = @ContractProductLockReasonID;
END
GO

CREATE PROCEDURE [IFF].[prcContractProductLockReason_DEL]
    @ContractProductLockReasonID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[ContractProductLockReason] WHERE ContractProductLockReasonID = @ContractProductLockReasonID;
END
GO

CREATE PROCEDURE [IFF].[prcGetContractProductLockReason]
    @ContractProductLockReasonID uniqueidentifier
AS
BEGIN
    SELECT ContractProductLockReasonID, ContractProductLockReasonName FROM [IFF].[ContractProductLockReason] WHERE ContractProductLockReasonID = @ContractProductLockReasonID;
END
GO

CREATE PROCEDURE [IFF].[prcGetContractProductLockReasonList]
AS
BEGIN
    SELECT ContractProductLockReasonID, ContractProductLockReasonName FROM [IFF].[ContractProductLockReason] ORDER BY ContractProductLockReasonName;
END
GO

CREATE PROCEDURE [IFF].[prcGetContractProductLockReasonPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT ContractProductLockReasonID, ContractProductLockReasonName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[ContractProductLockReason]
    ORDER BY ContractProductLockReasonName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcContractStatus_ADD]
    @ContractStatusID uniqueidentifier = NULL OUTPUT,
    @ContractStatusName nvarchar(100),
    @ContractStatusDefault bit
AS
BEGIN
    IF @ContractStatusID IS NULL OR @ContractStatusID = '00000000-0000-0000-0000-000000000000' SET @ContractStatusID = NEWID();
    INSERT INTO [IFF].[ContractStatus] (ContractStatusID, ContractStatusName, ContractStatusDefault) VALUES (@ContractStatusID, @ContractStatusName, @ContractStatusDefault);
END
GO

CREATE PROCEDURE [IFF].[prcContractStatus_UPD]
    @ContractStatusID uniqueidentifier,
    @ContractStatusName nvarchar(100),
    @ContractStatusDefault bit
AS
BEGIN
    UPDATE [IFF].[ContractStatus] SET ContractStatusName = @ContractStatusName, ContractStatusDefault = @ContractStatusDefault WHERE ContractStatusID = @ContractStatusID;
END
GO

CREATE PROCEDURE [IFF].[prcContractStatus_DEL]
    @ContractStatusID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[ContractStatus] WHERE ContractStatusID = @ContractStatusID;
END
GO

CREATE PROCEDURE [IFF].[prcGetContractStatus]
    @ContractStatusID uniqueidentifier
AS
BEGIN
    SELECT ContractStatusID, ContractStatusName, ContractStatusOrder, ContractStatusDefault, ContractStatusRead, ContractStatusAgree, ContractStatusDisagree, ContractStatusClosed, ContractStatusCancel FROM [IFF].[ContractStatus] WHERE ContractStatusID = @ContractStatusID;
END
GO

CREATE PROCEDURE [IFF].[prcGetContractStatusList]
AS
BEGIN
    SELECT ContractStatusID, ContractStatusName, ContractStatusOrder, ContractStatusDefault, ContractStatusRead, ContractStatusAgree, ContractStatusDisagree, ContractStatusClosed, ContractStatusCancel FROM [IFF].[ContractStatus] ORDER BY ContractStatusOrder, ContractStatusName;
END
GO

CREATE PROCEDURE [IFF].[prcGetContractStatusPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT ContractStatusID, ContractStatusName, ContractStatusOrder, ContractStatusDefault, ContractStatusRead, ContractStatusAgree, ContractStatusDisagree, ContractStatusClosed, ContractStatusCancel, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[ContractStatus]
    ORDER BY ContractStatusOrder, ContractStatusName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcGenerateContractReason_ADD]
    @GenerateContractReasonID uniqueidentifier = NULL OUTPUT,
    @GenerateContractReasonName nvarchar(100)
AS
BEGIN
    IF @GenerateContractReasonID IS NULL OR @GenerateContractReasonID = '00000000-0000-0000-0000-000000000000' SET @GenerateContractReasonID = NEWID();
    INSERT INTO [IFF].[GenerateContractReason] (GenerateContractReasonID, GenerateContractReasonName) VALUES (@GenerateContractReasonID, @GenerateContractReasonName);
END
GO

CREATE PROCEDURE [IFF].[prcGenerateContractReason_UPD]
    @GenerateContractReasonID uniqueidentifier,
    @GenerateContractReasonName nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[GenerateContractReason] SET GenerateContractReasonName = @GenerateContractReasonName WHERE GenerateContractReasonID = @GenerateContractReasonID;
END
GO

CREATE PROCEDURE [IFF].[prcGenerateContractReason_DEL]
    @GenerateContractReasonID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[GenerateContractReason] WHERE GenerateContractReasonID = @GenerateContractReasonID;
END
GO

CREATE PROCEDURE [IFF].[prcGetGenerateContractReason]
    @GenerateContractReasonID uniqueidentifier
AS
BEGIN
    SELECT GenerateContractReasonID, GenerateContractReasonName FROM [IFF].[GenerateContractReason] WHERE GenerateContractReasonID = @GenerateContractReasonID;
END
GO

CREATE PROCEDURE [IFF].[prcGetGenerateContractReasonList]
AS
BEGIN
    SELECT GenerateContractReasonID, GenerateContractReasonName FROM [IFF].[GenerateContractReason] ORDER BY GenerateContractReasonName;
END
GO

CREATE PROCEDURE [IFF].[prcGetGenerateContractReasonPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT GenerateContractReasonID, GenerateContractReasonName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[GenerateContractReason]
    ORDER BY GenerateContractReasonName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcPodiumCriteria_ADD]
    @PodiumCriteriaID uniqueidentifier = NULL OUTPUT,
    @PodiumCriteriaName nvarchar(100)
AS
BEGIN
    IF @PodiumCriteriaID IS NULL OR @PodiumCriteriaID = '00000000-0000-0000-0000-000000000000' SET @PodiumCriteriaID = NEWID();
    INSERT INTO [IFF].[PodiumCriteria] (PodiumCriteriaID, PodiumCriteriaName) VALUES (@PodiumCriteriaID, @PodiumCriteriaName);
END
GO

CREATE PROCEDURE [IFF].[prcPodiumCriteria_UPD]
    @PodiumCriteriaID uniqueidentifier,
    @PodiumCriteriaName nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[PodiumCriteria] SET PodiumCriteriaName = @PodiumCriteriaName WHERE PodiumCriteriaID = @PodiumCriteriaID;
END
GO

CREATE PROCEDURE [IFF].[prcPodiumCriteria_DEL]
    @PodiumCriteriaID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[PodiumCriteria] WHERE PodiumCriteriaID = @PodiumCriteriaID;
END
GO

CREATE PROCEDURE [IFF].[prcGetPodiumCriteria]
    @PodiumCriteriaID uniqueidentifier
AS
BEGIN
    SELECT PodiumCriteriaID, PodiumCriteriaName, PodiumCriteriaValue FROM [IFF].[PodiumCriteria] WHERE PodiumCriteriaID = @PodiumCriteriaID;
END
GO

CREATE PROCEDURE [IFF].[prcGetPodiumCriteriaList]
AS
BEGIN
    SELECT PodiumCriteriaID, PodiumCriteriaName, PodiumCriteriaValue FROM [IFF].[PodiumCriteria] ORDER BY PodiumCriteriaName;
END
GO

CREATE PROCEDURE [IFF].[prcGetPodiumCriteriaPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT PodiumCriteriaID, PodiumCriteriaName, PodiumCriteriaValue, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[PodiumCriteria]
    ORDER BY PodiumCriteriaName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcPodiumCriteriaTemplate_ADD]
    @PodiumCriteriaTemplateID uniqueidentifier = NULL OUTPUT,
    @PodiumCriteriaTemplateName nvarchar(100)
AS
BEGIN
    IF @PodiumCriteriaTemplateID IS NULL OR @PodiumCriteriaTemplateID = '00000000-0000-0000-0000-000000000000' SET @PodiumCriteriaTemplateID = NEWID();
    INSERT INTO [IFF].[PodiumCriteriaTemplate] (PodiumCriteriaTemplateID, PodiumCriteriaTemplateName) VALUES (@PodiumCriteriaTemplateID, @PodiumCriteriaTemplateName);
END
GO

CREATE PROCEDURE [IFF].[prcPodiumCriteriaTemplate_UPD]
    @PodiumCriteriaTemplateID uniqueidentifier,
    @PodiumCriteriaTemplateName nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[PodiumCriteriaTemplate] SET PodiumCriteriaTemplateName = @PodiumCriteriaTemplateName WHERE PodiumCriteriaTemplateID = @PodiumCriteriaTemplateID;
END
GO

CREATE PROCEDURE [IFF].[prcPodiumCriteriaTemplate_DEL]
    @PodiumCriteriaTemplateID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[PodiumCriteriaTemplate] WHERE PodiumCriteriaTemplateID = @PodiumCriteriaTemplateID;
END
GO

CREATE PROCEDURE [IFF].[prcGetPodiumCriteriaTemplate]
    @PodiumCriteriaTemplateID uniqueidentifier
AS
BEGIN
    SELECT PodiumCriteriaTemplateID, PodiumCriteriaTemplateName FROM [IFF].[PodiumCriteriaTemplate] WHERE PodiumCriteriaTemplateID = @PodiumCriteriaTemplateID;
END
GO

CREATE PROCEDURE [IFF].[prcGetPodiumCriteriaTemplateList]
AS
BEGIN
    SELECT PodiumCriteriaTemplateID, PodiumCriteriaTemplateName FROM [IFF].[PodiumCriteriaTemplate] ORDER BY PodiumCriteriaTemplateName;
END
GO

CREATE PROCEDURE [IFF].[prcGetPodiumCriteriaTemplatePaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT PodiumCriteriaTemplateID, PodiumCriteriaTemplateName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[PodiumCriteriaTemplate]
    ORDER BY PodiumCriteriaTemplateName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcProductQuality_ADD]
    @ProductQualityID uniqueidentifier = NULL OUTPUT,
    @ProductQualityValue int
AS
BEGIN
    IF @ProductQualityID IS NULL OR @ProductQualityID = '00000000-0000-0000-0000-000000000000' SET @ProductQualityID = NEWID();
    INSERT INTO [IFF].[ProductQuality] (ProductQualityID, ProductQualityValue) VALUES (@ProductQualityID, @ProductQualityValue);
END
GO

CREATE PROCEDURE [IFF].[prcProductQuality_UPD]
    @ProductQualityID uniqueidentifier,
    @ProductQualityValue int
AS
BEGIN
    UPDATE [IFF].[ProductQuality] SET ProductQualityValue = @ProductQualityValue WHERE ProductQualityID = @ProductQualityID;
END
GO

CREATE PROCEDURE [IFF].[prcProductQuality_DEL]
    @ProductQualityID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[ProductQuality] WHERE ProductQualityID = @ProductQualityID;
END
GO

CREATE PROCEDURE [IFF].[prcGetProductQuality]
    @ProductQualityID uniqueidentifier
AS
BEGIN
    SELECT ProductQualityID, ProductQualityValue, ProductQualityIcon FROM [IFF].[ProductQuality] WHERE ProductQualityID = @ProductQualityID;
END
GO

CREATE PROCEDURE [IFF].[prcGetProductQualityList]
AS
BEGIN
    SELECT ProductQualityID, ProductQualityValue, ProductQualityIcon FROM [IFF].[ProductQuality] ORDER BY ProductQualityValue;
END
GO

CREATE PROCEDURE [IFF].[prcGetProductQualityPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT ProductQualityID, ProductQualityValue, ProductQualityIcon, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[ProductQuality]
    ORDER BY ProductQualityValue
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcPurchaseMethod_ADD]
    @PurchaseMethodID uniqueidentifier = NULL OUTPUT,
    @PurchaseMethodName nvarchar(100)
AS
BEGIN
    IF @PurchaseMethodID IS NULL OR @PurchaseMethodID = '00000000-0000-0000-0000-000000000000' SET @PurchaseMethodID = NEWID();
    INSERT INTO [IFF].[PurchaseMethod] (PurchaseMethodID, PurchaseMethodName) VALUES (@PurchaseMethodID, @PurchaseMethodName);
END
GO

CREATE PROCEDURE [IFF].[prcPurchaseMethod_UPD]
    @PurchaseMethodID uniqueidentifier,
    @PurchaseMethodName nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[PurchaseMethod] SET PurchaseMethodName = @PurchaseMethodName WHERE PurchaseMethodID = @PurchaseMethodID;
END
GO

CREATE PROCEDURE [IFF].[prcPurchaseMethod_DEL]
    @PurchaseMethodID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[PurchaseMethod] WHERE PurchaseMethodID = @PurchaseMethodID;
END
GO

CREATE PROCEDURE [IFF].[prcGetPurchaseMethod]
    @PurchaseMethodID uniqueidentifier
AS
BEGIN
    SELECT PurchaseMethodID, PurchaseMethodName FROM [IFF].[PurchaseMethod] WHERE PurchaseMethodID = @PurchaseMethodID;
END
GO

CREATE PROCEDURE [IFF].[prcGetPurchaseMethodList]
AS
BEGIN
    SELECT PurchaseMethodID, PurchaseMethodName FROM [IFF].[PurchaseMethod] ORDER BY PurchaseMethodName;
END
GO

CREATE PROCEDURE [IFF].[prcGetPurchaseMethodPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT PurchaseMethodID, PurchaseMethodName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[PurchaseMethod]
    ORDER BY PurchaseMethodName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcPurchaseOrderReason_ADD]
    @PurchaseOrderReasonID uniqueidentifier = NULL OUTPUT,
    @PurchaseOrderReasonName nvarchar(100)
AS
BEGIN
    IF @PurchaseOrderReasonID IS NULL OR @PurchaseOrderReasonID = '00000000-0000-0000-0000-000000000000' SET @PurchaseOrderReasonID = NEWID();
    INSERT INTO [IFF].[PurchaseOrderReason] (PurchaseOrderReasonID, PurchaseOrderReasonName) VALUES (@PurchaseOrderReasonID, @PurchaseOrderReasonName);
END
GO

CREATE PROCEDURE [IFF].[prcPurchaseOrderReason_UPD]
    @PurchaseOrderReasonID uniqueidentifier,
    @PurchaseOrderReasonName nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[PurchaseOrderReason] SET PurchaseOrderReasonName = @PurchaseOrderReasonName WHERE PurchaseOrderReasonID = @PurchaseOrderReasonID;
END
GO

CREATE PROCEDURE [IFF].[prcPurchaseOrderReason_DEL]
    @PurchaseOrderReasonID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[PurchaseOrderReason] WHERE PurchaseOrderReasonID = @PurchaseOrderReasonID;
END
GO

CREATE PROCEDURE [IFF].[prcGetPurchaseOrderReason]
    @PurchaseOrderReasonID uniqueidentifier
AS
BEGIN
    SELECT PurchaseOrderReasonID, PurchaseOrderReasonName FROM [IFF].[PurchaseOrderReason] WHERE PurchaseOrderReasonID = @PurchaseOrderReasonID;
END
GO

CREATE PROCEDURE [IFF].[prcGetPurchaseOrderReasonList]
AS
BEGIN
    SELECT PurchaseOrderReasonID, PurchaseOrderReasonName FROM [IFF].[PurchaseOrderReason] ORDER BY PurchaseOrderReasonName;
END
GO

CREATE PROCEDURE [IFF].[prcGetPurchaseOrderReasonPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT PurchaseOrderReasonID, PurchaseOrderReasonName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[PurchaseOrderReason]
    ORDER BY PurchaseOrderReasonName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcPurchaseOrderStatus_ADD]
    @PurchaseOrderStatusID uniqueidentifier = NULL OUTPUT,
    @PurchaseOrderStatusName nvarchar(100),
    @PurchaseOrderStatusDefault bit
AS
BEGIN
    IF @PurchaseOrderStatusID IS NULL OR @PurchaseOrderStatusID = '00000000-0000-0000-0000-000000000000' SET @PurchaseOrderStatusID = NEWID();
    INSERT INTO [IFF].[PurchaseOrderStatus] (PurchaseOrderStatusID, PurchaseOrderStatusName, PurchaseOrderStatusDefault) VALUES (@PurchaseOrderStatusID, @PurchaseOrderStatusName, @PurchaseOrderStatusDefault);
END
GO

CREATE PROCEDURE [IFF].[prcPurchaseOrderStatus_UPD]
    @PurchaseOrderStatusID uniqueidentifier,
    @PurchaseOrderStatusName nvarchar(100),
    @PurchaseOrderStatusDefault bit
AS
BEGIN
    UPDATE [IFF].[PurchaseOrderStatus] SET PurchaseOrderStatusName = @PurchaseOrderStatusName, PurchaseOrderStatusDefault = @PurchaseOrderStatusDefault WHERE PurchaseOrderStatusID = @PurchaseOrderStatusID;
END
GO

CREATE PROCEDURE [IFF].[prcPurchaseOrderStatus_DEL]
    @PurchaseOrderStatusID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[PurchaseOrderStatus] WHERE PurchaseOrderStatusID = @PurchaseOrderStatusID;
END
GO

CREATE PROCEDURE [IFF].[prcGetPurchaseOrderStatus]
    @PurchaseOrderStatusID uniqueidentifier
AS
BEGIN
    SELECT PurchaseOrderStatusID, PurchaseOrderStatusName, PurchaseOrderStatusOrder, PurchaseOrderStatusDefault, PurchaseOrderStatusRead, PurchaseOrderStatusAgree, PurchaseOrderStatusDisagree, PurchaseOrderStatusCancel, PurchaseOrderStatusPartialSended, PurchaseOrderStatusCompleted, PurchaseOrderStatusCreated FROM [IFF].[PurchaseOrderStatus] WHERE PurchaseOrderStatusID = @PurchaseOrderStatusID;
END
GO

CREATE PROCEDURE [IFF].[prcGetPurchaseOrderStatusList]
AS
BEGIN
    SELECT PurchaseOrderStatusID, PurchaseOrderStatusName, PurchaseOrderStatusOrder, PurchaseOrderStatusDefault, PurchaseOrderStatusRead, PurchaseOrderStatusAgree, PurchaseOrderStatusDisagree, PurchaseOrderStatusCancel, PurchaseOrderStatusPartialSended, PurchaseOrderStatusCompleted, PurchaseOrderStatusCreated FROM [IFF].[PurchaseOrderStatus] ORDER BY PurchaseOrderStatusOrder, PurchaseOrderStatusName;
END
GO

CREATE PROCEDURE [IFF].[prcGetPurchaseOrderStatusPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT PurchaseOrderStatusID, PurchaseOrderStatusName, PurchaseOrderStatusOrder, PurchaseOrderStatusDefault, PurchaseOrderStatusRead, PurchaseOrderStatusAgree, PurchaseOrderStatusDisagree, PurchaseOrderStatusCancel, PurchaseOrderStatusPartialSended, PurchaseOrderStatusCompleted, PurchaseOrderStatusCreated, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[PurchaseOrderStatus]
    ORDER BY PurchaseOrderStatusOrder, PurchaseOrderStatusName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcPurchaseOrderType_ADD]
    @PurchaseOrderTypeID uniqueidentifier = NULL OUTPUT,
    @PurchaseOrderTypeName nvarchar(100)
AS
BEGIN
    IF @PurchaseOrderTypeID IS NULL OR @PurchaseOrderTypeID = '00000000-0000-0000-0000-000000000000' SET @PurchaseOrderTypeID = NEWID();
    INSERT INTO [IFF].[PurchaseOrderType] (PurchaseOrderTypeID, PurchaseOrderTypeName) VALUES (@PurchaseOrderTypeID, @PurchaseOrderTypeName);
END
GO

CREATE PROCEDURE [IFF].[prcPurchaseOrderType_UPD]
    @PurchaseOrderTypeID uniqueidentifier,
    @PurchaseOrderTypeName nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[PurchaseOrderType] SET PurchaseOrderTypeName = @PurchaseOrderTypeName WHERE PurchaseOrderTypeID = @PurchaseOrderTypeID;
END
GO

CREATE PROCEDURE [IFF].[prcPurchaseOrderType_DEL]
    @PurchaseOrderTypeID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[PurchaseOrderType] WHERE PurchaseOrderTypeID = @PurchaseOrderTypeID;
END
GO

CREATE PROCEDURE [IFF].[prcGetPurchaseOrderType]
    @PurchaseOrderTypeID uniqueidentifier
AS
BEGIN
    SELECT PurchaseOrderTypeID, PurchaseOrderTypeName FROM [IFF].[PurchaseOrderType] WHERE PurchaseOrderTypeID = @PurchaseOrderTypeID;
END
GO

CREATE PROCEDURE [IFF].[prcGetPurchaseOrderTypeList]
AS
BEGIN
    SELECT PurchaseOrderTypeID, PurchaseOrderTypeName FROM [IFF].[PurchaseOrderType] ORDER BY PurchaseOrderTypeName;
END
GO

CREATE PROCEDURE [IFF].[prcGetPurchaseOrderTypePaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT PurchaseOrderTypeID, PurchaseOrderTypeName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[PurchaseOrderType]
    ORDER BY PurchaseOrderTypeName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcRehabilitateReason_ADD]
    @RehabilitateReasonID uniqueidentifier = NULL OUTPUT,
    @RehabilitateReasonName nvarchar(100)
AS
BEGIN
    IF @RehabilitateReasonID IS NULL OR @RehabilitateReasonID = '00000000-0000-0000-0000-000000000000' SET @RehabilitateReasonID = NEWID();
    INSERT INTO [IFF].[RehabilitateReason] (RehabilitateReasonID, RehabilitateReasonName) VALUES (@RehabilitateReasonID, @RehabilitateReasonName);
END
GO

CREATE PROCEDURE [IFF].[prcRehabilitateReason_UPD]
    @RehabilitateReasonID uniqueidentifier,
    @RehabilitateReasonName nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[RehabilitateReason] SET RehabilitateReasonName = @RehabilitateReasonName WHERE RehabilitateReasonID = @RehabilitateReasonID;
END
GO

CREATE PROCEDURE [IFF].[prcRehabilitateReason_DEL]
    @RehabilitateReasonID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[RehabilitateReason] WHERE RehabilitateReasonID = @RehabilitateReasonID;
END
GO

CREATE PROCEDURE [IFF].[prcGetRehabilitateReason]
    @RehabilitateReasonID uniqueidentifier
AS
BEGIN
    SELECT RehabilitateReasonID, RehabilitateReasonName FROM [IFF].[RehabilitateReason] WHERE RehabilitateReasonID = @RehabilitateReasonID;
END
GO

CREATE PROCEDURE [IFF].[prcGetRehabilitateReasonList]
AS
BEGIN
    SELECT RehabilitateReasonID, RehabilitateReasonName FROM [IFF].[RehabilitateReason] ORDER BY RehabilitateReasonName;
END
GO

CREATE PROCEDURE [IFF].[prcGetRehabilitateReasonPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT RehabilitateReasonID, RehabilitateReasonName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[RehabilitateReason]
    ORDER BY RehabilitateReasonName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcTeamFunction_ADD]
    @TeamFunctionID uniqueidentifier = NULL OUTPUT,
    @TeamFunctionName nvarchar(100)
AS
BEGIN
    IF @TeamFunctionID IS NULL OR @TeamFunctionID = '00000000-0000-0000-0000-000000000000' SET @TeamFunctionID = NEWID();
    INSERT INTO [IFF].[TeamFunction] (TeamFunctionID, TeamFunctionName) VALUES (@TeamFunctionID, @TeamFunctionName);
END
GO

CREATE PROCEDURE [IFF].[prcTeamFunction_UPD]
    @TeamFunctionID uniqueidentifier,
    @TeamFunctionName nvarchar(100)
AS
BEGIN
    UPDATE [IFF].[TeamFunction] SET TeamFunctionName = @TeamFunctionName WHERE TeamFunctionID = @TeamFunctionID;
END
GO

CREATE PROCEDURE [IFF].[prcTeamFunction_DEL]
    @TeamFunctionID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[TeamFunction] WHERE TeamFunctionID = @TeamFunctionID;
END
GO

CREATE PROCEDURE [IFF].[prcGetTeamFunction]
    @TeamFunctionID uniqueidentifier
AS
BEGIN
    SELECT TeamFunctionID, TeamFunctionName FROM [IFF].[TeamFunction] WHERE TeamFunctionID = @TeamFunctionID;
END
GO

CREATE PROCEDURE [IFF].[prcGetTeamFunctionList]
AS
BEGIN
    SELECT TeamFunctionID, TeamFunctionName FROM [IFF].[TeamFunction] ORDER BY TeamFunctionName;
END
GO

CREATE PROCEDURE [IFF].[prcGetTeamFunctionPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT TeamFunctionID, TeamFunctionName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[TeamFunction]
    ORDER BY TeamFunctionName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcTemplatePodiumCriteriaTemplate_ADD]
    @TemplatePodiumCriteriaTemplateID uniqueidentifier = NULL OUTPUT,
    @PodiumCriteriaTemplateID uniqueidentifier,
    @PodiumCriteriaID uniqueidentifier,
    @TemplatePodiumCriteriaTemplateWeight decimal(18,2),
    @TemplatePodiumCriteriaTemplateFirstUnequal bit,
    @TemplatePodiumCriteriaTemplateSecondUnequal bit
AS
BEGIN
    IF @TemplatePodiumCriteriaTemplateID IS NULL OR @TemplatePodiumCriteriaTemplateID = '00000000-0000-0000-0000-000000000000' SET @TemplatePodiumCriteriaTemplateID = NEWID();
    INSERT INTO [IFF].[TemplatePodiumCriteriaTemplate] (TemplatePodiumCriteriaTemplateID, PodiumCriteriaTemplateID, PodiumCriteriaID, TemplatePodiumCriteriaTemplateWeight, TemplatePodiumCriteriaTemplateFirstUnequal, TemplatePodiumCriteriaTemplateSecondUnequal) VALUES (@TemplatePodiumCriteriaTemplateID, @PodiumCriteriaTemplateID, @PodiumCriteriaID, @TemplatePodiumCriteriaTemplateWeight, @TemplatePodiumCriteriaTemplateFirstUnequal, @TemplatePodiumCriteriaTemplateSecondUnequal);
END
GO

CREATE PROCEDURE [IFF].[prcTemplatePodiumCriteriaTemplate_UPD]
    @TemplatePodiumCriteriaTemplateID uniqueidentifier,
    @PodiumCriteriaTemplateID uniqueidentifier,
    @PodiumCriteriaID uniqueidentifier,
    @TemplatePodiumCriteriaTemplateWeight decimal(18,2),
    @TemplatePodiumCriteriaTemplateFirstUnequal bit,
    @TemplatePodiumCriteriaTemplateSecondUnequal bit
AS
BEGIN
    UPDATE [IFF].[TemplatePodiumCriteriaTemplate] SET PodiumCriteriaTemplateID = @PodiumCriteriaTemplateID, PodiumCriteriaID = @PodiumCriteriaID, TemplatePodiumCriteriaTemplateWeight = @TemplatePodiumCriteriaTemplateWeight, TemplatePodiumCriteriaTemplateFirstUnequal = @TemplatePodiumCriteriaTemplateFirstUnequal, TemplatePodiumCriteriaTemplateSecondUnequal = @TemplatePodiumCriteriaTemplateSecondUnequal WHERE TemplatePodiumCriteriaTemplateID = @TemplatePodiumCriteriaTemplateID;
END
GO

CREATE PROCEDURE [IFF].[prcTemplatePodiumCriteriaTemplate_DEL]
    @TemplatePodiumCriteriaTemplateID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[TemplatePodiumCriteriaTemplate] WHERE TemplatePodiumCriteriaTemplateID = @TemplatePodiumCriteriaTemplateID;
END
GO

CREATE PROCEDURE [IFF].[prcGetTemplatePodiumCriteriaTemplate]
    @TemplatePodiumCriteriaTemplateID uniqueidentifier
AS
BEGIN
    SELECT t.TemplatePodiumCriteriaTemplateID, t.TemplatePodiumCriteriaTemplateWeight, t.TemplatePodiumCriteriaTemplateFirstUnequal, t.TemplatePodiumCriteriaTemplateSecondUnequal,
           t.PodiumCriteriaTemplateID, pt.PodiumCriteriaTemplateName, t.PodiumCriteriaID, pc.PodiumCriteriaName, pc.PodiumCriteriaValue
    FROM [IFF].[TemplatePodiumCriteriaTemplate] t
    JOIN [IFF].[PodiumCriteriaTemplate] pt ON pt.PodiumCriteriaTemplateID = t.PodiumCriteriaTemplateID
    JOIN [IFF].[PodiumCriteria] pc ON pc.PodiumCriteriaID = t.PodiumCriteriaID
    WHERE t.TemplatePodiumCriteriaTemplateID = @TemplatePodiumCriteriaTemplateID;
END
GO

CREATE PROCEDURE [IFF].[prcGetTemplatePodiumCriteriaTemplateList]
AS
BEGIN
    SELECT TemplatePodiumCriteriaTemplateID FROM [IFF].[TemplatePodiumCriteriaTemplate] ORDER BY TemplatePodiumCriteriaTemplateID;
END
GO

CREATE PROCEDURE [IFF].[prcGetTemplatePodiumCriteriaTemplatePaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT TemplatePodiumCriteriaTemplateID, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[TemplatePodiumCriteriaTemplate]
    ORDER BY TemplatePodiumCriteriaTemplateID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcGetTemplatePodiumCriteriaTemplateByPodiumCriteriaTemplate]
    @PodiumCriteriaTemplateID uniqueidentifier
AS
BEGIN
    SELECT t.TemplatePodiumCriteriaTemplateID, t.TemplatePodiumCriteriaTemplateWeight, t.TemplatePodiumCriteriaTemplateFirstUnequal, t.TemplatePodiumCriteriaTemplateSecondUnequal,
           t.PodiumCriteriaTemplateID, pt.PodiumCriteriaTemplateName, t.PodiumCriteriaID, pc.PodiumCriteriaName, pc.PodiumCriteriaValue
    FROM [IFF].[TemplatePodiumCriteriaTemplate] t
    JOIN [IFF].[PodiumCriteriaTemplate] pt ON pt.PodiumCriteriaTemplateID = t.PodiumCriteriaTemplateID
    JOIN [IFF].[PodiumCriteria] pc ON pc.PodiumCriteriaID = t.PodiumCriteriaID
    WHERE t.PodiumCriteriaTemplateID = @PodiumCriteriaTemplateID
    ORDER BY pc.PodiumCriteriaName;
END
GO

CREATE PROCEDURE [IFF].[prcGetAuditEntity]
    @AuditEntityID uniqueidentifier
AS
BEGIN
    SELECT AuditEntityID, AuditEntityName FROM [Membership].[AuditEntity] WHERE AuditEntityID = @AuditEntityID;
END
GO

CREATE PROCEDURE [IFF].[prcProductVariable_ADD]
    @ProductVariableID uniqueidentifier = NULL OUTPUT,
    @ProductID uniqueidentifier,
    @VariableID uniqueidentifier,
    @VariableValue nvarchar(max) = NULL
AS
BEGIN
    IF @ProductVariableID IS NULL OR @ProductVariableID = '00000000-0000-0000-0000-000000000000' SET @ProductVariableID = NEWID();
    INSERT INTO [PRODUCT].[ProductVariable] (ProductVariableID, ProductID, VariableID, VariableValue) VALUES (@ProductVariableID, @ProductID, @VariableID, @VariableValue);
END
GO

CREATE PROCEDURE [IFF].[prcProductVariable_UPD]
    @ProductVariableID uniqueidentifier,
    @ProductID uniqueidentifier,
    @VariableID uniqueidentifier,
    @VariableValue nvarchar(max) = NULL
AS
BEGIN
    UPDATE [PRODUCT].[ProductVariable] SET ProductID = @ProductID, VariableID = @VariableID, VariableValue = @VariableValue
    WHERE ProductVariableID = @ProductVariableID;
END
GO

CREATE PROCEDURE [IFF].[prcProductVariable_DEL]
    @ProductVariableID uniqueidentifier
AS
BEGIN
    DELETE FROM [PRODUCT].[ProductVariable] WHERE ProductVariableID = @ProductVariableID;
END
GO

CREATE PROCEDURE [IFF].[prcGetProductVariable]
    @ProductVariableID uniqueidentifier
AS
BEGIN
    SELECT ProductVariableID, ProductID, VariableID, VariableValue FROM [PRODUCT].[ProductVariable] WHERE ProductVariableID = @ProductVariableID;
END
GO

CREATE PROCEDURE [IFF].[prcGetProductVariableList]
AS
BEGIN
    SELECT ProductVariableID, ProductID, VariableID, VariableValue FROM [PRODUCT].[ProductVariable] ORDER BY ProductID, VariableID;
END
GO

CREATE PROCEDURE [IFF].[prcGetProductVariablePaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT ProductVariableID, ProductID, VariableID, VariableValue, COUNT(*) OVER () AS [Rows]
    FROM [PRODUCT].[ProductVariable]
    ORDER BY ProductID, VariableID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcGetEvaluationConfiguration]
AS
BEGIN
    SELECT IdConfiguration, SupplierNegotiableRates, SupplierDeadlinesFlexibility, SupplierChangeQuantityFlexibility FROM [IFF].[EvaluationConfiguration];
END
GO

CREATE PROCEDURE [IFF].[prcINVIMA_ADD]
    @INVIMAID uniqueidentifier = NULL OUTPUT,
    @Value nvarchar(200)
AS
BEGIN
    IF @INVIMAID IS NULL OR @INVIMAID = '00000000-0000-0000-0000-000000000000' SET @INVIMAID = NEWID();
    INSERT INTO [IFF].[INVIMA] (INVIMAID, INVIMAName) VALUES (@INVIMAID, @Value);
END
GO

CREATE PROCEDURE [IFF].[prcINVIMA_UPD]
    @INVIMAID uniqueidentifier,
    @Value nvarchar(200)
AS
BEGIN
    UPDATE [IFF].[INVIMA] SET INVIMAName = @Value WHERE INVIMAID = @INVIMAID;
END
GO

CREATE PROCEDURE [IFF].[prcINVIMA_DEL]
    @INVIMAID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[INVIMA] WHERE INVIMAID = @INVIMAID;
END
GO

CREATE PROCEDURE [IFF].[prcGetINVIMA]
    @INVIMAID uniqueidentifier
AS
BEGIN
    SELECT INVIMAID, INVIMAName FROM [IFF].[INVIMA] WHERE INVIMAID = @INVIMAID;
END
GO

CREATE PROCEDURE [IFF].[prcGetINVIMAList]
AS
BEGIN
    SELECT INVIMAID, INVIMAName FROM [IFF].[INVIMA] ORDER BY INVIMAName;
END
GO

CREATE PROCEDURE [IFF].[prcGetINVIMAPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT INVIMAID, INVIMAName, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[INVIMA]
    ORDER BY INVIMAName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcINVIMAProduct_ADD]
    @INVIMAProductID uniqueidentifier = NULL OUTPUT,
    @INVIMA uniqueidentifier,
    @Product uniqueidentifier
AS
BEGIN
    IF @INVIMAProductID IS NULL OR @INVIMAProductID = '00000000-0000-0000-0000-000000000000' SET @INVIMAProductID = NEWID();
    INSERT INTO [IFF].[INVIMAProduct] (INVIMAProductID, INVIMAID, ProductID) VALUES (@INVIMAProductID, @INVIMA, @Product);
END
GO

CREATE PROCEDURE [IFF].[prcINVIMAProduct_UPD]
    @INVIMAProductID uniqueidentifier,
    @INVIMA uniqueidentifier,
    @Product uniqueidentifier
AS
BEGIN
    UPDATE [IFF].[INVIMAProduct] SET INVIMAID = @INVIMA, ProductID = @Product WHERE INVIMAProductID = @INVIMAProductID;
END
GO

CREATE PROCEDURE [IFF].[prcINVIMAProduct_DEL]
    @INVIMAProductID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[INVIMAProduct] WHERE INVIMAProductID = @INVIMAProductID;
END
GO

CREATE PROCEDURE [IFF].[prcGetINVIMAProduct]
    @INVIMAProductID uniqueidentifier
AS
BEGIN
    SELECT INVIMAProductID, INVIMAID, ProductID FROM [IFF].[INVIMAProduct] WHERE INVIMAProductID = @INVIMAProductID;
END
GO

CREATE PROCEDURE [IFF].[prcGetINVIMAProductList]
AS
BEGIN
    SELECT INVIMAProductID, INVIMAID, ProductID FROM [IFF].[INVIMAProduct];
END
GO

CREATE PROCEDURE [IFF].[prcGetINVIMAProductPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT INVIMAProductID, INVIMAID, ProductID, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[INVIMAProduct]
    ORDER BY INVIMAProductID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcINVIMASupplierProduct_ADD]
    @INVIMASupplierProductID uniqueidentifier = NULL OUTPUT,
    @INVIMA uniqueidentifier,
    @SupplierProduct uniqueidentifier
AS
BEGIN
    IF @INVIMASupplierProductID IS NULL OR @INVIMASupplierProductID = '00000000-0000-0000-0000-000000000000' SET @INVIMASupplierProductID = NEWID();
    INSERT INTO [IFF].[INVIMASupplierProduct] (INVIMASupplierProductID, INVIMAID, SupplierProductID) VALUES (@INVIMASupplierProductID, @INVIMA, @SupplierProduct);
END
GO

CREATE PROCEDURE [IFF].[prcINVIMASupplierProduct_UPD]
    @INVIMASupplierProductID uniqueidentifier,
    @INVIMA uniqueidentifier,
    @SupplierProduct uniqueidentifier
AS
BEGIN
    UPDATE [IFF].[INVIMASupplierProduct] SET INVIMAID = @INVIMA, SupplierProductID = @SupplierProduct WHERE INVIMASupplierProductID = @INVIMASupplierProductID;
END
GO

CREATE PROCEDURE [IFF].[prcINVIMASupplierProduct_DEL]
    @INVIMASupplierProductID uniqueidentifier
AS
BEGIN
    DELETE FROM [IFF].[INVIMASupplierProduct] WHERE INVIMASupplierProductID = @INVIMASupplierProductID;
END
GO

CREATE PROCEDURE [IFF].[prcGetINVIMASupplierProduct]
    @INVIMASupplierProductID uniqueidentifier
AS
BEGIN
    SELECT INVIMASupplierProductID, INVIMAID, SupplierProductID FROM [IFF].[INVIMASupplierProduct] WHERE INVIMASupplierProductID = @INVIMASupplierProductID;
END
GO

CREATE PROCEDURE [IFF].[prcGetINVIMASupplierProductList]
AS
BEGIN
    SELECT INVIMASupplierProductID, INVIMAID, SupplierProductID FROM [IFF].[INVIMASupplierProduct];
END
GO

CREATE PROCEDURE [IFF].[prcGetINVIMASupplierProductPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT INVIMASupplierProductID, INVIMAID, SupplierProductID, COUNT(*) OVER () AS [Rows]
    FROM [IFF].[INVIMASupplierProduct]
    ORDER BY INVIMASupplierProductID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcSupplierProduct_ADD]
    @SupplierProductID uniqueidentifier = NULL OUTPUT,
    @SupplierProductSKU nvarchar(100),
    @SupplierProductName nvarchar(200),
    @SupplierProductLookUp nvarchar(200),
    @ProductTypeID uniqueidentifier,
    @SupplierProductState bit,
    @CategoryID uniqueidentifier
AS
BEGIN
    IF @SupplierProductID IS NULL OR @SupplierProductID = '00000000-0000-0000-0000-000000000000' SET @SupplierProductID = NEWID();
    INSERT INTO [Supplier].[SupplierProduct] (SupplierProductID, SupplierProductSKU, SupplierProductName, SupplierProductLookUp, ProductTypeID, SupplierProductState, CategoryID)
    VALUES (@SupplierProductID, @SupplierProductSKU, @SupplierProductName, @SupplierProductLookUp, @ProductTypeID, @SupplierProductState, @CategoryID);
END
GO

CREATE PROCEDURE [IFF].[prcSupplierProduct_DEL]
    @SupplierProductID uniqueidentifier
AS
BEGIN
    DELETE FROM [Supplier].[SupplierProduct] WHERE SupplierProductID = @SupplierProductID;
END
GO

CREATE PROCEDURE [IFF].[prcGetSupplierProduct]
    @SupplierProductID uniqueidentifier
AS
BEGIN
    SELECT SupplierProductID, SupplierProductName, SupplierProductSKU, SupplierProductLookUp, ProductTypeID, SupplierProductState, CategoryID
    FROM [Supplier].[SupplierProduct] WHERE SupplierProductID = @SupplierProductID;
END
GO

CREATE PROCEDURE [IFF].[prcGetSupplierProductList]
AS
BEGIN
    SELECT SupplierProductID, SupplierProductName, SupplierProductSKU, SupplierProductLookUp, ProductTypeID, SupplierProductState, CategoryID
    FROM [Supplier].[SupplierProduct] ORDER BY SupplierProductName;
END
GO

CREATE PROCEDURE [IFF].[prcGetSupplierProductPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT SupplierProductID, SupplierProductName, SupplierProductSKU, SupplierProductLookUp, ProductTypeID, SupplierProductState, CategoryID, COUNT(*) OVER () AS [Rows]
    FROM [Supplier].[SupplierProduct]
    ORDER BY SupplierProductName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [IFF].[prcSupplierProductVariable_ADD]
    @SupplierProductVariableID uniqueidentifier = NULL OUTPUT,
    @SupplierProductID uniqueidentifier,
    @VariableID uniqueidentifier,
    @Value nvarchar(max)
AS
BEGIN
    IF @SupplierProductVariableID IS NULL OR @SupplierProductVariableID = '00000000-0000-0000-0000-000000000000' SET @SupplierProductVariableID = NEWID();
    INSERT INTO [Supplier].[SupplierProductVariable] (SupplierProductVariableID, SupplierProductID, VariableID, VariableValue)
    VALUES (@SupplierProductVariableID, @SupplierProductID, @VariableID, @Value);
END
GO

CREATE PROCEDURE [IFF].[prcSupplierProductVariable_UPD]
    @SupplierProductVariableID uniqueidentifier,
    @SupplierProductID uniqueidentifier,
    @VariableID uniqueidentifier,
    @Value nvarchar(max)
AS
BEGIN
    UPDATE [Supplier].[SupplierProductVariable] SET SupplierProductID = @SupplierProductID, VariableID = @VariableID, VariableValue = @Value
    WHERE SupplierProductVariableID = @SupplierProductVariableID;
END
GO

CREATE PROCEDURE [IFF].[prcSupplierProductVariable_DEL]
    @SupplierProductVariableID uniqueidentifier
AS
BEGIN
    DELETE FROM [Supplier].[SupplierProductVariable] WHERE SupplierProductVariableID = @SupplierProductVariableID;
END
GO

CREATE PROCEDURE [IFF].[prcGetSupplierProductVariable]
    @SupplierProductVariableID uniqueidentifier
AS
BEGIN
    SELECT SupplierProductVariableID, SupplierProductID, VariableID, VariableValue
    FROM [Supplier].[SupplierProductVariable] WHERE SupplierProductVariableID = @SupplierProductVariableID;
END
GO

CREATE PROCEDURE [IFF].[prcGetSupplierProductVariableList]
AS
BEGIN
    SELECT SupplierProductVariableID, SupplierProductID, VariableID, VariableValue FROM [Supplier].[SupplierProductVariable];
END
GO

CREATE PROCEDURE [IFF].[prcGetSupplierProductVariablePaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT SupplierProductVariableID, SupplierProductID, VariableID, VariableValue, COUNT(*) OVER () AS [Rows]
    FROM [Supplier].[SupplierProductVariable]
    ORDER BY SupplierProductVariableID
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- Product-supplier-product links belong to the company in the session context.
CREATE PROCEDURE [IFF].[prcProductSupplierProduct_ADD]
    @ProductSupplierProductID uniqueidentifier = NULL OUTPUT,
    @ProductID uniqueidentifier,
    @SupplierProductID uniqueidentifier,
    @ProductQualityID uniqueidentifier,
    @Price money
AS
BEGIN
    IF @ProductSupplierProductID IS NULL OR @ProductSupplierProductID = '00000000-0000-0000-0000-000000000000' SET @ProductSupplierProductID = NEWID();
    INSERT INTO [PRODUCT].[ProductSupplierProduct] (ProductSupplierProductID, CompanyID, ProductID, SupplierProductID, ProductQualityID, Price)
    VALUES (@ProductSupplierProductID, SESSION_CONTEXT(N'CompanyID'), @ProductID, @SupplierProductID, @ProductQualityID, @Price);
END
GO

CREATE PROCEDURE [IFF].[prcProductSupplierProduct_DEL]
    @ProductSupplierProductID uniqueidentifier
AS
BEGIN
    DELETE FROM [PRODUCT].[ProductSupplierProduct] WHERE ProductSupplierProductID = @ProductSupplierProductID;
END
GO

CREATE PROCEDURE [IFF].[prcGetProductSupplierProduct]
    @ProductSupplierProductID uniqueidentifier
AS
BEGIN
    SELECT ProductSupplierProductID, ProductID, SupplierProductID, ProductQualityID, CAST(Price AS decimal(18,2)) AS Price
    FROM [PRODUCT].[ProductSupplierProduct] WHERE ProductSupplierProductID = @ProductSupplierProductID;
END
GO
