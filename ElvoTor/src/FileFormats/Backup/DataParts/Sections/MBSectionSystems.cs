/*
 * Collects systems into the Systems element of a backup and restores them from it, updating a
 * progress view and checking it for cancel requests along the way. GetData(context) exports every
 * system whose software reports the configured AA code. GetData(context, idSystem) exports one
 * system by ID. SaveData branches on the backup type and passes each chosen entry to that entry's
 * own SaveData.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("Systems")]
    public class MBSectionSystems : MBDataPart
    {
        /// <summary>
        /// The value of mksToImport that turns off the system-number filter in SaveData, so that
        /// every system in a Full backup is imported.
        /// </summary>
        private const string AllSystemsKey = "";

        private ILanguageManager _languageManager;
        private IProgressViewActions _progressView;

        public MBSectionSystems()
        {
            Systems = new List<MBSectionSystem>();
        }

        [XmlElement("System")]
        public List<MBSectionSystem> Systems { get; set; }

        /// <summary>
        /// Resolved from ServiceLocator on first access and cached in _progressView;
        /// LanguageManager below follows the same pattern, so neither service is looked up until a
        /// GetData or SaveData call needs it.
        /// </summary>
        private IProgressViewActions ProgressView
        {
            get
            {
                if (_progressView == null)
                {
                    _progressView = ServiceLocator.Current.GetService<IProgressViewActions>();
                }
                return _progressView;
            }
        }

        private ILanguageManager LanguageManager
        {
            get
            {
                if (_languageManager == null)
                {
                    _languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }
                return _languageManager;
            }
        }

        #region GetData/SaveData

        public void GetData(MBContext context)
        {
            ProgressView.SetProgressViewBarMode(UIModel.ViewProgressTasks.ViewProgressTaskIDs.ExportBackup, true, false);
            ProgressView.SetProgressViewText(UIModel.ViewProgressTasks.ViewProgressTaskIDs.ExportBackup, LanguageManager[LanguageConstants.Wait], "");

            string format = LanguageManager[LanguageConstants.CollectingSystemsFormat];

            var allSystems = SystemsTransceiver.GetSystems();
            int systemCount = allSystems.Count;

            ProgressView.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.ExportBackup, 0, systemCount, 0);

            for (int i = 0; i < systemCount; i++)
            {
                // Checked at the top of each pass, so a cancel request stops the export before the
                // next system is read; the text gets a 1-based index, so the third of 10 systems
                // shows 3 and 10.
                ProgressView.CancelIfNeeded(UIModel.ViewProgressTasks.ViewProgressTaskIDs.ExportBackup);
                ProgressView.SetProgressViewText(UIModel.ViewProgressTasks.ViewProgressTaskIDs.ExportBackup, string.Format(format, i + 1, systemCount), "");

                var system = allSystems[i];
                MBSectionSystem sectionSystem = new MBSectionSystem();

                var softwareInformation = ServiceLocator.Current.GetService<ICLIQAPI>().Software.GetSoftwareInformation(system.ID);
                // A system is exported only if its software information exists and its AACompany,
                // cast to byte, equals the configuration's AACode; a null answer skips the system
                // the same way.
                if (softwareInformation == null || (byte)softwareInformation.AACompany != context.Data.Configuration.AACode)
                {
                    continue;
                }

                sectionSystem.GetData(context, system);
                Systems.Add(sectionSystem);
                // The bar advances to i + 1 only for exported systems; a skipped system leaves it
                // at its last value.
                ProgressView.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.ExportBackup, 0, systemCount, i + 1);
            }

            ProgressView.SetProgressViewBarMode(UIModel.ViewProgressTasks.ViewProgressTaskIDs.ExportBackup, false, false);
        }

        /// <summary>
        /// Single-system export with no AA code filter and no bar mode change, only a status text
        /// and a cancel check before the system fetched from ISystemsService is added.
        /// </summary>
        public void GetData(MBContext context, int idSystem)
        {
            ProgressView.SetProgressViewText(UIModel.ViewProgressTasks.ViewProgressTaskIDs.ExportBackup, LanguageManager[LanguageConstants.GettingSystemData], "");
            ProgressView.CancelIfNeeded(UIModel.ViewProgressTasks.ViewProgressTaskIDs.ExportBackup);

            var system = ServiceLocator.Current.GetService<ISystemsService>().GetSystemByID(idSystem);
            MBSectionSystem sectionSystem = new MBSectionSystem();
            sectionSystem.GetData(context, system);
            Systems.Add(sectionSystem);
        }

        /// <summary>
        /// Handles only the System and Full backup types; for any other type nothing is saved.
        /// </summary>
        public void SaveData(MBContext context, ObservableCollection<PersonPhoto> personPhotos, MBHeader header, string mksToImport)
        {
            if (context.BackupType == Types.ManagerBackupType.System)
            {
                ProgressView.SetProgressViewText(UIModel.ViewProgressTasks.ViewProgressTaskIDs.ImportBackup, LanguageManager[LanguageConstants.Wait], "");
                ProgressView.CancelIfNeeded(UIModel.ViewProgressTasks.ViewProgressTaskIDs.ImportBackup);

                // A System backup restores only the first entry, so Systems must hold at least one
                // element; empty text and zeros take the place of the format, index, count and
                // filter that the Full path passes.
                Systems[0].SaveData(context, personPhotos, header, "", 0, 0, "");
            }

            if (context.BackupType == Types.ManagerBackupType.Full)
            {
                ProgressView.SetProgressViewBarMode(UIModel.ViewProgressTasks.ViewProgressTaskIDs.ImportBackup, true, false);
                ProgressView.SetProgressViewText(UIModel.ViewProgressTasks.ViewProgressTaskIDs.ImportBackup, LanguageManager[LanguageConstants.Wait], "");

                string format = LanguageManager[LanguageConstants.ImportingSystemsFormat];

                int systemCount = Systems.Count;
                ProgressView.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.ImportBackup, 0, systemCount, 0);

                for (int i = 0; i < systemCount; i++)
                {
                    ProgressView.CancelIfNeeded(UIModel.ViewProgressTasks.ViewProgressTaskIDs.ImportBackup);
                    // Advances the bar before the filter check, so skipped systems still count;
                    // with 5 systems the third pass sets it to 3 whether or not that system is
                    // imported.
                    ProgressView.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.ImportBackup, 0, systemCount, i + 1);

                    // Unless mksToImport equals AllSystemsKey, only the systems whose SystemNumber
                    // matches it are saved.
                    if (mksToImport != AllSystemsKey && Systems[i].SystemNumber != mksToImport)
                    {
                        continue;
                    }

                    Systems[i].SaveData(context, personPhotos, header, format, i, systemCount, mksToImport);
                }

                ProgressView.SetProgressViewBarMode(UIModel.ViewProgressTasks.ViewProgressTaskIDs.ImportBackup, false, false);
            }
        }

        #endregion
    }
}
