using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts;
using ElvoTor.FileFormats.Backup.Interfaces;
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.FileDialogs.Interfaces;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.Notifications.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.UIModel.Systems;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using ElvoTor.Utils.Security;
using ElvoTor.Utils.Users;
using ElvoTor.Parameters.Export;
using ElvoTor.Parameters.MigrateImportRestore;
using ElvoTor.Views.General;
using ElvoTor.Views.Systems;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using System.Transactions;

namespace ElvoTor.FileFormats.Backup
{
    /// <summary>
    /// Class to manage the Full format Manager Backup(MB) importation(Restore) process.
    /// </summary>
    public class FMBImporter : IFMBImporter
    {
        #region Private Members

        /// <summary>
        /// Keeps a reference to the ProgressView Actions so he can be used
        /// internally
        /// </summary>
        private IProgressViewActions _progressViewActions;

        /// <summary>
        /// Keeps a reference to the Language manager so he can be used
        /// internally
        /// </summary>
        private ILanguageManager _languageManager;

        /// <summary>
        /// Keeps a reference to the Parameter Manager so he can be used
        /// internally
        /// </summary>
        private IParameterManager _parameterManager;

        /// <summary>
        /// Keeps a reference to the Log Manager so he can be used
        /// internally
        /// </summary>
        private ILogManager _logManager;

        /// <summary>
        /// Keeps a reference to the Message Dialog Manager so he can be used
        /// internally
        /// </summary>
        private IMessageDialogManager _messageDialogManager;

        /// <summary>
        /// License file path
        /// </summary>
        private string _licenseFilePath = "";
        #endregion

        #region Interfaces

        /// <summary>
        /// Gets a reference to the ProgressView Actions so he can be used
        /// internally
        /// </summary>
        private IProgressViewActions _PROGRESSVIEWACTIONS
        {
            get
            {
                if (_progressViewActions == null)
                {
                    _progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                }
                return _progressViewActions;
            }
        }

        /// <summary>
        /// Gets a reference to the Language manager so he can be used
        /// internally
        /// </summary>
        private ILanguageManager _LANGUAGEMANAGER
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

        /// <summary>
        /// Gets a reference to the Parameter Manager so he can be used
        /// internally
        /// </summary>
        private IParameterManager _PARAMETERMANAGER
        {
            get
            {
                if (_parameterManager == null)
                {
                    _parameterManager = ServiceLocator.Current.GetService<IParameterManager>();
                }
                return _parameterManager;
            }
        }

        /// <summary>
        /// Gets a reference to the Log Manager so he can be used
        /// internally
        /// </summary>
        private ILogManager _LOGMANAGER
        {
            get
            {
                if (_logManager == null)
                {
                    _logManager = ServiceLocator.Current.GetService<ILogManager>();
                }
                return _logManager;
            }
        }

        /// <summary>
        /// Gets a reference to the Message Dialog Manager so he can be used
        /// internally
        /// </summary>
        private IMessageDialogManager _MESSAGEDIALOGMANAGER
        {
            get
            {
                if (_messageDialogManager == null)
                {
                    _messageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>();
                }
                return _messageDialogManager;
            }
        }

        #endregion
       
        /// <summary>
        /// Generic Constructor
        /// </summary>
        public FMBImporter()
        {

        }

        /// <summary>
        /// Get a restore full backup file from the indicated path.
        /// </summary>
        /// <param name="filePath">Backup file path</param>
        /// <param name="password">Password for the backup file, null if it has no password</param>
        /// <returns>In case of success, the result of the restore process. In case of errors, MBImportResult.UnknownError</returns>
        public MBImportResult Import(string filePath, ProtectedString password, bool migrating = false)
        {
            try
            {   
                // Show the progress view while the backup is restored
            _PROGRESSVIEWACTIONS.ShowProgressView(ViewProgressTaskIDs.ImportBackup, _LANGUAGEMANAGER["ViewProgressImportBackupTextRestoring"], true,
            _LANGUAGEMANAGER["ViewProgressImportBackupTitle"], () =>
            {
                // Restore the backup file
                ImportBackup(filePath, password, migrating);
            }, true);
                // Process the result of the internal import process
                if(!_PARAMETERMANAGER.ExistsParameter<RestoreBackupResultParameter>())
                {
                    return MBImportResult.UnknownError;
                }
                else
                {
                    // The result was set by ImportBackup while it ran inside the progress view.
                    return _PARAMETERMANAGER.GetParameter<RestoreBackupResultParameter>().Result;
                }
            }
            catch (TargetInvocationException ex)
            {
                _LOGMANAGER.LogException(ex.InnerException);
                // A CustomException and other failures both map to UnknownError; only a wrapped
                // cancel is reported as Cancelled.
                if (ex.InnerException is CustomException)
                { 
                    return MBImportResult.UnknownError;
                }
                else if (ex.InnerException is OperationCanceledException)
                { 
                    return MBImportResult.Cancelled;
                }
                else
                { 
                    return MBImportResult.UnknownError;
                }
            }
            catch (CustomException ex)
            {
                _LOGMANAGER.LogException(ex);
                // Only a CustomException thrown directly here is shown to the user; wrapped ones
                // are only logged.
                _MESSAGEDIALOGMANAGER.ShowError(ex.ToUserText());
                return MBImportResult.UnknownError;
            }
            catch (Exception ex)
            {
                _LOGMANAGER.LogException(ex);
                return MBImportResult.UnknownError;
            }
        }

        /// <summary>
        /// Checks if a file is a full backup file
        /// </summary>
        /// <param name="filePath">Backup file path</param>
        /// <returns>In case of success, True, if the file is a full backup file, False if not. In case of errors, False.</returns>
        public bool IsFullBackupFile(string filePath)
        {
            FileStream fs = null;
            try
            {
                // Open the Backup file
                fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);

                // Get available MBContext for the header of the backup file
                MBContext mbc = new MBContext();

                // True if the current file is a full backup file
                return (mbc.GetFileTypeFromHeader(fs) == ManagerBackupType.Full);
            }
            catch (TargetInvocationException ex)
            {
                _LOGMANAGER.LogException(ex.InnerException);
                return false;
            }
            catch (CustomException ex)
            {
                _LOGMANAGER.LogException(ex);
                return false;
            }
            catch (Exception ex)
            {
                _LOGMANAGER.LogException(ex);
                return false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Dispose();
                    fs = null;
                }
            }
        }

        /// <summary>
        /// Restores a Backup File into the database
        /// </summary>
        /// <param name="filePath">Backup file path</param>
        /// <param name="password">Password for the backup file, null if it has no password</param>
        private void ImportBackup(string filePath, ProtectedString password, bool migrating)
        {
            //Stop Notification service
            ServiceLocator.Current.GetService<INotificationsManager>().Stop();

            // Get License manager
            ICLIQLicenseManager licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();

            // Get Configuration service
            IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();

            // File stream of the Backup File to restore
            FileStream bakFileStream = null;

            // Captured before the restore because the restore replaces the configuration; the
            // finally block writes this value back so the database lock ID survives the restore.
            byte[] databaseLockID = configurationService.Configuration.Other.DBLicenseCustomLockID;
            bool hadALicenseFile = false;
            // Starts true so that the finally block keeps the current license when no new license
            // was needed; it is set false only while a replacement license is being installed.
            bool success = true;

            try
            {
                // Open the backup file to restore
                bakFileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);

                // Get a new MBContext but only with the File Header(BackupType)
                MBContext mbc = new MBContext();
                // Only the header type is set here; the content is loaded by
                // GetRestoreFullBackupContent below.
                mbc.BackupType = ManagerBackupType.Full;

                // Change the progress text
                _PROGRESSVIEWACTIONS.SetProgressViewText(ViewProgressTaskIDs.ImportBackup, _LANGUAGEMANAGER["ViewProgressImportBackupTextGettingContent"], "");
                _PROGRESSVIEWACTIONS.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

                // Load the backup file data into the MBContext
                mbc.GetRestoreFullBackupContent(bakFileStream, password);

                _PROGRESSVIEWACTIONS.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

                // Prepare a system numbers list
                ObservableCollection<BackupSystemListItem> systemNumbersList = new ObservableCollection<BackupSystemListItem>();

                // Add all systems in the backup file
                for (int i = 0; i < mbc.Data.Systems.Systems.Count; i++)
                {
                    systemNumbersList.Add(
                        new BackupSystemListItem() { SystemNumber = mbc.Data.Systems.Systems[i].SystemNumber}
                        );
                }
                // Show the System Numbers List View to choose one
                _PARAMETERMANAGER.AddParameter(new BackupShowBackupSystemListParameter(systemNumbersList));
                ViewBackupSystemList view = ServiceLocator.Current.GetService<IViewManager>().ShowViewDialog<ViewBackupSystemList>("ViewBackupSystemList");

                string selectedSystem;
                // Get the selected system
                if (_PARAMETERMANAGER.ExistsParameter<BackupSelectedSystemParameter>())
                {
                    selectedSystem = _PARAMETERMANAGER.GetParameter<BackupSelectedSystemParameter>().SelectedSystem;
                }
                else
                {
                    // With no selection parameter the dialog was closed without choosing, which
                    // counts as a cancel.
                    throw new OperationCanceledException();
                }
                // If All systems
                if (selectedSystem == "")
                {
                    // Ask for confirmation
                    if (_MESSAGEDIALOGMANAGER.ShowQuestion_Cancel_OK(_LANGUAGEMANAGER["ViewRestoreAllSystemsConfirmation"]) != Managers.MessageDialogs.Types.MessageDialogButtonType.OK)
                    {
                        throw new OperationCanceledException();
                    }

                }
                // When migrating, the license check and the database restore are both skipped;
                // only the result parameter is set.
                if (!migrating)
                {
                    // Check Backup license
                    if (CheckBackupLicense(mbc) != 0)
                    {
                        success = false;
                        // Backup license file if exists and we install a backup license
                        if (licenseManager.IsLicenseFileFound())
                        {
                            // The current license file is saved so the finally block can put it
                            // back if installing the new license fails.
                            bool result = licenseManager.DoLicenseFileBackup();
                            hadALicenseFile = true;
                        }
                        int numSystems = mbc.Data.Systems.Systems.Count;
                        string restoringSystems = "";
                        // Builds a comma-separated list of the systems being restored for the
                        // message, e.g. "12, 34" when all systems are selected and the backup
                        // holds 12 and 34.
                        for (int i = 0; i < numSystems; i++)
                        {
                            // If All systems the current one is included
                            if (selectedSystem == "" || selectedSystem == mbc.Data.Systems.Systems[i].SystemNumber)
                            {
                                // First one in the list
                                if (restoringSystems == "")
                                {
                                    restoringSystems = mbc.Data.Systems.Systems[i].SystemNumber;
                                }
                                // Not the first one
                                else
                                {
                                    restoringSystems = restoringSystems + ", " + mbc.Data.Systems.Systems[i].SystemNumber;
                                }
                            }
                        }
                        ElvoTor.Managers.MessageDialogs.Types.MessageDialogButtonType result1 = _MESSAGEDIALOGMANAGER.ShowInformation_Select(_LANGUAGEMANAGER["ViewRestoreSelectCorrectLicense"] + " " + Environment.NewLine + restoringSystems);

                        // Ask for a new license file -licensefilePath is void
                        App.Current.Dispatcher.Invoke((System.Action)(() =>
                        {
                            OpenLicenceFileDialog();
                        }));

                        // Only null is treated as a cancel of the license dialog.
                        if (_licenseFilePath == null)
                        {
                            throw new OperationCanceledException();
                        }
                        // Install new license
                        if (!licenseManager.InstallLicense(_licenseFilePath))
                        {                            
                            _LOGMANAGER.LogTechnical("License check ERROR: It was not possible to install the license");
                            _MESSAGEDIALOGMANAGER.ShowInformation(_LANGUAGEMANAGER["ViewRestoreBackupIncorrectLicense"]);
                            throw new Exception("License check ERROR: New license KO");
                        }

                        // License deadline OK ?
                        DateTime nonDeadline = new DateTime(1970, 1, 1).AddSeconds(-1);
                        // The expiration date does not depend on the system, so each pass of this
                        // loop checks the same value.
                        for (int i = 0; i < numSystems; i++)
                        {
                            if (licenseManager.LicenseExpirationDate() != nonDeadline)
                            {
                                if (licenseManager.LicenseExpirationDate() < DateTime.Now)
                                {
                                    _LOGMANAGER.LogTechnical("License check ERROR: The new license has expired.");
                                    DateTime fecha = licenseManager.LicenseExpirationDate();
                                    // Formats as day/month/year without padding, e.g. 5/3/2024.
                                    string fecha_str = String.Format(@"{0}/{1}/{2}", fecha.Day, fecha.Month, fecha.Year);
                                    _MESSAGEDIALOGMANAGER.ShowInformation(string.Format(_LANGUAGEMANAGER["ViewRestoreBackupLicenseExpiredOn"], fecha_str));
                                    throw new Exception("License check ERROR: New license KO");
                                }
                            }
                        }
                        // New license compatibles with all update systems ?
                        int number_of_systems = CheckBackupLicense(mbc);
                        if (number_of_systems != 0)
                        {
                            _LOGMANAGER.LogTechnical("License check ERROR: New license not compatible with all systems.");
                            bool result = licenseManager.UninstallLicense();
                            if (number_of_systems == 1)
                            {

                                _MESSAGEDIALOGMANAGER.ShowInformation(_LANGUAGEMANAGER["ViewRestoreBackupLicenseNotCompatible"]);
                                throw new Exception("License check ERROR: New license KO");
                            }
                            else
                            {
                                _MESSAGEDIALOGMANAGER.ShowInformation(_LANGUAGEMANAGER["ViewRestoreBackupMultisystemNotLicensed"]);
                            throw new Exception("License check ERROR: New license KO");
                            }
                        }
                        // Reached only when the new license passed every check, so the finally
                        // block deletes the saved license file instead of restoring it.
                        success = true;
                        // Show License features
                        ViewLicenseFeatures view1 = ServiceLocator.Current.GetService<IViewManager>().ShowViewDialog<ViewLicenseFeatures>("ViewLicenseFeatures");
                    }

                    // Only reloaded when no lock ID was captured at the start, so that the finally
                    // block has a value to write back.
                    if (databaseLockID == null)
                    {
                        databaseLockID = configurationService.Configuration.Other.DBLicenseCustomLockID;
                    }
                    // Restore database
                    RestoreSystemDatabase(mbc, selectedSystem);           
                }
                _PROGRESSVIEWACTIONS.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

                // Also reached when migrating, so a migration reports OK without touching the
                // database.
                _PARAMETERMANAGER.AddParameter(new RestoreBackupResultParameter(MBImportResult.OK));
            }
            catch (Exception ex)
            {
                // Only a cancel sets a result here; for other errors no result parameter is added,
                // and Import reports UnknownError or the rethrown exception.
                if (ex is OperationCanceledException)
                {
                    _PARAMETERMANAGER.AddParameter(new RestoreBackupResultParameter(MBImportResult.Cancelled));
                }
                // An InvalidDataException from reading the backup content is shown as a hash
                // mismatch, which can point to a wrong password or a damaged file.
                if (ex is InvalidDataException)
                {
                    _MESSAGEDIALOGMANAGER.ShowError(_LANGUAGEMANAGER["BackupImportDifferentHash"]);
                }
                _PROGRESSVIEWACTIONS.CloseViewProgress(ViewProgressTaskIDs.ImportBackup);
                // Passes the exception to the progress view, which can surface in Import as a
                // TargetInvocationException wrapping it.
                _PROGRESSVIEWACTIONS.ThrowProgressException(ViewProgressTaskIDs.ImportBackup, ex);
            }
            finally
            {               
                // Close the backup file
                if (bakFileStream != null)
                {
                    bakFileStream.Dispose();
                    bakFileStream = null;
                }

                // Runs on success and on failure, so the lock ID and the license file are always
                // dealt with after a restore attempt.
                if (!migrating)
                {                  
                    // Bypass the Configuration cache singleton instance to ensure we are going to work with
                    // updated data from the database
                    ElvoTor.DataModel.Configuration c = configurationService.GetConfiguration();

                    //Restore DBLicenceCustomID
                    configurationService.Configuration.Other.DBLicenseCustomLockID = databaseLockID;
                    configurationService.UpdateConfiguration(configurationService.Configuration);

                    if (success)
                    {
                        if (hadALicenseFile)
                        {                        
                            bool result = licenseManager.DeleteLicenceFileBackup();
                        }
                    }
                    // A failed restore after a license was saved puts the previous license file
                    // back.
                    if (hadALicenseFile && !success)
                    {
                        bool result = licenseManager.RestoreLicenseFileBackup();
                    }
                }
                // Close progress view
                _PROGRESSVIEWACTIONS.CloseViewProgress(ViewProgressTaskIDs.ImportBackup);
            }


        }

        /// <summary>
        /// Open new license file
        /// </summary>
        private void OpenLicenceFileDialog()
        {
            
            IFileDialogManager fileDialogManager = ServiceLocator.Current.GetService<IFileDialogManager>();
            // Stored in a field because it is set inside the dispatcher call and read afterwards
            // by ImportBackup.
            _licenseFilePath = fileDialogManager.ShowLicenseOpenDialog();
        }

        /// <summary>
        /// Restore database corresponding to backup file
        /// </summary>
        /// <param name="mbc">Manager backup context read from backup file</param>
        /// <param name="systemNumber">Restore database corresponding to this system number</param>
        private void RestoreSystemDatabase(MBContext mbc, string systemNumber)
        {
            
            IDatabaseManager databaseManager = ServiceLocator.Current.GetService<IDatabaseManager>();
            ICLIQAPITransceiver transceiver = ServiceLocator.Current.GetService<ICLIQAPITransceiver>();
            ISystemsService systemsService = ServiceLocator.Current.GetService<ISystemsService>();

            bool correct = false;
            try
            {
                // When all systems are restored, AES MKS index enforcement is turned off while the
                // data is replaced, and turned back on in the finally block even if the restore
                // fails.
                if (systemNumber == "")
                {
                    // Disable AESMKS Index enforce
                    transceiver.DisableAESSystemsMKSIndex();
                }

                // Begin Transaction
                using (TransactionScope transactionScope = databaseManager.GenerateAsyncTransactionScope())
                {
                    // Change the progress text
                    _PROGRESSVIEWACTIONS.SetProgressViewText(ViewProgressTaskIDs.ImportBackup, _LANGUAGEMANAGER["ViewProgressImportBackupTextDeleting"], "");
                    _PROGRESSVIEWACTIONS.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
                    // Delete the previous data in the Database
                    DeleteSystemDatabase(systemNumber);

                    // The supervisor password files are not covered by the transaction, so a copy
                    // is made first; the finally block restores it on failure and deletes it on
                    // success.
                    BackupSupervisorPasswordFiles();

                    // Change the progress text
                    _PROGRESSVIEWACTIONS.SetProgressViewText(ViewProgressTaskIDs.ImportBackup, _LANGUAGEMANAGER["ViewProgressImportBackupTextImporting"], "");
                    _PROGRESSVIEWACTIONS.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
                    // Restore the data read from the backup file in the Database
                    mbc.RestoreSystemBackupData(systemNumber);

                    // Complete transaction scope
                    transactionScope.Complete();
                    // Transaction was correct
                    correct = true;
                }
            }
            finally
            {
                // Restore data if an error ocurred when restoring the backup in the Database(Rollback)
                if (!correct)
                {
                    // correct stays false for any exception, including a cancel, so the password
                    // files come back whenever the restore did not complete.
                    RestoreSupervisorPasswordFiles();
                }
                else
                {
                    DeleteBackupSupervisorPasswordFiles();
                }
                if (systemNumber == "")
                {
                    // Enable AESMKS Index enforce
                    transceiver.EnableAESSystemsMKSIndex();
                }
                // Restart the system index
                systemsService.Reset();
            }


        }

        /// <summary>
        /// Deletes the current Database data
        /// </summary>
        private void DeleteSystemDatabase(string systemNumber)
        {
            ISystemsTransceiver systemsTransceiver = ServiceLocator.Current.GetService<ISystemsTransceiver>();
            ISystemsActions systemsActions = ServiceLocator.Current.GetService<ISystemsActions>();

            // Check if one or more systems in the database match with the selected to restore.
            ObservableCollection<SystemData> systems = systemsTransceiver.GetSystems();
            // Overwriting an existing system needs user confirmation; restoring a system number
            // not in the database deletes nothing.
            if (systemNumber != "")
            {
                if (systems.ToList().Find(c => c.SystemNumber == systemNumber) != null)
                {
                    // The system number exists. Inform the user that the system data will be erased.
                    if (_MESSAGEDIALOGMANAGER.ShowInformation_Cancel_OK(_LANGUAGEMANAGER["ViewRestoreSelectedSystemExistsInUnit"]) == Managers.MessageDialogs.Types.MessageDialogButtonType.Cancel)
                    {
                        // Thrown inside the transaction scope, so nothing has been deleted yet
                        // when the user cancels.
                        throw new OperationCanceledException();
                    }
                }
            }

                // Delete all the data of all the systems in the database
                for (int i = 0; i < systems.Count; i++)
                {
                    SystemData system = systems[i];

                    // Delete only the selected system for restore. If all backup to restore, delete all the data.
                    if (systemNumber == "" || system.SystemNumber == systemNumber)
                    {
                        systemsActions.DeleteSystemFromDatabase(system.ID);
                    }
                }

            // Shared configuration, counters, columns and hand-out text templates are cleared only
            // for an all-systems restore, because the backup then replaces them.
            if (systemNumber == "")
            {
                // Delete all configuration data, because all the systems belongs to the backup.
                ServiceLocator.Current.GetService<IConfigurationTransceiver>().DeleteConfiguration();
                ServiceLocator.Current.GetService<ICountersTransceiver>().DeleteCounters();
                // Called as DeleteColumnsByUser(0, 0); these arguments are passed on to the
                // columns transceiver unchanged.
                ServiceLocator.Current.GetService<IColumnsTransceiver>().DeleteColumnsByUser(0, 0);
                ServiceLocator.Current.GetService<IHandOutInTextTemplatesTransceiver>().DeleteHandOutInTextTemplates();
            }
        }

        /// <summary>
        /// Copies the supervisor password file only when one exists, so there may be no copy to
        /// restore later.
        /// </summary>
        private void BackupSupervisorPasswordFiles()
        {
            SupervisorPasswordFileManager supervisorPasswordFileManager = new SupervisorPasswordFileManager();
            if (supervisorPasswordFileManager.ExistsPasswordFile())
            {
                bool result = supervisorPasswordFileManager.BackupSupervisorPasswordFile();
            }
        }
        private void RestoreSupervisorPasswordFiles()
        {
            SupervisorPasswordFileManager supervisorPasswordFileManager = new SupervisorPasswordFileManager();

            // When no copy was made, nothing is restored and the current password file stays as it
            // is.
            if(supervisorPasswordFileManager.ExistsBackupSupervisorPasswordFile())
            {
                bool result = supervisorPasswordFileManager.RestoreBackupSupervisorPasswordFile();
            }
        }
        private void DeleteBackupSupervisorPasswordFiles()
        {
            SupervisorPasswordFileManager supervisorPasswordFileManager = new SupervisorPasswordFileManager();

            if (supervisorPasswordFileManager.ExistsBackupSupervisorPasswordFile())
            {
                bool result = supervisorPasswordFileManager.DeleteBackupSupervisorPasswordFile();
            }
        }
        /// <summary>
        /// Check backup license and selected systems
        /// </summary>
        /// <param name="mbc">Manager backup context</param>
        /// <returns></returns>
        private int CheckBackupLicense(MBContext mbc)
        {
            
            try
            {
                ILicenseActions licenseActions = ServiceLocator.Current.GetService<ILicenseActions>();
                ICLIQLicenseManager licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
                IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
                int numSystems = mbc.Data.Systems.Systems.Count;
                for (int i = 0; i < numSystems; i++)
                {
                    string systemNumberr = mbc.Data.Systems.Systems[i].SystemNumber;
                    // Returns at the first backup system compatible with the license, so the
                    // result depends on that one system; the loop returns 1 only when none are
                    // compatible.
                    if(licenseActions.IsCompatibleLicenseWithMKS(systemNumberr))
                    {
                        // A backup holding several systems also needs multi-system licensing, even
                        // when only one system was selected.
                        if (numSystems > 1)
                        {
                            if (!licenseManager.IsMultiSystemLicensed())
                            {
                            return 2;
                            }
                        }
                        return 0;
                    }
                }
                return 1;
            }
            catch (Exception ex)
            {
                _LOGMANAGER.LogException(ex);
                // A failed check reports the same result as no compatible system, so the caller
                // asks for a new license.
                return 1;
            }
            
        }
    }
}
