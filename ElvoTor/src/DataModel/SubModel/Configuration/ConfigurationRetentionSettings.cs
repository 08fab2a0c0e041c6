/*
 * Holds retention settings. Audit trails, log files and events each have a flag that enables
 * automatic deletion and a day count.
 */
namespace ElvoTor.DataModel.SubModel.Configuration
{
    public class ConfigurationRetentionSettings
    {
        #region Constructor

        /// <summary>
        /// By default only log files are deleted automatically, after 90 days. Audit trails default
        /// to 30 days and events to 90, with their deletion switched off.
        /// </summary>
        public ConfigurationRetentionSettings()
        {
            AutomaticallyDeleteAudiTrails = false;
            DaysToResetAuditTrail = 30;
            AutomaticallyDeleteLogFiles = true;
            DaysToDeleteLogFiles = 90;
            AutomaticallyDeleteEvents = false;
            DaysToDeleteEvents = 90;
        }

        #endregion

        #region Properties

        public bool AutomaticallyDeleteAudiTrails { get; set; }

        public int DaysToResetAuditTrail { get; set; }

        public bool AutomaticallyDeleteLogFiles { get; set; }

        public int DaysToDeleteLogFiles { get; set; }

        public bool AutomaticallyDeleteEvents { get; set; }

        public int DaysToDeleteEvents { get; set; }

        #endregion
    }
}
