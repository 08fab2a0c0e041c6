/*
 * Creates and restores two kinds of backup files: full database backups written by FMBExporter and
 * read by FMBImporter, and per-system backups written by SMBExporter and read by SMBImporter. Each
 * entry point first settles the file path, from a file dialog or from a configured location. It
 * then checks the inserted CKey or a support code before touching data, calls the exporter or
 * importer, and maps the result to a dialog, a business log entry and, for system files, a file
 * management event. Restoring a system backup can install a license first, and the failure and
 * cancel branches after the import undo that install through the LicensedMKSChanged flag. After a
 * successful import of a new system, the restored system, user and encryption method are written
 * into ProgramContext.Current and CLIQAPI.Settings so the next login starts from them.
 */
using System;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.CustomExceptions.Systems;
using ElvoTor.FileFormats.Backup;
using ElvoTor.FileFormats.Backup.Interfaces;
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Events;
using ElvoTor.Types.Login;
using ElvoTor.Types.Others;
using ElvoTor.Types.Systems;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Events;
using ElvoTor.Parameters.General;
using System.IO;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Utils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.Security;
using ElvoTor.Views.MigrateImportRestore;
using ElvoTor.Managers.Parameters;
using ElvoTor.Parameters.MigrateImportRestore;
using ElvoTor.Managers.Logs.LogBusinessMessages.Backups;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Messages;

namespace ElvoTor.Actions
{
	/// <summary>
	/// Holds no fields of its own; each method resolves the services it needs through
	/// ServiceLocator.Current when it runs, so the state shared between calls is what they write
	/// into ProgramContext.Current, CLIQAPI.Settings and the configuration.
	/// </summary>
	public class BackupActions : ActionsBase, IBackupActions
    {

        #region Constructors

        public BackupActions()
        {
        }

        #endregion

        #region IBackupActions Members

        /// <summary>
        /// Writes a full database backup. With automatic false, the current system CKey must
        /// authenticate and the user picks the file. With automatic true, no check is made and the
        /// path is built from backupPath, or from the automatic backup location when backupPath is
        /// empty. Unlike DoSystemBackup, both modes reach the same result dialogs after the export.
        /// </summary>
        public void DoFullDatabaseBackup(bool automatic = false, string backupPath = "")
        {
            LogManager.LogTechnical("Backups ::BackupActions DoFullDatabaseBackup BEGIN");

            // Stays empty only until one of the two branches assigns it; the interactive branch
            // returns before the export if no path is chosen.
            string backupFile = "";

            // The interactive branch authenticates the current CKey on the system key port with
            // the second argument true. Any result other than Authenticated ends the method
            // silently, with no dialog and no log line of its own.
            if (!automatic)
            {
                LogManager.LogTechnical("Backups ::BackupActions DoFullDatabaseBackup NOT automatic");

                //':::::::::::::::::::::::::::::::::::::::::
                //':::::::::::::::::::::::::::::::::::::::::
                //':::: Authentificate MasterCKey   :::::::::::
                //':::::::::::::::::::::::::::::::::::::::::
                //':::::::::::::::::::::::::::::::::::::::::
                if (ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, true) != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    //Authentication not passed.
                    return;
                }

                //':::::::::::::::::::::::::::::::::::::::::
                //':::::::::::::::::::::::::::::::::::::::::
                //':::: Ask for backup file name.   :::::::::::
                //':::::::::::::::::::::::::::::::::::::::::
                //':::::::::::::::::::::::::::::::::::::::::
                var location = LocationManager.GetBackupLocation();

                LogManager.LogTechnical("Backups ::BackupActions DoFullDatabaseBackup BEFORE ShowSaveFMBDialog");
                // The suggested path joins the backup location with the localized name and
                // timestamp from GetFullBackupFilename. The dialog's return value is used as the
                // export path unchanged, so no extension is appended here, unlike in the automatic
                // branch.
                backupFile = FileDialogManager.ShowSaveFMBDialog(Path.Combine(location, this.GetFullBackupFilename()));

                // A null path means the dialog was closed without a choice; nothing has been
                // written and no message is shown.
                if (backupFile == null)
                {
                    //Operation was cancelled.
                    LogManager.LogTechnical("Backups ::BackupActions DoFullDatabaseBackup AFTER ShowSaveFMBDialog RETURN, user did not choose file");
                    return;
                }
            }
            else
            {
                // Automatic runs skip authentication and the dialog. A non-empty backupPath
                // replaces the configured automatic location, and an empty string keeps it.
                var location = LocationManager.GetAutomaticBackupLocation();
                if (backupPath != "")
                    location = backupPath;

                // Example: location L and generated name N give L, a path separator, N and then
                // Constants.FMBextension, since Path.Combine inserts the separator and the
                // extension is concatenated afterwards.
                backupFile = Path.Combine(location, this.GetFullBackupFilename()) + Constants.FMBextension;
            }

            //':::::::::::::::::::::::::::::::::::::::::
            //":::::::::::::::::::::::::::::::::::::::::
            //": Create protected password :::::::::::::
            //":::::::::::::::::::::::::::::::::::::::::
            //":::::::::::::::::::::::::::::::::::::::::
            MBExportResult backupResult;
            // The same fixed value is wrapped here and in RestoreFullBackup, so RestoreFullBackup
            // opens files with the same password this method writes them with.
            var password = new ProtectedString(CKeyManager.FixedCLIQOpenPassword);

            #region :::::::::::::::::::::::::::::::::::
            #region ::::::::::  FMB ::::::::::::::::::::
            #region :::::::::::::::::::::::::::::::::::

            IFMBExporter fmbExporter = new FMBExporter();
            // Only OK, Cancelled and everything else are told apart below, so any other
            // MBExportResult value is reported as a backup error.
            backupResult = fmbExporter.Export(backupFile, password);

            LogManager.LogTechnical("Backups ::BackupActions DoFullDatabaseBackup AFTER call exporter " + backupResult.ToString());

            // There is no early return for automatic runs here, so the OK, error and cancel
            // dialogs appear in both modes.
            if (backupResult != MBExportResult.Cancelled)
            {
                if (backupResult == MBExportResult.OK)
                {
                    // A successful full backup clears every pending backup reminder, not only
                    // those of the current system as DoSystemBackup does, and then announces the
                    // deletion through MessageManager.
                    ServiceLocator.Current.GetService<IBackupReminderNotificationsService>().DeleteBackupReminderNotifications();
                    MessageManager.Process(new Messages.Notifications.BackupReminderNotificationDeletedMessage());

                    // The business entry records the current user and a fixed description, and it
                    // is written only when the export returned OK.
                    LogManager.LogBusiness(new LogBusinessDoFullBackupMessage(LogManager.GetCurrentUserInformation(), "Full database backup"));

                    MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.BackupOk]);
                }
                else
                {
                    //Backup error. FMB not created.
                    MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.BackupError]);
                }
            }
            else
            {
                // This Cancelled comes from the exporter itself. It is distinct from a closed file
                // dialog, which returns earlier without any message.
                MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.BackupCancelled]);
            }

            #endregion
            #endregion
            #endregion
        }

        /// <summary>
        /// Writes a backup of the current system only. ProgramContext.Current.System.CurrentSystem
        /// must be set, because both the file name and the exporter call read it. The interactive
        /// path authenticates with the second argument false, unlike DoFullDatabaseBackup, and
        /// automatic runs end right after the export with no dialog, business log or event.
        /// </summary>
        public void DoSystemBackup(bool automatic = false, string backupPath = "")
        {
            LogManager.LogTechnical("Backups ::BackupActions DoSystemBackup BEGIN");

            //':::::::::::::::::::::::::::::::::::::::::
            //":::::::::::::::::::::::::::::::::::::::::
            //": We need to know what export format we want to apply and the key file name. :::::::::::::
            //":::::::::::::::::::::::::::::::::::::::::
            //":::::::::::::::::::::::::::::::::::::::::
            LogManager.LogTechnical("Backups ::BackupActions DoSystemBackup BEGIN AUTH");

            // Resolved before the branch but used only in the interactive path.
            var authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();

            string backupFile = "";

            if (!automatic)
            {
                //':::::::::::::::::::::::::::::::::::::::::
                //':::::::::::::::::::::::::::::::::::::::::
                //':::: Authentificate MasterCKey   :::::::::::
                //':::::::::::::::::::::::::::::::::::::::::
                //':::::::::::::::::::::::::::::::::::::::::
                if (authenticationActions.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    //Authentication not passed.
                    return;
                }

                //':::::::::::::::::::::::::::::::::::::::::
                //':::::::::::::::::::::::::::::::::::::::::
                //':::: Ask for backup file name.   :::::::::::
                //':::::::::::::::::::::::::::::::::::::::::
                //':::::::::::::::::::::::::::::::::::::::::
                var location = LocationManager.GetBackupLocation();

                LogManager.LogTechnical("Backups ::BackupActions DoFullDatabaseBackup BEFORE ShowSaveFMBDialog");
                // As in the full backup, the dialog's return value is taken as the final path and
                // no SMB extension is added to it.
                backupFile = FileDialogManager.ShowSaveSMBDialog(Path.Combine(location, this.GetSystemBackupFilename()));

                if (backupFile == null)
                {
                    //Operation was cancelled.
                    LogManager.LogTechnical("Backups ::BackupActions DoFullDatabaseBackup AFTER ShowSaveFMBDialog RETURN, user did not choose file");
                    return;
                }
            }
            else
            {
                // The automatic location follows the same rule as DoFullDatabaseBackup: a
                // non-empty backupPath wins over the configured location.
                var location = LocationManager.GetAutomaticBackupLocation();

                if (backupPath != "")
                    location = backupPath;

                // The current language id is saved so it can be reloaded once the name has been
                // built.
                var currentLanguage = LanguageManager.IDLanguage;
                // GetSystemBackupFilename takes its leading word from LanguageManager. Loading
                // ca-ES first makes automatic file names use that language's word whatever the
                // interface language is, and the saved language is reloaded right after.
                LanguageManager.LoadLanguage("ca-ES");
                backupFile = Path.Combine(location, this.GetSystemBackupFilename()) + Constants.SMBextension;
                LanguageManager.LoadLanguage(currentLanguage);
            }
            
            //':::::: Just selecting standard SMB, not ToClipboard ::::::
            ISMBExporter smbExporter = new SMBExporter();
            // The exporter receives the current system's ID, so only that system is exported, and
            // its result is logged before any branching.
            var backupResult = smbExporter.Export(backupFile, ProgramContext.Current.System.CurrentSystem.ID);
            LogManager.LogTechnical("Backups ::BackupActions DoFullDatabaseBackup AFTER call exporter " + backupResult.ToString());

            // Automatic runs stop here whatever the result: reminders are not cleared, nothing is
            // logged as business and no event is recorded.
            if (automatic == true)
                return;

            if (backupResult != MBExportResult.Cancelled)
            {
                if (backupResult == MBExportResult.OK)
                {
                    // Only reminders for the exported system are deleted; those of other systems
                    // stay in place.
                    ServiceLocator.Current.GetService<IBackupReminderNotificationsService>().DeleteBackupReminderNotificationsBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                    MessageManager.Process(new Messages.Notifications.BackupReminderNotificationDeletedMessage());

                    // The log entry identifies the system through a custom identity that
                    // SystemCustomIDGenerator builds from the current system.
                    LogManager.LogBusiness(new LogBusinessDoSystemBackupMessage(LogManager.GetCurrentUserInformation(),
                                                                                new LogBusinessCustomEntityIDInformation(
                                                                                    new SystemCustomIDGenerator().GenerateCustomIdentity(ProgramContext.Current.System.CurrentSystem)), "System backup"));

                    MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.SystemBackupOk]);

                    // Records the backup as a CreateSingleBackup file management event. Only the
                    // file name part of backupFile is stored, not its folder, and the time is
                    // local time from DateTime.Now.
                    var newEvent = new EventFileManagement(EventFileManagementType.CreateSingleBackup, ProgramContext.Current.System.CurrentSystem.ID)
                    {
                        IDSystem = ProgramContext.Current.System.CurrentSystem.ID,
                        MKS = ProgramContext.Current.System.CurrentSystem.SystemNumber,
                        EventType = EventFileManagementType.CreateSingleBackup,
                        FileName = Path.GetFileName(backupFile),
                        DateTime = DateTime.Now,
                    };

                   var automaticBackupEventCreated = ServiceLocator.Current.GetService<IEventsFileManagementService>().CreateEvent(newEvent);
                    return;
                }
                else
                {
                    //Backup error. SMB not created.
                    MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.SystemBackupError]);
                }
            }
            else
            {
                // Shown when the exporter reports Cancelled, the only non-OK outcome with its own
                // message.
                MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.SystemBackupCancelled]);
            }
        }

        /// <summary>
        /// Restores a full database backup from an FMB file. When filenameToImport is null the user
        /// chooses the file, and only in that case does a successful restore also show a closing
        /// notice and request application termination. Every return is a MigrateImportRestoreResult
        /// for the Restore operation, whose second argument is true only when the import returned
        /// OK.
        /// </summary>
        public MigrateImportRestoreResult RestoreFullBackup(string filenameToImport)
        {
            LogManager.LogTechnical("Backups ::BackupActions RestoreDatabase BEGIN");

            // Captured before the dialog can replace the null, since afterwards filenameToImport
            // no longer shows whether the caller passed a path.
            bool ShowProcessFinalizedMessageAndTerminateApplication = (filenameToImport == null);
            var location = LocationManager.GetBackupLocation();

            if (filenameToImport == null)
                filenameToImport = FileDialogManager.ShowFMBOpenDialog(location);

            // A value that is still null means the dialog was closed, so a failed result is
            // returned without any message.
            if (filenameToImport == null)
            {
                //Operation was cancelled.
                LogManager.LogTechnical("Backups ::BackupActions RestoreSystemBackup ::Filename null, user wants to cancel, RETURN: Result.NotOk ");
                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
            }

            LogManager.LogTechnical("Backups ::BackupActions RestoreSystemBackup ::Filename to import= " + filenameToImport);

            //':::::::::::::::::::::::::::::::::::::::::::
            //":::::::::::::::::::::::::::::::::::::::::::
            //": Create protected password :::::::::::::::::::::::::::::::
            //":::::::::::::::::::::::::::::::::::::::::::
            //":::::::::::::::::::::::::::::::::::::::::::
            var password = new ProtectedString(CKeyManager.FixedCLIQOpenPassword);

            // Uses the same fixed password as DoFullDatabaseBackup, so files written there are
            // opened with a matching password.
            IFMBImporter fmbImporter = new FMBImporter();
            var backupResult = fmbImporter.Import(filenameToImport, password, false);

            LogManager.LogTechnical("Backups ::BackupActions RestoreFullBackup AFTER call exporter " + backupResult.ToString());

            if (backupResult != MBImportResult.Cancelled)
            {
                if (backupResult == MBImportResult.OK)
                {
                    //Operation was ok.
                    //Logs
                    LogManager.LogBusiness(new LogBusinessRestoreFullBackupMessage(LogManager.GetCurrentUserInformation(), "Full database restore"));

                    MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.RestoreOk]);

                    // RestoreOk is shown first and the termination notice second, and both appear
                    // before the termination request is processed.
                    if (ShowProcessFinalizedMessageAndTerminateApplication)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.TheApplicationWillBeClosedDueToMigrationImportRestoreBackupCollump2]);
                        MessageManager.Process(new Messages.General.RequestTerminateApplicationMessage());
                    }

                    return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, true, false);
                }
                else
                {
                    //Operation was not ok. RESULT.NotOk.
                    MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.RestoreError]);
                    // Any import result other than OK and Cancelled lands here with a RestoreError
                    // dialog.
                    return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                }
            }
            else
            {
                // A cancel reported by the importer reuses the full backup's BackupCancelled
                // message.
                MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.BackupCancelled]);
                //Operation was cancelled. RESULT.NotOk.
                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
            }
        }

        /// <summary>
        /// Restores a per-system SMB backup. With systemMustExist true, the file must belong to the
        /// current system. With false, it imports a system that must not yet exist, after either a
        /// support code check or a check of the inserted master CKey. In BackupImportMode.First the
        /// CKey path may also install a license for the imported system number, which later failure
        /// branches undo. On success with systemMustExist false, the context is switched to the
        /// restored system, or SystemsReplacementProcessNeeded is thrown when the key may replace
        /// other master CKeys.
        /// </summary>
        public MigrateImportRestoreResult RestoreSystemBackup(string filenameToImport, bool terminateApplicationWhenDone, bool systemMustExist, BackupImportMode mode)
        {
            LogManager.LogTechnical("Backups ::BackupActions RestoreSystemBackup BEGIN");

            bool CLM_DBLicenseCustomLockIDChanged = false;
            // Set once a license has been installed for the imported system number, so the
            // failure, cancel and exception branches after the import know to uninstall it.
            bool LicensedMKSChanged = false;
            var configurationService = ServiceLocator.Current.GetService<IConfigurationService>();

            // Used only as the start folder of the open dialog.
            var location = LocationManager.GetBackupLocation();

            if (filenameToImport == null)
                filenameToImport = FileDialogManager.ShowSMBOpenDialog(location);

            // A null name after the dialog means it was closed; nothing is checked or imported.
            if (filenameToImport == null)
            {
                //Operation was cancelled.
                LogManager.LogTechnical("Backups ::BackupActions RestoreSystemBackup ::Filename null, user wants to cancel, RETURN: Result.NotOk ");
                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
            }

            LogManager.LogTechnical("Backups ::BackupActions RestoreSystemBackup ::Filename to import= " + filenameToImport);

            MBImportResult backupResult;

            ISMBImporter importSMB = new SMBImporter();
            // Assigned only in the CKey path below; in the support path and when systemMustExist
            // is true it is still null where it is passed on at the end.
            CLIQAPIElementIdentity keyInformation = null;
            // The system number is read from the file before anything else, so every later check
            // compares against it. A null means the file was not recognized, and the method
            // returns after a BackupFileNotValid dialog.
            string stringMKSToImport = importSMB.ParseSystemNumberFromFile(filenameToImport);

            if (stringMKSToImport == null)
            {
                MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.BackupFileNotValid]);
                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
            }

            if (!systemMustExist)
            {
                // The dialog fills the file's system number into its text and offers a hidden
                // support shortcut. A return of Hidden selects the support code path, and any
                // other button selects the CKey path.
                var resultSupportCode = MessageDialogManager.ShowInformation(string.Format(LanguageManager[MessageDialogMessages.ImportInformatioSupportAccess], stringMKSToImport), HiddenShortcut.Support);

                if (resultSupportCode == MessageDialogButtonType.Hidden)
                {
                    // After the support code view closes, a SupportCodeParameter must both exist
                    // and report Correct; otherwise the restore returns failed without a message.
                    var view = ViewManager.ShowViewDialog<ViewSupportCode>("MigrateImportRestore.ViewSupportCode");

                    //Check if support code was correctly verified
                    if (!ParameterManager.ExistsParameter<SupportCodeParameter>())
                    {
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                    }

                    //Check if support code was correctly verified
                    if (!ParameterManager.GetParameter<SupportCodeParameter>().Correct)
                    {
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                    }

                    // A system with this number that already exists in the database must be
                    // restored in another mode, so a new-system import refuses it.
                    if (ServiceLocator.Current.GetService<ISystemsTransceiver>().ExistsSystemBySystemNumber(stringMKSToImport))
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.UseOtherModeToImportBackup]);

                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                    }

                    // The support login mode is set both in the context and as the start login
                    // mode. Later steps read ProgramContext.Current.LoginMode to skip the
                    // key-based steps.
                    ProgramContext.Current.LoginMode = LoginMode.Support;
                    ServiceLocator.Current.GetService<IAuthenticationActions>().SetStartLoginMode(LoginMode.Support);
                }
                else
                {
                    //CKey mode

                    LogManager.LogTechnical("Backups ::BackupActions RestoreSystemBackup BEFORE CLIQAPI.EstablishSecurePort() ");

                    //Here we have to establish the AA here because its not established before, because this is not import normal file with SID
                    if (ServiceLocator.Current.GetService<ILocalPDActions>().SetupLocalPDComunication(false) == false)
                    {
                        // If local communication cannot be set up, the restore ends here before
                        // any key is read.
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                    }

                    LogManager.LogTechnical("Backups ::BackupActions RestoreSystemBackup BEFORE cKeyActiveAU.KeyActivationStateMasterInserted ");

                    var authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();

                    // Two checks run in order: some CKey must be inserted on the system key port,
                    // and then it must be the master CKey. Only the second failure shows a dialog.
                    if (!authenticationActions.IsCKeyInserted(CLIQAPIPDPort.SystemKey, false))
                    {
                        LogManager.LogTechnical("Backups ::BackupActions RestoreSystemBackup Master NOT inserted");
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                    }

                    LogManager.LogTechnical("Backups ::BackupActions RestoreSystemBackup Master inserted");


                    if (!authenticationActions.IsMasterCKeyInserted(CLIQAPIPDPort.SystemKey))
                    {
                        LogManager.LogTechnical("Backups ::BackupActions RestoreSystemBackup Master inserted NOT original");
                        MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.OriginalMasterCKeyWasNotDetected]);
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                    }


                    // The identity read from the key drives the remaining checks and, after a
                    // successful import, selects the CKey and user that become authenticated.
                    keyInformation = ServiceLocator.Current.GetService<ICLIQAPI>().Information.ReadElementIdentity(CLIQAPIPDPort.SystemKey);

                    // A configured AACode of 0 disables the company check; any other value must
                    // match the key's AACompany, with both compared as int. Example: AACode 0
                    // accepts any key, while AACode 5 rejects a key whose AACompany is 7.
                    if (configurationService.Configuration.AACode.Value != 0)
                    {
                        if ((int)keyInformation.AACompany != (int)configurationService.Configuration.AACode.Value)
                        {
                            MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.AACompanyIsDifferentAndAccountedSystemKeyCannotBeUsedInThisStation]);
                            return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                        }
                    }

                    // The key must belong to the system in the file: its MKS string must equal the
                    // parsed system number exactly.
                    if (keyInformation.MKS != stringMKSToImport)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.TheMasterCKeyIsNotForThisSystem]);
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                    }

                    if (ServiceLocator.Current.GetService<ISystemsTransceiver>().ExistsSystemBySystemNumber(stringMKSToImport))
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.UseOtherModeToImportBackup]);
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                    }

                    // Only BackupImportMode.First runs the license check; other modes import with
                    // the license as it is.
                    if (mode == ElvoTor.FileFormats.Backup.Types.BackupImportMode.First)
                    {
                        if (!ServiceLocator.Current.GetService<ILicenseActions>().IsCompatibleLicenseWithMKS(stringMKSToImport))
                        {
                            // This dialog's return value is not branched on; the license file
                            // dialog opens next either way, and a closed dialog or a failed
                            // install ends the restore with a failed result.
                            var result = MessageDialogManager.ShowInformation_Select(LanguageManager[MessageDialogMessages.It_is_not_possible_to_import_the_backup_due_to_license_expired]);

                            var licensePath = FileDialogManager.ShowLicenseOpenDialog();

                            if (licensePath == null)
                            {
                                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                            }

                            if (!LicenseManager.InstallLicense(licensePath))
                            {
                                LogManager.LogTechnical("Activation ::ActivationFormViewModel InstallLicenseAction LicenseManager.InstallLicense_OTF");
                                MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.ErrorTryingToInstallTheLicenseFile]);
                                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                            }

                            // From here on the license manager works with the imported number, and
                            // LicensedMKSChanged records that the install has to be undone if the
                            // restore later fails.
                            LicenseManager.CurrentMKS = stringMKSToImport;

                            LicensedMKSChanged = true;

                            // The license counts as usable only if it loads and IsCLMLicensed also
                            // returns true; when it is usable, its features are shown in a dialog.
                            var license_correct_for_licensing = LicenseManager.LoadLicense();

                            if (license_correct_for_licensing)
                            {
                                license_correct_for_licensing = LicenseManager.IsCLMLicensed();
                            }

                            if (license_correct_for_licensing)
                            {
                                var view = ServiceLocator.Current.GetService<IViewManager>().ShowViewDialog<ElvoTor.Views.General.ViewLicenseFeatures>("General.ViewLicenseFeatures");
                            }

                            // An unusable license is uninstalled, and DBLicenseCustomLockID is
                            // cleared and saved, before a failed result is returned. The two exits
                            // differ only in which message is shown.
                            if (!license_correct_for_licensing)
                            {
                                //Control if we have expired license
                                DateTime ExpirationDate = new DateTime(1970, 1, 1).AddSeconds(-1);
                                // ExpirationDate is a fixed sentinel. When LicenseExpirationDate
                                // returns exactly that value, or a date not yet past, the expired
                                // branch is skipped and the generic not-valid message follows.
                                if (LicenseManager.LicenseExpirationDate() != ExpirationDate)
                                {
                                    if (LicenseManager.LicenseExpirationDate() < DateTime.Now)
                                    {
                                        LogManager.LogTechnical("Backups ::BackupActions ExistsValidLicense END License proceed , Expired");
                                        DateTime ExpirationDateDT = LicenseManager.LicenseExpirationDate();
                                        // Day, month and year are joined with slashes and no
                                        // padding, so day 5 and month 3 appear as 5/3/ followed by
                                        // the year.
                                        string ExpirationDateString = $"{ExpirationDateDT.Day}/{ExpirationDateDT.Month}/{ExpirationDateDT.Year}";

                                        MessageDialogManager.ShowInformation(String.Format(LanguageManager[MessageDialogMessages.LicenseIsExpiredRenewItAndProceed], ExpirationDateString));

                                        //uninstall license
                                        var retorno1 = LicenseManager.UninstallLicense();


                                        configurationService.Configuration.Other.DBLicenseCustomLockID = null;
                                        configurationService.UpdateConfiguration(configurationService.Configuration);


                                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                                    }
                                }

                                LogManager.LogTechnical("Backups ::BackupActions RestoreSystemBackup License proceed , No way to continue");
                                MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.LicenseIsNotValidToLicensingCLM]);

                                //uninstall license
                                var retorno = LicenseManager.UninstallLicense();

                                configurationService.Configuration.Other.DBLicenseCustomLockID = null;
                                configurationService.UpdateConfiguration(configurationService.Configuration);

                                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                            }

                            //Update LicensedMKS
                            var newConfiguration = ServiceLocator.Current.GetService<IConfigurationService>().GetConfiguration();
                            // With a usable license, the imported system number is saved as
                            // LicensedMKS in a freshly read configuration, which is then
                            // persisted.
                            newConfiguration.Other.LicensedMKS = stringMKSToImport;
                            ServiceLocator.Current.GetService<IConfigurationService>().UpdateConfiguration(newConfiguration);

                        }
                    }
                }
            }
            else
            {
                // When restoring over an existing system, no key or support check runs; the only
                // check is that the file's system number equals the current system's number.
                if( stringMKSToImport != ProgramContext.Current.System.CurrentSystem.SystemNumber) 
                {
                    MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.KeyNotValidToRestoreThisBackup]);
                    return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                }
            }

            // The import runs only after every check above has passed, since each failed check
            // returned earlier.
            backupResult = importSMB.Import(filenameToImport, systemMustExist);
            LogManager.LogTechnical("Backups ::BackupActions RestoreSystemBackup AFTER call exporter " + backupResult.ToString());

            // In First mode, authentication data is set for non-support logins before the import
            // result is inspected, so this happens on success, failure and cancel alike.
            if (mode == ElvoTor.FileFormats.Backup.Types.BackupImportMode.First)
            {
                if (ProgramContext.Current.LoginMode != LoginMode.Support)
                    ServiceLocator.Current.GetService<IAuthenticationActions>().SetAuthenticationData(stringMKSToImport, keyInformation);
            }
            

            if (backupResult != MBImportResult.Cancelled)
            {
                if (backupResult == MBImportResult.OK)
                {
                    //Operation was ok.

                    //Logs

                    if (ProgramContext.Current.System.CurrentSystem != null)
                    {
                        // When a system is already in the context, that system is logged.
                        // Otherwise the restored system is fetched by number, the CLIQAPI
                        // encryption method is set from it, and the log entry uses its identity.
                        LogManager.LogBusiness(new LogBusinessRestoreSystemBackupMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new SystemCustomIDGenerator().GenerateCustomIdentity(ProgramContext.Current.System.CurrentSystem)), "System backup restore"));
                    }
                    else
                    {
                        // An exception in this lookup or logging does not fail the restore. The
                        // catch undoes the license install in First mode and logs the error, and
                        // the success path goes on to the SystemRestoreOk dialog.
                        try
                        {
                            SystemData importedSystem = ServiceLocator.Current.GetService<ISystemsTransceiver>().GetSystemBySystemNumber(stringMKSToImport);
                            CLIQAPI.Settings.EncryptionMethod = GetMethod(importedSystem.EncryptionMode);
                            LogManager.LogBusiness(new LogBusinessRestoreSystemBackupMessage(LogManager.GetCurrentUserInformation(),
                                                                                                 new LogBusinessCustomEntityIDInformation(
                                                                                                    new SystemCustomIDGenerator().GenerateCustomIdentity(importedSystem)), "System backup restore"));
                        }
                        catch (Exception ex)
                        {

                            if (mode == ElvoTor.FileFormats.Backup.Types.BackupImportMode.First)
                            {
                                //uninstall license
                                if (LicensedMKSChanged)
                                {
                                    var retorno1 = LicenseManager.UninstallLicense();
                                }

                                if (CLM_DBLicenseCustomLockIDChanged)
                                {
                                    configurationService.Configuration.Other.DBLicenseCustomLockID = null;
                                    configurationService.UpdateConfiguration(configurationService.Configuration);
                                }

                            }

                            LogManager.LogError("Backups ::BackupActions RestoreSystemBackup AFTER FileImport not can get activecCurrent.System");
                            LogManager.LogException(ex);
                        }

                    }

                    MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.SystemRestoreOk]);

                    // The branch above does not assign CurrentSystem, so when the context holds
                    // no system the restored one is read from the database by its number.
                    var restoredSystem = ProgramContext.Current.System.CurrentSystem ?? ServiceLocator.Current.GetService<ISystemsService>().GetSystemInDatabaseBySystemNumber(stringMKSToImport);
                    // The restore is recorded as a RestoreSingleBackup event with only the file
                    // name of the imported path.
                    var newEvent = new EventFileManagement(EventFileManagementType.RestoreSingleBackup, restoredSystem.ID)
                    {
                        IDSystem = restoredSystem.ID,
                        MKS = restoredSystem.SystemNumber,
                        EventType = EventFileManagementType.RestoreSingleBackup,
                        FileName = Path.GetFileName(filenameToImport),
                        DateTime = DateTime.Now,
                    };

                    var automaticBackupEventCreated = ServiceLocator.Current.GetService<IEventsFileManagementService>().CreateEvent(newEvent);

                    // The termination request does not end this method; the code below still runs
                    // after the message is processed.
                    if (terminateApplicationWhenDone)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.TheApplicationWillBeClosedDueToMigrationImportRestoreBackup]);
                        MessageManager.Process(new Messages.General.RequestTerminateApplicationMessage());
                    }

                    // Only a new-system import switches the context to the restored system;
                    // restoring over the current system returns with the context unchanged.
                    if (!systemMustExist)
                    {
                        if (ProgramContext.Current.LoginMode != LoginMode.Support)
                        {
                            // In a CKey import, a master key that may replace other master CKeys
                            // stops the normal flow by throwing SystemsReplacementProcessNeeded.
                            // At that point the file is already imported, the event recorded and
                            // the success dialog shown, and
                            // SetAuthenticationDataAfterImportCKeyBackup is not reached.
                            if (this.EvaluateIfTheKeyCanReplaceOtherMasterCKeys(keyInformation))
                            {
                                //:::::::::::::::::::::::::::::::::::::::::::
                                //":::::::::::::::::::::::::::::::::::::::::::
                                //" Throw exception indicating that a new login has to be completed. :::::::::::::::::
                                //":::::::::::::::::::::::::::::::::::::::::::
                                //":::::::::::::::::::::::::::::::::::::::::::
                                throw new SystemsReplacementProcessNeeded();
                            }
                        }

                        //1-SetAuthenticationData
                        SetAuthenticationDataAfterImportCKeyBackup(stringMKSToImport, keyInformation);
                    }

                    return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, true, false);
                }
                else
                {
                    // License changes are made only in First mode, so only that mode undoes them
                    // here before BackupFileNotValid is shown.
                    if (mode == ElvoTor.FileFormats.Backup.Types.BackupImportMode.First)
                    {
                        //uninstall license
                        if (LicensedMKSChanged)
                        {
                            var retorno1 = LicenseManager.UninstallLicense();
                        }

                        if (CLM_DBLicenseCustomLockIDChanged)
                        {
                            configurationService.Configuration.Other.DBLicenseCustomLockID = null;
                            configurationService.UpdateConfiguration(configurationService.Configuration);
                        }

                    }

                    //Import error. SMB not imported.
                    MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.BackupFileNotValid]);


                    return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                }
            }
            else
            {
                // A cancel reported by the importer gets the same undo as a failed import, but
                // shows the SystemBackupCancelled message.
                if (mode == ElvoTor.FileFormats.Backup.Types.BackupImportMode.First)
                {
                    //uninstall license
                    if (LicensedMKSChanged)
                    {
                        var retorno1 = LicenseManager.UninstallLicense();
                    }

                    if (CLM_DBLicenseCustomLockIDChanged)
                    {
                        configurationService.Configuration.Other.DBLicenseCustomLockID = null;
                        configurationService.UpdateConfiguration(configurationService.Configuration);
                    }

                }

                MessageDialogManager.ShowInformation(LanguageManager[MessageDialogMessages.SystemBackupCancelled]);

                //Operation was cancelled. Result.NotOk
                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
            }
        }

        /// <summary>
        /// Decides whether the key just used may replace other master CKeys. It returns true only
        /// when the key is in the master CKey group, its UID is above 1 and below
        /// FirstSubMasterCKeyUID, and the system's CKey with that group and UID is either absent
        /// from the database or of type Replacement. Example: UID 1 returns false at once, while
        /// UID 2 in the master group, below the sub-master start and with no stored CKey, returns
        /// true.
        /// </summary>
        private bool EvaluateIfTheKeyCanReplaceOtherMasterCKeys(CLIQAPIElementIdentity keyInformation)
        {
            // The system ID is looked up by the key's MKS before the group and UID checks, so this
            // lookup runs on every call.
            var systemID = ServiceLocator.Current.GetService<ISystemsService>().GetSystemInDatabaseBySystemNumber(keyInformation.MKS).ID;

            if (keyInformation.Group != ElvoTor.CLIQ.CLIQObjects.MasterCKeyGroup.Value)
                return false;

            if (keyInformation.UID >= ElvoTor.CLIQ.CLIQObjects.FirstSubMasterCKeyUID.Value)
                return false;

            if (keyInformation.UID <= 1)
                return false;

            var cKey = ServiceLocator.Current.GetService<ICKeysTransceiver>().GetCKeyByCLIQOIdentity(systemID, keyInformation.Group, keyInformation.UID);

            if (cKey == null || cKey.Type == CKeyType.Replacement)
                return true;

            return false;
        }

        private string GetSystemBackupFilename()
        {
            var actualDateTime = DateTime.Now;
            // The name is the localized system number word, the system number, an underscore, and
            // the time formatted with Constants.DatetimeFormatText from six parts, year down to
            // second; no extension is added. Example: system number 123 and word W give W123_
            // followed by the formatted time.
            var filename = LanguageManager[WordReplacements.WordSystemNumber] + ProgramContext.Current.System.CurrentSystem.SystemNumber + "_" + String.Format(Constants.DatetimeFormatText, actualDateTime.Year,
                                                                                                             actualDateTime.Month, actualDateTime.Day, actualDateTime.Hour, actualDateTime.Minute, actualDateTime.Second);
            return filename;
        }

        private string GetFullBackupFilename()
        {
            var actualDateTime = DateTime.Now;
            // Same shape as the system name but with the full database word and no system number
            // or underscore. Because both read DateTime.Now to the second, two calls within one
            // second give the same name.
            return LanguageManager[WordReplacements.WordFullDatabaseName] + String.Format(Constants.DatetimeFormatText, actualDateTime.Year, actualDateTime.Month, actualDateTime.Day, actualDateTime.Hour, actualDateTime.Minute, actualDateTime.Second);
        }

        /// <summary>
        /// Makes the restored system current and fills the authentication context for the next
        /// login. In support mode it authenticates the user with ID 1 of that system. Otherwise it
        /// finds the stored CKey matching the key's group and UID and authenticates that key's
        /// user. Both paths set CLIQAPI.Settings.AuthenticatedMKS and EncryptionMethod and then the
        /// start login mode.
        /// </summary>
        private void SetAuthenticationDataAfterImportCKeyBackup(string systemNumberToImport, CLIQAPIElementIdentity keyInformation)
        {
            // This must run first, because every later lookup takes its system ID from the
            // CurrentSystem assigned here.
            ProgramContext.Current.System.CurrentSystem = ServiceLocator.Current.GetService<ISystemsService>().GetSystemInDatabaseBySystemNumber(systemNumberToImport);

            //':::::::::::::::::::::::::::::::::::::::::::
            //":::::::::::::::::::::::::::::::::::::::::::
            //"  If Authenication is Support , obtain the master key and set the master logon
            //":::::::::::::::::::::::::::::::::::::::::::
            //":::::::::::::::::::::::::::::::::::::::::::
            if (ProgramContext.Current.LoginMode == LoginMode.Support)
            {
                //Context->Load Master CKey
                ProgramContext.Current.Authentication.AuthenticatedUser = ServiceLocator.Current.GetService<IUsersService>().GetUserInDatabaseByID(ProgramContext.Current.System.CurrentSystem.ID, 1);

                // Rights are read for user 1 using the role of the user just loaded, so the user
                // lookup has to come before this line.
                ProgramContext.Current.Authentication.UserRights = ServiceLocator.Current.GetService<IUsersService>().GetUserRights(ProgramContext.Current.System.CurrentSystem.ID, 1, ProgramContext.Current.Authentication.AuthenticatedUser.Role);

                var userConfiguration = ServiceLocator.Current.GetService<IUserConfigurationService>().GetUserConfiguration(ProgramContext.Current.System.CurrentSystem.ID, 1);

                //Settings->Encryption method choose by AA
                CLIQAPI.Settings.AuthenticatedMKS = systemNumberToImport;
                // The encryption method follows the restored system's mode through GetMethod.
                CLIQAPI.Settings.EncryptionMethod = GetMethod(ProgramContext.Current.System.CurrentSystem.EncryptionMode);

                //':::::::::::::::::::::::::::::::::::::::::::
                //":::::::::::::::::::::::::::::::::::::::::::
                //": Set to start Login mode :::::::::::::::::::::::::::::::
                //":::::::::::::::::::::::::::::::::::::::::::
                //":::::::::::::::::::::::::::::::::::::::::::
                ServiceLocator.Current.GetService<IAuthenticationActions>().SetStartLoginMode(LoginMode.Support);

                // The support path returns here because keyInformation is null for support
                // imports, and it is read only in the CKey path below.
                return;
            }

            // Context->Load CKey
            ProgramContext.Current.Authentication.AuthenticatedCKey = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyInDatabaseByCLIQOIdentity(ProgramContext.Current.System.CurrentSystem.ID, keyInformation.Group, keyInformation.UID);

            // The user to authenticate is the IDUser of the stored CKey record, not a value read
            // from the physical key.
            var UserIDLoggingBecauseCKeyInserted = ProgramContext.Current.Authentication.AuthenticatedCKey.IDUser;

            ProgramContext.Current.Authentication.AuthenticatedUser = ServiceLocator.Current.GetService<IUsersService>().GetUserInDatabaseByID(ProgramContext.Current.System.CurrentSystem.ID, UserIDLoggingBecauseCKeyInserted);

            ProgramContext.Current.Authentication.UserRights = ServiceLocator.Current.GetService<IUsersService>().GetUserRights(ProgramContext.Current.System.CurrentSystem.ID, UserIDLoggingBecauseCKeyInserted, ProgramContext.Current.Authentication.AuthenticatedUser.Role);

            // The login mode is switched to CKey in the context here, and set again as the start
            // login mode at the end.
            ProgramContext.Current.LoginMode = LoginMode.CKey;

            var userConfigurationCKey = ServiceLocator.Current.GetService<IUserConfigurationService>().GetUserConfiguration(ProgramContext.Current.System.CurrentSystem.ID, UserIDLoggingBecauseCKeyInserted);

            //Settings->Encryption method choose by AA
            CLIQAPI.Settings.AuthenticatedMKS = systemNumberToImport;
            CLIQAPI.Settings.EncryptionMethod = GetMethod(ProgramContext.Current.System.CurrentSystem.EncryptionMode);

            ServiceLocator.Current.GetService<IAuthenticationActions>().SetStartLoginMode(LoginMode.CKey);
        }

        /// <summary>
        /// Maps the system's encryption mode to the CLIQAPI method: DES to DES, AES to AES, and any
        /// other value to AES.
        /// </summary>
        private CLIQAPIEncryptionMethod GetMethod(SystemEncryptionMode systemEncryptionMode)
        {
            switch(systemEncryptionMode)
            {
                case SystemEncryptionMode.DES:
                    return CLIQAPIEncryptionMethod.DES;
                case SystemEncryptionMode.AES:
                    return CLIQAPIEncryptionMethod.AES;
                default:
                    return CLIQAPIEncryptionMethod.AES;
            }
        }

        #endregion

    }
}
