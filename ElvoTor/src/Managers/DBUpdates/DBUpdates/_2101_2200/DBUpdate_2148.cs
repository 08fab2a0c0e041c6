namespace ElvoTor.Managers.DBUpdates.DBUpdates._2101_2200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the procedures that steps 2150 to 2152 execute: they add the AutomaticAT column to the
    /// electronic keys table and make CreateElectronicKey and UpdateElectronicKey write it.
    /// </summary>
    [DBUpdateInformation(2148, "Create the stored procedures that steps 2150 to 2152 run on the electronic keys")]
    public class DBUpdate_2148 : DBUpdateBase
    {
        private const string SP_ADD_COLUMN_AUTOMATIC_AT = @"CREATE PROCEDURE [electronicKeys].[AddColumn__AutomaticAT] AS
    ALTER TABLE [electronicKeys].[ElectronicKeys] ADD [AutomaticAT] BIT NOT NULL DEFAULT(0);";

        private const string SP_CHANGE_CREATE_ELECTRONIC_KEY = @"CREATE PROCEDURE [electronicKeys].[ChangeStoredProcedure__CreateElectronicKey] AS
    EXEC(N'ALTER PROCEDURE [electronicKeys].[CreateElectronicKey] @idSystem INT, @id INT, @idExternal VARCHAR(36), @idKeyLine INT, @idKeyGroup INT, @name NVARCHAR(50), @marking NVARCHAR(25), @altMarking NVARCHAR(25), @notes NVARCHAR(MAX), @deviceType TINYINT, @eKeyStatus TINYINT, @idKeyHolder INT, @idHandOut INT, @idHandIn INT, @ASICVersion TINYINT, @CLIQFCode TINYINT, @CLIQGroup INT, @CLIQUID INT, @programmedMode TINYINT, @FWVersionMajor INT, @FWVersionMinor INT, @FWVersionStamp INT, @scheduleMode TINYINT, @scheduleData VARBINARY(MAX), @validityMode TINYINT, @validityFrom DATETIME, @validityTo DATETIME, @DSTSummer DATETIME, @DSTWinter DATETIME, @jobElementStatus TINYINT, @lastDSTUpdate DATETIME, @articleNumber NVARCHAR(50), @useSchedule BIT, @LOALMaxSize INT, @lastRemoteUpdate DATETIME, @scheduleMaxSize INT, @automaticAT BIT AS INSERT INTO [electronicKeys].[ElectronicKeys] ([IDSystem], [ID], [IDExternal], [IDKeyLine], [IDKeyGroup], [Name], [Marking], [AltMarking], [Notes], [DeviceType], [Status], [IDKeyHolder], [IDHandOut], [IDHandIn], [ASICVersion], [CLIQFCode], [CLIQGroup], [CLIQUID], [ProgrammedMode], [FirmwareVersionMajor], [FirmwareVersionMinor], [FirmwareVersionStamp], [ScheduleMode], [ScheduleData], [ValidityMode], [ValidityFrom], [ValidityTo], [DSTSummer], [DSTWinter], [JobElementStatus], [LastDSTUpdate], [ArticleNumber], [UseSchedule], [LOALMaxSize], [LastRemoteUpdate], [ScheduleMaxSize], [AutomaticAT]) VALUES (@idSystem, @id, @idExternal, @idKeyLine, @idKeyGroup, @name, @marking, @altMarking, @notes, @deviceType, @eKeyStatus, @idKeyHolder, @idHandOut, @idHandIn, @ASICVersion, @CLIQFCode, @CLIQGroup, @CLIQUID, @programmedMode, @FWVersionMajor, @FWVersionMinor, @FWVersionStamp, @scheduleMode, @scheduleData, @validityMode, @validityFrom, @validityTo, @DSTSummer, @DSTWinter, @jobElementStatus, @lastDSTUpdate, @articleNumber, @useSchedule, @LOALMaxSize, @lastRemoteUpdate, @scheduleMaxSize, @automaticAT);')";

        private const string SP_CHANGE_UPDATE_ELECTRONIC_KEY = @"CREATE PROCEDURE [electronicKeys].[ChangeStoredProcedure__UpdateElectronicKey] AS
    EXEC(N'ALTER PROCEDURE [electronicKeys].[UpdateElectronicKey] @idSystem INT, @id INT, @name NVARCHAR(50), @marking NVARCHAR(25), @altMarking NVARCHAR(25), @notes NVARCHAR(MAX), @eKeyStatus TINYINT, @idKeyHolder INT, @idHandOut INT, @idHandIn INT, @idKeyGroup INT, @idKeyLine INT, @CLIQGroup INT, @CLIQUID INT, @ASICVersion TINYINT, @programmedMode TINYINT, @FWVersionMajor INT, @FWVersionMinor INT, @FWVersionStamp INT, @scheduleMode TINYINT, @scheduleData VARBINARY(MAX), @validityMode TINYINT, @validityFrom DATETIME, @validityTo DATETIME, @DSTSummer DATETIME, @DSTWinter DATETIME, @jobElementStatus TINYINT, @lastDSTUpdate DATETIME, @statusChangedNotes NVARCHAR(256), @useSchedule BIT, @lastAuditTrailSavingDateTime DATETIME, @articleNumber NVARCHAR(50), @LOALMaxSize INT, @lastRemoteUpdate DATETIME, @scheduleMaxSize INT, @automaticAT BIT AS UPDATE [electronicKeys].[ElectronicKeys] SET [Name] = @name, [Marking] = @marking, [AltMarking] = @altMarking, [Notes] = @notes, [Status] = @eKeyStatus, [IDKeyHolder] = @idKeyHolder, [IDHandOut] = @idHandOut, [IDHandIn] = @idHandIn, [IDKeyGroup] = @idKeyGroup, [IDKeyLine] = @idKeyLine, [CLIQGroup] = @CLIQGroup, [CLIQUID] = @CLIQUID, [ASICVersion] = @ASICVersion, [ProgrammedMode] = @programmedMode, [FirmwareVersionMajor] = @FWVersionMajor, [FirmwareVersionMinor] = @FWVersionMinor, [FirmwareVersionStamp] = @FWVersionStamp, [ScheduleMode] = @scheduleMode, [ScheduleData] = @scheduleData, [ValidityMode] = @validityMode, [ValidityFrom] = @validityFrom, [ValidityTo] = @validityTo, [DSTSummer] = @DSTSummer, [DSTWinter] = @DSTWinter, [JobElementStatus] = @jobElementStatus, [LastDSTUpdate] = @lastDSTUpdate, [StatusChangedNotes] = @statusChangedNotes, [UseSchedule] = @useSchedule, [LastAuditTrailSavingDateTime] = @lastAuditTrailSavingDateTime, [ArticleNumber] = @articleNumber, [LOALMaxSize] = @LOALMaxSize, [LastRemoteUpdate] = @lastRemoteUpdate, [ScheduleMaxSize] = @scheduleMaxSize, [AutomaticAT] = @automaticAT WHERE [IDSystem] = @idSystem AND [ID] = @id;')";

        public DBUpdate_2148()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SP_ADD_COLUMN_AUTOMATIC_AT).Execute();
            connection.CreateQuery(SP_CHANGE_CREATE_ELECTRONIC_KEY).Execute();
            connection.CreateQuery(SP_CHANGE_UPDATE_ELECTRONIC_KEY).Execute();
        }
    }
}
