/*
 * Imports a parsed system into the local database by running a fixed chain of per-entity adapters
 * as a background task behind a progress view. Save builds the SGUFIAdapterContext that every
 * adapter and helper here shares, checks the key and cylinder limits, then hands BackgroundSaving
 * to ShowProgressView. BackgroundSaving resets the per-system services, disables the transceiver's
 * AES systems MKS index, backs up the supervisor password file and may write the configuration AA
 * code before calling the adapters in order. When Save catches a failure it reports it, restores
 * the previous AA code if this run changed it, deletes the partly saved system once the context's
 * SystemSavingStarted flag is set, and resets the services again. The finally block of
 * BackgroundSaving restores or deletes the password backup and re-enables the index whatever the
 * outcome.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.CustomExceptions.Cylinders;
using ElvoTor.Utils.Limits;
using ElvoTor.CustomExceptions.ElectronicKeys;
using ElvoTor.FileFormats.A2B.Adapters;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.BackwardsStorage.Types;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Messages.List;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using ElvoTor.Utils.Users;

using System;
using System.Reflection;
using System.Transactions;

namespace ElvoTor.FileFormats.A2B
{
    /// <summary>
    /// Not thread-safe: a single Context field holds the state of one save, so one instance should
    /// run one Save at a time.
    /// </summary>
    public class SGUFIA2BSaveAdapter
    {
        #region Atributtes

        #region Context

        /// <summary>
        /// Replaced at the start of each Save and read afterwards by the rollback and reset
        /// helpers, so those helpers are only meaningful after Save has assigned it.
        /// </summary>
        private SGUFIAdapterContext Context;

        #endregion

        #region MessageDialogManager

        /// <summary>
        /// Looked up from the service locator on first access and cached for the life of this
        /// instance; the other manager properties below follow the same lazy pattern.
        /// </summary>
        private IMessageDialogManager messageDialogManager;
        private IMessageDialogManager MessageDialogManager
        {
            get
            {
                if (this.messageDialogManager == null)
                {
                    this.messageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>();
                }

                return this.messageDialogManager;
            }
        }

        #endregion

        #region LogManager

        private ILogManager logManager;
        protected ILogManager LogManager
        {
            get
            {
                if (this.logManager == null)
                {
                    this.logManager = ServiceLocator.Current.GetService<ILogManager>();
                }

                return this.logManager;
            }
        }
        #endregion

        #region LanguageManager

        private ILanguageManager languageManager;
        protected ILanguageManager LanguageManager
        {
            get
            {
                if (this.languageManager == null)
                {
                    this.languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }

                return this.languageManager;
            }
        }
        #endregion

        #region ProgressViewActions

        private IProgressViewActions progressViewActions;
        private IProgressViewActions ProgressViewActions
        {
            get
            {
                if (this.progressViewActions == null)
                {
                    this.progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                }

                return this.progressViewActions;
            }
        }

        #endregion

        #region DatabaseManager

        private IDatabaseManager databaseManager;
        private IDatabaseManager DatabaseManager
        {
            get
            {
                if (this.databaseManager == null)
                {
                    this.databaseManager = ServiceLocator.Current.GetService<IDatabaseManager>();
                }

                return this.databaseManager;
            }
        }
        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Does no work; every dependency is resolved lazily and all save state is created inside
        /// Save.
        /// </summary>
        public SGUFIA2BSaveAdapter()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Saves the imported system data
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public bool Save(SGUFIImportContext context, CLIQAPIElementIdentity insertedCKey, CLIQAPIPDPort cKeyPDPort, bool supportMode = false)
        {
            // The inserted key supplies both the AA company and the identity stored in the
            // context, and supportMode is passed straight through to the adapters.
            Context = new SGUFIAdapterContext(context.Data, context.Issues, 0, insertedCKey.AACompany, insertedCKey, cKeyPDPort, supportMode);
            // Copied over because the last stage of BackgroundSaving branches on this mode.
            Context.MigrateBackupMode = context.MigrateBackupMode;

            try
            {
                // ControlManagerLimits throws when a limit is hit, so over-limit imports end in
                // the CustomException handler below with the exception's own user text.
                if (ControlManagerLimits(context) == false)
                {
                    return false;
                }

                // BackgroundSaving runs as the SaveA2B progress task; failures raised inside it
                // come back here, which is why the first handler reads InnerException.
                ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.SaveA2B, LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_SAVING_SYSTEM_TITLE], true, LanguageManager[LanguageTag.CONST_COMMON_PROGRESS_WAIT_CHANGED_CREDENTIALS], () => BackgroundSaving(), true);

                // The new system id reaches the caller's context only on success; every failure
                // path returns false before this point.
                context.IDSystem = Context.IDSystem;
            }
            catch (TargetInvocationException ex)
            {
                // The inner exception carries the real cause, so it is logged and used to choose
                // the message: a CustomException shows its own user text, an
                // OperationCanceledException is reported as information rather than as an error,
                // and anything else gets the generic saving error.
                LogManager.LogException(ex.InnerException);

                if (ex.InnerException is CustomException)
                {
                    MessageDialogManager.ShowError(((CustomException)ex.InnerException).ToUserText());
                }
                else if (ex.InnerException is OperationCanceledException)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageTag.CONST_COMMON_PROGRESS_MESSAGE_PROCESS_CANCELLED]);
                }
                else
                {
                    MessageDialogManager.ShowError(LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_SAVING_SYSTEM_ERROR]);
                }

                // Rollback runs before the services are reset, so the reset happens after the
                // partly saved system has been removed and the AA code restored.
                PerformBackupCredentialsIfNeeded();
                ResetForecAllA2bServices();

                return false;
            }
            catch (CustomException ex)
            {
                // Covers exceptions thrown outside the progress task, such as the limit exceptions
                // from ControlManagerLimits.
                LogManager.LogException(ex);

                MessageDialogManager.ShowError(ex.ToUserText());

                PerformBackupCredentialsIfNeeded();
                ResetForecAllA2bServices();

                return false;
            }
            catch (Exception ex)
            {
                // Any other failure outside the progress task gets the generic message but the
                // same rollback and reset as the other handlers.
                LogManager.LogException(ex);

                MessageDialogManager.ShowError(LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_SAVING_SYSTEM_ERROR]);

                PerformBackupCredentialsIfNeeded();
                ResetForecAllA2bServices();

                return false;
            }

            return true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Undoes what a failed save left behind; its own errors are caught and shown here, never
        /// rethrown, so Save still reaches its return false.
        /// </summary>
        private void PerformBackupCredentialsIfNeeded()
        {
            try
            {
                // Only SetConfigurationAACode sets this flag, and only when it wrote a new code,
                // so a code that was already configured is never overwritten here.
                if (Context.ConfigurationAACodeUpdated == true)
                {
                    ServiceLocator.Current.GetService<IConfigurationService>().UpdateConfigurationAACode(Context.PreviousAACode);
                }

                // When no system data was written there is nothing to delete, so only the AA code
                // step above applies.
                if (Context.SystemSavingStarted == false)
                {
                    return;
                }

                // Deletion runs as its own RollBackSaveA2B progress task; errors from it arrive in
                // the handlers below.
                ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.RollBackSaveA2B, LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_SAVING_SYSTEM_TITLE], false, LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_RESTORING_SYSTEM_CHANGES_SAVING], () => BackgroundRollBack());
            }
            catch (TargetInvocationException ex)
            {
                // A failure reported by the rollback task gets the message that asks to notify an
                // administrator, since the partial system may still be in the database.
                MessageDialogManager.ShowError(LanguageManager[LanguageTag.CONST_MESSAGE_GENERIC_ERROR_ROLLING_BACK_ERRORNOTIFY_ADMIN]);
                LogManager.LogException(ex);
            }
            catch (Exception ex)
            {
                MessageDialogManager.ShowError(LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_SAVING_SYSTEM_ERROR_MINIMIZED]);
                LogManager.LogException(ex);
            }
        }

        /// <summary>
        /// Clears the cached state of every per-system service for Context.IDSystem; it is called
        /// before saving starts and again after any failure, so views show neither stale nor
        /// half-imported data.
        /// </summary>
        private void ResetForecAllA2bServices()
        {
            ServiceLocator.Current.GetService<IUsersService>().Reset(Context.IDSystem);
            ServiceLocator.Current.GetService<ICKeysService>().Reset(Context.IDSystem);
            ServiceLocator.Current.GetService<ICKeyTasksService>().Reset(Context.IDSystem);
            ServiceLocator.Current.GetService<IPersonsService>().Reset(Context.IDSystem);
            ServiceLocator.Current.GetService<ICylindersService>().Reset(Context.IDSystem, false);
            ServiceLocator.Current.GetService<ICylinderGroupsService>().Reset(Context.IDSystem, false);
            ServiceLocator.Current.GetService<ICylinderListService>().Reset(Context.IDSystem, false);
            ServiceLocator.Current.GetService<ICylinderJobsService>().Reset(Context.IDSystem);
            ServiceLocator.Current.GetService<IKeyLinesService>().Reset(Context.IDSystem, false);
            ServiceLocator.Current.GetService<IMechanicalKeysService>().Reset(Context.IDSystem, false);
            ServiceLocator.Current.GetService<IKeyGroupsService>().Reset(Context.IDSystem, false);
            ServiceLocator.Current.GetService<IElectronicKeysService>().Reset(Context.IDSystem, false);
            ServiceLocator.Current.GetService<IKeyListService>().Reset(Context.IDSystem, false);
            ServiceLocator.Current.GetService<IKeysInPossessionListService>().Reset(Context.IDSystem);
            ServiceLocator.Current.GetService<IDynamicKeyJobsService>().Reset(Context.IDSystem);
            ServiceLocator.Current.GetService<IKeyListLockchartService>().Reset(Context.IDSystem, false);
            ServiceLocator.Current.GetService<ICylinderListLockchartService>().Reset(Context.IDSystem, false);

            // The lockchart list services are reset just above, so this message asks the lockchart
            // lists to refresh from the new state.
            ServiceLocator.Current.GetService<IMessageManager>().Process(new RefreshListLockchartMessage());

            ServiceLocator.Current.GetService<IRemotePDsService>().Reset(Context.IDSystem, false);
            ServiceLocator.Current.GetService<IAccessesService>().Reset(Context.IDSystem, false);
            ServiceLocator.Current.GetService<IHandOutsService>().Reset(Context.IDSystem);
            ServiceLocator.Current.GetService<IHandInsService>().Reset(Context.IDSystem);

            // These two services are not reset by system id; KeySelected is called on them with no
            // argument instead.
            ServiceLocator.Current.GetService<IKeyListHandInService>().KeySelected();
            ServiceLocator.Current.GetService<IKeyListHandOutService>().KeySelected();

            ServiceLocator.Current.GetService<IAuditTrailCylindersService>().Reset(Context.IDSystem);
            ServiceLocator.Current.GetService<IAuditTrailKeysService>().Reset(Context.IDSystem);

            ServiceLocator.Current.GetService<IOverdueEmployeesNotificationsService>().Reset(Context.IDSystem);
            ServiceLocator.Current.GetService<IOverdueKeysNotificationsService>().Reset(Context.IDSystem);
            ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsService>().Reset(Context.IDSystem);

            ServiceLocator.Current.GetService<IEventsImportCreationService>().Reset(Context.IDSystem, false);
            ServiceLocator.Current.GetService<IEventsStatusChangeService>().Reset(Context.IDSystem);
            ServiceLocator.Current.GetService<IEventsAccessChangeService>().Reset(Context.IDSystem);
            ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionsService>().Reset(Context.IDSystem);
            ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionItemsService>().Reset(Context.IDSystem);
        }

        /// <summary>
        /// Clones the password file only if one exists; BackgroundSaving's finally block later
        /// restores or deletes the clone depending on whether the save completed.
        /// </summary>
        private void BackUpSupervisorPasswordFileBeforeSaveSystemA2B()
        {
            SupervisorPasswordFileManager supervisorPasswordFileManager = new SupervisorPasswordFileManager();

            if (supervisorPasswordFileManager.ExistsPasswordFile())
            {
                supervisorPasswordFileManager.CloneSupervisorPasswordFile();
            }
        }

        /// <summary>
        /// Acts only if a backup file is present, so when no password file existed before the save
        /// nothing is restored.
        /// </summary>
        private void RestoreSupervisorPasswordFileBeforeSaveSystemA2BFailure()
        {
            SupervisorPasswordFileManager supervisorPasswordFileManager = new SupervisorPasswordFileManager();

            if (supervisorPasswordFileManager.ExistsBackupSupervisorPasswordFile())
            {
                supervisorPasswordFileManager.RestoreBackupSupervisorPasswordFile();
            }
        }

        /// <summary>
        /// Called only after a fully successful save, when the backup is no longer needed.
        /// </summary>
        private void DeleteBackupSupervisorPasswordFile()
        {
            SupervisorPasswordFileManager supervisorPasswordFileManager = new SupervisorPasswordFileManager();

            if (supervisorPasswordFileManager.ExistsBackupSupervisorPasswordFile())
            {
                supervisorPasswordFileManager.DeleteBackupSupervisorPasswordFile();
            }
        }

        /// <summary>
        /// Uses &gt;=, so reaching a limit exactly already fails: with a key maximum of 1000, 600
        /// electronic plus 400 mechanical keys gives 1000 and throws. Cylinders are checked the
        /// same way on their own count. The method either returns true or throws.
        /// </summary>
        private bool ControlManagerLimits(SGUFIImportContext context)
        {
            if (context.Data.ElectronicKeys.Count + context.Data.MechanicalKeys.Count >= ApplicationLimits.Current.MaxNumberOfKeysPerSystem)
            {
                throw new KeysImportingMaximumPerSystemReachedException();
            }

            if (context.Data.Cylinders.Count >= ApplicationLimits.Current.MaxNumberOfCylindersPerSystem)
            {
                throw new CylindersImportingMaximumPerSystemReachedException();
            }

            return true;
        }

        #endregion

        #region Backgrounds


        /// <summary>
        /// Removes the system with Context.IDSystem and closes its progress view; a failure is
        /// handed to the progress view instead, and reaches the handlers in
        /// PerformBackupCredentialsIfNeeded.
        /// </summary>
        private void BackgroundRollBack()
        {
            try
            {
                ServiceLocator.Current.GetService<ISystemsActions>().DeleteSystemFromDatabase(Context.IDSystem);

                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.RollBackSaveA2B);
            }
            catch (Exception ex)
            {
                ProgressViewActions.ThrowProgressException(ViewProgressTaskIDs.RollBackSaveA2B, ex);
            }
        }

        /// <summary>
        /// Runs inside the SaveA2B progress task, and the order of the stages matters: each adapter
        /// is given the same Context instance, so values set in it by earlier stages are visible to
        /// later ones.
        /// </summary>
        private void BackgroundSaving()
        {
            ICLIQAPITransceiver cliqAPITransceiver = ServiceLocator.Current.GetService<ICLIQAPITransceiver>();

            // Placeholders are {0} the current step, {1} the step total and {2} the section label;
            // with step 2 of 22 and the CKeys label it shows "(2/22)", then the saving text and
            // that label, then the please-wait text.
            string saluteOfProcess = "({0}/{1})\n" + LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_SAVING] + " {2}\n" + LanguageManager[LanguageTag.CONST_COMMON_PROGRESS_PLEASE_WAIT] + "...";

            // The step counter is shown as the numerator of the total above and is advanced once
            // per stage; the first stage is shown as step 1.
            int steps = 22;
            int step = 0;

            // Set only after every stage has finished, and read in the finally block to decide
            // what happens to the password backup.
            bool saved = false;

            try
            {
                // Clears service caches before any data is written.
                ResetForecAllA2bServices();

                // Disabled for the whole save; the finally block re-enables it whether the save
                // succeeds, fails or is cancelled.
                cliqAPITransceiver.DisableAESSystemsMKSIndex();

                // Taken before any adapter runs, so a failure can put back the password file as it
                // was before this save.
                BackUpSupervisorPasswordFileBeforeSaveSystemA2B();

                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_PREPARING_SYSTEM_SAVING], "");
                // Runs before the adapters; if it writes a new code, the context records the
                // previous one so PerformBackupCredentialsIfNeeded can revert it.
                SetConfigurationAACode();

                ProgressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.SaveA2B, true, false);
                // CancelIfNeeded between stages is where a user cancel stops the run, before the
                // next adapter starts.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                step++;

                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_SAVING_INFO_SYSTEM]), "");
                // The system record is saved first, before any CKeys, security, cylinder or key
                // data.
                new SGUFIA2BSystemAdapter(Context).Save();
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                step++;

                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_SAVING_CKEYS]), "");
                new SGUFIA2BCKeysAdapter(Context).Save();
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                step++;

                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMAN_MESSAGE_SAVING_CYLINDER_GROUPS]), "");
                new SGUFIA2BCLIQSecurityAdapter(Context).Save();
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                step++;

                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_SAVING_CLÍQ_SECURITY_INFO]), "");
                new SGUFIA2BCylinderGroupsAdapter(Context).Save();
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                step++;


                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_SAVING_CYLINDERS]), "");
                new SGUFIA2BCylindersAdapter(Context).Save();
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                step++;

                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_MOVE_CYLINDER_GROUPS_TO_CYLINDER_GROUPS_KEYGROUPS]), "");
                // A second cylinder groups adapter moves the groups only after the cylinders
                // themselves are saved, and before key lines and keys.
                new SGUFIA2BCylinderGroupsAdapter(Context).MoveCylinderGroups();
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                step++;

                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_SAVING_KEY_LINES]), "");
                new SGUFIA2BKeyLinesAdapter(Context).Save();
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                step++;

                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_SAVING_MECHANICAL_KEY]), "");
                new SGUFIA2BMechanicalKeysAdapter(Context).Save();
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                step++;

                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_SAVING_KEY_GROUPS]), "");
                new SGUFIA2BKeyGroupsAdapter(Context).Save();
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                step++;

                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_SAVING_ELECTRONIC_KEYS]), "");
                new SGUFIA2BElectronicKeysAdapter(Context).Save();
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                step++;

                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_SAVING_REMOTE_PDS]), "");
                new SGUFIA2BRemotePDsAdapter(Context).Save();
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                step++;

                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_SAVING_PDCAP]), "");
                new SGUFIA2BAccessesAdapter(Context).Save();
                step++;

                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                // From here on each stage first resets the bar to 0 of 1, so every later adapter
                // starts with an empty bar.
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, 1, 0);
                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_DIRECTORY_COMPANY_DATA]), "");
                new SGUFIA2BCompanyDataAdapter(Context).Save();
                step++;

                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, 1, 0);
                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_DIRECTORY_PERSONS]), "");
                new SGUFIA2BPersonsAdapter(Context).Save();
                step++;

                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, 1, 0);
                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_DIRECTORY_HAND_OUTS]), "");
                new SGUFIA2BHandOutsAdapter(Context).Save();
                step++;

                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, 1, 0);
                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_DIRECTORY_HISTORY_HAND_OUTS]), "");
                new SGUFIA2BHistoricHandOutsAdapter(Context).Save();
                step++;

                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, 1, 0);
                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_DIRECTORY_EVENTS_HISTORY]), "");

                step++;
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, 1, 0);
                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_DIRECTORY_SCHEDULE_TEMPLATES]), "");
                new SGUFIA2BScheduleTemplatesAdapter(Context).Save();

                step++;
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, 1, 0);
                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_DIRECTORY_SCHEDULE_TEMPLATES]), "");

                // Encrypted firmwares are saved after the schedule templates and before the system
                // counters.
                new SGUFIA2BEncryptedFirmwaresAdapter(Context).Save();
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);

                step++;
                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_SAVING_SYSTEM_COUNTERS]), "");
                new SGUFIA2BSystemCountersAdapter(Context).Save();

                step++;
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, 1, 0);
                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_SAVING_URL_REGISTERS]), "");
                // Stores the context's ImportedData under the new system id as an A2B backwards
                // storage document, after every adapter but the final operations one.
                CreateA2BBackwardsStorageDocument(Context);

                step++;
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);

                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, 1, 0);
                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_FINALIZING_SYSTEM_SAVING]), "");
                // Final operations run only after all entity data and the backwards storage
                // document are in place.
                new SGUFIA2BFinalOperationsAdapter(Context).Save();

                // In System migrate mode the system that was open before the import is deleted
                // after the new one is saved.
                if (Context.MigrateBackupMode == MigrateBackupMode.System)
                {
                    step++;
                    ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);

                    ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, 1, 0);
                    ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_FINALIZING_SYSTEM_SAVING]), "");

                    var systemsActions = ServiceLocator.Current.GetService<ISystemsActions>();
                    // scope.Complete marks the deletion to commit when the scope is disposed; if
                    // the delete throws, Complete is skipped and the save is reported as failed.
                    using (var scope = DatabaseManager.GenerateAsyncTransactionScope())
                    {
                        systemsActions.DeleteSystemFromDatabase(ProgramContext.Current.System.CurrentSystem.ID);
                        scope.Complete();
                    }
                }
                else
                {
                    // The other modes skip the deletion but still advance the counter and show the
                    // finalizing text.
                    step++;
                    ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveA2B, string.Format(saluteOfProcess, step, steps, LanguageManager[LanguageTag.CONST_COMMON_MESSAGE_FINALIZING_SYSTEM_SAVING]), "");
                }

                // Set only after every stage, including the optional deletion, has succeeded.
                saved = true;

                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, 1, 1);

                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.SaveA2B);
            }
            catch (Exception ex)
            {
                // Logs, then hands the exception to the progress view, which is how it reaches the
                // handlers in Save.
                LogManager.LogException(ex);
                ProgressViewActions.ThrowProgressException(ViewProgressTaskIDs.SaveA2B, ex);
            }
            finally
            {
                // Restores the password file from the backup when the save did not complete, and
                // otherwise discards the backup.
                if (saved == false)
                {
                    RestoreSupervisorPasswordFileBeforeSaveSystemA2BFailure();
                }
                else
                {
                    DeleteBackupSupervisorPasswordFile();
                }

                cliqAPITransceiver.EnableAESSystemsMKSIndex();
            }
        }

        private void CreateA2BBackwardsStorageDocument(SGUFIAdapterContext context)
        {
            ServiceLocator.Current.GetService<IBackwardsStorageManager>().CreateDocumentInDatabase(context.IDSystem, BackwardsStorageDocumentType.A2B, context.ImportedData);
        }

        /// <summary>
        /// Stores the current configuration AA code in Context.PreviousAACode. If its value is
        /// non-zero it is kept as it is, and ConfigurationAACodeUpdated stays false. If the value
        /// is 0, the code is derived from the inserted key's AA company and the flag is set, so a
        /// later failure writes the stored 0 code back.
        /// </summary>
        private void SetConfigurationAACode()
        {
            var configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
                
            Context.PreviousAACode = configurationService.GetConfigurationAACode();

            if (Context.PreviousAACode.Value != 0)
            {
                return;
            }

            configurationService.UpdateConfigurationAACode(AACode.FromCLIQAACompany(Context.InsertedCKey.AACompany));
            Context.ConfigurationAACodeUpdated = true;
        }
        #endregion
    }
}
