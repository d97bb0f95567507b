-- Procedures of the Notifications schema: a template by id, or by the name of its
-- NotificationTemplate member (the template's Value).

CREATE PROCEDURE [Notifications].[prcGetTemplate]
    @IdTemplate uniqueidentifier
AS
BEGIN
    SELECT IdTemplate, Name, Body FROM [Notifications].[Template] WHERE IdTemplate = @IdTemplate;
END
GO

CREATE PROCEDURE [Notifications].[prcGetTemplateByValue]
    @Value nvarchar(100)
AS
BEGIN
    SELECT IdTemplate, Name, Body FROM [Notifications].[Template] WHERE Value = @Value ORDER BY Name;
END
GO
