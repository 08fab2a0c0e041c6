/*
 * Groups the application settings into one object: an AACode plus separate sections for date and
 * time, company data, notifications, other settings, retention, backup reminders, security and
 * remote access. The constructor creates every section, so each getter returns an instance until
 * one is replaced. Only AACode and BackupReminders can be replaced; the other sections are changed
 * in place through their own members. No change notification is raised here.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel.SubModel.Configuration;

namespace ElvoTor.DataModel
{
	public class Configuration
	{
		#region Class variables

		private AACode _code;
		private ConfigurationDateTimeSettings _dateTimeSettings;
		private ConfigurationCompanyData _companyData;
		private ConfigurationNotificationSettings _notifications;
		private ConfigurationOtherSettings _other;
        private ConfigurationBackupReminderWeek _backupReminderWeek;
        private ConfigurationRetentionSettings _configurationRetentionSettings;
		private ConfigurationSecuritySettings _configurationSecuritySettings;
		private ConfigurationRemoteSettings _configurationRemoteSettings;

		#endregion

		#region Constructor

		/// <summary>
		/// Every field is filled here, so a new Configuration has no null section.
		/// </summary>
		public Configuration()
		{
			_code = new AACode();
			_dateTimeSettings = new ConfigurationDateTimeSettings();
			_companyData = new ConfigurationCompanyData();
			_notifications = new ConfigurationNotificationSettings();
			_other = new ConfigurationOtherSettings();
            _configurationRetentionSettings = new ConfigurationRetentionSettings();
            _backupReminderWeek = new ConfigurationBackupReminderWeek();
			_configurationSecuritySettings = new ConfigurationSecuritySettings();
			_configurationRemoteSettings = new ConfigurationRemoteSettings();
		}

        #endregion

        #region Public methods

        public AACode AACode
		{
			get
			{
				return _code;
			}
			set
			{
				// Assigning the same reference is skipped; any other value, null included, is
				// stored.
				if ((object)_code == (object)value)
				{
					return;
				}

				_code = value;
			}
		}

		public ConfigurationDateTimeSettings DateTimeSettings
		{
			get
			{
				return _dateTimeSettings;
			}
		}

		public ConfigurationCompanyData CompanyData
		{
			get
			{
				return _companyData;
			}
		}

		public ConfigurationNotificationSettings Notifications
		{
			get
			{
				return _notifications;
			}
		}

		public ConfigurationOtherSettings Other
		{
			get
			{
				return _other;
			}
		}

        public ConfigurationRetentionSettings Retention
        {
            get
            {
                return _configurationRetentionSettings;
            }
        }

		public ConfigurationBackupReminderWeek BackupReminders
		{
			get
			{
				return _backupReminderWeek;
			}
			set
			{
                // Stored as given with no check, so assigning null makes BackupReminders return
                // null.
                _backupReminderWeek = value;
			}
		}

		public ConfigurationSecuritySettings Security
		{
			get
			{
				return _configurationSecuritySettings;
			}
		}

        public ConfigurationRemoteSettings Remote
        {
            get
            {
                return _configurationRemoteSettings;
            }
        }
        #endregion
    }
}
