/*
 * Extends the controller actions with certificate renewal, revalidated-key confirmation, job
 * deletion on the controller, audit requests and a controller read over the selected jobs. Each
 * method resolves its services through ServiceLocator and logs its steps remotely.
 * RequestReadController uses DeleteJobsFromControllerAsync to clear linked jobs from the
 * controller. It then resets those jobs and their child jobs to Pending inside one database
 * transaction. The connection-status timer and the lockchart key detector stay paused throughout,
 * and both paths resume them.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Base;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Messages.Jobs;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Messages.Remote;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Transactions;

namespace ElvoTor.Actions
{
    public partial class ControllerActions : ActionsBase, IControllerActions
    {
        #region Methods

        /// <summary>
        /// Returns false instead of throwing: any exception from the service is caught and logged
        /// with a fixed message, without the exception's details. The CheckCertificates progress
        /// view is closed on both paths.
        /// </summary>
        public async Task<bool> RenewCertificateIfNeeded()
        {
            var progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
            var controllersService = ServiceLocator.Current.GetService<IControllersService>();
            try
            {
                await controllersService.RenewCertificatesIfNeeded();
                progressViewActions.CloseViewProgress(ViewProgressTaskIDs.CheckCertificates);
                return true;
            }
            catch
            {
                this.LogManager.LogRemote("An error has occurred while renewing certificates");
                progressViewActions.CloseViewProgress(ViewProgressTaskIDs.CheckCertificates);
                return false;
            }
        }

        /// <summary>
        /// Returns true only when the response reports IsOK; any other status yields false. The
        /// status code is logged either way.
        /// </summary>
        public async Task<bool> ConfirmRevalidatedKeys(string Controller) 
        {
            var controllersService = ServiceLocator.Current.GetService<IControllersService>();
            this.LogManager.LogRemote("Confirming Revalidated Keys");
            var response = await controllersService.ConfirmRevalidatedKeysAsync(Controller);
            this.LogManager.LogRemote($"Results from request employee key list: {response.StatusCode}");
            if (response.IsOK())
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Returns the result's Data as it comes back, whatever its status code. The caller treats
        /// it as the IDs of jobs the controller actually deleted. A null jobIds list throws at the
        /// first log call.
        /// </summary>
        public async Task<List<int>> DeleteJobsFromControllerAsync(List<int> jobIds)
        {
            this.LogManager.LogRemote($"Deleting Jobs From Controller: Jobs: {jobIds.Count}");
            var controllersService = ServiceLocator.Current.GetService<IControllersService>();
            var controller = controllersService.GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);
            var restManagementResult = await controllersService.DeleteJobsFromController(jobIds);
            this.LogManager.LogRemote($"Results from request employee key list: {restManagementResult.StatusCode}");
            return restManagementResult.Data;
        }

        /// <summary>
        /// The key is looked up in the current system by its ID. A null ToDate on its latest audit
        /// trail becomes DateTime.MinValue, the earliest DateTime, before it is handed to
        /// GetElectronicKeyAuditTrail, whose result is returned directly.
        /// </summary>
        public async Task<bool> GetControllerAudits(int idElectronicKey)
        {
            LogManager.LogRemote($"Requesting Controller Audits");
            var controllersService = ServiceLocator.Current.GetService<IControllersService>();
            var ElectronicKey = ServiceLocator.Current.GetService<IElectronicKeysService>();
            var audit = ServiceLocator.Current.GetService<IAuditTrailKeysTransceiver>();
            var ParentElectronicKey = ElectronicKey.GetElectronicKeyByID(ProgramContext.Current.System.CurrentSystem.ID, idElectronicKey);
            DateTime LatestAuditTrail = audit.GetLatestAuditTrailDatetimeByKey(ParentElectronicKey.IDSystem, idElectronicKey).ToDate ?? DateTime.MinValue;
            return GetElectronicKeyAuditTrail(ParentElectronicKey, LatestAuditTrail);
        }

        /// <summary>
        /// async void, so callers cannot await this method or see its exceptions; any failure is
        /// logged and shown by the catch after the timer and detector are resumed.
        /// </summary>
        public async void RequestReadController(ObservableCollection<Job> selectedJobs)
        {
            // The timer pause is sent, but the detector pause goes through Process. The two pauses
            // must come before any job work, because both exit paths resume them.
            IDynamicKeyJobsService dynamicKeyJobsService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();
            try
            {
                MessageManager.Send(new PauseConnectionStatusTimerRequestMessage());
                MessageManager.Process(new PauseLockchartKeyDetectorRequestMessage());

                int count = selectedJobs.Count;
                List<Job> myjobs = new List<Job>();
                List<int> skipJob = new List<int>();

                // Gathers every dynamic-key job of each selected job's electronic key. It leaves
                // out ReadAuditTrail jobs whose key has AutomaticAT set. If two selected jobs
                // share a key, that key's jobs are added twice.
                for (int i = 0; i < count; i++)
                {
                    var dkey = selectedJobs[i];
                    var jobs = dynamicKeyJobsService.GetDynamicKeyJobsByDynamicKey(dkey.ElectronicKey);
                    int countInternal = jobs.Count;
                    for (int j = 0; j < countInternal; j++)
                    {
                        if (jobs[j].Reason == JobReason.ReadAuditTrail)
                        {
                            if (jobs[j].ElectronicKey.AutomaticAT)
                            {
                                continue;
                            }
                        }
                        myjobs.Add(jobs[j]);
                    }
                }
                count = myjobs.Count;

                // Every status update below commits only when Complete is reached. An exception
                // before that disposes the scope uncompleted, so no reset is kept. The await on
                // the controller deletion also happens inside this scope.
                using (TransactionScope transactionScope = DatabaseManager.GenerateAsyncTransactionScope())
                {
                    // Only jobs already SentToController that carry linked jobs are asked to be
                    // deleted. For example, job 7 (SentToController, LinkedJobs "12,15") is
                    // listed, while job 8 (Pending, LinkedJobs "20") is not.
                    for (int i = 0; i < count; i++)
                    {
                        var job = myjobs[i];
                        if (job.Status == JobStatus.SentToController)
                        {
                            if (!string.IsNullOrEmpty(job.LinkedJobs))
                            {
                                skipJob.Add(job.ID);
                            }
                        }
                    }
                    if (skipJob.Count > 0)
                    {
                        // Resolved through the service locator rather than called on this
                        // instance. Only the IDs it returns are reset, so a job the controller did
                        // not delete keeps its status.
                        var ids = await ServiceLocator.Current.GetService<IControllerActions>().DeleteJobsFromControllerAsync(skipJob);
                        for (int k = 0; k < ids.Count; k++)
                        {
                            // Scans all of myjobs for each returned ID. With ids [7], job 7 goes
                            // back to Pending, then jobs 12 and 15 are examined.
                            foreach (var job in myjobs)
                            {
                                if (job.ID == ids[k])
                                {
                                    if (job.Status == JobStatus.SentToController)
                                    {
                                        job.Status = JobStatus.Pending;
                                        dynamicKeyJobsService.UpdateDynamicJob(job);
                                    }
                                    // LinkedJobs holds child job IDs separated by ",", e.g.
                                    // "12,15" resets jobs 12 and 15; a non-numeric entry is
                                    // skipped, so the resets of the deleted jobs still commit.
                                    var linkedIds = job.LinkedJobs.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                                    int idscount = linkedIds.Length;
                                    for (int j = 0; j < idscount; j++)
                                    {
                                        int childid;
                                        if (!int.TryParse(linkedIds[j], out childid))
                                        {
                                            continue;
                                        }
                                        // Children are fetched within the parent's system. A
                                        // missing child is skipped, and only a child still
                                        // SentToController is reset, so children in other states
                                        // keep their status.
                                        var childjob = dynamicKeyJobsService.GetDynamicKeyJobByID(job.IDSystem, childid);
                                        if (childjob != null)
                                        {
                                            if (childjob.Status == JobStatus.SentToController)
                                            {
                                                childjob.Status = JobStatus.Pending;
                                                dynamicKeyJobsService.UpdateDynamicJob(childjob);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    transactionScope.Complete();
                }

                // Success path: it refreshes both the lockchart and the job list before resuming
                // the timer and detector and showing the localized confirmation.
                MessageManager.Send(new RefreshLockchartRequestMessage());
                MessageManager.Send(new RefreshJobListRequestMessage());
                MessageManager.Send(new ResumeConnectionStatusTimerRequestMessage());
                MessageManager.Send(new ResumeLockchartKeyDetectorRequestMessage());

                MessageDialogManager.ShowInformation(LanguageManager["JobsSentToController"]);
            }
            catch (Exception ex)
            {
                // Failure path: it refreshes only the job list, not the lockchart. It still
                // resumes the timer and detector so neither stays paused, then shows the
                // exception's message to the user.
                this.LogManager.LogRemote($"An error has occurred while requesting controller read: {ex}");
                MessageManager.Send(new RefreshJobListRequestMessage());
                MessageManager.Send(new ResumeConnectionStatusTimerRequestMessage());
                MessageManager.Send(new ResumeLockchartKeyDetectorRequestMessage());
                MessageDialogManager.ShowInformation(ex.Message);
            }
        }

        #endregion Methods
    }
}
