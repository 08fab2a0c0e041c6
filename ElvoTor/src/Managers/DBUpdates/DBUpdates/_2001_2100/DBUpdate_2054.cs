namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the procedures that steps 2105, 2106, 2153 and 2154 execute: they add the IDRemotePD
    /// column to the key audit trail table and make the audit trail procedures that write it, delete by
    /// date and give the latest date of a key.
    /// </summary>
    [DBUpdateInformation(2054, "Create the stored procedures that steps 2105 to 2154 run on the audit trails")]
    public class DBUpdate_2054 : DBUpdateBase
    {
        private const string SP_ADD_COLUMN_IDREMOTEPD = @"CREATE PROCEDURE [auditTrailKeys].[AddColumn__IDRemotePD] AS
    ALTER TABLE [auditTrailKeys].[CurrentProject] ADD [IDRemotePD] INT NULL;";

        private const string SP_CHANGE_CREATE_AUDIT_TRAIL_ITEM = @"CREATE PROCEDURE [auditTrailKeys].[ChangeStoredProcedure__CreateAuditTrailItem] AS
    EXEC(N'ALTER PROCEDURE [auditTrailKeys].[CreateAuditTrailItem] @IDSystem INT, @IDElectronicKey INT, @IDCylinder INT, @IDCKey INT, @DateTime DATETIME, @Command TINYINT, @CommandResult TINYINT, @IDRemotePD INT AS INSERT INTO [auditTrailKeys].[CurrentProject] ([fnSystemID], [IDElectronicKey], [fnCylinderID], [IDCKey], [DateTime], [fdTimestamp], [Command], [CommandResult], [IDRemotePD]) VALUES (@IDSystem, @IDElectronicKey, @IDCylinder, @IDCKey, @DateTime, GETDATE(), @Command, @CommandResult, @IDRemotePD); SELECT CAST(SCOPE_IDENTITY() AS INT) AS [ID];')";

        private const string SP_CREATE_KEYS_DELETE_BY_DATETIME = @"CREATE PROCEDURE [auditTrailKeys].[CreateStoredProcedure__DeleteAuditTrailByDatetime] AS
    EXEC(N'CREATE OR ALTER PROCEDURE [auditTrailKeys].[DeleteAuditTrailByDatetime] @Date DATETIME AS DELETE FROM [auditTrailKeys].[CurrentProject] WHERE [DateTime] < @Date;')";

        private const string SP_CREATE_CYLINDERS_DELETE_BY_DATETIME = @"CREATE PROCEDURE [auditTrailCylinders].[CreateStoredProcedure__DeleteAuditTrailByDatetime] AS
    EXEC(N'CREATE OR ALTER PROCEDURE [auditTrailCylinders].[DeleteAuditTrailByDatetime] @Date DATETIME AS DELETE FROM [auditTrailCylinders].[CurrentProject] WHERE [DateTime] < @Date;')";

        private const string SP_CREATE_GET_LATEST_DATETIME_BY_KEY = @"CREATE PROCEDURE [auditTrailKeys].[CreateStoredProcedure__GetLatestAuditTrailDatetimeByKey] AS
    EXEC(N'CREATE OR ALTER PROCEDURE [auditTrailKeys].[GetLatestAuditTrailDatetimeByKey] @IDSystem INT, @IDElectronicKey INT AS SELECT MAX([fdTimestamp]) AS [LastAuditTrailSynchroDatetime], MAX([DateTime]) AS [LastParsedAuditTrailSynchroDatetime] FROM [auditTrailKeys].[CurrentProject] WHERE [fnSystemID] = @IDSystem AND [IDElectronicKey] = @IDElectronicKey HAVING COUNT(*) > 0;')";

        public DBUpdate_2054()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SP_ADD_COLUMN_IDREMOTEPD).Execute();
            connection.CreateQuery(SP_CHANGE_CREATE_AUDIT_TRAIL_ITEM).Execute();
            connection.CreateQuery(SP_CREATE_KEYS_DELETE_BY_DATETIME).Execute();
            connection.CreateQuery(SP_CREATE_CYLINDERS_DELETE_BY_DATETIME).Execute();
            connection.CreateQuery(SP_CREATE_GET_LATEST_DATETIME_BY_KEY).Execute();
        }
    }
}
