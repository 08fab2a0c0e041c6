namespace ElvoTor.Managers.DBUpdates.Utils
{
    /// <summary>
    /// SQL of the DB updates infrastructure: the DBUpdates table that records every applied
    /// update (DBUpdateId, Name, AppliedTimestamp) and its stored procedure.
    /// </summary>
    public static class DBUpdateConstants
    {
        public static class Queries
        {
            public const string CreateDBUpdateTables =
@"CREATE TABLE [dbo].[DBUpdates](
    [DBUpdateId] INT NOT NULL PRIMARY KEY,
    [Name] NVARCHAR(MAX) NOT NULL,
    [AppliedTimestamp] DATETIME NOT NULL)";

            public const string CreateStoredProceduresDBUpdate =
@"CREATE PROCEDURE [dbo].[SaveDBUpdateApplied]
    @DBUpdateId INT,
    @Name NVARCHAR(MAX),
    @AppliedTimestamp DATETIME
AS
    INSERT INTO [dbo].[DBUpdates]([DBUpdateId], [Name], [AppliedTimestamp]) VALUES (@DBUpdateId, @Name, @AppliedTimestamp)";
        }
    }
}
