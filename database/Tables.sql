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
    [CategoryParent] uniqueidentifier NULL,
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
    [AwardedOptionPrent] nvarchar(100) NULL,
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
    [CorporateSectorID] uniqueidentifier NULL,
    [CompanyTypeID] uniqueidentifier NULL
);

CREATE TABLE [IFF].[ContactType] (
    [ContactTypeID] uniqueidentifier NOT NULL PRIMARY KEY,
    [ContactTypeName] nvarchar(100) NOT NULL
);

-- Membership: roles, menus, domain entities and objects, audit settings (issue 8).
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

-- An audited entity's table (DAOAudit reads <Schema>.<Entity> by <Entity>ID):
-- Entity.ProyectoTrabajoGrado, whose schema is dbo.
CREATE TABLE [dbo].[ProyectoTrabajoGrado] (
    [ProyectoTrabajoGradoID] uniqueidentifier NOT NULL PRIMARY KEY,
    [ProyectoTrabajoGradoName] nvarchar(100) NOT NULL
);

-- Team: teams and their members (issue 8).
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
    [CityID] uniqueidentifier NULL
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
