/*
 * Shows Windows Forms open and save file dialogs with localized titles and filters, and returns
 * the path the user picked or null. Filter and title texts come from a language manager that is
 * resolved on first use. Open dialogs decide their result only from whether the dialog's FileName
 * is non-empty. Save dialogs first require an OK result and prefill the folder and name from a
 * default path. The two backup save dialogs also write a newly chosen folder back to the
 * configuration service, and every method wraps any exception in a new Exception that carries only
 * the original message.
 */
using ElvoTor.Managers.Base;
using ElvoTor.Managers.FileDialogs.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Logging.Constants;
using System;
using System.IO;
using System.Windows.Forms;

namespace ElvoTor.Managers.FileDialogs
{
    public class FileDialogManager : ManagerBase, IFileDialogManager
    {
        /// <summary>
        /// Cached language manager, filled by the LanguageManager property on first access rather
        /// than by the constructor.
        /// </summary>
        private ILanguageManager _languageManager;

        #region Constructors

        /// <summary>
        /// The constructor does nothing beyond the base class; dependencies are fetched when first
        /// needed.
        /// </summary>
        public FileDialogManager() : base()
        {
        }
        
        #endregion

        #region Properties

        /// <summary>
        /// Each filter property asks the language manager on every read; nothing is cached in this
        /// class.
        /// </summary>
        public string ImportELSorXMLFilter { get { return LanguageManager[LogMessages.FileDialog_Defaults_ExportELSOrXMLFilter_87A]; } }

        public string ImportELSFilter { get { return LanguageManager[LogMessages.FileDialog_Defaults_ExportELSFilter_87B]; } }

        public string ImportA2BFilter { get { return LanguageManager[LogMessages.FileDialog_Defaults_ExportELSFilter_87C]; } }

        public string ImportLicenseFilter { get { return LanguageManager[LogMessages.FileDialog_Defaults_ImportLicenseFilter_87D]; } }

        public string OpenImageFilter { get { return LanguageManager[LogMessages.FileDialog_Defaults_ImportJPGOrPNGFilter_87G]; } }

        public string SavePDFFilter { get { return LanguageManager[LogMessages.FileDialog_Defaults_SavePDFFilter_87I]; } }

        public string SaveExcelFilter { get { return LanguageManager[LogMessages.FileDialog_Defaults_SaveExcelFilter_87J]; } }

        /// <summary>
        /// ShowCSVOpenDialog also uses this filter, so changing it affects both the open and the
        /// save CSV dialogs.
        /// </summary>
        public string SaveCSVFilter { get { return LanguageManager[LogMessages.FileDialog_Defaults_SaveCSVFilter_87K]; } }

        /// <summary>
        /// Shared by ShowFMBOpenDialog and ShowSaveFMBDialog. The system manager backup filter
        /// below is shared the same way by the SMB open and save dialogs.
        /// </summary>
        public string SaveFullManagerBackupFilter { get { return LanguageManager[LogMessages.FileDialog_Defaults_SaveFullManagerBackup_87E]; } }

        public string SaveSystemManagerBackupFilter { get { return LanguageManager[LogMessages.FileDialog_Defaults_SaveSystemManagerBackup_87F]; } }

        public string SaveSystemXMLFilter { get { return LanguageManager[LogMessages.FileDialog_Defaults_SaveSystemXMLFilter_87H]; } }

        public string SaveConfigFileFilter { get { return LanguageManager[LogMessages.FileDialog_Defaults_SaveConfigFileFilter_87L]; } }

        public string SaveSystemOrFullManagerBackupFilter { get { return LanguageManager[LogMessages.FileDialog_Defaults_SaveSysOrFullMgrBackup_87M]; } }

        private ILanguageManager LanguageManager
        {
            get
            {
                // Resolving here means ILanguageManager only has to be registered by the time the
                // first filter or title is read.
                if (_languageManager == null)
                {
                    _languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }
                return _languageManager;
            }
        }

        #endregion

        #region Methods

        public string ShowELSorXMLOpenDialog()
        {
            try
            {
                FileDialog dialog = new OpenFileDialog();

                // Filter must be a Windows Forms filter string of description|pattern pairs. A
                // malformed localized text makes this assignment throw ArgumentException, which
                // the catch below turns into a plain Exception.
                dialog.Filter = ImportELSorXMLFilter;
                dialog.Title = LanguageManager[LogMessages.FileDialog_Defaults_OpenFileTitle_088];

                // The DialogResult is not checked. A new OpenFileDialog starts with an empty
                // FileName, so cancelling normally leaves it empty and the method returns null.
                var results = dialog.ShowDialog();
                if (!string.IsNullOrEmpty(dialog.FileName))
                {
                    return dialog.FileName;
                }

                return null;
            }
            catch (Exception e)
            {
                // Callers get a plain Exception with only the message text. The original type,
                // inner exception and stack trace are not kept, so callers cannot catch by
                // specific exception type.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Same steps as ShowELSorXMLOpenDialog, with only the ELS filter.
        /// </summary>
        public string ShowELSOpenDialog()
        {
            try
            {
                FileDialog dialog = new OpenFileDialog();

                dialog.Filter = ImportELSFilter;
                dialog.Title = LanguageManager[LogMessages.FileDialog_Defaults_OpenFileTitle_088];

                var results = dialog.ShowDialog();
                if (!string.IsNullOrEmpty(dialog.FileName))
                {
                    return dialog.FileName;
                }

                return null;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        
        public string ShowA2BOpenDialog()
        {
            try
            {
                FileDialog dialog = new OpenFileDialog();

                dialog.Filter = ImportA2BFilter;
                // Unlike the ELS open dialogs, the title comes from the OpenFirstFileTitle_089
                // key.
                dialog.Title = LanguageManager[LogMessages.FileDialog_Defaults_OpenFirstFileTitle_089];

                var results = dialog.ShowDialog();
                if (!string.IsNullOrEmpty(dialog.FileName))
                {
                    return dialog.FileName;
                }

                return null;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public string ShowImageOpenDialog()
        {
            try
            {
                FileDialog dialog = new OpenFileDialog();

                dialog.Filter = OpenImageFilter;
                dialog.Title = LanguageManager[LogMessages.FileDialog_Defaults_SelectImageTitle_90A];

                var results = dialog.ShowDialog();
                if (!string.IsNullOrEmpty(dialog.FileName))
                {
                    return dialog.FileName;
                }
                return null;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public string ShowCSVOpenDialog()
        {
            try
            {
                FileDialog dialog = new OpenFileDialog();
                dialog.Filter = SaveCSVFilter;
                // Uses the SaveCSVFilter text and the OpenImageDialogTitle_090B title key, the
                // same title key the three backup open dialogs below use.
                dialog.Title = LanguageManager[LogMessages.FileDialog_Defaults_OpenImageDialogTitle_090B];
                DialogResult results = dialog.ShowDialog();
                // Returns null when FileName is empty and the selected path otherwise, the same
                // rule as the open dialogs above with the test reversed.
                if (string.IsNullOrEmpty(dialog.FileName)) { return null; }

                return dialog.FileName;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Lists files that match the full manager backup filter; the result follows the
        /// empty-FileName rule of ShowCSVOpenDialog.
        /// </summary>
        public string ShowFMBOpenDialog(string backupFilePath) {
            try
            {
                FileDialog dialog = new OpenFileDialog();
                dialog.Filter = SaveFullManagerBackupFilter;
                dialog.Title = LanguageManager[LogMessages.FileDialog_Defaults_OpenImageDialogTitle_090B];
                DialogResult results = dialog.ShowDialog();
                if (string.IsNullOrEmpty(dialog.FileName)) { return null; }
                return dialog.FileName;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// System manager backup counterpart of ShowFMBOpenDialog, differing only in filter.
        /// </summary>
        public string ShowSMBOpenDialog(string backupFilePath) {
            try
            {
                FileDialog dialog = new OpenFileDialog();
                dialog.Filter = SaveSystemManagerBackupFilter;
                dialog.Title = LanguageManager[LogMessages.FileDialog_Defaults_OpenImageDialogTitle_090B];
                DialogResult results = dialog.ShowDialog();
                if (string.IsNullOrEmpty(dialog.FileName)) { return null; }

                return dialog.FileName;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Uses the combined system-or-full backup filter, so one dialog can list both kinds of
        /// backup.
        /// </summary>
        public string ShowSMBOrFMBOpenDialog(string backupFilePath) {
            try
            {
                FileDialog dialog = new OpenFileDialog();
                dialog.Filter = SaveSystemOrFullManagerBackupFilter;
                dialog.Title = LanguageManager[LogMessages.FileDialog_Defaults_OpenImageDialogTitle_090B];
                DialogResult results = dialog.ShowDialog();
                if (string.IsNullOrEmpty(dialog.FileName)) { return null; }

                return dialog.FileName;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Follows the ShowCSVOpenDialog pattern with the license filter and its own title key.
        /// </summary>
        public string ShowLicenseOpenDialog()
        {
            try
            {
                FileDialog dialog = new OpenFileDialog();
                dialog.Filter = ImportLicenseFilter;
                dialog.Title = LanguageManager[LogMessages.FileDialog_Defaults_OpenLicenseDialogTitle_093];
                DialogResult results = dialog.ShowDialog();
                if (string.IsNullOrEmpty(dialog.FileName)) { return null; }
                return dialog.FileName;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public string SavePDFDialog(string defaultFilePath)
        {
            try
            {
                FileDialog dialog = new SaveFileDialog();
                dialog.Filter = SavePDFFilter;
                dialog.Title = LanguageManager[LogMessages.FileDialog_Defaults_SaveFileDialogTitle_091];
                // The default path is split in two. For "C:\Exports\report.pdf" the dialog opens
                // in "C:\Exports" with "report.pdf" already in the name box.
                dialog.InitialDirectory = Path.GetDirectoryName(defaultFilePath);
                dialog.FileName = Path.GetFileName(defaultFilePath);

                var results = dialog.ShowDialog();
                // A save dialog returns null for any result other than OK. This check is required
                // because FileName still holds the prefilled default name after a cancel.
                if(results != DialogResult.OK) { return null; }
                if (!string.IsNullOrEmpty(dialog.FileName))
                {
                    return dialog.FileName;
                }

                return null;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Same steps as SavePDFDialog, with the Excel filter.
        /// </summary>
        public string SaveExcelDialog(string defaultFilePath)
        {
            try
            {
                FileDialog dialog = new SaveFileDialog();
                dialog.Filter = SaveExcelFilter;
                dialog.Title = LanguageManager[LogMessages.FileDialog_Defaults_SaveFileDialogTitle_091];
                dialog.InitialDirectory = Path.GetDirectoryName(defaultFilePath);
                dialog.FileName = Path.GetFileName(defaultFilePath);
                var results = dialog.ShowDialog();
                if (results != DialogResult.OK) { return null; }
                if (!string.IsNullOrEmpty(dialog.FileName))
                {
                    return dialog.FileName;
                }
                return null;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public string SaveCSVDialog(string defaultFilePath)
        {
            try
            {
                FileDialog dialog = new SaveFileDialog();
                dialog.Filter = SaveCSVFilter;
                dialog.Title = LanguageManager[LogMessages.FileDialog_Defaults_SaveFileDialogTitle_091];
                // InitialDirectory and FileName only prefill the dialog. The user can still move
                // elsewhere, and the returned full path is whatever the dialog reports on OK.
                dialog.InitialDirectory = Path.GetDirectoryName(defaultFilePath);
                dialog.FileName = Path.GetFileName(defaultFilePath);
                var results = dialog.ShowDialog();
                if (results != DialogResult.OK) { return null; }
                if (!string.IsNullOrEmpty(dialog.FileName))
                {
                    return dialog.FileName;
                }
                return null;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public string ShowSaveFMBDialog(string defaultFilePath)
        {
            try
            {
                FileDialog dialog = new SaveFileDialog();
                dialog.Filter = SaveFullManagerBackupFilter;
                dialog.Title = LanguageManager[LogMessages.FileDialog_Defaults_SaveFileDialogTitle_091];
                dialog.InitialDirectory = Path.GetDirectoryName(defaultFilePath);
                dialog.FileName = Path.GetFileName(defaultFilePath);
                var results = dialog.ShowDialog();
                if (results != DialogResult.OK) { return null; }
                if (!string.IsNullOrEmpty(dialog.FileName))
                {
                    // Save new path to configuration
                    if(Path.GetDirectoryName(dialog.FileName) != Path.GetDirectoryName(defaultFilePath))
                    {
                        // Reached only when the chosen folder differs from the default's. The !=
                        // compares directory strings ordinally and case-sensitively, so
                        // "C:\Backups" against "c:\backups" still counts as a change.
                        var ConfigurationService = ServiceLocator.Current.GetService<IConfigurationService>();

                        // BackupPath is set on the live Configuration object, and that same object
                        // is then passed to UpdateConfiguration.
                        ConfigurationService.Configuration.Other.BackupPath = Path.GetDirectoryName(dialog.FileName);
                        ConfigurationService.UpdateConfiguration(ConfigurationService.Configuration);
                    }
                    return dialog.FileName;
                }
                return null;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Same as ShowSaveFMBDialog but with the system manager backup filter. It also writes a
        /// changed folder to the same BackupPath, so both backup kinds share one stored folder.
        /// </summary>
        public string ShowSaveSMBDialog(string defaultFilePath) {
            try
            {
                FileDialog dialog = new SaveFileDialog();
                dialog.Filter = SaveSystemManagerBackupFilter;
                dialog.Title = LanguageManager[LogMessages.FileDialog_Defaults_SaveFileDialogTitle_091];
                dialog.InitialDirectory = Path.GetDirectoryName(defaultFilePath);
                dialog.FileName = Path.GetFileName(defaultFilePath);
                var results = dialog.ShowDialog();
                if (results != DialogResult.OK) { return null; }
                if (!string.IsNullOrEmpty(dialog.FileName))
                {
                    if (Path.GetDirectoryName(dialog.FileName) != Path.GetDirectoryName(defaultFilePath))
                    {
                        var ConfigurationService = ServiceLocator.Current.GetService<IConfigurationService>();

                        ConfigurationService.Configuration.Other.BackupPath = Path.GetDirectoryName(dialog.FileName);
                        ConfigurationService.UpdateConfiguration(ConfigurationService.Configuration);
                    }
                    return dialog.FileName;
                }
                return null;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// ShowSaveXMLDialog and ShowSaveConfigFileDialog follow SavePDFDialog's steps with their
        /// own filters and do not touch the configuration.
        /// </summary>
        public string ShowSaveXMLDialog(string defaultFilePath)
        {
            try
            {
                FileDialog dialog = new SaveFileDialog();
                dialog.Filter = SaveSystemXMLFilter;
                dialog.Title = LanguageManager[LogMessages.FileDialog_Defaults_SaveFileDialogTitle_091];
                dialog.InitialDirectory = Path.GetDirectoryName(defaultFilePath);
                dialog.FileName = Path.GetFileName(defaultFilePath);
                var results = dialog.ShowDialog();
                if (results != DialogResult.OK) { return null; }
                if (!string.IsNullOrEmpty(dialog.FileName))
                {
                    return dialog.FileName;
                }
                return null;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public string ShowSaveConfigFileDialog(string defaultFilePath)
        {
            try
            {
                FileDialog dialog = new SaveFileDialog();
                dialog.Filter = SaveConfigFileFilter;
                dialog.Title = LanguageManager[LogMessages.FileDialog_Defaults_SaveFileDialogTitle_091];
                dialog.InitialDirectory = Path.GetDirectoryName(defaultFilePath);
                dialog.FileName = Path.GetFileName(defaultFilePath);
                var results = dialog.ShowDialog();
                if (results != DialogResult.OK) { return null; }
                if (!string.IsNullOrEmpty(dialog.FileName))
                {
                    return dialog.FileName;
                }
                return null;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        public string ShowSaveUsbTraceFileDialog(string defaultFilePath)
        {
            try
            {
                FileDialog dialog = new SaveFileDialog();
                // Unlike the other save dialogs, no Filter is set, so the dialog offers no
                // file-type list.
                dialog.Title = LanguageManager[LogMessages.FileDialog_Defaults_SaveFileDialogTitle_091];
                dialog.InitialDirectory = Path.GetDirectoryName(defaultFilePath);
                dialog.FileName = Path.GetFileName(defaultFilePath);
                var results = dialog.ShowDialog();
                if (results != DialogResult.OK) { return null; }
                if (!string.IsNullOrEmpty(dialog.FileName))
                {
                    return dialog.FileName;
                }
                return null;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion
    }
}
