/*
 * Fills the LicensedMKS configuration column for databases that already hold a license lock ID. It
 * reads the whole configuration through the GetConfiguration stored procedure and decrypts the
 * stored lock ID with AES in ECB mode into a trimmed UTF-8 string. It then calls
 * UpdateConfiguration, whose signature is the one set by DBUpdate_1145, and passes back every
 * value it just read, so that only LicensedMKS takes a new value. Without a lock ID it returns
 * before any write.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.Configuration;
using System;
using System.Text;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1153, "Update Licensed MKS for existing systems")]
    public class DBUpdate_1153 : DBUpdateBase
    {
        public DBUpdate_1153()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            Configuration configuration = null;

            ConfigurationFieldIndexer configurationFieldIndexer = new ConfigurationFieldIndexer();
            // The field indexer maps the result columns of GetConfiguration onto the Configuration
            // object that Read builds from the rows.
            IDatabaseRows databaseRows = connection.CreateCommand(StoredProcedureNames.Configuration.GetConfiguration).ExecuteQuery(configurationFieldIndexer);
            configuration = configurationFieldIndexer.Read(databaseRows);
            // The reader is closed before the update command is created on the same connection.
            databaseRows.Close();

            // No license MKS.
            if (configuration.Other.DBLicenseCustomLockID == null)
            {
                return;
            }

            // The decrypt step also returns null for a zero-length array. The next check turns
            // that into an empty string, so the column then gets "" rather than NULL.
            string licenseMKS = DbLicenseCustomLock_Decrypt(configuration.Other.DBLicenseCustomLockID);

            if (licenseMKS == null)
            {
                licenseMKS = "";
            }

            // UpdateConfiguration sets every configuration column and gives a default only to
            // @DB_LICENSE_CUSTOM_LOCKID. Each parameter below therefore carries the value just
            // read: any other field left out would fail the call, and leaving out the lock ID
            // would clear it.
            IDatabaseCommand databaseCommand = connection.CreateCommand(StoredProcedureNames.Configuration.UpdateConfiguration);

            databaseCommand.AddParameter("@NAME", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Name, configuration.CompanyData.Name);
            databaseCommand.AddParameter("@ADDRESS", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Address, configuration.CompanyData.Address);
            databaseCommand.AddParameter("@ZIPCODE", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.ZipCode, configuration.CompanyData.ZipCode);
            databaseCommand.AddParameter("@CITY", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.City, configuration.CompanyData.City);
            databaseCommand.AddParameter("@PROVINCE", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Province, configuration.CompanyData.Province);
            databaseCommand.AddParameter("@COUNTRY", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Country, configuration.CompanyData.Country);
            databaseCommand.AddParameter("@PHONE", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Phone, configuration.CompanyData.Phone);
            databaseCommand.AddParameter("@EMAIL", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Email, configuration.CompanyData.Email);
            databaseCommand.AddParameter("@LOGO", DatabaseParameterFieldType.ByteArray, configuration.CompanyData.Logo);
            databaseCommand.AddParameter("@AA_CODE", DatabaseParameterFieldType.Byte, configuration.AACode.Value);
            databaseCommand.AddParameter("@TIME_FORMAT", DatabaseParameterFieldType.Byte, configuration.DateTimeSettings.TimeFormat);
            databaseCommand.AddParameter("@DATE_FORMAT", DatabaseParameterFieldType.Byte, configuration.DateTimeSettings.DateFormat);
            databaseCommand.AddParameter("@HAND_IN_DEFAULT_DAYS", DatabaseParameterFieldType.Integer, configuration.DateTimeSettings.HandInDefaultDays);
            databaseCommand.AddParameter("@EMPLOYEE_VALIDITY_DEFAULT_DAYS", DatabaseParameterFieldType.Integer, configuration.DateTimeSettings.EmployeeValidityDefaultDays);
            databaseCommand.AddParameter("@ALLOW_USER_TO_CONFIGURE_DST", DatabaseParameterFieldType.Boolean, configuration.DateTimeSettings.AllowUserToConfigureDST);
            databaseCommand.AddParameter("@NOTIFY_OVERDUE_KEYS", DatabaseParameterFieldType.Boolean, configuration.Notifications.NotifyOverdueKeys);
            databaseCommand.AddParameter("@NOTIFY_OVERDUE_EMPLOYEES", DatabaseParameterFieldType.Boolean, configuration.Notifications.NotifyOverdueEmployees);
            databaseCommand.AddParameter("@NOTIFY_OVERDUE_VISITORS", DatabaseParameterFieldType.Boolean, configuration.Notifications.NotifyOverdueVisitors);
            databaseCommand.AddParameter("@ALLOW_EDITING_ALTERNATIVE_MARKINGS", DatabaseParameterFieldType.Boolean, configuration.Other.AllowEditingAlternativeMarkings);
            databaseCommand.AddParameter("@FORCE_TO_APPLY_DYNAMIC_KEY_CHANGES_MANUALLY", DatabaseParameterFieldType.Boolean, configuration.Other.ForceToApplyDynamicKeyChangesManually);
            databaseCommand.AddParameter("@NOTIFY_BACKUP_REMINDERS", DatabaseParameterFieldType.Boolean, configuration.Notifications.NotifyBackupReminders);
            // The backup reminder schedule is stored as bytes, so BackupReminderUtils converts it
            // before it is bound to the VARBINARY(MAX) parameter.
            databaseCommand.AddParameter("@BACKUP_REMINDERS", DatabaseParameterFieldType.ByteArray, new BackupReminderUtils().ConfigurationBackupReminderWeekToBytes(configuration.BackupReminders));
            DateTime dateTime = configuration.Notifications.LastBackupRemindersGeneratedDateTime;
            databaseCommand.AddParameter("@LAST_BACKUP_REMINDERS_GENERATED_DATETIME", DatabaseParameterFieldType.DateTime, configuration.Notifications.LastBackupRemindersGeneratedDateTime);
            databaseCommand.AddParameter("@AUTOMATICALLY_DELETE_AUDITTRAILS", DatabaseParameterFieldType.Boolean, configuration.Retention.AutomaticallyDeleteAudiTrails);
            databaseCommand.AddParameter("@DAYS_TO_DELETE_AUDITTRAILS", DatabaseParameterFieldType.Integer, configuration.Retention.DaysToResetAuditTrail);
            databaseCommand.AddParameter("@FORCE_CKEY_PIN_AFTER_IDLE", DatabaseParameterFieldType.Boolean, configuration.Security.ForceCKeyPinAfterIdle);
            databaseCommand.AddParameter("@IDLE_TIME", DatabaseParameterFieldType.Integer, configuration.Security.IdleTime);
            databaseCommand.AddParameter("@AUTOMATICALLY_DELETE_LOG_FILES", DatabaseParameterFieldType.Boolean, configuration.Retention.AutomaticallyDeleteLogFiles);
            databaseCommand.AddParameter("@DAYS_TO_DELETE_LOG_FILES", DatabaseParameterFieldType.Integer, configuration.Retention.DaysToDeleteLogFiles);
            // The encrypted lock ID goes back exactly as read; the decrypted text is written only
            // into LicensedMKS.
            databaseCommand.AddParameter("@DB_LICENSE_CUSTOM_LOCKID", DatabaseParameterFieldType.ByteArray, configuration.Other.DBLicenseCustomLockID);
            databaseCommand.AddParameter("@AUTOMATICALLY_DELETE_EVENTS", DatabaseParameterFieldType.Boolean, configuration.Retention.AutomaticallyDeleteEvents);
            databaseCommand.AddParameter("@DAYS_TO_DELETE_EVENTS", DatabaseParameterFieldType.Integer, configuration.Retention.DaysToDeleteEvents);
            databaseCommand.AddParameter("@DEFAULT_KEY_VALIDITY_MODE", DatabaseParameterFieldType.Byte, configuration.DateTimeSettings.DefaultKeyValidityMode);
            databaseCommand.AddParameter("@USE_SCHEDULE_WHEN_DEFAULT_KEY_VALIDITY_ALWAYS", DatabaseParameterFieldType.Boolean, configuration.DateTimeSettings.UseScheduleWhenDefaultKeyValidityAlways);
            databaseCommand.AddParameter("@BACKUP_PATH", DatabaseParameterFieldType.String, configuration.Other.BackupPath);
            databaseCommand.AddParameter("@LAST_COM_PORT", DatabaseParameterFieldType.String, configuration.Other.LastCOMPort);
            // Matches @LICENSED_MKS NVARCHAR(MAX), the last parameter in the signature from
            // DBUpdate_1145.
            databaseCommand.AddParameter("@LICENSED_MKS", DatabaseParameterFieldType.String, licenseMKS);

            // The procedure's UPDATE has no WHERE clause, so every row of the configuration table
            // receives these values.
            int rowsAffected = databaseCommand.Execute();

        }

        /// <summary>
        /// Returns null for a null or zero-length lock ID; otherwise it decrypts with AES-ECB under
        /// the key from GetKey and decodes the bytes as UTF-8. Example: decrypted bytes 'A', 0,
        /// 'B', 0, 0 become "A\0B\0\0", then "A B  ", then "A B" after TrimEnd. Only trailing
        /// spaces go, and an inner NUL stays as a space.
        /// </summary>
        private string DbLicenseCustomLock_Decrypt(byte[] DbLicenseCustomLockID)
        {

            if (DbLicenseCustomLockID == null)
            {
                return null;
            }

            if (DbLicenseCustomLockID.Length == 0)
            {
                return null;
            }

            // A new encrypter is built on each call, and the 16-byte array from GetKey gives AES a
            // 128-bit key.
            CLIQAPIEncrypter encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.ECB, GetKey());
            byte[] rawData = encrypter.Decrypt(DbLicenseCustomLockID);

            // Convert to string, turn null padding into spaces and trim the end.
            return Encoding.UTF8.GetString(rawData).Replace('\0', ' ').TrimEnd();

        }

        /// <summary>
        /// Returns a newly allocated 16-byte array on every call, so a caller that changes it does
        /// not affect later calls.
        /// </summary>
        private byte[] GetKey()
        {
            byte[] key = { (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0 };
            return key;
        }

    }

}
