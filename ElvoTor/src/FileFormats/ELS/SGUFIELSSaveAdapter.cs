/*
 * Imports a parsed locking-system file into the database by running a fixed chain of section
 * adapters under a progress view, and undoes what it can when any step fails. Save builds one
 * shared SGUFIAdapterContext, checks key and cylinder limits, then runs SaveSystemTask inside the
 * progress view. That task may set the configuration AA code first and then calls each adapter in
 * turn on the same context. Any failure is logged and shown to the user, and then
 * TryRollbackChanges reads flags from that context to restore the AA code and delete the partly
 * saved system.
 */
using System;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CustomExceptions.Cylinders;
using ElvoTor.CustomExceptions.ElectronicKeys;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.ELS.Adapters;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.BackwardsStorage.Types;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Limits;

namespace ElvoTor.FileFormats.ELS
{
    public class SGUFIELSSaveAdapter
    {
        /// <summary>
        /// Backing fields for the lazily resolved services below; each stays null until its
        /// property is first read, then holds the instance returned by the service locator.
        /// </summary>
        private IMessageDialogManager _messageDialogManager;
        private ILogManager _logManager;
        private ILanguageManager _languageManager;
        /// <summary>
        /// Rebuilt on every Save call and passed to every adapter, so all steps and the rollback
        /// read and write the same state (IDSystem, PreviousAACode and the rollback flags).
        /// </summary>
        private SGUFIAdapterContext _context;
        private IProgressViewActions _progressViewActions;

        /// <summary>
        /// Resolves the dialog service on first access and caches it; the three properties below
        /// follow the same pattern.
        /// </summary>
        private IMessageDialogManager MessageDialogManager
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

        protected ILogManager LogManager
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

        protected ILanguageManager LanguageManager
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

        private IProgressViewActions ProgressActions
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
        /// Returns true only when validation and the whole save task finish without an exception;
        /// every failure path logs, shows a message, attempts a rollback and returns false instead
        /// of rethrowing.
        /// </summary>
        public bool Save(SGUFIImportContext context, long systemVersion, CLIQAPIElementIdentity insertedCKey, CLIQAPIPDPort cKeyPDPort, bool supportMode = false)
        {
            // The AA company is taken from the inserted key's identity, so insertedCKey must be
            // non-null here, before the try block, or the exception escapes Save without being
            // handled.
            _context = new SGUFIAdapterContext(context.Data, context.Issues, systemVersion, insertedCKey.AACompany, insertedCKey, cKeyPDPort, supportMode);
            try
            {
                // ValidateHasKeysCylinders throws rather than returning false, so a limit breach
                // reaches one of the catch blocks below and goes through the same
                // message-and-rollback path.
                if (!ValidateHasKeysCylinders(context))
                {
                    return false;
                }

                // SaveSystemTask runs as the task of this progress view; any exception it raises
                // is handed to ThrowProgressException and comes back out of this call.
                ProgressActions.ShowProgressView(
                  ViewProgressTaskIDs.SaveELS,
                  LanguageManager[Tags.SYSTEM_MANAGEMENT],
                  true,
                  LanguageManager[Tags.BUILDING_EUROPEAN_LOCKING_SYSTEM],
                  () => { SaveSystemTask(); },
                  true);

                // Copies the system id assigned during the save back into the caller's import
                // context, so the caller can find the new system after Save returns true.
                context.IDSystem = _context.IDSystem;

                return true;
            }
            catch (System.Reflection.TargetInvocationException exception)
            {
                // The failure arrives wrapped, so the inner exception is logged and its type
                // decides which message the user sees.
                LogManager.LogException(exception.InnerException);
                if (exception.InnerException is ElvoTor.Utils.Exceptions.CustomException castedException)
                {
                    MessageDialogManager.ShowError(castedException.ToUserText());
                }
                else if (exception.InnerException is OperationCanceledException)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[Tags.IMPORT_CANCELED]);
                }
                else
                {
                    MessageDialogManager.ShowError(LanguageManager[Tags.ERROR_IMPORTING_DATA]);
                }

                TryRollbackChanges();
                return false;
            }
            catch (ElvoTor.Utils.Exceptions.CustomException exception)
            {
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(exception.ToUserText());
                TryRollbackChanges();
                return false;
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(LanguageManager[Tags.ERROR_IMPORTING_DATA]);
                TryRollbackChanges();
                return false;
            }
        }

        /// <summary>
        /// Both checks use &gt;=, so an import must stay strictly below each limit: with a key
        /// limit of 500, 300 electronic plus 200 mechanical keys (500) throws, while 499 keys pass.
        /// </summary>
        private bool ValidateHasKeysCylinders(SGUFIImportContext context)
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

        /// <summary>
        /// Errors raised here are shown and logged but never rethrown, so a failed rollback cannot
        /// hide the original error or change Save's false result.
        /// </summary>
        private void TryRollbackChanges()
        {
            try
            {
                // The AA code is restored before the SystemSavingStarted check, because
                // UpdateConfigurationAACode runs in SaveSystemTask before any adapter and may have
                // changed it even when no system data was written.
                if (_context.ConfigurationAACodeUpdated)
                {
                    ServiceLocator.Current.GetService<IConfigurationService>().UpdateConfigurationAACode(_context.PreviousAACode);
                }

                if (!_context.SystemSavingStarted)
                {
                    return;
                }

                // Deleting the system runs in its own progress view; the false flag differs from
                // the one passed for the save view, and no extra trailing argument is given here.
                ProgressActions.ShowProgressView(
                  ViewProgressTaskIDs.RollBackSaveELS,
                  LanguageManager[Tags.SYSTEM_MANAGEMENT],
                  false,
                  LanguageManager[Tags.EXECUTING_ROLLBACK],
                  () => { RollBackSaveSystemTask(); });
            }
            catch (System.Reflection.TargetInvocationException exception)
            {
                MessageDialogManager.ShowError(LanguageManager[Tags.ERROR_ROLLING_BACK_CHANGES]);
                LogManager.LogException(exception);
            }
            catch (Exception exception)
            {
                MessageDialogManager.ShowError(LanguageManager[Tags.ERROR_ROLLING_BACK_CHANGES]);
                LogManager.LogException(exception);
            }
        }

        /// <summary>
        /// Records the current configuration AA code and replaces it only when its value is 0,
        /// taking it from the inserted key's company; the flag tells TryRollbackChanges to put the
        /// recorded code back. A configuration that already holds a non-zero code is left
        /// unchanged.
        /// </summary>
        private void UpdateConfigurationAACode()
        {
            IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
            _context.PreviousAACode = configurationService.GetConfigurationAACode();
            if (_context.PreviousAACode.Value == 0)
            {
                configurationService.UpdateConfigurationAACode(AACode.FromCLIQAACompany(_context.InsertedCKey.AACompany));
                _context.ConfigurationAACodeUpdated = true;
            }
        }

        /// <summary>
        /// Stores the imported data as an ELS document linked to IDSystem through the backwards
        /// storage manager, so it must run after the system adapter and the other adapters that use
        /// the system id.
        /// </summary>
        private void CleanPhysicalDocumentTable(SGUFIAdapterContext context)
        {
            ServiceLocator.Current.GetService<IBackwardsStorageManager>().CreateDocumentInDatabase(context.IDSystem, BackwardsStorageDocumentType.ELS, context.ImportedData);
        }

        /// <summary>
        /// Runs the import steps in a fixed order on the shared context; a later adapter may rely
        /// on data an earlier one placed in the context, so reordering the calls is not a local
        /// change.
        /// </summary>
        private void SaveSystemTask()
        {
            // Builds the step label, for example "System 3 of 14 - <saving security>", framed by
            // CLING_SEPARATOR on both sides; {0} is the step number, {1} the total, {2} the
            // localized step name.
            string taskFormatValue = Tags.CLING_SEPARATOR + LanguageManager[Tags.SYSTEM] + " {0} " + LanguageManager[Tags.OF_PLACEHOLDER] + " {1} - {2}" + Tags.CLING_SEPARATOR;
            // Twelve adapter steps plus the document step (13) and the finalizing step (14) make
            // up this total; adding or removing a step means updating it.
            int totalTasks = 14;
            int taskProportion = 0;

            try
            {
                ProgressActions.SetProgressViewText(ViewProgressTaskIDs.SaveELS, LanguageManager[Tags.SETTING_UP], "");

                // Must run before any adapter, so the configuration AA code is set before system
                // data is written and PreviousAACode is recorded for rollback.
                UpdateConfigurationAACode();

                ProgressActions.SetProgressViewBarMode(ViewProgressTaskIDs.SaveELS, true, false);

                // Cancellation is only checked between steps, so a step that has already started
                // always runs to the end before a cancel request takes effect.
                ProgressActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);

                taskProportion++;
                ProgressActions.SetProgressViewText(ViewProgressTaskIDs.SaveELS, String.Format(taskFormatValue, taskProportion, totalTasks, LanguageManager[Tags.SAVING_SYSTEM]), "");
                SGUFIELSSystemAdapter systemAdapter = new SGUFIELSSystemAdapter(_context);
                systemAdapter.Save();

                ProgressActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);

                taskProportion++;
                ProgressActions.SetProgressViewText(ViewProgressTaskIDs.SaveELS, String.Format(taskFormatValue, taskProportion, totalTasks, LanguageManager[Tags.SAVING_CKEYS]), "");
                SGUFIELSCKeysAdapter cKeysAdapter = new SGUFIELSCKeysAdapter(_context);
                cKeysAdapter.Save();

                ProgressActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);

                taskProportion++;
                ProgressActions.SetProgressViewText(ViewProgressTaskIDs.SaveELS, String.Format(taskFormatValue, taskProportion, totalTasks, LanguageManager[Tags.SAVING_BRISANIA_SECURITY]), "");
                SGUFIELSCLIQSecurityAdapter brisaniaSecurityAdapter = new SGUFIELSCLIQSecurityAdapter(_context);
                brisaniaSecurityAdapter.Save();

                ProgressActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);

                taskProportion++;
                ProgressActions.SetProgressViewText(ViewProgressTaskIDs.SaveELS, String.Format(taskFormatValue, taskProportion, totalTasks, LanguageManager[Tags.SAVING_CYLINDERS]), "");
                SGUFIELSCylindersAdapter cylindersAdapter = new SGUFIELSCylindersAdapter(_context);
                cylindersAdapter.Save();

                ProgressActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);

                taskProportion++;
                ProgressActions.SetProgressViewText(ViewProgressTaskIDs.SaveELS, String.Format(taskFormatValue, taskProportion, totalTasks, LanguageManager[Tags.SAVING_KEYS_LINES]), "");
                SGUFIELSKeyLinesAdapter keylinesAdapter = new SGUFIELSKeyLinesAdapter(_context);
                keylinesAdapter.Save();

                ProgressActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);

                taskProportion++;
                ProgressActions.SetProgressViewText(ViewProgressTaskIDs.SaveELS, String.Format(taskFormatValue, taskProportion, totalTasks, LanguageManager[Tags.SAVING_MECHANICAL_KEYS]), "");
                SGUFIELSMechanicalKeysAdapter mechanicalKeysAdapter = new SGUFIELSMechanicalKeysAdapter(_context);
                mechanicalKeysAdapter.Save();

                ProgressActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);

                taskProportion++;
                ProgressActions.SetProgressViewText(ViewProgressTaskIDs.SaveELS, String.Format(taskFormatValue, taskProportion, totalTasks, LanguageManager[Tags.SAVING_KEY_GROUPS]), "");
                SGUFIELSKeyGroupsAdapter keygroupsAdapter = new SGUFIELSKeyGroupsAdapter(_context);
                keygroupsAdapter.Save();

                ProgressActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);

                taskProportion++;
                ProgressActions.SetProgressViewText(ViewProgressTaskIDs.SaveELS, String.Format(taskFormatValue, taskProportion, totalTasks, LanguageManager[Tags.SAVING_ELECTRONIC_KEYS]), "");
                SGUFIELSElectronicKeysAdapter eKeyAdapter = new SGUFIELSElectronicKeysAdapter(_context);
                eKeyAdapter.Save();

                ProgressActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);

                taskProportion++;
                ProgressActions.SetProgressViewText(ViewProgressTaskIDs.SaveELS, String.Format(taskFormatValue, taskProportion, totalTasks, LanguageManager[Tags.SAVING_REMOTE_PD]), "");
                SGUFIELSRemotePDsAdapter remotePDsAdapter = new SGUFIELSRemotePDsAdapter(_context);
                remotePDsAdapter.Save();

                ProgressActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);

                taskProportion++;
                ProgressActions.SetProgressViewText(ViewProgressTaskIDs.SaveELS, String.Format(taskFormatValue, taskProportion, totalTasks, LanguageManager[Tags.SAVING_ACCESSES]), "");
                SGUFIELSAccessesAdapter accessAdapter = new SGUFIELSAccessesAdapter(_context);
                accessAdapter.Save();

                ProgressActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);

                taskProportion++;
                ProgressActions.SetProgressViewText(ViewProgressTaskIDs.SaveELS, String.Format(taskFormatValue, taskProportion, totalTasks, LanguageManager[Tags.SAVING_ENCRYPTED_PAST_BRISANIA_FIRMWARES]), "");
                SGUFIELSEncryptedFirmwaresAdapter encryptedFirmwaresAdapter = new SGUFIELSEncryptedFirmwaresAdapter(_context);
                encryptedFirmwaresAdapter.Save();

                ProgressActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);

                taskProportion++;
                ProgressActions.SetProgressViewText(ViewProgressTaskIDs.SaveELS, String.Format(taskFormatValue, taskProportion, totalTasks, LanguageManager[Tags.SAVING_SYSTEM_COUNTERS]), "");
                SGUFIELSSystemCountersAdapter countersAdapter = new SGUFIELSSystemCountersAdapter(_context);
                countersAdapter.Save();

                // The counter moves to 13 before the cancel check, so the document step is shown
                // as "13 of 14".
                taskProportion++;
                ProgressActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);

                // The document and finalizing steps each reset the bar data to a single unit,
                // because they report no progress of their own inside the step.
                ProgressActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, 1, 0);
                ProgressActions.SetProgressViewText(ViewProgressTaskIDs.SaveELS, String.Format(taskFormatValue, taskProportion, totalTasks, LanguageManager[Tags.SAVING_DOCUMENT_AND_TAGS]), "");

                CleanPhysicalDocumentTable(_context);

                taskProportion++;
                ProgressActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);

                ProgressActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, 1, 0);
                ProgressActions.SetProgressViewText(ViewProgressTaskIDs.SaveELS, String.Format(taskFormatValue, taskProportion, totalTasks, LanguageManager[Tags.FINALIZING]), "");

                SGUFIELSFinalOperationsAdapter finalOperations = new SGUFIELSFinalOperationsAdapter(_context);
                finalOperations.Save();

                // Sets the bar to its completed value before closing the view; this is reached
                // only when every step has succeeded.
                ProgressActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, 1, 1);
                ProgressActions.CloseViewProgress(ViewProgressTaskIDs.SaveELS);
            }
            catch (Exception exception)
            {
                // Forwards the failure to the progress view of this task instead of rethrowing it
                // directly; Save then catches it and starts the rollback.
                ProgressActions.ThrowProgressException(ViewProgressTaskIDs.SaveELS, exception);
            }
        }

        /// <summary>
        /// Removes the whole system saved under _context.IDSystem, which undoes every adapter step
        /// in a single delete call; errors are forwarded to the rollback progress view and end up
        /// in TryRollbackChanges.
        /// </summary>
        private void RollBackSaveSystemTask()
        {
            try
            {
                ISystemsActions systemsActions = ServiceLocator.Current.GetService<ISystemsActions>();
                systemsActions.DeleteSystemFromDatabase(_context.IDSystem);
                ProgressActions.CloseViewProgress(ViewProgressTaskIDs.RollBackSaveELS);
            }
            catch (Exception exception)
            {
                ProgressActions.ThrowProgressException(ViewProgressTaskIDs.RollBackSaveELS, exception);
            }
        }
    }
}
