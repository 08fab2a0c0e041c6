namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Makes the lockchart edit mode of update 2098 the TINYINT the program reads, 0 where unset, adds
    /// the start, to-do list, close backup and runner key settings (kept per user in a ConfigUser table
    /// by updates 2209-2405 of another version), lets [configuration].[CreateConfiguration] and
    /// [configuration].[UpdateConfiguration] write them with all the earlier ones, and creates the other
    /// configuration procedures the program calls.
    /// </summary>
    [DBUpdateInformation(2429, "Change the stored procedures [configuration].[CreateConfiguration] and [configuration].[UpdateConfiguration] to handle every setting, create the other configuration stored procedures")]
    public class DBUpdate_2429 : DBUpdateBase
    {
        public DBUpdate_2429()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            const string PARAMETERS =
@"	@NAME NVARCHAR(50), @ADDRESS NVARCHAR(50), @ZIPCODE NVARCHAR(10), @CITY NVARCHAR(30),
	@PROVINCE NVARCHAR(30), @COUNTRY NVARCHAR(30), @PHONE NVARCHAR(35), @EMAIL NVARCHAR(100),
	@LOGO VARBINARY(MAX), @AA_CODE TINYINT, @TIME_FORMAT TINYINT, @DATE_FORMAT TINYINT,
	@HAND_IN_DEFAULT_DAYS INT, @EMPLOYEE_VALIDITY_DEFAULT_DAYS INT, @ALLOW_USER_TO_CONFIGURE_DST BIT, @NOTIFY_OVERDUE_KEYS BIT,
	@NOTIFY_OVERDUE_EMPLOYEES BIT, @NOTIFY_OVERDUE_VISITORS BIT, @ALLOW_EDITING_ALTERNATIVE_MARKINGS BIT, @FORCE_TO_APPLY_DYNAMIC_KEY_CHANGES_MANUALLY BIT,
	@NOTIFY_BACKUP_REMINDERS BIT, @BACKUP_REMINDERS VARBINARY(MAX), @LAST_BACKUP_REMINDERS_GENERATED_DATETIME DATETIME, @AUTOMATICALLY_DELETE_AUDITTRAILS BIT,
	@DAYS_TO_DELETE_AUDITTRAILS INT, @FORCE_CKEY_PIN_AFTER_IDLE BIT, @IDLE_TIME INT, @AUTOMATICALLY_DELETE_LOG_FILES BIT,
	@DAYS_TO_DELETE_LOG_FILES INT, @DB_LICENSE_CUSTOM_LOCKID VARBINARY(MAX), @AUTOMATICALLY_DELETE_EVENTS BIT, @DAYS_TO_DELETE_EVENTS INT,
	@DEFAULT_KEY_VALIDITY_MODE TINYINT, @USE_SCHEDULE_WHEN_DEFAULT_KEY_VALIDITY_ALWAYS BIT, @BACKUP_PATH NVARCHAR(MAX), @LAST_COM_PORT NVARCHAR(MAX),
	@LICENSED_MKS NVARCHAR(MAX), @HEARTBEAT_TIME INT, @ENABLE_OFFLINE_SETTINGS BIT, @OFFLINE_REVALIDATIONS_PER_KEY INT,
	@OFFLINE_REVALIDATION_PERIOD INT, @DEFAULT_LOCKCHART_EDIT_MODE TINYINT, @FORCE_TO_SHOW_PD_OPTION_ON_START BIT, @DISPLAY_TODO_LIST BIT,
	@CREATE_BACKUPS_ON_CLOSE BIT, @CLOSE_BACKUP_PATH NVARCHAR(MAX), @ENABLE_RUNNERKEY_CHECKD BIT
";

            string[] queries =
            {
@"UPDATE [configuration].[Configuration] SET [DefaultLockchartEditMode] = 0 WHERE [DefaultLockchartEditMode] IS NULL",
@"ALTER TABLE [configuration].[Configuration] ALTER COLUMN [DefaultLockchartEditMode] TINYINT NOT NULL",
@"ALTER TABLE [configuration].[Configuration] ADD DEFAULT (0) FOR [DefaultLockchartEditMode],
	[ForceToShowPDOptionOnStart] BIT NOT NULL DEFAULT(0), [DisplayToDoList] BIT NOT NULL DEFAULT(0), [CreateBackupsOnClose] BIT NOT NULL DEFAULT(0),
	[CloseBackupPath] NVARCHAR(MAX) NULL, [EnableRunnerKeyChecked] BIT NOT NULL DEFAULT(0)",
@"ALTER PROCEDURE [configuration].[CreateConfiguration]
" + PARAMETERS + @"AS
	INSERT INTO [configuration].[Configuration](
		[CompanyDataName], [CompanyDataAddress], [CompanyDataZipCode], [CompanyDataCity], [CompanyDataProvince],
		[CompanyDataCountry], [CompanyDataPhone], [CompanyDataEmail], [CompanyDataLogo], [AACode],
		[TimeFormat], [DateFormat], [HandInDefaultDays], [EmployeeValidityDefaultDays], [AllowUserConfigureDST],
		[NotifyOverdueKeys], [NotifyOverdueEmployees], [NotifyOverdueVisitors], [AllowEditingAltMarkings], [ForceToApplyDynamicKeyChangesManually],
		[NotifyBackupReminders], [BackupScheduleData], [LastBackupRemindersGeneratedDateTime], [AutomaticallyDeleteAuditTrails], [DaysToResetAuditTrails],
		[ForceCKeyPinAfterIdle], [ForceCKeyPinIdleTime], [AutomaticallyDeleteLogFiles], [DaysToDeleteLogFiles], [CustomLockID],
		[AutomaticallyDeleteEvents], [DaysToDeleteEvents], [DefaultKeyValidityMode], [UseScheduleWhenDefaultKeyValidityAlways], [BackupPath],
		[LastCOMPort], [LicensedMKS], [HeartbeatTime], [EnableOfflineSettings], [OfflineRevalidationsPerKey],
		[OfflineRevalidationPeriod], [DefaultLockchartEditMode], [ForceToShowPDOptionOnStart], [DisplayToDoList], [CreateBackupsOnClose],
		[CloseBackupPath], [EnableRunnerKeyChecked])
	VALUES(
		@NAME, @ADDRESS, @ZIPCODE, @CITY, @PROVINCE,
		@COUNTRY, @PHONE, @EMAIL, @LOGO, @AA_CODE,
		@TIME_FORMAT, @DATE_FORMAT, @HAND_IN_DEFAULT_DAYS, @EMPLOYEE_VALIDITY_DEFAULT_DAYS, @ALLOW_USER_TO_CONFIGURE_DST,
		@NOTIFY_OVERDUE_KEYS, @NOTIFY_OVERDUE_EMPLOYEES, @NOTIFY_OVERDUE_VISITORS, @ALLOW_EDITING_ALTERNATIVE_MARKINGS, @FORCE_TO_APPLY_DYNAMIC_KEY_CHANGES_MANUALLY,
		@NOTIFY_BACKUP_REMINDERS, @BACKUP_REMINDERS, @LAST_BACKUP_REMINDERS_GENERATED_DATETIME, @AUTOMATICALLY_DELETE_AUDITTRAILS, @DAYS_TO_DELETE_AUDITTRAILS,
		@FORCE_CKEY_PIN_AFTER_IDLE, @IDLE_TIME, @AUTOMATICALLY_DELETE_LOG_FILES, @DAYS_TO_DELETE_LOG_FILES, @DB_LICENSE_CUSTOM_LOCKID,
		@AUTOMATICALLY_DELETE_EVENTS, @DAYS_TO_DELETE_EVENTS, @DEFAULT_KEY_VALIDITY_MODE, @USE_SCHEDULE_WHEN_DEFAULT_KEY_VALIDITY_ALWAYS, @BACKUP_PATH,
		@LAST_COM_PORT, @LICENSED_MKS, @HEARTBEAT_TIME, @ENABLE_OFFLINE_SETTINGS, @OFFLINE_REVALIDATIONS_PER_KEY,
		@OFFLINE_REVALIDATION_PERIOD, @DEFAULT_LOCKCHART_EDIT_MODE, @FORCE_TO_SHOW_PD_OPTION_ON_START, @DISPLAY_TODO_LIST, @CREATE_BACKUPS_ON_CLOSE,
		@CLOSE_BACKUP_PATH, @ENABLE_RUNNERKEY_CHECKD)",

@"ALTER PROCEDURE [configuration].[UpdateConfiguration]
" + PARAMETERS + @"AS
	UPDATE [configuration].[Configuration] SET
		[CompanyDataName] = @NAME, [CompanyDataAddress] = @ADDRESS, [CompanyDataZipCode] = @ZIPCODE,
		[CompanyDataCity] = @CITY, [CompanyDataProvince] = @PROVINCE, [CompanyDataCountry] = @COUNTRY,
		[CompanyDataPhone] = @PHONE, [CompanyDataEmail] = @EMAIL, [CompanyDataLogo] = @LOGO,
		[AACode] = @AA_CODE, [TimeFormat] = @TIME_FORMAT, [DateFormat] = @DATE_FORMAT,
		[HandInDefaultDays] = @HAND_IN_DEFAULT_DAYS, [EmployeeValidityDefaultDays] = @EMPLOYEE_VALIDITY_DEFAULT_DAYS, [AllowUserConfigureDST] = @ALLOW_USER_TO_CONFIGURE_DST,
		[NotifyOverdueKeys] = @NOTIFY_OVERDUE_KEYS, [NotifyOverdueEmployees] = @NOTIFY_OVERDUE_EMPLOYEES, [NotifyOverdueVisitors] = @NOTIFY_OVERDUE_VISITORS,
		[AllowEditingAltMarkings] = @ALLOW_EDITING_ALTERNATIVE_MARKINGS, [ForceToApplyDynamicKeyChangesManually] = @FORCE_TO_APPLY_DYNAMIC_KEY_CHANGES_MANUALLY, [NotifyBackupReminders] = @NOTIFY_BACKUP_REMINDERS,
		[BackupScheduleData] = @BACKUP_REMINDERS, [LastBackupRemindersGeneratedDateTime] = @LAST_BACKUP_REMINDERS_GENERATED_DATETIME, [AutomaticallyDeleteAuditTrails] = @AUTOMATICALLY_DELETE_AUDITTRAILS,
		[DaysToResetAuditTrails] = @DAYS_TO_DELETE_AUDITTRAILS, [ForceCKeyPinAfterIdle] = @FORCE_CKEY_PIN_AFTER_IDLE, [ForceCKeyPinIdleTime] = @IDLE_TIME,
		[AutomaticallyDeleteLogFiles] = @AUTOMATICALLY_DELETE_LOG_FILES, [DaysToDeleteLogFiles] = @DAYS_TO_DELETE_LOG_FILES, [CustomLockID] = @DB_LICENSE_CUSTOM_LOCKID,
		[AutomaticallyDeleteEvents] = @AUTOMATICALLY_DELETE_EVENTS, [DaysToDeleteEvents] = @DAYS_TO_DELETE_EVENTS, [DefaultKeyValidityMode] = @DEFAULT_KEY_VALIDITY_MODE,
		[UseScheduleWhenDefaultKeyValidityAlways] = @USE_SCHEDULE_WHEN_DEFAULT_KEY_VALIDITY_ALWAYS, [BackupPath] = @BACKUP_PATH, [LastCOMPort] = @LAST_COM_PORT,
		[LicensedMKS] = @LICENSED_MKS, [HeartbeatTime] = @HEARTBEAT_TIME, [EnableOfflineSettings] = @ENABLE_OFFLINE_SETTINGS,
		[OfflineRevalidationsPerKey] = @OFFLINE_REVALIDATIONS_PER_KEY, [OfflineRevalidationPeriod] = @OFFLINE_REVALIDATION_PERIOD, [DefaultLockchartEditMode] = @DEFAULT_LOCKCHART_EDIT_MODE,
		[ForceToShowPDOptionOnStart] = @FORCE_TO_SHOW_PD_OPTION_ON_START, [DisplayToDoList] = @DISPLAY_TODO_LIST, [CreateBackupsOnClose] = @CREATE_BACKUPS_ON_CLOSE,
		[CloseBackupPath] = @CLOSE_BACKUP_PATH, [EnableRunnerKeyChecked] = @ENABLE_RUNNERKEY_CHECKD",

@"CREATE PROCEDURE [configuration].[GetConfigurationAACode]
AS
	SELECT [AACode] FROM [configuration].[Configuration]",

@"CREATE PROCEDURE [configuration].[UpdateConfigurationAACode]
	@AA_CODE TINYINT
AS
	UPDATE [configuration].[Configuration] SET [AACode] = @AA_CODE",

@"CREATE PROCEDURE [configuration].[DeleteConfiguration]
AS
	DELETE FROM [configuration].[Configuration]",
            };

            foreach (string query in queries)
            {
                connection.CreateQuery(query).Execute();
            }
        }
    }
}
