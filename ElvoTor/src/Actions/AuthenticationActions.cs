/*
 * Runs first-start setup and every login path, joining device checks made through cliqApiActions
 * and CLIQAPI with database lookups made through services fetched from ServiceLocator.
 * HandleFirstLogin and HandleLogin are the entry points. They choose a path and then call helpers
 * such as HandleLicense, HandleUserAuthentication, IsUserAMasterCard and
 * IsMasterCKeyInSystemReplacement, and they end in SetAuthenticationData or ShowSupportModeLogin,
 * which fill ProgramContext.Current. Views that return a choice report it through
 * ParameterManager, and a missing result parameter is read as a cancel. The private
 * AuthenticateCKey worker, reached through the public overloads, checks the key against the
 * database, takes a PIN from the session or from the user, and keeps the ICKeySessionManager
 * session in step with the result. CLIQAPI.Settings holds the encryption method, AA company,
 * authenticated MKS and COM port that later steps overwrite, so the order of calls decides which
 * value is active.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Context;
using ElvoTor.CustomExceptions.Systems;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.A2B;
using ElvoTor.FileFormats.A2B.Interfaces;
using ElvoTor.FileFormats.Backup;
using ElvoTor.FileFormats.Backup.Interfaces;
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.ELS;
using ElvoTor.FileFormats.ELS.Interfaces;
using ElvoTor.FileFormats.ELS.Types;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.XML;
using ElvoTor.FileFormats.XML.DataModel;
using ElvoTor.FileFormats.XML.Interfaces;
using ElvoTor.Managers.CKeySessions.Interfaces;
using ElvoTor.Managers.License;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.MessageDialogs;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Messages.General;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Authentication;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.CLIQ;
using ElvoTor.Types.Login;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Types.Systems;
using ElvoTor.Types.User;
using ElvoTor.UIModel.Migration;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using ElvoTor.Utils.Security;
using ElvoTor.Utils.Version;
using ElvoTor.Views.General;
using ElvoTor.Views.Migration;
using System;
using System.Collections.ObjectModel;
using System.IO;

namespace ElvoTor.Actions
{
    /// <summary>
    /// This class handles first-start setup and every sign-in path: CKey and PIN, password, Support
    /// mode, indirect authentication, and the replacement master-key flow. It keeps the
    /// authentication context and CLIQAPI settings in line with the signed-in system.
    /// </summary>
    public class AuthenticationActions : ActionsBase, IAuthenticationActions
    {
        /// <summary>
        /// Backing fields for the four lazily resolved properties below. Each stays null until its
        /// property is first read. HandleFirstLogin, AuthenticateIndirect and the AuthenticateCKey
        /// worker instead declare locals fetched straight from ServiceLocator.
        /// </summary>
        private ICLIQAPIActions _cliqApiActions;
        private ILocalPDActions _localPDActions;
        private IMigrationImportRestoreActions _migrationImportRestoreActions;
        /// <summary>
        /// Written only through SetStartLoginMode, which SetAuthenticationData,
        /// ShowSupportModeLogin and the Support branches call alongside
        /// ProgramContext.Current.LoginMode. Until one of them runs it holds the default value of
        /// LoginMode.
        /// </summary>
        private LoginMode _startLoginMode;
        private ICLIQLicenseManager _cliqLicenseManager;
        /// <summary>
        /// These services are resolved from ServiceLocator on first access and then cached in the
        /// backing fields.
        /// </summary>
        private ICLIQAPIActions cliqApiActions => _cliqApiActions ?? (_cliqApiActions = ServiceLocator.Current.GetService<ICLIQAPIActions>());
        private ILocalPDActions localPDActions => _localPDActions ?? (_localPDActions = ServiceLocator.Current.GetService<ILocalPDActions>());
        private IMigrationImportRestoreActions migrationImportRestoreActions => _migrationImportRestoreActions ?? (_migrationImportRestoreActions = ServiceLocator.Current.GetService<IMigrationImportRestoreActions>());
        private ICLIQLicenseManager cliqLicenseManager => _cliqLicenseManager ?? (_cliqLicenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>());

        /// <summary>
        /// The constructor resolves nothing. Every dependency is fetched from ServiceLocator when a
        /// method first needs it, so the services only have to be registered by the time a login
        /// method runs, not when this object is built.
        /// </summary>
        public AuthenticationActions()
        {
        }

        /// <summary>
        /// Returns the mode last recorded by SetStartLoginMode. It is kept apart from
        /// ProgramContext.Current.LoginMode, although every writer in this class sets both to the
        /// same value at the same point.
        /// </summary>
        public LoginMode GetStartLoginMode()
        {
            return _startLoginMode;
        }

        /// <summary>
        /// Stores the mode without touching ProgramContext.Current.LoginMode. Callers that need
        /// both must set the context themselves, as the login paths in this class do.
        /// </summary>
        public void SetStartLoginMode(LoginMode loginMode)
        {
            _startLoginMode = loginMode;
        }

        /// <summary>
        /// This handles first start with an empty database. It lets the user migrate, import or
        /// restore a system, installs a license when needed, and on success leaves the
        /// authentication context set for the inserted key. The result carries the chosen
        /// operation, whether it succeeded, and whether the application should terminate.
        /// </summary>
        public MigrateImportRestoreResult HandleFirstLogin()
        {
            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin");

            // operation is declared outside the try block so that both catch blocks can still see
            // which choice was in progress. They use it to pick the matching success message or to
            // carry it into the failed result.
            MigrateImportRestoreOperation operation = MigrateImportRestoreOperation.None;
            // These locals shadow the lazily resolved properties of the same names for the rest of
            // this method.
            IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
            ICLIQLicenseManager licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
            ILocalPDActions localPDActions = ServiceLocator.Current.GetService<ILocalPDActions>();
            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
            ICLIQAPIActions cliqApiActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();
            // insertedCKeyIdentity is shared by the Migrate and Import branches and is overwritten
            // with a fresh device read in whichever branch runs.
            CLIQAPIElementIdentity insertedCKeyIdentity = null;
            bool lockIDSet = false;
            // Both flags record what HandleLicense changed in this run, so each failure path can
            // undo exactly that.
            bool licenseInstalled = false;

            // The whole dialog loop sits inside this try. SystemsReplacementProcessNeeded and any
            // other exception from the importers, services or device calls leave the loop through
            // one of the catch blocks at the end and never propagate out of the method.
            try
            {
                // The loop repeats only when a file dialog is cancelled, which returns the user to
                // the Migrate, Import or Restore choice. Every other path returns a result.
                while (true)
                {
                    LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin really start");

                    // The choice view is shown again on every pass, so after a cancelled file
                    // dialog the user may pick a different operation instead of repeating the same
                    // one.
                    operation = ServiceLocator.Current.GetService<IMigrationImportRestoreActions>().ShowMigrationImportRestoreView();

                    // Cancel at the choice view shows the terminating text and yields a result
                    // marked as not succeeded and not asking for termination.
                    if (operation == MigrateImportRestoreOperation.Cancel)
                    {
                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Operation is Cancel");
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.TERMINATING_APPLICATION_TEXT]);
                        return new MigrateImportRestoreResult(operation, false, false);
                    }

                    if (operation == MigrateImportRestoreOperation.Migrate)
                    {
                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Migrate: Operation is Migrate");

                        // The A2B open dialog returns null when cancelled. continue then restarts
                        // the loop at the choice view instead of failing the first start.
                        string migrationFile = FileDialogManager.ShowA2BOpenDialog();
                        if (migrationFile == null)
                        {
                            continue;
                        }

                        // A new importer is created for each migration attempt, so nothing carries
                        // over from an earlier pass through the loop.
                        IA2BImporter importer = new A2BImporter();

                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Migrate: Parsing systems in Migration file");
                        // The file is opened here only to list the systems it holds. The full
                        // parse waits until the key checks further down have passed.
                        ObservableCollection<MigrationSystemListItem> migrationSystemListItems = importer.GetListOfSystemsInMigratonFile(migrationFile);

                        // The list reaches the selection view through ParameterManager, which is
                        // how the view receives its input before it opens.
                        ParameterManager.AddParameter(new ElvoTor.Parameters.Migration.MigrationShowBackupSystemListParameter(migrationSystemListItems));
                        ViewMigrationSystemList selectBackupSystemView = ViewManager.ShowViewDialog<ViewMigrationSystemList>("Migration - ViewSelectBackupSystem");

                        string systemNumberToMigrate = null;
                        // The system list view reports a selection through ParameterManager. If no
                        // selection parameter exists, the list was closed without a choice and the
                        // application terminates.
                        if (ParameterManager.ExistsParameter<ElvoTor.Parameters.Migration.MigrationSelectedSystemParameter>())
                        {
                            systemNumberToMigrate = ParameterManager.GetParameter<ElvoTor.Parameters.Migration.MigrationSelectedSystemParameter>().SelectedSystem.SystemNumber;
                        }
                        else
                        {
                            MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.TERMINATING_APPLICATION_TEXT]);
                            return new MigrateImportRestoreResult(operation, false, false);
                        }
                        
                        // A selection parameter whose system number is null also ends the
                        // migration. Unlike the branch above, this exit shows no terminating text.
                        if (systemNumberToMigrate == null)
                        {
                            return new MigrateImportRestoreResult(operation, false, false);
                        }

                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Migrate: Setting up Local PD communication");
                        // false is the non-silent form of the setup call, in contrast to the true
                        // passed in HandleLogin. A failed setup returns a failed result, and this
                        // method does not retry it.
                        if (!localPDActions.SetupLocalPDComunication(false))
                        {
                            return new MigrateImportRestoreResult(operation, false, false);
                        }

                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Migrate: Showing message of System Key inserted");
                        // The prompt text has the chosen system number inserted. Any answer other
                        // than OK, including closing the dialog, stops the migration and shows the
                        // terminating text.
                        if (MessageDialogManager.ShowQuestion_Cancel_OK(string.Format(LanguageManager[LanguageConstants.ORIGINAL_SYSTEM_KEY_STILL_INSERTED_TEXT], systemNumberToMigrate)) != MessageDialogButtonType.OK)
                        {
                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Migrate: Migration canceled");
                            MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.TERMINATING_APPLICATION_TEXT]);
                            return new MigrateImportRestoreResult(operation, false, false);
                        }

                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Migrate: Checking if inserted CKey is System Key");
                        if (!authenticationActions.IsCKeyInserted(CLIQAPIPDPort.SystemKey))
                        {
                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Migrate: Is not CKey");
                            MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.TERMINATING_APPLICATION_TEXT]);
                            return new MigrateImportRestoreResult(operation, false, false);
                        }

                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Migrate: Checking if inserted CKey is Master CKey");
                        if (!authenticationActions.IsMasterCKeyInserted(CLIQAPIPDPort.SystemKey))
                        {
                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Migrate: Is not MasterCKey");
                            MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.IMPORT_MASTER_CKEY_NEEDED_TEXT]);
                            return new MigrateImportRestoreResult(operation, false, false);
                        }

                        // pdPort is fixed to the system key port, the same port the two checks
                        // above used, so the identity comes from the key that passed them.
                        CLIQAPIPDPort pdPort = CLIQAPIPDPort.SystemKey;
                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Migration: Reading inserted CKey identity");
                        // A null identity ends the migration without a message, while later
                        // refusals such as the MKS mismatch do tell the user.
                        insertedCKeyIdentity = cliqApiActions.GetElementIdentity(pdPort);
                        if (insertedCKeyIdentity == null)
                        {
                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Migration: Identity of CKey is null");
                            return new MigrateImportRestoreResult(operation, false, false);
                        }

                        // The inserted master key must belong to the same system as the one chosen
                        // from the migration file.
                        if (insertedCKeyIdentity.MKS != systemNumberToMigrate)
                        {
                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Migration: System number of File and MKS are different");
                            MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.SYSTEM_NUMBER_OF_FILE_AND_INSERTED_CKEY_MKS_MISMATCH_TEXT]);
                            return new MigrateImportRestoreResult(operation, false, false);
                        }

                        // The key identity and the chosen system number are handed to the importer
                        // before ParseFile reads the file.
                        importer.InsertedCKey = insertedCKeyIdentity;
                        importer.MKSToMigrate = systemNumberToMigrate;

                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Migrating file, beginning proccess");

                        // Version, file path and chosen system number are written to both the
                        // technical log and the installer log before parsing starts.
                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin version: " + new VersionUtils().GetVersionNumber());
                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin migrationFile: " + migrationFile);
                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin systemNumberToMigrate: " + systemNumberToMigrate);
                        LogManager.LogInstaller("AuthenticationActions.HandleFirstLogin version: " + new VersionUtils().GetVersionNumber());
                        LogManager.LogInstaller("AuthenticationActions.HandleFirstLogin migrationFile: " + migrationFile);
                        LogManager.LogInstaller("AuthenticationActions.HandleFirstLogin systemNumberToMigrate: " + systemNumberToMigrate);
                        
                        // A null context means the parse failed. Nothing has been saved and
                        // HandleLicense has not run yet, so this exit needs no undo.
                        SGUFIImportContext context = importer.ParseFile(migrationFile);
                        if (context == null)
                        {
                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Migrate: Context is null");
                            return new MigrateImportRestoreResult(operation, false, false);
                        }

                        // HandleLicense is given the system number from the parsed context. When
                        // it returns false, the migration ends before the encryption setting
                        // changes or anything is saved.
                        if (!HandleLicense(context.Data.System.SystemNr, ref licenseInstalled, ref lockIDSet))
                        {
                            return new MigrateImportRestoreResult(operation, false, false);
                        }

                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Migrate: Setting encryption");
                        // The context is marked as an initial migration before SaveSystem reads
                        // it.
                        context.MigrateBackupMode = MigrateBackupMode.Initial;

                        // The file's DatabaseEncryption value selects the CLIQAPI method: 1 gives
                        // DES and 2 gives AES. Any other value aborts before SaveSystem. The
                        // setting is global, so it must be in place before saving.
                        switch (context.Data.SystemCLIQInfo.DatabaseEncryption)
                        {
                            case 1:
                                {
                                    CLIQAPI.Settings.EncryptionMethod = CLIQAPIEncryptionMethod.DES;
                                    break;
                                }
                            case 2:
                                {
                                    CLIQAPI.Settings.EncryptionMethod = CLIQAPIEncryptionMethod.AES;
                                    break;
                                }
                            default:
                                {
                                    return new MigrateImportRestoreResult(operation, false, false);
                                }
                        }

                        // SaveSystem runs with the encryption method chosen just above already
                        // active in CLIQAPI.Settings.
                        bool proccessResult = importer.SaveSystem(context, false);
                        if (!proccessResult)
                        {
                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Migrate: Save system failed");
                            MessageDialogManager.ShowError(LanguageManager[LanguageConstants.PROGRAM_ERROR_TEXT]);

                            // If saving fails, any license this run installed is removed again,
                            // and a custom lock ID set by this run is cleared. That undoes what
                            // HandleLicense changed.
                            if (licenseInstalled)
                            {
                                bool licenseUninstalled = licenseManager.UninstallLicense();   
                            }
                            if (lockIDSet)
                            {
                                // The lock ID is cleared on the configuration object and then
                                // saved with UpdateConfiguration. Every clean-up in this class
                                // pairs these two calls.
                                configurationService.Configuration.Other.DBLicenseCustomLockID = null;
                                configurationService.UpdateConfiguration(configurationService.Configuration);
                            }
                            
                            return new MigrateImportRestoreResult(operation, false, false);
                        }

                        // SaveSystem returns only a flag, so the new system's database ID is
                        // looked up by its number. That ID drives both the key reset and the
                        // replacement check below.
                        int insertedSystemID = ServiceLocator.Current.GetService<ISystemsService>().GetSystemInDatabaseBySystemNumber(context.Data.System.SystemNr).ID;
                        // Electronic keys of the newly inserted system are reset right after the
                        // save, before the replacement check and before authentication data is
                        // set.
                        ServiceLocator.Current.GetService<IElectronicKeysService>().Reset(insertedSystemID, true);

                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Migrate: Migration proccess done");
                        
                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin: Checking if needs to go to System Replacement");
                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin: Checking Inserted MKS and System to be imported MKS");

                        // Reaching this point means the migration was saved. The exception below
                        // is caught in this method, reported as a success, and turns the result
                        // into Cancel.
                        if (IsMasterCKeyInSystemReplacement(insertedCKeyIdentity, insertedSystemID))
                        {
                            throw new SystemsReplacementProcessNeeded();
                        }
                        
                        // SetAuthenticationData is reached only when the key is not in
                        // replacement. The replacement path skips both it and the import report.
                        SetAuthenticationData(context.Data.System.SystemNr, insertedCKeyIdentity);

                        // ShowImportingIssuesInformation opens the report view whether or not the
                        // migration produced issues.
                        ShowImportingIssuesInformation(context.Issues, systemNumberToMigrate, migrationFile);

                        // Any import issue makes the caller terminate the application after the
                        // report is shown, even though the save succeeded.
                        bool terminateApplication = (context.Issues.Issues.Count > 0);

                        return new MigrateImportRestoreResult(operation, true, terminateApplication);
                    }

                    if (operation == MigrateImportRestoreOperation.Import)
                    {
                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Operation is Import");
                        string importFile = null;

                        // XML files can be chosen only when the ImportPlusCLIQ license is present.
                        // Otherwise only ELS files are offered.
                        if (cliqLicenseManager.IsImportPlusCLIQLicensed())
                        {
                            importFile = FileDialogManager.ShowELSorXMLOpenDialog();
                        }
                        else
                        {
                            importFile = FileDialogManager.ShowELSOpenDialog();
                        }

                        if (importFile == null)
                        {
                            continue;
                        }

                        // The type is decided by the extension alone. A file that the dialog
                        // accepted but whose name does not end in .els or .xml stops the import
                        // here.
                        ImportFileType importFileType = GetImportFileType(importFile);
                        if (importFileType == ImportFileType.None)
                        {
                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Import file type none");
                            return new MigrateImportRestoreResult(operation, false, false);
                        }

                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Setting up Local PD communication");
                        if (!localPDActions.SetupLocalPDComunication(false))
                        {
                            return new MigrateImportRestoreResult(operation, false, false);
                        }

                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Checking if inserted CKey is System Key");
                        // In this branch the key checks run on this instance, whereas Migrate
                        // calls the IAuthenticationActions resolved from ServiceLocator. A failed
                        // check here returns without the terminating text that Migrate shows.
                        if (!this.IsCKeyInserted(CLIQAPIPDPort.SystemKey))
                        {
                            return new MigrateImportRestoreResult(operation, false, false);
                        }

                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Checking if inserted CKey is Master CKey");
                        if (!this.IsMasterCKeyInserted(CLIQAPIPDPort.SystemKey))
                        {
                            return new MigrateImportRestoreResult(operation, false, false);
                        }

                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Reading inserted CKey identity");
                        // The identity is read once, after both checks, and reused by whichever
                        // importer runs below.
                        insertedCKeyIdentity = cliqApiActions.GetElementIdentity(CLIQAPIPDPort.SystemKey);
                        if (insertedCKeyIdentity == null)
                        {
                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Identity of CKey is null");
                            return new MigrateImportRestoreResult(operation, false, false);
                        }

                        // Only the importer and context for the detected file type are created.
                        // The other pair stays null, which is why each later step tests
                        // importFileType again before touching them.
                        IELSImporter elsImporter = null;
                        IXMLImporter xmlImporter = null;
                        SGUFIImportContext context = null;
                        XMLImportContext xmlContext = null;
                        string systemNumber = null;

                        if (importFileType == ImportFileType.ELS)
                        {
                            // The ELS importer receives the key identity and the system key port
                            // before ParseFile, which runs in FirstImport mode.
                            elsImporter = new ELSImporter();
                            elsImporter.InsertedCKey = insertedCKeyIdentity;
                            elsImporter.CKeyPDPort = CLIQAPIPDPort.SystemKey;

                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Importing file, beginning proccess");
                            context = elsImporter.ParseFile(importFile, SGUFIImportMode.FirstImport);
                            if (context == null)
                            {
                                LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Context is null");
                                return new MigrateImportRestoreResult(operation, false, false);
                            }

                            // systemNumber is kept for the logs and for the issues report shown at
                            // the end.
                            systemNumber = context.Data.System.SystemNr;

                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin version: " + new VersionUtils().GetVersionNumber());
                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin migrationFile: " + importFile);
                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin systemNumberToMigrate: " + systemNumber);
                            LogManager.LogInstaller("AuthenticationActions.HandleFirstLogin version: " + new VersionUtils().GetVersionNumber());
                            LogManager.LogInstaller("AuthenticationActions.HandleFirstLogin migrationFile: " + importFile);
                            LogManager.LogInstaller("AuthenticationActions.HandleFirstLogin systemNumberToMigrate: " + systemNumber);

                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Setting up license");
                            // The license is settled right after parsing and before the encryption
                            // and Extension checks that follow.
                            if (!HandleLicense(context.Data.System.SystemNr, ref licenseInstalled, ref lockIDSet))
                            {
                                return new MigrateImportRestoreResult(operation, false, false);
                            }
                        }

                        if (importFileType == ImportFileType.XML)
                        {
                            // The XML importer is set up the same way as the ELS one, with the key
                            // identity and port assigned before parsing.
                            xmlImporter = new XMLImporter();
                            xmlImporter.InsertedCKey = insertedCKeyIdentity;
                            xmlImporter.CKeyPDPort = CLIQAPIPDPort.SystemKey;

                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Importing file, beginning proccess");
                            xmlContext = xmlImporter.ParseFile(importFile, XMLImportMode.FirstImport);
                            if (xmlContext == null)
                            {
                                LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Context is null");
                                return new MigrateImportRestoreResult(operation, false, false);
                            }

                            // For XML the system number is the MKSName from the parsed MKS
                            // information. It feeds the logs, the license and the report.
                            systemNumber = xmlContext.Data.MKSInfo.MKSName;

                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin version: " + new VersionUtils().GetVersionNumber());
                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin migrationFile: " + importFile);
                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin systemNumberToMigrate: " + systemNumber);
                            LogManager.LogInstaller("AuthenticationActions.HandleFirstLogin version: " + new VersionUtils().GetVersionNumber());
                            LogManager.LogInstaller("AuthenticationActions.HandleFirstLogin migrationFile: " + importFile);
                            LogManager.LogInstaller("AuthenticationActions.HandleFirstLogin systemNumberToMigrate: " + systemNumber);

                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Setting up license");
                            if (!HandleLicense(xmlContext.Data.MKSInfo.MKSName, ref licenseInstalled, ref lockIDSet))
                            {
                                return new MigrateImportRestoreResult(operation, false, false);
                            }
                        }

                        // The checks below are split by file type. Exactly one of context and
                        // xmlContext is non-null in each branch.
                        if (importFileType == ImportFileType.ELS)
                        {
                            // The ELS file's DatabaseEncryption is mapped as in the Migrate
                            // branch. For example, a value of 3 reaches default and ends the
                            // import before any save.
                            switch (context.Data.SystemCLIQInfo.DatabaseEncryption)
                            {
                                case 1:
                                    {
                                        CLIQAPI.Settings.EncryptionMethod = CLIQAPIEncryptionMethod.DES;
                                        break;
                                    }
                                case 2:
                                    {
                                        CLIQAPI.Settings.EncryptionMethod = CLIQAPIEncryptionMethod.AES;
                                        break;
                                    }
                                default:
                                    {
                                        return new MigrateImportRestoreResult(operation, false, false);
                                    }
                            }
                        }

                        if (importFileType == ImportFileType.XML)
                        {
                            // XML files carry no encryption field here, so the method already set
                            // in CLIQAPI is kept. Import continues only if that method is DES or
                            // AES.
                            switch (CLIQAPI.Settings.EncryptionMethod)
                            {
                                case CLIQAPIEncryptionMethod.DES:
                                    {
                                        CLIQAPI.Settings.EncryptionMethod = CLIQAPIEncryptionMethod.DES;
                                        break;
                                    }
                                case CLIQAPIEncryptionMethod.AES:
                                    {
                                        CLIQAPI.Settings.EncryptionMethod = CLIQAPIEncryptionMethod.AES;
                                        break;
                                    }
                                default:
                                    {
                                        return new MigrateImportRestoreResult(operation, false, false);
                                    }
                            }
                        }

                        if (importFileType == ImportFileType.ELS)
                        {
                            // The first-import parse reports Extension when the inserted key
                            // already extends an existing system, which means it was used as a
                            // replacement. A first import is refused in that case.
                            if (context.ImportMode == SGUFIImportMode.Extension)
                            {
                                LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Context Import Mode is Extension");
                                MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CKEY_ALREADY_USED_AS_REPLACEMENT_TEXT]);
                                return new MigrateImportRestoreResult(operation, false, false);
                            }
                        }

                        if (importFileType == ImportFileType.XML)
                        {
                            // The XML parse reports its own Extension mode, and the import is
                            // refused with the same message as for ELS.
                            if (xmlContext.ImportMode == XMLImportMode.Extension)
                            {
                                LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Context Import Mode is Extension");
                                MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CKEY_ALREADY_USED_AS_REPLACEMENT_TEXT]);
                                return new MigrateImportRestoreResult(operation, false, false);
                            }
                        }

                        if (importFileType == ImportFileType.ELS)
                        {
                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Saving ELS system");
                            // The ELS SaveSystem takes only the context, unlike the two-argument
                            // SaveSystem of the A2B importer in the Migrate branch.
                            bool proccessResult = elsImporter.SaveSystem(context);
                            if (!proccessResult)
                            {
                                LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Save system failed");
                                MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.SYSTEM_NOT_IMPORTED_TEXT]);

                                // The undo after a failed save matches the Migrate branch. Only
                                // the license install and the lock ID that this run recorded are
                                // reversed.
                                if (licenseInstalled)
                                {
                                    bool licenseUninstalled = licenseManager.UninstallLicense();   
                                }
                                if (lockIDSet)
                                {
                                    configurationService.Configuration.Other.DBLicenseCustomLockID = null;
                                    configurationService.UpdateConfiguration(configurationService.Configuration);
                                }

                                return new MigrateImportRestoreResult(operation, false, false);
                            }
                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Save system proccess done");
                        }

                        if (importFileType == ImportFileType.XML)
                        {
                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Saving XML system");
                            // A failed XML save is handled like a failed ELS save, with the same
                            // message and the same undo.
                            bool proccessResult = xmlImporter.SaveSystem(xmlContext);
                            if (!proccessResult)
                            {
                                LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Save system failed");
                                MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.SYSTEM_NOT_IMPORTED_TEXT]);

                                if (licenseInstalled)
                                {
                                    bool licenseUninstalled = licenseManager.UninstallLicense();   
                                }
                                if (lockIDSet)
                                {
                                    configurationService.Configuration.Other.DBLicenseCustomLockID = null;
                                    configurationService.UpdateConfiguration(configurationService.Configuration);
                                }

                                return new MigrateImportRestoreResult(operation, false, false);
                            }
                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Save system proccess done");
                        }


                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin: Checking if needs to go to System Replacement");
                        // Unlike Migrate, neither import branch resets electronic keys or checks
                        // for a replacement key after saving. Authentication data is set straight
                        // away.
                        if (importFileType == ImportFileType.ELS)
                        {
                            SetAuthenticationData(context.Data.System.SystemNr, insertedCKeyIdentity);
                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin: Checking Inserted MKS and System to be imported MKS");

                            ShowImportingIssuesInformation(context.Issues, systemNumber, importFile);

                            bool terminateApplication = (context.Issues.Issues.Count > 0);

                            return new MigrateImportRestoreResult(operation, true, terminateApplication);
                        }

                        if (importFileType == ImportFileType.XML)
                        {
                            SetAuthenticationData(xmlContext.Data.MKSInfo.MKSName, insertedCKeyIdentity);
                            LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin: Checking Inserted MKS and System to be imported MKS");

                            ShowImportingIssuesInformation(xmlContext.Issues, systemNumber, importFile);
                            
                            bool terminateApplication = (xmlContext.Issues.Issues.Count > 0);

                            return new MigrateImportRestoreResult(operation, true, terminateApplication);
                        }

                        // This return is reached only if importFileType matched neither branch
                        // above; the earlier None check handles the usual non-matching case.
                        return new MigrateImportRestoreResult(operation, true, false);
                    }

                    if (operation == MigrateImportRestoreOperation.Restore)
                    {
                        // The backup dialog starts in the configured backup location. As with the
                        // other file dialogs, a cancelled dialog goes back to the choice view.
                        string defaultBackupLocation = LocationManager.GetBackupLocation();
                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Restore: Operation is Restore");

                        string backupEditFile = FileDialogManager.ShowSMBOrFMBOpenDialog(defaultBackupLocation);
                        
                        if (backupEditFile == null)
                        {
                            continue;
                        }

                        bool systemBackupFile = false;
                        bool fullBackupFile = false;

                        // A system backup is checked for first, and a full backup is checked only
                        // if that test fails. A file that is neither is rejected without a retry.
                        systemBackupFile = new SMBImporter().IsSystemBackupFile(backupEditFile);

                        if (!systemBackupFile)
                        {
                            fullBackupFile = new FMBImporter().IsFullBackupFile(backupEditFile);
                            if (!fullBackupFile)
                            {
                                MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.NOT_A_BACKUP_FILE_TEXT]);
                                return new MigrateImportRestoreResult(operation, false, false);
                            }    
                        }
                        
                        if (systemBackupFile)
                        {
                            // A system backup is restored in BackupImportMode.First with both
                            // boolean options false. Only CompletedOK decides the outcome.
                            if (ServiceLocator.Current.GetService<IBackupActions>().RestoreSystemBackup(
                                backupEditFile,
                                false,
                                false,
                                BackupImportMode.First).CompletedOK)
                            {
                                LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Restore: Operation TRUE");
                                return new MigrateImportRestoreResult(operation, true, false);
                            }
                        }
                        
                        if (fullBackupFile)
                        {
                            // The full backup restore takes only the file path, and again only
                            // CompletedOK is read from its result.
                            if (ServiceLocator.Current.GetService<IBackupActions>().RestoreFullBackup(backupEditFile).CompletedOK)
                            {
                                LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Restore: Operation TRUE");
                                // A full backup reports RestoreFull instead of Restore, so the
                                // caller can tell the two restore kinds apart.
                                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.RestoreFull, true, false);
                            }
                        }

                        // A restore that ran but did not complete ends with a failed Restore
                        // result. The user is not returned to the choice view.
                        return new MigrateImportRestoreResult(operation, false, false);
                    }

                    // Any other operation value, None included, ends with a failed result that
                    // carries that value.
                    return new MigrateImportRestoreResult(operation, false, false);
                }
            }
            catch (SystemsReplacementProcessNeeded ex)
            {
                // The message shown depends on operation. The throw statement in this method sits
                // in the Migrate branch, after its save succeeded, and ex.ToUserText then tells
                // the user about the replacement step.
                if (operation == MigrateImportRestoreOperation.Migrate)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.MIGRATE_SUCESS_INFORMATION_TEXT]);
                }
                if (operation == MigrateImportRestoreOperation.Import)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.IMPORT_SUCCESS_INFORMATION]);
                }
                LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin: Going to system replacement");
                MessageDialogManager.ShowInformation(ex.ToUserText());
                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Cancel, true, false);
            }
            catch (Exception ex)
            {
                // Any other exception is logged and then undoes the license changes recorded by
                // the two flags, the same way the failed-save paths do.
                LogManager.LogException(ex);

                if (licenseInstalled)
                {
                    bool licenseUninstalled = licenseManager.UninstallLicense();   
                }
                if (lockIDSet)
                {
                    configurationService.Configuration.Other.DBLicenseCustomLockID = null;
                    configurationService.UpdateConfiguration(configurationService.Configuration);
                }

                // CustomException types supply their own user text through ToUserText. All other
                // exceptions show the generic program error text.
                if (ex is CustomException)
                {
                    MessageDialogManager.ShowError((ex as CustomException).ToUserText());
                }
                else
                {
                    MessageDialogManager.ShowError(LanguageManager[LanguageConstants.PROGRAM_ERROR_TEXT]);
                } 

                return new MigrateImportRestoreResult(operation, false, false);
            }
        }

        /// <summary>
        /// This logs in on a normal start. With an inserted system key of a known system it uses
        /// CKey and PIN. With an unknown key, or with no key, it uses the system list or a
        /// password. Every refusal returns NotValid, and a system list closed without a result
        /// returns None.
        /// </summary>
        public LoginModeResult HandleLogin()
        {
            // licenseActions is resolved before the try because both FixLicense paths below use
            // it, one in the CKey branch and one in the single-system branch.
            ILicenseActions licenseActions = ServiceLocator.Current.GetService<ILicenseActions>();

            try
            {
                LogManager.LogTechnical("AuthenticationActions.HandleLogin");
                
                // systemsService decides whether the key's system is known and loads that system's
                // stored data.
                ISystemsService systemsService = ServiceLocator.Current.GetService<ISystemsService>();
                LogManager.LogTechnical("AuthenticationActions.HandleLogin: Setting standard for AAcode");
                AACode aaCode = ServiceLocator.Current.GetService<IConfigurationService>().GetConfigurationAACode();
                // The configured AA code is passed on only if CLIQAACode defines it. Any other
                // value sets AACompany to 0xFF.
                CLIQAPI.Settings.AACompany = (CLIQAPIAACompany)(System.Enum.IsDefined(typeof(CLIQAACode), aaCode.Value) ? (int)aaCode.Value : 0xFF);
                LogManager.LogTechnical("AuthenticationActions.HandleLogin: Setting standard for AAcode: " + CLIQAPI.Settings.AACompany.ToString());
                
                // Both locals start empty and are filled only on the path where a system key
                // answers the silent check.
                bool isSystemKeyInserted = false;
                CLIQAPIElementIdentity insertedCKeyIdentity = null;


                // When forced by configuration, the PD port dialog runs before the device
                // connection is set up, so the chosen port takes effect for the setup below.
                if (ServiceLocator.Current.GetService<IConfigurationService>().Configuration.Other.ForceToShowPDOptionOnStart)
                {
                    // After the dialog closes, the chosen port is read back from LastCOMPort in
                    // the stored configuration.
                    ViewSelectCOMPort selectPdPortView = ServiceLocator.Current.GetService<IViewManager>().ShowViewDialog<ViewSelectCOMPort>("General - ViewSelectPdPort");
                    
                    ElvoTor.DataModel.Configuration configurationData = ServiceLocator.Current.GetService<IConfigurationService>().GetConfiguration();
                    string chosenPort = configurationData.Other.LastCOMPort ?? "";
                    // Only a value of the form COM followed by digits changes the port, and the
                    // prefix may be in any case. For example, COM3 gives 3 and com12 gives 12. COM
                    // alone, any other name, or a null value turned into an empty string fails the
                    // test and leaves ComPort unchanged.
                    if (chosenPort.StartsWith("COM", StringComparison.OrdinalIgnoreCase) && int.TryParse(chosenPort.Substring(3), out int comPort))
                    {
                        CLIQAPI.Settings.ComPort = comPort;
                    }
                }

                LogManager.LogTechnical("AuthenticationActions.HandleLogin: Checking for System Key");
                // The silent setup and silent key check mean that a missing device or key produces
                // no dialog here. Login then falls through to the password and system list path.
                if (localPDActions.SetupLocalPDComunication(true))
                {
                    LogManager.LogTechnical("AuthenticationActions.HandleLogin: SetupLocalPDComunication OK");

                    // The silent check returns false at once without a prompt when no key is
                    // found. A device exception inside it is logged and also gives false.
                    if (IsCKeyInserted(CLIQAPIPDPort.SystemKey, true))
                    {
                        isSystemKeyInserted = true;
                    }
                }
                
                if (isSystemKeyInserted)
                {
                    LogManager.LogTechnical("AuthenticationActions.HandleLogin: System Key Inserted");
                    
                    // A key that passed the presence check can still yield a null identity. That
                    // case ends the login as NotValid without a message.
                    insertedCKeyIdentity = cliqApiActions.GetElementIdentity(CLIQAPIPDPort.SystemKey);
                    if (insertedCKeyIdentity == null)
                    {
                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Import: Identity of CKey is null");
                        return LoginModeResult.NotValid;
                    }
                    
                    // The MKS read from the key decides the branch. A stored system goes to CKey
                    // and PIN login, and an unknown one goes to the message and the system list.
                    if (systemsService.ExistsSystemInDatabaseBySystemNumber(insertedCKeyIdentity.MKS))
                    {
                        LogManager.LogTechnical("AuthenticationActions.HandleLogin: Inserted System is already in the database");
                        
                        LogManager.LogTechnical("AuthenticationActions.HandleLogin: Getting System data");
                        // The stored system data supplies the database ID, encryption mode and
                        // system number that every later step of this branch uses.
                        SystemData insertedSystemData = systemsService.GetSystemInDatabaseBySystemNumber(insertedCKeyIdentity.MKS);

                        LogManager.LogTechnical("AuthenticationActions.HandleLogin: Setting CLIQAPI encryption mode of SystemKey");
                        // The system's stored encryption method must be active before the PIN is
                        // checked against the key.
                        CLIQAPI.Settings.EncryptionMethod = ConvertToCLIQAPIEncryption(insertedSystemData.EncryptionMode);

                        // For a replacement master key this may import the system's data file in
                        // Replacement mode, or request termination, before the PIN prompt.
                        bool termporaryMaster = IsUserAMasterCard(insertedSystemData, insertedCKeyIdentity);
                        
                        // HandleUserAuthentication retries internally and returns false only after
                        // a refusal or a cancel, so NotValid here needs no further message.
                        bool userAutheticationResult = HandleUserAuthentication(insertedSystemData, insertedCKeyIdentity);
                        if (!userAutheticationResult)
                        {
                            LogManager.LogTechnical("AuthenticationActions.HandleLogin: User not Authenticated");
                            return LoginModeResult.NotValid;
                        }
                        
                        ICLIQLicenseManager licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
                        // The license is loaded for the MKS recorded in the database, not for the
                        // key's MKS. The check below compares the two.
                        licenseManager.CurrentMKS = licenseManager.GetDatabaseMKS();
                        if (!licenseManager.LoadLicense())
                        {
                            LogManager.LogTechnical("AuthenticationActions.HandleLogin: Loading license failed");
                            MessageDialogManager.ShowError(LanguageManager[LanguageConstants.PROGRAM_ERROR_TEXT]);
                            return LoginModeResult.NotValid;
                        }
                        // Without a multi-system license, the licensed MKS must be the one on the
                        // key. Otherwise the user must choose Select and let FixLicense adjust the
                        // license before login continues.
                        if (!licenseManager.IsMultiSystemLicensed())
                        {
                            if (licenseManager.CurrentMKS != insertedSystemData.SystemNumber)
                            {
                                LogManager.LogTechnical("AuthenticationActions.HandleLogin: Loading license and License CurrentMKS is different from system of CKey");

                                MessageDialogButtonType result = MessageDialogManager.ShowInformation_Cancel_Select(LanguageManager[LanguageConstants.SYSTEM_CKEY_NEEDS_TO_SELECTED_TEXT]);
                                if (result != MessageDialogButtonType.Select)
                                {
                                    return LoginModeResult.NotValid;
                                }

                                // When FixLicense fails, the user sees the backup-file-in-use text
                                // and the login ends.
                                if (!licenseActions.FixLicense())
                                {
                                    MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.BACKUP_FILE_IN_USE_TEXT]);
                                    return LoginModeResult.NotValid;
                                }

                                // After a successful fix, the starting text is shown and the login
                                // continues with the replacement check.
                                MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.ELVOTOR_STARTING_TEXT]);
                            }
                        }
                        
                        // This check runs after PIN authentication and the license check. A
                        // replacement key that passed both is still stopped before authentication
                        // data is set.
                        if (IsMasterCKeyInSystemReplacement(insertedCKeyIdentity, insertedSystemData.ID))
                        {
                            throw new SystemsReplacementProcessNeeded();
                        }

                        LogManager.LogTechnical("AuthenticationActions.HandleLogin: Checking Inserted MKS and System MKS");
                        LogManager.LogTechnical("AuthenticationActions.HandleLogin: Setting authentication data");

                        SetAuthenticationData(insertedSystemData.SystemNumber, insertedCKeyIdentity);

                        // Pending cylinder jobs are checked only on this path, after a successful
                        // CKey login. The result is a notice only and does not block the login.
                        CheckForPendingJobs();
                        
                        return LoginModeResult.CKeyMode;
                    }
                    else
                    {
                        LogManager.LogError("AuthenticationActions.HandleLogin: Inserted System is NOT in the database");
                        // Only Cancel stops here. Any other answer goes on to the multi-system
                        // check.
                        if (MessageDialogManager.ShowInformation_Cancel_OK(string.Format(LanguageManager[LanguageConstants.SYSTEM_NOT_IMPORTED_IN_DATABASE_TEXT], insertedCKeyIdentity.MKS)) == MessageDialogButtonType.Cancel)
                        {
                            return LoginModeResult.NotValid;
                        }

                        bool systemImported = false;
                        SystemData selectedSystem = null;

                        LogManager.LogTechnical("AuthenticationActions.HandleLogin: Checking multi system license");
                        // A system key that is not in the database can be handled only with a
                        // multi-system license, which lets the user pick or import a system from
                        // the list. Without that license the login is refused.
                        if (IsMultiSystemFeatureActivated())
                        {
                            LogManager.LogTechnical("AuthenticationActions.HandleLogin: Multi system license, loading license");
                            // The license is loaded for the database MKS before the list opens,
                            // and a load failure ends the login with the program error text.
                            cliqLicenseManager.CurrentMKS = cliqLicenseManager.GetDatabaseMKS();
                            if (!cliqLicenseManager.LoadLicense())
                            {
                                LogManager.LogTechnical("AuthenticationActions.HandleLogin: Loading license failed");
                                MessageDialogManager.ShowError(LanguageManager[LanguageConstants.PROGRAM_ERROR_TEXT]);
                                return LoginModeResult.NotValid;
                            }

                            // Empty user and system objects are put in place before the list
                            // opens, so no earlier login's data stays in the context while it is
                            // shown.
                            ProgramContext.Current.Authentication.AuthenticatedUser = new User();
                            ProgramContext.Current.System.CurrentSystem = new SystemData();

                            LogManager.LogTechnical("AuthenticationActions.HandleLogin: Showing system list");
                            // ShowSystemList returns its outcome through an
                            // AuthenticationSystemParameter instead of a return value. The next
                            // check reads that parameter.
                            ServiceLocator.Current.GetService<ISystemsActions>().ShowSystemList();

                            // No AuthenticationSystemParameter means the list closed without a
                            // result, which is reported as None rather than NotValid.
                            if (!ParameterManager.ExistsParameter<ElvoTor.Parameters.Authentication.AuthenticationSystemParameter>())
                            {
                                return LoginModeResult.None;
                            }

                            ElvoTor.Parameters.Authentication.AuthenticationSystemParameter authenticationSystemParameter = ParameterManager.GetParameter<ElvoTor.Parameters.Authentication.AuthenticationSystemParameter>();
                            systemImported = authenticationSystemParameter.SystemImported;
                            selectedSystem = authenticationSystemParameter.SelectedSystem;
                            // A parameter without a selected system counts as a refusal rather
                            // than as a closed list.
                            if (selectedSystem == null)
                            {
                                return LoginModeResult.NotValid;
                            }

                            LogManager.LogTechnical("AuthenticationActions.HandleLogin: Setting authentication data");

                            // A system imported from the list requires a CKey login unless the
                            // program is in Support mode. A system that was only selected goes to
                            // password login.
                            if (systemImported)
                            {
                                if (ProgramContext.Current.LoginMode == LoginMode.Support)
                                {
                                    // In Support mode the user is fetched with 1 passed as the
                                    // user ID within the selected system. ShowSupportModeLogin
                                    // sets User mode, so Support is written again right after it.
                                    ShowSupportModeLogin(selectedSystem.SystemNumber, ServiceLocator.Current.GetService<IUsersService>().GetUserByID(selectedSystem.ID, 1));
                                    ProgramContext.Current.LoginMode = LoginMode.Support;
                                    SetStartLoginMode(LoginMode.Support);
                                    return LoginModeResult.SupportMode;
                                }

                                LogManager.LogTechnical("AuthenticationActions.HandleLogin: Identifying CKey System Number");

                                // This repeats until a key of the selected system is inserted or
                                // the user cancels. The identity is read afresh each time, so a
                                // key swap is picked up on Retry.
                                while (true)
                                {
                                    // Every pass reads the identity from the device again, so each
                                    // Retry answer checks whatever key the user has inserted
                                    // since.
                                    insertedCKeyIdentity = cliqApiActions.GetElementIdentity(CLIQAPIPDPort.SystemKey);
                                    if (insertedCKeyIdentity == null)
                                    {
                                        LogManager.LogTechnical("AuthenticationActions.HandleLogin: Identity of CKey is null, or no CKey inserted");
                                        if (MessageDialogManager.ShowInformation_Cancel_Retry(string.Format(LanguageManager[LanguageConstants.INSERT_PD_SYSTEM_CKEY_NUMBER], selectedSystem.SystemNumber)) != MessageDialogButtonType.Retry)
                                        {
                                            return LoginModeResult.NotValid;
                                        }

                                        continue;
                                    }

                                    // A key of a different system is treated like a missing key,
                                    // and the same prompt naming the selected system number is
                                    // shown.
                                    if (insertedCKeyIdentity.MKS != selectedSystem.SystemNumber)
                                    {
                                        LogManager.LogTechnical("AuthenticationActions.HandleLogin: CKey System Number was different from expected");

                                        if (MessageDialogManager.ShowInformation_Cancel_Retry(string.Format(LanguageManager[LanguageConstants.INSERT_PD_SYSTEM_CKEY_NUMBER], selectedSystem.SystemNumber)) != MessageDialogButtonType.Retry)
                                        {
                                            return LoginModeResult.NotValid;
                                        }

                                        continue;
                                    }

                                    break;
                                }

                                // The replacement check uses the ID of the system chosen in the
                                // list. A key in replacement ends the login through the catch
                                // block below.
                                if (IsMasterCKeyInSystemReplacement(insertedCKeyIdentity, selectedSystem.ID))
                                {
                                    throw new SystemsReplacementProcessNeeded();
                                }

                                // Only a key of the selected system reaches this point, so the
                                // key's MKS and the system number passed in are equal.
                                SetAuthenticationData(selectedSystem.SystemNumber, insertedCKeyIdentity);

                                return LoginModeResult.CKeyMode;
                            }

                            LogManager.LogTechnical("AuthenticationActions.HandleLogin: Master Card Inserted: " + selectedSystem.SystemNumber);
                            LogManager.LogTechnical("AuthenticationActions.HandleLogin: UserPasswold needed");
                            return HandleUserAuthentication(selectedSystem);
                        }

                        return LoginModeResult.NotValid;
                    }
                }
                else
                {
                    // systemImported stays false on the single-system branch, so that branch
                    // always ends in password login.
                    bool systemImported = false;
                    // systemToUse is filled either from the system list or from the first stored
                    // system, depending on the license.
                    SystemData systemToUse = null;

                    LogManager.LogTechnical("AuthenticationActions.HandleLogin: Checking multi system license");
                    // With no system key present, the multi-system license again decides between
                    // the system list and the single stored system.
                    if (IsMultiSystemFeatureActivated())
                    {
                        LogManager.LogTechnical("AuthenticationActions.HandleLogin: Multi system license, loading license");
                        cliqLicenseManager.CurrentMKS = cliqLicenseManager.GetDatabaseMKS();
                        if (!cliqLicenseManager.LoadLicense())
                        {
                            LogManager.LogTechnical("AuthenticationActions.HandleLogin: Loading license failed");
                            MessageDialogManager.ShowError(LanguageManager[LanguageConstants.PROGRAM_ERROR_TEXT]);
                            return LoginModeResult.NotValid;
                        }

                        ProgramContext.Current.Authentication.AuthenticatedUser = new User();
                        ProgramContext.Current.System.CurrentSystem = new SystemData();

                        LogManager.LogTechnical("AuthenticationActions.HandleLogin: Showing system list");
                        ServiceLocator.Current.GetService<ISystemsActions>().ShowSystemList();

                        if (!ParameterManager.ExistsParameter<ElvoTor.Parameters.Authentication.AuthenticationSystemParameter>())
                        {
                            return LoginModeResult.None;
                        }

                        ElvoTor.Parameters.Authentication.AuthenticationSystemParameter authenticationSystemParameter = ParameterManager.GetParameter<ElvoTor.Parameters.Authentication.AuthenticationSystemParameter>();
                        systemImported = authenticationSystemParameter.SystemImported;
                        systemToUse = authenticationSystemParameter.SelectedSystem;
                        if (systemToUse == null)
                        {
                            return LoginModeResult.NotValid;
                        }

                        LogManager.LogTechnical("AuthenticationActions.HandleLogin: Setting authentication data");
                    }
                    else
                    {
                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin: System Key not inserted or password needed");
                        // Without a multi-system license, the license is loaded for the database
                        // MKS and then compared with the number of the first stored system.
                        cliqLicenseManager.CurrentMKS = cliqLicenseManager.GetDatabaseMKS();
                        if (!cliqLicenseManager.LoadLicense())
                        {
                            LogManager.LogTechnical("AuthenticationActions.HandleLogin: Loading license failed");
                            MessageDialogManager.ShowError(LanguageManager[LanguageConstants.PROGRAM_ERROR_TEXT]);
                            return LoginModeResult.NotValid;
                        }
                        ObservableCollection<SystemData> systems = ServiceLocator.Current.GetService<ISystemsService>().GetSystems();
                        if (systems.Count < 1)
                        {
                            return LoginModeResult.NotValid;
                        }
                        // With no multi-system license only the first stored system is used. An
                        // empty database refuses the login.
                        systemToUse = systems[0];
                        // The compared value is the first stored system's number. When it differs
                        // from the licensed MKS, the user must choose Select and let FixLicense
                        // adjust the license, as in the CKey branch above.
                        if (cliqLicenseManager.CurrentMKS != systemToUse.SystemNumber)
                        {
                            LogManager.LogTechnical("AuthenticationActions.HandleLogin: Loading license and License CurrentMKS is different from system of CKey");

                            MessageDialogButtonType result = MessageDialogManager.ShowInformation_Cancel_Select(LanguageManager[LanguageConstants.SYSTEM_CKEY_NEEDS_TO_SELECTED_TEXT]);
                            if (result != MessageDialogButtonType.Select)
                            {
                                return LoginModeResult.NotValid;
                            }

                            if (!licenseActions.FixLicense())
                            {
                                MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.BACKUP_FILE_IN_USE_TEXT]);
                                return LoginModeResult.NotValid;
                            }

                            MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.ELVOTOR_STARTING_TEXT]);
                        }
                        
                        LogManager.LogTechnical("AuthenticationActions.HandleLogin: Setting authentication data");
                    }
                    
                    // Only the multi-system branch can set systemImported. This block then mirrors
                    // the imported-system handling in the unknown-key branch above.
                    if (systemImported)
                    {
                        if (ProgramContext.Current.LoginMode == LoginMode.Support)
                        {
                            ShowSupportModeLogin(systemToUse.SystemNumber, ServiceLocator.Current.GetService<IUsersService>().GetUserByID(systemToUse.ID, 1));
                            ProgramContext.Current.LoginMode = LoginMode.Support;
                            SetStartLoginMode(LoginMode.Support);
                            return LoginModeResult.SupportMode;
                        }

                        LogManager.LogTechnical("AuthenticationActions.HandleLogin: Identifying CKey System Number");

                        // This is the same wait loop as above. The identity is read afresh on each
                        // Retry until its MKS matches systemToUse, and Cancel ends the login.
                        while (true)
                        {
                            insertedCKeyIdentity = cliqApiActions.GetElementIdentity(CLIQAPIPDPort.SystemKey);
                            if (insertedCKeyIdentity == null)
                            {
                                LogManager.LogTechnical("AuthenticationActions.HandleLogin: Identity of CKey is null, or no CKey inserted");
                                if (MessageDialogManager.ShowInformation_Cancel_Retry(string.Format(LanguageManager[LanguageConstants.INSERT_PD_SYSTEM_CKEY_NUMBER], systemToUse.SystemNumber)) != MessageDialogButtonType.Retry)
                                {
                                    return LoginModeResult.NotValid;
                                }

                                continue;
                            }

                            if (insertedCKeyIdentity.MKS != systemToUse.SystemNumber)
                            {
                                LogManager.LogTechnical("AuthenticationActions.HandleLogin: CKey System Number was different from expected");

                                if (MessageDialogManager.ShowInformation_Cancel_Retry(string.Format(LanguageManager[LanguageConstants.INSERT_PD_SYSTEM_CKEY_NUMBER], systemToUse.SystemNumber)) != MessageDialogButtonType.Retry)
                                {
                                    return LoginModeResult.NotValid;
                                }

                                continue;
                            }

                            break;
                        }
                                                
                        if (IsMasterCKeyInSystemReplacement(insertedCKeyIdentity, systemToUse.ID))
                        {
                            throw new SystemsReplacementProcessNeeded();
                        }

                        SetAuthenticationData(systemToUse.SystemNumber, insertedCKeyIdentity);

                        return LoginModeResult.CKeyMode;
                    }
                    else
                    {
                        LogManager.LogTechnical("AuthenticationActions.HandleLogin: Master Card Inserted: " + systemToUse.SystemNumber);
                        LogManager.LogTechnical("AuthenticationActions.HandleLogin: UserPasswold needed");
                        // Password login receives the chosen system and reports UserMode,
                        // SupportMode or NotValid.
                        return HandleUserAuthentication(systemToUse);
                    }
                }
            }
            catch (SystemsReplacementProcessNeeded ex)
            {
                // Unlike HandleFirstLogin, the replacement exception here ends the login as
                // NotValid once its text is shown.
                LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin: Going to system replacement");
                MessageDialogManager.ShowInformation(ex.ToUserText());
                return LoginModeResult.NotValid;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                // Other exceptions are logged and shown through ShowException, not with the fixed
                // program error text.
                MessageDialogManager.ShowException(ex);
                return LoginModeResult.NotValid;
            }
        }

        /// <summary>
        /// Reports whether a key is on the given port. With silent false it keeps asking for a key
        /// until one appears or the user stops.
        /// </summary>
        public bool IsCKeyInserted(CLIQAPIPDPort pdPort, bool silent = false)
        {
            try
            {
                // silent only skips the prompt loop when the first check fails. Once a key is
                // present, the method returns true in either mode.
                bool inserted = cliqApiActions.IsCKeyInserted(pdPort);
                if (!inserted && silent)
                {
                    return false;
                }

                // Each Retry checks the key again. Cancel, or any answer other than Retry, returns
                // false.
                while (!inserted)
                {
                    if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager[LanguageConstants.PD_INSERT_CKEY_TEXT])
                        != MessageDialogButtonType.Retry)
                    {
                        return false;
                    }

                    inserted = cliqApiActions.IsCKeyInserted(pdPort);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Device errors are logged and reported as "not inserted", so callers never see an
                // exception from this check.
                LogManager.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// This succeeds only when the inserted key is the one that logged in: same MKS as the
        /// current system, a Level3CKey, the same group and UID as the authenticated CKey, and the
        /// configured AA code. Anything else prompts the user to insert that key, until Cancel.
        /// </summary>
        public bool IsAuthenticatedCKeyInserted(CLIQAPIPDPort pdPort)
        {
            // Without a signed-in CKey there is nothing to compare against, so false comes back
            // without any prompt.
            if (ProgramContext.Current.Authentication.AuthenticatedCKey == null)
            {
                return false;
            }

            // This first check may prompt until a key appears. Only a present key leads into the
            // matching loop.
            if (!IsCKeyInserted(pdPort))
            {
                return false;
            }

            try
            {
                MessageDialogButtonType messageDialogButtonType;
                do
                {
                    // The insertion check repeats on each pass because the user may have pulled or
                    // swapped the key while the prompt was open.
                    if (!IsCKeyInserted(pdPort))
                    {
                        return false;
                    }

                    // A null identity returns false at once, without the insert-authenticated-key
                    // prompt.
                    CLIQAPIElementIdentity identity = cliqApiActions.GetElementIdentity(pdPort);
                    if (identity == null)
                    {
                        return false;
                    }

                    // Each nested test must hold in turn, and a failure at any level falls through
                    // to the prompt below. For example, a Level3CKey of the current system with
                    // the right group but a different UID is refused.
                    if (identity.MKS == ProgramContext.Current.System.CurrentSystem.SystemNumber)
                    {
                        if (identity.FCode == CLIQAPIFCode.Level3CKey)
                        {
                            if (identity.Group == ProgramContext.Current.Authentication.AuthenticatedCKey.CLIQGroup)
                            {
                                if (identity.UID == ProgramContext.Current.Authentication.AuthenticatedCKey.CLIQUID)
                                {
                                    // Both sides are cast to byte, so only the low 8 bits of the
                                    // configured AA code are compared.
                                    if ((byte)identity.AACompany == (byte)ServiceLocator.Current.GetService<IConfigurationActions>().GetConfiguration().AACode.Value)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }

                    // Retry repeats the whole pass, including the insertion check. Any other
                    // answer ends the loop and returns false.
                    messageDialogButtonType = MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager[LanguageConstants.INSERT_AUTHENTICATED_CKEY_TEXT]);
                }
                while (messageDialogButtonType == MessageDialogButtonType.Retry);

                return false;
            }
            catch (Exception ex)
            {
                // Exceptions from the device or from the configuration lookup are logged and read
                // as no match.
                LogManager.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// This authenticates the key that is already signed in. Lost or broken keys are refused,
        /// and a successful PIN is registered in the session.
        /// </summary>
        public CLIQAPICKeyAuthenticationResult AuthenticateCurrentCKey(CLIQAPIPDPort pdPort, bool forcePIN)
        {
            // isCurrentCKey is true only here. It makes the worker compare the key with the
            // signed-in CKey, and it allows session auto-login.
            return AuthenticateCKey(pdPort, forcePIN, true, null, false, false, true);
        }

        /// <summary>
        /// Any inserted key that exists in its system can be authenticated here, not only the
        /// signed-in one. The caller decides whether Broken or Lost keys pass and whether a
        /// successful PIN is stored.
        /// </summary>
        public CLIQAPICKeyAuthenticationResult AuthenticateCKey(CLIQAPIPDPort pdPort, bool forcePIN, bool allowLostOrBroken, bool registerAuthentication = true)
        {
            return AuthenticateCKey(pdPort, forcePIN, false, null, false, allowLostOrBroken, registerAuthentication);
        }

        /// <summary>
        /// The KSWID form skips the database checks on the key and never writes lock state for it.
        /// </summary>
        public CLIQAPICKeyAuthenticationResult AuthenticateCKey(CLIQAPIPDPort pdPort, bool forcePIN, ProtectedBytes kswid)
        {
            // Auto-login needs a null KSWID, so in this form a PIN that CLIQAPI accepts is
            // registered in the session.
            return AuthenticateCKey(pdPort, forcePIN, false, kswid, false, false, true);
        }

        /// <summary>
        /// Approver PINs are always typed, never taken from the session, and never stored in it.
        /// </summary>
        public CLIQAPICKeyAuthenticationResult AuthenticateApproverCKey(CLIQAPIPDPort pdPort)
        {
            return AuthenticateCKey(pdPort, true, false, null, true, false, true);
        }

        /// <summary>
        /// This performs the same device check as IsMasterCKeyInserted. Only the prompt text shown
        /// to the user differs.
        /// </summary>
        public bool IsMasterOrSubMasterCKeyInserted(CLIQAPIPDPort pdPort)
        {
            bool inserted = cliqApiActions.IsMasterCKeyInserted(pdPort);

            while (!inserted)
            {
                if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager[LanguageConstants.PD_INSERT_MASTER_CKEY_TEXT])
                    != MessageDialogButtonType.Retry)
                {
                    return false;
                }

                inserted = cliqApiActions.IsMasterCKeyInserted(pdPort);
            }

            return true;
        }

        /// <summary>
        /// This check has no silent form and no exception handling of its own, so device exceptions
        /// reach the caller. HandleFirstLogin makes its calls inside its try block.
        /// </summary>
        public bool IsMasterCKeyInserted(CLIQAPIPDPort pdPort)
        {
            bool inserted = cliqApiActions.IsMasterCKeyInserted(pdPort);

            while (!inserted)
            {
                if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager[LanguageConstants.PD_INSERT_MASTER_DIRECT_CKEY_TEXT])
                    != MessageDialogButtonType.Retry)
                {
                    return false;
                }

                inserted = cliqApiActions.IsMasterCKeyInserted(pdPort);
            }

            return true;
        }

        /// <summary>
        /// The order here is required: device connection first, then the signed-in key, then its
        /// PIN authentication if the key is not yet authenticated, and only then the indirect
        /// authentication. Only Error and ElementNotInserted produce a message. Every other result
        /// is returned silently.
        /// </summary>
        public CLIQAPIIndirectAuthenticationResult AuthenticateIndirect(CLIQAPIPDPort pdPort, bool showMessage = true)
        {
            LogManager.LogTechnical("AuthenticationActions.AuthenticateIndirect");

            // These locals come straight from ServiceLocator. The ICLIQAPI instance performs the
            // indirect authentication itself.
            ILocalPDActions localPDActions = ServiceLocator.Current.GetService<ILocalPDActions>();
            ICLIQAPI clIQAPI = ServiceLocator.Current.GetService<ICLIQAPI>();

            if (!localPDActions.SetupLocalPDComunication(false))
            {
                return CLIQAPIIndirectAuthenticationResult.LocalPDNotConnected;
            }

            // The signed-in key must be on the system key port, whatever pdPort names. The
            // indirect call below then runs on pdPort.
            if (!IsAuthenticatedCKeyInserted(CLIQAPIPDPort.SystemKey))
            {
                return CLIQAPIIndirectAuthenticationResult.CKeyNotIserted;
            }

            // PIN authentication runs only when the device does not yet report the system key as
            // authenticated, and AuthenticateCurrentCKey may reuse the session PIN for it.
            if (!CLIQAPI.Information.IsElementAuthenticated(CLIQAPIPDPort.SystemKey))
            {
                if (this.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    if (showMessage)
                    {
                        MessageDialogManager.ShowError(LanguageManager[LanguageConstants.AUTHENTICATED_CKEY_NOT_FOUND_TEXT]);
                    }

                    return CLIQAPIIndirectAuthenticationResult.CKeyNotAuthenticated;
                }
            }
            
            LogManager.LogTechnical("AuthenticationActions.AuthenticateIndirect: Authenticating Indirect");

            CLIQAPIIndirectAuthenticationResult cliqAPIIndirectAuthenticationResult = clIQAPI.Authentication.AuthenticateIndirect(pdPort);

            if (cliqAPIIndirectAuthenticationResult == CLIQAPIIndirectAuthenticationResult.Error)
            {
                if (showMessage)
                {
                    MessageDialogManager.ShowError(LanguageManager[LanguageConstants.CKEY_INDIRECT_AUTHENTICATION_ERROR_TEXT]);
                }
            }
            else if (cliqAPIIndirectAuthenticationResult == CLIQAPIIndirectAuthenticationResult.ElementNotInserted)
            {
                if (showMessage)
                {
                    MessageDialogManager.ShowError(LanguageManager[LanguageConstants.ELEMENT_NOT_INSERTED_TEXT]);
                }
            }

            return cliqAPIIndirectAuthenticationResult;
        }

        private bool IsMasterCKeyInSystemReplacement(CLIQAPIElementIdentity insertedCKeyIdentity, int insertedSystemID)
        {
            // For example, a master-group key with UID 2 and no record in the given system returns
            // true. A key with UID 1 returns false, whatever the database holds.
            LogManager.LogTechnical("AuthenticationActions.IsMasterCKeyInSystemReplacement");
            // Only master-group keys with a UID from 2 up to FirstSubMasterCKeyUID.Value - 1 are
            // candidates. UID 1 and the sub-master UIDs from FirstSubMasterCKeyUID.Value upward
            // are never treated as in replacement.
            if (insertedCKeyIdentity.Group != MasterCKeyGroup.Value)
            {
                return false;
            }
            if (insertedCKeyIdentity.UID >= FirstSubMasterCKeyUID.Value)
            {
                return false;
            }
            if (insertedCKeyIdentity.UID <= 1)
            {
                return false;
            }

            // The lookup goes through ICKeysTransceiver, with the system ID that the caller
            // supplies, not through ICKeysService.
            CKey ckeyToValidate = ServiceLocator.Current.GetService<ICKeysTransceiver>().GetCKeyByCLIQOIdentity(insertedSystemID, insertedCKeyIdentity.Group, insertedCKeyIdentity.UID);

            // A key in that range counts as in replacement when the database has no record of it
            // at all, as well as when its type is Replacement.
            if (ckeyToValidate == null || ckeyToValidate.Type == CKeyType.Replacement)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Each lookup here depends on the one before. The system ID finds the CKey, the CKey ID
        /// finds its accesses, and the CKey's user ID finds the user and rights.
        /// </summary>
        public void SetAuthenticationData(string systemNumber, CLIQAPIElementIdentity cKeyIdentity)
        {
            ProgramContext.Current.System.CurrentSystem = ServiceLocator.Current.GetService<ISystemsService>().GetSystemInDatabaseBySystemNumber(systemNumber);
            ProgramContext.Current.Authentication.AuthenticatedCKey = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyInDatabaseByCLIQOIdentity(ProgramContext.Current.System.CurrentSystem.ID, cKeyIdentity.Group, cKeyIdentity.UID);
            ProgramContext.Current.Authentication.CKeyAccesses = ServiceLocator.Current.GetService<IAccessesService>().GetAccessesByID(ProgramContext.Current.System.CurrentSystem.ID, AccessesKeyType.CKey, ProgramContext.Current.Authentication.AuthenticatedCKey.ID);

            // The user comes from the IDUser of the key record, so the signed-in user is whoever
            // that key is assigned to.
            int userID = ProgramContext.Current.Authentication.AuthenticatedCKey.IDUser;
            ProgramContext.Current.Authentication.AuthenticatedUser = ServiceLocator.Current.GetService<IUsersService>().GetUserInDatabaseByID(ProgramContext.Current.System.CurrentSystem.ID, userID);
            ProgramContext.Current.Authentication.UserRights = ServiceLocator.Current.GetService<IUsersService>().GetUserRights(ProgramContext.Current.System.CurrentSystem.ID, userID, ProgramContext.Current.Authentication.AuthenticatedUser.Role);

            // Login mode and start mode are both set to CKey, replacing any User or Support mode
            // set earlier.
            ProgramContext.Current.LoginMode = LoginMode.CKey;

            SetStartLoginMode(LoginMode.CKey);

            UserConfiguration userConfiguration = ServiceLocator.Current.GetService<IUserConfigurationService>().GetUserConfiguration(ProgramContext.Current.System.CurrentSystem.ID, userID);

            // AuthenticatedMKS takes the system number given by the caller, which the login paths
            // read from the key or from the stored system.
            CLIQAPI.Settings.AuthenticatedMKS = systemNumber;
            // The encryption method is set last, from the stored system, and overrides whatever
            // earlier steps put into CLIQAPI.
            CLIQAPI.Settings.EncryptionMethod = ConvertToCLIQAPIEncryption(ProgramContext.Current.System.CurrentSystem.EncryptionMode);
        }

        /// <summary>
        /// This is used for both password logins and Support mode. It clears the CKey and its
        /// accesses and sets User mode. Callers in Support mode overwrite the mode afterwards.
        /// </summary>
        private void ShowSupportModeLogin(string systemNumber, User user)
        {
            // The system is looked up by number, and the CKey and its accesses are cleared before
            // the user is loaded, so a password login keeps no key data from an earlier login.
            ProgramContext.Current.System.CurrentSystem = ServiceLocator.Current.GetService<ISystemsService>().GetSystemInDatabaseBySystemNumber(systemNumber);
            ProgramContext.Current.Authentication.AuthenticatedCKey = null;
            ProgramContext.Current.Authentication.CKeyAccesses = null;

            int userID = user.ID;
            // The user is read again from the database by ID, but the rights lookup uses the Role
            // of the user object passed in.
            ProgramContext.Current.Authentication.AuthenticatedUser = ServiceLocator.Current.GetService<IUsersService>().GetUserInDatabaseByID(ProgramContext.Current.System.CurrentSystem.ID, userID);
            ProgramContext.Current.Authentication.UserRights = ServiceLocator.Current.GetService<IUsersService>().GetUserRights(ProgramContext.Current.System.CurrentSystem.ID, userID, user.Role);

            ProgramContext.Current.LoginMode = LoginMode.User;

            SetStartLoginMode(LoginMode.User);

            UserConfiguration userConfiguration = ServiceLocator.Current.GetService<IUserConfigurationService>().GetUserConfiguration(ProgramContext.Current.System.CurrentSystem.ID, userID);

            CLIQAPI.Settings.AuthenticatedMKS = systemNumber;
            CLIQAPI.Settings.EncryptionMethod = ConvertToCLIQAPIEncryption(ProgramContext.Current.System.CurrentSystem.EncryptionMode);
        }
        
        private void ShowImportingIssuesInformation(FileFormatsImportIssues issues, string systemNumber, string importFile)
        {
            // The issues, system number and file path go straight to the report view, with false
            // passed as the last argument.
            migrationImportRestoreActions.ShowImportingReportView(issues, systemNumber, importFile, false);
        }

        /// <summary>
        /// This is the shared worker behind the public AuthenticateCKey overloads. isCurrentCKey
        /// requires the inserted key to match the signed-in CKey. kswid switches to the KSWID form
        /// of CLIQAPI authentication. isApproverPin keeps the session untouched.
        /// registerAuthentication controls whether a successful PIN is stored in the session.
        /// </summary>
        private CLIQAPICKeyAuthenticationResult AuthenticateCKey(CLIQAPIPDPort pdPort, bool forcePIN, bool isCurrentCKey, ProtectedBytes kswid, bool isApproverPin, bool allowLostOrBroken, bool registerAuthentication)
        {
            ILocalPDActions localPDActions = ServiceLocator.Current.GetService<ILocalPDActions>();
            ICKeySessionManager cKeySessionManager = ServiceLocator.Current.GetService<ICKeySessionManager>();
            
            // autoLogin is declared outside the loop. Once it is set on a pass, it stays true for
            // any later pass started by Retry.
            bool autoLogin = false;

            // Only the Retry answers inside the result switch repeat this loop. Every other path
            // returns.
            while (true)
            {
                // Device setup is repeated at the start of every pass, including passes begun by a
                // Retry answer.
                if (!localPDActions.SetupLocalPDComunication(false))
                {
                    return CLIQAPICKeyAuthenticationResult.LocalPDNotConnected;
                }

                // For the current CKey, the inserted key must match the signed-in one. Otherwise
                // any present key is accepted at this stage.
                if (isCurrentCKey)
                {
                    LogManager.LogTechnical("AuthenticationActions.AuthenticateCKey: Checking if desired CKey is the authenticated CKey");

                    if (!IsAuthenticatedCKeyInserted(pdPort))
                    {
                        return CLIQAPICKeyAuthenticationResult.CKeyNotInserted;
                    }
                }
                else
                {
                    LogManager.LogTechnical("AuthenticationActions.AuthenticateCKey: Checking if there is a CKey inserted");

                    if (!IsCKeyInserted(pdPort))
                    {
                        return CLIQAPICKeyAuthenticationResult.CKeyNotInserted;
                    }
                }

                ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
                CKey cKeyToAuthenticate = null;

                LogManager.LogTechnical("AuthenticationActions.AuthenticateCKey: Getting Inserted CKey");

                // The extended identity is read once per pass. Its MKS, Group and UID drive the
                // database lookups, and its MKS is passed to the PIN view.
                CLIQAPIElementIdentityExtended cliqAPICKeyIdentityExtended = CLIQAPI.Information.ReadElementIdentityExtended(pdPort);

                // The marking starts empty. It is filled from the database record, or on the KSWID
                // path from the signed-in CKey.
                string insertedCKeyMarking = "";

                // Without a KSWID the inserted key must exist in the database under its MKS. With
                // a KSWID all database lookups and status checks are skipped.
                if (kswid == null)
                {
                    DataModel.SystemData systemToValidate = null;
                    try
                    {
                        systemToValidate = ServiceLocator.Current.GetService<ISystemsService>().GetSystemInDatabaseBySystemNumber(cliqAPICKeyIdentityExtended.MKS);
                    }
                    catch (Exception ex)
                    {
                        // Any exception in the system lookup is reported as the key not belonging
                        // to a system.
                        MessageDialogManager.ShowError(LanguageManager[LanguageConstants.CKEY_NEEDS_TO_BELONG_TO_SYSTEM_TEXT]);
                        LogManager.LogException(ex);
                        return CLIQAPICKeyAuthenticationResult.SystemNotFound;
                    }

                    try
                    {
                        cKeyToAuthenticate = cKeysService.GetCKeyInDatabaseByCLIQOIdentity(systemToValidate.ID, cliqAPICKeyIdentityExtended.Group, cliqAPICKeyIdentityExtended.UID);
                        if (cKeyToAuthenticate == null)
                        {
                            // A missing record is turned into an exception, so one catch shows a
                            // single message for both a null result and a failed lookup.
                            throw new Exception("cKeyToAuthenticate == null");
                        }
                        LogManager.LogTechnical("AuthenticationActions.AuthenticateCKey: Getting from database CKey data");
                    }
                    catch (Exception ex)
                    {
                        MessageDialogManager.ShowError(LanguageManager[LanguageConstants.CKEY_IS_NOT_IN_THE_SYSTEM_TEXT]);
                        LogManager.LogException(ex);
                        return CLIQAPICKeyAuthenticationResult.CKeyNotFound;
                    }

                    insertedCKeyMarking = cKeyToAuthenticate.Marking;

                    LogManager.LogTechnical("AuthenticationActions.AuthenticateCKey: Checking if CKey is Old Master");
                    // The status checks run in this order: OldMaster, Replacement, Locked, Broken
                    // or Lost, then Disabled. A key that is both Locked and Broken therefore goes
                    // through the reset path first.
                    if (cKeyToAuthenticate.Type == CKeyType.OldMaster)
                    {
                        // These early refusals return before the CLIQAPI call, so they do not
                        // clear the session.
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CKEY_IS_DISABLED_TEXT]);
                        return CLIQAPICKeyAuthenticationResult.CKeyDisabled;
                    }

                    if (cKeyToAuthenticate.Type == CKeyType.Replacement)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CKEY_IS_REPLACEMENT_TEXT]);
                        return CLIQAPICKeyAuthenticationResult.CKeyDisabled;
                    }

                    LogManager.LogTechnical("AuthenticationActions.AuthenticateCKey: Checking if CKey is Locked");
                    // A locked key must have its PIN reset before use. Success unlocks the
                    // database record and returns Authenticated directly, without the PIN prompt
                    // or the CLIQAPI call below.
                    if (cKeyToAuthenticate.Status == CKeyStatus.Locked)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CKEY_IS_LOCKED_NEED_TO_RESET_PIN_TEXT]);

                        // The approver flag is passed on to the reset view, and a failed or
                        // cancelled reset ends as PINBlocked.
                        if (!ServiceLocator.Current.GetService<ICKeyActions>().ShowResetPIN(pdPort, cliqAPICKeyIdentityExtended, isApproverPin))
                        {
                            MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CKEY_PIN_BLOCKED_TEXT]);
                            return CLIQAPICKeyAuthenticationResult.PINBlocked;
                        }

                        ServiceLocator.Current.GetService<ICKeysService>().UnlockCKey(cKeyToAuthenticate);
                        return CLIQAPICKeyAuthenticationResult.Authenticated;
                    }

                    LogManager.LogTechnical("AuthenticationActions.AuthenticateCKey: Checking if CKey is Broken or Lost");
                    // Broken and Lost keys pass only when the caller sets allowLostOrBroken.
                    // Disabled keys are rejected in every case.
                    if (cKeyToAuthenticate.Status == CKeyStatus.Broken || cKeyToAuthenticate.Status == CKeyStatus.Lost)
                    {
                        if (!allowLostOrBroken)
                        {
                            MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CKEY_IS_BROKEN_OR_LOST_TEXT]);
                            return CLIQAPICKeyAuthenticationResult.CKeyDisabled;
                        }
                    }

                    LogManager.LogTechnical("AuthenticationActions.AuthenticateCKey: Checking if CKey is Disabled");
                    if (cKeyToAuthenticate.Status == CKeyStatus.Disabled)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CKEY_IS_DISABLED_TEXT]);
                        return CLIQAPICKeyAuthenticationResult.CKeyDisabled;
                    }
                }
                else
                {
                    // On the KSWID path the marking shown in the PIN view comes from the
                    // authenticated CKey when there is one. Otherwise it is empty.
                    if (ParameterManager.ExistsParameter<ElvoTor.Parameters.CKey.ImportingSystemCKeyMarkingParameter>())
                    {
                        insertedCKeyMarking = ParameterManager.GetParameter<ElvoTor.Parameters.CKey.ImportingSystemCKeyMarkingParameter>().CKeyMarking;
                        if (ProgramContext.Current.Authentication.AuthenticatedCKey != null)
                        {
                            insertedCKeyMarking = ProgramContext.Current.Authentication.AuthenticatedCKey.Marking;
                        }
                        else
                        {
                            insertedCKeyMarking = "";
                        }

                    }
                    else if (ProgramContext.Current.Authentication.AuthenticatedCKey != null)
                    {
                        insertedCKeyMarking = ProgramContext.Current.Authentication.AuthenticatedCKey.Marking;
                    }
                    else
                    {
                        insertedCKeyMarking = "";
                    }
                }
                
                ProtectedString pinOrPuk = null;
                
                // With forcePIN set, both session lookups are skipped and the PIN view always
                // opens.
                if (!forcePIN)
                {
                    LogManager.LogTechnical("AuthenticationActions.AuthenticateCKey: Checking if is Authenticated CKey");
                    // Auto-login reuses the session PIN only when three things hold: the key is
                    // already authenticated on the device, the caller asked for the current CKey,
                    // and no KSWID was given. In that case the PIN is not registered again after
                    // success.
                    if (CLIQAPI.Information.IsElementAuthenticated(pdPort) && isCurrentCKey && kswid == null)
                    {
                        if (cKeySessionManager.IsAllowedToAutomaticallyAuthenticate())
                        {
                            autoLogin = true;
                            // GetPINToAuthenticate may still return null. In that case the
                            // fallback below runs.
                            pinOrPuk = cKeySessionManager.GetPINToAuthenticate();
                        }
                    }

                    // Outside auto-login the stored session PIN is still tried first. The only
                    // exception is when the idle flag forces a fresh PIN, in which case the user
                    // is prompted below.
                    if (pinOrPuk == null)
                    {
                        if (!ProgramContext.Current.Security.ForceCKeyPinBecauseIdle)
                        {
                            pinOrPuk = cKeySessionManager.GetPINToAuthenticate();
                        }
                    }
                }

                string profileToShow = "";
                // Profile text is chosen only for keys found in the database. A Master key gets it
                // only on the system key port, and a SubMaster gets a different text on each port.
                // Every other type shows an empty profile.
                if (cKeyToAuthenticate != null)
                {
                    if ((cKeyToAuthenticate.Type == CKeyType.Master) && (pdPort == CLIQAPIPDPort.SystemKey))
                    {
                        profileToShow = LanguageManager[LanguageConstants.SYSTEM_CKEY_PROFILE_MASTER_TEXT];
                    }
                    if ((cKeyToAuthenticate.Type == CKeyType.SubMaster) && (pdPort == CLIQAPIPDPort.SystemKey))
                    {
                        profileToShow = LanguageManager[LanguageConstants.SYSTEM_CKEY_PROFILE_SUBMASTER_TEXT];
                    }
                    if ((cKeyToAuthenticate.Type == CKeyType.SubMaster) && (pdPort == CLIQAPIPDPort.Key))
                    {
                        profileToShow = LanguageManager[LanguageConstants.ADMIN_NEW_CKEY_PROFILE_SUBMASTER_TEXT];
                    }
                }

                LogManager.LogTechnical("AuthenticationActions.AuthenticateCKey: show PIN to user before calling CLIQAPI");
                if (pinOrPuk == null)
                {
                    pinOrPuk = ShowTypePIN(cliqAPICKeyIdentityExtended.MKS, isApproverPin, insertedCKeyMarking, profileToShow);
                }
                // A null result from the PIN view means cancel. The method ends without calling
                // CLIQAPI or touching the session.
                if (pinOrPuk == null)
                {
                    return CLIQAPICKeyAuthenticationResult.Canceled;
                }
                
                CLIQAPICKeyAuthenticationResult cliqAPICKeyAuthenticationResult = CLIQAPICKeyAuthenticationResult.None;
                
                LogManager.LogTechnical("AuthenticationActions.AuthenticateCKey: Calling CLIQAPI");
                
                if (kswid == null)
                {
                    // Without a KSWID the plain form of CLIQAPI authentication is called. With
                    // one, the KSWID is passed along with the PIN or PUK.
                    cliqAPICKeyAuthenticationResult = CLIQAPI.Authentication.AuthenticateCKey(pdPort, pinOrPuk);
                }
                else
                {
                    cliqAPICKeyAuthenticationResult = CLIQAPI.Authentication.AuthenticateCKey(pdPort, pinOrPuk, kswid);
                }

                LogManager.LogTechnical("AuthenticationActions.AuthenticateCKey: " + cliqAPICKeyAuthenticationResult.ToString());

                // Approver authentications never call ClearAuthentication or
                // RegisterAuthentication. Checking an approver's PIN therefore neither replaces
                // nor wipes the signed-in user's session PIN.
                switch (cliqAPICKeyAuthenticationResult)
                {
                    // Error, InvalidPIN, CKeyNotInserted and LocalPDNotConnected offer Retry. A
                    // retry breaks out of the switch and restarts the outer loop from device
                    // setup, so the key identity and database checks run again. Any result not
                    // named in this switch also falls through to a new attempt.
                    case CLIQAPICKeyAuthenticationResult.Error:
                        {
                            if (!isApproverPin)
                            {
                                cKeySessionManager.ClearAuthentication();
                            }

                            if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager[LanguageConstants.ERROR_AUTHENTICATING_CKEY_TEXT]) != MessageDialogButtonType.Retry)
                            {
                                return CLIQAPICKeyAuthenticationResult.Error;
                            }

                            break;
                        }
                    // Outside auto-login, even a PIN taken from the session is registered again
                    // here, provided isApproverPin is false and registerAuthentication is true.
                    case CLIQAPICKeyAuthenticationResult.Authenticated:
                        {
                            if (!autoLogin)
                            {
                                if (!isApproverPin)
                                {
                                    if (registerAuthentication)
                                    {
                                        cKeySessionManager.RegisterAuthentication(pinOrPuk);
                                    }
                                }
                            }

                            return CLIQAPICKeyAuthenticationResult.Authenticated;
                        }
                    // ClearAuthentication runs for non-approvers before the prompt, whatever the
                    // user answers.
                    case CLIQAPICKeyAuthenticationResult.InvalidPIN:
                        {
                            if (!isApproverPin)
                            {
                                cKeySessionManager.ClearAuthentication();
                            }

                            if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager[LanguageConstants.PIN_INVALID_TEXT]) != MessageDialogButtonType.Retry)
                            {
                                return CLIQAPICKeyAuthenticationResult.InvalidPIN;
                            }

                            break;
                        }
                    // A blocked PIN ends in either a PIN reset or a PINBlocked result. A
                    // successful reset is reported as Authenticated with no further
                    // AuthenticateCKey call.
                    case CLIQAPICKeyAuthenticationResult.PINBlocked:
                        {
                            try
                            {
                                if (!isApproverPin)
                                {
                                    cKeySessionManager.ClearAuthentication();
                                }

                                // With a KSWID the database checks above were skipped and
                                // cKeyToAuthenticate is null, so this branch resets the PIN
                                // without locking or unlocking any database record.
                                if (kswid != null)
                                {
                                    MessageDialogButtonType messageDialogButtonType = MessageDialogManager.ShowInformation_Cancel_OK(LanguageManager[LanguageConstants.RESET_PIN_NEEDED_TEXT]);
                                    if (messageDialogButtonType != MessageDialogButtonType.OK)
                                    {
                                        return CLIQAPICKeyAuthenticationResult.PINBlocked;
                                    }

                                    // The KSWID form of ShowResetPIN is used here, and a
                                    // successful reset is reported as Authenticated without
                                    // storing a PIN in the session.
                                    if (!ServiceLocator.Current.GetService<ICKeyActions>().ShowResetPIN(pdPort, cliqAPICKeyIdentityExtended, kswid))
                                    {
                                        MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CKEY_PIN_BLOCKED_TEXT]);
                                        return CLIQAPICKeyAuthenticationResult.PINBlocked;
                                    }

                                    return CLIQAPICKeyAuthenticationResult.Authenticated;
                                }
                                else
                                {
                                    // The database record is locked before the user is asked. If
                                    // the user cancels or the reset fails, the key stays Locked,
                                    // and the next attempt takes the Locked branch further up.
                                    cKeysService.LockCKey(cKeyToAuthenticate);

                                    MessageDialogButtonType messageDialogButtonType = MessageDialogManager.ShowInformation_Cancel_OK(LanguageManager[LanguageConstants.RESET_PIN_NEEDED_TEXT]);
                                    if (messageDialogButtonType != MessageDialogButtonType.OK)
                                    {
                                        return CLIQAPICKeyAuthenticationResult.PINBlocked;
                                    }

                                    // Unlike the KSWID branch, a successful reset here unlocks the
                                    // database record before reporting Authenticated.
                                    if (!ServiceLocator.Current.GetService<ICKeyActions>().ShowResetPIN(pdPort, cliqAPICKeyIdentityExtended, isApproverPin))
                                    {
                                        MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CKEY_PIN_BLOCKED_TEXT]);
                                        return CLIQAPICKeyAuthenticationResult.PINBlocked;
                                    }

                                    cKeysService.UnlockCKey(cKeyToAuthenticate);
                                    return CLIQAPICKeyAuthenticationResult.Authenticated;
                                }
                            }
                            catch (Exception ex)
                            {
                                // An exception anywhere in the blocked-PIN handling ends the
                                // method as Error after a message.
                                MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.ERROR_AUTHENTICATING_CKEY_TEXT]);
                                LogManager.LogException(ex);
                                return CLIQAPICKeyAuthenticationResult.Error;
                            }
                        }
                    case CLIQAPICKeyAuthenticationResult.CKeyNotInserted:
                        {
                            if (!isApproverPin)
                            {
                                cKeySessionManager.ClearAuthentication();
                            }

                            if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager[LanguageConstants.PD_INSERT_CKEY_TEXT]) != MessageDialogButtonType.Retry)
                            {
                                return CLIQAPICKeyAuthenticationResult.CKeyNotInserted;
                            }

                            break;
                        }
                    case CLIQAPICKeyAuthenticationResult.LocalPDNotConnected:
                        {
                            if (!isApproverPin)
                            {
                                cKeySessionManager.ClearAuthentication();
                            }

                            if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager[LanguageConstants.PD_NOT_FOUND_TEXT]) != MessageDialogButtonType.Retry)
                            {
                                return CLIQAPICKeyAuthenticationResult.LocalPDNotConnected;
                            }

                            break;
                        }
                    // SystemNotFound, CKeyNotFound and CKeyDisabled end the method without Retry.
                    // The session is cleared for non-approvers and a message is shown first.
                    case CLIQAPICKeyAuthenticationResult.SystemNotFound:
                        {
                            if (!isApproverPin)
                            {
                                cKeySessionManager.ClearAuthentication();
                            }

                            MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CKEY_NEEDS_TO_BELONG_TO_SYSTEM_TEXT]);
                            return CLIQAPICKeyAuthenticationResult.SystemNotFound;
                        }
                    case CLIQAPICKeyAuthenticationResult.CKeyNotFound:
                        {
                            if (!isApproverPin)
                            {
                                cKeySessionManager.ClearAuthentication();
                            }

                            MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CKEY_IS_NOT_IN_THE_SYSTEM_TEXT]);
                            return CLIQAPICKeyAuthenticationResult.CKeyNotFound;
                        }
                    case CLIQAPICKeyAuthenticationResult.CKeyDisabled:
                        {
                            if (!isApproverPin)
                            {
                                cKeySessionManager.ClearAuthentication();
                            }

                            MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CKEY_IS_DISABLED_TEXT]);
                            return CLIQAPICKeyAuthenticationResult.CKeyDisabled;
                        }
                }
            }
        }

        /// <summary>
        /// The PIN view returns its result through ParameterManager. If no
        /// AuthenticationResultParameter exists, the view was cancelled and null is returned.
        /// </summary>
        private ProtectedString ShowTypePIN(string mks, bool isApproverPin, string insertedCKeyMarking, string cKeyProfile)
        {
            LogManager.LogTechnical("AuthenticationActions.ShowTypePIN");

            // The parameter carries the MKS, the approver flag, the marking and the profile text
            // for the PIN view.
            ParameterManager.AddParameter(new ElvoTor.Parameters.Authentication.ShowTypePINParameter(mks, isApproverPin, insertedCKeyMarking, cKeyProfile));
            ViewTypePIN typePinView = ViewManager.ShowViewDialog<ViewTypePIN>("PIN - ViewTypePin");

            if (!ParameterManager.ExistsParameter<ElvoTor.Parameters.Authentication.AuthenticationResultParameter>())
            {
                LogManager.LogTechnical("AuthenticationActions.ShowTypePIN: Canceled");
                return null;
            }

            return ParameterManager.GetParameter<ElvoTor.Parameters.Authentication.AuthenticationResultParameter>().PINOrPUK;
        }

        /// <summary>
        /// This handles login with the inserted master key. It validates the key and its user,
        /// shows the PIN view and authenticates through CLIQAPI. It returns true only after a
        /// successful PIN authentication or a successful PIN reset of a locked key.
        /// </summary>
        private bool HandleUserAuthentication(SystemData systemData, CLIQAPIElementIdentity insertedCKeyIdentity)
        {
            LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication for master");
            // resetPINRequested is raised by the PINBlocked case. It only decides whether the
            // locked notice is shown again on the next pass.
            bool resetPINRequested = false;

            while (true)
            {
                ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();

                LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication for master: Getting CKey");
                // The key is read from the database on every pass. A lock written by the
                // PINBlocked case below is then seen here on the next pass and leads into the
                // reset flow.
                CKey cKey = cKeysService.GetCKeyInDatabaseByCLIQOIdentity(systemData.ID, insertedCKeyIdentity.Group, insertedCKeyIdentity.UID);

                if (cKey == null)
                {
                    LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication for master: CKey not found in database");
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.MASTER_CKEY_NOT_FOUND_TEXT]);
                    return false;
                }

                // OldMaster is checked before the status, so an OldMaster key is refused even when
                // it is also Locked.
                if (cKey.Type == CKeyType.OldMaster)
                {
                    LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication for master: CKey is Old Master");
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.MASTER_CKEY_IS_OLD_MASTER_TEXT]);
                    return false;
                }

                // An IDUser of zero means no user is assigned to the master key, and without a
                // user the login view cannot be filled.
                if (cKey.IDUser == 0)
                {
                    LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication for master: CKey has no user");
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.MASTER_CKEY_HAS_NO_USER_TEXT]);
                    return false;
                }

                string cKeyMarking = cKey.Marking;

                if (cKey.Status == CKeyStatus.Locked)
                {
                    LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication for master: CKey is Locked");
                    // After a PINBlocked answer on the previous pass the user has already agreed
                    // to a reset, so the locked notice is not shown a second time.
                    if (!resetPINRequested)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CKEY_IS_LOCKED_NEED_TO_RESET_PIN_TEXT]);
                    }

                    LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication for master: Showing reset PIN");
                    // The reset always uses the system key port and passes false for the approver
                    // flag.
                    if (!ServiceLocator.Current.GetService<ICKeyActions>().ShowResetPIN(CLIQAPIPDPort.SystemKey, insertedCKeyIdentity, false))
                    {
                        LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication for master: Reset PIN failed");
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CKEY_PIN_BLOCKED_TEXT]);
                        return false;
                    }

                    LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication for master: Unlocking CKey");
                    ServiceLocator.Current.GetService<ICKeysService>().UnlockCKey(cKey);
                    LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication for master: CKey unlocked");
                    // An unlocked key returns true straight after the PIN reset. This path skips
                    // the login view, InsertTemporaryMasterAccess and session registration.
                    return true;
                }

                if (cKey.Status == CKeyStatus.Broken || cKey.Status == CKeyStatus.Lost)
                {
                    LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication for master: CKey is Broken or Lost");
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CKEY_IS_BROKEN_OR_LOST_TEXT]);
                    return false;
                }

                if (cKey.Status == CKeyStatus.Disabled)
                {
                    LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication for master: CKey is Disabled");
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CKEY_IS_DISABLED_TEXT]);
                    return false;
                }

                // Planned keys are refused here, a status that the AuthenticateCKey worker does
                // not check.
                if (cKey.Status == CKeyStatus.Planned)
                {
                    LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication for master: CKey is Planned");
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.MASTER_CKEY_IS_PLANNED_TEXT]);
                    return false;
                }

                IUsersService userService = ServiceLocator.Current.GetService<IUsersService>();

                LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication for master: Geeting user");
                // The user is looked up with the key record's own IDSystem and IDUser.
                User user = userService.GetUserInDatabaseByID(cKey.IDSystem, cKey.IDUser);

                if (user == null)
                {
                    LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication for master: Master user not found in database, corrupted system");
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.MASTER_USER_NOT_FOUND_SYSTEM_NOT_VALID]);
                    return false;
                }

                // Approver users cannot log in with a master key here, even when the key itself is
                // valid.
                if (user.Role == UserRole.Approver)
                {
                    LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication for master: User found is an approver");
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.MASTER_USER_NOT_FOUND_SYSTEM_NOT_VALID_APPROVER]);
                    return false;
                }

                // The user's language is loaded before the login view opens, so the view appears
                // in that language. An empty setting falls back to the default language.
                if (user.Language != "")
                {
                    LanguageManager.LoadLanguage(user.Language);
                }
                else
                {
                    string currentLanguage = LanguageManager.ActivateDefaultLanguage();
                }

                // The login view receives the user name, system number, project, key marking and
                // key identity through this parameter.
                ParameterManager.AddParameter(new ElvoTor.Parameters.Authentication.ShowLoginViewParameter(user.Name, systemData.SystemNumber, systemData.Project, cKeyMarking, insertedCKeyIdentity));

                LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication for master: Showing view");
                ViewNewLogin newLoginView = ViewManager.ShowViewDialog<ViewNewLogin>("TypePin");
                
                if (!ParameterManager.ExistsParameter<ElvoTor.Parameters.Authentication.AuthenticationResultParameter>())
                {
                    LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication: Canceled");
                    return false;
                }

                ElvoTor.Parameters.Authentication.AuthenticationResultParameter authenticationResultParameter = ParameterManager.GetParameter<ElvoTor.Parameters.Authentication.AuthenticationResultParameter>();
                
                // If a key is present after the PIN was typed, it must be the same element that
                // was identified before the view opened. If no key is present, the CLIQAPI call
                // below reports CKeyNotInserted and the loop asks again.
                if (cliqApiActions.IsCKeyInserted(CLIQAPIPDPort.SystemKey))
                {
                    // AA company, MKS, function code, group and UID must all match. Any result
                    // other than OK ends the login with a message.
                    if (!cliqApiActions.IsSameElementInserted(CLIQAPIPDPort.SystemKey, insertedCKeyIdentity.AACompany, insertedCKeyIdentity.MKS,insertedCKeyIdentity.FCode, insertedCKeyIdentity.Group, insertedCKeyIdentity.UID).Equals(SameElementInsertedResult.OK))
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.BOTH_SYSTEM_AND_MASTER_KEY_NEEDED_TEXT]);
                        return false;
                    }
                }
                
                LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication for master: Calling CLIQAPI");

                // The PIN or PUK typed in the login view goes straight to CLIQAPI. No session PIN
                // is tried on this path.
                CLIQAPICKeyAuthenticationResult cliqAPICKeyAuthenticationResult = CLIQAPI.Authentication.AuthenticateCKey(CLIQAPIPDPort.SystemKey, authenticationResultParameter.PINOrPUK);

                LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication for master: " + cliqAPICKeyAuthenticationResult.ToString());

                // Error, CKeyNotInserted, LocalPDNotConnected, SystemNotFound, CKeyNotFound and
                // CKeyDisabled only show a message and break, so the loop re-reads the key record
                // and opens the login view again. A result not named here also loops, without a
                // message.
                switch (cliqAPICKeyAuthenticationResult)
                {
                    case CLIQAPICKeyAuthenticationResult.Error:
                        {
                            MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.ERROR_AUTHENTICATING_CKEY_TEXT]);
                            break;
                        }
                    case CLIQAPICKeyAuthenticationResult.Authenticated:
                        {
                            // The common update key is ensured before the PIN is stored in the
                            // session, and only after a successful master authentication.
                            InsertTemporaryMasterAccess(cKey.IDSystem);
                            ServiceLocator.Current.GetService<ICKeySessionManager>().RegisterAuthentication(authenticationResultParameter.PINOrPUK);
                            return true;
                        }
                    // InvalidPIN adds a reminder to check the PIN, and only Retry opens the login
                    // view again.
                    case CLIQAPICKeyAuthenticationResult.InvalidPIN:
                        {
                            if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager[LanguageConstants.PIN_INVALID_TEXT]
                                + Environment.NewLine + Environment.NewLine + LanguageManager[LanguageConstants.DOUBLE_CHECK_PIN_IS_CORRECT_TEXT]) != MessageDialogButtonType.Retry)
                            {
                                return false;
                            }
                            break;
                        }
                    case CLIQAPICKeyAuthenticationResult.InvalidPUK:
                        {
                            if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager[LanguageConstants.PUK_INVALID_TEXT]) != MessageDialogButtonType.Retry)
                            {
                                return false;
                            }
                            break;
                        }
                    // A blocked PIN locks the database record and then re-enters the loop. The
                    // Locked branch above then offers the reset if the user chose OK.
                    case CLIQAPICKeyAuthenticationResult.PINBlocked:
                        {
                            ServiceLocator.Current.GetService<ICKeysService>().LockCKey(cKey);

                            MessageDialogButtonType messageDialogButtonType = MessageDialogManager.ShowInformation_Cancel_OK(LanguageManager[LanguageConstants.RESET_PIN_NEEDED_TEXT]);
                            // resetPINRequested is set before the answer is checked, but it only
                            // matters when the user chose OK and the loop continues.
                            resetPINRequested = true;
                            if (messageDialogButtonType != MessageDialogButtonType.OK)
                            {
                                return false;
                            }
                            break;
                        }
                    // A disabled PUK permanently disables the key in the database and ends the
                    // login.
                    case CLIQAPICKeyAuthenticationResult.PUKDisabled:
                        {
                            LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication for master: Disabling CKey");
                            // The key is disabled through ICKeyActions, not ICKeysService, before
                            // the PUK message is shown.
                            ServiceLocator.Current.GetService<ICKeyActions>().DisableCKey(cKey);

                            MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CKEY_PUK_DISABLED_TEXT]);
                            return false;
                        }
                    case CLIQAPICKeyAuthenticationResult.CKeyNotInserted:
                        {
                            MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.PD_INSERT_CKEY_TEXT]);
                            break;
                        }
                    case CLIQAPICKeyAuthenticationResult.LocalPDNotConnected:
                        {
                            MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.PD_NOT_FOUND_TEXT]);
                            break;
                        }
                    case CLIQAPICKeyAuthenticationResult.SystemNotFound:
                        {
                            MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CKEY_NEEDS_TO_BELONG_TO_SYSTEM_TEXT]);
                            break;
                        }
                    case CLIQAPICKeyAuthenticationResult.CKeyNotFound:
                        {
                            MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CKEY_IS_NOT_IN_THE_SYSTEM_TEXT]);
                            break;
                        }
                    case CLIQAPICKeyAuthenticationResult.CKeyDisabled:
                        {
                            MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CKEY_IS_DISABLED_TEXT]);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// This is password login for a system without an inserted key. Authenticated and Support
        /// results both go through ShowSupportModeLogin, and only Support then switches the mode.
        /// </summary>
        private LoginModeResult HandleUserAuthentication(SystemData systemData)
        {
            // The login view takes the system from this parameter.
            ParameterManager.AddParameter(new ElvoTor.Parameters.Authentication.ShowUserLoginViewParameter(systemData));
            // The system's encryption method is set before the login view opens.
            CLIQAPI.Settings.EncryptionMethod = ConvertToCLIQAPIEncryption(systemData.EncryptionMode);

            LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication: Showing view");
            ViewUserLogin newLoginView = ViewManager.ShowViewDialog<ViewUserLogin>("TypePin");

            if (!ParameterManager.ExistsParameter<ElvoTor.Parameters.Authentication.AuthenticationCredentialsResultParameter>())
            {
                LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication: Canceled");
                return LoginModeResult.NotValid;
            }

            ElvoTor.Parameters.Authentication.AuthenticationCredentialsResultParameter authenticationCredentialsResultParameter = ParameterManager.GetParameter<ElvoTor.Parameters.Authentication.AuthenticationCredentialsResultParameter>();
            // A parameter may exist with a Canceled result, which is separate from the view
            // closing without one. Both give NotValid.
            if (authenticationCredentialsResultParameter.UserAuthenticationResult == UserAuthenticationResult.Canceled)
            {
                LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication: Canceled by user");
                return LoginModeResult.NotValid;
            }

            if (authenticationCredentialsResultParameter.UserAuthenticationResult == UserAuthenticationResult.Authenticated
                || authenticationCredentialsResultParameter.UserAuthenticationResult == UserAuthenticationResult.Support)
            {
                LogManager.LogTechnical("AuthenticationActions.HandleUserAuthentication: Authenticated");
                // The user named in the view's result is fetched again by ID and passed to
                // ShowSupportModeLogin, which makes it the signed-in user.
                ShowSupportModeLogin(systemData.SystemNumber, ServiceLocator.Current.GetService<IUsersService>().GetUserByID(systemData.ID, authenticationCredentialsResultParameter.User.ID));
                if (authenticationCredentialsResultParameter.UserAuthenticationResult == UserAuthenticationResult.Support)
                {
                    ProgramContext.Current.LoginMode = LoginMode.Support;
                    SetStartLoginMode(LoginMode.Support);

                    return LoginModeResult.SupportMode;
                }
                return LoginModeResult.UserMode;
            }
            
            // Any other result reported by the view ends as NotValid.
            return LoginModeResult.NotValid;
        }

        private void CheckForPendingJobs()
        {
            // The key comes from ProgramContext, so this must run after SetAuthenticationData has
            // set the signed-in CKey.
            ICylinderJobsService cylinderJobService = ServiceLocator.Current.GetService<ICylinderJobsService>();
            CKey ckey = ProgramContext.Current.Authentication.AuthenticatedCKey;
            if (cylinderJobService.GetPendingCylinderJobsByCKey(ckey).Count > 0)
            {
                MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.PENDING_JOBS_ALERT_MESSAGE]);
            }
        }

        /// <summary>
        /// This ensures a license that covers the given system number before a system is saved. It
        /// returns false after telling the user, and it reports a fresh install back through
        /// licenseInstalled.
        /// </summary>
        private bool HandleLicense(string systemNumber, ref bool licenseInstalled, ref bool lockIDSet)
        {
            ICLIQLicenseManager licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
            IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
            bool mustIinstallLicense = false;
            
            // A missing license file goes straight to the install prompt, without trying to load
            // anything.
            if (!licenseManager.IsLicenseFileFound())
            {
                mustIinstallLicense = true;
            }
            
            // A new license file is requested when none is found, when the existing one fails to
            // load, or when it loaded but is not multi-system. Only a multi-system license is kept
            // for adding this system.
            if (!mustIinstallLicense)
            {
                // An existing license is loaded for the MKS already in the database before its
                // multi-system flag is checked.
                licenseManager.CurrentMKS = licenseManager.GetDatabaseMKS();
                if (licenseManager.LoadLicense())
                {
                    if (!licenseManager.IsMultiSystemLicensed())
                    {
                        mustIinstallLicense = true;
                    }
                }
                else
                {
                    mustIinstallLicense = true;
                }
            }
                        
            if (mustIinstallLicense)
            {
                MessageDialogButtonType messageDialogButtonType = MessageDialogManager.ShowInformation_Select(LanguageManager[LanguageConstants.INSERT_LICENSE_FILE_TEXT]);
                // A cancelled license dialog returns false without a message and without touching
                // the configuration.
                string licensePath = FileDialogManager.ShowLicenseOpenDialog();
                if (licensePath == null)
                {
                    return false;
                }

                // licenseInstalled is raised only after InstallLicense succeeds. The caller uses
                // it to uninstall again if saving the system fails later.
                if (!licenseManager.InstallLicense(licensePath))
                {
                    LogManager.LogTechnical("AuthenticationActions.HandleLicense: No License file found");
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.INVALID_LICENSE_FILE_TEXT]);
                    return false;
                }
                else
                {
                    licenseInstalled = true;
                    // The freshly installed license is loaded at once, so the lock ID and CLM
                    // checks below test it.
                    bool licenseLoaded = licenseManager.LoadLicense();
                }
            }
            
            // The license must pass the custom lock ID test for this system number and must have
            // the CLM feature activated. Any failure ends in the uninstall branch below.
            bool userCorrectLock = licenseManager.TestLicenseCustomLockID(systemNumber);

            if (userCorrectLock)
            {
                userCorrectLock = licenseManager.TestLicenseCustomLockID(systemNumber);
            }

            if (userCorrectLock)
            {
                // CLM activation is checked only after the lock ID test has passed.
                userCorrectLock = licenseManager.CheckIfCLMFeatureActivated();
            }

            if (!userCorrectLock)
            {
                LogManager.LogTechnical("AuthenticationActions.HandleLicense: LicenseAdmLockID is not correct");

                // These are the two sentinel expiration values, one second apart. A license
                // carrying either one is treated as having no expiry date, so only a real date in
                // the past produces the expired message.
                DateTime defaultExpirationDateForLicensesWithoutTheDateSet = new DateTime(1970, 1, 1).AddSeconds(-1);
                DateTime defaultExpirationDateForPrograms = new DateTime(1970, 1, 1);

                if (licenseManager.LicenseExpirationDate() != defaultExpirationDateForLicensesWithoutTheDateSet)
                {
                    if (licenseManager.LicenseExpirationDate() != defaultExpirationDateForPrograms)
                    {
                        // Only an expiration strictly earlier than now counts as expired. Any
                        // other date falls through to the generic mismatch message below.
                        if (licenseManager.LicenseExpirationDate() < DateTime.Now)
                        {
                            LogManager.LogTechnical("LicenseActions.Read: Reading license and return license expiration date Error");

                            DateTime date = licenseManager.LicenseExpirationDate();
                            // Day, month and year are printed without zero padding. For example,
                            // day 5 and month 3 give "5/3/" followed by the year.
                            string text = String.Format("{0}/{1}/{2}", date.Day, date.Month, date.Year);
                            MessageDialogManager.ShowInformation(String.Format(LanguageManager[LanguageConstants.LICENSE_EXPIRED_TEXT], text));
                            bool licenseUninstalled = licenseManager.UninstallLicense();
                            configurationService.Configuration.Other.DBLicenseCustomLockID = null;
                            configurationService.UpdateConfiguration(configurationService.Configuration);
                            return false;
                        }
                    }
                }
                
                LogManager.LogTechnical("AuthenticationActions.HandleLicense: LicenseAdmLockID is still incorrect");
                MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.DATABASE_LICENSED_SYSTEM_NOT_MATCHING_TEXT]);
                // This uninstalls whatever license is present and clears the stored custom lock
                // ID, whether or not the license was installed during this call.
                bool licenseUninstalledb = licenseManager.UninstallLicense();
                configurationService.Configuration.Other.DBLicenseCustomLockID = null;
                configurationService.UpdateConfiguration(configurationService.Configuration);
                return false;
            }

            // The license is first loaded for the MKS already in the database and then reloaded
            // for the new system number. Both loads must succeed before LicensedMKS is stored.
            licenseManager.CurrentMKS = systemNumber;
            LogManager.LogTechnical("AuthenticationActions.HandleLicense: nothing abnormal with CurrentMKS license file");

            if (!licenseManager.LoadLicense())
            {
                MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.PROGRAM_ERROR_TEXT]);
                return false;
            }

            Configuration config = ServiceLocator.Current.GetService<IConfigurationService>().GetConfiguration();
            config.Other.LicensedMKS = systemNumber;
            ServiceLocator.Current.GetService<IConfigurationService>().UpdateConfiguration(config);

            // The features view appears only after a license was installed in this call, not when
            // an existing multi-system license was reused.
            if (mustIinstallLicense)
            {
                ViewLicenseFeatures setLicenseFeaturesView = ServiceLocator.Current.GetService<IViewManager>().ShowViewDialog<ViewLicenseFeatures>("Configuration - ViewLicenseFeatures");
            }

            return true;
        }

        /// <summary>
        /// A missing license file shows a program error and counts as not activated.
        /// </summary>
        private bool IsMultiSystemFeatureActivated()
        {
            if (!cliqLicenseManager.IsLicenseFileFound())
            {
                MessageDialogManager.ShowError(LanguageManager[LanguageConstants.PROGRAM_ERROR_TEXT]);
                return false;
            }

            // When a file is present, the answer comes from CheckIfMultiSystemFeatureActivated, a
            // different call from the IsMultiSystemLicensed check used in HandleLogin and
            // HandleLicense.
            return cliqLicenseManager.CheckIfMultiSystemFeatureActivated();
        }

        /// <summary>
        /// Unknown encryption modes map to AES.
        /// </summary>
        private CLIQAPIEncryptionMethod ConvertToCLIQAPIEncryption(SystemEncryptionMode encryptionMode)
        {
            switch (encryptionMode)
            {
                case SystemEncryptionMode.DES:
                    {
                        return CLIQAPIEncryptionMethod.DES;
                    }
                case SystemEncryptionMode.AES:
                    {
                        return CLIQAPIEncryptionMethod.AES;
                    }
                default:
                    {
                        return CLIQAPIEncryptionMethod.AES;
                    }
            }
        }
        
        /// <summary>
        /// This looks for a master key in the replacement range. For such a key it asks for the
        /// system's ELS or XML data file and applies it in Replacement mode, and it requests
        /// application termination on any refusal or failure. It returns true only after a
        /// successful update.
        /// </summary>
        private bool IsUserAMasterCard(SystemData systemData, CLIQAPIElementIdentity insertedCKeyIdentity)
        {
            try
            {
                LogManager.LogTechnical("AuthenticationActions.IsUserAMasterCard");

                // This uses the same UID range and replacement rule as
                // IsMasterCKeyInSystemReplacement, so both agree on which keys count as
                // replacements.
                if (insertedCKeyIdentity.Group != MasterCKeyGroup.Value)
                {
                    return false;
                }
                if (insertedCKeyIdentity.UID >= FirstSubMasterCKeyUID.Value)
                {
                    return false;
                }
                if (insertedCKeyIdentity.UID <= 1)
                {
                    return false;
                }

                // The lookup runs against the stored system identified by systemData.ID.
                CKey ckeyToValidate = ServiceLocator.Current.GetService<ICKeysTransceiver>().GetCKeyByCLIQOIdentity(systemData.ID, insertedCKeyIdentity.Group, insertedCKeyIdentity.UID);

                bool isReplacement = false;

                if (ckeyToValidate == null || ckeyToValidate.Type == CKeyType.Replacement)
                {
                    isReplacement = true;
                }

                // A key outside the replacement range, or one with a normal record, returns false
                // without any prompt, and HandleLogin goes on to the PIN prompt.
                if (!isReplacement)
                {
                    return false;
                }

                // Once a replacement key is detected, every exit except a successful update
                // requests application termination.
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[LanguageConstants.NEED_TEMPORARY_WORKSHOP_PERMISSIONS_TEXT])
                        != MessageDialogButtonType.Yes)
                {
                    // Termination is requested as a message through MessageManager. The method
                    // itself only returns false.
                    MessageManager.Process(new RequestTerminateApplicationMessage());
                    return false;
                }

                MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.SELECT_DATA_FILE_OF_SYSTEM_TEXT]);
                
                string importFile = null;

                // The file choice follows the same license rule as first import: XML files are
                // offered only with the ImportPlusCLIQ license.
                if (cliqLicenseManager.IsImportPlusCLIQLicensed())
                {
                    importFile = FileDialogManager.ShowELSorXMLOpenDialog();
                }
                else
                {
                    importFile = FileDialogManager.ShowELSOpenDialog();
                }

                if (importFile == null)
                {
                    LogManager.LogTechnical("AuthenticationActions.IsUserAMasterCard: Import file type none");
                    MessageManager.Process(new RequestTerminateApplicationMessage());
                    return false;
                }

                LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin migrationFile: " + importFile);

                ImportFileType importFileType = GetImportFileType(importFile);

                if (importFileType == ImportFileType.ELS)
                {
                    IELSImporter elsImporter = new ELSImporter();

                    LogManager.LogTechnical("AuthenticationActions.IsUserAMasterCard: Parsing system number from file");
                    // For ELS the system number is read cheaply before the full parse. A mismatch
                    // with the selected system therefore stops the process before any data is
                    // processed.
                    string systemNumber = elsImporter.ParseSystemNumberFromFile(importFile);

                    if (systemNumber == null)
                    {
                        LogManager.LogTechnical("AuthenticationActions.IsUserAMasterCard: systemNumber is null from file");
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.INVALID_DATA_BACKUP_FILE_TEXT]);
                        MessageManager.Process(new RequestTerminateApplicationMessage());
                        return false;
                    }

                    LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin systemNumberToMigrate: " + systemNumber);
                    LogManager.LogInstaller("AuthenticationActions.HandleFirstLogin systemNumberToMigrate: " + systemNumber);
                    
                    if (systemNumber != systemData.SystemNumber)
                    {
                        LogManager.LogTechnical("AuthenticationActions.IsUserAMasterCard: File system number and inserted CKey MKS mismatch");
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.IMPORT_FILE_AND_INSERTED_CKEY_MKS_MISMATCH_TEXT]);
                        MessageManager.Process(new RequestTerminateApplicationMessage());
                        return false;
                    }

                    // A second importer is created for the full parse, and only this one is given
                    // the key identity and port.
                    elsImporter = new ELSImporter();
                    elsImporter.InsertedCKey = insertedCKeyIdentity;
                    elsImporter.CKeyPDPort = CLIQAPIPDPort.SystemKey;

                    LogManager.LogTechnical("AuthenticationActions.IsUserAMasterCard: Saving system to database");
                    // The file is parsed in Extension mode and then switched to Replacement before
                    // UpdateSystem. The import then extends the existing system instead of
                    // creating a first import.
                    SGUFIImportContext contextForDeltaFile = elsImporter.ParseFile(importFile, SGUFIImportMode.Extension);
                    if (contextForDeltaFile == null)
                    {
                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Migrate: Context is null");
                        MessageManager.Process(new RequestTerminateApplicationMessage());
                        return false;
                    }

                    // CurrentSystem must be set before UpdateSystem, which runs against the system
                    // already in the database.
                    ProgramContext.Current.System.CurrentSystem = systemData;

                    contextForDeltaFile.ImportMode = SGUFIImportMode.Replacement;
                    bool elsProcessResult = elsImporter.UpdateSystem(contextForDeltaFile);
                    if (!elsProcessResult)
                    {
                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Migrate: Save system failed");
                        MessageDialogManager.ShowError(LanguageManager[LanguageConstants.SYSTEM_NOT_IMPORTED_TEXT]);
                        MessageManager.Process(new RequestTerminateApplicationMessage());
                        return false;
                    }

                    MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.IMPORT_SUCCESS_INFORMATION]);
                    // The report uses the system number from the parsed context and opens after
                    // the success message.
                    migrationImportRestoreActions.ShowImportingReportView(contextForDeltaFile.Issues, contextForDeltaFile.Data.System.SystemNr, importFile, false);
                }

                if (importFileType == ImportFileType.XML)
                {
                    IXMLImporter xmlImporter = new XMLImporter();
                    
                    xmlImporter.InsertedCKey = insertedCKeyIdentity;
                    xmlImporter.CKeyPDPort = CLIQAPIPDPort.SystemKey;

                    LogManager.LogTechnical("AuthenticationActions.IsUserAMasterCard: Saving system to database");
                    // The XML file is parsed in Extension mode, and the mode is switched to
                    // Replacement before UpdateSystem, as for ELS.
                    XMLImportContext contextForDeltaFile = xmlImporter.ParseFile(importFile, XMLImportMode.Extension);
                    if (contextForDeltaFile == null)
                    {
                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Migrate: Context is null");
                        MessageManager.Process(new RequestTerminateApplicationMessage());
                        return false;
                    }
                    
                    // For XML the system number only exists after the full parse, so the mismatch
                    // check comes after ParseFile here.
                    string systemNumber = contextForDeltaFile.Data.MKSInfo.MKSName;
                    if (systemNumber == null)
                    {
                        LogManager.LogTechnical("AuthenticationActions.IsUserAMasterCard: systemNumber is null from file");
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.INVALID_DATA_BACKUP_FILE_TEXT]);
                        MessageManager.Process(new RequestTerminateApplicationMessage());
                        return false;
                    }

                    LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin systemNumberToMigrate: " + systemNumber);

                    if (systemNumber != systemData.SystemNumber)
                    {
                        LogManager.LogTechnical("AuthenticationActions.IsUserAMasterCard: File system number and inserted CKey MKS mismatch");
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.IMPORT_FILE_AND_INSERTED_CKEY_MKS_MISMATCH_TEXT]);
                        MessageManager.Process(new RequestTerminateApplicationMessage());
                        return false;
                    }

                    // CurrentSystem is set before UpdateSystem here as well.
                    ProgramContext.Current.System.CurrentSystem = systemData;

                    contextForDeltaFile.ImportMode = XMLImportMode.Replacement;
                    bool xmlProcessResult = xmlImporter.UpdateSystem(contextForDeltaFile);
                    if (!xmlProcessResult)
                    {
                        LogManager.LogTechnical("AuthenticationActions.HandleFirstLogin Migrate: Save system failed");
                        MessageDialogManager.ShowError(LanguageManager[LanguageConstants.SYSTEM_NOT_IMPORTED_TEXT]);
                        MessageManager.Process(new RequestTerminateApplicationMessage());
                        return false;
                    }

                    MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.IMPORT_SUCCESS_INFORMATION]);
                    migrationImportRestoreActions.ShowImportingReportView(contextForDeltaFile.Issues, systemNumber, importFile, false);

                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, whether from the file dialogs, parsing or the database, shows the
                // invalid data file text and requests termination.
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[LanguageConstants.INVALID_DATA_BACKUP_FILE_TEXT]);
                MessageManager.Process(new RequestTerminateApplicationMessage());
                return false;
            }
        }

        private ImportFileType GetImportFileType(string filePath)
        {
            // A null path gives None before Path.GetExtension is reached.
            if (filePath == null)
            {
                return ImportFileType.None;
            }

            // Only the last extension counts, and case is ignored. "A.ELS" gives ELS, while
            // "a.els.bak" or a name without an extension gives None.
            string fileExtension = Path.GetExtension(filePath).ToLower();
            if (fileExtension == ".els")
            {
                return ImportFileType.ELS;
            }
            if (fileExtension == ".xml")
            {
                return ImportFileType.XML;
            }

            return ImportFileType.None;
        }

        /// <summary>
        /// A common update key is generated only when the system has none. An existing key is never
        /// replaced. The new key is 32 random bytes.
        /// </summary>
        private void InsertTemporaryMasterAccess(int systemID)
        {
            ICLIQAPI cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();

            if (!cliqApi.Systems.IsRemoteCommonUpdateKeySet(systemID))
            {
                ProtectedBytes keyBytes = new ProtectedBytes(new CLIQAPIRandomKeyGenerator().GenerateRandomKey(32));
                bool result = cliqApi.Systems.SetCommonUpdateKey(systemID, keyBytes);
            }
        }
    }
}
