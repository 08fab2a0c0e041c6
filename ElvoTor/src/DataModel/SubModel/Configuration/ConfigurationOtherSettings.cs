/*
 * Groups miscellaneous application settings: editing and start-up flags, the to-do list flag, a
 * custom lock ID, two backup paths, the last COM port, a licence string and the default lockchart
 * edit mode. The constructor assigns every default.
 */
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.DataModel.SubModel.Configuration
{
    public class ConfigurationOtherSettings
    {
        public ConfigurationOtherSettings()
        {
            AllowEditingAlternativeMarkings = true;
            ForceToApplyDynamicKeyChangesManually = false;
            ForceToShowPDOptionOnStart = false;
            // No custom lock ID is set by default, so code reading this property must handle null.
            DBLicenseCustomLockID = null;
            // This default is read from the ILocationManager resolved through the service locator,
            // so that service must be registered before construction. Every other default here is
            // a constant.
            BackupPath = ServiceLocator.Current.GetService<ILocationManager>().GetMyDocumentsLocation();
            LastCOMPort = "";
            LicensedMKS = "";
            DefaultLockchartEditMode = LockchartEditMode.Cylinders;
            DisplayToDoList = true;
            CreateBackupsOnClose = false;
            // Starts empty while CreateBackupsOnClose is off, and is held separately from
            // BackupPath.
            CloseBackupPath = "";
            EnableRunnerKeyChecked = false;
        }

        public bool AllowEditingAlternativeMarkings { get; set; }

        public bool ForceToApplyDynamicKeyChangesManually { get; set; }
        public bool DisplayToDoList { get; set; }

        public bool EnableRunnerKeyChecked { get; set; }

        public bool ForceToShowPDOptionOnStart { get; set; }

        public byte[] DBLicenseCustomLockID { get; set; }

        public string BackupPath { get; set; }

        public string LastCOMPort { get; set; }

        public string LicensedMKS { get; set; }

        public LockchartEditMode DefaultLockchartEditMode { get; set; }

        public bool CreateBackupsOnClose { get; set; }

        public string CloseBackupPath { get; set; }
    }
}
