/*
 * Reads the audit trail of an electronic key and then shows it. A remote path queues a controller
 * job, and a local path reads the inserted key directly. Both ReadAuditTrail and ViewAuditTrail
 * get the user's filter choices from ParameterManager, where the options dialog leaves an
 * AuditTrailOptionsParameter, rather than from a return value. In ReadAuditTrail, the system key
 * is authenticated first. When approver C-keys are licensed and enabled, an approver key must be
 * inserted and authenticated before the target key. Every early return is silent, and only
 * exceptions produce an error dialog.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Transactions;

using ElvoTor.Actions.Interfaces;

using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.MessageDialogs;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Parameters;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Parameters.Keys;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.CLIQ;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.AuditTrail;

using ElvoTor.Types.Jobs;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;

namespace ElvoTor.Actions
{
    public partial class ElectronicKeyActions : ElvoTor.Actions.Base.ActionsBase, ElvoTor.Actions.Interfaces.IElectronicKeyActions
    {
        /// <summary>
        /// Every step runs inside one try block, so any exception from a service, the device or a
        /// dialog ends up in the catch. All other failures or cancellations simply return without a
        /// message unless a step shows one itself.
        /// </summary>
        public void ReadAuditTrail(ElvoTor.DataModel.ElectronicKey electronicKey)
        {
            try
            {
                ElvoTor.Actions.Interfaces.IAuthenticationActions authenticationActions = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IAuthenticationActions>();
                // The authentication result is kept in result and is reused later for the approver
                // authentication in either path.
                var result = authenticationActions.AuthenticateCurrentCKey(ElvoTor.CLIQApi.Types.CLIQAPIPDPort.SystemKey, true);

                if (result != ElvoTor.CLIQApi.Types.CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    return;
                }
                
                ElvoTor.Services.Interfaces.IConfigurationService configurationService = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IConfigurationService>();
                // parameter and isForceApproval are declared here because both the remote branch
                // and the local path below fill them in.
                ElvoTor.Parameters.AuditTrail.AuditTrailOptionsParameter parameter = null;
                bool isForceApproval = false;

                // The remote path is considered only with a remote licence, and only when the key
                // is not found in the Key port. If the key is inserted, the code falls through to
                // the local read even with a remote licence.
                if (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Managers.License.Interfaces.ICLIQLicenseManager>().IsRemoteLicensed())
                {
                    if (!ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.ICLIQAPIActions>().CheckIfElectronicKeyInserted(ElvoTor.CLIQApi.Types.CLIQAPIPDPort.Key, electronicKey, true))
                    {
                        // Anything other than Yes, including closing the dialog, cancels the
                        // remote read.
                        if (MessageDialogManager.ShowInformation_No_Yes(LanguageManager[AllGemein.Resources.ExceptionMessages.ExceptionMessages.INFO_REMOTE_READ_KEY_AUDIT_TRAIL]) != MessageDialogButtonType.Yes)
                        {
                            return;
                        }

                        // For a key with automatic audit trail, an AuditTrail job already in the
                        // controller means a read is already running, so no second job is queued.
                        if (electronicKey.AutomaticAT)
                        {
                            if (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IDynamicKeyJobsService>().AreThereJobsInControllerForDynamicKey(electronicKey.IDSystem, electronicKey.ID, new ElvoTor.Types.Jobs.JobType[] { ElvoTor.Types.Jobs.JobType.AuditTrail }))
                            {
                                MessageDialogManager.ShowInformation(LanguageManager[AllGemein.Resources.ExceptionMessages.ExceptionMessages.INFO_REMOTE_READ_KEY_AUDIT_TRAIL_AUTOMATIC_ALREADY_ACTIVE]);
                                return;
                            }
                        }

                        // Approval is forced only when both the licence and the current system's
                        // EnableApproverCKey flag are true.
                        if (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Managers.License.Interfaces.ICLIQLicenseManager>().IsApproverCKeyLicensed())
                        {
                            if (ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.EnableApproverCKey)
                            {
                                isForceApproval = true;
                            }
                        }
                        
                        if (isForceApproval)
                        {
                            var approverCKey = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IUserActions>().GetApproverCKey();

                            // A null approver key ends the read silently, without any dialog here.
                            if (approverCKey == null)
                            {
                                return;
                            }

                            if (MessageDialogManager.ShowInformation_Cancel_OK(LanguageManager[ElvoTor.AllGemein.Resources.ExceptionMessages.ExceptionMessages.INFO_INSERT_APPROVER_KEY]) != ElvoTor.Managers.MessageDialogs.Types.MessageDialogButtonType.OK)
                            {
                                return;
                            }

                            var cliqActions = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.ICLIQAPIActions>();
                            bool sameKeyInserted = false;
                            // The do-while checks the Key port once before any prompt. After each
                            // mismatch it asks Cancel/Retry, and only Retry checks again.
                            // sameKeyInserted is true only if the inserted element matched the
                            // approver's group and UID under the configured AA code, the current
                            // system number and Level3CKey.
                            do
                            {
                                if (cliqActions.IsSameElementInserted(ElvoTor.CLIQApi.Types.CLIQAPIPDPort.Key, (ElvoTor.CLIQApi.Types.CLIQAPIAACompany)configurationService.Configuration.AACode.Value, ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.SystemNumber, ElvoTor.CLIQApi.Types.CLIQAPIFCode.Level3CKey, approverCKey.CLIQGroup, approverCKey.CLIQUID) == ElvoTor.Types.CLIQ.SameElementInsertedResult.OK)
                                {
                                    sameKeyInserted = true;
                                    break;
                                }

                            } while (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager[ElvoTor.AllGemein.Resources.ExceptionMessages.ExceptionMessages.INFO_INSERTED_KEYS_DIFFERENT_RETRY]) == ElvoTor.Managers.MessageDialogs.Types.MessageDialogButtonType.Retry);

                            if (!sameKeyInserted)
                            {
                                return;
                            }
                            
                            // The approver key is authenticated in the Key port, and the result
                            // replaces the earlier system key result.
                            result = authenticationActions.AuthenticateApproverCKey(ElvoTor.CLIQApi.Types.CLIQAPIPDPort.Key);

                            if (result != ElvoTor.CLIQApi.Types.CLIQAPICKeyAuthenticationResult.Authenticated)
                            {
                                return;
                            }

                            // After the approver is confirmed, the user is asked to put the target
                            // key back. The message text is formatted with the value 2.
                            if (MessageDialogManager.ShowInformation_Cancel_OK(string.Format(LanguageManager[ElvoTor.AllGemein.Resources.ExceptionMessages.ExceptionMessages.INFO_INSERT_CKEY], 2)) != ElvoTor.Managers.MessageDialogs.Types.MessageDialogButtonType.OK)
                            {
                                return;
                            }
                            
                            // Here the check passes false as the last argument, unlike the first
                            // check on this key above.
                            if (!ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.ICLIQAPIActions>().CheckIfElectronicKeyInserted(ElvoTor.CLIQApi.Types.CLIQAPIPDPort.Key, electronicKey, false))
                            {
                                return;
                            }
                        }

                        // The dialog's return value is unused; only the presence of the options
                        // parameter afterwards decides whether to go on.
                        ElvoTor.Views.AuditTrail.ViewSelectAuditTrailOptions viewSelectAuditTrailOptions = ViewManager.ShowViewDialog<ElvoTor.Views.AuditTrail.ViewSelectAuditTrailOptions>("Views/AuditTrail/ViewSelectAuditTrailOptions.xaml");

                        if (!ParameterManager.ExistsParameter<ElvoTor.Parameters.AuditTrail.AuditTrailOptionsParameter>())
                        {
                            return;
                        }

                        parameter = ParameterManager.GetParameter<ElvoTor.Parameters.AuditTrail.AuditTrailOptionsParameter>();

                        // This looks up an existing ReadAuditTrail job of type AuditTrail for the
                        // key, passing 0 and LockchartAccessSide.None.
                        ElvoTor.DataModel.Job auditTrailJob = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IDynamicKeyJobsService>().GetDynamicKeyJob(electronicKey.IDSystem, electronicKey.ID, ElvoTor.Types.Jobs.JobType.AuditTrail, ElvoTor.Types.Jobs.JobReason.ReadAuditTrail, 0, LockchartAccessSide.None);

                        if (auditTrailJob != null)
                        {
                            // A job already sent to the controller is left in place and the read
                            // stops, with the same message as for an automatic read in progress.
                            if(auditTrailJob.Status == ElvoTor.Types.Jobs.JobStatus.SentToController)
                            {
                                MessageDialogManager.ShowInformation(LanguageManager[AllGemein.Resources.ExceptionMessages.ExceptionMessages.INFO_REMOTE_READ_KEY_AUDIT_TRAIL_AUTOMATIC_ALREADY_ACTIVE]);
                                return;
                            }

                            // A job not yet sent is deleted and replaced, so the new options take
                            // effect. The replacement call passes false, while a key with no job
                            // passes true.
                            ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IDynamicKeyJobsService>().DeleteJob(auditTrailJob);

                            addReadAuditTraceJob(electronicKey, parameter, false);
                        }
                        else
                        {
                            addReadAuditTraceJob(electronicKey, parameter, true);
                        }
                        

                        // The key gets CurrentDynamicKeyPending only if it is the key open for
                        // editing, matched by ID. With no key being edited, or another key being
                        // edited, it gets DynamicKeyPending.
                        if (ElvoTor.Context.ProgramContext.Current.Lockchart.KeyBeingEdited == null)
                        {
                            setElectronicKeyJobStatus(electronicKey, JobElementStatus.DynamicKeyPending);
                        }
                        else if (ElvoTor.Context.ProgramContext.Current.Lockchart.KeyBeingEdited.ID == electronicKey.ID)
                        {
                            setElectronicKeyJobStatus(electronicKey, JobElementStatus.CurrentDynamicKeyPending);
                        }
                        else
                        {
                            setElectronicKeyJobStatus(electronicKey, JobElementStatus.DynamicKeyPending);
                        }
                        
                        // All of the key's jobs not yet in the controller are collected, not only
                        // the new audit trail job, and they are sent together.
                        ObservableCollection<ElvoTor.DataModel.Job> jobsToSend = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IDynamicKeyJobsService>().GetKeyJobsNotInControllerByKey(electronicKey, true);
                        // The returned task is not awaited, so the information message below
                        // appears while the send may still be running, and its result is not
                        // checked.
                        Task<bool> sendJobsToControllerTask = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IControllerActions>().SendJobsToControllerAsync(jobsToSend, false);

                       
                        MessageDialogManager.ShowInformation(LanguageManager[ElvoTor.AllGemein.Resources.ExceptionMessages.ExceptionMessages.INFO_READ_AUDIT_TRAIL_REMOTE]);
                        // The remote path always returns here and never reaches the local read
                        // below.
                        return;
                    }
                }
                                

                // The local read needs the key in the Key port. This call passes false, unlike the
                // check at the start of the remote branch.
                if (!ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.ICLIQAPIActions>().CheckIfElectronicKeyInserted(ElvoTor.CLIQApi.Types.CLIQAPIPDPort.Key, electronicKey, false))
                {
                    return;
                }

                // The firmware version is updated if needed before the key's options are read from
                // the device.
                ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IFirmwareActions>().UpdateFirmwareVersionIfNeeded(electronicKey);

                // The key's own device options are read from the Key port, and a key with audit
                // trail disabled is refused before any approver or filter step.
                if (!CLIQAPI.DeviceOptions.ReadCOptions(ElvoTor.CLIQApi.Types.CLIQAPIPDPort.Key).AuditTrailEnabled)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[AllGemein.Resources.ExceptionMessages.ExceptionMessages.INFO_AUDIT_TRAIL_NOT_ENABLED]);
                    return;
                }

                if (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Managers.License.Interfaces.ICLIQLicenseManager>().IsApproverCKeyLicensed())
                {
                    if (ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.EnableApproverCKey)
                    {
                        isForceApproval = true;
                    }
                }
                
                // These are the same approver steps as in the remote branch: get the approver key,
                // match it in the Key port with Retry, authenticate it, then ask for the target
                // key again and check it.
                if (isForceApproval)
                {
                    var approverCKey = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IUserActions>().GetApproverCKey();

                    if (approverCKey == null)
                    {
                        return;
                    }

                    if (MessageDialogManager.ShowInformation_Cancel_OK(LanguageManager[ElvoTor.AllGemein.Resources.ExceptionMessages.ExceptionMessages.INFO_INSERT_APPROVER_KEY]) != ElvoTor.Managers.MessageDialogs.Types.MessageDialogButtonType.OK)
                    {
                        return;
                    }


                    var cliqActions = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.ICLIQAPIActions>();
                    bool sameKeyInserted = false;
                    do
                    {
                        if (cliqActions.IsSameElementInserted(ElvoTor.CLIQApi.Types.CLIQAPIPDPort.Key, (ElvoTor.CLIQApi.Types.CLIQAPIAACompany)configurationService.Configuration.AACode.Value, ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.SystemNumber, ElvoTor.CLIQApi.Types.CLIQAPIFCode.Level3CKey, approverCKey.CLIQGroup, approverCKey.CLIQUID) == ElvoTor.Types.CLIQ.SameElementInsertedResult.OK)
                        {
                            sameKeyInserted = true;
                            break;
                        }

                    } while (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager[ElvoTor.AllGemein.Resources.ExceptionMessages.ExceptionMessages.INFO_INSERTED_KEYS_DIFFERENT_RETRY]) == ElvoTor.Managers.MessageDialogs.Types.MessageDialogButtonType.Retry);

                    if (!sameKeyInserted)
                    {
                        return;
                    }

                    result = authenticationActions.AuthenticateApproverCKey(ElvoTor.CLIQApi.Types.CLIQAPIPDPort.Key);

                    if (result != ElvoTor.CLIQApi.Types.CLIQAPICKeyAuthenticationResult.Authenticated)
                    {
                        return;
                    }

                    if (MessageDialogManager.ShowInformation_Cancel_OK(string.Format(LanguageManager[ElvoTor.AllGemein.Resources.ExceptionMessages.ExceptionMessages.INFO_INSERT_CKEY], 2)) != ElvoTor.Managers.MessageDialogs.Types.MessageDialogButtonType.OK)
                    {
                        return;
                    }

                    if (!ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.ICLIQAPIActions>().CheckIfElectronicKeyInserted(ElvoTor.CLIQApi.Types.CLIQAPIPDPort.Key, electronicKey, false))
                    {
                        return;
                    }
                }

                // As in the remote branch, the options dialog counts as cancelled when no
                // AuditTrailOptionsParameter exists after it closes.
                ElvoTor.Views.AuditTrail.ViewSelectAuditTrailOptions auditTrailOptionsView = ViewManager.ShowViewDialog<ElvoTor.Views.AuditTrail.ViewSelectAuditTrailOptions>("Views/AuditTrail/ViewSelectAuditTrailOptions.xaml");

                if (!ParameterManager.ExistsParameter<ElvoTor.Parameters.AuditTrail.AuditTrailOptionsParameter>())
                {
                    return;
                }

                parameter = ParameterManager.GetParameter<ElvoTor.Parameters.AuditTrail.AuditTrailOptionsParameter>();

                // Both the system key and indirect access to the key are authenticated again right
                // before reading. This time the system key call passes false, unlike the call at
                // the start.
                if (authenticationActions.AuthenticateCurrentCKey(ElvoTor.CLIQApi.Types.CLIQAPIPDPort.SystemKey, false) != ElvoTor.CLIQApi.Types.CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    return;
                }

                if (authenticationActions.AuthenticateIndirect(ElvoTor.CLIQApi.Types.CLIQAPIPDPort.Key, true) != ElvoTor.CLIQApi.Types.CLIQAPIIndirectAuthenticationResult.Authenticated)
                {
                    return;
                }

                // The filter is chosen by the flags in this order, so if more than one flag is
                // true, the later one replaces the earlier filter. If none is set, null is passed
                // to the read.
                ElvoTor.Types.AuditTrail.AuditTrailFilterInformation auditTrailFilterInformation = null;

                if (parameter.Complete)
                {
                    auditTrailFilterInformation = new ElvoTor.Types.AuditTrail.AuditTrailFilterInformation();
                }

                if (parameter.SpecificLines)
                {
                    // A filter of specific lines is built from AuditEventNumber alone.
                    auditTrailFilterInformation = new ElvoTor.Types.AuditTrail.AuditTrailFilterInformation(parameter.AuditEventNumber);
                }

                if (parameter.SpecificDates)
                {
                    auditTrailFilterInformation = new ElvoTor.Types.AuditTrail.AuditTrailFilterInformation(parameter.StartDate, parameter.EndDate);
                }


                // The read runs through the progress view as a lambda that calls the two-argument
                // ReadAuditTrail overload. The lambda captures the key and the filter chosen
                // above.
                ProgressViewActions.ShowProgressView(ElvoTor.UIModel.ViewProgressTasks.ViewProgressTaskIDs.ReadKeyAuditTrail, LanguageManager[ElvoTor.AllGemein.Resources.ExceptionMessages.ExceptionMessages.OPERATION_READ_KEY_AUDIT_TRAIL], true, LanguageManager[ElvoTor.AllGemein.Resources.ExceptionMessages.ExceptionMessages.INFO_READ_AUDIT_TRAIL], () => ReadAuditTrail(electronicKey, auditTrailFilterInformation));

                // The read counts as successful only if a ReadKeyAuditTrailSuccessParameter exists
                // afterwards. Without it, the audit trail view is not opened.
                if (!ParameterManager.ExistsParameter<ElvoTor.Parameters.AuditTrail.ReadKeyAuditTrailSuccessParameter>())
                {
                    return;
                }
                
                var readKeyAuditTrailSuccessParameter = ParameterManager.GetParameter<ElvoTor.Parameters.AuditTrail.ReadKeyAuditTrailSuccessParameter>();

                // The chosen options are added to ParameterManager before ViewAuditTrail is
                // called. Its ExistsParameter check then finds them and skips its own options
                // dialog.
                ParameterManager.AddParameter(parameter);
                ViewAuditTrail(electronicKey);
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported with one general audit trail read error,
                // whatever step threw it.
                LogManager.LogException(ex);
                MessageDialogManager.ShowInformation(LanguageManager[ElvoTor.AllGemein.Resources.ExceptionMessages.ExceptionMessages.ERROR_READ_AUDIT_TRAIL]);
            }
        }

        /// <summary>
        /// Shows the audit trail list for a key. It reuses options already stored in
        /// ParameterManager, for example those added by ReadAuditTrail, and asks for new ones only
        /// when none exist.
        /// </summary>
        public void ViewAuditTrail(ElvoTor.DataModel.ElectronicKey electronicKey)
        {
            ElvoTor.Parameters.AuditTrail.AuditTrailOptionsParameter auditTrailOptionsParameter = new ElvoTor.Parameters.AuditTrail.AuditTrailOptionsParameter();

            // If no options are stored, the options dialog is shown. If the user leaves it without
            // options, no list is opened.
            if (!ParameterManager.ExistsParameter<ElvoTor.Parameters.AuditTrail.AuditTrailOptionsParameter>())
            {
                LogManager.LogTechnical("Auditrail filter options has not been set yet, show view dialog.");
                ElvoTor.Views.AuditTrail.ViewSelectAuditTrailOptions viewSelectAuditTrailOptions = ViewManager.ShowViewDialog<ElvoTor.Views.AuditTrail.ViewSelectAuditTrailOptions>("Views/AuditTrail/ViewSelectAuditTrailOptions.xaml");

                if (!ParameterManager.ExistsParameter<ElvoTor.Parameters.AuditTrail.AuditTrailOptionsParameter>())
                {
                    return;
                }
            }

            // The key is handed to the list view through a KeyAuditTrailKeyParameter, which must
            // be added before the dialog is shown.
            ParameterManager.AddParameter(new ElvoTor.Parameters.Keys.KeyAuditTrailKeyParameter(electronicKey));
            ViewKeyAuditTrailList viewKeyAuditTrailList = ViewManager.ShowViewDialog<ElvoTor.Views.AuditTrail.ViewKeyAuditTrailList>("Views/AuditTrail/ViewKeyAuditTrailList.xaml");
        }
    }
}
