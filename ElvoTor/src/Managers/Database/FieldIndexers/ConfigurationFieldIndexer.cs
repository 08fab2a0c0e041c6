/*
 * Builds a Configuration object from a settings row. GenerateFieldIndexes resolves each setting
 * column's position by name into the public int fields, and Read pulls values by those positions
 * into the sections of the new object: CompanyData, DateTimeSettings, Notifications, Retention,
 * Security, Remote and Other. Most settings are grouped behind a single -1 check on one column of
 * the group, so each group is either read in full or left at the defaults that new Configuration()
 * supplies. AACode, the audit trail retention pair and CustomLockID are read without any check.
 * When the close-backup path is empty, Read asks the service locator's ILocationManager for a
 * fallback.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Configuration;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.User;
using ElvoTor.Utils.Configuration;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Locations.Interfaces;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Indexes start at -1 and are only replaced by GenerateFieldIndexes; Read uses them as they
    /// are, so the indexer must be regenerated before it is used on a row set with a different
    /// column order.
    /// </summary>
    public class ConfigurationFieldIndexer : IDatabaseFieldIndexer
    {
        //Fixed settings (fields indexes initialized to -1)
        public int CompanyDataName = -1;
        public int CompanyDataAddress = -1;
        public int CompanyDataZipCode = -1;
        public int CompanyDataCity = -1;
        public int CompanyDataProvince = -1;
        public int CompanyDataCountry = -1;
        public int CompanyDataPhone = -1;
        public int CompanyDataEmail = -1;
        public int CompanyDataLogo = -1;
        public int AACode = -1;
        public int TimeFormat = -1;
        public int DateFormat = -1;
        public int HandInDefaultDays = -1;
        public int EmployeeValidityDefaultDays = -1;
        public int AllowUserConfigureDST = -1;
        public int NotifyOverdueKeys = -1;
        public int NotifyOverdueEmployees = -1;
        public int NotifyOverdueVisitors = -1;
        public int AllowEditingAltMarkings = -1;
        public int ForceToApplyDynamicKeyChangesManually = -1;

        //Backups settings
        public int NotifyBackupReminders = -1;
        public int BackupScheduleData = -1;
        public int LastBackupRemindersGeneratedDateTime = -1;

        //Data retention
        public int DaysToResetAuditTrails = -1;
        public int AutomaticallyDeleteAuditTrails = -1;
        public int ForceCKeyPinAfterIdle = -1;
        public int ForceCKeyPinIdleTime = -1;
        public int DaysToDeleteLogFiles = -1;
        public int AutomaticallyDeleteLogFiles = -1;

        public int CustomLockID = -1;

        public int DaysToDeleteEvents = -1;
        public int AutomaticallyDeleteEvents = -1;

        public int DefaultKeyValidityMode = -1;
        public int UseScheduleWhenDefaultKeyValidityAlways = -1;

        //Other settings
        public int BackupPath = -1;
        public int LastCOMPort = -1;
        public int LicensedMKS = -1;

        //Remote settings
        public int HeartbeatTime = -1;
        public int EnableOfflineSettings = -1;
        public int OfflineRevalidationsPerKey = -1;
        public int OfflineRevalidationPeriod = -1;

        public int DefaultLockchartEditMode = -1;

        public int ForceToShowPDOptionOnStart = -1;
        public int DisplayToDoList = -1;

        public int CreateBackupsOnClose = -1;
        public int CloseBackupPath = -1;

        public int EnableRunnerKeyChecked = -1;

        public ConfigurationFieldIndexer()
        {

        }

        //Returns true if the indexer is already initialized, false otherwise
        public bool IsInitialized
        {
            // Only CompanyDataName is tested. The same column also gates the company-data block in
            // Read, so whenever this returns false, that block is skipped.
            get { return (CompanyDataName != -1); }
        }

        //Generates the field indexes to improve the reading performance
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            // Every lookup overwrites the previous value. Read later tests only one index per
            // group, for example TimeFormat for the date and time formats and NotifyOverdueKeys
            // for the three overdue flags, so the other columns of a group are fetched even if
            // their own lookup gave -1.
            CompanyDataName = rows.GetFieldIndex("CompanyDataName");
            CompanyDataAddress = rows.GetFieldIndex("CompanyDataAddress");
            CompanyDataZipCode = rows.GetFieldIndex("CompanyDataZipCode");
            CompanyDataCity = rows.GetFieldIndex("CompanyDataCity");
            CompanyDataProvince = rows.GetFieldIndex("CompanyDataProvince");
            CompanyDataCountry = rows.GetFieldIndex("CompanyDataCountry");
            CompanyDataPhone = rows.GetFieldIndex("CompanyDataPhone");
            CompanyDataEmail = rows.GetFieldIndex("CompanyDataEmail");
            CompanyDataLogo = rows.GetFieldIndex("CompanyDataLogo");
            AACode = rows.GetFieldIndex("AACode");
            TimeFormat = rows.GetFieldIndex("TimeFormat");
            DateFormat = rows.GetFieldIndex("DateFormat");
            HandInDefaultDays = rows.GetFieldIndex("HandInDefaultDays");
            EmployeeValidityDefaultDays = rows.GetFieldIndex("EmployeeValidityDefaultDays");
            AllowUserConfigureDST = rows.GetFieldIndex("AllowUserConfigureDST");
            NotifyOverdueKeys = rows.GetFieldIndex("NotifyOverdueKeys");
            NotifyOverdueEmployees = rows.GetFieldIndex("NotifyOverdueEmployees");
            NotifyOverdueVisitors = rows.GetFieldIndex("NotifyOverdueVisitors");
            AllowEditingAltMarkings = rows.GetFieldIndex("AllowEditingAltMarkings");
            ForceToApplyDynamicKeyChangesManually = rows.GetFieldIndex("ForceToApplyDynamicKeyChangesManually");

            NotifyBackupReminders = rows.GetFieldIndex("NotifyBackupReminders");
            BackupScheduleData = rows.GetFieldIndex("BackupScheduleData");
            LastBackupRemindersGeneratedDateTime = rows.GetFieldIndex("LastBackupRemindersGeneratedDateTime");

            DaysToResetAuditTrails = rows.GetFieldIndex("DaysToResetAuditTrails");
            AutomaticallyDeleteAuditTrails = rows.GetFieldIndex("AutomaticallyDeleteAuditTrails");
            ForceCKeyPinAfterIdle = rows.GetFieldIndex("ForceCKeyPinAfterIdle");
            ForceCKeyPinIdleTime = rows.GetFieldIndex("ForceCKeyPinIdleTime");
            DaysToDeleteLogFiles = rows.GetFieldIndex("DaysToDeleteLogFiles");
            AutomaticallyDeleteLogFiles = rows.GetFieldIndex("AutomaticallyDeleteLogFiles");
            CustomLockID = rows.GetFieldIndex("CustomLockID");
            DaysToDeleteEvents = rows.GetFieldIndex("DaysToDeleteEvents");
            AutomaticallyDeleteEvents = rows.GetFieldIndex("AutomaticallyDeleteEvents");

            DefaultKeyValidityMode = rows.GetFieldIndex("DefaultKeyValidityMode");
            UseScheduleWhenDefaultKeyValidityAlways = rows.GetFieldIndex("UseScheduleWhenDefaultKeyValidityAlways");

            BackupPath = rows.GetFieldIndex("BackupPath");
            LastCOMPort = rows.GetFieldIndex("LastCOMPort");
            LicensedMKS = rows.GetFieldIndex("LicensedMKS");

            HeartbeatTime = rows.GetFieldIndex("HeartbeatTime");
            EnableOfflineSettings = rows.GetFieldIndex("EnableOfflineSettings");
            OfflineRevalidationsPerKey = rows.GetFieldIndex("OfflineRevalidationsPerKey");
            OfflineRevalidationPeriod = rows.GetFieldIndex("OfflineRevalidationPeriod");

            DefaultLockchartEditMode = rows.GetFieldIndex("DefaultLockchartEditMode");

            ForceToShowPDOptionOnStart = rows.GetFieldIndex("ForceToShowPDOptionOnStart");
            DisplayToDoList = rows.GetFieldIndex("DisplayToDoList");

            CreateBackupsOnClose = rows.GetFieldIndex("CreateBackupsOnClose");
            CloseBackupPath = rows.GetFieldIndex("CloseBackupPath");

            EnableRunnerKeyChecked = rows.GetFieldIndex("EnableRunnerKeyChecked");
        }

        //Read the settings from the database and assigns them to the configuration object
        public ElvoTor.DataModel.Configuration Read(IDatabaseRows rows)
        {
            // Any setting not read below keeps the value set by the Configuration constructor,
            // which is how a row set that lacks a guarded column group still yields an object.
            ElvoTor.DataModel.Configuration configuration = new ElvoTor.DataModel.Configuration();

            #region Company data
            // The one CompanyDataName check gates all nine company columns, including the logo,
            // which is read as raw bytes.
            if (CompanyDataName != -1)
            {
                configuration.CompanyData.Name = rows.GetString(CompanyDataName);
                configuration.CompanyData.Address = rows.GetString(CompanyDataAddress);
                configuration.CompanyData.ZipCode = rows.GetString(CompanyDataZipCode);
                configuration.CompanyData.City = rows.GetString(CompanyDataCity);
                configuration.CompanyData.Province = rows.GetString(CompanyDataProvince);
                configuration.CompanyData.Country = rows.GetString(CompanyDataCountry);
                configuration.CompanyData.Phone = rows.GetString(CompanyDataPhone);
                configuration.CompanyData.Email = rows.GetString(CompanyDataEmail);
                configuration.CompanyData.Logo = rows.GetBytes(CompanyDataLogo);
            }

            // AACode has no -1 check, so it is converted from its stored byte on every call,
            // whatever the layout.
            configuration.AACode = ElvoTor.CLIQ.CLIQObjects.AACode.FromByte(rows.GetByte(AACode));
            #endregion

            #region Date and Time settings
            // TimeFormat's index also decides whether DateFormat and AllowUserConfigureDST are
            // read; both format bytes are cast to their enums with no range check.
            if (TimeFormat != -1)
            {
                configuration.DateTimeSettings.TimeFormat = (TimeFormatSetting)rows.GetByte(TimeFormat);
                configuration.DateTimeSettings.DateFormat = (DateFormatSetting)rows.GetByte(DateFormat);
                configuration.DateTimeSettings.AllowUserToConfigureDST = rows.GetBoolean(AllowUserConfigureDST);
            }

            // This block is gated on EmployeeValidityDefaultDays, although HandInDefaultDays is
            // read first inside it.
            if (EmployeeValidityDefaultDays != -1)
            {
                configuration.DateTimeSettings.HandInDefaultDays = rows.GetInteger(HandInDefaultDays);
                configuration.DateTimeSettings.EmployeeValidityDefaultDays = rows.GetInteger(EmployeeValidityDefaultDays);
            }

            // All three overdue flags depend on the NotifyOverdueKeys column being found.
            if (NotifyOverdueKeys != -1)
            {
                configuration.Notifications.NotifyOverdueKeys = rows.GetBoolean(NotifyOverdueKeys);
                configuration.Notifications.NotifyOverdueEmployees = rows.GetBoolean(NotifyOverdueEmployees);
                configuration.Notifications.NotifyOverdueVisitors = rows.GetBoolean(NotifyOverdueVisitors);
            }

            // AllowEditingAltMarkings, ForceToApplyDynamicKeyChangesManually and BackupPath below
            // each have their own index check, so each can be missing on its own.
            if (AllowEditingAltMarkings != -1)
            {
                configuration.Other.AllowEditingAlternativeMarkings = rows.GetBoolean(AllowEditingAltMarkings);
            }

            if (ForceToApplyDynamicKeyChangesManually != -1)
            {
                configuration.Other.ForceToApplyDynamicKeyChangesManually = rows.GetBoolean(ForceToApplyDynamicKeyChangesManually);
            }

            if (BackupPath != -1)
            {
                configuration.Other.BackupPath = rows.GetString(BackupPath);
            }

            // The reminder flag is read whenever its column exists, but the schedule and the
            // last-generated timestamp are set only when the schedule column returns non-null
            // bytes; otherwise configuration.BackupReminders and that timestamp keep their
            // defaults.
            if (NotifyBackupReminders != -1)
            {
                configuration.Notifications.NotifyBackupReminders = rows.GetBoolean(NotifyBackupReminders);

                if (rows.GetBytes(BackupScheduleData) != null)
                {
                    // The schedule bytes are fetched again here instead of reusing the result of
                    // the null check, and a new BackupReminderUtils converts them with
                    // BytesToConfigurationBackupReminderWeek.
                    configuration.BackupReminders = new BackupReminderUtils().BytesToConfigurationBackupReminderWeek(rows.GetBytes(BackupScheduleData));

                    configuration.Notifications.LastBackupRemindersGeneratedDateTime = rows.GetDateTime(LastBackupRemindersGeneratedDateTime);
                }
            }
            #endregion

            #region Data Retention
            // The audit trail retention pair and CustomLockID below are read with no -1 check, so
            // any row layout passed in must carry these columns.
            configuration.Retention.DaysToResetAuditTrail = rows.GetInteger(DaysToResetAuditTrails);
            configuration.Retention.AutomaticallyDeleteAudiTrails = rows.GetBoolean(AutomaticallyDeleteAuditTrails);

            // The custom lock ID is stored as raw bytes; nothing here converts it.
            configuration.Other.DBLicenseCustomLockID = rows.GetBytes(CustomLockID);

            if (LastCOMPort != -1)
            {
                configuration.Other.LastCOMPort = rows.GetString(LastCOMPort);
            }

            if (LicensedMKS != -1)
            {
                configuration.Other.LicensedMKS = rows.GetString(LicensedMKS);
            }

            // The PIN idle time is read only together with its flag, and both are gated on the
            // ForceCKeyPinAfterIdle column.
            if (ForceCKeyPinAfterIdle != -1)
            {
                configuration.Security.ForceCKeyPinAfterIdle = rows.GetBoolean(ForceCKeyPinAfterIdle);
                configuration.Security.IdleTime = rows.GetInteger(ForceCKeyPinIdleTime);
            }

            // Each retention pair is gated on its days column: log files here, events in the next
            // block.
            if (DaysToDeleteLogFiles != -1)
            {
                configuration.Retention.DaysToDeleteLogFiles = rows.GetInteger(DaysToDeleteLogFiles);
                configuration.Retention.AutomaticallyDeleteLogFiles = rows.GetBoolean(AutomaticallyDeleteLogFiles);
            }

            if (DaysToDeleteEvents != -1)
            {
                configuration.Retention.DaysToDeleteEvents = rows.GetInteger(DaysToDeleteEvents);
                configuration.Retention.AutomaticallyDeleteEvents = rows.GetBoolean(AutomaticallyDeleteEvents);
            }
            #endregion

            #region Key Options
            if (DefaultKeyValidityMode != -1)
            {
                // The validity mode byte is cast to KeyValidityMode with no range check, and the
                // schedule flag is read only when the mode column exists.
                configuration.DateTimeSettings.DefaultKeyValidityMode = (KeyValidityMode)rows.GetByte(DefaultKeyValidityMode);
                configuration.DateTimeSettings.UseScheduleWhenDefaultKeyValidityAlways = rows.GetBoolean(UseScheduleWhenDefaultKeyValidityAlways);
            }
            #endregion

            #region Remote settings
            // HeartbeatTime's index gates all four remote settings, including the offline
            // revalidation count and period.
            if (HeartbeatTime != -1)
            {
                configuration.Remote.HeartbeatTime = rows.GetInteger(HeartbeatTime);
                configuration.Remote.EnableOfflineSettings = rows.GetBoolean(EnableOfflineSettings);
                configuration.Remote.OfflineRevalidationsPerKey = rows.GetInteger(OfflineRevalidationsPerKey);
                configuration.Remote.OfflineRevalidationPeriod = rows.GetInteger(OfflineRevalidationPeriod);
            }
            #endregion

            if (DefaultLockchartEditMode != -1)
            {
                // This is the same unchecked byte-to-enum cast as the other modes: a stored value
                // with no LockchartEditMode member still comes through as its number.
                configuration.Other.DefaultLockchartEditMode = (LockchartEditMode)rows.GetByte(DefaultLockchartEditMode);
            }

            if (ForceToShowPDOptionOnStart != -1)
            {
                configuration.Other.ForceToShowPDOptionOnStart = rows.GetBoolean(ForceToShowPDOptionOnStart);
            }

            if (DisplayToDoList != -1)
            {
                configuration.Other.DisplayToDoList = rows.GetBoolean(DisplayToDoList);
            }

            // CreateBackupsOnClose's index also decides whether CloseBackupPath and
            // EnableRunnerKeyChecked are read, so EnableRunnerKeyChecked keeps its default
            // whenever the close-backup column is absent.
            if (CreateBackupsOnClose != -1)
            {
                configuration.Other.CreateBackupsOnClose = rows.GetBoolean(CreateBackupsOnClose);
                configuration.Other.CloseBackupPath = rows.GetString(CloseBackupPath);
                configuration.Other.EnableRunnerKeyChecked = rows.GetBoolean(EnableRunnerKeyChecked);

                // Only an exactly empty string triggers the fallback; a null path from the row
                // stays null. The fallback resolves ILocationManager through
                // ServiceLocator.Current at read time, so a location manager must be registered
                // before Read meets an empty path.
                if(configuration.Other.CloseBackupPath == "")
                {
                    configuration.Other.CloseBackupPath = ServiceLocator.Current.GetService<ILocationManager>().GetAutomaticBackupLocation();
                }
            }

            return configuration;
        }
    }
}
