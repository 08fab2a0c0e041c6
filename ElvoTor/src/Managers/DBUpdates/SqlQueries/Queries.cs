// SQL texts that the DB updates 2026 to 2047 run (controllers, controller task notifications, remote PDs, electronic keys, user configuration, configuration, AES system keys).
namespace ElvoTor.Managers.DBUpdates.SqlQueries
{
    internal static class Queries
    {
        internal const string dbupdate_stored_procedures_2026 = @"ALTER PROCEDURE [controllerTaskReceivedNotifications].[CreateControllerTaskReceivedNotification]
    @IDSystem INT, @IDKey INT, @Status TINYINT, @DateOfExecution DATETIME, @JobType TINYINT, @Result TINYINT
AS
    INSERT INTO [controllerTaskReceivedNotifications].[ControllerTaskReceivedNotifications]
        ([IDSystem], [IDKey], [Status], [DateOfExecution], [JobType], [Result])
    VALUES
        (@IDSystem, @IDKey, @Status, @DateOfExecution, @JobType, @Result);";

        internal const string dbupdate_controllers_2027 = @"ALTER TABLE [dbo].[Controllers] ADD [UseCustomIP] BIT NOT NULL DEFAULT (0);";

        // [Id] is an identity column (update 2001), so @IDController is taken but not inserted here; update 2430 stores it in a column of its own.
        internal const string dbupdate_stored_procedures_2028 = @"ALTER PROCEDURE [controllers].[CreateController]
    @IDSystem INT, @IDController INT, @Name NVARCHAR(50), @Marking NVARCHAR(50), @IPAddress NVARCHAR(30), @Port NVARCHAR(10),
    @LastHeartbeat DATETIME, @UseCustomIP BIT
AS
    INSERT INTO [dbo].[Controllers]
        ([SystemId], [Name], [Marking], [IPAddress], [Port], [LastHeartbeat], [UseCustomIP])
    VALUES
        (@IDSystem, @Name, @Marking, @IPAddress, @Port, @LastHeartbeat, @UseCustomIP);";

        internal const string dbupdate_stored_procedures_2029 = @"ALTER PROCEDURE [controllers].[UpdateController]
    @IDSystem INT, @IDController INT, @Name NVARCHAR(50), @Marking NVARCHAR(50), @IPAddress NVARCHAR(30), @Port NVARCHAR(10),
    @LastHeartbeat DATETIME, @UseCustomIP BIT
AS
    UPDATE [dbo].[Controllers] SET
        [Name] = @Name, [Marking] = @Marking, [IPAddress] = @IPAddress, [Port] = @Port,
        [LastHeartbeat] = @LastHeartbeat, [UseCustomIP] = @UseCustomIP
    WHERE [Id] = @IDController AND [SystemId] = @IDSystem;";

        internal const string dbupdate_electronicKeys_2030 = @"ALTER TABLE [electronicKeys].[ElectronicKeys] ADD [LastRemoteUpdate] DATETIME NULL;";

        internal const string dbupdate_stored_procedures_2031 = @"ALTER PROCEDURE [electronicKeys].[CreateElectronicKey]
    @idSystem INT, @id INT, @idExternal VARCHAR(36), @idKeyLine INT, @idKeyGroup INT,
    @name NVARCHAR(50), @marking NVARCHAR(25), @altMarking NVARCHAR(25), @notes NVARCHAR(MAX),
    @deviceType TINYINT, @eKeyStatus TINYINT, @idKeyHolder INT, @idHandOut INT, @idHandIn INT,
    @ASICVersion TINYINT, @CLIQFCode TINYINT, @CLIQGroup INT, @CLIQUID INT, @programmedMode TINYINT,
    @FWVersionMajor INT, @FWVersionMinor INT, @FWVersionStamp INT,
    @scheduleMode TINYINT, @scheduleData VARBINARY(MAX), @validityMode TINYINT, @validityFrom DATETIME, @validityTo DATETIME,
    @DSTSummer DATETIME, @DSTWinter DATETIME, @jobElementStatus TINYINT, @lastDSTUpdate DATETIME,
    @articleNumber NVARCHAR(50), @useSchedule BIT, @LOALMaxSize INT, @lastRemoteUpdate DATETIME
AS
    INSERT INTO [electronicKeys].[ElectronicKeys]
        ([IDSystem], [ID], [IDExternal], [IDKeyLine], [IDKeyGroup], [Name], [Marking], [AltMarking], [Notes],
         [DeviceType], [Status], [IDKeyHolder], [IDHandOut], [IDHandIn], [ASICVersion], [CLIQFCode], [CLIQGroup], [CLIQUID],
         [ProgrammedMode], [FirmwareVersionMajor], [FirmwareVersionMinor], [FirmwareVersionStamp],
         [ScheduleMode], [ScheduleData], [ValidityMode], [ValidityFrom], [ValidityTo], [DSTSummer], [DSTWinter],
         [JobElementStatus], [LastDSTUpdate], [ArticleNumber], [UseSchedule], [LOALMaxSize], [LastRemoteUpdate])
    VALUES
        (@idSystem, @id, @idExternal, @idKeyLine, @idKeyGroup, @name, @marking, @altMarking, @notes,
         @deviceType, @eKeyStatus, @idKeyHolder, @idHandOut, @idHandIn, @ASICVersion, @CLIQFCode, @CLIQGroup, @CLIQUID,
         @programmedMode, @FWVersionMajor, @FWVersionMinor, @FWVersionStamp,
         @scheduleMode, @scheduleData, @validityMode, @validityFrom, @validityTo, @DSTSummer, @DSTWinter,
         @jobElementStatus, @lastDSTUpdate, @articleNumber, @useSchedule, @LOALMaxSize, @lastRemoteUpdate);";

        internal const string dbupdate_stored_procedures_2032 = @"ALTER PROCEDURE [electronicKeys].[UpdateElectronicKey]
    @idSystem INT, @id INT, @name NVARCHAR(50), @marking NVARCHAR(25), @altMarking NVARCHAR(25), @notes NVARCHAR(MAX),
    @eKeyStatus TINYINT, @idKeyHolder INT, @idHandOut INT, @idHandIn INT, @idKeyGroup INT, @idKeyLine INT,
    @CLIQGroup INT, @CLIQUID INT, @ASICVersion TINYINT, @programmedMode TINYINT,
    @FWVersionMajor INT, @FWVersionMinor INT, @FWVersionStamp INT,
    @scheduleMode TINYINT, @scheduleData VARBINARY(MAX), @validityMode TINYINT, @validityFrom DATETIME, @validityTo DATETIME,
    @DSTSummer DATETIME, @DSTWinter DATETIME, @jobElementStatus TINYINT, @lastDSTUpdate DATETIME,
    @statusChangedNotes NVARCHAR(256), @useSchedule BIT, @lastAuditTrailSavingDateTime DATETIME,
    @articleNumber NVARCHAR(50), @LOALMaxSize INT, @lastRemoteUpdate DATETIME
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
        [ArticleNumber] = @articleNumber, [LOALMaxSize] = @LOALMaxSize, [LastRemoteUpdate] = @lastRemoteUpdate
    WHERE [IDSystem] = @idSystem AND [ID] = @id;";

        internal const string dbupdate_remotePDs_2033 = @"ALTER TABLE [remotePDs].[RemotePDsTable] ADD [Status] TINYINT NOT NULL DEFAULT (0);";

        internal const string dbupdate_remotePDs_statusview_2033 = @"CREATE VIEW [remotePDs].[vw_RemotePDsStatus] AS
    SELECT [IDSystem], [ID], [Status] FROM [remotePDs].[RemotePDsTable];";

        internal const string dbupdate_stored_procedures_2034 = @"ALTER PROCEDURE [remotePDs].[UpdateRemotePD]
    @idSystem INT, @id INT, @name NVARCHAR(50), @marking NVARCHAR(25), @cliqGroup INT, @cliqUid INT, @macAddress NVARCHAR(17),
    @firmwareVersionMajor INT, @firmwareVersionMinor INT, @firmwareVersionStamp INT,
    @hostname NVARCHAR(63), @lastHeartbeat DATETIME, @status TINYINT
AS
    UPDATE [remotePDs].[RemotePDsTable] SET
        [Name] = @name, [Marking] = @marking, [CLIQGroup] = @cliqGroup, [CLIQUID] = @cliqUid, [MACAddress] = @macAddress,
        [FirmwareVersionMajor] = @firmwareVersionMajor, [FirmwareVersionMinor] = @firmwareVersionMinor, [FirmwareVersionStamp] = @firmwareVersionStamp,
        [Hostname] = @hostname, [LastHeartbeat] = @lastHeartbeat, [Status] = @status
    WHERE [IDSystem] = @idSystem AND [ID] = @id;";

        internal const string dbupdate_stored_procedures_2035 = @"ALTER PROCEDURE [remotePDs].[CreateRemotePD]
    @idSystem INT, @id INT, @idExternal VARCHAR(36), @name NVARCHAR(50), @marking NVARCHAR(25), @type TINYINT,
    @cliqGroup INT, @cliqUid INT, @macAddress NVARCHAR(17),
    @firmwareVersionMajor INT, @firmwareVersionMinor INT, @firmwareVersionStamp INT,
    @hostname NVARCHAR(63), @lastHeartbeat DATETIME, @status TINYINT
AS
    INSERT INTO [remotePDs].[RemotePDsTable]
        ([IDSystem], [ID], [IDExternal], [Name], [Marking], [Type], [CLIQGroup], [CLIQUID], [MACAddress],
         [FirmwareVersionMajor], [FirmwareVersionMinor], [FirmwareVersionStamp], [Hostname], [LastHeartbeat], [Status])
    VALUES
        (@idSystem, @id, @idExternal, @name, @marking, @type, @cliqGroup, @cliqUid, @macAddress,
         @firmwareVersionMajor, @firmwareVersionMinor, @firmwareVersionStamp, @hostname, @lastHeartbeat, @status);";

        internal const string dbupdate_userConfiguration_2036 = @"ALTER TABLE [userConfiguration].[UserConfiguration] ADD [RemoteListShowAll] BIT NOT NULL DEFAULT (0);";

        internal const string dbupdate_stored_procedures_2037 = @"ALTER PROCEDURE [userConfiguration].[CreateUserConfiguration]
    @idSystem INT, @idUser INT,
    @LockchartHeaderExpanded BIT, @LockchartSplitterLeft FLOAT, @LockchartSplitterTop FLOAT, @LockchartZoomValue INT, @LockchartFlipped BIT,
    @CKeysLockchartHeaderExpanded BIT, @CKeysLockchartSplitterLeft FLOAT, @CKeysLockchartSplitterTop FLOAT, @CKeysLockchartZoomValue INT, @CKeysLockchartFlipped BIT,
    @ListsKeyListShowAll BIT, @ListsCylinderListShowAll BIT, @ListsLockchartShowAll BIT, @ListsLockchartShowOnlyElectronic BIT,
    @ListsPersonListShowAll BIT, @ListsRemoteListShowAll BIT
AS
    INSERT INTO [userConfiguration].[UserConfiguration]
        ([IDSystem], [IDUser], [HeaderExpanded], [SplitterLeft], [SplitterTop], [ZoomValue], [Flipped],
         [CKeysLockchartHeaderExpanded], [CKeysLockchartSplitterLeft], [CKeysLockchartSplitterTop], [CKeysLockchartZoomValue], [CKeysLockchartFlipped],
         [KeyListShowAll], [CylinderListShowAll], [LockchartShowAll], [LockchartShowOnlyElectronic], [PersonListShowAll], [RemoteListShowAll])
    VALUES
        (@idSystem, @idUser, @LockchartHeaderExpanded, @LockchartSplitterLeft, @LockchartSplitterTop, @LockchartZoomValue, @LockchartFlipped,
         @CKeysLockchartHeaderExpanded, @CKeysLockchartSplitterLeft, @CKeysLockchartSplitterTop, @CKeysLockchartZoomValue, @CKeysLockchartFlipped,
         @ListsKeyListShowAll, @ListsCylinderListShowAll, @ListsLockchartShowAll, @ListsLockchartShowOnlyElectronic, @ListsPersonListShowAll, @ListsRemoteListShowAll);";

        internal const string dbupdate_stored_procedures_2038 = @"ALTER PROCEDURE [userConfiguration].[UpdateUserConfiguration]
    @idSystem INT, @idUser INT,
    @LockchartHeaderExpanded BIT, @LockchartSplitterLeft FLOAT, @LockchartSplitterTop FLOAT, @LockchartZoomValue INT, @LockchartFlipped BIT,
    @CKeysLockchartHeaderExpanded BIT, @CKeysLockchartSplitterLeft FLOAT, @CKeysLockchartSplitterTop FLOAT, @CKeysLockchartZoomValue INT, @CKeysLockchartFlipped BIT,
    @ListsKeyListShowAll BIT, @ListsCylinderListShowAll BIT, @ListsLockchartShowAll BIT, @ListsLockchartShowOnlyElectronic BIT,
    @ListsPersonListShowAll BIT, @ListsRemoteListShowAll BIT
AS
    UPDATE [userConfiguration].[UserConfiguration] SET
        [HeaderExpanded] = @LockchartHeaderExpanded, [SplitterLeft] = @LockchartSplitterLeft, [SplitterTop] = @LockchartSplitterTop,
        [ZoomValue] = @LockchartZoomValue, [Flipped] = @LockchartFlipped,
        [CKeysLockchartHeaderExpanded] = @CKeysLockchartHeaderExpanded, [CKeysLockchartSplitterLeft] = @CKeysLockchartSplitterLeft,
        [CKeysLockchartSplitterTop] = @CKeysLockchartSplitterTop, [CKeysLockchartZoomValue] = @CKeysLockchartZoomValue,
        [CKeysLockchartFlipped] = @CKeysLockchartFlipped,
        [KeyListShowAll] = @ListsKeyListShowAll, [CylinderListShowAll] = @ListsCylinderListShowAll, [LockchartShowAll] = @ListsLockchartShowAll,
        [LockchartShowOnlyElectronic] = @ListsLockchartShowOnlyElectronic, [PersonListShowAll] = @ListsPersonListShowAll,
        [RemoteListShowAll] = @ListsRemoteListShowAll
    WHERE [IDSystem] = @idSystem AND [IDUser] = @idUser;";

        internal const string dbupdate_configuration_2039 = @"ALTER TABLE [configuration].[Configuration] ADD [GenericServerThumbprint] NVARCHAR(64) NULL, [SystemServerThumbprint] NVARCHAR(64) NULL;";

        internal const string dbupdate_stored_procedures_2040 = @"ALTER PROCEDURE [configuration].[CreateConfiguration]
    @NAME NVARCHAR(50), @ADDRESS NVARCHAR(50), @ZIPCODE NVARCHAR(10), @CITY NVARCHAR(30), @PROVINCE NVARCHAR(30),
    @COUNTRY NVARCHAR(30), @PHONE NVARCHAR(35), @EMAIL NVARCHAR(100), @LOGO VARBINARY(MAX), @AA_CODE TINYINT,
    @TIME_FORMAT TINYINT, @DATE_FORMAT TINYINT, @HAND_IN_DEFAULT_DAYS INT, @EMPLOYEE_VALIDITY_DEFAULT_DAYS INT, @ALLOW_USER_TO_CONFIGURE_DST BIT,
    @NOTIFY_OVERDUE_KEYS BIT, @NOTIFY_OVERDUE_EMPLOYEES BIT, @NOTIFY_OVERDUE_VISITORS BIT,
    @ALLOW_EDITING_ALTERNATIVE_MARKINGS BIT, @FORCE_TO_APPLY_DYNAMIC_KEY_CHANGES_MANUALLY BIT,
    @NOTIFY_BACKUP_REMINDERS BIT, @BACKUP_REMINDERS VARBINARY(MAX), @LAST_BACKUP_REMINDERS_GENERATED_DATETIME DATETIME,
    @AUTOMATICALLY_DELETE_AUDITTRAILS BIT, @DAYS_TO_DELETE_AUDITTRAILS INT, @FORCE_CKEY_PIN_AFTER_IDLE BIT, @IDLE_TIME INT,
    @AUTOMATICALLY_DELETE_LOG_FILES BIT, @DAYS_TO_DELETE_LOG_FILES INT, @DB_LICENSE_CUSTOM_LOCKID VARBINARY(MAX) = NULL,
    @AUTOMATICALLY_DELETE_EVENTS BIT, @DAYS_TO_DELETE_EVENTS INT,
    @DEFAULT_KEY_VALIDITY_MODE TINYINT, @USE_SCHEDULE_WHEN_DEFAULT_KEY_VALIDITY_ALWAYS BIT,
    @BACKUP_PATH NVARCHAR(MAX), @LAST_COM_PORT NVARCHAR(MAX), @LICENSED_MKS NVARCHAR(MAX),
    @HEARTBEAT_TIME INT, @ENABLE_OFFLINE_SETTINGS BIT, @OFFLINE_REVALIDATIONS_PER_KEY INT, @OFFLINE_REVALIDATION_PERIOD INT,
    @GENERIC_SERVER_THUMBPRINT NVARCHAR(64), @SYSTEM_SERVER_THUMBPRINT NVARCHAR(64)
AS
    INSERT INTO [configuration].[Configuration]
        ([CompanyDataName], [CompanyDataAddress], [CompanyDataZipCode], [CompanyDataCity], [CompanyDataProvince],
         [CompanyDataCountry], [CompanyDataPhone], [CompanyDataEmail], [CompanyDataLogo], [AACode],
         [TimeFormat], [DateFormat], [HandInDefaultDays], [EmployeeValidityDefaultDays], [AllowUserConfigureDST],
         [NotifyOverdueKeys], [NotifyOverdueEmployees], [NotifyOverdueVisitors],
         [AllowEditingAltMarkings], [ForceToApplyDynamicKeyChangesManually],
         [NotifyBackupReminders], [BackupScheduleData], [LastBackupRemindersGeneratedDateTime],
         [AutomaticallyDeleteAuditTrails], [DaysToResetAuditTrails], [ForceCKeyPinAfterIdle], [ForceCKeyPinIdleTime],
         [AutomaticallyDeleteLogFiles], [DaysToDeleteLogFiles], [CustomLockID],
         [AutomaticallyDeleteEvents], [DaysToDeleteEvents],
         [DefaultKeyValidityMode], [UseScheduleWhenDefaultKeyValidityAlways],
         [BackupPath], [LastCOMPort], [LicensedMKS],
         [HeartbeatTime], [EnableOfflineSettings], [OfflineRevalidationsPerKey], [OfflineRevalidationPeriod],
         [GenericServerThumbprint], [SystemServerThumbprint])
    VALUES
        (@NAME, @ADDRESS, @ZIPCODE, @CITY, @PROVINCE,
         @COUNTRY, @PHONE, @EMAIL, @LOGO, @AA_CODE,
         @TIME_FORMAT, @DATE_FORMAT, @HAND_IN_DEFAULT_DAYS, @EMPLOYEE_VALIDITY_DEFAULT_DAYS, @ALLOW_USER_TO_CONFIGURE_DST,
         @NOTIFY_OVERDUE_KEYS, @NOTIFY_OVERDUE_EMPLOYEES, @NOTIFY_OVERDUE_VISITORS,
         @ALLOW_EDITING_ALTERNATIVE_MARKINGS, @FORCE_TO_APPLY_DYNAMIC_KEY_CHANGES_MANUALLY,
         @NOTIFY_BACKUP_REMINDERS, @BACKUP_REMINDERS, @LAST_BACKUP_REMINDERS_GENERATED_DATETIME,
         @AUTOMATICALLY_DELETE_AUDITTRAILS, @DAYS_TO_DELETE_AUDITTRAILS, @FORCE_CKEY_PIN_AFTER_IDLE, @IDLE_TIME,
         @AUTOMATICALLY_DELETE_LOG_FILES, @DAYS_TO_DELETE_LOG_FILES, @DB_LICENSE_CUSTOM_LOCKID,
         @AUTOMATICALLY_DELETE_EVENTS, @DAYS_TO_DELETE_EVENTS,
         @DEFAULT_KEY_VALIDITY_MODE, @USE_SCHEDULE_WHEN_DEFAULT_KEY_VALIDITY_ALWAYS,
         @BACKUP_PATH, @LAST_COM_PORT, @LICENSED_MKS,
         @HEARTBEAT_TIME, @ENABLE_OFFLINE_SETTINGS, @OFFLINE_REVALIDATIONS_PER_KEY, @OFFLINE_REVALIDATION_PERIOD,
         @GENERIC_SERVER_THUMBPRINT, @SYSTEM_SERVER_THUMBPRINT);";

        internal const string dbupdate_stored_procedures_update_2040 = @"ALTER PROCEDURE [configuration].[UpdateConfiguration]
    @NAME NVARCHAR(50), @ADDRESS NVARCHAR(50), @ZIPCODE NVARCHAR(10), @CITY NVARCHAR(30), @PROVINCE NVARCHAR(30),
    @COUNTRY NVARCHAR(30), @PHONE NVARCHAR(35), @EMAIL NVARCHAR(100), @LOGO VARBINARY(MAX), @AA_CODE TINYINT,
    @TIME_FORMAT TINYINT, @DATE_FORMAT TINYINT, @HAND_IN_DEFAULT_DAYS INT, @EMPLOYEE_VALIDITY_DEFAULT_DAYS INT, @ALLOW_USER_TO_CONFIGURE_DST BIT,
    @NOTIFY_OVERDUE_KEYS BIT, @NOTIFY_OVERDUE_EMPLOYEES BIT, @NOTIFY_OVERDUE_VISITORS BIT,
    @ALLOW_EDITING_ALTERNATIVE_MARKINGS BIT, @FORCE_TO_APPLY_DYNAMIC_KEY_CHANGES_MANUALLY BIT,
    @NOTIFY_BACKUP_REMINDERS BIT, @BACKUP_REMINDERS VARBINARY(MAX), @LAST_BACKUP_REMINDERS_GENERATED_DATETIME DATETIME,
    @AUTOMATICALLY_DELETE_AUDITTRAILS BIT, @DAYS_TO_DELETE_AUDITTRAILS INT, @FORCE_CKEY_PIN_AFTER_IDLE BIT, @IDLE_TIME INT,
    @AUTOMATICALLY_DELETE_LOG_FILES BIT, @DAYS_TO_DELETE_LOG_FILES INT, @DB_LICENSE_CUSTOM_LOCKID VARBINARY(MAX) = NULL,
    @AUTOMATICALLY_DELETE_EVENTS BIT, @DAYS_TO_DELETE_EVENTS INT,
    @DEFAULT_KEY_VALIDITY_MODE TINYINT, @USE_SCHEDULE_WHEN_DEFAULT_KEY_VALIDITY_ALWAYS BIT,
    @BACKUP_PATH NVARCHAR(MAX), @LAST_COM_PORT NVARCHAR(MAX), @LICENSED_MKS NVARCHAR(MAX),
    @HEARTBEAT_TIME INT, @ENABLE_OFFLINE_SETTINGS BIT, @OFFLINE_REVALIDATIONS_PER_KEY INT, @OFFLINE_REVALIDATION_PERIOD INT,
    @GENERIC_SERVER_THUMBPRINT NVARCHAR(64), @SYSTEM_SERVER_THUMBPRINT NVARCHAR(64)
AS
    UPDATE [configuration].[Configuration] SET
        [CompanyDataName] = @NAME, [CompanyDataAddress] = @ADDRESS, [CompanyDataZipCode] = @ZIPCODE, [CompanyDataCity] = @CITY,
        [CompanyDataProvince] = @PROVINCE, [CompanyDataCountry] = @COUNTRY, [CompanyDataPhone] = @PHONE, [CompanyDataEmail] = @EMAIL,
        [CompanyDataLogo] = @LOGO, [AACode] = @AA_CODE, [TimeFormat] = @TIME_FORMAT, [DateFormat] = @DATE_FORMAT,
        [HandInDefaultDays] = @HAND_IN_DEFAULT_DAYS, [EmployeeValidityDefaultDays] = @EMPLOYEE_VALIDITY_DEFAULT_DAYS,
        [AllowUserConfigureDST] = @ALLOW_USER_TO_CONFIGURE_DST, [NotifyOverdueKeys] = @NOTIFY_OVERDUE_KEYS,
        [NotifyOverdueEmployees] = @NOTIFY_OVERDUE_EMPLOYEES, [NotifyOverdueVisitors] = @NOTIFY_OVERDUE_VISITORS,
        [AllowEditingAltMarkings] = @ALLOW_EDITING_ALTERNATIVE_MARKINGS,
        [ForceToApplyDynamicKeyChangesManually] = @FORCE_TO_APPLY_DYNAMIC_KEY_CHANGES_MANUALLY,
        [NotifyBackupReminders] = @NOTIFY_BACKUP_REMINDERS, [BackupScheduleData] = @BACKUP_REMINDERS,
        [LastBackupRemindersGeneratedDateTime] = @LAST_BACKUP_REMINDERS_GENERATED_DATETIME,
        [AutomaticallyDeleteAuditTrails] = @AUTOMATICALLY_DELETE_AUDITTRAILS, [DaysToResetAuditTrails] = @DAYS_TO_DELETE_AUDITTRAILS,
        [ForceCKeyPinAfterIdle] = @FORCE_CKEY_PIN_AFTER_IDLE, [ForceCKeyPinIdleTime] = @IDLE_TIME,
        [AutomaticallyDeleteLogFiles] = @AUTOMATICALLY_DELETE_LOG_FILES, [DaysToDeleteLogFiles] = @DAYS_TO_DELETE_LOG_FILES,
        [CustomLockID] = @DB_LICENSE_CUSTOM_LOCKID,
        [AutomaticallyDeleteEvents] = @AUTOMATICALLY_DELETE_EVENTS, [DaysToDeleteEvents] = @DAYS_TO_DELETE_EVENTS,
        [DefaultKeyValidityMode] = @DEFAULT_KEY_VALIDITY_MODE,
        [UseScheduleWhenDefaultKeyValidityAlways] = @USE_SCHEDULE_WHEN_DEFAULT_KEY_VALIDITY_ALWAYS,
        [BackupPath] = @BACKUP_PATH, [LastCOMPort] = @LAST_COM_PORT, [LicensedMKS] = @LICENSED_MKS,
        [HeartbeatTime] = @HEARTBEAT_TIME, [EnableOfflineSettings] = @ENABLE_OFFLINE_SETTINGS,
        [OfflineRevalidationsPerKey] = @OFFLINE_REVALIDATIONS_PER_KEY, [OfflineRevalidationPeriod] = @OFFLINE_REVALIDATION_PERIOD,
        [GenericServerThumbprint] = @GENERIC_SERVER_THUMBPRINT, [SystemServerThumbprint] = @SYSTEM_SERVER_THUMBPRINT;";

        internal const string dbupdate_aes_keys_2041 = @"ALTER TABLE [aesSystemKeys].[AES_SystemKeys] ADD [Version] INT NOT NULL DEFAULT (1), [KV2HmacKey] VARBINARY(MAX) NULL;";

        internal const string dbupdate_stored_procedures_2042 = @"ALTER PROCEDURE [aesSystemKeys].[CreateSystemKey]
    @RIDSystem INT, @RSystemKey INT, @KeyFCode TINYINT, @KeyGroup INT, @KeyUID INT, @KeyStatus TINYINT,
    @KeyKSWID VARBINARY(MAX) = NULL, @KeyKSWIDPWD VARBINARY(MAX), @KeyPIN VARBINARY(MAX) = NULL, @KeyPUK VARBINARY(MAX) = NULL,
    @KeyKUpdate VARBINARY(MAX) = NULL, @KeyVersion INT, @KeyV2HmacKey VARBINARY(MAX) = NULL
AS
    INSERT INTO [aesSystemKeys].[AES_SystemKeys]
        ([IDSystem], [IDSystemKey], [FCode], [GR], [UID], [Status], [Kswid], [KSWIDPWD], [PIN], [PUK], [KUpdate], [Version], [KV2HmacKey])
    VALUES
        (@RIDSystem, @RSystemKey, @KeyFCode, @KeyGroup, @KeyUID, @KeyStatus, @KeyKSWID, @KeyKSWIDPWD, @KeyPIN, @KeyPUK, @KeyKUpdate, @KeyVersion, @KeyV2HmacKey);";

        internal const string dbupdate_remotepd_2043 = @"ALTER TABLE [remotePDs].[RemotePDsTable] ADD [Version] INT NOT NULL DEFAULT (1);";

        internal const string dbupdate_stored_procedures_2044 = @"ALTER PROCEDURE [remotePDs].[CreateRemotePD]
    @idSystem INT, @id INT, @idExternal VARCHAR(36), @name NVARCHAR(50), @marking NVARCHAR(25), @type TINYINT,
    @cliqGroup INT, @cliqUid INT, @macAddress NVARCHAR(17),
    @firmwareVersionMajor INT, @firmwareVersionMinor INT, @firmwareVersionStamp INT,
    @hostname NVARCHAR(63), @lastHeartbeat DATETIME, @status TINYINT, @version INT
AS
    INSERT INTO [remotePDs].[RemotePDsTable]
        ([IDSystem], [ID], [IDExternal], [Name], [Marking], [Type], [CLIQGroup], [CLIQUID], [MACAddress],
         [FirmwareVersionMajor], [FirmwareVersionMinor], [FirmwareVersionStamp], [Hostname], [LastHeartbeat], [Status], [Version])
    VALUES
        (@idSystem, @id, @idExternal, @name, @marking, @type, @cliqGroup, @cliqUid, @macAddress,
         @firmwareVersionMajor, @firmwareVersionMinor, @firmwareVersionStamp, @hostname, @lastHeartbeat, @status, @version);";

        internal const string dbupdate_electronicKeys_2045 = @"ALTER TABLE [electronicKeys].[ElectronicKeys] ADD [ScheduleMaxSize] INT NOT NULL DEFAULT (0);";

        internal const string dbupdate_stored_procedures_2046 = @"ALTER PROCEDURE [electronicKeys].[CreateElectronicKey]
    @idSystem INT, @id INT, @idExternal VARCHAR(36), @idKeyLine INT, @idKeyGroup INT,
    @name NVARCHAR(50), @marking NVARCHAR(25), @altMarking NVARCHAR(25), @notes NVARCHAR(MAX),
    @deviceType TINYINT, @eKeyStatus TINYINT, @idKeyHolder INT, @idHandOut INT, @idHandIn INT,
    @ASICVersion TINYINT, @CLIQFCode TINYINT, @CLIQGroup INT, @CLIQUID INT, @programmedMode TINYINT,
    @FWVersionMajor INT, @FWVersionMinor INT, @FWVersionStamp INT,
    @scheduleMode TINYINT, @scheduleData VARBINARY(MAX), @validityMode TINYINT, @validityFrom DATETIME, @validityTo DATETIME,
    @DSTSummer DATETIME, @DSTWinter DATETIME, @jobElementStatus TINYINT, @lastDSTUpdate DATETIME,
    @articleNumber NVARCHAR(50), @useSchedule BIT, @LOALMaxSize INT, @lastRemoteUpdate DATETIME, @scheduleMaxSize INT
AS
    INSERT INTO [electronicKeys].[ElectronicKeys]
        ([IDSystem], [ID], [IDExternal], [IDKeyLine], [IDKeyGroup], [Name], [Marking], [AltMarking], [Notes],
         [DeviceType], [Status], [IDKeyHolder], [IDHandOut], [IDHandIn], [ASICVersion], [CLIQFCode], [CLIQGroup], [CLIQUID],
         [ProgrammedMode], [FirmwareVersionMajor], [FirmwareVersionMinor], [FirmwareVersionStamp],
         [ScheduleMode], [ScheduleData], [ValidityMode], [ValidityFrom], [ValidityTo], [DSTSummer], [DSTWinter],
         [JobElementStatus], [LastDSTUpdate], [ArticleNumber], [UseSchedule], [LOALMaxSize], [LastRemoteUpdate], [ScheduleMaxSize])
    VALUES
        (@idSystem, @id, @idExternal, @idKeyLine, @idKeyGroup, @name, @marking, @altMarking, @notes,
         @deviceType, @eKeyStatus, @idKeyHolder, @idHandOut, @idHandIn, @ASICVersion, @CLIQFCode, @CLIQGroup, @CLIQUID,
         @programmedMode, @FWVersionMajor, @FWVersionMinor, @FWVersionStamp,
         @scheduleMode, @scheduleData, @validityMode, @validityFrom, @validityTo, @DSTSummer, @DSTWinter,
         @jobElementStatus, @lastDSTUpdate, @articleNumber, @useSchedule, @LOALMaxSize, @lastRemoteUpdate, @scheduleMaxSize);";

        internal const string dbupdate_stored_procedures_2047 = @"ALTER PROCEDURE [electronicKeys].[UpdateElectronicKey]
    @idSystem INT, @id INT, @name NVARCHAR(50), @marking NVARCHAR(25), @altMarking NVARCHAR(25), @notes NVARCHAR(MAX),
    @eKeyStatus TINYINT, @idKeyHolder INT, @idHandOut INT, @idHandIn INT, @idKeyGroup INT, @idKeyLine INT,
    @CLIQGroup INT, @CLIQUID INT, @ASICVersion TINYINT, @programmedMode TINYINT,
    @FWVersionMajor INT, @FWVersionMinor INT, @FWVersionStamp INT,
    @scheduleMode TINYINT, @scheduleData VARBINARY(MAX), @validityMode TINYINT, @validityFrom DATETIME, @validityTo DATETIME,
    @DSTSummer DATETIME, @DSTWinter DATETIME, @jobElementStatus TINYINT, @lastDSTUpdate DATETIME,
    @statusChangedNotes NVARCHAR(256), @useSchedule BIT, @lastAuditTrailSavingDateTime DATETIME,
    @articleNumber NVARCHAR(50), @LOALMaxSize INT, @lastRemoteUpdate DATETIME, @scheduleMaxSize INT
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
        [ScheduleMaxSize] = @scheduleMaxSize
    WHERE [IDSystem] = @idSystem AND [ID] = @id;";
    }
}
