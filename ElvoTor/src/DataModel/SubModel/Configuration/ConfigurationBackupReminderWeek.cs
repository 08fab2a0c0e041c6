/*
 * Holds one backup-reminder setting object for each weekday, Sunday through Saturday, as seven
 * separately settable properties.
 */
using ElvoTor.DataModel.SubModel.Configuration.Sub;

namespace ElvoTor.DataModel.SubModel.Configuration
{
    public class ConfigurationBackupReminderWeek
    {
        #region Constructor

        /// <summary>
        /// Creates a new ConfigurationBackupReminderDay for each of the seven days, so a freshly
        /// built week has no null day. The setters are public, so any day can later be replaced,
        /// including with null.
        /// </summary>
        public ConfigurationBackupReminderWeek()
        {
            Sunday = new ConfigurationBackupReminderDay();
            Monday = new ConfigurationBackupReminderDay();
            Tuesday = new ConfigurationBackupReminderDay();
            Wednesday = new ConfigurationBackupReminderDay();
            Thursday = new ConfigurationBackupReminderDay();
            Friday = new ConfigurationBackupReminderDay();
            Saturday = new ConfigurationBackupReminderDay();
        }

        #endregion

        #region Properties

        public ConfigurationBackupReminderDay Sunday { get; set; }

        public ConfigurationBackupReminderDay Monday { get; set; }

        public ConfigurationBackupReminderDay Tuesday { get; set; }

        public ConfigurationBackupReminderDay Wednesday { get; set; }

        public ConfigurationBackupReminderDay Thursday { get; set; }

        public ConfigurationBackupReminderDay Friday { get; set; }

        public ConfigurationBackupReminderDay Saturday { get; set; }

        #endregion
    }
}
