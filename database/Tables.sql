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

CREATE TABLE [IFF].[Category] (
    [CategoryID] uniqueidentifier NOT NULL PRIMARY KEY,
    [CategoryName] nvarchar(100) NOT NULL,
    [CategoryParent] uniqueidentifier NULL DEFAULT '00000000-0000-0000-0000-000000000000',
    [CategoryWeight] int NOT NULL
);

CREATE TABLE [IFF].[IntegrationMode] (
    [IntegrationModeID] uniqueidentifier NOT NULL PRIMARY KEY,
    [IntegrationModeName] nvarchar(100) NOT NULL
);

CREATE TABLE [IFF].[Manufacturer] (
    [ManufacturerID] uniqueidentifier NOT NULL PRIMARY KEY,
    [ManufacturerName] nvarchar(100) NOT NULL
);

CREATE TABLE [IFF].[PackageUnit] (
    [PackageUnitID] uniqueidentifier NOT NULL PRIMARY KEY,
    [PackageUnitName] nvarchar(100) NOT NULL
);

CREATE TABLE [IFF].[PaymentCondition] (
    [PaymentConditionID] uniqueidentifier NOT NULL PRIMARY KEY,
    [PaymentConditionName] nvarchar(100) NOT NULL
);

CREATE TABLE [IFF].[ProductType] (
    [ProductTypeID] uniqueidentifier NOT NULL PRIMARY KEY,
    [ProductTypeName] nvarchar(100) NOT NULL
);

CREATE TABLE [IFF].[TypeSaleTax] (
    [TypeSaleTaxID] uniqueidentifier NOT NULL PRIMARY KEY,
    [TypeSaleTaxName] nvarchar(100) NOT NULL,
    [TypeSaleTaxPercent] decimal(18,2) NULL,
    [TypeSaleTaxState] bit NOT NULL,
    [TypeSaleTaxDefault] bit NOT NULL DEFAULT 0
);

CREATE TABLE [IFF].[TypeSaleTaxCalculate] (
    [TypeSaleTaxCalculateID] uniqueidentifier NOT NULL PRIMARY KEY,
    [TypeSaleTaxID] uniqueidentifier NULL REFERENCES [IFF].[TypeSaleTax],
    [TypeSaleTaxCalculateOrigin] nvarchar(100) NOT NULL,
    [TypeSaleTaxCalculateMarginalBase] decimal(18,2) NULL,
    [TypeSaleTaxCalculateRound] bit NOT NULL,
    [TypeSaleTaxCalculateState] bit NOT NULL
);

CREATE TABLE [IFF].[VariableType] (
    [VariableTypeID] uniqueidentifier NOT NULL PRIMARY KEY,
    [VariableTypeName] nvarchar(100) NOT NULL
);

CREATE TABLE [IFF].[Variable] (
    [VariableID] uniqueidentifier NOT NULL PRIMARY KEY,
    [VariableName] nvarchar(100) NOT NULL,
    [VariableDescription] nvarchar(500) NULL,
    [VariableAlias] nvarchar(100) NULL,
    [VariableTypeID] uniqueidentifier NOT NULL REFERENCES [IFF].[VariableType],
    [VariableIsRequired] bit NOT NULL,
    [VariableFormat] nvarchar(100) NULL,
    [VariableToSupplier] bit NOT NULL,
    [VariableValues] nvarchar(max) NULL
);

CREATE TABLE [IFF].[CountryCategoryVariable] (
    [CountryCategoryVariableID] uniqueidentifier NOT NULL PRIMARY KEY,
    [CountryID] uniqueidentifier NOT NULL REFERENCES [IFF].[Country],
    [CategoryID] uniqueidentifier NOT NULL REFERENCES [IFF].[Category],
    [VariableID] uniqueidentifier NOT NULL REFERENCES [IFF].[Variable]
);

CREATE TABLE [IFF].[AwardChangeReason] (
    [AwardChangeReasonID] uniqueidentifier NOT NULL PRIMARY KEY,
    [AwardChangeReasonName] nvarchar(100) NOT NULL
);

CREATE TABLE [IFF].[AwardedOption] (
    [AwardedOptionID] uniqueidentifier NOT NULL PRIMARY KEY,
    [AwardedOptionName] nvarchar(100) NOT NULL,
    [AwardedOptionIcon] nvarchar(100) NULL,
    [AwardedOptionPosition] int NULL,
    [AwardedOptionExtra] bit NULL
);

CREATE TABLE [IFF].[BiddingStatus] (
    [BiddingStatusID] uniqueidentifier NOT NULL PRIMARY KEY,
    [BiddingStatusName] nvarchar(100) NOT NULL,
    [BiddingStatusDefault] bit NOT NULL DEFAULT 0,
    [BiddingFinished] bit NOT NULL DEFAULT 0,
    [BiddingStatusLock] bit NOT NULL DEFAULT 0,
    [BiddingStatusPublish] bit NOT NULL DEFAULT 0,
    [BiddingStatusOrder] int NOT NULL DEFAULT 0,
    [BiddingStatusAward] bit NOT NULL DEFAULT 0,
    [BiddingStatusClosed] bit NOT NULL DEFAULT 0
);

CREATE TABLE [IFF].[ContractProductLockReason] (
    [ContractProductLockReasonID] uniqueidentifier NOT NULL PRIMARY KEY,
    [ContractProductLockReasonName] nvarchar(100) NOT NULL
);

CREATE TABLE [IFF].[ContractStatus] (
    [ContractStatusID] uniqueidentifier NOT NULL PRIMARY KEY,
    [ContractStatusName] nvarchar(100) NOT NULL,
    [ContractStatusOrder] int NOT NULL DEFAULT 0,
    [ContractStatusDefault] bit NOT NULL DEFAULT 0,
    [ContractStatusRead] bit NOT NULL DEFAULT 0,
    [ContractStatusAgree] bit NOT NULL DEFAULT 0,
    [ContractStatusDisagree] bit NOT NULL DEFAULT 0,
    [ContractStatusClosed] bit NOT NULL DEFAULT 0,
    [ContractStatusCancel] bit NOT NULL DEFAULT 0
);

CREATE TABLE [IFF].[GenerateContractReason] (
    [GenerateContractReasonID] uniqueidentifier NOT NULL PRIMARY KEY,
    [GenerateContractReasonName] nvarchar(100) NOT NULL
);

CREATE TABLE [IFF].[PodiumCriteria] (
    [PodiumCriteriaID] uniqueidentifier NOT NULL PRIMARY KEY,
    [PodiumCriteriaName] nvarchar(100) NOT NULL,
    [PodiumCriteriaValue] nvarchar(100) NOT NULL DEFAULT ''
);

CREATE TABLE [IFF].[PodiumCriteriaTemplate] (
    [PodiumCriteriaTemplateID] uniqueidentifier NOT NULL PRIMARY KEY,
    [PodiumCriteriaTemplateName] nvarchar(100) NOT NULL
);

CREATE TABLE [IFF].[TemplatePodiumCriteriaTemplate] (
    [TemplatePodiumCriteriaTemplateID] uniqueidentifier NOT NULL PRIMARY KEY,
    [PodiumCriteriaTemplateID] uniqueidentifier NOT NULL REFERENCES [IFF].[PodiumCriteriaTemplate],
    [PodiumCriteriaID] uniqueidentifier NOT NULL REFERENCES [IFF].[PodiumCriteria],
    [TemplatePodiumCriteriaTemplateWeight] decimal(18,2) NOT NULL,
    [TemplatePodiumCriteriaTemplateFirstUnequal] bit NOT NULL,
    [TemplatePodiumCriteriaTemplateSecondUnequal] bit NOT NULL
);

CREATE TABLE [IFF].[ProductQuality] (
    [ProductQualityID] uniqueidentifier NOT NULL PRIMARY KEY,
    [ProductQualityValue] int NOT NULL,
    [ProductQualityIcon] nvarchar(100) NOT NULL DEFAULT ''
);

CREATE TABLE [IFF].[PurchaseMethod] (
    [PurchaseMethodID] uniqueidentifier NOT NULL PRIMARY KEY,
    [PurchaseMethodName] nvarchar(100) NOT NULL
);

CREATE TABLE [IFF].[PurchaseOrderReason] (
    [PurchaseOrderReasonID] uniqueidentifier NOT NULL PRIMARY KEY,
    [PurchaseOrderReasonName] nvarchar(100) NOT NULL
);

CREATE TABLE [IFF].[PurchaseOrderStatus] (
    [PurchaseOrderStatusID] uniqueidentifier NOT NULL PRIMARY KEY,
    [PurchaseOrderStatusName] nvarchar(100) NOT NULL,
    [PurchaseOrderStatusOrder] int NOT NULL DEFAULT 0,
    [PurchaseOrderStatusDefault] bit NOT NULL DEFAULT 0,
    [PurchaseOrderStatusRead] bit NOT NULL DEFAULT 0,
    [PurchaseOrderStatusAgree] bit NOT NULL DEFAULT 0,
    [PurchaseOrderStatusDisagree] bit NOT NULL DEFAULT 0,
    [PurchaseOrderStatusCancel] bit NOT NULL DEFAULT 0,
    [PurchaseOrderStatusPartialSended] bit NOT NULL DEFAULT 0,
    [PurchaseOrderStatusCompleted] bit NOT NULL DEFAULT 0,
    [PurchaseOrderStatusCreated] bit NOT NULL DEFAULT 0
);

CREATE TABLE [IFF].[PurchaseOrderType] (
    [PurchaseOrderTypeID] uniqueidentifier NOT NULL PRIMARY KEY,
    [PurchaseOrderTypeName] nvarchar(100) NOT NULL
);

CREATE TABLE [IFF].[RehabilitateReason] (
    [RehabilitateReasonID] uniqueidentifier NOT NULL PRIMARY KEY,
    [RehabilitateReasonName] nvarchar(100) NOT NULL
);

CREATE TABLE [IFF].[TeamFunction] (
    [TeamFunctionID] uniqueidentifier NOT NULL PRIMARY KEY,
    [TeamFunctionName] nvarchar(100) NOT NULL
);

CREATE TABLE [Concurrence].[Concurrence] (
    [ConcurrenceID] uniqueidentifier NOT NULL PRIMARY KEY,
    [ConcurrenceUserID] uniqueidentifier NOT NULL,
    [ConcurrenceLock] bit NOT NULL,
    [ConcurrenceDate] datetime NOT NULL,
    [ConcurrenceDocumentID] uniqueidentifier NOT NULL,
    [DocumentTypeID] uniqueidentifier NOT NULL
);

CREATE TABLE [IFF].[Acknowledgment] (
    [AcknowledgmentID] uniqueidentifier NOT NULL PRIMARY KEY,
    [AcknowledgmentName] nvarchar(100) NOT NULL,
    [AcknowledgmentWeight] decimal(18,2) NOT NULL DEFAULT 0
);

CREATE TABLE [IFF].[AdressPurpose] (
    [PurposeID] uniqueidentifier NOT NULL PRIMARY KEY,
    [PurposeName] nvarchar(100) NOT NULL
);

CREATE TABLE [IFF].[Certification] (
    [CertificationID] uniqueidentifier NOT NULL PRIMARY KEY,
    [CertificationName] nvarchar(100) NOT NULL,
    [CertificationWeight] int NOT NULL
);

CREATE TABLE [IFF].[GeographicalState] (
    [GeographicalStateID] uniqueidentifier NOT NULL PRIMARY KEY,
    [GeographicalStateName] nvarchar(100) NOT NULL,
    [CountryID] uniqueidentifier NOT NULL REFERENCES [IFF].[Country]
);

CREATE TABLE [IFF].[City] (
    [CityID] uniqueidentifier NOT NULL PRIMARY KEY,
    [CityName] nvarchar(100) NOT NULL,
    [GeographicalStateID] uniqueidentifier NOT NULL REFERENCES [IFF].[GeographicalState]
);

CREATE TABLE [IFF].[Ciudades] (
    [CiudadesID] uniqueidentifier NOT NULL PRIMARY KEY,
    [CiudadesName] nvarchar(100) NOT NULL,
    [GeographicalStateID] uniqueidentifier NOT NULL REFERENCES [IFF].[GeographicalState]
);

CREATE TABLE [IFF].[ConfigurationTable] (
    [ConfigurationTableID] uniqueidentifier NOT NULL PRIMARY KEY,
    [ConfigurationTableName] nvarchar(100) NOT NULL,
    [ConfigurationTableDescription] nvarchar(500) NOT NULL,
    [ConfigurationTableValue] nvarchar(max) NOT NULL
);

CREATE TABLE [IFF].[CorporateSector] (
    [CorporateSectorID] uniqueidentifier NOT NULL PRIMARY KEY,
    [CorporateSectorName] nvarchar(150) NOT NULL
);

CREATE TABLE [IFF].[DeliveryAgreement] (
    [DeliveryAgreementID] uniqueidentifier NOT NULL PRIMARY KEY,
    [DeliveryAgreementName] nvarchar(100) NOT NULL
);

CREATE TABLE [IFF].[Document] (
    [DocumentID] uniqueidentifier NOT NULL PRIMARY KEY,
    [DocumentName] nvarchar(100) NOT NULL,
    [HasTemplate] bit NOT NULL,
    [TemplatePath] nvarchar(500) NULL,
    [FileName] nvarchar(260) NULL
);

CREATE TABLE [IFF].[DocumentType] (
    [DocumentTypeID] uniqueidentifier NOT NULL PRIMARY KEY,
    [DocumentTypeName] nvarchar(100) NOT NULL,
    [DocumentTypeModule] nvarchar(100) NOT NULL,
    [DocumentTypeParent] nvarchar(100) NULL,
    [DocumentMaster] nvarchar(100) NULL,
    [DocumentDetail] nvarchar(100) NULL
);

CREATE TABLE [IFF].[LogisticCompany] (
    [LogisticCompanyID] uniqueidentifier NOT NULL PRIMARY KEY,
    [LogisticCompanyName] nvarchar(100) NOT NULL,
    [LogisticCompanyPhone] nvarchar(50) NULL,
    [LogisticCompanyEmail] nvarchar(100) NULL,
    [LogisticCompanyTrackingURI] nvarchar(500) NOT NULL
);

CREATE TABLE [IFF].[RiskLevel] (
    [RiskLevelID] uniqueidentifier NOT NULL PRIMARY KEY,
    [RiskLevelName] nvarchar(100) NOT NULL,
    [RiskLevelIndex] int NOT NULL
);

CREATE TABLE [IFF].[SalesExperience] (
    [SalesExperienceID] uniqueidentifier NOT NULL PRIMARY KEY,
    [SalesExperienceVolume] nvarchar(100) NOT NULL,
    [SalesExperienceWeight] decimal(18,2) NOT NULL DEFAULT 0
);

CREATE TABLE [COMPANY].[Company] (
    [CompanyID] uniqueidentifier NOT NULL PRIMARY KEY,
    [CompanyName] nvarchar(100) NOT NULL,
    [CompanyTINNumber] nvarchar(50) NULL,
    [CompanyQuantityEmployees] int NULL,
    [CorporateSectorID] uniqueidentifier NULL DEFAULT '00000000-0000-0000-0000-000000000000',
    [CompanyTypeID] uniqueidentifier NULL DEFAULT '00000000-0000-0000-0000-000000000000'
);

CREATE TABLE [IFF].[ContactType] (
    [ContactTypeID] uniqueidentifier NOT NULL PRIMARY KEY,
    [ContactTypeName] nvarchar(100) NOT NULL
);

-- Membership: roles, menus, domain entities and objects, audit settings.
-- A role belongs to one company; the role lists show the company of the session context.
CREATE TABLE [Membership].[Role] (
    [RoleID] uniqueidentifier NOT NULL PRIMARY KEY,
    [RoleName] nvarchar(100) NOT NULL,
    [RoleDescription] nvarchar(250) NOT NULL,
    [CompanyID] uniqueidentifier NOT NULL
);

CREATE TABLE [Membership].[Menu] (
    [MenuID] uniqueidentifier NOT NULL PRIMARY KEY,
    [MenuName] nvarchar(100) NOT NULL,
    [MenuDescription] nvarchar(250) NOT NULL,
    [MenuParentID] uniqueidentifier NULL REFERENCES [Membership].[Menu],
    [MenuURL] nvarchar(250) NULL,
    [MenuIcon] nvarchar(100) NULL
);

CREATE TABLE [Membership].[MenuRole] (
    [MenuRoleID] uniqueidentifier NOT NULL PRIMARY KEY,
    [MenuID] uniqueidentifier NOT NULL REFERENCES [Membership].[Menu],
    [RoleID] uniqueidentifier NOT NULL REFERENCES [Membership].[Role],
    [MenuRoleVisible] bit NOT NULL
);

CREATE TABLE [Membership].[DomainEntity] (
    [DomainEntityID] uniqueidentifier NOT NULL PRIMARY KEY,
    [DomainEntityName] nvarchar(100) NOT NULL,
    [DomainEntityDescription] nvarchar(250) NOT NULL,
    [DomainEntityParentID] uniqueidentifier NULL REFERENCES [Membership].[DomainEntity],
    [DomainEntityAlias] nvarchar(100) NOT NULL,
    [Modulo] nvarchar(100) NOT NULL
);

CREATE TABLE [Membership].[DomainObject] (
    [DomainObjectID] uniqueidentifier NOT NULL PRIMARY KEY,
    [DomainEntityID] uniqueidentifier NOT NULL REFERENCES [Membership].[DomainEntity],
    [DomainObjectName] nvarchar(100) NOT NULL,
    [DomainObjectDescription] nvarchar(250) NOT NULL,
    [DomainObjectAlias] nvarchar(100) NOT NULL
);

CREATE TABLE [Membership].[DomainObjectRole] (
    [DomainObjectRoleID] uniqueidentifier NOT NULL PRIMARY KEY,
    [DomainObjectID] uniqueidentifier NOT NULL REFERENCES [Membership].[DomainObject],
    [RoleID] uniqueidentifier NOT NULL REFERENCES [Membership].[Role],
    [DomainObjectRoleEnable] bit NOT NULL,
    [DomainObjectRoleVisible] bit NOT NULL
);

CREATE TABLE [Membership].[AuditEntity] (
    [AuditEntityID] uniqueidentifier NOT NULL PRIMARY KEY,
    [AuditEntityName] nvarchar(100) NOT NULL,
    [AuditEntityValue] nvarchar(100) NOT NULL,
    [AuditEntityAdvanceApply] bit NOT NULL,
    [AuditEntityApply] bit NOT NULL
);

CREATE TABLE [Membership].[AuditEntityCompany] (
    [AuditCompanyID] uniqueidentifier NOT NULL PRIMARY KEY,
    [AuditEntityID] uniqueidentifier NOT NULL REFERENCES [Membership].[AuditEntity],
    [CompanyID] uniqueidentifier NOT NULL,
    [AuditEntityON] bit NOT NULL,
    [AuditEntityAdvance] bit NOT NULL
);

-- Audited entities' tables (DAOAudit reads <Schema>.<Entity> by <Entity>ID):
-- Entity.ProyectoTrabajoGrado, whose schema is dbo, and Entity.Seguro, whose schema is Person.
CREATE TABLE [dbo].[ProyectoTrabajoGrado] (
    [ProyectoTrabajoGradoID] uniqueidentifier NOT NULL PRIMARY KEY,
    [ProyectoTrabajoGradoName] nvarchar(100) NOT NULL
);

CREATE TABLE [Person].[Seguro] (
    [SeguroID] uniqueidentifier NOT NULL PRIMARY KEY,
    [SeguroName] nvarchar(100) NOT NULL
);

-- Team: teams and their members.
CREATE TABLE [Team].[Team] (
    [TeamID] uniqueidentifier NOT NULL PRIMARY KEY,
    [TeamName] nvarchar(100) NOT NULL,
    [TeamState] bit NOT NULL
);

CREATE TABLE [Team].[TeamMember] (
    [TeamMemberID] uniqueidentifier NOT NULL PRIMARY KEY,
    [TeamID] uniqueidentifier NOT NULL REFERENCES [Team].[Team],
    [TeamMemberName] nvarchar(100) NOT NULL,
    [TeamFunctionID] uniqueidentifier NOT NULL,
    [TeamMemberState] bit NOT NULL,
    [TeamMemberAdmin] bit NOT NULL
);

-- Notifications: the templates of the notifications, found by id or by NotificationTemplate name.
CREATE TABLE [Notifications].[Template] (
    [IdTemplate] uniqueidentifier NOT NULL PRIMARY KEY,
    [Name] nvarchar(100) NOT NULL,
    [Body] nvarchar(max) NOT NULL,
    [Value] nvarchar(100) NOT NULL
);

CREATE TABLE [COMPANY].[CompanyAddress] (
    [CompanyAddressID] uniqueidentifier NOT NULL PRIMARY KEY,
    [CompanyID] uniqueidentifier NOT NULL REFERENCES [COMPANY].[Company],
    [CompanyAddressDescription] nvarchar(200) NOT NULL,
    [PurposeID] uniqueidentifier NOT NULL,
    [AddressNumber] nvarchar(200) NOT NULL,
    [CityID] uniqueidentifier NOT NULL,
    [PostalCode] nvarchar(20) NULL,
    [CompanyAddressPrincipal] bit NOT NULL,
    [PrincipalForContry] bit NOT NULL
);

CREATE TABLE [COMPANY].[CompanyContact] (
    [CompanyContactID] uniqueidentifier NOT NULL PRIMARY KEY,
    [CompanyID] uniqueidentifier NOT NULL REFERENCES [COMPANY].[Company],
    [CompanyContactDecripcion] nvarchar(200) NOT NULL,
    [ContactTypeID] uniqueidentifier NOT NULL,
    [CompanyContactAdress] nvarchar(200) NOT NULL,
    [CompanyContactNumber] nvarchar(50) NOT NULL,
    [CompanyContactPrincipal] bit NOT NULL
);

CREATE TABLE [CUSTOMER].[Customer] (
    [CustomerID] uniqueidentifier NOT NULL PRIMARY KEY,
    [CustomerTINNumber] nvarchar(50) NOT NULL,
    [CustomerName] nvarchar(200) NOT NULL,
    [CorporateSectorID] uniqueidentifier NOT NULL,
    [CustomerState] bit NOT NULL,
    [IntegrationModeID] uniqueidentifier NOT NULL,
    [CustomerViePlatformIntegrationURI] nvarchar(500) NULL,
    [CityID] uniqueidentifier NULL DEFAULT '00000000-0000-0000-0000-000000000000'
);

CREATE TABLE [CUSTOMER].[CustomerAddress] (
    [CustomerAddressID] uniqueidentifier NOT NULL PRIMARY KEY,
    [CustomerID] uniqueidentifier NOT NULL REFERENCES [CUSTOMER].[Customer],
    [CustomerAddressDescription] nvarchar(200) NOT NULL,
    [PurposeID] uniqueidentifier NOT NULL,
    [AddressNumber] nvarchar(200) NOT NULL,
    [CityID] uniqueidentifier NOT NULL,
    [PostalCode] nvarchar(20) NULL,
    [CustomerAddressPrincipal] bit NOT NULL,
    [PrincipalForContry] bit NOT NULL
);

CREATE TABLE [CUSTOMER].[CustomerContact] (
    [CustomerContactID] uniqueidentifier NOT NULL PRIMARY KEY,
    [CustomerID] uniqueidentifier NOT NULL REFERENCES [CUSTOMER].[Customer],
    [CustomerContactDecripcion] nvarchar(200) NOT NULL,
    [ContactTypeID] uniqueidentifier NOT NULL,
    [CustomerContactAdress] nvarchar(200) NOT NULL,
    [CustomerContactNumber] nvarchar(50) NOT NULL,
    [CustomerContactPrincipal] bit NOT NULL
);

CREATE TABLE [Feature].[FeatureConfiguration] (
    [FeatureConfigurationID] uniqueidentifier NOT NULL PRIMARY KEY,
    [FeatureConfigurationName] nvarchar(100) NOT NULL,
    [FeatureConfigurationDescription] nvarchar(500) NOT NULL
);

CREATE TABLE [Feature].[FeatureConfigurationCompany] (
    [FeatureConfigurationCompanyID] uniqueidentifier NOT NULL PRIMARY KEY,
    [FeatureConfigurationID] uniqueidentifier NOT NULL REFERENCES [Feature].[FeatureConfiguration],
    [CompanyID] uniqueidentifier NOT NULL,
    [FeatureConfigurationCompanyValue] nvarchar(max) NOT NULL
);

CREATE TABLE [PRODUCT].[Product] (
    [ProductID] uniqueidentifier NOT NULL PRIMARY KEY,
    [ProductSKU] nvarchar(50) NOT NULL,
    [ProductName] nvarchar(250) NOT NULL,
    [ProductLookUp] nvarchar(250) NULL,
    [ProductTypeID] uniqueidentifier NOT NULL REFERENCES [IFF].[ProductType],
    [PackageUnitID] uniqueidentifier NOT NULL REFERENCES [IFF].[PackageUnit],
    [TypeSaleTaxID] uniqueidentifier NOT NULL REFERENCES [IFF].[TypeSaleTax],
    [ProductPriceControl] bit NOT NULL,
    [ManufacturerID] uniqueidentifier NOT NULL REFERENCES [IFF].[Manufacturer],
    [ProductState] bit NOT NULL,
    [CategoryID] uniqueidentifier NULL REFERENCES [IFF].[Category],
    [LastPrice] money NOT NULL DEFAULT 0,
    [LastQuantity] int NOT NULL DEFAULT 0,
    [LastSupplier] nvarchar(250) NULL,
    [LastBrand] nvarchar(250) NULL
);

CREATE TABLE [PRODUCT].[ProductVariable] (
    [ProductVariableID] uniqueidentifier NOT NULL PRIMARY KEY,
    [ProductID] uniqueidentifier NOT NULL REFERENCES [PRODUCT].[Product],
    [VariableID] uniqueidentifier NOT NULL REFERENCES [IFF].[Variable],
    [VariableValue] nvarchar(max) NULL
);

CREATE VIEW [PRODUCT].[View_ProductGrid] AS
SELECT p.ProductID, p.ProductSKU, p.ProductName, p.ProductLookUp, p.ProductPriceControl, p.ProductState,
    pt.ProductTypeName, pu.PackageUnitName, m.ManufacturerName, c.CategoryName, t.TypeSaleTaxName
FROM [PRODUCT].[Product] p
    JOIN [IFF].[ProductType] pt ON pt.ProductTypeID = p.ProductTypeID
    JOIN [IFF].[PackageUnit] pu ON pu.PackageUnitID = p.PackageUnitID
    JOIN [IFF].[TypeSaleTax] t ON t.TypeSaleTaxID = p.TypeSaleTaxID
    JOIN [IFF].[Manufacturer] m ON m.ManufacturerID = p.ManufacturerID
    LEFT JOIN [IFF].[Category] c ON c.CategoryID = p.CategoryID;

CREATE TABLE [BIDDING].[Bidding] (
    [BiddingID] uniqueidentifier NOT NULL PRIMARY KEY,
    [BiddingCode] nvarchar(50) NOT NULL,
    [BiddingName] nvarchar(250) NOT NULL,
    [BiddingIsPrivate] bit NOT NULL,
    [BiddingHasEndPrice] bit NOT NULL,
    [BiddingComment] nvarchar(max) NULL,
    [BiddingStartDate] datetime NOT NULL,
    [BiddingEndDate] datetime NULL,
    [BiddingStatusID] uniqueidentifier NOT NULL REFERENCES [IFF].[BiddingStatus],
    [CurrencyID] uniqueidentifier NOT NULL REFERENCES [IFF].[Currency],
    [PaymentMethodID] uniqueidentifier NOT NULL REFERENCES [IFF].[PaymentMethod],
    [BiddingCreationDate] datetime NULL,
    [BiddingCreationUser] nvarchar(100) NULL,
    [PurchaseMethodID] uniqueidentifier NOT NULL REFERENCES [IFF].[PurchaseMethod],
    [BiddingRehabilitate] bit NOT NULL DEFAULT 0
);

CREATE VIEW [BIDDING].[View_BiddingGrid] AS
SELECT b.BiddingID, b.BiddingCode, b.BiddingName, b.BiddingIsPrivate, b.BiddingComment, b.BiddingEndDate,
    s.BiddingStatusName, s.BiddingStatusOrder, pm.PurchaseMethodName
FROM [BIDDING].[Bidding] b
    JOIN [IFF].[BiddingStatus] s ON s.BiddingStatusID = b.BiddingStatusID
    JOIN [IFF].[PurchaseMethod] pm ON pm.PurchaseMethodID = b.PurchaseMethodID;

CREATE TABLE [BIDDING].[BiddingCategory] (
    [BiddingCategoryID] uniqueidentifier NOT NULL PRIMARY KEY,
    [BiddingID] uniqueidentifier NOT NULL REFERENCES [BIDDING].[Bidding],
    [CategoryID] uniqueidentifier NOT NULL REFERENCES [IFF].[Category]
);

CREATE TABLE [BIDDING].[BiddingCustomer] (
    [BiddingCustomerID] uniqueidentifier NOT NULL PRIMARY KEY,
    [BiddingID] uniqueidentifier NOT NULL REFERENCES [BIDDING].[Bidding],
    [CustomerID] uniqueidentifier NOT NULL REFERENCES [CUSTOMER].[Customer]
);

CREATE TABLE [BIDDING].[BiddingProduct] (
    [BiddingProductID] uniqueidentifier NOT NULL PRIMARY KEY,
    [BiddingID] uniqueidentifier NOT NULL REFERENCES [BIDDING].[Bidding],
    [ProductID] uniqueidentifier NOT NULL REFERENCES [PRODUCT].[Product],
    [BiddingProductQuantity] int NOT NULL,
    [BiddingProductComment] nvarchar(max) NULL,
    [BiddingProductDeliveryDate] datetime NULL,
    [ManufacturerID] uniqueidentifier NULL REFERENCES [IFF].[Manufacturer],
    [ManufacturerRequired] bit NOT NULL DEFAULT 0
);

CREATE TABLE [BIDDING].[BiddingSupplier] (
    [BiddingSupplierID] uniqueidentifier NOT NULL PRIMARY KEY,
    [BiddingID] uniqueidentifier NOT NULL REFERENCES [BIDDING].[Bidding],
    [SupplierID] uniqueidentifier NOT NULL
);

CREATE TABLE [BIDDING].[BiddingPodiumCriteria] (
    [BiddingPodiumCriteriaID] uniqueidentifier NOT NULL PRIMARY KEY,
    [BiddingID] uniqueidentifier NOT NULL REFERENCES [BIDDING].[Bidding],
    [PodiumCriteriaID] uniqueidentifier NOT NULL REFERENCES [IFF].[PodiumCriteria],
    [BiddingPodiumCriteriaWeight] decimal(18,2) NOT NULL,
    [BiddingPodiumCriteriaFirstUnequal] bit NOT NULL,
    [BiddingPodiumCriteriaSecondUnequal] bit NOT NULL
);

-- A user's draft of a bidding in the creation wizard: one value per entity (see
-- Procedures/Bidding.sql, prcBiddingPasoFinalWizardOferta), and the draft's product lines.
CREATE TABLE [BIDDING].[BiddingWorkData] (
    [BiddingWorkDataID] uniqueidentifier NOT NULL PRIMARY KEY,
    [BiddingWorkDataEntity] nvarchar(100) NOT NULL,
    [BiddingWorkDataUserID] uniqueidentifier NOT NULL,
    [BiddingWorkDataValue] nvarchar(max) NOT NULL
);

CREATE TABLE [BIDDING].[BiddingWorkDataProduct] (
    [BiddingProductID] uniqueidentifier NOT NULL PRIMARY KEY,
    [BiddingID] uniqueidentifier NULL,
    [ProductID] uniqueidentifier NOT NULL REFERENCES [PRODUCT].[Product],
    [BiddingProductQuantity] int NOT NULL,
    [BiddingProductComment] nvarchar(max) NULL,
    [BiddingProductDeliveryDate] datetime NULL,
    [ManufacturerID] uniqueidentifier NULL,
    [ManufacturerRequired] bit NOT NULL DEFAULT 0,
    [Token] uniqueidentifier NOT NULL
);

CREATE TABLE [BIDDING].[BiddingOfferSupplierPriceHistorical] (
    [BiddingOfferSupplierPriceHistoricalID] uniqueidentifier NOT NULL PRIMARY KEY,
    [BiddingProductID] uniqueidentifier NOT NULL REFERENCES [BIDDING].[BiddingProduct],
    [SupplierID] uniqueidentifier NOT NULL,
    [BiddingOfferSupplierPriceHistoricalPrice] money NOT NULL,
    [BiddingOfferSupplierPriceHistoricalDate] datetime NOT NULL
);

-- LINQ to SQL models: the company type that CompanyTable's association maps.
CREATE TABLE [IFF].[CompanyType] (
    [CompanyTypeID] uniqueidentifier NOT NULL PRIMARY KEY,
    [CompanyTypeName] nvarchar(100) NOT NULL
);

CREATE TABLE [Supplier].[Supplier] (
    [SupplierID] uniqueidentifier NOT NULL PRIMARY KEY,
    [SupplierName] nvarchar(200) NOT NULL,
    [SupplierTIN] nvarchar(50) NOT NULL,
    [SupplierFundationDate] datetime NULL,
    [SalesExperienceID] uniqueidentifier NOT NULL REFERENCES [IFF].[SalesExperience],
    [SupplierEmployeesNumber] int NOT NULL,
    [AcknowledgmentID] uniqueidentifier NOT NULL REFERENCES [IFF].[Acknowledgment],
    [SupplierNegotiableRates] bit NOT NULL,
    [SupplierDeadlinesFlexibility] bit NOT NULL,
    [SupplierChangeQuantityFlexibility] bit NOT NULL
);

CREATE TABLE [Supplier].[SupplierAddress] (
    [SupplierAddressID] uniqueidentifier NOT NULL PRIMARY KEY,
    [SupplierID] uniqueidentifier NOT NULL REFERENCES [Supplier].[Supplier],
    [SupplierAddressDescription] nvarchar(200) NOT NULL,
    [PurposeID] uniqueidentifier NOT NULL REFERENCES [IFF].[AdressPurpose],
    [AddressNumber] nvarchar(50) NOT NULL,
    [CityID] uniqueidentifier NOT NULL REFERENCES [IFF].[City],
    [PostalCode] nvarchar(20) NULL,
    [SupplierAddressPrincipal] bit NOT NULL,
    [PrincipalForContry] bit NOT NULL
);

CREATE TABLE [Supplier].[SupplierCategory] (
    [SupplierCategoryID] uniqueidentifier NOT NULL PRIMARY KEY,
    [SupplierID] uniqueidentifier NOT NULL REFERENCES [Supplier].[Supplier],
    [CategoryID] uniqueidentifier NOT NULL REFERENCES [IFF].[Category]
);

CREATE TABLE [Supplier].[SupplierCertification] (
    [SupplierCertificationID] uniqueidentifier NOT NULL PRIMARY KEY,
    [SupplierID] uniqueidentifier NOT NULL REFERENCES [Supplier].[Supplier],
    [CertificationID] uniqueidentifier NOT NULL REFERENCES [IFF].[Certification],
    [SupplierCertificationValidity] datetime NOT NULL
);

CREATE TABLE [Supplier].[SupplierContact] (
    [SupplierContactID] uniqueidentifier NOT NULL PRIMARY KEY,
    [SupplierID] uniqueidentifier NOT NULL REFERENCES [Supplier].[Supplier],
    [SupplierContactDecripcion] nvarchar(200) NOT NULL,
    [ContactTypeID] uniqueidentifier NOT NULL REFERENCES [IFF].[ContactType],
    [SupplierContactAdress] nvarchar(200) NOT NULL,
    [SupplierContactNumber] nvarchar(50) NOT NULL,
    [SupplierContactPrincipal] bit NOT NULL
);

CREATE TABLE [Supplier].[SupplierUsers] (
    [SupplierUsersID] uniqueidentifier NOT NULL PRIMARY KEY,
    [SupplierParentID] uniqueidentifier NOT NULL REFERENCES [Supplier].[Supplier],
    [SupplierUserID] uniqueidentifier NOT NULL REFERENCES [Supplier].[Supplier],
    [IsActive] bit NOT NULL
);

CREATE TABLE [Supplier].[SupplierProduct] (
    [SupplierProductID] uniqueidentifier NOT NULL PRIMARY KEY,
    [SupplierProductSKU] nvarchar(100) NOT NULL,
    [SupplierProductName] nvarchar(200) NOT NULL,
    [SupplierProductLookUp] nvarchar(200) NOT NULL,
    [ProductTypeID] uniqueidentifier NULL REFERENCES [IFF].[ProductType],
    [SupplierProductState] bit NOT NULL,
    [CategoryID] uniqueidentifier NOT NULL REFERENCES [IFF].[Category]
);

CREATE TABLE [Supplier].[SupplierProductVariable] (
    [SupplierProductVariableID] uniqueidentifier NOT NULL PRIMARY KEY,
    [SupplierProductID] uniqueidentifier NOT NULL REFERENCES [Supplier].[SupplierProduct],
    [VariableID] uniqueidentifier NOT NULL REFERENCES [IFF].[Variable],
    [VariableValue] nvarchar(max) NOT NULL
);

CREATE TABLE [IFF].[EvaluationConfiguration] (
    [IdConfiguration] uniqueidentifier NOT NULL PRIMARY KEY,
    [SupplierNegotiableRates] decimal(18,2) NOT NULL,
    [SupplierDeadlinesFlexibility] decimal(18,2) NOT NULL,
    [SupplierChangeQuantityFlexibility] decimal(18,2) NOT NULL
);

CREATE TABLE [Supplier].[EvaluationFormula] (
    [IdFormula] uniqueidentifier NOT NULL PRIMARY KEY,
    [Formulation] nvarchar(max) NOT NULL
);

CREATE TABLE [Supplier].[EvaluationParameter] (
    [ParameterName] nvarchar(100) NOT NULL PRIMARY KEY,
    [ObjectName] nvarchar(100) NOT NULL,
    [ObjectParameter] nvarchar(100) NOT NULL
);

CREATE TABLE [COMPANY].[CompanySupplier] (
    [CompanySupplierID] uniqueidentifier NOT NULL PRIMARY KEY,
    [CompanyID] uniqueidentifier NULL REFERENCES [COMPANY].[Company],
    [SupplierID] uniqueidentifier NOT NULL REFERENCES [Supplier].[Supplier],
    [CompanySupplierState] bit NOT NULL DEFAULT 1
);

CREATE TABLE [IFF].[INVIMA] (
    [INVIMAID] uniqueidentifier NOT NULL PRIMARY KEY,
    [INVIMAName] nvarchar(200) NOT NULL
);

CREATE TABLE [IFF].[INVIMAProduct] (
    [INVIMAProductID] uniqueidentifier NOT NULL PRIMARY KEY,
    [INVIMAID] uniqueidentifier NOT NULL REFERENCES [IFF].[INVIMA],
    [ProductID] uniqueidentifier NOT NULL REFERENCES [PRODUCT].[Product]
);

CREATE TABLE [IFF].[INVIMASupplierProduct] (
    [INVIMASupplierProductID] uniqueidentifier NOT NULL PRIMARY KEY,
    [INVIMAID] uniqueidentifier NOT NULL REFERENCES [IFF].[INVIMA],
    [SupplierProductID] uniqueidentifier NOT NULL REFERENCES [Supplier].[SupplierProduct]
);

CREATE TABLE [PRODUCT].[ProductSupplierProduct] (
    [ProductSupplierProductID] uniqueidentifier NOT NULL PRIMARY KEY,
    [CompanyID] uniqueidentifier NULL REFERENCES [COMPANY].[Company],
    [ProductID] uniqueidentifier NOT NULL REFERENCES [PRODUCT].[Product],
    [SupplierProductID] uniqueidentifier NOT NULL REFERENCES [Supplier].[SupplierProduct],
    [ProductQualityID] uniqueidentifier NULL REFERENCES [IFF].[ProductQuality],
    [TypeSaleTaxID] uniqueidentifier NULL REFERENCES [IFF].[TypeSaleTax],
    [Price] money NOT NULL
);

CREATE TABLE [Contract].[Contract] (
    [ContractID] uniqueidentifier NOT NULL PRIMARY KEY,
    [ContractCode] nvarchar(100) NOT NULL,
    [ContractName] nvarchar(250) NOT NULL,
    [ContractComments] nvarchar(max) NULL,
    [ContractStartDate] datetime NOT NULL,
    [ContractEndDate] datetime NULL,
    [BiddingID] uniqueidentifier NOT NULL REFERENCES [BIDDING].[Bidding],
    [SupplierID] uniqueidentifier NOT NULL REFERENCES [Supplier].[Supplier],
    [CurrencyID] uniqueidentifier NOT NULL REFERENCES [IFF].[Currency],
    [PaymentMethodID] uniqueidentifier NOT NULL REFERENCES [IFF].[PaymentMethod],
    [ContractStatusID] uniqueidentifier NOT NULL REFERENCES [IFF].[ContractStatus],
    [ContractStatusReason] nvarchar(max) NULL,
    [AutomaticContractAgree] bit NOT NULL DEFAULT 0,
    [CompanyID] uniqueidentifier NULL REFERENCES [COMPANY].[Company]
);

CREATE TABLE [Contract].[ContractProduct] (
    [ContractProductID] uniqueidentifier NOT NULL PRIMARY KEY,
    [ContractID] uniqueidentifier NOT NULL REFERENCES [Contract].[Contract],
    [ProductID] uniqueidentifier NOT NULL REFERENCES [PRODUCT].[Product],
    [ContractProductQuantity] int NOT NULL,
    [ContractProductComment] nvarchar(max) NULL,
    [ContractProductDeliveryDate] datetime NULL,
    [ContractProductLock] bit NOT NULL DEFAULT 0,
    [ContractProductLockReasonID] uniqueidentifier NULL REFERENCES [IFF].[ContractProductLockReason],
    [ContractProductLockComment] nvarchar(max) NULL
);

CREATE TABLE [Contract].[ContractCategory] (
    [ContractCategoryID] uniqueidentifier NOT NULL PRIMARY KEY,
    [ContractID] uniqueidentifier NOT NULL REFERENCES [Contract].[Contract],
    [CategoryID] uniqueidentifier NOT NULL REFERENCES [IFF].[Category]
);

CREATE TABLE [Contract].[ContractCustomer] (
    [ContractCustomerID] uniqueidentifier NOT NULL PRIMARY KEY,
    [ContractID] uniqueidentifier NOT NULL REFERENCES [Contract].[Contract],
    [CustomerID] uniqueidentifier NOT NULL REFERENCES [CUSTOMER].[Customer]
);

-- A contract generated from a parent contract, the reason it was generated and whether the
-- parent's products are blocked by it.
CREATE TABLE [Contract].[ContractBlock] (
    [ContractBlockID] uniqueidentifier NOT NULL PRIMARY KEY,
    [ContractID] uniqueidentifier NOT NULL REFERENCES [Contract].[Contract],
    [ContractParentID] uniqueidentifier NOT NULL REFERENCES [Contract].[Contract],
    [GenerateContractReasonID] uniqueidentifier NOT NULL REFERENCES [IFF].[GenerateContractReason],
    [GenerateContractReasonComment] nvarchar(max) NOT NULL,
    [User] uniqueidentifier NOT NULL,
    [Block] bit NOT NULL
);

CREATE TABLE [Contract].[JoinContract] (
    [JoinContractID] uniqueidentifier NOT NULL PRIMARY KEY,
    [Contract_PrincipalID] uniqueidentifier NOT NULL REFERENCES [Contract].[Contract],
    [Contract_JoinID] uniqueidentifier NOT NULL REFERENCES [Contract].[Contract]
);

-- Purchase orders and their product lines (the contract lists read QuantityPOP, the
-- quantity of a contract's product already ordered). An order is placed on a contract, with the
-- contract's supplier, for the company of the session; TokenID is the token the customer's
-- receiving system (VIE) reads and confirms the order's shipments with. A line that is rejected
-- leaves the active ones (StatusProduct 0).
CREATE TABLE [PurchaseOrder].[PurchaseOrder] (
    [PurchaseOrderID] uniqueidentifier NOT NULL PRIMARY KEY,
    [ContractID] uniqueidentifier NULL REFERENCES [Contract].[Contract],
    [PurchaseOrderCode] nvarchar(50) NULL,
    [PurchaseOrderName] nvarchar(250) NULL,
    [PurchaseOrderDate] datetime NULL,
    [CompanyID] uniqueidentifier NULL REFERENCES [COMPANY].[Company],
    [CustomerAddressID] uniqueidentifier NULL REFERENCES [CUSTOMER].[CustomerAddress],
    [PurchaseOrderStatusID] uniqueidentifier NULL REFERENCES [IFF].[PurchaseOrderStatus],
    [PurchaseOrderStatusReason] nvarchar(max) NULL,
    [PurchaseOrderReasonID] uniqueidentifier NULL REFERENCES [IFF].[PurchaseOrderReason],
    [PurchaseOrderReasonComment] nvarchar(max) NULL,
    [IsAward] bit NOT NULL DEFAULT 0,
    [TokenID] uniqueidentifier NULL
);

CREATE TABLE [PurchaseOrder].[PurchaseOrderProduct] (
    [PurchaseOrderProductID] uniqueidentifier NOT NULL PRIMARY KEY,
    [PurchaseOrderID] uniqueidentifier NOT NULL REFERENCES [PurchaseOrder].[PurchaseOrder],
    [ProductID] uniqueidentifier NOT NULL REFERENCES [PRODUCT].[Product],
    [PurchaseOrderProductQuantity] int NOT NULL,
    [PurchaseOrderProductQuantityPurpose] int NOT NULL DEFAULT 0,
    [PurchaseOrderProductComment] nvarchar(max) NULL,
    [StatusProduct] bit NOT NULL DEFAULT 1,
    [RejectionJustification] nvarchar(max) NULL,
    [RejectionDate] datetime NULL
);

-- PowerBI: the reporting views that PowerBIData reads by the names of PowerBIViews' members.
CREATE VIEW [PowerBI].[View_Bidding] AS
SELECT b.BiddingID, b.BiddingCode, b.BiddingName, b.BiddingStartDate, b.BiddingEndDate, s.BiddingStatusName
FROM [BIDDING].[Bidding] b
LEFT JOIN [IFF].[BiddingStatus] s ON s.BiddingStatusID = b.BiddingStatusID;

-- A supplier's offer on a bidding product (BiddinOfferSupplierData). ProductSupplierProductID is
-- the supplier product and price offered; OfferDate is stamped when MakeOffer writes it;
-- SimulatedExpiration is set on offers of a simulated rehabilitation, which are deleted once it
-- has passed.
CREATE TABLE [BIDDING].[BiddingOfferSupplier] (
    [BiddinOfferSupplierID] uniqueidentifier NOT NULL PRIMARY KEY,
    [BiddingOfferSupplierID] AS ([BiddinOfferSupplierID]), -- the key under the name the LINQ to SQL model maps
    [BiddingSupplierID] uniqueidentifier NOT NULL REFERENCES [BIDDING].[BiddingSupplier],
    [BiddingProductID] uniqueidentifier NOT NULL REFERENCES [BIDDING].[BiddingProduct],
    [ProductID] uniqueidentifier NULL DEFAULT '00000000-0000-0000-0000-000000000000', -- mapped by the model only
    [ProductSupplierProductID] uniqueidentifier NULL REFERENCES [PRODUCT].[ProductSupplierProduct],
    [Quantity] int NULL,
    [MinimumQuantity] int NOT NULL DEFAULT 0,
    [Discount] decimal(18,2) NULL,
    [Comment] nvarchar(max) NULL,
    [DeliveryDays] int NULL,
    [OfferDate] datetime NULL,
    [AwardedOptionID] uniqueidentifier NULL REFERENCES [IFF].[AwardedOption],
    [Rehabilitate] bit NOT NULL DEFAULT 0,
    [RehabilitateDate] datetime NULL,
    [RehabilitateReasonID] uniqueidentifier NULL REFERENCES [IFF].[RehabilitateReason],
    [AwardChangeComment] nvarchar(max) NULL,
    [AwardChangeReasonID] uniqueidentifier NULL REFERENCES [IFF].[AwardChangeReason],
    [HasContract] bit NOT NULL DEFAULT 0,
    [SimulatedExpiration] datetime NULL
);

-- The awarded offer of each bidding product, by bidding, product and supplier: how contracts and
-- purchase orders find the price, discount and quantities their supplier was awarded.
CREATE VIEW [BIDDING].[View_AwardedOffer] AS
SELECT bp.BiddingID, bp.ProductID, bs.SupplierID, o.AwardedOptionID, o.ProductSupplierProductID, o.Quantity,
    o.MinimumQuantity, o.Discount, o.Comment
FROM [BIDDING].[BiddingOfferSupplier] o
    JOIN [BIDDING].[BiddingProduct] bp ON bp.BiddingProductID = o.BiddingProductID
    JOIN [BIDDING].[BiddingSupplier] bs ON bs.BiddingSupplierID = o.BiddingSupplierID
WHERE o.AwardedOptionID IS NOT NULL;

-- The values of a supplier product's variables given with one offer (MakeOffer).
CREATE TABLE [Supplier].[SupplierProductVariableBiddingOfferSupplier] (
    [SupplierProductVariableBiddingOfferSupplierID] uniqueidentifier NOT NULL PRIMARY KEY,
    [SupplierProductVariableID] uniqueidentifier NOT NULL REFERENCES [Supplier].[SupplierProductVariable],
    [BiddinOfferSupplierID] uniqueidentifier NOT NULL,
    [VariableValue] nvarchar(max) NOT NULL
);

-- The rows of an offer upload (CargueArchivo, UpdateProductQualityMassive), kept under the
-- uploader's token until DeleteTemporary removes them.
CREATE TABLE [Temporary].[BiddingOfferSupplier] (
    [TemporaryID] uniqueidentifier NOT NULL PRIMARY KEY DEFAULT (NEWID()),
    [Token] uniqueidentifier NOT NULL,
    [BiddingID] uniqueidentifier NULL,
    [ProductID] uniqueidentifier NULL,
    [SupplierID] uniqueidentifier NULL,
    [BiddinOfferSupplierID] uniqueidentifier NULL,
    [Position] int NULL,
    [Quantity] int NULL,
    [Price] money NULL,
    [ProductQualityID] uniqueidentifier NULL,
    [Reason] nvarchar(max) NULL,
    [AwardChangeReasonName] nvarchar(100) NULL
);

-- The shipments of a purchase order's lines.
CREATE TABLE [PurchaseOrder].[PurchaseOrderProductDetail] (
    [PurchaseOrderProductDetailID] uniqueidentifier NOT NULL PRIMARY KEY,
    [PurchaseOrderProductID] uniqueidentifier NOT NULL REFERENCES [PurchaseOrder].[PurchaseOrderProduct],
    [LogisticCompanyID] uniqueidentifier NOT NULL REFERENCES [IFF].[LogisticCompany],
    [PurchaseOrderProductDeliveryGuide] nvarchar(100) NOT NULL,
    [PurchaseOrderProductDeliveryDate] datetime NOT NULL,
    [PurchaseOrderProductDeliveryQuantity] int NOT NULL,
    [PurchaseOrderProductDeliveryComment] nvarchar(max) NULL,
    [PurchaseOrderProductReceivedDate] datetime NULL,
    [PurchaseOrderProductReceivedQuantity] int NULL,
    [PurchaseOrderProductReceivedComment] nvarchar(max) NULL,
    [IsReceived] bit NOT NULL DEFAULT 0,
    [UserSendID] uniqueidentifier NULL,
    [UserReceivedID] uniqueidentifier NULL
);

-- Purchase plannings and the products planned in each.
CREATE TABLE [PurchasePlanning].[PurchasePlanning] (
    [PurchasePlanningID] uniqueidentifier NOT NULL PRIMARY KEY,
    [PurchasePlanningCode] nvarchar(50) NOT NULL,
    [PurchasePlanningDescription] nvarchar(500) NOT NULL,
    [PurchasePlanningInitDate] datetime NOT NULL,
    [PurchasePlanningEndDate] datetime NOT NULL,
    [PlanningTime] int NOT NULL,
    [AverageType] int NOT NULL,
    [AlertType] int NOT NULL
);

CREATE TABLE [PurchasePlanning].[PurchasePlanningProduct] (
    [PurchasePlanningProductID] uniqueidentifier NOT NULL PRIMARY KEY,
    [PurchasePlanningID] uniqueidentifier NOT NULL REFERENCES [PurchasePlanning].[PurchasePlanning],
    [ProductID] uniqueidentifier NOT NULL REFERENCES [PRODUCT].[Product],
    [PurchasePlanningProductConsumption] decimal(18,2) NOT NULL,
    [PurchasePlanningProductQuantityToBuy] decimal(18,2) NOT NULL,
    [PurchasePlanningProductQuantityAvailable] decimal(18,2) NOT NULL,
    [AlertType] int NOT NULL
);

-- Historical consumption: the source rows (dbo.HistoricalConsumptionSource, read through
-- CrystalCnx by dbo.SP_loadHistoricalConsumption) and the copy the planning works on.
CREATE TABLE [dbo].[HistoricalConsumptionSource] (
    [HistoricalConsumptionID] uniqueidentifier NOT NULL PRIMARY KEY,
    [BirthDate] nvarchar(50) NOT NULL,
    [Genre] nvarchar(20) NOT NULL,
    [City] nvarchar(100) NOT NULL,
    [Department] nvarchar(100) NOT NULL,
    [EntityCode] nvarchar(50) NOT NULL,
    [EntityName] nvarchar(250) NOT NULL,
    [EntryNum] int NOT NULL,
    [EntryDate] nvarchar(50) NOT NULL,
    [Day] int NOT NULL,
    [Month] int NOT NULL,
    [Year] int NOT NULL,
    [DiagnosisCode] nvarchar(50) NOT NULL,
    [DiagnosisName] nvarchar(250) NOT NULL,
    [ProductSKU] nvarchar(50) NOT NULL,
    [ProductName] nvarchar(250) NOT NULL,
    [ProductSKUHomologation] nvarchar(50) NOT NULL,
    [FunctionalUnitCode] nvarchar(50) NOT NULL,
    [FunctionalUnitName] nvarchar(250) NOT NULL,
    [Quantity] decimal(18,2) NOT NULL,
    [MeasureUnit] nvarchar(50) NOT NULL
);

CREATE TABLE [PurchasePlanning].[HistoricalConsumption] (
    [HistoricalConsumptionID] uniqueidentifier NOT NULL PRIMARY KEY,
    [BirthDate] nvarchar(50) NOT NULL,
    [Genre] nvarchar(20) NOT NULL,
    [City] nvarchar(100) NOT NULL,
    [Department] nvarchar(100) NOT NULL,
    [EntityCode] nvarchar(50) NOT NULL,
    [EntityName] nvarchar(250) NOT NULL,
    [EntryNum] int NOT NULL,
    [EntryDate] nvarchar(50) NOT NULL,
    [Day] int NOT NULL,
    [Month] int NOT NULL,
    [Year] int NOT NULL,
    [DiagnosisCode] nvarchar(50) NOT NULL,
    [DiagnosisName] nvarchar(250) NOT NULL,
    [ProductSKU] nvarchar(50) NOT NULL,
    [ProductName] nvarchar(250) NOT NULL,
    [ProductSKUHomologation] nvarchar(50) NOT NULL,
    [FunctionalUnitCode] nvarchar(50) NOT NULL,
    [FunctionalUnitName] nvarchar(250) NOT NULL,
    [Quantity] decimal(18,2) NOT NULL,
    [MeasureUnit] nvarchar(50) NOT NULL
);
