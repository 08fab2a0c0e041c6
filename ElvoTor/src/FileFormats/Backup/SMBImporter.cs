/*
 * Restores a system backup file into the local database while a cancellable progress view is
 * shown, and also reads two facts from a backup file's header without restoring it. Import hands
 * the progress view a callback that runs ImportInTask. That worker stops notifications, copies the
 * supervisor password file, parses the backup with MBContext, and calls RestoreSMBData to write
 * the data inside a transaction. RestoreSMBData then puts back or deletes the password-file copy,
 * depending on whether the transaction completed. The outcome reaches Import through a
 * RestoreBackupResultParameter in the parameter manager, and a missing parameter is read as an
 * unknown error. For a new system outside support login mode, the inserted key must pass
 * CheckIfChangedByMasterKey, or the freshly restored system is deleted again and the import ends
 * as cancelled.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Transactions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts;
using ElvoTor.FileFormats.Backup.Interfaces;
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.Notifications.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Parameters;
using ElvoTor.Parameters.MigrateImportRestore;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Login;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using ElvoTor.Utils.Users;

namespace ElvoTor.FileFormats.Backup
{
    public class SMBImporter : ISMBImporter
    {
        #region Private members

        /// <summary>
        /// Service references start null and are filled on first use by the matching properties
        /// below, then reused for the life of the importer.
        /// </summary>
        private IProgressViewActions cachedProgressViewActions;
        private ILanguageManager cachedLanguageManager;
        private IParameterManager cachedParameterManager;
        private ILogManager cachedLogManager;
        private IMessageDialogManager cachedMessageDialogManager;

        /// <summary>
        /// Each of these properties resolves its service from ServiceLocator only while the cached
        /// field is null, so the locator is queried at most once per service unless it returns
        /// null.
        /// </summary>
        private IProgressViewActions progressViewActions
        {
            get
            {
                if (this.cachedProgressViewActions == null)
                    this.cachedProgressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                return this.cachedProgressViewActions;
            }
        }

        private ILanguageManager languageManager
        {
            get
            {
                if (this.cachedLanguageManager == null)
                    this.cachedLanguageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                return this.cachedLanguageManager;
            }
        }

        private IParameterManager parameterManager
        {
            get
            {
                if (this.cachedParameterManager == null)
                    this.cachedParameterManager = ServiceLocator.Current.GetService<IParameterManager>();
                return this.cachedParameterManager;
            }
        }

        private ILogManager logManager
        {
            get
            {
                if (this.cachedLogManager == null)
                    this.cachedLogManager = ServiceLocator.Current.GetService<ILogManager>();
                return this.cachedLogManager;
            }
        }

        private IMessageDialogManager messageDialogManager
        {
            get
            {
                if (this.cachedMessageDialogManager == null)
                    this.cachedMessageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>();
                return this.cachedMessageDialogManager;
            }
        }

        /// <summary>
        /// Receives the configuration AA code as it stood when SetNewAACode read it, before that
        /// method may replace a zero code with the key's company.
        /// </summary>
        private AACode newAACode;

        #endregion


        #region Constructors

        public SMBImporter()
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Exceptions handed back by the progress view may arrive wrapped in
        /// TargetInvocationException; an inner OperationCanceledException maps to Cancelled and
        /// anything else to UnknownError. Only an unwrapped CustomException also shows an error
        /// dialog.
        /// </summary>
        public MBImportResult Import(string filePath, bool systemMustExist)
        {
            try
            {
                this.progressViewActions.ShowProgressView(ViewProgressTaskIDs.ImportBackup,
                    this.languageManager[LanguageKeys.TaskProgressRestoringBackup],
                    true,
                    this.languageManager[LanguageKeys.LoadingBackupRestoring], () =>
                        this.ImportInTask(filePath, systemMustExist),
                    true);

                // ImportInTask adds this parameter only on success or on
                // OperationCanceledException, so any other failure ends here as UnknownError.
                if (!this.parameterManager.ExistsParameter<RestoreBackupResultParameter>())
                    return MBImportResult.UnknownError;

                return this.parameterManager.GetParameter<RestoreBackupResultParameter>().Result;
            }
            catch (TargetInvocationException tie)
            {
                this.logManager.LogException(tie.InnerException);

                if (tie.InnerException is CustomException)
                    return MBImportResult.UnknownError;
                else if (tie.InnerException is OperationCanceledException)
                    return MBImportResult.Cancelled;
                else
                    return MBImportResult.UnknownError;
            }
            catch (CustomException ce)
            {
                this.logManager.LogException(ce);
                this.messageDialogManager.ShowError(ce.ToUserText());
                return MBImportResult.UnknownError;
            }
            catch (Exception e)
            {
                this.logManager.LogException(e);
                return MBImportResult.UnknownError;
            }
        }

        /// <summary>
        /// Opens the file read-only and asks MBContext for the system number in the header only. A
        /// missing file, unreadable header or any other exception is logged and gives null, and the
        /// stream is disposed on every path.
        /// </summary>
        public string ParseSystemNumberFromFile(string filePath)
        {
            FileStream fileStream = null;

            try
            {
                fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                MBContext backupManager = new MBContext();
                return backupManager.GetSystemNumberFromHeader(fileStream);
            }
            catch (TargetInvocationException tie)
            {
                this.logManager.LogException(tie.InnerException);
                return null;
            }
            catch (CustomException ce)
            {
                this.logManager.LogException(ce);
                return null;
            }
            catch (Exception e)
            {
                this.logManager.LogException(e);
                return null;
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Dispose();
                    fileStream = null;
                }
            }
        }

        /// <summary>
        /// Returns true only when the header reports a System backup type. Any failure to open or
        /// read the file is logged and reported as false, never thrown.
        /// </summary>
        public bool IsSystemBackupFile(string filePath)
        {
            FileStream fileStream = null;

            try
            {
                fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                MBContext backupManager = new MBContext();
                return backupManager.GetFileTypeFromHeader(fileStream) == ManagerBackupType.System;
            }
            catch (TargetInvocationException tie)
            {
                this.logManager.LogException(tie.InnerException);
                return false;
            }
            catch (CustomException ce)
            {
                this.logManager.LogException(ce);
                return false;
            }
            catch (Exception e)
            {
                this.logManager.LogException(e);
                return false;
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Dispose();
                    fileStream = null;
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Runs as the progress view's task. Notifications are stopped first and are not restarted
        /// in this method, on success or on failure.
        /// </summary>
        private void ImportInTask(string filePath, bool systemMustExist)
        {
            ServiceLocator.Current.GetService<INotificationsManager>().Stop();
            FileStream fileStream = null;
            try
            {
                fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                MBContext backupManager = new MBContext();

                // Marks the context as handling a system backup before any of the file content is
                // read.
                backupManager.BackupType = ManagerBackupType.System;

                // Parsing file
                this.progressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportBackup,
                    this.languageManager[LanguageKeys.LoadingBackupParsingFile], "");
                // Cancellation checkpoints sit between the long steps so a cancel request is
                // honoured before the next step starts. The catch below turns an
                // OperationCanceledException into the Cancelled result.
                this.progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

                // The password file is copied before anything is written, so the finally in
                // RestoreSMBData can put it back if the database restore fails.
                this.BackUpServiceManagerData();

                // Reads the backup content from the stream. RestoreSMBData then works from the
                // context's Data, and NewSystemID is read after the restore.
                backupManager.GetRestoreSystemBackupContent(fileStream);
                this.progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

                this.RestoreSMBData(backupManager, systemMustExist);
                this.progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

                // If system MKS changed and its a new system, and the user not have supervisor rights
                // let's cancel operation
                if (!systemMustExist)
                {
                    // Users logged in with Support mode skip the key check entirely, and the new
                    // system is kept.
                    if (ProgramContext.Current.LoginMode != LoginMode.Support)
                    {
                        // A failed key check removes the system the restore just created, in its
                        // own transaction. The exception is thrown only after that deletion
                        // commits, so the result becomes Cancelled and the new system is not left
                        // behind.
                        if (!this.CheckIfChangedByMasterKey(backupManager))
                        {
                            var systemsActions = ServiceLocator.Current.GetService<ISystemsActions>();
                            using (var transactionScope = ServiceLocator.Current.GetService<IDatabaseManager>().GenerateAsyncTransactionScope())
                            {
                                systemsActions.DeleteSystemFromDatabase(backupManager.NewSystemID);
                                transactionScope.Complete();
                            }

                            throw new OperationCanceledException("New system and key changed");
                        }
                    }
                }

                // Reached only when every step above succeeded. Import reads this parameter once
                // the progress view returns.
                this.parameterManager.AddParameter(new RestoreBackupResultParameter(MBImportResult.OK));
            }
            catch (Exception e)
            {
                // Every exception is logged, but only cancellation records a result parameter. The
                // view is closed and the exception handed to the progress view, and the finally
                // block closes the view again on every path.
                this.logManager.LogException(e);

                if (e is OperationCanceledException)
                {
                    this.parameterManager.AddParameter(new RestoreBackupResultParameter(MBImportResult.Cancelled));
                }

                this.progressViewActions.CloseViewProgress(ViewProgressTaskIDs.ImportBackup);
                this.progressViewActions.ThrowProgressException(ViewProgressTaskIDs.ImportBackup, e);
            }
            finally
            {
                // The backup stream is released on both the success and failure paths.
                if (fileStream != null)
                {
                    fileStream.Dispose();
                    fileStream = null;
                }

                this.progressViewActions.CloseViewProgress(ViewProgressTaskIDs.ImportBackup);
            }
        }

        /// <summary>
        /// Writes the parsed backup into the database in one transaction. rightsOk becomes true
        /// only after Complete is reached, so any exception leaves it false. The finally then
        /// restores the saved supervisor password file on failure, or deletes the copy on success.
        /// The MKS index trigger is re-enabled on both paths, even when disabling it was the step
        /// that threw.
        /// </summary>
        private void RestoreSMBData(MBContext backupManager, bool systemMustExist)
        {
            bool rightsOk = false;
            var databaseManager = ServiceLocator.Current.GetService<IDatabaseManager>();
            var cliqAPITransceiver = ServiceLocator.Current.GetService<ICLIQAPITransceiver>();

            try
            {
                // Disable system index MKS trigger
                cliqAPITransceiver.DisableAESSystemsMKSIndex();

                //Encryption
                ICLIQAPI CLIQAPI = ServiceLocator.Current.GetService<ICLIQAPI>();
                // The backup's first system decides the encryption method: mode 1 selects DES,
                // mode 2 selects AES, and any other value leaves the current setting unchanged. An
                // empty Systems list makes this indexing throw before the transaction opens.
                if (backupManager.Data.Systems.Systems[0].SystemData.EncryptionMode == 1)
                {
                    CLIQAPI.Settings.EncryptionMethod = CLIQAPIEncryptionMethod.DES;
                }

                if (backupManager.Data.Systems.Systems[0].SystemData.EncryptionMode == 2)
                {
                    CLIQAPI.Settings.EncryptionMethod = CLIQAPIEncryptionMethod.AES;
                }

                using (TransactionScope tScope =
                       databaseManager.GenerateAsyncTransactionScope())
                {
                    // Runs inside the transaction scope, so the restored rows and the deletion
                    // below commit or roll back together.
                    backupManager.RestoreSystemBackupData("");

                    // If the system must exist, remove the previous system and its supervisor info
                    if (systemMustExist)
                    {
                        var systemsActions = ServiceLocator.Current.GetService<ISystemsActions>();

                        // With no current system (ID 0), the loop looks for another system that
                        // shares the backup's system number, excluding the one just restored.
                        // Example: the backup is restored as ID 7 and an existing ID 3 has the
                        // same number, so ID 3 is deleted. If nothing matches, systemId stays 0
                        // and is passed on as is.
                        int systemId = ProgramContext.Current.System.CurrentSystem.ID;

                        if(systemId == 0)
                        {
                            foreach (SystemData sd in ServiceLocator.Current.GetService<ISystemsService>().GetSystems())
                            {
                                if (sd.ID != backupManager.NewSystemID &&
                                    backupManager.Data.Systems.Systems[0].SystemData.SystemNumber.Equals(sd.SystemNumber))
                                {
                                    systemId = sd.ID;
                                    break;
                                }
                            }
                        }

                        // The old system and its supervisor info are removed before Complete. A
                        // failure here therefore rolls back the database work and leads to the
                        // password file being restored.
                        systemsActions.DeleteSystemFromDatabase(systemId);

                        SupervisorPasswordFileManager sfm = new SupervisorPasswordFileManager();
                        sfm.RemoveSupervisorInfo(systemId);
                    }

                    // rightsOk is set only after Complete succeeds. This flag alone chooses
                    // between restoring and dropping the password-file copy in the finally.
                    tScope.Complete();
                    rightsOk = true;
                }
            }
            finally
            {
                if (rightsOk == false)
                {
                    this.RestoreBackupServiceManagerData();
                } 
                else
                {
                    this.DropBackupServiceManagerData();
                }

                // Enable system index MKS trigger
                cliqAPITransceiver.EnableAESSystemsMKSIndex();
            }
        }

        /// <summary>
        /// Returns true only when a key is inserted on the system key port, the key is master or
        /// submaster, its AA company matches any non-zero configured code, its MKS equals the
        /// backup's first system number, and authentication succeeds. The master, AA and MKS
        /// failures show a dialog. No key and failed authentication return false without one here.
        /// </summary>
        private bool CheckIfChangedByMasterKey(MBContext backupManager)
        {
            this.logManager.LogTechnical("Comprobamos si el CKey usado para entrar en la llave es el actual");

            var authenticationActions =
                ServiceLocator.Current.GetService<IAuthenticationActions>();

            if (authenticationActions.IsCKeyInserted(CLIQAPIPDPort.SystemKey, false) == false)
            {
                this.logManager.LogTechnical("No hay llave insertada, error");
                return false;
            }

            this.logManager.LogTechnical("Comprobamos si la llave es master o submaster");
            if (authenticationActions.IsMasterOrSubMasterCKeyInserted(CLIQAPIPDPort.SystemKey) == false)
            {
                this.logManager.LogTechnical("La llave insertada no es master");
                this.messageDialogManager.ShowInformation(
                    this.languageManager[LanguageKeys.LoadingBackupWrongCkeyMaster]);
                return false;
            }

            var CLIQAPI = ServiceLocator.Current.GetService<ICLIQAPI>();
            var configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
            var cmdResultELID = CLIQAPI.Information.ReadElementIdentity(CLIQAPIPDPort.SystemKey);
            // Called before the company check, so the API settings carry the key's company even
            // when a later check in this method fails.
            this.SetNewAACode(cmdResultELID);

            // A configured AA code of zero places no restriction, and a key of any company passes
            // this check.
            if (configurationService.Configuration.AACode.Value != 0)
            {
                if ((int)cmdResultELID.AACompany != (int)configurationService.Configuration.AACode.Value)
                {
                    this.messageDialogManager.ShowInformation(
                        this.languageManager[LanguageKeys.LoadingBackupWrongCkeyAANotAllowed]);
                    return false;
                }
            }

            // The key's MKS is compared with the system number of the backup's first system, tying
            // the key to the system being restored.
            if (cmdResultELID.MKS != backupManager.Data.Systems.Systems[0].SystemNumber)
            {
                this.messageDialogManager.ShowInformation(
                    this.languageManager[LanguageKeys.LoadingBackupWrongCkeyMKSNotAllowed]);
                return false;
            }

            if (authenticationActions.AuthenticateCKey(CLIQAPIPDPort.SystemKey, true, false, false) !=
                CLIQAPICKeyAuthenticationResult.Authenticated)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Both branches set the API's AA company to the key's company. When the configured code is
        /// zero, the key's company is also stored as the new configuration AA code.
        /// </summary>
        private void SetNewAACode(CLIQAPIElementIdentity elementIdentity)
        {
            var CLIQAPI = ServiceLocator.Current.GetService<ICLIQAPI>();
            var configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
            this.newAACode = configurationService.GetConfigurationAACode();

            if (this.newAACode.Value != 0)
            {
                CLIQAPI.Settings.AACompany = elementIdentity.AACompany;
            }
            else
            {
                configurationService.UpdateConfigurationAACode(AACode.FromCLIQAACompany(elementIdentity.AACompany));
                CLIQAPI.Settings.AACompany = elementIdentity.AACompany;
            }
        }

        /// <summary>
        /// Copies the password file only when one exists. Without it,
        /// RestoreBackupServiceManagerData later finds no copy and leaves things as they are.
        /// </summary>
        private void BackUpServiceManagerData()
        {
            // Export service manager properties
            SupervisorPasswordFileManager sfm = new SupervisorPasswordFileManager();
            if (sfm.ExistsPasswordFile())
            {
                bool f = sfm.CloneSupervisorPasswordFile();
            }
        }

        /// <summary>
        /// Called by RestoreSMBData when the restore did not complete. It puts the saved copy back,
        /// but only if a copy exists.
        /// </summary>
        private void RestoreBackupServiceManagerData()
        {
            // Restore service manager properties
            SupervisorPasswordFileManager sfm = new SupervisorPasswordFileManager();
            if (sfm.ExistsBackupSupervisorPasswordFile())
            {
                bool f = sfm.RestoreBackupSupervisorPasswordFile();
            }
        }

        /// <summary>
        /// Called after a completed restore. It deletes the saved copy so the file state produced
        /// by the restore stands.
        /// </summary>
        private void DropBackupServiceManagerData()
        {
            // Drop backup service manager properties
            SupervisorPasswordFileManager sfm = new SupervisorPasswordFileManager();
            if (sfm.ExistsBackupSupervisorPasswordFile())
            {
                bool f = sfm.DeleteBackupSupervisorPasswordFile();
            }
        }

        #endregion
    }
}
