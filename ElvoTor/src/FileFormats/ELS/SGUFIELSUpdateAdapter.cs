/*
 * Applies imported ELS project data to the database for one system. Update builds a shared adapter
 * context from the import context, checks the key and cylinder counts against the application
 * limits, and then hands DoImport to the progress view. DoImport runs fourteen numbered steps in a
 * fixed order inside one transaction scope. Each step builds a section adapter over the same
 * context, checks for cancellation and reports "(step/total)" progress text. Exceptions that reach
 * Update are logged, shown in a dialog, and followed by UpdateFinished, which resets the cached
 * per-system services. Manager dependencies are resolved from the service locator on first use and
 * cached in fields.
 */
namespace ElvoTor.FileFormats.ELS
{
    using System;
    using System.Reflection;
    using System.Transactions;

    using ElvoTor.Actions.Interfaces;
    using ElvoTor.CLIQApi.Parts.DataModel.Commands;
    using ElvoTor.CLIQApi.Types;
    using ElvoTor.CustomExceptions.Cylinders;
    using ElvoTor.CustomExceptions.ElectronicKeys;
    using ElvoTor.FileFormats.ELS.AdapterUtils;
    using ElvoTor.FileFormats.ELS.Adapters;
    using ElvoTor.FileFormats.SGUFIEngine.DataModel;
    using ElvoTor.Managers.BackwardsStorage.Interfaces;
    using ElvoTor.Managers.BackwardsStorage.Types;
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.Languages.Interfaces;
    using ElvoTor.Managers.Logs.Interfaces;
    using ElvoTor.Managers.MessageDialogs.Interfaces;
    using ElvoTor.Messages.List;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.UIModel.ViewProgressTasks;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.Utils.Exceptions;
    using ElvoTor.Utils.Limits;

    /// <summary>
    /// Represents an SGUFI ELS Update Adapter.
    /// </summary>
    public class SGUFIELSUpdateAdapter
    {
        /// <summary>
        /// Each manager field stays null until its property is first read. From then on the
        /// property returns the cached instance instead of asking the service locator again.
        /// </summary>
        private IMessageDialogManager m_messageDialogManager;
        private ILogManager m_logManager;
        private ILanguageManager m_languageManager;
        /// <summary>
        /// Replaced on every Update call. It is shared by every section adapter in DoImport and
        /// read by UpdateFinished and UpdateBackwardsStorage. UpdateFinished reads IDSystem from
        /// it, so it needs a context that Update has already assigned.
        /// </summary>
        private SGUFIAdapterContext m_adapterContext;
        private IProgressViewActions m_progressViewActions;

        private IMessageDialogManager MessageDialogManager
        {
            get
            {
                // Lazy resolution: only the first read calls the service locator, and later reads
                // reuse the stored manager.
                if (m_messageDialogManager == null)
                {
                    m_messageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>();
                }

                return m_messageDialogManager;
            }
        }

        /// <summary>
        /// Gets the log manager instance.
        /// </summary>
        protected ILogManager LogManager
        {
            get
            {
                if (m_logManager == null)
                {
                    m_logManager = ServiceLocator.Current.GetService<ILogManager>();
                }

                return m_logManager;
            }
        }

        /// <summary>
        /// Gets the language manager instance.
        /// </summary>
        protected ILanguageManager LanguageManager
        {
            get
            {
                if (m_languageManager == null)
                {
                    m_languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }

                return m_languageManager;
            }
        }

        private IProgressViewActions ProgressViewActions
        {
            get
            {
                if (m_progressViewActions == null)
                {
                    m_progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                }

                return m_progressViewActions;
            }
        }

        /// <summary>
        /// Updates the ELS project from the CLIQAPI as a background task.
        /// </summary>
        /// <param name="context">The context to update.</param>
        /// <param name="systemVersion">The system version of the update.</param>
        /// <param name="insertedCKey">The Inserted C-Key identity in Database.</param>
        /// <param name="cKeyPDPort">The Inserted CKey PD Port.</param>
        /// <returns>True or False depending if everything is handled properly.</returns>
        public bool Update(SGUFIImportContext context, long systemVersion, CLIQAPIElementIdentity insertedCKey, CLIQAPIPDPort cKeyPDPort)
        {
            // The context combines the imported data and its issue list with the system version,
            // the inserted C-Key, its PD port and the company taken from that C-Key. The trailing
            // false flag is passed as it stands.
            m_adapterContext = new SGUFIAdapterContext(context.Data, context.Issues, systemVersion, insertedCKey.AACompany,
                insertedCKey, cKeyPDPort, false);

            // Copied after construction so that every adapter reading the context sees the same
            // import mode as the incoming import context.
            m_adapterContext.ImportMode = context.ImportMode;

            try
            {
                // RestrictElvoTorConfiguration either returns true or throws, so an over-limit
                // import leaves through one of the catch blocks below rather than through this
                // return.
                if (!RestrictElvoTorConfiguration(context))
                {
                    return false;
                }

                // Registers DoImport as the work of the UpdateELS progress view, with the
                // "updating now" title and the "cannot be cancelled" message. True is returned
                // once this call returns. Failures inside DoImport are passed to the progress view
                // through ThrowProgressException rather than being returned here.
                ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.UpdateELS, LanguageManager[Name.UpdatingNow],
                true, LanguageManager[Name.ThisProcessCannotBeCancelled], () =>
                {
                    DoImport();
                },
                true);

                return true;
            }
            catch (TargetInvocationException exception)
            {
                LogManager.LogException(exception.InnerException);
                // Custom exceptions supply their own user text. A cancellation is reported as
                // information rather than as an error, and anything else gets the generic
                // import-failed message.
                if (exception.InnerException is CustomException)
                {
                    MessageDialogManager.ShowError(((CustomException)exception.InnerException).ToUserText());
                }
                else if (exception.InnerException is System.OperationCanceledException)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[Name.UpdateCancelled]);
                }
                else
                {
                    MessageDialogManager.ShowError(LanguageManager[Name.ImportingProcessFailed]);
                }

                // Resets the per-system services after a failed update so that they drop any
                // cached state for this system.
                UpdateFinished();
                return false;
            }
            catch (CustomException exception)
            {
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(exception.ToUserText());
                UpdateFinished();
                return false;
            }
            catch (Exception exception)
            {
                // Catch-all for anything not handled above. It logs the exception, shows the
                // generic failure text and resets the services like the other handlers.
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(LanguageManager[Name.ImportingProcessFailed]);
                UpdateFinished();
                return false;
            }
        }

        private void DoImport()
        {
            // {0} is the current step and {1} the total. Step 3 of 14, for example, renders as
            // "(3/14)" followed by the localized Updating text, wrapped in the markup shown.
            string progressMessageFormat = "<RadScaleTransform ScaleX=\"3\" ScaleY=\"3\" /><RadTextBlock><b>({0}/{1}) " +
                LanguageManager[Name.Updating] + "</b></RadTextBlock>";
            // Must equal the number of step++ calls below: twelve section adapters, the backwards
            // storage step and the final operations give 14. Adding or removing a step means
            // changing this value.
            int totalSteps = 14;
            int step = 0;
            try
            {
                // Using to be transactional all the updating process while enabling the progress view, if for whatever reason this process
                // gets locked, the user can cancel the process without the need of closing CLIQLocalManager or breaking the transaction.
                using (TransactionScope transactionScope = ServiceLocator.Current.GetService<IDatabaseManager>().GenerateAsyncTransactionScope())
                {
                    // Sets the bar mode once, before the first step. Later steps only change the
                    // text and the bar data.
                    ProgressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.UpdateELS, true, false);

                    // Cancellation is checked before each step, so a request takes effect between
                    // steps. A step that is already running is not interrupted by this call.
                    ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);
                    step++;
                    ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.UpdateELS, string.Format(progressMessageFormat, step,
                        totalSteps, LanguageManager[Name.ProjectDataSystem]), "");
                    // Every adapter receives the same m_adapterContext, so whatever one step
                    // records there is visible to all later steps. Keep the order unless the
                    // dependencies between adapters have been checked.
                    new SGUFIELSSystemAdapter(m_adapterContext).Update();

                    ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);
                    step++;
                    ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.UpdateELS, string.Format(progressMessageFormat, step,
                        totalSteps, LanguageManager[Name.ProjectDataCKeys]), "");
                    new SGUFIELSCKeysAdapter(m_adapterContext).Update();

                    ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);
                    step++;
                    ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.UpdateELS, string.Format(progressMessageFormat, step,
                        totalSteps, LanguageManager[Name.ProjectDataCLIQSecurity]), "");
                    new SGUFIELSCLIQSecurityAdapter(m_adapterContext).Update();

                    ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);
                    step++;
                    ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.UpdateELS, string.Format(progressMessageFormat, step,
                        totalSteps, LanguageManager[Name.ProjectDataCylinders]), "");
                    new SGUFIELSCylindersAdapter(m_adapterContext).Update();

                    ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);
                    step++;
                    ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.UpdateELS, string.Format(progressMessageFormat, step,
                        totalSteps, LanguageManager[Name.ProjectDataKeyLines]), "");
                    new SGUFIELSKeyLinesAdapter(m_adapterContext).Update();

                    ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);
                    step++;
                    ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.UpdateELS, string.Format(progressMessageFormat, step,
                        totalSteps, LanguageManager[Name.ProjectDataMechanicalKeys]), "");
                    new SGUFIELSMechanicalKeysAdapter(m_adapterContext).Update();

                    ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);
                    step++;
                    ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.UpdateELS, string.Format(progressMessageFormat, step,
                        totalSteps, LanguageManager[Name.ProjectDataKeyGroups]), "");
                    new SGUFIELSKeyGroupsAdapter(m_adapterContext).Update();

                    ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);
                    step++;
                    ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.UpdateELS, string.Format(progressMessageFormat, step,
                        totalSteps, LanguageManager[Name.ProjectDataElectronicKeys]), "");
                    new SGUFIELSElectronicKeysAdapter(m_adapterContext).Update();

                    ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);
                    step++;
                    ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.UpdateELS, string.Format(progressMessageFormat, step,
                        totalSteps, LanguageManager[Name.ProjectDataRemotePDs]), "");
                    new SGUFIELSRemotePDsAdapter(m_adapterContext).Update();

                    ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);
                    step++;
                    ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.UpdateELS, string.Format(progressMessageFormat, step,
                        totalSteps, LanguageManager[Name.ProjectDataKeyUsers]), "");
                    new SGUFIELSAccessesAdapter(m_adapterContext).Update();

                    ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);
                    step++;
                    ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.UpdateELS, string.Format(progressMessageFormat, step, 
                        totalSteps, LanguageManager[Name.ProjectDataKeyUsers]), "");
                    new SGUFIELSEncryptedFirmwaresAdapter(m_adapterContext).Update();

                    ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);
                    step++;
                    ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.UpdateELS, string.Format(progressMessageFormat, step,
                        totalSteps, LanguageManager[Name.ProjectDataSystemCounters]), "");
                    new SGUFIELSSystemCountersAdapter(m_adapterContext).Update();

                    // From here on the counter is incremented before the cancellation check. The
                    // number shown is the same either way, because the text is set after both
                    // calls.
                    step++;
                    ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);
                    // Resets the bar data with the arguments as given before the backwards storage
                    // step. The final step below repeats this reset.
                    ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, 1, 0);
                    ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.UpdateELS, string.Format(progressMessageFormat, step,
                        totalSteps, LanguageManager[Name.UpgradingBackwardsStorage]), "");
                    // Runs after all twelve section adapters and before the final operations,
                    // still inside the same scope. It stores ImportedData from the shared context.
                    UpdateBackwardsStorage(m_adapterContext);

                    step++;
                    ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);
                    ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, 1, 0);
                    ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.UpdateELS, string.Format(progressMessageFormat, step,
                        totalSteps, LanguageManager[Name.ProjectDataFinal]), "");
                    // The last unit of work before the scope is completed.
                    new SGUFIELSFinalOperationsAdapter(m_adapterContext).Update();

                    // Complete is the last statement in the scope. If any earlier step throws,
                    // including on cancellation, the scope is disposed without Complete and its
                    // transaction is rolled back.
                    transactionScope.Complete();
                }

                // This process will handle messages before finalize
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, 1, 1);

                // Reached only after the scope has been disposed with Complete called, so the view
                // closes only once the transaction has finished.
                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.UpdateELS);
            }
            catch (Exception e)
            {
                // Any failure, including a cancellation raised by CancelIfNeeded, is handed to the
                // progress view under the UpdateELS task id instead of being rethrown here.
                ProgressViewActions.ThrowProgressException(ViewProgressTaskIDs.UpdateELS, e);
            }
        }

        private void UpdateFinished()
        {
            // Resets every listed service for the current system id. Some calls pass a true or
            // false flag as given. All of them depend on m_adapterContext having been set by
            // Update.
            ServiceLocator.Current.GetService<IUsersService>().Reset(m_adapterContext.IDSystem);
            ServiceLocator.Current.GetService<ICKeysService>().Reset(m_adapterContext.IDSystem);
            ServiceLocator.Current.GetService<ICKeyTasksService>().Reset(m_adapterContext.IDSystem);
            ServiceLocator.Current.GetService<IPersonsService>().Reset(m_adapterContext.IDSystem);
            ServiceLocator.Current.GetService<ICylindersService>().Reset(m_adapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<ICylinderGroupsService>().Reset(m_adapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<ICylinderListService>().Reset(m_adapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<ICylinderJobsService>().Reset(m_adapterContext.IDSystem);
            ServiceLocator.Current.GetService<IKeyLinesService>().Reset(m_adapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<IMechanicalKeysService>().Reset(m_adapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<IKeyGroupsService>().Reset(m_adapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<IElectronicKeysService>().Reset(m_adapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<IKeyListService>().Reset(m_adapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<IKeysInPossessionListService>().Reset(m_adapterContext.IDSystem);
            ServiceLocator.Current.GetService<IDynamicKeyJobsService>().Reset(m_adapterContext.IDSystem);
            ServiceLocator.Current.GetService<IKeyListLockchartService>().Reset(m_adapterContext.IDSystem, false);
            ServiceLocator.Current.GetService<ICylinderListLockchartService>().Reset(m_adapterContext.IDSystem, false);
            // Processed right after both lockchart list services have been reset, before the
            // remaining services.
            ServiceLocator.Current.GetService<Managers.Messages.Interfaces.IMessageManager>().Process<RefreshListLockchartMessage>(new RefreshListLockchartMessage());
            ServiceLocator.Current.GetService<IRemotePDsService>().Reset(m_adapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<IAccessesService>().Reset(m_adapterContext.IDSystem, false);
            ServiceLocator.Current.GetService<IHandOutsService>().Reset(m_adapterContext.IDSystem);
            ServiceLocator.Current.GetService<IHandInsService>().Reset(m_adapterContext.IDSystem);
            // The hand-in and hand-out key list services are not reset here. KeySelected is called
            // on them instead.
            ServiceLocator.Current.GetService<IKeyListHandInService>().KeySelected();
            ServiceLocator.Current.GetService<IKeyListHandOutService>().KeySelected();
            ServiceLocator.Current.GetService<IAuditTrailCylindersService>().Reset(m_adapterContext.IDSystem);
            ServiceLocator.Current.GetService<IAuditTrailKeysService>().Reset(m_adapterContext.IDSystem);
            ServiceLocator.Current.GetService<IOverdueEmployeesNotificationsService>().Reset(m_adapterContext.IDSystem);
            ServiceLocator.Current.GetService<IOverdueKeysNotificationsService>().Reset(m_adapterContext.IDSystem);
            ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsService>().Reset(m_adapterContext.IDSystem);
            ServiceLocator.Current.GetService<IEventsImportCreationService>().Reset(m_adapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<IEventsStatusChangeService>().Reset(m_adapterContext.IDSystem);
            ServiceLocator.Current.GetService<IEventsAccessChangeService>().Reset(m_adapterContext.IDSystem);
            ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionsService>().Reset(m_adapterContext.IDSystem);
            ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionItemsService>().Reset(m_adapterContext.IDSystem);
        }

        /// <summary>
        /// Checks that the data to update stays within the keys and cylinders limits per system.
        /// </summary>
        /// <param name="context">The context to update.</param>
        private bool RestrictElvoTorConfiguration(SGUFIImportContext context)
        {
            // Electronic and mechanical keys are counted together. Because the test is >=,
            // reaching the limit exactly is rejected. With a limit of 1000, for example, 600
            // electronic plus 400 mechanical keys gives 1000 and throws.
            if (context.Data.ElectronicKeys.Count + context.Data.MechanicalKeys.Count >= ApplicationLimits.Current.MaxNumberOfKeysPerSystem)
            {
                throw new KeysImportingMaximumPerSystemReachedException();
            }

            // Same inclusive test for cylinders: a count equal to MaxNumberOfCylindersPerSystem
            // already throws.
            if (context.Data.Cylinders.Count >= ApplicationLimits.Current.MaxNumberOfCylindersPerSystem)
            {
                throw new CylindersImportingMaximumPerSystemReachedException();
            }

            return true;
        }

        private void UpdateBackwardsStorage(SGUFIAdapterContext adapterContext)
        {
            // Stores the context's ImportedData as the ELS-type document for the system id.
            ServiceLocator.Current.GetService<IBackwardsStorageManager>().UpdateDocumentInDatabase(adapterContext.IDSystem, BackwardsStorageDocumentType.ELS, adapterContext.ImportedData);
        }
    }
}
