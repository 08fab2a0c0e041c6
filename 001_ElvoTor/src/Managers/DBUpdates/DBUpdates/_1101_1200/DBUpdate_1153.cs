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
            IDatabaseRows databaseRows = connection.CreateCommand(StoredProcedureNames.Configuration.GetConfiguration).ExecuteQuery(configurationFieldIndexer);
            configuration = configurationFieldIndexer.Read(databaseRows);
            databaseRows.Close();

            // No license MKS.
            if (configuration.Other.DBLicenseCustomLockID == null)
            {
                return;
            }

            string licenseMKS = DbLicenseCustomLock_Decrypt(configuration.Other.DBLicenseCustomLockID);

            if (licenseMKS == null)
            {
                licenseMKS = "";
            }

            IDatabaseCommand databaseCommand = connection.CreateCommand(StoredProcedureNames.Configuration.UpdateConfiguration);

            databaseCommand.AddParameter("Company_Name", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Name, configuration.CompanyData.Name);
            databaseCommand.AddParameter("Company_Address", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Address, configuration.CompanyData.Address);
            databaseCommand.AddParameter("Company_ZipCode", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.ZipCode, configuration.CompanyData.ZipCode);
            databaseCommand.AddParameter("Company_City", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.City, configuration.CompanyData.City);
            databaseCommand.AddParameter("Company_Province", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Province, configuration.CompanyData.Province);
            databaseCommand.AddParameter("Company_Country", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Country, configuration.CompanyData.Country);
            databaseCommand.AddParameter("Company_Phone", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Phone, configuration.CompanyData.Phone);
            databaseCommand.AddParameter("Company_Email", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Email, configuration.CompanyData.Email);
            databaseCommand.AddParameter("Company_Logo", DatabaseParameterFieldType.ByteArray, configuration.CompanyData.Logo);
            databaseCommand.AddParameter("AACode", DatabaseParameterFieldType.Byte, configuration.AACode.Value);
            databaseCommand.AddParameter("TimeFormat", DatabaseParameterFieldType.Byte, configuration.DateTimeSettings.TimeFormat);
            databaseCommand.AddParameter("DateFormat", DatabaseParameterFieldType.Byte, configuration.DateTimeSettings.DateFormat);
            databaseCommand.AddParameter("HandInDefaultDays", DatabaseParameterFieldType.Integer, configuration.DateTimeSettings.HandInDefaultDays);
            databaseCommand.AddParameter("EmployeeValidityDefaultDays", DatabaseParameterFieldType.Integer, configuration.DateTimeSettings.EmployeeValidityDefaultDays);
            databaseCommand.AddParameter("UserConfigureDST", DatabaseParameterFieldType.Boolean, configuration.DateTimeSettings.AllowUserToConfigureDST);
            databaseCommand.AddParameter("NotifyOverDueKeys", DatabaseParameterFieldType.Boolean, configuration.Notifications.NotifyOverdueKeys);
            databaseCommand.AddParameter("NotifyOverDueEmployees", DatabaseParameterFieldType.Boolean, configuration.Notifications.NotifyOverdueEmployees);
            databaseCommand.AddParameter("NotifyOverDueVisitors", DatabaseParameterFieldType.Boolean, configuration.Notifications.NotifyOverdueVisitors);
            databaseCommand.AddParameter("AllowEditingAlternativeMarkings", DatabaseParameterFieldType.Boolean, configuration.Other.AllowEditingAlternativeMarkings);
            databaseCommand.AddParameter("ForceToApplyDynamicKeyChangesManually", DatabaseParameterFieldType.Boolean, configuration.Other.ForceToApplyDynamicKeyChangesManually);
            databaseCommand.AddParameter("NotifyBackupReminders", DatabaseParameterFieldType.Boolean, configuration.Notifications.NotifyBackupReminders);
            databaseCommand.AddParameter("BackupReminders", DatabaseParameterFieldType.ByteArray, new BackupReminderUtils().ConfigurationBackupReminderWeekToBytes(configuration.BackupReminders));
            DateTime dateTime = configuration.Notifications.LastBackupRemindersGeneratedDateTime;
            databaseCommand.AddParameter("LastBackupRemindersGeneratedDateTime", DatabaseParameterFieldType.DateTime, configuration.Notifications.LastBackupRemindersGeneratedDateTime);
            databaseCommand.AddParameter("AutomaticallyDeleteAuditTrails", DatabaseParameterFieldType.Boolean, configuration.Retention.AutomaticallyDeleteAudiTrails);
            databaseCommand.AddParameter("DaysToDeleteAuditTrails", DatabaseParameterFieldType.Integer, configuration.Retention.DaysToResetAuditTrail);
            databaseCommand.AddParameter("ForceCKeyPinAfterIdle", DatabaseParameterFieldType.Boolean, configuration.Security.ForceCKeyPinAfterIdle);
            databaseCommand.AddParameter("IdleTime", DatabaseParameterFieldType.Integer, configuration.Security.IdleTime);
            databaseCommand.AddParameter("AutomaticallyDeleteLogFiles", DatabaseParameterFieldType.Boolean, configuration.Retention.AutomaticallyDeleteLogFiles);
            databaseCommand.AddParameter("DaysToDeleteLogFiles", DatabaseParameterFieldType.Integer, configuration.Retention.DaysToDeleteLogFiles);
            databaseCommand.AddParameter("DBLicenseCustomLockID", DatabaseParameterFieldType.ByteArray, configuration.Other.DBLicenseCustomLockID);
            databaseCommand.AddParameter("AutomaticallyDeleteEvents", DatabaseParameterFieldType.Boolean, configuration.Retention.AutomaticallyDeleteEvents);
            databaseCommand.AddParameter("DaysToDeleteEvents", DatabaseParameterFieldType.Integer, configuration.Retention.DaysToDeleteEvents);
            databaseCommand.AddParameter("DefaultKeyValidityMode", DatabaseParameterFieldType.Byte, configuration.DateTimeSettings.DefaultKeyValidityMode);
            databaseCommand.AddParameter("UseScheduleWhenDefaultKeyValidityAlways", DatabaseParameterFieldType.Boolean, configuration.DateTimeSettings.UseScheduleWhenDefaultKeyValidityAlways);
            databaseCommand.AddParameter("BackupPath", DatabaseParameterFieldType.String, configuration.Other.BackupPath);
            databaseCommand.AddParameter("LastCOMPort", DatabaseParameterFieldType.String, configuration.Other.LastCOMPort);
            databaseCommand.AddParameter("LicensedMKS", DatabaseParameterFieldType.String, licenseMKS);

            int rowsAffected = databaseCommand.Execute();

        }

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

            CLIQAPIEncrypter encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.ECB, GetKey());
            byte[] rawData = encrypter.Decrypt(DbLicenseCustomLockID);

            // Convert to string, turn null padding into spaces and trim the end.
            return Encoding.UTF8.GetString(rawData).Replace('\0', ' ').TrimEnd();

        }

        private byte[] GetKey()
        {
            byte[] key = { (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0 };
            return key;
        }

    }

}
