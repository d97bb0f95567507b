-- Procedures of the Membership schema (roles, menus, domain entities and objects, audit
-- settings). Conventions as in IFF.sql: *_UPD return the rows they change; paged lists take
-- @Page (1-based) and @PageSize and repeat the total in [Rows].

CREATE PROCEDURE [Membership].[prcGetRole]
    @RoleID uniqueidentifier
AS
BEGIN
    SELECT RoleID, RoleName, RoleDescription FROM [Membership].[Role] WHERE RoleID = @RoleID;
END
GO

-- The roles of the company that BaseData put in the session context.
CREATE PROCEDURE [Membership].[prcGetRoleList]
AS
BEGIN
    SELECT RoleID, RoleName, RoleDescription FROM [Membership].[Role]
    WHERE CompanyID = SESSION_CONTEXT(N'CompanyID')
    ORDER BY RoleName;
END
GO

CREATE PROCEDURE [Membership].[prcGetRolePaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT RoleID, RoleName, RoleDescription, COUNT(*) OVER () AS [Rows]
    FROM [Membership].[Role]
    WHERE CompanyID = SESSION_CONTEXT(N'CompanyID')
    ORDER BY RoleName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Membership].[prcGetMenu]
    @MenuID uniqueidentifier
AS
BEGIN
    SELECT MenuID, MenuName, MenuDescription, MenuParentID FROM [Membership].[Menu] WHERE MenuID = @MenuID;
END
GO

-- The children of @MenuID that the role @RoleID sees (its MenuRole entry is visible).
CREATE PROCEDURE [Membership].[GetMenuChildren]
    @RoleID uniqueidentifier,
    @MenuID uniqueidentifier
AS
BEGIN
    SELECT m.MenuID, m.MenuName, m.MenuDescription, m.MenuParentID, m.MenuURL, m.MenuIcon
    FROM [Membership].[Menu] m
    INNER JOIN [Membership].[MenuRole] mr ON mr.MenuID = m.MenuID
    WHERE mr.RoleID = @RoleID AND mr.MenuRoleVisible = 1 AND m.MenuParentID = @MenuID
    ORDER BY m.MenuName;
END
GO

CREATE PROCEDURE [Membership].[GetMenuChildren_Paginado]
    @Page int = 1,
    @PageSize int = 10,
    @RoleID uniqueidentifier,
    @MenuID uniqueidentifier
AS
BEGIN
    SELECT m.MenuID, m.MenuName, m.MenuDescription, m.MenuParentID, m.MenuURL, m.MenuIcon, COUNT(*) OVER () AS [Rows]
    FROM [Membership].[Menu] m
    INNER JOIN [Membership].[MenuRole] mr ON mr.MenuID = m.MenuID
    WHERE mr.RoleID = @RoleID AND mr.MenuRoleVisible = 1 AND m.MenuParentID = @MenuID
    ORDER BY m.MenuName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Membership].[prcMenuRole_UPD]
    @MenuRoleID uniqueidentifier,
    @MenuRoleVisible bit
AS
BEGIN
    UPDATE [Membership].[MenuRole] SET MenuRoleVisible = @MenuRoleVisible WHERE MenuRoleID = @MenuRoleID;
END
GO

-- Every menu entry of the role, with both column sets the caller reads (@Draw picks which one it
-- reads); Principal is the name of the entry's parent menu, or its own name for a top entry.
CREATE PROCEDURE [Membership].[GetMenuRoleRbyRole]
    @RoleID uniqueidentifier,
    @Draw bit
AS
BEGIN
    SELECT mr.MenuRoleID, mr.MenuRoleVisible, m.MenuID, m.MenuName, m.MenuDescription,
           ISNULL(p.MenuName, m.MenuName) AS Principal, m.MenuParentID, m.MenuURL, m.MenuIcon
    FROM [Membership].[MenuRole] mr
    INNER JOIN [Membership].[Menu] m ON m.MenuID = mr.MenuID
    LEFT JOIN [Membership].[Menu] p ON p.MenuID = m.MenuParentID
    WHERE mr.RoleID = @RoleID
    ORDER BY m.MenuName;
END
GO

CREATE PROCEDURE [Membership].[GetMenuRoleRbyRolePaginado]
    @Page int = 1,
    @PageSize int = 10,
    @RoleID uniqueidentifier,
    @Draw bit
AS
BEGIN
    SELECT mr.MenuRoleID, mr.MenuRoleVisible, m.MenuID, m.MenuName, m.MenuDescription,
           ISNULL(p.MenuName, m.MenuName) AS Principal, m.MenuParentID, m.MenuURL, m.MenuIcon, COUNT(*) OVER () AS [Rows]
    FROM [Membership].[MenuRole] mr
    INNER JOIN [Membership].[Menu] m ON m.MenuID = mr.MenuID
    LEFT JOIN [Membership].[Menu] p ON p.MenuID = m.MenuParentID
    WHERE mr.RoleID = @RoleID
    ORDER BY m.MenuName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Membership].[prcGetDomainEntity]
    @DomainEntityID uniqueidentifier
AS
BEGIN
    SELECT DomainEntityID, DomainEntityName, DomainEntityDescription,
        DomainEntityParentID, DomainEntityAlias, Modulo
    FROM [Membership].[DomainEntity] WHERE DomainEntityID = @DomainEntityID;
END
GO

CREATE PROCEDURE [Membership].[prcGetEntities]
AS
BEGIN
    SELECT DomainEntityID, DomainEntityName, DomainEntityDescription, DomainEntityAlias, Modulo
    FROM [Membership].[DomainEntity] ORDER BY DomainEntityName;
END
GO

CREATE PROCEDURE [Membership].[prcGetEntitiesPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT DomainEntityID, DomainEntityName, DomainEntityDescription, DomainEntityAlias, Modulo, COUNT(*) OVER () AS [Rows]
    FROM [Membership].[DomainEntity]
    ORDER BY DomainEntityName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Membership].[prcDomainObjectRole_UPD]
    @DomainObjectRoleID uniqueidentifier,
    @DomainObjectRoleEnable bit,
    @DomainObjectRoleVisible bit
AS
BEGIN
    UPDATE [Membership].[DomainObjectRole]
    SET DomainObjectRoleEnable = @DomainObjectRoleEnable, DomainObjectRoleVisible = @DomainObjectRoleVisible
    WHERE DomainObjectRoleID = @DomainObjectRoleID;
END
GO

-- The role's permissions on the objects of one view of one module. Shapes chosen: @Role is the
-- role's RoleName, @Modulo (a Modulos name) the entity's Modulo and @View (a Vistas name) the
-- entity's DomainEntityName.
CREATE PROCEDURE [Membership].[prcGetInformationRoles]
    @Role nvarchar(100),
    @View nvarchar(100),
    @Modulo nvarchar(100)
AS
BEGIN
    SELECT dor.DomainObjectRoleID, dor.DomainObjectRoleEnable, dor.DomainObjectRoleVisible,
           e.DomainEntityID, e.DomainEntityName, e.DomainEntityDescription,
           e.DomainEntityParentID,
           o.DomainObjectName, o.DomainObjectDescription
    FROM [Membership].[DomainObjectRole] dor
    INNER JOIN [Membership].[Role] r ON r.RoleID = dor.RoleID
    INNER JOIN [Membership].[DomainObject] o ON o.DomainObjectID = dor.DomainObjectID
    INNER JOIN [Membership].[DomainEntity] e ON e.DomainEntityID = o.DomainEntityID
    WHERE r.RoleName = @Role AND e.Modulo = @Modulo AND e.DomainEntityName = @View
    ORDER BY o.DomainObjectName;
END
GO

CREATE PROCEDURE [Membership].[prcGetInformationRolesPaginado]
    @Page int = 1,
    @PageSize int = 10,
    @Role nvarchar(100),
    @View nvarchar(100),
    @Modulo nvarchar(100)
AS
BEGIN
    SELECT dor.DomainObjectRoleID, dor.DomainObjectRoleEnable, dor.DomainObjectRoleVisible,
           e.DomainEntityID, e.DomainEntityName, e.DomainEntityDescription,
           e.DomainEntityParentID,
           o.DomainObjectName, o.DomainObjectDescription, COUNT(*) OVER () AS [Rows]
    FROM [Membership].[DomainObjectRole] dor
    INNER JOIN [Membership].[Role] r ON r.RoleID = dor.RoleID
    INNER JOIN [Membership].[DomainObject] o ON o.DomainObjectID = dor.DomainObjectID
    INNER JOIN [Membership].[DomainEntity] e ON e.DomainEntityID = o.DomainEntityID
    WHERE r.RoleName = @Role AND e.Modulo = @Modulo AND e.DomainEntityName = @View
    ORDER BY o.DomainObjectName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The role's permissions on the objects of one domain entity.
CREATE PROCEDURE [Membership].[prcGetObjectByRole_View]
    @RoleID uniqueidentifier,
    @DomainEntityID uniqueidentifier
AS
BEGIN
    SELECT dor.DomainObjectRoleID, dor.DomainObjectRoleEnable, dor.DomainObjectRoleVisible,
           o.DomainObjectName, o.DomainObjectDescription, o.DomainObjectAlias
    FROM [Membership].[DomainObjectRole] dor
    INNER JOIN [Membership].[DomainObject] o ON o.DomainObjectID = dor.DomainObjectID
    WHERE dor.RoleID = @RoleID AND o.DomainEntityID = @DomainEntityID
    ORDER BY o.DomainObjectName;
END
GO

CREATE PROCEDURE [Membership].[prcGetObjectByRole_Paginado]
    @Page int = 1,
    @PageSize int = 10,
    @RoleID uniqueidentifier,
    @DomainEntityID uniqueidentifier
AS
BEGIN
    SELECT dor.DomainObjectRoleID, dor.DomainObjectRoleEnable, dor.DomainObjectRoleVisible,
           o.DomainObjectName, o.DomainObjectDescription, o.DomainObjectAlias, COUNT(*) OVER () AS [Rows]
    FROM [Membership].[DomainObjectRole] dor
    INNER JOIN [Membership].[DomainObject] o ON o.DomainObjectID = dor.DomainObjectID
    WHERE dor.RoleID = @RoleID AND o.DomainEntityID = @DomainEntityID
    ORDER BY o.DomainObjectName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Membership].[prcAuditEntity_UPD]
    @AuditEntityID uniqueidentifier,
    @AuditEntityName nvarchar(100),
    @AuditEntityValue nvarchar(100),
    @AuditEntityAdvanceApply bit,
    @AuditEntityApply bit
AS
BEGIN
    UPDATE [Membership].[AuditEntity] SET AuditEntityName = @AuditEntityName, AuditEntityValue = @AuditEntityValue,
        AuditEntityAdvanceApply = @AuditEntityAdvanceApply, AuditEntityApply = @AuditEntityApply
    WHERE AuditEntityID = @AuditEntityID;
END
GO

CREATE PROCEDURE [Membership].[prcGetListforAuditComponent]
AS
BEGIN
    SELECT AuditEntityID, AuditEntityName, AuditEntityValue, AuditEntityAdvanceApply, AuditEntityApply
    FROM [Membership].[AuditEntity] ORDER BY AuditEntityName;
END
GO

CREATE PROCEDURE [Membership].[prcGetAuditEntityCompanyList]
AS
BEGIN
    SELECT ec.AuditCompanyID, ec.AuditEntityON, ec.AuditEntityAdvance,
           e.AuditEntityID, e.AuditEntityName, e.AuditEntityValue, e.AuditEntityAdvanceApply, e.AuditEntityApply,
           c.CompanyID, c.CompanyName
    FROM [Membership].[AuditEntityCompany] ec
    INNER JOIN [Membership].[AuditEntity] e ON e.AuditEntityID = ec.AuditEntityID
    INNER JOIN [COMPANY].[Company] c ON c.CompanyID = ec.CompanyID
    ORDER BY c.CompanyName, e.AuditEntityName;
END
GO

CREATE PROCEDURE [Membership].[prcGetAuditEntityCompanyPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT ec.AuditCompanyID, ec.AuditEntityON, ec.AuditEntityAdvance,
           e.AuditEntityID, e.AuditEntityName, e.AuditEntityValue, e.AuditEntityAdvanceApply, e.AuditEntityApply,
           c.CompanyID, c.CompanyName, COUNT(*) OVER () AS [Rows]
    FROM [Membership].[AuditEntityCompany] ec
    INNER JOIN [Membership].[AuditEntity] e ON e.AuditEntityID = ec.AuditEntityID
    INNER JOIN [COMPANY].[Company] c ON c.CompanyID = ec.CompanyID
    ORDER BY c.CompanyName, e.AuditEntityName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Membership].[prcAuditEntityCompany_UPD]
    @AuditCompanyID uniqueidentifier,
    @AuditEntityON bit,
    @AuditEntityAdvance bit
AS
BEGIN
    UPDATE [Membership].[AuditEntityCompany] SET AuditEntityON = @AuditEntityON, AuditEntityAdvance = @AuditEntityAdvance
    WHERE AuditCompanyID = @AuditCompanyID;
END
GO

-- The stored values of the row of @MyTable ('<Schema>.<Entity>') whose key column @MyPrimaryKey
-- ('<Entity>ID') holds @MyPrimaryKeyValue: one query built from the names DAOAudit sends, with
-- the key value as a parameter.
CREATE PROCEDURE [Membership].[GetPreviousValue]
    @MyTable nvarchar(256),
    @MyPrimaryKey nvarchar(128),
    @MyPrimaryKeyValue uniqueidentifier
AS
BEGIN
    DECLARE @sql nvarchar(max) = N'SELECT * FROM ' + @MyTable + N' WHERE ' + @MyPrimaryKey + N' = @MyPrimaryKeyValue';
    EXEC sp_executesql @sql, N'@MyPrimaryKeyValue uniqueidentifier', @MyPrimaryKeyValue;
END
GO
