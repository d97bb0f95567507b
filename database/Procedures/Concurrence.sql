-- Procedures of the Concurrence schema: the locks that stop two users from editing the same
-- document at once. Conventions as in IFF.sql.

CREATE PROCEDURE [Concurrence].[prcConcurrence_ADD]
    @ConcurrenceID uniqueidentifier = NULL OUTPUT,
    @ConcurrenceUserID uniqueidentifier,
    @ConcurrenceLock bit,
    @ConcurrenceDate datetime,
    @ConcurrenceDocumentID uniqueidentifier,
    @DocumentTypeID uniqueidentifier
AS
BEGIN
    IF @ConcurrenceID IS NULL OR @ConcurrenceID = '00000000-0000-0000-0000-000000000000' SET @ConcurrenceID = NEWID();
    INSERT INTO [Concurrence].[Concurrence] (ConcurrenceID, ConcurrenceUserID, ConcurrenceLock, ConcurrenceDate, ConcurrenceDocumentID, DocumentTypeID)
    VALUES (@ConcurrenceID, @ConcurrenceUserID, @ConcurrenceLock, @ConcurrenceDate, @ConcurrenceDocumentID, @DocumentTypeID);
END
GO

CREATE PROCEDURE [Concurrence].[prcConcurrence_DEL]
    @ConcurrenceID uniqueidentifier
AS
BEGIN
    DELETE FROM [Concurrence].[Concurrence] WHERE ConcurrenceID = @ConcurrenceID;
END
GO

-- prcGetConcurrenceByCode: @Code is taken as the module of the locked documents' type
-- (IFF.DocumentType.DocumentTypeModule); each lock comes with its user id as [ConcurrenceUser],
-- the module as [DocumentType] and the type's parent, master and detail ('' when not set).
CREATE PROCEDURE [Concurrence].[prcGetConcurrenceByCode]
    @Code nvarchar(100)
AS
BEGIN
    SELECT c.ConcurrenceID, c.ConcurrenceUserID AS ConcurrenceUser, c.ConcurrenceDate,
           dt.DocumentTypeModule AS DocumentType, ISNULL(dt.DocumentTypeParent, '') AS DocumentTypeParent,
           ISNULL(dt.DocumentMaster, '') AS DocumentMaster, ISNULL(dt.DocumentDetail, '') AS DocumentDetail
    FROM [Concurrence].[Concurrence] c
    JOIN [IFF].[DocumentType] dt ON dt.DocumentTypeID = c.DocumentTypeID
    WHERE dt.DocumentTypeModule = @Code
    ORDER BY c.ConcurrenceDate;
END
GO

CREATE PROCEDURE [Concurrence].[prcGetConcurrenceByCodePaginado]
    @Page int = 1,
    @PageSize int = 10,
    @Code nvarchar(100)
AS
BEGIN
    SELECT c.ConcurrenceID, c.ConcurrenceUserID AS ConcurrenceUser, c.ConcurrenceDate,
           dt.DocumentTypeModule AS DocumentType, ISNULL(dt.DocumentTypeParent, '') AS DocumentTypeParent,
           ISNULL(dt.DocumentMaster, '') AS DocumentMaster, ISNULL(dt.DocumentDetail, '') AS DocumentDetail,
           COUNT(*) OVER () AS [Rows]
    FROM [Concurrence].[Concurrence] c
    JOIN [IFF].[DocumentType] dt ON dt.DocumentTypeID = c.DocumentTypeID
    WHERE dt.DocumentTypeModule = @Code
    ORDER BY c.ConcurrenceDate
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Concurrence].[prcGetConcurrenceByDocument]
    @DocumentID uniqueidentifier
AS
BEGIN
    SELECT ConcurrenceID, ConcurrenceLock, ConcurrenceDocumentID, ConcurrenceDate, DocumentTypeID, ConcurrenceUserID
    FROM [Concurrence].[Concurrence]
    WHERE ConcurrenceDocumentID = @DocumentID
    ORDER BY ConcurrenceDate DESC;
END
GO
