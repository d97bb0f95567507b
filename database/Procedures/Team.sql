-- Procedures of the Team schema (teams and team members). Conventions as in IFF.sql: *_ADD gives
-- a new id to its InputOutput id when it comes in empty; *_ADD, *_UPD and *_DEL return the rows
-- they change; paged lists take @Page and @PageSize and repeat the total
-- in [Rows]. A member's name travels as @TeamName and comes back in a column named TeamName.

CREATE PROCEDURE [Team].[prcTeam_ADD]
    @TeamID uniqueidentifier = NULL OUTPUT,
    @TeamName nvarchar(100),
    @TeamState bit
AS
BEGIN
    IF @TeamID IS NULL OR @TeamID = '00000000-0000-0000-0000-000000000000' SET @TeamID = NEWID();
    INSERT INTO [Team].[Team] (TeamID, TeamName, TeamState) VALUES (@TeamID, @TeamName, @TeamState);
END
GO

CREATE PROCEDURE [Team].[prcTeam_UPD]
    @TeamID uniqueidentifier,
    @TeamName nvarchar(100),
    @TeamState bit
AS
BEGIN
    UPDATE [Team].[Team] SET TeamName = @TeamName, TeamState = @TeamState WHERE TeamID = @TeamID;
END
GO

CREATE PROCEDURE [Team].[prcTeam_DEL]
    @TeamID uniqueidentifier
AS
BEGIN
    DELETE FROM [Team].[Team] WHERE TeamID = @TeamID;
END
GO

CREATE PROCEDURE [Team].[prcGetTeam]
    @TeamID uniqueidentifier
AS
BEGIN
    SELECT TeamID, TeamName, TeamState FROM [Team].[Team] WHERE TeamID = @TeamID;
END
GO

CREATE PROCEDURE [Team].[prcGetTeamList]
AS
BEGIN
    SELECT TeamID, TeamName, TeamState FROM [Team].[Team] ORDER BY TeamName;
END
GO

CREATE PROCEDURE [Team].[prcGetTeamPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT TeamID, TeamName, TeamState, COUNT(*) OVER () AS [Rows]
    FROM [Team].[Team]
    ORDER BY TeamName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE PROCEDURE [Team].[prcTeamMember_ADD]
    @TeamMemberID uniqueidentifier = NULL OUTPUT,
    @TeamID uniqueidentifier,
    @TeamName nvarchar(100),
    @TeamFunctionID uniqueidentifier,
    @TeamMemberState bit,
    @TeamMemberAdmin bit
AS
BEGIN
    IF @TeamMemberID IS NULL OR @TeamMemberID = '00000000-0000-0000-0000-000000000000' SET @TeamMemberID = NEWID();
    INSERT INTO [Team].[TeamMember] (TeamMemberID, TeamID, TeamMemberName, TeamFunctionID, TeamMemberState, TeamMemberAdmin)
    VALUES (@TeamMemberID, @TeamID, @TeamName, @TeamFunctionID, @TeamMemberState, @TeamMemberAdmin);
END
GO

CREATE PROCEDURE [Team].[prcTeamMember_UPD]
    @TeamMemberID uniqueidentifier,
    @TeamID uniqueidentifier,
    @TeamName nvarchar(100),
    @TeamFunctionID uniqueidentifier,
    @TeamMemberState bit,
    @TeamMemberAdmin bit
AS
BEGIN
    UPDATE [Team].[TeamMember]
    SET TeamID = @TeamID, TeamMemberName = @TeamName, TeamFunctionID = @TeamFunctionID,
        TeamMemberState = @TeamMemberState, TeamMemberAdmin = @TeamMemberAdmin
    WHERE TeamMemberID = @TeamMemberID;
END
GO

CREATE PROCEDURE [Team].[prcTeamMember_DEL]
    @TeamMemberID uniqueidentifier
AS
BEGIN
    DELETE FROM [Team].[TeamMember] WHERE TeamMemberID = @TeamMemberID;
END
GO

CREATE PROCEDURE [Team].[prcGetTeamMember]
    @TeamMemberID uniqueidentifier
AS
BEGIN
    SELECT TeamMemberID, TeamID, TeamMemberName AS TeamName, TeamFunctionID, TeamMemberState, TeamMemberAdmin
    FROM [Team].[TeamMember] WHERE TeamMemberID = @TeamMemberID;
END
GO

CREATE PROCEDURE [Team].[prcGetTeamMemberList]
AS
BEGIN
    SELECT TeamMemberID, TeamID, TeamMemberName AS TeamName, TeamFunctionID, TeamMemberState, TeamMemberAdmin
    FROM [Team].[TeamMember] ORDER BY TeamMemberName;
END
GO

CREATE PROCEDURE [Team].[prcGetTeamMemberPaginado]
    @Page int = 1,
    @PageSize int = 10
AS
BEGIN
    SELECT TeamMemberID, TeamID, TeamMemberName AS TeamName, TeamFunctionID, TeamMemberState, TeamMemberAdmin, COUNT(*) OVER () AS [Rows]
    FROM [Team].[TeamMember]
    ORDER BY TeamMemberName
    OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- The members of one team, with their function's name in the fourth column.
CREATE PROCEDURE [Team].[prcGetTeamMemberByTeam]
    @TeamID uniqueidentifier
AS
BEGIN
    SELECT tm.TeamMemberID, tm.TeamID, tm.TeamMemberName AS TeamName, tf.TeamFunctionName, tm.TeamMemberState, tm.TeamMemberAdmin
    FROM [Team].[TeamMember] tm
    INNER JOIN [IFF].[TeamFunction] tf ON tf.TeamFunctionID = tm.TeamFunctionID
    WHERE tm.TeamID = @TeamID
    ORDER BY tm.TeamMemberName;
END
GO
