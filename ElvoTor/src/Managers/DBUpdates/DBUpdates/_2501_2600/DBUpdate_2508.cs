using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2501_2600
{
    /// <summary>
    /// Sets the key line, key group, mechanical key, electronic key, C-Key and C-Key task procedures to
    /// the parameters the transceivers pass and the columns their field indexers read, and creates the
    /// ones no earlier update makes, and adds to the C-Key tasks table of update 499 the job and task
    /// mark they read. It runs after update 2504, the last that changes these tables. The C-Key task
    /// create procedure of update 503 tests a missing timestamp with IS NULL here, so a task created
    /// without one is stored and returned under the current time.
    /// </summary>
    [DBUpdateInformation(2508, "Change and create the stored procedures of the keys, C-Keys and C-Key tasks to the parameters and columns the program uses")]
    public class DBUpdate_2508 : DBUpdateBase
    {
        public DBUpdate_2508()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            foreach (string procedure in Procedures)
            {
                connection.CreateQuery(procedure).Execute();
            }
        }

        private static readonly string[] Procedures =
        {
            @"ALTER PROCEDURE [keyLines].[GetKeyLinesBySystem]
    @IDSys INT
AS
    SELECT [IDSystem], [ID], [IDExternal], [Name], [Marking], [AltMarking], [Notes], [CreationMode], [MechanicalKeyQty], [KeyGroupQty], ISNULL([Status], 0) AS [Status], [LinePosition]
    FROM [keyLines].[KeyLines]
    WHERE [IDSystem] = @IDSys
    ORDER BY [LinePosition], [ID];",

            @"ALTER PROCEDURE [keyLines].[CreateKeyLine]
    @IDSys INT, @ID INT, @IDExternal VARCHAR(36), @Name NVARCHAR(50), @Marking NVARCHAR(25), @AltMarking NVARCHAR(25),
    @MechanicalKeyQty INT, @KeyGroupQty INT, @Notes NVARCHAR(MAX), @CreationMode TINYINT, @Status TINYINT, @LinePosition INT
AS
    INSERT INTO [keyLines].[KeyLines]
        ([IDSystem], [ID], [IDExternal], [Name], [Marking], [AltMarking], [MechanicalKeyQty], [KeyGroupQty], [Notes], [CreationMode], [Status], [LinePosition])
    VALUES
        (@IDSys, @ID, @IDExternal, @Name, @Marking, @AltMarking, @MechanicalKeyQty, @KeyGroupQty, @Notes, @CreationMode, @Status, @LinePosition);",

            @"ALTER PROCEDURE [keyLines].[UpdateKeyLine]
    @IDSys INT, @ID INT, @Name NVARCHAR(50), @Marking NVARCHAR(25), @AltMarking NVARCHAR(25), @Notes NVARCHAR(MAX),
    @MechanicalKeyQty INT, @KeyGroupQty INT, @Status TINYINT, @LinePosition INT
AS
    UPDATE [keyLines].[KeyLines] SET
        [Name] = @Name, [Marking] = @Marking, [AltMarking] = @AltMarking, [Notes] = @Notes,
        [MechanicalKeyQty] = @MechanicalKeyQty, [KeyGroupQty] = @KeyGroupQty, [Status] = @Status,
        [LinePosition] = @LinePosition, [Updated] = SYSDATETIME()
    WHERE [IDSystem] = @IDSys AND [ID] = @ID;",

            @"ALTER PROCEDURE [keyLines].[DeleteKeyLinesBySystem]
    @IDSys INT
AS
    DELETE FROM [keyLines].[KeyLines] WHERE [IDSystem] = @IDSys;",

            @"CREATE PROCEDURE [keyLines].[DeleteKeyLine]
    @IDSys INT, @ID INT
AS
    DELETE FROM [keyLines].[KeyLines] WHERE [IDSystem] = @IDSys AND [ID] = @ID;",

            @"ALTER PROCEDURE [keyGroups].[GetKeyGroupsBySystem]
    @IDSystem INT
AS
    SELECT [IDSystem], [ID], [IDExternal], [IDKeyLine], [Name], [Notes], [ElectronicKeyQty], [CLIQGroup], CAST([CLIQFCode] AS TINYINT) AS [CLIQFCode], ISNULL([Status], 0) AS [Status], [GroupSIDWrong], [GroupPosition]
    FROM [keyGroups].[KeyGroups]
    WHERE [IDSystem] = @IDSystem
    ORDER BY [GroupPosition], [ID];",

            @"ALTER PROCEDURE [keyGroups].[CreateKeyGroup]
    @IDSystem INT, @ID INT, @IDExternal VARCHAR(36), @IDKeyLine INT, @Name NVARCHAR(50), @Notes NVARCHAR(MAX),
    @ElectronicKeyQty INT, @CLIQGroup INT, @CLIQFCode TINYINT, @Status TINYINT, @GroupSIDWrong BIT, @GroupPosition INT
AS
    INSERT INTO [keyGroups].[KeyGroups]
        ([IDSystem], [ID], [IDExternal], [IDKeyLine], [Name], [Notes], [ElectronicKeyQty], [CLIQGroup], [CLIQFCode], [Status], [GroupSIDWrong], [GroupPosition])
    VALUES
        (@IDSystem, @ID, @IDExternal, @IDKeyLine, @Name, @Notes, @ElectronicKeyQty, @CLIQGroup, @CLIQFCode, @Status, @GroupSIDWrong, @GroupPosition);",

            @"ALTER PROCEDURE [keyGroups].[UpdateKeyGroup]
    @IDSystem INT, @ID INT, @Name NVARCHAR(50), @Notes NVARCHAR(MAX), @ElectronicKeyQty INT, @CLIQGroup INT,
    @Status TINYINT, @GroupSIDWrong BIT, @GroupPosition INT, @IDKeyLine INT
AS
    UPDATE [keyGroups].[KeyGroups] SET
        [Name] = @Name, [Notes] = @Notes, [ElectronicKeyQty] = @ElectronicKeyQty, [CLIQGroup] = @CLIQGroup,
        [Status] = @Status, [GroupSIDWrong] = @GroupSIDWrong, [GroupPosition] = @GroupPosition, [IDKeyLine] = @IDKeyLine,
        [Updated] = SYSDATETIME()
    WHERE [IDSystem] = @IDSystem AND [ID] = @ID;",

            @"ALTER PROCEDURE [keyGroups].[DeleteKeyGroupsBySystem]
    @IDSystem INT
AS
    DELETE FROM [keyGroups].[KeyGroups] WHERE [IDSystem] = @IDSystem;",

            @"ALTER PROCEDURE [mechanicalKeys].[GetMechanicalKeysBySystem]
    @IDSystem INT
AS
    SELECT [IDSystem], [ID], [IDExternal], [IDKeyLine], [Name], [Marking], [AltMarking], [IDKeyHolder], [Notes], [CreationMode], [Status], [IDHandOut], [IDHandIn], [StatusChangedNotes]
    FROM [mechanicalKeys].[MechanicalKeys]
    WHERE [IDSystem] = @IDSystem;",

            @"ALTER PROCEDURE [mechanicalKeys].[CreateMechanicalKey]
    @IDSystem INT, @Id INT, @IDExternal VARCHAR(36), @IDKeyLine INT, @Name NVARCHAR(50), @Marking NVARCHAR(25), @AltMarking NVARCHAR(25),
    @Notes NVARCHAR(MAX), @CreationMode TINYINT, @Status TINYINT, @IDKeyHolder INT, @IDHandOut INT, @IDHandIn INT
AS
    INSERT INTO [mechanicalKeys].[MechanicalKeys]
        ([IDSystem], [ID], [IDExternal], [IDKeyLine], [Name], [Marking], [AltMarking], [Notes], [CreationMode], [Status], [IDKeyHolder], [IDHandOut], [IDHandIn])
    VALUES
        (@IDSystem, @Id, @IDExternal, @IDKeyLine, @Name, @Marking, @AltMarking, @Notes, @CreationMode, @Status, @IDKeyHolder, @IDHandOut, @IDHandIn);",

            @"ALTER PROCEDURE [mechanicalKeys].[UpdateMechanicalKey]
    @IDSystem INT, @Id INT, @IDKeyLine INT, @Name NVARCHAR(50), @Marking NVARCHAR(25), @AltMarking NVARCHAR(25), @Notes NVARCHAR(MAX),
    @Status TINYINT, @IDKeyHolder INT, @IDHandOut INT, @IDHandIn INT, @StatusChangedNotes NVARCHAR(256)
AS
    UPDATE [mechanicalKeys].[MechanicalKeys] SET
        [IDKeyLine] = @IDKeyLine, [Name] = @Name, [Marking] = @Marking, [AltMarking] = @AltMarking, [Notes] = @Notes,
        [Status] = @Status, [IDKeyHolder] = @IDKeyHolder, [IDHandOut] = @IDHandOut, [IDHandIn] = @IDHandIn,
        [StatusChangedNotes] = @StatusChangedNotes, [Updated] = SYSDATETIME()
    WHERE [IDSystem] = @IDSystem AND [ID] = @Id;",

            @"ALTER PROCEDURE [mechanicalKeys].[DeleteMechanicalKeysBySystem]
    @IDSystem INT
AS
    DELETE FROM [mechanicalKeys].[MechanicalKeys] WHERE [IDSystem] = @IDSystem;",

            @"CREATE PROCEDURE [mechanicalKeys].[CountMechanicalKeysByPerson]
    @PersonID INT, @IDSystem INT
AS
    SELECT COUNT(*) FROM [mechanicalKeys].[MechanicalKeys] WHERE [IDSystem] = @IDSystem AND [IDKeyHolder] = @PersonID;",

            @"CREATE PROCEDURE [mechanicalKeys].[DeleteMechanicalKey]
    @IDSystem INT, @IDKeyLine INT, @Id INT
AS
    DELETE FROM [mechanicalKeys].[MechanicalKeys] WHERE [IDSystem] = @IDSystem AND [IDKeyLine] = @IDKeyLine AND [ID] = @Id;",

            @"ALTER PROCEDURE [electronicKeys].[GetElectronicKeysBySystem]
    @idSystem INT
AS
    SELECT [IDSystem], [ID], [IDExternal], [IDKeyLine], [IDKeyGroup], [Name], [Marking], [AltMarking], [Notes], [DeviceType], [Status],
        [IDKeyHolder], [IDHandOut], [IDHandIn], [ASICVersion], [CLIQFCode], [CLIQGroup], [CLIQUID], [ProgrammedMode],
        [FirmwareVersionMajor], [FirmwareVersionMinor], [FirmwareVersionStamp], [ScheduleMode], [ScheduleData], [ValidityMode],
        [ValidityFrom], [ValidityTo], [DSTSummer], [DSTWinter], CAST([JobElementStatus] AS TINYINT) AS [JobElementStatus], [LastDSTUpdate],
        [StatusChangedNotes], [LastAuditTrailSavingDateTime], [ArticleNumber], [UseSchedule], ISNULL([LOALMaxSize], 0) AS [LOALMaxSize],
        [LastRemoteUpdate], [ScheduleMaxSize], [Revalidable], [EndRevalidation], [AutomaticAT],
        ISNULL([LOTMaxSize], 0) AS [LOTMaxSize], ISNULL([LOTCurrentSize], 0) AS [LOTCurrentSize]
    FROM [electronicKeys].[ElectronicKeys]
    WHERE [IDSystem] = @idSystem;",

            @"ALTER PROCEDURE [electronicKeys].[CreateElectronicKey]
    @idSystem INT, @id INT, @idExternal VARCHAR(36), @idKeyLine INT, @idKeyGroup INT,
    @name NVARCHAR(50), @marking NVARCHAR(25), @altMarking NVARCHAR(25), @notes NVARCHAR(MAX),
    @deviceType TINYINT, @eKeyStatus TINYINT, @idKeyHolder INT, @idHandOut INT, @idHandIn INT,
    @ASICVersion TINYINT, @CLIQFCode TINYINT, @CLIQGroup INT, @CLIQUID INT, @programmedMode TINYINT,
    @FWVersionMajor INT, @FWVersionMinor INT, @FWVersionStamp INT,
    @scheduleMode TINYINT, @scheduleData VARBINARY(MAX), @validityMode TINYINT, @validityFrom DATETIME, @validityTo DATETIME,
    @DSTSummer DATETIME, @DSTWinter DATETIME, @jobElementStatus TINYINT, @lastDSTUpdate DATETIME,
    @articleNumber NVARCHAR(50), @useSchedule BIT, @LOALMaxSize INT, @lastRemoteUpdate DATETIME, @scheduleMaxSize INT,
    @revalidable BIT, @endRevalidation DATETIME, @automaticAT BIT, @LOTMaxSize INT, @LOTCurrentSize INT
AS
    INSERT INTO [electronicKeys].[ElectronicKeys]
        ([IDSystem], [ID], [IDExternal], [IDKeyLine], [IDKeyGroup], [Name], [Marking], [AltMarking], [Notes],
         [DeviceType], [Status], [IDKeyHolder], [IDHandOut], [IDHandIn], [ASICVersion], [CLIQFCode], [CLIQGroup], [CLIQUID],
         [ProgrammedMode], [FirmwareVersionMajor], [FirmwareVersionMinor], [FirmwareVersionStamp],
         [ScheduleMode], [ScheduleData], [ValidityMode], [ValidityFrom], [ValidityTo], [DSTSummer], [DSTWinter],
         [JobElementStatus], [LastDSTUpdate], [ArticleNumber], [UseSchedule], [LOALMaxSize], [LastRemoteUpdate], [ScheduleMaxSize],
         [Revalidable], [EndRevalidation], [AutomaticAT], [LOTMaxSize], [LOTCurrentSize])
    VALUES
        (@idSystem, @id, @idExternal, @idKeyLine, @idKeyGroup, @name, @marking, @altMarking, @notes,
         @deviceType, @eKeyStatus, @idKeyHolder, @idHandOut, @idHandIn, @ASICVersion, @CLIQFCode, @CLIQGroup, @CLIQUID,
         @programmedMode, @FWVersionMajor, @FWVersionMinor, @FWVersionStamp,
         @scheduleMode, @scheduleData, @validityMode, @validityFrom, @validityTo, @DSTSummer, @DSTWinter,
         @jobElementStatus, @lastDSTUpdate, @articleNumber, @useSchedule, @LOALMaxSize, @lastRemoteUpdate, @scheduleMaxSize,
         @revalidable, @endRevalidation, @automaticAT, @LOTMaxSize, @LOTCurrentSize);",

            @"ALTER PROCEDURE [electronicKeys].[UpdateElectronicKey]
    @idSystem INT, @id INT, @name NVARCHAR(50), @marking NVARCHAR(25), @altMarking NVARCHAR(25), @notes NVARCHAR(MAX),
    @eKeyStatus TINYINT, @idKeyHolder INT, @idHandOut INT, @idHandIn INT, @idKeyGroup INT, @idKeyLine INT,
    @CLIQGroup INT, @CLIQUID INT, @ASICVersion TINYINT, @programmedMode TINYINT,
    @FWVersionMajor INT, @FWVersionMinor INT, @FWVersionStamp INT,
    @scheduleMode TINYINT, @scheduleData VARBINARY(MAX), @validityMode TINYINT, @validityFrom DATETIME, @validityTo DATETIME,
    @DSTSummer DATETIME, @DSTWinter DATETIME, @jobElementStatus TINYINT, @lastDSTUpdate DATETIME,
    @statusChangedNotes NVARCHAR(256), @useSchedule BIT, @lastAuditTrailSavingDateTime DATETIME,
    @articleNumber NVARCHAR(50), @LOALMaxSize INT, @lastRemoteUpdate DATETIME, @scheduleMaxSize INT,
    @revalidable BIT, @endRevalidation DATETIME, @automaticAT BIT, @LOTMaxSize INT, @LOTCurrentSize INT
AS
    UPDATE [electronicKeys].[ElectronicKeys] SET
        [Name] = @name, [Marking] = @marking, [AltMarking] = @altMarking, [Notes] = @notes,
        [Status] = @eKeyStatus, [IDKeyHolder] = @idKeyHolder, [IDHandOut] = @idHandOut, [IDHandIn] = @idHandIn,
        [IDKeyGroup] = @idKeyGroup, [IDKeyLine] = @idKeyLine, [CLIQGroup] = @CLIQGroup, [CLIQUID] = @CLIQUID,
        [ASICVersion] = @ASICVersion, [ProgrammedMode] = @programmedMode,
        [FirmwareVersionMajor] = @FWVersionMajor, [FirmwareVersionMinor] = @FWVersionMinor, [FirmwareVersionStamp] = @FWVersionStamp,
        [ScheduleMode] = @scheduleMode, [ScheduleData] = @scheduleData, [ValidityMode] = @validityMode,
        [ValidityFrom] = @validityFrom, [ValidityTo] = @validityTo, [DSTSummer] = @DSTSummer, [DSTWinter] = @DSTWinter,
        [JobElementStatus] = @jobElementStatus, [LastDSTUpdate] = @lastDSTUpdate, [StatusChangedNotes] = @statusChangedNotes,
        [UseSchedule] = @useSchedule, [LastAuditTrailSavingDateTime] = @lastAuditTrailSavingDateTime,
        [ArticleNumber] = @articleNumber, [LOALMaxSize] = @LOALMaxSize, [LastRemoteUpdate] = @lastRemoteUpdate,
        [ScheduleMaxSize] = @scheduleMaxSize, [Revalidable] = @revalidable, [EndRevalidation] = @endRevalidation,
        [AutomaticAT] = @automaticAT, [LOTMaxSize] = @LOTMaxSize, [LOTCurrentSize] = @LOTCurrentSize
    WHERE [IDSystem] = @idSystem AND [ID] = @id;",

            @"ALTER PROCEDURE [electronicKeys].[DeleteElectronicKeysBySystem]
    @idSystem INT
AS
    DELETE FROM [electronicKeys].[ElectronicKeys] WHERE [IDSystem] = @idSystem;",

            @"CREATE PROCEDURE [electronicKeys].[CountElectronicKeysByPerson]
    @idKeyHolder INT, @idSystem INT
AS
    SELECT CASE WHEN EXISTS (SELECT 1 FROM [electronicKeys].[ElectronicKeys] WHERE [IDSystem] = @idSystem AND [IDKeyHolder] = @idKeyHolder)
        THEN 1 ELSE 0 END;",

            @"CREATE PROCEDURE [electronicKeys].[UpdateRevalidationEnabledDefaultValue]
    @revalidable BIT, @endRevalidation DATETIME
AS
    UPDATE [electronicKeys].[ElectronicKeys] SET [Revalidable] = @revalidable, [EndRevalidation] = @endRevalidation;",

            @"CREATE PROCEDURE [cKeys].[GetCKeyByCLIQIdentity]
    @id_system INT, @cliq_group INT, @cliq_uid INT
AS
    SELECT [IDSystem], [ID], [Name], [Marking], [IDUser], [IDHandOut], [IDHandIn],
        [Type], [Status], [CLIQGroup], [CLIQUID], [ProgrammedMode], [Notes], [StatusChangedNotes], [IDExternal], [GroupSIDWrong],
        [TotalMemorySize], [UpgradeCylinderFirmwaresMode], [ListSizes], [ASICVersion],
        [FirmwareVersionMajor], [FirmwareVersionMinor], [FirmwareVersionStamp]
    FROM [cKeys].[CKeys]
    WHERE [IDSystem] = @id_system AND [CLIQGroup] = @cliq_group AND [CLIQUID] = @cliq_uid;",

            @"ALTER PROCEDURE [cKeys].[GetCKeyByID]
    @id_system INT, @id_c_key INT
AS
    SELECT [IDSystem], [ID], [Name], [Marking], [IDUser], [IDHandOut], [IDHandIn],
        [Type], [Status], [CLIQGroup], [CLIQUID], [ProgrammedMode], [Notes], [StatusChangedNotes], [IDExternal], [GroupSIDWrong],
        [TotalMemorySize], [UpgradeCylinderFirmwaresMode], [ListSizes], [ASICVersion],
        [FirmwareVersionMajor], [FirmwareVersionMinor], [FirmwareVersionStamp]
    FROM [cKeys].[CKeys]
    WHERE [IDSystem] = @id_system AND [ID] = @id_c_key;",

            @"ALTER PROCEDURE [cKeys].[CreateCKey]
    @id_system INT, @id INT, @id_external VARCHAR(36), @name NVARCHAR(50), @marking NVARCHAR(25), @id_user INT,
    @id_hand_out INT, @id_hand_in INT, @type TINYINT, @status TINYINT, @cliq_group INT, @cliq_uid INT,
    @programmed_mode TINYINT, @notes NVARCHAR(MAX), @group_sid_wrong BIT, @total_memory_size INT,
    @upgrade_cylinder_firmwares_mode BIT, @list_versions_sizes VARBINARY(MAX), @asic_version INT,
    @major_version INT, @minor_version INT, @stamp_version INT
AS
    INSERT INTO [cKeys].[CKeys]
        ([IDSystem], [ID], [IDExternal], [Name], [Marking], [IDUser], [IDHandOut], [IDHandIn], [Type], [Status],
         [CLIQGroup], [CLIQUID], [ProgrammedMode], [Notes], [GroupSIDWrong], [TotalMemorySize],
         [UpgradeCylinderFirmwaresMode], [ListSizes], [ASICVersion], [FirmwareVersionMajor], [FirmwareVersionMinor], [FirmwareVersionStamp])
    VALUES
        (@id_system, @id, @id_external, @name, @marking, @id_user, @id_hand_out, @id_hand_in, @type, @status,
         @cliq_group, @cliq_uid, @programmed_mode, @notes, @group_sid_wrong, @total_memory_size,
         @upgrade_cylinder_firmwares_mode, @list_versions_sizes, @asic_version, @major_version, @minor_version, @stamp_version);",

            @"ALTER PROCEDURE [cKeys].[UpdateCKey]
    @id_system INT, @id INT, @name NVARCHAR(50), @id_user INT, @id_hand_out INT, @id_hand_in INT,
    @status TINYINT, @type TINYINT, @notes NVARCHAR(MAX), @status_changed_notes NVARCHAR(MAX),
    @programmed_mode TINYINT, @group_sid_wrong BIT, @total_memory_size INT, @upgrade_cylinder_firmwares_mode BIT,
    @list_versions_sizes VARBINARY(MAX), @cliq_group INT, @cliq_uid INT,
    @asic_version INT, @major_version INT, @minor_version INT, @stamp_version INT
AS
    UPDATE [cKeys].[CKeys] SET
        [Name] = @name, [IDUser] = @id_user, [IDHandOut] = @id_hand_out, [IDHandIn] = @id_hand_in,
        [Status] = @status, [Type] = @type, [Notes] = @notes, [StatusChangedNotes] = @status_changed_notes,
        [ProgrammedMode] = @programmed_mode, [GroupSIDWrong] = @group_sid_wrong, [TotalMemorySize] = @total_memory_size,
        [UpgradeCylinderFirmwaresMode] = @upgrade_cylinder_firmwares_mode, [ListSizes] = @list_versions_sizes,
        [CLIQGroup] = @cliq_group, [CLIQUID] = @cliq_uid, [ASICVersion] = @asic_version,
        [FirmwareVersionMajor] = @major_version, [FirmwareVersionMinor] = @minor_version, [FirmwareVersionStamp] = @stamp_version
    WHERE [IDSystem] = @id_system AND [ID] = @id;",

            @"CREATE PROCEDURE [cKeys].[DeleteCKeysBySystem]
    @id_system INT
AS
    DELETE FROM [cKeys].[CKeys] WHERE [IDSystem] = @id_system;",

            @"CREATE PROCEDURE [cKeys].[CountCKeysByUser]
    @id_user INT, @id_system INT
AS
    SELECT CASE WHEN EXISTS (SELECT 1 FROM [cKeys].[CKeys] WHERE [IDSystem] = @id_system AND [IDUser] = @id_user)
        THEN 1 ELSE 0 END;",

            @"ALTER TABLE [cKeyTasks].[CKeyTasks] ADD [IDJob] INTEGER NOT NULL DEFAULT 0, [TaskMark] INTEGER NOT NULL DEFAULT 0;",

            @"CREATE PROCEDURE [cKeyTasks].[GetCKeyTasksBySystem]
    @IDSystem INT
AS
    SELECT [IDSystem], [IDJob], [TaskMark] FROM [cKeyTasks].[CKeyTasks] WHERE [IDSystem] = @IDSystem;",

            @"CREATE PROCEDURE [cKeyTasks].[GetCKeyTasksByJob]
    @IDSystem INT, @IDJob INT
AS
    SELECT [IDSystem], [IDJob], [TaskMark] FROM [cKeyTasks].[CKeyTasks] WHERE [IDSystem] = @IDSystem AND [IDJob] = @IDJob;",

            @"CREATE PROCEDURE [cKeyTasks].[CreateCKeyTask]
    @IDSystem INT, @IDJob INT, @TaskMark INT
AS
    INSERT INTO [cKeyTasks].[CKeyTasks]
        ([IDSystem], [IDSender], [SenderName], [IDCKey], [CKeyName], [Timestamp], [Note], [State], [Key], [IDJob], [TaskMark])
    VALUES
        (@IDSystem, 0, '', 0, '', GETDATE(), '', 0, CONVERT(CHAR(36), NEWID()), @IDJob, @TaskMark);",

            @"ALTER PROCEDURE [dbo].[cKeyTasks_CreateCKeyTask]
    @fnSystemID INT, @fnUserID INT, @fcUserName NVARCHAR(25), @fcUserLastName NVARCHAR(50), @fnKeyID INT, @fcKeyName NVARCHAR(20),
    @fnJobID INT, @fnCKeyTaskType INT, @fnStatus INT, @fnJobOrderID INT = 1, @fdTimestamp DATETIME = NULL,
    @fnQuantityCylinders INT = 0, @fnExported SMALLINT = 0
AS
BEGIN
    SET NOCOUNT ON;

    IF @fdTimestamp IS NULL
        SET @fdTimestamp = GETDATE();

    INSERT INTO [cKeyTasks].[CurrentProject] (fnSystemID, fnUserID, fcUserName, fcUserLastName, fnKeyID, fcKeyName, fnJobID, fndTimestamp, fnCKeyTaskType, fnStatus, fnJobOrderID, fnQuantityCylinders, fnExported)
    VALUES (@fnSystemID, @fnUserID, @fcUserName, @fcUserLastName, @fnKeyID, @fcKeyName, @fnJobID, @fdTimestamp, @fnCKeyTaskType, @fnStatus, @fnJobOrderID, @fnQuantityCylinders, @fnExported);

    SELECT * FROM [cKeyTasks].[CurrentProject] WHERE fndTimestamp = @fdTimestamp AND fnSystemID = @fnSystemID AND fnUserID = @fnUserID;
END",

            @"CREATE PROCEDURE [cKeyTasks].[DeleteCKeyTasksByJob]
    @IDSystem INT, @IDJob INT
AS
    DELETE FROM [cKeyTasks].[CKeyTasks] WHERE [IDSystem] = @IDSystem AND [IDJob] = @IDJob;",

            @"CREATE PROCEDURE [cKeyTasks].[DeleteCKeyTasksBySystem]
    @IDSystem INT
AS
    DELETE FROM [cKeyTasks].[CKeyTasks] WHERE [IDSystem] = @IDSystem;"
        };
    }
}
