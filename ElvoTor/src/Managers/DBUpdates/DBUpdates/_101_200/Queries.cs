// The SQL texts that the DB updates 166 to 200 of this folder run.
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    internal static class Query_166
    {
        // The index name is not known here, so it is looked up by its column.
        internal const string DBUpdate_166 = @"
DECLARE @Sql NVARCHAR(400);
SELECT @Sql = N'DROP INDEX ' + QUOTENAME(i.[name]) + N' ON [cylinders].[Cylinders]'
FROM sys.indexes i
INNER JOIN sys.index_columns ic ON ic.[object_id] = i.[object_id] AND ic.[index_id] = i.[index_id]
INNER JOIN sys.columns c ON c.[object_id] = ic.[object_id] AND c.[column_id] = ic.[column_id]
WHERE i.[object_id] = OBJECT_ID(N'[cylinders].[Cylinders]') AND c.[name] = N'PIDGroup';
EXEC(@Sql);
";
    }

    internal static class Query_185
    {
        // The master supervisor is user 1 and the first employee is person 1.
        internal const string DBUpdate_185 = @"UPDATE [dbo].[Users] SET [IDEmployee] = 1 WHERE [ID] = 1";
    }

    internal static class Query_186
    {
        internal const string DBUpdate_186 = @"
ALTER PROCEDURE [cKeys_X_User].[GetCKeyUsersBySystem]
	@IDSystem NVARCHAR(50)
AS
BEGIN
	SET NOCOUNT ON;

	SELECT X.[CKeyID], X.[IDUser], U.[IDEmployee]
	FROM [cKeys_X_User].[CKeys_X_User] X
	INNER JOIN [cKeys].[CKeys] K ON K.[ID] = X.[CKeyID]
	LEFT JOIN [dbo].[Users] U ON U.[ID] = X.[IDUser]
	WHERE K.[IDSystems] = @IDSystem
END
";
    }

    internal static class Query_187
    {
        internal const string DBUpdate_187 = @"CREATE SCHEMA [counters] AUTHORIZATION [dbo]";
    }

    internal static class Query_188
    {
        internal const string DBUpdate_188 = @"
CREATE TABLE [counters].[Counters](
	[NextEmployeeNumber] [int] NOT NULL,
	[NextVisitorNumber] [int] NOT NULL
)
";
    }

    internal static class Query_189
    {
        internal const string DBUpdate_189 = @"
CREATE PROCEDURE [counters].[CreateCounters]
	@next_employee_number INT,
	@next_visitor_number INT
AS
BEGIN
	INSERT INTO [counters].[Counters]([NextEmployeeNumber],[NextVisitorNumber])
	VALUES(@next_employee_number, @next_visitor_number);
END
";
    }

    internal static class Query_190
    {
        internal const string DBUpdate_190 = @"
CREATE PROCEDURE [counters].[GetCounters]
AS
BEGIN
	SET NOCOUNT ON;

	SELECT [NextEmployeeNumber],[NextVisitorNumber]
	FROM [counters].[Counters]
END
";
    }

    internal static class Query_191
    {
        // The table holds the one record that update 192 creates.
        internal const string DBUpdate_191 = @"
CREATE PROCEDURE [counters].[UpdateCounters]
	@next_employee_number INT,
	@next_visitor_number INT
AS
BEGIN
	UPDATE [counters].[Counters]
	SET [NextEmployeeNumber]=@next_employee_number, [NextVisitorNumber]=@next_visitor_number
END
";
    }

    internal static class Query_193
    {
        // A system not yet stored, or stored without a version, gives version 0.
        internal const string DBUpdate_193 = @"
ALTER PROCEDURE [systems].[GetSystemVersionByMKS]
	@_system_number NVARCHAR(20)
AS
BEGIN
	SET NOCOUNT ON;

	SELECT CAST(ISNULL(MAX([Version]), 0) AS BIGINT)
	FROM [systems].[Systems]
	WHERE [SystemNumber] = @_system_number
END
";
    }

    internal static class Query_194
    {
        internal const string DBUpdate_194 = @"DROP INDEX [AESSYSTEMKEYS_IND_IDSYSTEMKEY] ON [aesSystemKeys].[AES_SystemKeys]";
    }

    internal static class Query_195
    {
        internal const string DBUpdate_195 = @"
CREATE NONCLUSTERED INDEX [AESSYSTEMKEYS_IND_IDSYSTEM_IDSYSTEMKEY] ON [aesSystemKeys].[AES_SystemKeys]
(
	[IDSystem] ASC,
	[IDSystemKey] ASC
)
";
    }

    internal static class Query_196
    {
        internal const string DBUpdate_196 = @"
CREATE PROCEDURE [users].[DeleteUserByID]
	@ID INT
AS
BEGIN
	DELETE FROM [dbo].[Users]
	WHERE [ID] = @ID
END
";
    }

    internal static class Query_197
    {
        internal const string DBUpdate_197 = @"CREATE SCHEMA [userConfiguration] AUTHORIZATION [dbo]";
    }

    internal static class Query_198
    {
        // The columns that updates 202 and 203 read.
        internal const string DBUpdate_198 = @"
CREATE TABLE [userConfiguration].[UserConfiguration](
	[UserId] [nvarchar](50) NOT NULL,
	[Context] [nvarchar](200) NOT NULL,
	[Key] [nvarchar](200) NOT NULL,
	[DesValue] [nvarchar](max) NULL,
	[DateTimeCreated] [datetimeoffset](7) NULL,
	[DateTimeCreatedTimeZoneOffset] [int] NULL
)
";
    }

    internal static class Query_199
    {
        internal const string DBUpdate_199 = @"
CREATE NONCLUSTERED INDEX [IX_UserConfiguration_Main] ON [userConfiguration].[UserConfiguration]
(
	[UserId] ASC,
	[Context] ASC
)
";
    }

    internal static class Query_200
    {
        internal const string DBUpdate_200 = @"
CREATE PROCEDURE [userConfiguration].[CreateUserConfiguration]
	@UserId NVARCHAR(50),
	@Context NVARCHAR(200),
	@Key NVARCHAR(200),
	@DesValue NVARCHAR(MAX),
	@DateTimeCreated DATETIMEOFFSET,
	@DateTimeCreatedTimeZoneOffset INT
AS
BEGIN
	INSERT INTO [userConfiguration].[UserConfiguration]([UserId],[Context],[Key],[DesValue],[DateTimeCreated],[DateTimeCreatedTimeZoneOffset])
	VALUES(@UserId, @Context, @Key, @DesValue, @DateTimeCreated, @DateTimeCreatedTimeZoneOffset);
END
";
    }
}
