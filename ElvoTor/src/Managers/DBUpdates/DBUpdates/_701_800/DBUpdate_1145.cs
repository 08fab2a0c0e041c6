/*
 * Redefines [configuration].[UpdateConfiguration] so that it also takes @LICENSED_MKS and writes
 * it into [LicensedMKS], the column added by DBUpdate_1144. Each parameter sets one configuration
 * column, and DBUpdate_1153 calls this procedure with every current value.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(1145, "Change update configuration to handle LicensedMKS")]
    public class DBUpdate_1145 : DBUpdateBase
    {
        public DBUpdate_1145()
        {
        }

        /// <summary>
        /// The procedure's UPDATE has no WHERE clause, so each call writes the same values into
        /// every row of the configuration table.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // Only @DB_LICENSE_CUSTOM_LOCKID has a default, NULL; every other parameter must be
            // passed, and a caller that leaves out the lock ID clears [CustomLockID]. Some
            // parameter and column names differ: @IDLE_TIME sets [ForceCKeyPinIdleTime] and
            // @BACKUP_REMINDERS sets [BackupScheduleData]. A string longer than its declared size,
            // such as 51 characters for @NAME NVARCHAR(50), is cut to that size on the way in.
            int rowsChanged = connection.CreateQuery(@"ALTER PROCEDURE [configuration].[UpdateConfiguration](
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
	UPDATE [configuration].[configuration] SET
	[CompanyDataName]=@NAME,
	[CompanyDataAddress]=@ADDRESS,
	[CompanyDataZipCode]=@ZIPCODE,
	[CompanyDataCity]=@CITY,
	[CompanyDataProvince]=@PROVINCE,
	[CompanyDataCountry]=@COUNTRY,
	[CompanyDataPhone]=@PHONE,
	[CompanyDataEmail]=@EMAIL,
	[CompanyDataLogo]=@LOGO,
	[AACode]=@AA_CODE,
	[TimeFormat]=@TIME_FORMAT,
	[DateFormat]=@DATE_FORMAT,
	[HandInDefaultDays]=@HAND_IN_DEFAULT_DAYS,
	[EmployeeValidityDefaultDays]=@EMPLOYEE_VALIDITY_DEFAULT_DAYS,
	[AllowUserConfigureDST]=@ALLOW_USER_TO_CONFIGURE_DST,
	[NotifyOverdueKeys]=@NOTIFY_OVERDUE_KEYS,
	[NotifyOverdueEmployees]=@NOTIFY_OVERDUE_EMPLOYEES,
	[NotifyOverdueVisitors]=@NOTIFY_OVERDUE_VISITORS,
	[AllowEditingAltMarkings]=@ALLOW_EDITING_ALTERNATIVE_MARKINGS,
	[ForceToApplyDynamicKeyChangesManually]=@FORCE_TO_APPLY_DYNAMIC_KEY_CHANGES_MANUALLY,
	[NotifyBackupReminders]=@NOTIFY_BACKUP_REMINDERS,
	[BackupScheduleData]=@BACKUP_REMINDERS,
	[LastBackupRemindersGeneratedDateTime]=@LAST_BACKUP_REMINDERS_GENERATED_DATETIME,
	[AutomaticallyDeleteAuditTrails]=@AUTOMATICALLY_DELETE_AUDITTRAILS,
	[DaysToResetAuditTrails]=@DAYS_TO_DELETE_AUDITTRAILS,
	[ForceCKeyPinAfterIdle]=@FORCE_CKEY_PIN_AFTER_IDLE,
	[ForceCKeyPinIdleTime]=@IDLE_TIME,
	[AutomaticallyDeleteLogFiles]=@AUTOMATICALLY_DELETE_LOG_FILES,
	[DaysToDeleteLogFiles]=@DAYS_TO_DELETE_LOG_FILES,
	[CustomLockID]=@DB_LICENSE_CUSTOM_LOCKID,
	[AutomaticallyDeleteEvents]=@AUTOMATICALLY_DELETE_EVENTS,
	[DaysToDeleteEvents]=@DAYS_TO_DELETE_EVENTS,
	[DefaultKeyValidityMode]=@DEFAULT_KEY_VALIDITY_MODE,
	[UseScheduleWhenDefaultKeyValidityAlways]=@USE_SCHEDULE_WHEN_DEFAULT_KEY_VALIDITY_ALWAYS,
	[BackupPath]=@BACKUP_PATH,
	[LastCOMPort]=@LAST_COM_PORT,
	[LicensedMKS]=@LICENSED_MKS;").Execute();
        }

    }
}
