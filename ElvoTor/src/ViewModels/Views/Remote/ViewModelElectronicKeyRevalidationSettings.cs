/*
 * Edits the revalidation and automatic audit trail settings of one electronic key and pushes the
 * changes to the controller on save. DeferredConstructor loads the key from
 * ShowRevalidationSettingsParameter, then sets up visibility and commands. The edited key is the
 * parameter's own object, and a clone is kept as the baseline. On save, SaveOptionsCommand
 * compares the two to decide which controller operations to run. Enabling automatic audit trail
 * first requires AssociateApproverCKey to succeed. Every path that reaches the end persists the
 * key with UpdateElectronicKeyCommand and closes the view.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Commands.Updates;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.MessageDialogs;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Keys;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types;
using ElvoTor.Types.CLIQ;
using ElvoTor.Types.Jobs;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Managers.Logs;

namespace ElvoTor.ViewModels.Views.Remote
{
    public class ViewModelElectronicKeyRevalidationSettings : ViewModelBase
    {
        #region Attributes

        /// <summary>
        /// Live entity shared with the caller through the parameter, so edits here change that
        /// object directly.
        /// </summary>
        private ElectronicKey _electronicKey;
        /// <summary>
        /// Snapshot cloned before any edit, used only as the baseline for change detection in
        /// SaveOptionsCommand.
        /// </summary>
        private ElectronicKey _originalElectronicKey;

        #endregion Attributes

        #region Constructor

        public ViewModelElectronicKeyRevalidationSettings() : base()
        {

        }

        public override void DeferredConstructor()
        {
            LoadFromParameters();
            InitilizeVisibility();
            InitializeCommands();
        }

        public override void Dispose()
        {

        }

        #endregion Constructor

        #region Properties

        public ElectronicKey ElectronicKey
        {
            get { return _electronicKey; }
            set
            {
                _electronicKey = value;
            }
        }

        public ElectronicKey OriginalElectronicKey
        {
            get { return _originalElectronicKey; }
            set
            {
                _originalElectronicKey = value;
            }
        }


        #endregion Properties

        #region Notify on Change
        private void OnChanged()
        {
            Changed(LanguageConstants.SettingsStringID);
        }
        #endregion Notify on Change

        #region Initialization
        private void InitilizeVisibility()
        {
            CloseVisible = true;
        }

        private void LoadFromParameters()
        {
            ShowRevalidationSettingsParameter parameter = ParameterManager.GetParameter<ShowRevalidationSettingsParameter>();
            // The clone must be taken before the MinValue default below is applied, so the
            // baseline keeps the unset date.
            OriginalElectronicKey = parameter.ElectronicKey.CloneEntity();
            ElectronicKey = parameter.ElectronicKey;

            // An unset end date (DateTime.MinValue) defaults to the current time. This is written
            // straight onto the shared entity, so it applies even if the view is closed without
            // saving.
            if (ElectronicKey.EndRevalidation == DateTime.MinValue)
            {
                ElectronicKey.EndRevalidation = DateTime.Now;
            }

        }
        #endregion Initialization

        #region Commands

        public ICommand SaveOptionsCommand { get; private set; }
        private void InitializeCommands()
        {
            // Closing passes false to CloseViewCommandParams, unlike the remote PD card.
            CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);

            SaveOptionsCommand = new RelayCommand(
                async (object o) =>
                {
                    // True only for a false-to-true change of Revalidable. For example, original
                    // false and edited true gives true. Original true and edited false, or no
                    // change, gives false.
                    bool automaticATChanged = ElectronicKey.Revalidable && !OriginalElectronicKey.Revalidable;

                    bool startAuditTrailoperationResult = false;
                    bool deleteAuditTrailJobResult = false;

                    // Automatic Audit Trail.

                    // If it state was changed.
                    if (ElectronicKey.AutomaticAT != OriginalElectronicKey.AutomaticAT)
                    {
                        // Enabling aborts with an early return, which skips the save and leaves
                        // the view open, when audit trail jobs for this key already exist on the
                        // controller or when approver association fails.
                        if (ElectronicKey.AutomaticAT)
                        {
                            // If there are jobs for this electronic key, just inform the user it is not possible.
                            if (ServiceLocator.Current.GetService<IDynamicKeyJobsService>()
                                .AreThereJobsInControllerForDynamicKey(ElectronicKey.IDSystem, ElectronicKey.ID, new JobType[] { JobType.AuditTrail }))
                            {
                                MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CutrofaTheresAlreadyDynamicKeyJobsInController]);
                                return;
                            }
                            // If no jobs for this electronic key, continue procedures.
                            else
                            {
                                if (AssociateApproverCKey())
                                {
                                    // Activate automatic audit trail.
                                    startAuditTrailoperationResult = await ServiceLocator.Current.GetService<IControllerActions>().ActivateAutomaticAuditTrailForKey(ElectronicKey.ID);
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // Get approver key just to check if it is associated and meaning it must be deleted.
                            Job approverCKeyJob = ServiceLocator.Current.GetService<IDynamicKeyJobsService>()
                                .GetDynamicKeyJob(ElectronicKey.IDSystem, ElectronicKey.ID, JobType.AuditTrail, JobReason.ReadAuditTrail);

                            // A missing job means there is nothing to remove on the controller, so
                            // disabling needs no controller call.
                            if (approverCKeyJob != null)
                            {
                                // Must delete approver ckey job to downgrade the automatic audit trail.
                                var deleteOperation = ServiceLocator.Current.GetService<IControllerActions>().DeleteJobsFromControllerAsync(new List<int>() { approverCKeyJob.ID });
                                // Any returned entry from the controller delete marks
                                // deleteAuditTrailJobResult.
                                if ((await deleteOperation).Count > 0)
                                {
                                    deleteAuditTrailJobResult = true;
                                }

                                // The local job record is deleted whatever the controller delete
                                // returned.
                                ServiceLocator.Current.GetService<IDynamicKeyJobsService>().DeleteJob(approverCKeyJob);
                            }
                        }
                    }

                    // Revalidable.

                    bool revalidationChangedResult = false;

                    // Only a changed Revalidable flag triggers the controller call, and
                    // automaticATChanged is forwarded as its second argument.
                    if (ElectronicKey.Revalidable != OriginalElectronicKey.Revalidable)
                    {
                        revalidationChangedResult = await ServiceLocator.Current.GetService<IControllerActions>()
                            .SetElectronicKeyRevalidationInfoAsync(ElectronicKey.ID, automaticATChanged, false);
                    }

                    // If any operation reported a result, inform the user
                    if (revalidationChangedResult || startAuditTrailoperationResult || deleteAuditTrailJobResult)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CutrofaOperationFailed]);
                    }

                    // Reached whenever no early return happened, even when no controller operation
                    // ran, so the key is persisted and the view closed on every completed save.
                    new UpdateElectronicKeyCommand().Execute(ElectronicKey);
                    ViewManager.CloseView(ViewID);
                });
        }
        /// <summary>
        /// Returns false to cancel enabling automatic audit trail. It returns true either when the
        /// system key authenticates and the approver feature is inactive, or when the full approver
        /// flow succeeds. The dialogs and authentications run synchronously inside the save
        /// command.
        /// </summary>
        private bool AssociateApproverCKey()
        {
            ICLIQAPIActions cliqActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();

            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
            IUserActions userActions = ServiceLocator.Current.GetService<IUserActions>();
            IConfigurationService currentConfig = ServiceLocator.Current.GetService<IConfigurationService>();

            // The system key is authenticated on the SystemKey port before anything else. Any
            // result other than Authenticated stops the process.
            CLIQAPICKeyAuthenticationResult systemCKeyAuthenticationResult = authenticationActions.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, true);

            bool isApproverCKeyEnabled = false;

            // System key must be authenticated
            if (systemCKeyAuthenticationResult != CLIQAPICKeyAuthenticationResult.Authenticated)
            {
                return false;
            }

            LogManager.LogTechnical("System ckey authenticated");

            // The approver flow runs only when both the license check and the current system's
            // EnableApproverCKey flag are true. Otherwise the method returns true after system key
            // authentication alone.
            if (ServiceLocator.Current.GetService<ICLIQLicenseManager>().IsApproverCKeyLicensed())
            {
                if (ProgramContext.Current.System.CurrentSystem.EnableApproverCKey)
                {
                    isApproverCKeyEnabled = true;
                }
            }

            // In case the approver ckey is enabled asociate it with the operator ckey
            if (isApproverCKeyEnabled)
            {
                CKey approverKey = userActions.GetApproverCKey();
                // No approver key configured means failure, not skipping the approver step.
                if (approverKey == null) // In case there is no approverKey in the system inform it.
                {
                    return false;
                }

                //Warn the user about a ckey will be necessary to authenticate it
                if (MessageDialogManager.ShowInformation_Cancel_OK(LanguageManager[LanguageConstants.ApproverCKeyToAuthenticateWillBeNeeded]) != MessageDialogButtonType.OK)
                {
                    return false;
                }

                // Starting at Retry makes the loop body run at least once.
                var result = MessageDialogButtonType.Retry;

                while (result == MessageDialogButtonType.Retry)
                {
                    // Queried on the Key port with the approver key's CLIQ group and UID. The loop
                    // ends only on an OK result or when the user declines to retry.
                    var seiResult = cliqActions.IsSameElementInserted(CLIQAPIPDPort.Key, (CLIQAPIAACompany)currentConfig.Configuration.AACode.Value, ProgramContext.Current.System.CurrentSystem.SystemNumber, CLIQAPIFCode.Level3CKey, approverKey.CLIQGroup, approverKey.CLIQUID);

                    if (seiResult == SameElementInsertedResult.OK)
                    {
                        break;
                    }
                    else
                    {
                        LogManager.LogTechnical("Same approver ckey detected");
                        result = MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager[LanguageConstants.OpenDifferentThanTheOperatorCKey]);
                        if (result != MessageDialogButtonType.Retry)
                        {
                            return false; //User does not want to change or ckey
                        }
                    }
                }

                //Make the approver cKey authentication

                CLIQAPICKeyAuthenticationResult approverCkeyAuthenticationResult = authenticationActions.AuthenticateApproverCKey(CLIQAPIPDPort.Key);

                LogManager.LogTechnical("Approver authentication generated result:" + approverCkeyAuthenticationResult.ToString());

                if (approverCkeyAuthenticationResult != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion Commands

        #region Views

        #endregion Views
    }
}
