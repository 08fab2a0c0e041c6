/*
 * Redefines [configuration].[CreateConfiguration] so that it also takes @LICENSED_MKS and inserts
 * it into [LicensedMKS]. Its signature matches UpdateConfiguration from DBUpdate_1145: the same
 * thirty-seven parameters, the same types and the same single default.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(1146, "Change create configuration to handle LicensedMKS")]
    public class DBUpdate_1146 : DBUpdateBase
    {
        public DBUpdate_1146()
        {
        }

        /// <summary>
        /// Each call of the procedure inserts one new row. It does not look for an existing
        /// configuration row, so the caller decides when a row is created.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // The column list and the VALUES list are matched by position, thirty-seven entries
            // each. A new field has to go into the signature, the column list and the VALUES list
            // at the same place, and into UpdateConfiguration. Leaving out
            // @DB_LICENSE_CUSTOM_LOCKID stores NULL in [CustomLockID].
            int rowsChanged = connection.CreateQuery(@"ALTER PROCEDURE [configuration].[CreateConfiguration](
	@NAME NVARCHAR(50),
	@ADDRESS NVARCHAR(50),
	@ZIPCODE NVARCHAR(10),
	@CITY NVARCHAR(30),
	@PROVINCE NVARCHAR(30),
	@COUNTRY NVARCHAR(30),
	@PHONE NVARCHAR(35),
	@EMAIL NVARCHAR(100),
	@LOGO VARBINARY(MAX),
	@AA_CODE TINYINT,
	@TIME_FORMAT TINYINT,
	@DATE_FORMAT TINYINT,
	@HAND_IN_DEFAULT_DAYS INT,
	@EMPLOYEE_VALIDITY_DEFAULT_DAYS INT,
	@ALLOW_USER_TO_CONFIGURE_DST BIT,
	@NOTIFY_OVERDUE_KEYS BIT,
	@NOTIFY_OVERDUE_EMPLOYEES BIT,
	@NOTIFY_OVERDUE_VISITORS BIT,
	@ALLOW_EDITING_ALTERNATIVE_MARKINGS BIT,
	@FORCE_TO_APPLY_DYNAMIC_KEY_CHANGES_MANUALLY BIT,
	@NOTIFY_BACKUP_REMINDERS BIT,
	@BACKUP_REMINDERS VARBINARY(MAX),
	@LAST_BACKUP_REMINDERS_GENERATED_DATETIME DATETIME,
	@AUTOMATICALLY_DELETE_AUDITTRAILS BIT,
	@DAYS_TO_DELETE_AUDITTRAILS INT,
	@FORCE_CKEY_PIN_AFTER_IDLE BIT,
	@IDLE_TIME INT,
	@AUTOMATICALLY_DELETE_LOG_FILES BIT,
	@DAYS_TO_DELETE_LOG_FILES INT,
	@DB_LICENSE_CUSTOM_LOCKID VARBINARY(MAX) = NULL,
	@AUTOMATICALLY_DELETE_EVENTS BIT,
	@DAYS_TO_DELETE_EVENTS INT,
	@DEFAULT_KEY_VALIDITY_MODE TINYINT,
	@USE_SCHEDULE_WHEN_DEFAULT_KEY_VALIDITY_ALWAYS BIT,
	@BACKUP_PATH VARCHAR(255),
	@LAST_COM_PORT NVARCHAR(MAX),
	@LICENSED_MKS NVARCHAR(MAX)
) AS
	INSERT INTO [configuration].[configuration]([CompanyDataName], [CompanyDataAddress], [CompanyDataZipCode], [CompanyDataCity],
		[CompanyDataProvince], [CompanyDataCountry], [CompanyDataPhone], [CompanyDataEmail], [CompanyDataLogo], [AACode], [TimeFormat],
		[DateFormat], [HandInDefaultDays], [EmployeeValidityDefaultDays], [AllowUserConfigureDST], [NotifyOverdueKeys],
		[NotifyOverdueEmployees], [NotifyOverdueVisitors], [AllowEditingAltMarkings], [ForceToApplyDynamicKeyChangesManually],
		[NotifyBackupReminders], [BackupScheduleData], [LastBackupRemindersGeneratedDateTime], [AutomaticallyDeleteAuditTrails],
		[DaysToResetAuditTrails], [ForceCKeyPinAfterIdle], [ForceCKeyPinIdleTime], [AutomaticallyDeleteLogFiles], [DaysToDeleteLogFiles],
		[CustomLockID], [AutomaticallyDeleteEvents], [DaysToDeleteEvents], [DefaultKeyValidityMode],
		[UseScheduleWhenDefaultKeyValidityAlways], [BackupPath], [LastCOMPort], [LicensedMKS])
	VALUES(@NAME, @ADDRESS, @ZIPCODE, @CITY,
		@PROVINCE, @COUNTRY, @PHONE, @EMAIL, @LOGO, @AA_CODE, @TIME_FORMAT,
		@DATE_FORMAT, @HAND_IN_DEFAULT_DAYS, @EMPLOYEE_VALIDITY_DEFAULT_DAYS, @ALLOW_USER_TO_CONFIGURE_DST, @NOTIFY_OVERDUE_KEYS,
		@NOTIFY_OVERDUE_EMPLOYEES, @NOTIFY_OVERDUE_VISITORS, @ALLOW_EDITING_ALTERNATIVE_MARKINGS, @FORCE_TO_APPLY_DYNAMIC_KEY_CHANGES_MANUALLY,
		@NOTIFY_BACKUP_REMINDERS, @BACKUP_REMINDERS, @LAST_BACKUP_REMINDERS_GENERATED_DATETIME, @AUTOMATICALLY_DELETE_AUDITTRAILS,
		@DAYS_TO_DELETE_AUDITTRAILS, @FORCE_CKEY_PIN_AFTER_IDLE, @IDLE_TIME, @AUTOMATICALLY_DELETE_LOG_FILES, @DAYS_TO_DELETE_LOG_FILES,
		@DB_LICENSE_CUSTOM_LOCKID, @AUTOMATICALLY_DELETE_EVENTS, @DAYS_TO_DELETE_EVENTS, @DEFAULT_KEY_VALIDITY_MODE,
		@USE_SCHEDULE_WHEN_DEFAULT_KEY_VALIDITY_ALWAYS, @BACKUP_PATH, @LAST_COM_PORT, @LICENSED_MKS);").Execute();
        }

    }
}
