namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates or replaces the procedures that the key and cylinder audit trail transceivers call, over
    /// the audit trail tables after steps 2050, 2091 and 2105; the create procedures return the new item ID.
    /// The by-system deletes of updates 523 and 524 take the system as the transceivers pass it.
    /// </summary>
    [DBUpdateInformation(2438, "Create the key and cylinder audit trail stored procedures of the program")]
    public class DBUpdate_2438 : DBUpdateBase
    {
        private const string SP_KEYS_GET_BY_SYSTEM = @"CREATE PROCEDURE [auditTrailKeys].[GetAuditTrailBySystem]
    @IDSystem INT
AS
    SELECT [fnSystemID] AS [IDSystem], [fnAuditTrailKeyID] AS [ID], [fnCylinderID] AS [IDCylinder], [IDCKey], [IDElectronicKey], [DateTime], [Command], [CommandResult], [IDRemotePD]
    FROM [auditTrailKeys].[CurrentProject] WHERE [fnSystemID] = @IDSystem ORDER BY [DateTime];";

        private const string SP_KEYS_GET_BY_KEY = @"CREATE PROCEDURE [auditTrailKeys].[GetAuditTrailByKey]
    @IDSystem INT, @IDElectronicKey INT
AS
    SELECT [fnSystemID] AS [IDSystem], [fnAuditTrailKeyID] AS [ID], [fnCylinderID] AS [IDCylinder], [IDCKey], [IDElectronicKey], [DateTime], [Command], [CommandResult], [IDRemotePD]
    FROM [auditTrailKeys].[CurrentProject] WHERE [fnSystemID] = @IDSystem AND [IDElectronicKey] = @IDElectronicKey ORDER BY [DateTime];";

        private const string SP_KEYS_GET_LATEST_DATETIME_BY_KEY = @"CREATE OR ALTER PROCEDURE [auditTrailKeys].[GetLatestAuditTrailDatetimeByKey]
    @IDSystem INT, @IDElectronicKey INT
AS
    SELECT MAX([fdTimestamp]) AS [LastAuditTrailSynchroDatetime], MAX([DateTime]) AS [LastParsedAuditTrailSynchroDatetime]
    FROM [auditTrailKeys].[CurrentProject] WHERE [fnSystemID] = @IDSystem AND [IDElectronicKey] = @IDElectronicKey HAVING COUNT(*) > 0;";

        private const string SP_KEYS_CREATE_ITEM = @"CREATE OR ALTER PROCEDURE [auditTrailKeys].[CreateAuditTrailItem]
    @IDSystem INT, @IDElectronicKey INT, @IDCylinder INT, @IDCKey INT, @DateTime DATETIME, @Command TINYINT, @CommandResult TINYINT, @IDRemotePD INT
AS
    SET NOCOUNT ON;
    INSERT INTO [auditTrailKeys].[CurrentProject] ([fnSystemID], [IDElectronicKey], [fnCylinderID], [IDCKey], [DateTime], [fdTimestamp], [Command], [CommandResult], [IDRemotePD])
    VALUES (@IDSystem, @IDElectronicKey, @IDCylinder, @IDCKey, @DateTime, GETDATE(), @Command, @CommandResult, @IDRemotePD);
    SELECT CAST(SCOPE_IDENTITY() AS INT) AS [ID];";

        private const string SP_KEYS_DELETE_KEY_AUDIT_TRAIL = @"CREATE PROCEDURE [auditTrailKeys].[DeleteKeyAuditTrail]
    @IDSystem INT, @IDElectronicKey INT
AS
    DELETE FROM [auditTrailKeys].[CurrentProject] WHERE [fnSystemID] = @IDSystem AND [IDElectronicKey] = @IDElectronicKey;";

        private const string SP_KEYS_DELETE_BY_DATETIME = @"CREATE OR ALTER PROCEDURE [auditTrailKeys].[DeleteAuditTrailByDatetime]
    @Date DATETIME
AS
    DELETE FROM [auditTrailKeys].[CurrentProject] WHERE [DateTime] < @Date;";

        private const string SP_KEYS_DELETE_BY_SYSTEM = @"ALTER PROCEDURE [dbo].[AuditTrailKeys_DeleteAuditTrailBySystem]
    @IDSystem INT
AS
    DELETE FROM [auditTrailKeys].[CurrentProject] WHERE [fnSystemID] = @IDSystem;";

        private const string SP_CYLINDERS_GET_BY_SYSTEM = @"CREATE PROCEDURE [auditTrailCylinders].[GetAuditTrailBySystem]
    @IDSystem INT
AS
    SELECT [fnSystemID] AS [IDSystem], [fnAuditTrailCylinderID] AS [ID], [fnCylinderID] AS [IDCylinder], [IDCKey], [IDElectronicKey], [IDKeyHolder], [DateTime], [Command], [CommandResult], [CylinderSide]
    FROM [auditTrailCylinders].[CurrentProject] WHERE [fnSystemID] = @IDSystem ORDER BY [DateTime];";

        private const string SP_CYLINDERS_GET_BY_CYLINDER = @"CREATE PROCEDURE [auditTrailCylinders].[GetAuditTrailByCylinder]
    @IDSystem INT, @IDCylinder INT, @CylinderSide TINYINT
AS
    SELECT [fnSystemID] AS [IDSystem], [fnAuditTrailCylinderID] AS [ID], [fnCylinderID] AS [IDCylinder], [IDCKey], [IDElectronicKey], [IDKeyHolder], [DateTime], [Command], [CommandResult], [CylinderSide]
    FROM [auditTrailCylinders].[CurrentProject] WHERE [fnSystemID] = @IDSystem AND [fnCylinderID] = @IDCylinder AND [CylinderSide] = @CylinderSide ORDER BY [DateTime];";

        private const string SP_CYLINDERS_CREATE_ITEM = @"CREATE OR ALTER PROCEDURE [auditTrailCylinders].[CreateAuditTrailItem]
    @IDSystem INT, @IDElectronicKey INT, @IDCKey INT, @IDCylinder INT, @IDKeyHolder INT, @DateTime DATETIME, @Command TINYINT, @CommandResult TINYINT, @CylinderSide TINYINT
AS
    SET NOCOUNT ON;
    INSERT INTO [auditTrailCylinders].[CurrentProject] ([fnSystemID], [IDElectronicKey], [IDCKey], [fnCylinderID], [IDKeyHolder], [DateTime], [fdTimestamp], [Command], [CommandResult], [CylinderSide])
    VALUES (@IDSystem, @IDElectronicKey, @IDCKey, @IDCylinder, @IDKeyHolder, @DateTime, GETDATE(), @Command, @CommandResult, @CylinderSide);
    SELECT CAST(SCOPE_IDENTITY() AS INT) AS [ID];";

        private const string SP_CYLINDERS_DELETE_CYLINDER_AUDIT_TRAIL = @"CREATE PROCEDURE [auditTrailCylinders].[DeleteCylinderAuditTrail]
    @IDSystem INT, @IDCylinder INT, @CylinderSide TINYINT
AS
    DELETE FROM [auditTrailCylinders].[CurrentProject] WHERE [fnSystemID] = @IDSystem AND [fnCylinderID] = @IDCylinder AND [CylinderSide] = @CylinderSide;";

        private const string SP_CYLINDERS_DELETE_BY_DATETIME = @"CREATE OR ALTER PROCEDURE [auditTrailCylinders].[DeleteAuditTrailByDatetime]
    @Date DATETIME
AS
    DELETE FROM [auditTrailCylinders].[CurrentProject] WHERE [DateTime] < @Date;";

        private const string SP_CYLINDERS_DELETE_BY_SYSTEM = @"ALTER PROCEDURE [dbo].[AuditTrailCylinders_DeleteAuditTrailBySystem]
    @IDSystem INT
AS
    DELETE FROM [auditTrailCylinders].[CurrentProject] WHERE [fnSystemID] = @IDSystem;";

        public DBUpdate_2438()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SP_KEYS_GET_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_KEYS_GET_BY_KEY).Execute();
            connection.CreateQuery(SP_KEYS_GET_LATEST_DATETIME_BY_KEY).Execute();
            connection.CreateQuery(SP_KEYS_CREATE_ITEM).Execute();
            connection.CreateQuery(SP_KEYS_DELETE_KEY_AUDIT_TRAIL).Execute();
            connection.CreateQuery(SP_KEYS_DELETE_BY_DATETIME).Execute();
            connection.CreateQuery(SP_KEYS_DELETE_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_CYLINDERS_GET_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_CYLINDERS_GET_BY_CYLINDER).Execute();
            connection.CreateQuery(SP_CYLINDERS_CREATE_ITEM).Execute();
            connection.CreateQuery(SP_CYLINDERS_DELETE_CYLINDER_AUDIT_TRAIL).Execute();
            connection.CreateQuery(SP_CYLINDERS_DELETE_BY_DATETIME).Execute();
            connection.CreateQuery(SP_CYLINDERS_DELETE_BY_SYSTEM).Execute();
        }
    }
}
