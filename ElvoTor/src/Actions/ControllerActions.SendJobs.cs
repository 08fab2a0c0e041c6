/*
 * Sends pending dynamic key jobs to the current system's controller. SendJobsToControllerAsync
 * pauses the connection status timer and the lockchart key detector, opens a progress view that
 * runs InternalSendJobsToControllerAsync, and then resumes both. The private method goes through
 * the given jobs key by key and gathers each key's jobs that are not yet in the controller. It
 * folds them into one representative job per key, whose RemoteCommandData holds an optional
 * open-session command, the job commands and an optional close-session command. The
 * representatives go to the controller in one call. On success, they and the jobs folded into them
 * are marked SentToController and stored, and the lockchart and job list are asked to refresh.
 */
using ElvoTor.Actions;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Messages.Jobs;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Messages.Remote;
using ElvoTor.RestUtils;
using ElvoTor.Services;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils;
using ElvoTor.Utils.Arrays;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using ElvoTor.Utils.Security;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Reflection;

namespace ElvoTor.Actions
{
    public partial class ControllerActions : ActionsBase, IControllerActions
    {
        #region IControllerActions
        /// <summary>
        /// Returns true whenever ShowProgressView returns without throwing, regardless of what the
        /// inner send reported. It returns false only when a TargetInvocationException reaches it.
        /// displayMessages is passed through to the inner method, which decides whether dialogs are
        /// shown.
        /// </summary>
        public async Task<bool> SendJobsToControllerAsync(ObservableCollection<Job> jobs, bool displayMessages)
        {
            try
            {
                // The timer and the key detector stay paused for the whole send and are resumed on
                // both return paths below, so any new exit path must resume them too.
                MessageManager.Send(new PauseConnectionStatusTimerRequestMessage());
                MessageManager.Process(new PauseLockchartKeyDetectorRequestMessage());
                IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                LogManager.LogRemote(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1415360));
                // The send runs inside the progress view as a delegate. The inner method reuses
                // the same task ID to update the view and to close it.
                progressViewActions.ShowProgressView(ViewProgressTaskIDs.SendJobsToController, LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(40996)], false, LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1415435)], () => InternalSendJobsToControllerAsync(jobs, displayMessages), true);
                MessageManager.Send(new ResumeConnectionStatusTimerRequestMessage());
                MessageManager.Send(new ResumeLockchartKeyDetectorRequestMessage());
                return true;
            }
            catch (TargetInvocationException e)
            {
                // Only the inner exception is logged and shown. A CustomException is turned into
                // user text, and other inner exceptions produce no dialog here.
                LogManager.LogException(e.InnerException);
                if (e.InnerException is CustomException)
                {
                    MessageDialogManager.ShowError(((CustomException)e.InnerException).ToUserText());
                }
                MessageManager.Send(new ResumeConnectionStatusTimerRequestMessage());
                MessageManager.Send(new ResumeLockchartKeyDetectorRequestMessage());
                return false;
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Returns true only when the controller service reports an OK result. Any exception is
        /// logged and yields false. This method closes the progress view on every path, not the
        /// caller.
        /// </summary>
        private async Task<bool> InternalSendJobsToControllerAsync(ObservableCollection<Job> jobs, bool displayMessages)
        {
            IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
            try
            {
                IDynamicKeyJobsService jobsService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();
                var cliqAPI = ServiceLocator.Current.GetService<ICLIQAPI>();
                var jobcount = jobs.Count;
                // sendAllowedJobs holds the single representative job per key that is actually
                // transmitted. sentToController holds the jobs folded into a representative, which
                // are only marked as sent after a successful transmission.
                var sendAllowedJobs = new List<Job>();
                var sentToController = new List<Job>();
                // linkedJobsSent holds the IDElement values of permission jobs already sent in
                // this batch, across all keys. processedJobIDs stops a key's jobs from being
                // gathered again when a later entry belongs to the same key.
                var linkedJobsSent = new HashSet<int>();
                var processedJobIDs = new HashSet<int>();

                LogManager.LogRemote(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1415492) + jobcount.ToString() + A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1415515));

                progressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.SendJobsToController, true, false);
                progressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SendJobsToController, 0, jobcount, 0);

                string sendingMessage = LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1415584)];
                string msg = string.Format(sendingMessage, 0, jobcount);

                // The progress counter advances by one for each entry, including entries skipped
                // because their key was already handled.
                for (int i = 0; i < jobcount; i++)
                {
                    msg = string.Format(sendingMessage, i + 1, jobcount);
                    progressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.SendJobsToController, msg, 0, jobcount, i);

                    var currentJob = jobs[i];
                    // For example, with selected jobs A, B and C on one key, A's pass gathers all
                    // of that key's pending jobs. B and C are then skipped here if they were among
                    // those pending jobs.
                    if (processedJobIDs.Contains(currentJob.ID))
                    {
                        continue;
                    }

                    // All of this key's jobs not yet in the controller are fetched, not just
                    // currentJob. They are sorted with CompareJobByDateFrom, and the "last"
                    // schedule, validity and audit trail jobs chosen below are the last in that
                    // order.
                    var pendingJobs = jobsService.GetKeyJobsNotInControllerByKey(currentJob.ElectronicKey, false).ToList();
                    pendingJobs.Sort(this.CompareJobByDateFrom);
                    processedJobIDs.UnionWith(pendingJobs.Select(p => p.ID));

                    // ContainsRemotePDJob decides once per key whether a session wrapper is built.
                    // When it is false, the session values keep their defaults (MinValue date,
                    // null keys, null open and close data) and are passed on as such.
                    var openSession = ContainsRemotePDJob(pendingJobs);
                    var openedSession = false;
                    int openSessionCount = 0;
                    var sessionDateTime = DateTime.MinValue;
                    ProtectedBytes sealingKey = null;
                    ProtectedBytes interfaceKey = null;
                    byte[] openSessionData = null;
                    byte[] closeSessionData = null;
                    var remoteCommandsData = new List<byte[]>();
                    Job realJob = null;
                    var hasAuditTrails = false;
                    var localValidityJobs = new List<Job>();
                    var localScheduleJobs = new List<Job>();
                    var localAuditTrailJobs = new List<Job>();
                    // Marks where this key's entries begin in the shared sentToController list, so
                    // that LinkedJobs below only takes this key's jobs.
                    var firstSentToControllerIndex = sentToController.Count;
                    for (int j = 0, jsonCount = pendingJobs.Count; j < jsonCount; j++)
                    {
                        var isAnAuthorization = false;
                        var sendJob = true;
                        // Only Authorizations jobs with reason SetCylinderPermissions count as
                        // authorizations here. Such a job whose IDElement was already sent in this
                        // batch is not sent again.
                        if (pendingJobs[j].Type == JobType.Authorizations)
                        {
                            if (pendingJobs[j].Reason == JobReason.SetCylinderPermissions)
                            {
                                isAnAuthorization = true;
                                if (linkedJobsSent.Contains(pendingJobs[j].IDElement))
                                {
                                    sendJob = false;
                                }
                            }
                        }

                        if (pendingJobs[j].Type == JobType.Validity)
                        {
                            localValidityJobs.Add(pendingJobs[j]);
                        }

                        if (pendingJobs[j].Type == JobType.Schedule)
                        {
                            localScheduleJobs.Add(pendingJobs[j]);
                        }

                        if (pendingJobs[j].Type == JobType.AuditTrail)
                        {
                            localAuditTrailJobs.Add(pendingJobs[j]);
                        }

                        // A folded duplicate is recorded in sentToController, so it is still
                        // marked as sent on success and appears in this key's LinkedJobs.
                        if (!sendJob && isAnAuthorization)
                        {
                            sentToController.Add(pendingJobs[j]);
                        }

                        // The first sent permission job for an IDElement claims it, so later ones
                        // for the same element in this key or in later keys are folded instead of
                        // sent.
                        if (sendJob && isAnAuthorization)
                        {
                            if (pendingJobs[j].Type == JobType.Authorizations)
                            {
                                if (pendingJobs[j].Reason == JobReason.SetCylinderPermissions)
                                {
                                    linkedJobsSent.Add(pendingJobs[j].IDElement);
                                }
                            }
                        }

                        // Each newly sent permission job becomes realJob and the previous one
                        // moves to sentToController. realJob therefore ends up as the last sent
                        // permission job in sorted order, with the earlier ones linked to it.
                        if (sendJob && isAnAuthorization)
                        {
                            if (realJob != null)
                            {
                                sentToController.Add(realJob);
                            }
                            realJob = pendingJobs[j];
                        }

                        // Any job with sendJob still true opens the session, including schedule,
                        // validity and audit trail jobs. The session opens on the first such job
                        // in sorted order, and only once per key.
                        if (sendJob)
                        {
                            if (openSession && !openedSession)
                            {
                                sessionDateTime = DateTime.Now;

                                // With AES, the interface key comes from GetKrm and the sealing
                                // key is 16 random bytes from the key generator.
                                if (cliqAPI.Settings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                                {
                                    interfaceKey = cliqAPI.Groups.GetKrm(ProgramContext.Current.System.CurrentSystem.ID, pendingJobs[j].ElectronicKey.CLIQFCode, pendingJobs[j].ElectronicKey.CLIQGroup, pendingJobs[j].ElectronicKey.CLIQUID);
                                    sealingKey = new ProtectedBytes(new CLIQAPIRandomKeyGenerator().GenerateRandomKey(16));
                                    openSessionData = CLIQAPIRemotePDCommandGenerator.GenerateOpenSessionCommand(interfaceKey, sessionDateTime, sealingKey);
                                }
                                else
                                {
                                    // Otherwise the interface key comes from GetKrm14, and the
                                    // 14-byte sealing key is derived from it instead of being
                                    // random. The key data must hold at least 16 bytes, because
                                    // two 8-byte halves are read from it.
                                    interfaceKey = cliqAPI.Groups.GetKrm14(ProgramContext.Current.System.CurrentSystem.ID, pendingJobs[j].ElectronicKey.CLIQFCode, pendingJobs[j].ElectronicKey.CLIQGroup, pendingJobs[j].ElectronicKey.CLIQUID);
                                    ArrayUtils arrayUtils = new ArrayUtils();

                                    byte[] interfaceRawDataPosition1 = new byte[7];
                                    byte[] interfaceRawDataPosition2 = new byte[7];

                                    byte[] originalInterfaceData = new byte[8];
                                    byte[] originalInterfaceDataPosition2 = new byte[8];

                                    // Bytes 0 to 7 and bytes 8 to 15 of the interface key are
                                    // copied into two separate 8-byte buffers.
                                    arrayUtils.CopyArrayIntoArray(interfaceKey.GetData(), 0, ref originalInterfaceData, 0, 8);
                                    arrayUtils.CopyArrayIntoArray(interfaceKey.GetData(), 8, ref originalInterfaceDataPosition2, 0, 8);

                                    CLIQAPIDESKeyUtils keyUtils = new CLIQAPIDESKeyUtils();
                                    // PermutateDESKey reduces each 8-byte half into a 7-byte
                                    // buffer.
                                    keyUtils.PermutateDESKey(originalInterfaceData, ref interfaceRawDataPosition1);
                                    keyUtils.PermutateDESKey(originalInterfaceDataPosition2, ref interfaceRawDataPosition2);

                                    // Each 7-byte result is reversed and the two are joined. The
                                    // first half fills positions 0 to 6 and the second half fills
                                    // positions 7 to 13, giving 14 bytes.
                                    byte[] reversedIntefaceData = arrayUtils.ReverseArray(interfaceRawDataPosition1);
                                    byte[] reversedIntefaceDataPosition2 = arrayUtils.ReverseArray(interfaceRawDataPosition2);

                                    byte[] keyToConstructor = new byte[14];
                                    arrayUtils.CopyArrayIntoArray(reversedIntefaceData, 0, ref keyToConstructor, 0, 7);
                                    arrayUtils.CopyArrayIntoArray(reversedIntefaceDataPosition2, 0, ref keyToConstructor, 7, 7);

                                    sealingKey = new ProtectedBytes(keyToConstructor);

                                    openSessionData = CLIQAPIRemotePDCommandGenerator.GenerateOpenSessionCommand(interfaceKey, sessionDateTime, sealingKey);
                                }

                                // The count starts at 1 for the open command. It is passed by ref
                                // to GenerateJobCommands, which may change it, and the close
                                // command receives the final value.
                                openSessionCount++;
                                openedSession = true;
                            }
                        }
                        // jobData is reset for each pending job. Commands are generated here only
                        // for sent permission jobs, in sorted order, and they share the session
                        // date, the sealing key and the command counter.
                        List<byte[]> jobData = null;
                        if (sendJob && isAnAuthorization)
                        {
                            jobData = GenerateJobCommands(pendingJobs[j], sessionDateTime, sealingKey, ref openSessionCount);
                        }

                        if (jobData != null)
                        {
                            for (int jsonJobCount = jobData.Count, jj = 0; jj < jsonJobCount; jj++)
                            {
                                remoteCommandsData.Add(jobData[jj]);
                            }
                        }

                        // After the last pending job, only the final schedule, validity and audit
                        // trail job of each list gets commands. These are appended in that order
                        // after the permission commands, and earlier jobs of each type are folded
                        // without commands.
                        if (j + 1 == jsonCount)
                        {
                            if (localScheduleJobs.Count > 0)
                            {
                                jobData = GenerateJobCommands(localScheduleJobs[localScheduleJobs.Count - 1], sessionDateTime, sealingKey, ref openSessionCount);
                                if (jobData != null)
                                {
                                    for (int jsonJobCount = jobData.Count, jj = 0; jj < jsonJobCount; jj++)
                                    {
                                        remoteCommandsData.Add(jobData[jj]);
                                    }
                                }
                            }
                        }

                        if ((j + 1 == jsonCount))
                        {
                            if (localValidityJobs.Count > 0)
                            {
                                jobData = GenerateJobCommands(localValidityJobs[localValidityJobs.Count - 1], sessionDateTime, sealingKey, ref openSessionCount);
                                if (jobData != null)
                                {
                                    for (int jsonJobCount = jobData.Count, jj = 0; jj < jsonJobCount; jj++)
                                    {
                                        remoteCommandsData.Add(jobData[jj]);
                                    }
                                }
                            }
                        }

                        if (j + 1 == jsonCount)
                        {
                            if (localAuditTrailJobs.Count > 0)
                            {
                                // hasAuditTrails is set whenever the key has an audit trail job,
                                // even if GenerateJobCommands returns null for it.
                                hasAuditTrails = true;
                                jobData = GenerateJobCommands(localAuditTrailJobs[localAuditTrailJobs.Count - 1], sessionDateTime, sealingKey, ref openSessionCount);
                                if (jobData != null)
                                {
                                    for (int jsonJobCount = jobData.Count, jj = 0; jj < jsonJobCount; jj++)
                                    {
                                        remoteCommandsData.Add(jobData[jj]);
                                    }
                                }
                            }
                        }

                        if (j + 1 == jsonCount)
                        {
                            if (openSession && openedSession)
                            {
                                // The close command takes the counter as it stands after every
                                // GenerateJobCommands call, so it must be built after all command
                                // generation for the key.
                                closeSessionData = CLIQAPIRemotePDCommandGenerator.GenerateCloseSessionCommand(sessionDateTime, sealingKey, openSessionCount);
                            }
                        }

                        if (j + 1 == jsonCount)
                        {
                            // When the key had no sent permission job, its last pending job in
                            // sorted order becomes the representative. That job may itself be a
                            // schedule, validity or audit trail job, which is why those lists skip
                            // realJob below.
                            if (realJob == null)
                            {
                                realJob = pendingJobs[j];
                            }
                        }

                        if (j + 1 == jsonCount)
                        {
                            // The payload combines the open data, the commands and the close data;
                            // the open and close data are null when no session was opened. JobKey
                            // stays null when there is no sealing key.
                            realJob.RemoteCommandData = BuildCommandPayload(openSessionData, remoteCommandsData, closeSessionData);
                            realJob.JobKey = sealingKey?.GetData();
                            realJob.HasAuditTrails = hasAuditTrails;
                        }

                        // realJob cannot be null here, so each key with pending jobs contributes
                        // exactly one job to sendAllowedJobs.
                        if (j + 1 == jsonCount)
                        {
                            if (realJob != null)
                            {
                                sendAllowedJobs.Add(realJob);
                            }
                            // The remaining schedule, validity and audit trail jobs are folded
                            // into realJob. The reference comparison keeps realJob out of its own
                            // linked list.
                            for (int kk = 0; kk < localValidityJobs.Count; kk++)
                            {
                                if (localValidityJobs[kk] != realJob)
                                {
                                    sentToController.Add(localValidityJobs[kk]);
                                }
                            }

                            for (int ll = 0; ll < localScheduleJobs.Count; ll++)
                            {
                                if (localScheduleJobs[ll] != realJob)
                                {
                                    sentToController.Add(localScheduleJobs[ll]);
                                }
                            }

                            for (int mm = 0; mm < localAuditTrailJobs.Count; mm++)
                            {
                                if (localAuditTrailJobs[mm] != realJob)
                                {
                                    sentToController.Add(localAuditTrailJobs[mm]);
                                }
                            }
                        }

                        if (j + 1 == jsonCount)
                        {
                            // LinkedJobs is a comma-separated list: the representative job's ID
                            // first, then the IDs this key added to sentToController. For
                            // example, with realJob 12 and sent jobs 15 and 18, the list is
                            // "12,15,18". sentToController is shared across all keys, so the jobs
                            // gathered for keys processed earlier in the batch are left out.
                            var id = realJob.ID;
                            var linkedJobsStr = id.ToString();
                            for (int k = firstSentToControllerIndex, linkedJobCount = sentToController.Count(); k < linkedJobCount; k++)
                            {
                                linkedJobsStr = linkedJobsStr + "," + sentToController[k].ID;
                            }
                            realJob.LinkedJobs = linkedJobsStr;
                        }
                    }
                }
                var controllersService = ServiceLocator.Current.GetService<IControllersService>();
                var controller = controllersService.GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);

                LogManager.LogRemote(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1415629));
                // All representatives are sent in one call with the GetConfigurationAACode value
                // and the current system number. No job status changes before this call returns.
                var result = await controllersService.SendJobsToController(ServiceLocator.Current.GetService<IConfigurationService>().GetConfigurationAACode(), ProgramContext.Current.System.CurrentSystem.SystemNumber, sendAllowedJobs);
                LogManager.LogRemote(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1415682) + result.StatusCode.ToString());

                // On success, both the transmitted representatives and the folded jobs get status
                // SentToController and are stored through UpdateDynamicJob.
                if (result.IsOK())
                {
                    for (int ii = 0; ii < sendAllowedJobs.Count; ii++)
                    {
                        sendAllowedJobs[ii].Status = JobStatus.SentToController;
                        jobsService.UpdateDynamicJob(sendAllowedJobs[ii]);
                    }

                    for (int ii = 0; ii < sentToController.Count; ii++)
                    {
                        sentToController[ii].Status = JobStatus.SentToController;
                        jobsService.UpdateDynamicJob(sentToController[ii]);
                    }

                    MessageManager.Send(new RefreshLockchartRequestMessage());
                    MessageManager.Send(new RefreshJobListRequestMessage());

                    progressViewActions.CloseViewProgress(ViewProgressTaskIDs.SendJobsToController);
                    if (displayMessages) {
                        MessageDialogManager.ShowInformation(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1377946)]);
                    }
                    return true;
                }

                // A non-OK result leaves every job's status unchanged and returns false.
                progressViewActions.CloseViewProgress(ViewProgressTaskIDs.SendJobsToController);
                if (displayMessages) { 
                    MessageDialogManager.ShowInformation(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1412760)]);
                }
                return false;
            }
            catch (Exception e)
            {
                // Any exception, whether from gathering, from the controller call or from the
                // status updates, ends here. Jobs already updated before the failure keep their
                // new status.
                LogManager.LogException(e);
                progressViewActions.CloseViewProgress(ViewProgressTaskIDs.SendJobsToController);
                if (displayMessages)
                {
                    MessageDialogManager.ShowError(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1415757)]);
                }
                return false;
            }
        }
        #endregion
    }
}
