namespace ElvoTor.Managers.DBUpdates.DBUpdates._1901_2000
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the procedures that steps 2009 to 2016 execute: they add the Hostname and LastHeartbeat
    /// columns to the remote PD and controller tables, make CreateRemotePD, UpdateRemotePD,
    /// CreateController and UpdateController write the columns that exist, and reset the stored
    /// columns of the dynamic key job list.
    /// </summary>
    [DBUpdateInformation(1998, "Create the stored procedures that steps 2009 to 2016 run on the remote PDs, controllers and jobs")]
    public class DBUpdate_1998 : DBUpdateBase
    {
        private const string SP_ADD_COLUMN_HOSTNAME = @"CREATE PROCEDURE [remotePDs].[AddColumn__Hostname] AS
    ALTER TABLE [remotePDs].[RemotePDsTable] ADD [Hostname] NVARCHAR(63) NULL;";

        // Step 2014 runs this procedure just before its twin in [controllers], and 2015 and 2016 run the
        // controllers' ChangeStoredProcedure__ twins after it. Their schema is made by step 2003, after
        // this update, so this procedure makes the three when 2014 runs it.
        private const string SP_ADD_COLUMN_LAST_HEARTBEAT = @"CREATE PROCEDURE [remotePDs].[AddColumn__LastHeartbeat] AS
    ALTER TABLE [remotePDs].[RemotePDsTable] ADD [LastHeartbeat] DATETIME NULL;
    EXEC(N'CREATE PROCEDURE [controllers].[AddColumn__LastHeartbeat] AS
    ALTER TABLE [dbo].[Controllers] ADD [LastHeartbeat] DATETIME NULL;');
    EXEC(N'CREATE PROCEDURE [controllers].[ChangeStoredProcedure__UpdateController] AS
    EXEC(N''ALTER PROCEDURE [controllers].[UpdateController] @id INT, @name NVARCHAR(50), @marking NVARCHAR(50), @ipAddress NVARCHAR(30), @port NVARCHAR(10), @lastHeartbeat DATETIME AS UPDATE [dbo].[Controllers] SET [Name] = @name, [Marking] = @marking, [IPAddress] = @ipAddress, [Port] = @port, [LastHeartbeat] = @lastHeartbeat WHERE [Id] = @id;'')');
    EXEC(N'CREATE PROCEDURE [controllers].[ChangeStoredProcedure__CreateController] AS
    EXEC(N''ALTER PROCEDURE [controllers].[CreateController] @systemId INT, @name NVARCHAR(50), @marking NVARCHAR(50), @ipAddress NVARCHAR(30), @port NVARCHAR(10), @lastHeartbeat DATETIME AS INSERT INTO [dbo].[Controllers] ([SystemId], [Name], [Marking], [IPAddress], [Port], [LastHeartbeat]) VALUES (@systemId, @name, @marking, @ipAddress, @port, @lastHeartbeat);'')');";

        private const string SP_CHANGE_CREATE_REMOTE_PD = @"CREATE PROCEDURE [remotePDs].[ChangeStoredProcedure__CreateRemotePD] AS
    IF COL_LENGTH('[remotePDs].[RemotePDsTable]', 'LastHeartbeat') IS NULL
        EXEC(N'ALTER PROCEDURE [remotePDs].[CreateRemotePD] @idSystem INT, @id INT, @idExternal VARCHAR(36), @name NVARCHAR(50), @marking NVARCHAR(25), @type TINYINT, @cliqGroup INT, @cliqUid INT, @macAddress NVARCHAR(17), @firmwareVersionMajor INT, @firmwareVersionMinor INT, @firmwareVersionStamp INT, @version INT, @hostname NVARCHAR(63) AS INSERT INTO [remotePDs].[RemotePDsTable] ([IDSystem], [ID], [IDExternal], [Name], [Marking], [Type], [CLIQGroup], [CLIQUID], [MACAddress], [FirmwareVersionMajor], [FirmwareVersionMinor], [FirmwareVersionStamp], [Version], [Hostname]) VALUES (@idSystem, @id, @idExternal, @name, @marking, @type, @cliqGroup, @cliqUid, @macAddress, @firmwareVersionMajor, @firmwareVersionMinor, @firmwareVersionStamp, @version, @hostname);')
    ELSE
        EXEC(N'ALTER PROCEDURE [remotePDs].[CreateRemotePD] @idSystem INT, @id INT, @idExternal VARCHAR(36), @name NVARCHAR(50), @marking NVARCHAR(25), @type TINYINT, @cliqGroup INT, @cliqUid INT, @macAddress NVARCHAR(17), @firmwareVersionMajor INT, @firmwareVersionMinor INT, @firmwareVersionStamp INT, @version INT, @hostname NVARCHAR(63), @lastHeartbeat DATETIME AS INSERT INTO [remotePDs].[RemotePDsTable] ([IDSystem], [ID], [IDExternal], [Name], [Marking], [Type], [CLIQGroup], [CLIQUID], [MACAddress], [FirmwareVersionMajor], [FirmwareVersionMinor], [FirmwareVersionStamp], [Version], [Hostname], [LastHeartbeat]) VALUES (@idSystem, @id, @idExternal, @name, @marking, @type, @cliqGroup, @cliqUid, @macAddress, @firmwareVersionMajor, @firmwareVersionMinor, @firmwareVersionStamp, @version, @hostname, @lastHeartbeat);')";

        private const string SP_CHANGE_UPDATE_REMOTE_PD = @"CREATE PROCEDURE [remotePDs].[ChangeStoredProcedure__UpdateRemotePD] AS
    IF COL_LENGTH('[remotePDs].[RemotePDsTable]', 'LastHeartbeat') IS NULL
        EXEC(N'ALTER PROCEDURE [remotePDs].[UpdateRemotePD] @idSystem INT, @id INT, @name NVARCHAR(50), @marking NVARCHAR(25), @cliqGroup INT, @cliqUid INT, @macAddress NVARCHAR(17), @firmwareVersionMajor INT, @firmwareVersionMinor INT, @firmwareVersionStamp INT, @hostname NVARCHAR(63) AS UPDATE [remotePDs].[RemotePDsTable] SET [Name] = @name, [Marking] = @marking, [CLIQGroup] = @cliqGroup, [CLIQUID] = @cliqUid, [MACAddress] = @macAddress, [FirmwareVersionMajor] = @firmwareVersionMajor, [FirmwareVersionMinor] = @firmwareVersionMinor, [FirmwareVersionStamp] = @firmwareVersionStamp, [Hostname] = @hostname WHERE [IDSystem] = @idSystem AND [ID] = @id;')
    ELSE
        EXEC(N'ALTER PROCEDURE [remotePDs].[UpdateRemotePD] @idSystem INT, @id INT, @name NVARCHAR(50), @marking NVARCHAR(25), @cliqGroup INT, @cliqUid INT, @macAddress NVARCHAR(17), @firmwareVersionMajor INT, @firmwareVersionMinor INT, @firmwareVersionStamp INT, @hostname NVARCHAR(63), @lastHeartbeat DATETIME AS UPDATE [remotePDs].[RemotePDsTable] SET [Name] = @name, [Marking] = @marking, [CLIQGroup] = @cliqGroup, [CLIQUID] = @cliqUid, [MACAddress] = @macAddress, [FirmwareVersionMajor] = @firmwareVersionMajor, [FirmwareVersionMinor] = @firmwareVersionMinor, [FirmwareVersionStamp] = @firmwareVersionStamp, [Hostname] = @hostname, [LastHeartbeat] = @lastHeartbeat WHERE [IDSystem] = @idSystem AND [ID] = @id;')";

        private const string SP_CHANGE_COLUMN_DYNAMIC_KEY = @"CREATE PROCEDURE [jobs].[ChangeColumn__DynamicKey] AS
    DELETE FROM [columns].[Columns] WHERE [Collection] = 22;";

        public DBUpdate_1998()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SP_ADD_COLUMN_HOSTNAME).Execute();
            connection.CreateQuery(SP_ADD_COLUMN_LAST_HEARTBEAT).Execute();
            connection.CreateQuery(SP_CHANGE_CREATE_REMOTE_PD).Execute();
            connection.CreateQuery(SP_CHANGE_UPDATE_REMOTE_PD).Execute();
            connection.CreateQuery(SP_CHANGE_COLUMN_DYNAMIC_KEY).Execute();
        }
    }
}
