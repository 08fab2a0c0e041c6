/*
 * Carries the application configuration in and out of a backup as one section of simple values.
 * GetData reads the live Configuration from ConfigurationTransceiver and copies each setting into
 * a property, turning enums into bytes, byte arrays into hexadecimal text and the last reminder
 * timestamp into invariant "F" text. SaveData does the reverse: it builds a new Configuration from
 * those properties, converts each value back to its configuration type and passes the result to
 * ConfigurationTransceiver.CreateConfiguration. The properties are the only state shared between
 * the two calls, and their setters store whatever they are given without checks.
 */
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Utils.Configuration;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Globalization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// A backup section whose public properties mirror configuration settings one for one; a
    /// setting only survives a backup round trip if it is copied in GetData, written back in
    /// SaveData and given a default in the constructor.
    /// </summary>
    public class MBSectionConfiguration : MBDataPart
    {
        /// <summary>
        /// Backing fields keep the form this section stores, not the configuration's own types, so
        /// enum settings are bytes and binary data and timestamps are strings.
        /// </summary>
        private byte _AACode;
        private byte _TimeFormat;
        private byte _DateFormat;
        private bool _AllowUserConfigureDST;
        private string _CompanyDataName;
        private string _CompanyDataAddress;
        private string _CompanyDataZipCode;
        private string _CompanyDataCity;
        private string _CompanyDataProvince;
        private string _CompanyDataCountry;
        private string _CompanyDataPhone;
        private string _CompanyDataEmail;
        /// <summary>
        /// Holds hexadecimal text made by HexadecimalUtils from the logo bytes, not the bytes
        /// themselves.
        /// </summary>
        private string _CompanyDataLogo;
        private bool _NotifyOverdueKeys;
        private bool _NotifyOverdueEmployees;
        private bool _NotifyOverdueVisitors;
        private bool _AllowEditingAltMarkings;
        private bool _ForceToApplyDynamicKeyChangesManually;
        private bool _NotifyBackupReminder;
        /// <summary>
        /// Hexadecimal text of the byte encoding of the backup reminder week.
        /// </summary>
        private string _BackupRemindersScheduleData;
        /// <summary>
        /// Timestamp text in the invariant "F" pattern, parsed back in SaveData.
        /// </summary>
        private string _LastBackupRemindersGeneratedDateTime;
        private bool _AutomaticallyDeleteAuditTrails;
        private int _DaysToResetAuditTrail;
        private int _HandInDefaultPeriod;
        private int _EmployeeValidityDefaultPeriod;
        private bool _ForceCKeyPinAfterIdle;
        private int _CKeyPinIdleTime;
        private int _DaysToDeleteLogFiles;
        private bool _AutomaticallyDeleteLogFiles;
        private int _DaysToDeleteEvents;
        private bool _AutomaticallyDeleteEvents;
        private byte _DefaultKeyValidityMode;
        private bool _UseScheduleWhenDefaultKeyValidityAlways;
        private string _BackupPath;
        private string _LastCOMPort;
        private string _LicensedMKS;
        private int _HeartbeatTime;
        private bool _EnableOfflineSettings;
        private int _OfflineRevalidationsPerKey;
        private int _OfflineRevalidationPeriod;
        private byte _DefaultLockchartEditMode;
        private bool _ForceToShowPDOptionOnStart;
        private bool _DisplayToDoList;
        private bool _CreateBackupsOnClose;
        private string _CloseBackupPath;
        private bool _EnableRunnerKeyChecked;

        /// <summary>
        /// Defaults apply when a section exists before GetData runs or before loaded data replaces
        /// them. Several are non-zero: forced key PIN after idle is on with idle time 30, log files
        /// and events use 90, key validity mode is 2, heartbeat is 10, offline revalidation uses 5
        /// per key and period 8, and the to-do list is shown.
        /// </summary>
        public MBSectionConfiguration()
        {
            AACode = 0;
            TimeFormat = 0;
            DateFormat= 0;
            AllowUserConfigureDST = false;
            CompanyDataName = "";
            CompanyDataAddress = "";
            CompanyDataZipCode = "";
            CompanyDataCity = "";
            CompanyDataProvince = "";
            CompanyDataCountry = "";
            CompanyDataPhone = "";
            CompanyDataEmail = "";
            CompanyDataLogo = "";
            NotifyOverdueKeys = false;
            NotifyOverdueEmployees= false;
            NotifyOverdueVisitors = false;
            AllowEditingAltMarkings = false;
            ForceToApplyDynamicKeyChangesManually = false;
            NotifyBackupReminder = false;
            BackupRemindersScheduleData = "";
            // DateTime.ParseExact in SaveData throws FormatException on an empty string, so this
            // value must be replaced by GetData or by loaded backup data before SaveData runs.
            LastBackupRemindersGeneratedDateTime = "";
            AutomaticallyDeleteAuditTrails = false;
            DaysToResetAuditTrail = 0;            
            HandInDefaultPeriod = 0;            
            EmployeeValidityDefaultPeriod= 0;            
            ForceCKeyPinAfterIdle = true;            
            CKeyPinIdleTime= 30;            
            DaysToDeleteLogFiles = 90;            
            AutomaticallyDeleteLogFiles= false;            
            DaysToDeleteEvents= 90;            
            AutomaticallyDeleteEvents= false;            
            DefaultKeyValidityMode= 2;            
            UseScheduleWhenDefaultKeyValidityAlways = false;            
            // Resolves ILocationManager through ServiceLocator while the constructor runs, so
            // ServiceLocator.Current has to be set up with that service before any section of this
            // type is created.
            BackupPath= ServiceLocator.Current.GetService<ILocationManager>().GetMyDocumentsLocation();            
            LastCOMPort = "";            
            LicensedMKS= "";            
            HeartbeatTime= 10;            
            EnableOfflineSettings = false;            
            OfflineRevalidationsPerKey= 5;            
            OfflineRevalidationPeriod= 8;            
            DefaultLockchartEditMode= 0;            
            ForceToShowPDOptionOnStart = false;            
            DisplayToDoList= true;            
            CreateBackupsOnClose = false;            
            CloseBackupPath = "";
            EnableRunnerKeyChecked = false;
        }

        /// <summary>
        /// Byte form of the configuration's AACode: GetData casts AACode.Value to byte and SaveData
        /// rebuilds it with AACode.FromByte, so the stored value is limited to the 0–255 range of a
        /// byte.
        /// </summary>
        public byte AACode
        {
            get
            {
                return _AACode;
            }
            set
            {
                _AACode = value;
            }
        }

        /// <summary>
        /// Numeric value of a TimeFormatSetting; SaveData casts it straight back to the enum.
        /// </summary>
        public byte TimeFormat
        {
            get
            {
                return _TimeFormat;
            }
            set
            {
                _TimeFormat = value;
            }
        }

        /// <summary>
        /// Numeric value of a DateFormatSetting; SaveData casts it straight back to the enum.
        /// </summary>
        public byte DateFormat
        {
            get
            {
                return _DateFormat;
            }
            set
            {
                _DateFormat = value;
            }
        }

        /// <summary>
        /// Copied to and from DateTimeSettings.AllowUserToConfigureDST.
        /// </summary>
        public bool AllowUserConfigureDST
        {
            get
            {
                return _AllowUserConfigureDST;
            }
            set
            {
                _AllowUserConfigureDST = value;
            }
        }

        /// <summary>
        /// Company data strings are copied unchanged in both directions, so a null in the
        /// configuration is stored here as null.
        /// </summary>
        public string CompanyDataName
        {
            get
            {
                return _CompanyDataName;
            }
            set
            {
                _CompanyDataName = value;
            }
        }

        public string CompanyDataAddress
        {
            get
            {
                return _CompanyDataAddress;
            }
            set
            {
                _CompanyDataAddress = value;
            }
        }

        public string CompanyDataZipCode
        {
            get
            {
                return _CompanyDataZipCode;
            }
            set
            {
                _CompanyDataZipCode = value;
            }
        }

        public string CompanyDataCity
        {
            get
            {
                return _CompanyDataCity;
            }
            set
            {
                _CompanyDataCity = value;
            }
        }

        public string CompanyDataProvince
        {
            get
            {
                return _CompanyDataProvince;
            }
            set
            {
                _CompanyDataProvince = value;
            }
        }

        public string CompanyDataCountry
        {
            get
            {
                return _CompanyDataCountry;
            }
            set
            {
                _CompanyDataCountry = value;
            }
        }

        public string CompanyDataPhone
        {
            get
            {
                return _CompanyDataPhone;
            }
            set
            {
                _CompanyDataPhone = value;
            }
        }

        public string CompanyDataEmail
        {
            get
            {
                return _CompanyDataEmail;
            }
            set
            {
                _CompanyDataEmail = value;
            }
        }

        /// <summary>
        /// SaveData decodes this text only when it is not the empty string, and then discards
        /// decoded logos shorter than 100 bytes.
        /// </summary>
        public string CompanyDataLogo
        {
            get
            {
                return _CompanyDataLogo;
            }
            set
            {
                _CompanyDataLogo = value;
            }
        }

        /// <summary>
        /// The three overdue flags map one to one onto configuration.Notifications.
        /// </summary>
        public bool NotifyOverdueKeys
        {
            get
            {
                return _NotifyOverdueKeys;
            }
            set
            {
                _NotifyOverdueKeys = value;
            }
        }
        public bool NotifyOverdueEmployees
        {
            get
            {
                return _NotifyOverdueEmployees;
            }
            set
            {
                _NotifyOverdueEmployees = value;
            }
        }

        public bool NotifyOverdueVisitors
        {
            get
            {
                return _NotifyOverdueVisitors;
            }
            set
            {
                _NotifyOverdueVisitors = value;
            }
        }

        /// <summary>
        /// Maps to Other.AllowEditingAlternativeMarkings, whose name differs from this property's.
        /// </summary>
        public bool AllowEditingAltMarkings
        {
            get
            {
                return _AllowEditingAltMarkings;
            }
            set
            {
                _AllowEditingAltMarkings = value;
            }
        }

    
        /// <summary>
        /// Copied from and written back to DateTimeSettings.HandInDefaultDays.
        /// </summary>
        public int HandInDefaultPeriod
        {
            get
            {
                return _HandInDefaultPeriod;
            }
            set
            {
                _HandInDefaultPeriod = value;
            }
        }
    

        /// <summary>
        /// Copied from and written back to DateTimeSettings.EmployeeValidityDefaultDays.
        /// </summary>
        public int EmployeeValidityDefaultPeriod
        {
            get
            {
                return _EmployeeValidityDefaultPeriod;
            }
            set
            {
                _EmployeeValidityDefaultPeriod = value;
            }
        }
       

        /// <summary>
        /// Maps to Other.ForceToApplyDynamicKeyChangesManually.
        /// </summary>
        public bool ForceToApplyDynamicKeyChangesManually
        {
            get
            {
                return _ForceToApplyDynamicKeyChangesManually;
            }
            set
            {
                _ForceToApplyDynamicKeyChangesManually = value;
            }
        }

        /// <summary>
        /// Maps to Notifications.NotifyBackupReminders.
        /// </summary>
        public bool NotifyBackupReminder
        {
            get
            {
                return _NotifyBackupReminder;
            }
            set
            {
                _NotifyBackupReminder = value;
            }
        }


        /// <summary>
        /// Hexadecimal text of the bytes BackupReminderUtils makes from
        /// configuration.BackupReminders; SaveData decodes the hex and hands the bytes to
        /// BytesToConfigurationBackupReminderWeek, so the two conversions must agree on the byte
        /// layout.
        /// </summary>
        public string BackupRemindersScheduleData
        {
            get
            {
                return _BackupRemindersScheduleData;
            }
            set
            {
                _BackupRemindersScheduleData = value;
            }
        }

        /// <summary>
        /// The invariant "F" pattern has no fractional seconds and no offset, so a restored
        /// timestamp loses sub-second precision and comes back from ParseExact with
        /// DateTimeKind.Unspecified.
        /// </summary>
        public string LastBackupRemindersGeneratedDateTime
        {
            get
            {
                return _LastBackupRemindersGeneratedDateTime;
            }
            set
            {
                _LastBackupRemindersGeneratedDateTime = value;
            }
        }

        /// <summary>
        /// Maps to Retention.AutomaticallyDeleteAudiTrails, spelled as the configuration member is.
        /// </summary>
        public bool AutomaticallyDeleteAuditTrails
        {
            get
            {
                return _AutomaticallyDeleteAuditTrails;
            }
            set
            {
                _AutomaticallyDeleteAuditTrails = value;
            }
        }

        /// <summary>
        /// Copied to and from Retention.DaysToResetAuditTrail.
        /// </summary>
        public int DaysToResetAuditTrail
        {
            get
            {
                return _DaysToResetAuditTrail;
            }
            set
            {
                _DaysToResetAuditTrail = value;
            }
        }

        /// <summary>
        /// Copied to and from Security.ForceCKeyPinAfterIdle; the constructor default is true.
        /// </summary>
        public bool ForceCKeyPinAfterIdle
        {
            get
            {
                return _ForceCKeyPinAfterIdle;
            }
            set
            {
                _ForceCKeyPinAfterIdle = value;
            }
        }

        /// <summary>
        /// Copied to and from Security.IdleTime rather than a member with this property's name; the
        /// constructor default is 30.
        /// </summary>
        public int CKeyPinIdleTime
        {
            get
            {
                return _CKeyPinIdleTime;
            }
            set
            {
                _CKeyPinIdleTime = value;
            }
        }

        /// <summary>
        /// Paired with DaysToDeleteLogFiles; both map onto configuration.Retention.
        /// </summary>
        public bool AutomaticallyDeleteLogFiles
        {
            get
            {
                return _AutomaticallyDeleteLogFiles;
            }
            set
            {
                _AutomaticallyDeleteLogFiles = value;
            }
        }

        public int DaysToDeleteLogFiles
        {
            get
            {
                return _DaysToDeleteLogFiles;
            }
            set
            {
                _DaysToDeleteLogFiles = value;
            }
        }

        /// <summary>
        /// Paired with AutomaticallyDeleteEvents; both map onto configuration.Retention, and the
        /// constructor default is 90.
        /// </summary>
        public int DaysToDeleteEvents
        {
            get
            {
                return _DaysToDeleteEvents;
            }
            set
            {
                _DaysToDeleteEvents = value;
            }
        }

        public bool AutomaticallyDeleteEvents
        {
            get
            {
                return _AutomaticallyDeleteEvents;
            }
            set
            {
                _AutomaticallyDeleteEvents = value;
            }
        }

        /// <summary>
        /// Numeric value of a KeyValidityMode; the constructor default 2 is cast back to that enum
        /// unchanged by SaveData.
        /// </summary>
        public byte DefaultKeyValidityMode
        {
            get
            {
                return _DefaultKeyValidityMode;
            }
            set
            {
                _DefaultKeyValidityMode = value;
            }
        }

        /// <summary>
        /// Copied to and from DateTimeSettings.UseScheduleWhenDefaultKeyValidityAlways.
        /// </summary>
        public bool UseScheduleWhenDefaultKeyValidityAlways
        {
            get
            {
                return _UseScheduleWhenDefaultKeyValidityAlways;
            }
            set
            {
                _UseScheduleWhenDefaultKeyValidityAlways = value;
            }
        }

        /// <summary>
        /// GetData replaces the My Documents default from the constructor with Other.BackupPath.
        /// </summary>
        public string BackupPath
        {
            get
            {
                return _BackupPath;
            }
            set
            {
                _BackupPath = value;
            }
        }

        /// <summary>
        /// Copied as text to and from Other.LastCOMPort.
        /// </summary>
        public string LastCOMPort
        {
            get
            {
                return _LastCOMPort;
            }
            set
            {
                _LastCOMPort = value;
            }
        }

        /// <summary>
        /// Copied as text to and from Other.LicensedMKS.
        /// </summary>
        public string LicensedMKS
        {
            get
            {
                return _LicensedMKS;
            }
            set
            {
                _LicensedMKS = value;
            }
        }

        /// <summary>
        /// Copied to and from Remote.HeartbeatTime; the constructor default is 10.
        /// </summary>
        public int HeartbeatTime
        {
            get
            {
                return _HeartbeatTime;
            }
            set
            {
                _HeartbeatTime = value;
            }
        }

        /// <summary>
        /// This flag and the two revalidation values below map onto configuration.Remote.
        /// </summary>
        public bool EnableOfflineSettings
        {
            get
            {
                return _EnableOfflineSettings;
            }
            set
            {
                _EnableOfflineSettings = value;
            }
        }

        public int OfflineRevalidationsPerKey
        {
            get
            {
                return _OfflineRevalidationsPerKey;
            }
            set
            {
                _OfflineRevalidationsPerKey = value;
            }
        }

        public int OfflineRevalidationPeriod
        {
            get
            {
                return _OfflineRevalidationPeriod;
            }
            set
            {
                _OfflineRevalidationPeriod = value;
            }
        }

        /// <summary>
        /// Numeric value of a LockchartEditMode, cast back to that enum by SaveData.
        /// </summary>
        public byte DefaultLockchartEditMode
        {
            get
            {
                return _DefaultLockchartEditMode;
            }
            set
            {
                _DefaultLockchartEditMode = value;
            }
        }

        /// <summary>
        /// This and the following flags and paths map onto configuration.Other.
        /// </summary>
        public bool ForceToShowPDOptionOnStart
        {
            get
            {
                return _ForceToShowPDOptionOnStart;
            }
            set
            {
                _ForceToShowPDOptionOnStart = value;
            }
        }


        public bool DisplayToDoList
        {
            get
            {
                return _DisplayToDoList;
            }
            set
            {
                _DisplayToDoList = value;
            }
        }

        public bool CreateBackupsOnClose
        {
            get
            {
                return _CreateBackupsOnClose;
            }
            set
            {
                _CreateBackupsOnClose = value;
            }
        }

        /// <summary>
        /// Copied as text to and from Other.CloseBackupPath.
        /// </summary>
        public string CloseBackupPath
        {
            get
            {
                return _CloseBackupPath;
            }
            set
            {
                _CloseBackupPath = value;
            }
        }

        public bool EnableRunnerKeyChecked
        {
            get
            {
                return _EnableRunnerKeyChecked;
            }
            set
            {
                _EnableRunnerKeyChecked = value;
            }
        }

        /// <summary>
        /// Fetches the live configuration once through ConfigurationTransceiver.GetConfiguration
        /// and copies every setting into the matching property, converting enums to bytes and
        /// binary and date values to text so the section holds only simple values.
        /// </summary>
        public void GetData(MBContext context)
        {
            Configuration configuration = ConfigurationTransceiver.GetConfiguration();

            // Narrows AACode.Value to a byte; SaveData reverses this with AACode.FromByte.
            AACode = (byte)configuration.AACode.Value;

            // Enum settings are stored by their numeric value.
            TimeFormat = (byte)configuration.DateTimeSettings.TimeFormat;
            DateFormat = (byte)configuration.DateTimeSettings.DateFormat;
            AllowUserConfigureDST = configuration.DateTimeSettings.AllowUserToConfigureDST;

            CompanyDataName = configuration.CompanyData.Name;
            CompanyDataAddress = configuration.CompanyData.Address;
            CompanyDataZipCode = configuration.CompanyData.ZipCode;
            CompanyDataCity = configuration.CompanyData.City;
            CompanyDataProvince = configuration.CompanyData.Province;
            CompanyDataCountry = configuration.CompanyData.Country;
            CompanyDataPhone = configuration.CompanyData.Phone;
            CompanyDataEmail = configuration.CompanyData.Email;

            // A missing logo is stored as the hexadecimal text of an empty array rather than as
            // null, so both branches leave a string produced by HexadecimalUtils.
            if (configuration.CompanyData.Logo != null)
            {
                CompanyDataLogo = HexadecimalUtils.ByteArrayToHexadecimal(configuration.CompanyData.Logo);
            }
            else
            {
                CompanyDataLogo = HexadecimalUtils.ByteArrayToHexadecimal(new byte[0]);
            }


            NotifyOverdueKeys = configuration.Notifications.NotifyOverdueKeys;
            NotifyOverdueEmployees = configuration.Notifications.NotifyOverdueEmployees;
            NotifyOverdueVisitors = configuration.Notifications.NotifyOverdueVisitors;
            HandInDefaultPeriod= configuration.DateTimeSettings.HandInDefaultDays;
            EmployeeValidityDefaultPeriod = configuration.DateTimeSettings.EmployeeValidityDefaultDays;

            AllowEditingAltMarkings = configuration.Other.AllowEditingAlternativeMarkings;

            HandInDefaultPeriod = configuration.DateTimeSettings.HandInDefaultDays;
            EmployeeValidityDefaultPeriod = configuration.DateTimeSettings.EmployeeValidityDefaultDays;

            ForceToApplyDynamicKeyChangesManually = configuration.Other.ForceToApplyDynamicKeyChangesManually;

            NotifyBackupReminder = configuration.Notifications.NotifyBackupReminders;
            // Turns the reminder week into bytes with BackupReminderUtils and then into
            // hexadecimal text; SaveData undoes the two steps in reverse order.
            BackupRemindersScheduleData = HexadecimalUtils.ByteArrayToHexadecimal(new BackupReminderUtils().ConfigurationBackupReminderWeekToBytes(configuration.BackupReminders));
            // Formatting with the invariant culture lets SaveData parse the text with the same
            // pattern whatever culture the machine uses.
            LastBackupRemindersGeneratedDateTime = configuration.Notifications.LastBackupRemindersGeneratedDateTime.ToString("F", CultureInfo.InvariantCulture);

            // Reads the configuration member spelled AutomaticallyDeleteAudiTrails.
            AutomaticallyDeleteAuditTrails = configuration.Retention.AutomaticallyDeleteAudiTrails;
            DaysToResetAuditTrail = configuration.Retention.DaysToResetAuditTrail;

            ForceCKeyPinAfterIdle = configuration.Security.ForceCKeyPinAfterIdle;
            // Security.IdleTime feeds CKeyPinIdleTime.
            CKeyPinIdleTime = configuration.Security.IdleTime;

            AutomaticallyDeleteLogFiles = configuration.Retention.AutomaticallyDeleteLogFiles;
            DaysToDeleteLogFiles = configuration.Retention.DaysToDeleteLogFiles;

            AutomaticallyDeleteEvents = configuration.Retention.AutomaticallyDeleteEvents;
            DaysToDeleteEvents = configuration.Retention.DaysToDeleteEvents;


            // The key validity mode enum is narrowed to its numeric byte value.
            DefaultKeyValidityMode = (byte)configuration.DateTimeSettings.DefaultKeyValidityMode;
            UseScheduleWhenDefaultKeyValidityAlways = configuration.DateTimeSettings.UseScheduleWhenDefaultKeyValidityAlways;

            // Replaces the constructor's My Documents default with the configured path.
            BackupPath = configuration.Other.BackupPath;
            LastCOMPort = configuration.Other.LastCOMPort;
            LicensedMKS = configuration.Other.LicensedMKS;
            HeartbeatTime = configuration.Remote.HeartbeatTime;
            EnableOfflineSettings = configuration.Remote.EnableOfflineSettings;
            OfflineRevalidationsPerKey = configuration.Remote.OfflineRevalidationsPerKey;
            OfflineRevalidationPeriod = configuration.Remote.OfflineRevalidationPeriod;

            // The lockchart edit mode enum is narrowed to its numeric byte value.
            DefaultLockchartEditMode = (byte)configuration.Other.DefaultLockchartEditMode;
            ForceToShowPDOptionOnStart= configuration.Other.ForceToShowPDOptionOnStart;
            DisplayToDoList= configuration.Other.DisplayToDoList;
            CreateBackupsOnClose = configuration.Other.CreateBackupsOnClose;
            CloseBackupPath = configuration.Other.CloseBackupPath;
            EnableRunnerKeyChecked = configuration.Other.EnableRunnerKeyChecked;
        }

      

        /// <summary>
        /// Builds a new Configuration from the properties and hands it to
        /// ConfigurationTransceiver.CreateConfiguration; settings this section does not carry keep
        /// whatever a new Configuration starts with, not the values of the configuration in use.
        /// </summary>
        public void SaveData(MBContext context)
        {
            Configuration configuration = new Configuration();

            // Rebuilds AACode from its stored byte.
            configuration.AACode = ElvoTor.CLIQ.CLIQObjects.AACode.FromByte(AACode);
            // Decodes the hexadecimal schedule to bytes, then to the reminder week, the reverse of
            // the two steps in GetData.
            configuration.BackupReminders = new BackupReminderUtils().BytesToConfigurationBackupReminderWeek(HexadecimalUtils.HexadecimalToByteArray(BackupRemindersScheduleData));

            // A byte cast to an enum is not checked against the defined members, so any number
            // 0–255 is stored as given.
            configuration.DateTimeSettings.TimeFormat = (ElvoTor.Types.Configuration.TimeFormatSetting)TimeFormat;
            configuration.DateTimeSettings.DateFormat = (ElvoTor.Types.Configuration.DateFormatSetting)DateFormat;
            configuration.DateTimeSettings.AllowUserToConfigureDST = AllowUserConfigureDST;
            configuration.DateTimeSettings.HandInDefaultDays = HandInDefaultPeriod;
            configuration.DateTimeSettings.EmployeeValidityDefaultDays = EmployeeValidityDefaultPeriod;

            configuration.CompanyData.Name = CompanyDataName;
            configuration.CompanyData.Address = CompanyDataAddress;
            configuration.CompanyData.ZipCode = CompanyDataZipCode;
            configuration.CompanyData.City = CompanyDataCity;
            configuration.CompanyData.Province = CompanyDataProvince;
            configuration.CompanyData.Country = CompanyDataCountry;
            configuration.CompanyData.Phone = CompanyDataPhone;
            configuration.CompanyData.Email = CompanyDataEmail;

            // When the logo text is empty, no decoding happens and Logo keeps the value the new
            // Configuration gave it.
            if (CompanyDataLogo != "")
            {
                configuration.CompanyData.Logo = HexadecimalUtils.HexadecimalToByteArray(CompanyDataLogo);
            }

            // Decoded logos shorter than 100 bytes are discarded: a 99-byte array becomes null
            // while a 100-byte array is kept.
            if (configuration.CompanyData.Logo.Length < 100)
            {
                configuration.CompanyData.Logo = null;
            }

            configuration.Notifications.NotifyOverdueKeys = NotifyOverdueKeys;
            configuration.Notifications.NotifyOverdueEmployees = NotifyOverdueEmployees;
            configuration.Notifications.NotifyOverdueVisitors = NotifyOverdueVisitors;
            configuration.Notifications.NotifyBackupReminders = NotifyBackupReminder;
            // ParseExact needs the exact "F" text written by GetData; an empty or differently
            // formatted string throws FormatException and ends SaveData before CreateConfiguration
            // is called.
            configuration.Notifications.LastBackupRemindersGeneratedDateTime = DateTime.ParseExact(LastBackupRemindersGeneratedDateTime, "F", CultureInfo.InvariantCulture);


            // Writes back to Other.AllowEditingAlternativeMarkings, the member GetData read.
            configuration.Other.AllowEditingAlternativeMarkings = AllowEditingAltMarkings;
            configuration.Other.ForceToApplyDynamicKeyChangesManually = ForceToApplyDynamicKeyChangesManually;

            configuration.Retention.AutomaticallyDeleteAudiTrails = AutomaticallyDeleteAuditTrails;
            configuration.Retention.DaysToResetAuditTrail = DaysToResetAuditTrail;

            configuration.Security.ForceCKeyPinAfterIdle = ForceCKeyPinAfterIdle;
            configuration.Security.IdleTime = CKeyPinIdleTime;

            configuration.Retention.AutomaticallyDeleteLogFiles = AutomaticallyDeleteLogFiles;
            configuration.Retention.DaysToDeleteLogFiles = DaysToDeleteLogFiles;

            configuration.Retention.AutomaticallyDeleteEvents = AutomaticallyDeleteEvents;
            configuration.Retention.DaysToDeleteEvents = DaysToDeleteEvents;


            // Casts the stored byte back to KeyValidityMode without checking it is a defined
            // member.
            configuration.DateTimeSettings.DefaultKeyValidityMode = (ElvoTor.Types.Keys.KeyValidityMode)DefaultKeyValidityMode;
            configuration.DateTimeSettings.UseScheduleWhenDefaultKeyValidityAlways = UseScheduleWhenDefaultKeyValidityAlways;

            // Paths and port text go back unchanged; the Remote values follow.
            configuration.Other.BackupPath = BackupPath;
            configuration.Other.LastCOMPort = LastCOMPort;
            configuration.Other.LicensedMKS = LicensedMKS;
            configuration.Remote.HeartbeatTime = HeartbeatTime;
            configuration.Remote.EnableOfflineSettings = EnableOfflineSettings;
            configuration.Remote.OfflineRevalidationsPerKey = OfflineRevalidationsPerKey;
            configuration.Remote.OfflineRevalidationPeriod = OfflineRevalidationPeriod;

            // Casts the stored byte back to LockchartEditMode without checking it is a defined
            // member.
            configuration.Other.DefaultLockchartEditMode = (ElvoTor.Types.Lockchart.LockchartEditMode)DefaultLockchartEditMode;
            configuration.Other.ForceToShowPDOptionOnStart = ForceToShowPDOptionOnStart;
            configuration.Other.DisplayToDoList = DisplayToDoList;
            configuration.Other.CreateBackupsOnClose = CreateBackupsOnClose;
            configuration.Other.CloseBackupPath = CloseBackupPath;
            configuration.Other.EnableRunnerKeyChecked = EnableRunnerKeyChecked;


            // Reached only after every conversion above succeeds, so an exception in any of them
            // means CreateConfiguration is never called.
            ConfigurationTransceiver.CreateConfiguration(configuration);
        }
    }
}
