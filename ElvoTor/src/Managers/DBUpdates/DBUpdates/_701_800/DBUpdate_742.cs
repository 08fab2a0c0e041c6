namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the remote PD table in the remotePDs schema (step 706) with the columns that the later
    /// steps do not add (1150 Version, 2009 Hostname, 2014 LastHeartbeat, 2033 Status, 2088 and 2096
    /// the wall PD fields), and points the procedures of steps 707, 709 (739) and 710 at it; steps 1151
    /// to 2044 change the first two.
    /// </summary>
    [DBUpdateInformation(742, "Create the table [remotePDs].[RemotePDsTable] and alter its stored procedures CreateRemotePD, UpdateRemotePD and DeleteRemotePDsBySystem")]
    public class DBUpdate_742 : DBUpdateBase
    {
        private const string TABLE_REMOTE_PDS = @"CREATE TABLE [remotePDs].[RemotePDsTable] ([IDSystem] INT NOT NULL, [ID] INT NOT NULL, [IDExternal] VARCHAR(36) NULL, [Name] NVARCHAR(50) NULL, [Marking] NVARCHAR(25) NULL, [Type] TINYINT NOT NULL DEFAULT (0), [CLIQGroup] INT NOT NULL DEFAULT (0), [CLIQUID] INT NOT NULL DEFAULT (0), [MACAddress] NVARCHAR(17) NULL, [FirmwareVersionMajor] INT NOT NULL DEFAULT (0), [FirmwareVersionMinor] INT NOT NULL DEFAULT (0), [FirmwareVersionStamp] INT NOT NULL DEFAULT (0), CONSTRAINT [PK_RemotePDsTable] PRIMARY KEY ([IDSystem], [ID]))";

        private const string SP_CREATE_REMOTE_PD = @"ALTER PROCEDURE [remotePDs].[CreateRemotePD]
    @idSystem INT, @id INT, @idExternal VARCHAR(36), @name NVARCHAR(50), @marking NVARCHAR(25), @type TINYINT,
    @cliqGroup INT, @cliqUid INT, @macAddress NVARCHAR(17),
    @firmwareVersionMajor INT, @firmwareVersionMinor INT, @firmwareVersionStamp INT
AS
    INSERT INTO [remotePDs].[RemotePDsTable]
        ([IDSystem], [ID], [IDExternal], [Name], [Marking], [Type], [CLIQGroup], [CLIQUID], [MACAddress],
         [FirmwareVersionMajor], [FirmwareVersionMinor], [FirmwareVersionStamp])
    VALUES
        (@idSystem, @id, @idExternal, @name, @marking, @type, @cliqGroup, @cliqUid, @macAddress,
         @firmwareVersionMajor, @firmwareVersionMinor, @firmwareVersionStamp);";

        private const string SP_UPDATE_REMOTE_PD = @"ALTER PROCEDURE [remotePDs].[UpdateRemotePD]
    @idSystem INT, @id INT, @name NVARCHAR(50), @marking NVARCHAR(25), @cliqGroup INT, @cliqUid INT, @macAddress NVARCHAR(17),
    @firmwareVersionMajor INT, @firmwareVersionMinor INT, @firmwareVersionStamp INT
AS
    UPDATE [remotePDs].[RemotePDsTable] SET
        [Name] = @name, [Marking] = @marking, [CLIQGroup] = @cliqGroup, [CLIQUID] = @cliqUid, [MACAddress] = @macAddress,
        [FirmwareVersionMajor] = @firmwareVersionMajor, [FirmwareVersionMinor] = @firmwareVersionMinor, [FirmwareVersionStamp] = @firmwareVersionStamp
    WHERE [IDSystem] = @idSystem AND [ID] = @id;";

        private const string SP_DELETE_REMOTE_PDS_BY_SYSTEM = @"ALTER PROCEDURE [remotePDs].[DeleteRemotePDsBySystem]
    @idSystem INT
AS
    DELETE FROM [remotePDs].[RemotePDsTable] WHERE [IDSystem] = @idSystem;";

        public DBUpdate_742()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(TABLE_REMOTE_PDS).Execute();
            connection.CreateQuery(SP_CREATE_REMOTE_PD).Execute();
            connection.CreateQuery(SP_UPDATE_REMOTE_PD).Execute();
            connection.CreateQuery(SP_DELETE_REMOTE_PDS_BY_SYSTEM).Execute();
        }
    }
}
