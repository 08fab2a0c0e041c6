/*
 * Manages jobs, which are planned changes for cylinders, dynamic keys and replacement (LOT) keys,
 * across their whole life. Jobs are created with IDs taken from the system counters and grouped
 * into summary rows for display. Cylinder jobs are written to a CKey as CLIQ tasks, read back once
 * the key has visited the cylinders, and can be deleted. Each public entry point first checks that
 * a key is inserted and authenticated. It then runs a private *Process method through
 * ProgressViewActions.ShowProgressView; that method stores a result parameter in ParameterManager,
 * and the entry point looks for it after ShowProgressView returns to decide which summary, report
 * or error to show. The send process moves cylinder jobs from Planned to Pending and stores one
 * CKeyTask record (a task mark) per task written, and the receive processes need those records to
 * find and judge each job's tasks.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.Context;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel;
using ElvoTor.Messages.Jobs;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Services.Interfaces;
using ElvoTor.Managers;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.CKeyTasks;
using ElvoTor.Types.Lockchart;
using ElvoTor.Parameters.Jobs;
using ElvoTor.UIModel.Cylinders;
using ElvoTor.UIModel.CKeyTasks;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Types.CKeys;
using ElvoTor.Utils.Jobs.JobTaskGenerators;
using ElvoTor.Utils.Jobs.JobProcessors;
using ElvoTor.Utils.Jobs.JobRemovers;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.DataModel.SubModel.Accesses;
using System.Transactions;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Holds no job data of its own: its only instance state is the four lazily created helpers
    /// below, so every public call reads current jobs, keys and cylinders from the services at the
    /// time it runs.
    /// </summary>
    public class JobActions : ActionsBase, IJobActions
    {
        #region private fields

        /// <summary>
        /// Backing field for ProgressViewActions; stays null until the property is first read, and
        /// each process method reports progress and closes its view through that property.
        /// </summary>
        private IProgressViewActions _progressViewActions = null;
        /// <summary>
        /// JobTaskGenerator and JobProcessor are built with new rather than resolved from
        /// ServiceLocator, and each is then reused for the life of this instance.
        /// </summary>
        private JobTaskGenerator _jobTaskGenerator = null;
        private JobProcessor _jobProcessor = null;
        private ICKeysService _cKeyService = null;

        #endregion

        #region constructors

        /// <summary>
        /// This constructor resolves no services; every dependency is fetched on first use through
        /// the properties below or by ServiceLocator.Current inside each method.
        /// </summary>
        public JobActions() : base() { }

        #endregion

        #region private properties

        /// <summary>
        /// Resolved from ServiceLocator on first access and cached, so later calls within the same
        /// instance talk to the same progress view service.
        /// </summary>
        private IProgressViewActions ProgressViewActions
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
        /// Used only by CheckForGroupSIDWrong; other methods in this class that need ICKeysService
        /// resolve it from ServiceLocator at the point of use.
        /// </summary>
        private ICKeysService CKeyService
        {
            get
            {
                if (_cKeyService == null)
                {
                    _cKeyService = ServiceLocator.Current.GetService<ICKeysService>();
                }

                return _cKeyService;
            }
        }

        /// <summary>
        /// Used by GenerateCylinderTasks to expand each job into the list of CKeyTaskInformation
        /// items that the send process later writes to the key.
        /// </summary>
        private JobTaskGenerator JobTaskGenerator
        {
            get
            {
                if (_jobTaskGenerator == null)
                {
                    _jobTaskGenerator = new JobTaskGenerator();
                }

                return _jobTaskGenerator;
            }
        }

        /// <summary>
        /// Used by ReceiveCylinderTasksFromCKeyProcess to apply a job whose tasks all read back as
        /// executed; the replacement-key path uses a JobProcessorLOTJob created on each call.
        /// </summary>
        private JobProcessor JobProcessor
        {
            get
            {
                if (_jobProcessor == null)
                {
                    _jobProcessor = new JobProcessor();
                }

                return _jobProcessor;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Removes every planned job of one cylinder on both sides, one JobRemover call per job, in
        /// the order of side A then side B. It opens no transaction and progress view and sends no
        /// refresh messages, so the caller must refresh any views itself.
        /// </summary>
        public void DeletePlannedJobsForCylinder(Cylinder cylinder)
        {
            ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();

            JobRemover jobRemover = new JobRemover();
            // The side B jobs are appended to the collection returned for side A, so one loop
            // below covers both sides.
            ObservableCollection<Job> plannedJobs = cylinderJobsService.GetPlannedJobsByCylinder(cylinder, LockchartAccessSide.A);
            ObservableCollection<Job> plannedJobsB = cylinderJobsService.GetPlannedJobsByCylinder(cylinder, LockchartAccessSide.B);
            int numJobsB = plannedJobsB.Count;
            for (int i = 0; i < numJobsB; i++)
            {
                plannedJobs.Add(plannedJobsB[i]);
            }
            int numJobs = plannedJobs.Count;

            string deleteJobsProgressViewMessage = LanguageManager[StringResourcesKey.TASK_DELETING_FILE_CYLINDER_TASK];

            for (int i = 0; i < numJobs; i++)
            {
                Job job = plannedJobs[i];

                // Each job is removed as it is reached; if a removal throws, the jobs after it in
                // the combined list are not removed.
                jobRemover.RemoveCylinderJob(job);
            }
        }

        /// <summary>
        /// Builds the cylinder job list: one row per combination of cylinder ID, side and status,
        /// with TaskQty holding how many jobs fell into that row. The rows are then sorted by
        /// IDElement, and planned rows the authenticated key may not program are marked NotAllowed.
        /// For example, three Planned jobs and one Pending job for cylinder 7 side A give two rows,
        /// with TaskQty 3 and 1.
        /// </summary>
        public ObservableCollection<Job> GetCylinderJobsBySystem(int idSystem)
        {
            ObservableCollection<Job> filteredJobs = new ObservableCollection<Job>();
            ObservableCollection<Job> groupedJobs = new ObservableCollection<Job>();
            ObservableCollection<Job> jobs = ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJobsBySystem(idSystem);

            List<JobListCylinderItem> cylinderJobs = new List<JobListCylinderItem>();

            int numJobs = jobs.Count;
            for (int i = 0; i < numJobs; i++)
            {
                Job job = jobs[i];

                // The item holds the grouping key (cylinder, side, status) together with the job
                // that first produced it.
                JobListCylinderItem jobListCylinderItem = new JobListCylinderItem(job.Cylinder, job.CylinderSide, job.Status, job);
                // The first job seen for a key becomes the row, and each later job with the same
                // key only adds to that row's TaskQty.
                Job duplicateJob = GetDuplicateJob(cylinderJobs, jobListCylinderItem);
                if (duplicateJob != null)
                {
                    // The shared Job objects are changed in place, so TaskQty also
                    // changes on the jobs the service returned.
                    duplicateJob.TaskQty++;
                }
                else
                {
                    cylinderJobs.Add(jobListCylinderItem);
                    // The count restarts at 1 for each new row, so a TaskQty already stored on the
                    // job object does not carry into this grouping.
                    job.TaskQty = 1;
                    groupedJobs.Add(job);
                }
            }

            // Ordenar por ID
            List<Job> pepe = groupedJobs.OrderBy(i => i.IDElement).ToList();

            // Comprobar si hay planificadas tareas que tengan un cilindro que no pertenezca a la llave lógica activa
            foreach (Job job in pepe)
            {
                // A row's status can only change here from Planned to NotAllowed; rows in any
                // other status are passed through as they are.
                JobStatus jobStatus = job.Status;

                if (jobStatus == JobStatus.Planned)
                {
                    // A Master key never turns a row to NotAllowed; for any other key, the row is
                    // blocked when its access matrix holds CKeyOFF at the cylinder's AccessesIndex
                    // on the job's side.
                    if (ProgramContext.Current.Authentication.AuthenticatedCKey.Type != CKeyType.Master)
                    {
                        if (ProgramContext.Current.Authentication.CKeyAccesses.GetAccess(job.Cylinder.AccessesIndex, job.CylinderSide) == AccessType.CKeyOFF)
                        {
                            jobStatus = JobStatus.NotAllowed;
                        }
                    }
                }

                // When the status changes, a clone takes the new status, so the job the service
                // returned keeps Planned; rows whose status is unchanged are returned as the same
                // objects.
                Job filteredJob = jobStatus != job.Status ? job.CloneEntity() : job;
                filteredJob.Status = jobStatus;
                filteredJobs.Add(filteredJob);
            }

            return filteredJobs;
        }

        /// <summary>
        /// Groups dynamic key jobs by IDElement and status into cloned rows, so the counts are
        /// never written back to the service's jobs. Read-audit-trail jobs of keys with AutomaticAT
        /// set are skipped before grouping. For example, two Pending jobs and one SentToController
        /// job of the same key give two rows.
        /// </summary>
        public ObservableCollection<Job> GetDynamicKeyJobsBySystem(int idSystem)
        {
            ObservableCollection<Job> dynamicKeyJobs = new ObservableCollection<Job>();

            ObservableCollection<Job> jobs = ServiceLocator.Current.GetService<IDynamicKeyJobsService>().GetDynamicKeyJobsBySystem(idSystem);
            foreach (Job job in jobs)
            {
                bool isNewIDElement = true;

                // Cilindros de uso único preprogramados: no aparecen en la ventana principal
                if (job.Reason == JobReason.ReadAuditTrail)
                {
                    if (job.ElectronicKey.AutomaticAT)
                        continue;
                }

                // At most one existing row can match, because a row is only added when no earlier
                // row had the same IDElement and status.
                foreach (Job dk in dynamicKeyJobs)
                {
                    if (job.IDElement == dk.IDElement)
                    {
                        if (job.Status == dk.Status)  // Solo si tienen el mismo status
                        {
                            isNewIDElement = false;
                            dk.TaskQty++;
                        }
                    }
                }

                // The clone becomes the row, and later matches raise its TaskQty from whatever
                // value was cloned from this job.
                if (isNewIDElement)
                {
                    dynamicKeyJobs.Add(job.CloneEntity());
                }
            }

            return dynamicKeyJobs;
        }

        /// <summary>
        /// Groups replacement-key jobs only by IDCKey, which CreateLOTJob fills with the
        /// replacement key's ID; element and status are ignored. For example, four jobs with IDCKey
        /// 12 and two with IDCKey 15 give two cloned rows, whose TaskQty is raised by 3 and by 1
        /// respectively.
        /// </summary>
        public ObservableCollection<Job> GetLOTJobsBySystem(int idSystem)
        {
            ObservableCollection<Job> lotJobs = new ObservableCollection<Job>();

            ObservableCollection<Job> jobs = ServiceLocator.Current.GetService<ILOTJobsService>().GetLOTJobsBySystem(idSystem);
            foreach (Job job in jobs)
            {
                bool isNewIDElement = true;

                foreach (Job dk in lotJobs)
                {
                    if (job.IDCKey == dk.IDCKey)
                    {
                        isNewIDElement = false;
                        dk.TaskQty++;
                    }
                }

                if (isNewIDElement)
                {
                    // Only the first job of each IDCKey is cloned; the others only add to that
                    // clone's TaskQty.
                    lotJobs.Add(job.CloneEntity());
                }
            }

            return lotJobs;
        }

        /// <summary>
        /// Returns true as soon as one job of the system is Pending, which is the status
        /// SendCylinderTasksToCKeyProcess gives a job once all its tasks were written to a key; an
        /// empty list gives false.
        /// </summary>
        public bool AreThereCylinderJobsPending(int idSystem)
        {
            ObservableCollection<Job> jobs = ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJobsBySystem(idSystem);

            foreach (Job job in jobs)
            {
                if (job.Status == JobStatus.Pending)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Counts every dynamic key job in any status, including the AutomaticAT audit-trail jobs
        /// that GetDynamicKeyJobsBySystem leaves out of its rows.
        /// </summary>
        public bool AreThereDynamicKeyJobs(int idSystem)
        {
            ObservableCollection<Job> jobs = ServiceLocator.Current.GetService<IDynamicKeyJobsService>().GetDynamicKeyJobsBySystem(idSystem);

            if (jobs.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Convenience overload for jobs that carry no extra data; ExtraData is stored as null.
        /// </summary>
        public void CreateCylinderJob(Cylinder cylinder, JobType jobType, JobReason reason, int idAuxElement, LockchartAccessSide cylinderSide)
        {
            this.CreateCylinderJob(cylinder, jobType, reason, idAuxElement, cylinderSide, null);
        }

        /// <summary>
        /// Creates one Planned cylinder job; it stays local until SendCylinderTasksToCKeyProcess
        /// writes its tasks to a key and moves it to Pending.
        /// </summary>
        public void CreateCylinderJob(Cylinder cylinder, JobType jobType, JobReason reason, int idAuxElement, LockchartAccessSide cylinderSide, Byte[] extraData)
        {
            ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();
            ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();

            // The new ID is taken from the system counters of the cylinder's own system, and
            // UpdateSystemCounters is called before the job is stored.
            int newIDJob = systemCountersService.GetNextIDJob(cylinder.IDSystem);
            systemCountersService.UpdateSystemCounters();

            Job job = new Job();
            job.ID = newIDJob;
            job.IDSystem = cylinder.IDSystem;
            job.ElementType = JobElement.Cylinder;
            job.IDElement = cylinder.ID;
            job.CreationDateTime = DateTime.Now;
            job.Status = JobStatus.Planned;
            job.Type = jobType;
            job.Reason = reason;
            job.IDAuxElement = idAuxElement;
            job.CylinderSide = cylinderSide;
            job.ExtraData = extraData;

            cylinderJobsService.CreateCylinderJob(job);

            // Broadcast after every creation so that job notification views pick up the new job.
            MessageManager.Process<RefreshJobNotificationsMessage>(new RefreshJobNotificationsMessage());
        }

        /// <summary>
        /// Wrapper that passes no extra data; the caller supplies the side and auxiliary element.
        /// </summary>
        public void CreateDynamicKeyAccessesJob(ElectronicKey dynamicKey, JobType jobType, JobReason reason, int idAuxElement, LockchartAccessSide cylinderSide)
        {
            this.CreateDynamicKeyJob(dynamicKey, jobType, reason, idAuxElement, cylinderSide, null);
        }

        /// <summary>
        /// This wrapper and the two after it make the same call, with idAuxElement 0 and side None;
        /// only the jobType, reason and extraData chosen by the caller set them apart.
        /// </summary>
        public void CreateElectronicKeyReadAuditTrailJob(ElectronicKey dynamicKey, JobType jobType, JobReason reason, Byte[] extraData)
        {
            this.CreateDynamicKeyJob(dynamicKey, jobType, reason, 0, LockchartAccessSide.None, extraData);
        }

        public void CreateElectronicKeyUpdateValidityJob(ElectronicKey electronicKey, JobType jobType, JobReason reason, Byte[] extraData)
        {
            this.CreateDynamicKeyJob(electronicKey, jobType, reason, 0, LockchartAccessSide.None, extraData);
        }

        public void CreateElectronicKeyUpdateScheduleJob(ElectronicKey electronicKey, JobType jobType, JobReason reason, Byte[] extraData)
        {
            this.CreateDynamicKeyJob(electronicKey, jobType, reason, 0, LockchartAccessSide.None, extraData);
        }

        /// <summary>
        /// Same steps as CreateCylinderJob, but the job is marked as a DynamicKey element and
        /// starts directly as Pending, with no Planned stage.
        /// </summary>
        public void CreateDynamicKeyJob(ElectronicKey dynamicKey, JobType jobType, JobReason reason, int idAuxElement, LockchartAccessSide cylinderSide, Byte[] extraData)
        {
            ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();
            IDynamicKeyJobsService dynamicKeyJobsService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();

            int newIDJob = systemCountersService.GetNextIDJob(dynamicKey.IDSystem);
            systemCountersService.UpdateSystemCounters();

            Job job = new Job();
            job.ID = newIDJob;
            job.IDSystem = dynamicKey.IDSystem;
            job.ElementType = JobElement.DynamicKey;
            job.IDElement = dynamicKey.ID;
            job.CreationDateTime = DateTime.Now;
            job.Status = JobStatus.Pending;
            job.Type = jobType;
            job.Reason = reason;
            job.IDAuxElement = idAuxElement;
            job.CylinderSide = cylinderSide;
            job.ExtraData = extraData;

            dynamicKeyJobsService.CreateDynamicKeyJob(job);

            MessageManager.Process<RefreshJobNotificationsMessage>(new RefreshJobNotificationsMessage());
        }

        /// <summary>
        /// Creates a ReplacementKey job and returns its new ID to the caller. IDElement holds the
        /// electronic key's ID, while IDCKey holds idReplacementKey, the value that
        /// GetLOTJobsBySystem groups by. No extra data is ever stored.
        /// </summary>
        public int CreateLOTJob(ElectronicKey electronicKey, JobType jobType, JobReason reason, int idAuxElement, LockchartAccessSide cylinderSide, int idReplacementKey)
        {
            ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();
            ILOTJobsService jobsService = ServiceLocator.Current.GetService<ILOTJobsService>();

            int newIDJob = systemCountersService.GetNextIDJob(electronicKey.IDSystem);
            systemCountersService.UpdateSystemCounters();

            Job job = new Job();
            job.ID = newIDJob;
            job.IDSystem = electronicKey.IDSystem;
            job.ElementType = JobElement.ReplacementKey;
            job.IDElement = electronicKey.ID;
            job.CreationDateTime = DateTime.Now;
            job.Status = JobStatus.Pending;
            job.Type = jobType;
            job.Reason = reason;
            job.IDAuxElement = idAuxElement;
            job.CylinderSide = cylinderSide;
            job.IDCKey = idReplacementKey;
            job.ExtraData = null;

            jobsService.CreateLOTJob(job);

            MessageManager.Process<RefreshJobNotificationsMessage>(new RefreshJobNotificationsMessage());

            return job.ID;
        }

        /// <summary>
        /// Sends cylinder jobs to a CKey after a series of gates, each of which returns without a
        /// message of its own when it fails: the system key must be inserted and must authenticate,
        /// a key with low diagnostic values needs the user's Yes, and the key must not be in
        /// firmware upgrade mode. The work itself runs in SendCylinderTasksToCKeyProcess under a
        /// progress view. portToSendJobs selects whether tasks go to the system key port or to the
        /// Key port.
        /// </summary>
        public void SendCylinderTasksToCKey(ObservableCollection<Job> summarizedJobs, CLIQAPIPDPort portToSendJobs)
        {
            ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();
            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();

            try
            {
                if (!authenticationActions.IsAuthenticatedCKeyInserted(CLIQAPIPDPort.SystemKey))
                {
                    return;
                }

                CLIQAPICKeyAuthenticationResult authenticationResult =
                    authenticationActions.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false);

                if (authenticationResult != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    return;
                }

                // The value returned by RequestDiagnosticInformation is compared as a version: for
                // example, 2 makes the user confirm, while 3 or more goes straight on. Any answer
                // other than Yes stops the send.
                int versionFirmwareCKey = ServiceLocator.Current.GetService<ICLIQAPI>().Information.RequestDiagnosticInformation(portToSendJobs);
                if (versionFirmwareCKey < 3)
                {
                    if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[StringResourcesKey.TASK_KEY_HAS_NO_DIAG_VALUES_DO_YOU_WISH_CONTINUE]) != MessageDialogButtonType.Yes)
                    {
                        return;
                    }
                }

                CKey authenticatedCKeyEntity = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByID(ProgramContext.Current.Authentication.AuthenticatedCKey.IDSystem, ProgramContext.Current.Authentication.AuthenticatedCKey.ID);
                // If no CKey entity is found for the authenticated key, the upgrade-mode check is
                // skipped and the send goes ahead.
                if (authenticatedCKeyEntity != null)
                {
                    if (authenticatedCKeyEntity.UpgradeCylinderFirmwaresMode)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[StringResourcesKey.PERSONALIZE_KEY_IN_UPGRADE_MODE]);
                        return;
                    }
                }

                // Enviar las tareas

                this.ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.SendTasksToCKey, LanguageManager[StringResourcesKey.MESSAGE_DIALOG_TITLE_INFORMATION], false, LanguageManager[StringResourcesKey.TASK_RETRIEVING_PLANNED_JOBS], () => { this.SendCylinderTasksToCKeyProcess(summarizedJobs, portToSendJobs); }, true);

                // Obtener el resultado del proceso; este sería nulo si no se ha completado el proceso, por tanto, se ha cancelado
                if (ParameterManager.ExistsParameter<SendJobsToCKeyResultParameter>())
                {
                    // Carries the counters and to-do list built by the process; the summary and
                    // report appear only when that list has at least one item, so a run with an
                    // empty list shows neither.
                    SendJobsToCKeyResultParameter sendJobsToCKeyResultParameters = ParameterManager.GetParameter<SendJobsToCKeyResultParameter>();

                    if (sendJobsToCKeyResultParameters.ToDoListItems != null)
                    {
                        if (sendJobsToCKeyResultParameters.ToDoListItems.Count > 0)
                        {
                            // Mostrar resumen
                            this.ShowCylinderTasksToCKeySummary(sendJobsToCKeyResultParameters.JobsSentToCKey, sendJobsToCKeyResultParameters.JobsWithErrors, sendJobsToCKeyResultParameters.JobsDidNotFit, sendJobsToCKeyResultParameters.JobsNotEnoughListSizeLOAK, sendJobsToCKeyResultParameters.JobsNotEnoughListSizeLOUK, sendJobsToCKeyResultParameters.JobsWrongCOptions);

                            // Mostrar informe (si procede)
                            if (ServiceLocator.Current.GetService<IConfigurationService>().GetConfiguration().Other.DisplayToDoList)
                            {
                                // The to-do list holds each cylinder side that received jobs or
                                // was held back for lack of list space; the second argument is
                                // passed as null.
                                ReportManager.GenerateToDoListReport(sendJobsToCKeyResultParameters.ToDoListItems, null);
                            }
                        }
                    }
                }
                else
                {
                    // No parameter means the process did not store a result, so an error dialog is
                    // shown instead of a summary.
                    MessageDialogManager.ShowError(LanguageManager[StringResourcesKey.TASK_SEND_JOBS_PROCESS_NULL]);
                }

                // Both refreshes run whether or not a result was found; this method, unlike the
                // receive and delete paths, does not broadcast RefreshJobNotificationsMessage.
                MessageManager.Send(new RefreshLockchartRequestMessage());
                MessageManager.Send(new RefreshJobListRequestMessage());
            }
            catch (Exception ex)
            {
                // An exception from any gate or from the progress view is logged and then shown
                // with the same text used for a missing result.
                LogManager.LogException(ex);
                MessageDialogManager.ShowInformation(LanguageManager[StringResourcesKey.TASK_SEND_JOBS_PROCESS_NULL]);
            }
        }

        /// <summary>
        /// Reads back the outcome of cylinder tasks from a CKey, using the same insertion,
        /// authentication and upgrade-mode gates as the send path but passing true to the
        /// authentication and skipping the firmware check. Exceptions here are only logged, with no
        /// dialog.
        /// </summary>
        public void ReceiveCylinderTasksFromCKey(CLIQAPIPDPort cLIQAPIPDPort)
        {
            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();

            try
            {
                // Comprobar que la Llave Lógica esté insertada
                if (!authenticationActions.IsAuthenticatedCKeyInserted(CLIQAPIPDPort.SystemKey))
                {
                    return;
                }

                CLIQAPICKeyAuthenticationResult authenticationResult =
                    authenticationActions.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, true);

                if (authenticationResult != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    return;
                }

                CKey authenticatedCKeyEntity = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByID(ProgramContext.Current.Authentication.AuthenticatedCKey.IDSystem, ProgramContext.Current.Authentication.AuthenticatedCKey.ID);
                if (authenticatedCKeyEntity != null)
                {
                    if (authenticatedCKeyEntity.UpgradeCylinderFirmwaresMode)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[StringResourcesKey.PERSONALIZE_KEY_IN_UPGRADE_MODE]);
                        return;
                    }
                }

                // Obtener las tareas
                this.ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.ReceiveTasksFromCKey, LanguageManager[StringResourcesKey.MESSAGE_DIALOG_TITLE_INFORMATION], false, LanguageManager[StringResourcesKey.TASK_GETTING_CKEY_JOBS], () => { this.ReceiveCylinderTasksFromCKeyProcess(cLIQAPIPDPort); }, true);

                // Obtener el resultado del proceso; este sería nulo si no se ha completado el proceso, por tanto, se ha cancelado
                if (ParameterManager.ExistsParameter<ReceiveJobsFromCKeyResultParameter>())
                {
                    // The summary is shown whenever the parameter exists, even when no rows were
                    // received, in which case ShowCylinderTasksFromCKeySummary reports that all
                    // tasks completed.
                    ReceiveJobsFromCKeyResultParameter receiveJobsFromCKeyResultParameter = ParameterManager.GetParameter<ReceiveJobsFromCKeyResultParameter>();
                    // Mostrar resumen
                    ShowCylinderTasksFromCKeySummary(receiveJobsFromCKeyResultParameter.NumTotalJobs, receiveJobsFromCKeyResultParameter.ReceivedJobsListItems);
                    // Mostrar informe (si procede)
                    if (ServiceLocator.Current.GetService<IConfigurationService>().GetConfiguration().Other.DisplayToDoList)
                    {
                        ReportManager.GenerateReceiveJobsListResultReport(receiveJobsFromCKeyResultParameter.ReceivedJobsListItems);
                    }
                }
                else
                {
                    MessageDialogManager.ShowError(LanguageManager[StringResourcesKey.TASK_GET_JOBS_PROCESS_NULL]);
                }

                // Job statuses and cylinder states change while receiving, so the lockchart, the
                // job list and the notifications are all refreshed.
                MessageManager.Process(new RefreshLockchartRequestMessage());
                MessageManager.Process(new RefreshJobListRequestMessage());
                MessageManager.Process<RefreshJobNotificationsMessage>(new RefreshJobNotificationsMessage());
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
            }
        }

        /// <summary>
        /// Reads cylinder task results from a replacement key in the Key port while the system key
        /// stays in its own port. Before any work, the key must be readable, belong to this system,
        /// have a key FCode, be registered, have LOT jobs and pass indirect authentication. After
        /// the process, the key's job status is cleared if it has no jobs left.
        /// </summary>
        public void ReceiveCylinderTasksFromReplacementKey()
        {
            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
            IElectronicKeysService keysService = ServiceLocator.Current.GetService<IElectronicKeysService>();

            try
            {
                if (!authenticationActions.IsAuthenticatedCKeyInserted(CLIQAPIPDPort.SystemKey))
                {
                    return;
                }

                CLIQAPIElementIdentity replacementKeyIdentity = null;

                try
                {
                    // A null identity and an exception while reading both end with the same
                    // "replacement key not correct" message.
                    replacementKeyIdentity = CLIQAPI.Information.ReadElementIdentity(CLIQAPIPDPort.Key);

                    if(replacementKeyIdentity == null)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[StringResourcesKey.MESSAGE_ERROR_RECEIVING_TASK_REPLACEMENT_KEY_NOT_CORRECT]);
                        return;
                    }
                }
                catch
                {
                    MessageDialogManager.ShowInformation(LanguageManager[StringResourcesKey.MESSAGE_ERROR_RECEIVING_TASK_REPLACEMENT_KEY_NOT_CORRECT]);
                    return;
                }

                bool validReplacementKey = true;

                if (validReplacementKey)
                {
                    // A key whose MKS differs from the current system number belongs to another
                    // system and is rejected.
                    if (replacementKeyIdentity.MKS != ProgramContext.Current.System.CurrentSystem.SystemNumber)
                    {
                        validReplacementKey = false;
                    }
                }

                if (validReplacementKey)
                {
                    // Only NormalKey and DynamicKey FCodes are accepted as replacement keys; any
                    // other FCode, such as a CKey's, gives the "not a replacement key" message.
                    if (replacementKeyIdentity.FCode != CLIQAPIFCode.NormalKey && replacementKeyIdentity.FCode != CLIQAPIFCode.DynamicKey)
                    {
                        validReplacementKey = false;
                    }
                }

                if (!validReplacementKey)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[StringResourcesKey.TASK_KEY_IS_NOT_A_REPLACEMENT_KEY]);
                    return;
                }

                // Looks the key up by the current system ID and the group and UID read from the
                // device; null means it is not registered in this system.
                ElectronicKey replacementKeyPhysical = keysService.GetElectronicKeyByCLIQOIdentity(ProgramContext.Current.System.CurrentSystem.ID, replacementKeyIdentity.Group, replacementKeyIdentity.UID);

                if (replacementKeyPhysical == null)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[StringResourcesKey.TASK_KEY_IS_NOT_REGISTERED_IN_THIS_SYSTEM]);
                    return;
                }

                ILOTJobsService lotJobsService = ServiceLocator.Current.GetService<ILOTJobsService>();
                // A registered key without LOT jobs ends here, before indirect authentication asks
                // anything of the user.
                if (!lotJobsService.AreThereJobsForReplacementKey(replacementKeyPhysical.IDSystem, replacementKeyPhysical.ID))
                {
                    MessageDialogManager.ShowInformation(LanguageManager[StringResourcesKey.TASK_REPLACEMENT_KEY_DOES_NOT_HAVE_JOBS]);
                    return;
                }

                // Any result other than Authenticated returns silently, on the assumption that the
                // authentication step has informed the user.
                if (authenticationActions.AuthenticateIndirect(CLIQAPIPDPort.Key, true) != CLIQAPIIndirectAuthenticationResult.Authenticated)
                {
                    return;
                }

                // Obtener las tareas
                this.ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.ReceiveTasksFromLOTKey, LanguageManager[StringResourcesKey.MESSAGE_DIALOG_TITLE_INFORMATION], false, LanguageManager[StringResourcesKey.TASK_GETTING_REPLACEMENT_KEY_JOBS], () => { this.ReceiveCylinderTasksFromLOTKeyProcess(replacementKeyPhysical); }, true);

                // Obtener el resultado del proceso; este sería nulo si no se ha completado el proceso, por tanto, se ha cancelado
                if (ParameterManager.ExistsParameter<ReceiveJobsFromCKeyResultParameter>())
                {
                    ReceiveJobsFromCKeyResultParameter receiveJobsFromCKeyResultParameter = ParameterManager.GetParameter<ReceiveJobsFromCKeyResultParameter>();
                    // Mostrar resumen
                    ShowCylinderTasksFromCKeySummary(receiveJobsFromCKeyResultParameter.NumTotalJobs, receiveJobsFromCKeyResultParameter.ReceivedJobsListItems);
                    // Mostrar informe (si procede)
                    if (ServiceLocator.Current.GetService<IConfigurationService>().GetConfiguration().Other.DisplayToDoList)
                    {
                        ReportManager.GenerateReceiveJobsListResultReport(receiveJobsFromCKeyResultParameter.ReceivedJobsListItems);
                    }
                }
                else
                {
                    MessageDialogManager.ShowError(LanguageManager[StringResourcesKey.TASK_GET_JOBS_PROCESS_NULL]);
                }

                // Runs whether or not the process stored a result; it clears the key's job status
                // only if no pending dynamic key jobs and no LOT jobs remain for it.
                DeleteCylinderTasksInLockChart(replacementKeyPhysical);

                MessageManager.Process(new RefreshLockchartRequestMessage());
                MessageManager.Process(new RefreshJobListRequestMessage());
                MessageManager.Process<RefreshJobNotificationsMessage>(new RefreshJobNotificationsMessage());
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
            }
        }

        /// <summary>
        /// Deletes the planned jobs behind the given summary rows through
        /// DeleteCylinderJobsProcess. With auto set, the confirmation and the success message are
        /// skipped, but a missing result still shows the error dialog.
        /// </summary>
        public void DeleteCylinderJobs(ObservableCollection<Job> summarizedJobs, bool auto = false)
        {
            try
            {
                if (!auto)
                {
                    if (MessageDialogManager.ShowQuestion_Cancel_OK(LanguageManager[StringResourcesKey.TASK_CANCEL_OLD_TASKS]) != MessageDialogButtonType.OK)
                    {
                        return;
                    }
                }

                // The summary rows are handed to the process, which expands them into the actual
                // planned jobs before removing any.
                ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.DeleteCylinderJobs, LanguageManager[StringResourcesKey.MESSAGE_DIALOG_TITLE_INFORMATION], false, LanguageManager[StringResourcesKey.TASK_CANCELING_CYLINDER_TASKS], () => { DeleteCylinderJobsProcess(summarizedJobs); }, true);

                // Obtener el resultado del proceso; este sería nulo si no se ha completado el proceso, por tanto, se ha cancelado
                if (ParameterManager.ExistsParameter<DeleteJobsResultParameter>())
                {
                    DeleteJobsResultParameter deleteJobsResultParameter = ParameterManager.GetParameter<DeleteJobsResultParameter>();
                    if (!auto)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[StringResourcesKey.TASK_CYLINDER_TASKS_DELETE_SUCCESSFULLY]);
                    }
                }
                else
                {
                    MessageDialogManager.ShowError(LanguageManager[StringResourcesKey.MESSAGE_ERROR_DELETE_JOBS_PROCESS_NULL]);
                }

                MessageManager.Process(new RefreshLockchartRequestMessage());
                MessageManager.Process(new RefreshJobListRequestMessage());
                MessageManager.Process<RefreshJobNotificationsMessage>(new RefreshJobNotificationsMessage());
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
            }
        }

        /// <summary>
        /// Deletes a replacement key's pending LOT jobs and clears its task list on the device. It
        /// uses the same key checks and indirect authentication as
        /// ReceiveCylinderTasksFromReplacementKey, and asks for confirmation only after the key has
        /// passed them.
        /// </summary>
        public void DeleteLOTJobs(bool auto = false)
        {
            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
            IElectronicKeysService keysService = ServiceLocator.Current.GetService<IElectronicKeysService>();

            try
            {
                if (!authenticationActions.IsAuthenticatedCKeyInserted(CLIQAPIPDPort.SystemKey))
                {
                    return;
                }

                CLIQAPIElementIdentity replacementKeyIdentity = null;

                try
                {
                    replacementKeyIdentity = CLIQAPI.Information.ReadElementIdentity(CLIQAPIPDPort.Key);

                    if (replacementKeyIdentity == null)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[StringResourcesKey.MESSAGE_ERROR_RECEIVING_TASK_REPLACEMENT_KEY_NOT_CORRECT]);
                        return;
                    }
                }
                catch
                {
                    MessageDialogManager.ShowInformation(LanguageManager[StringResourcesKey.MESSAGE_ERROR_RECEIVING_TASK_REPLACEMENT_KEY_NOT_CORRECT]);
                    return;
                }

                bool validReplacementKey = true;

                if (validReplacementKey)
                {
                    if (replacementKeyIdentity.MKS != ProgramContext.Current.System.CurrentSystem.SystemNumber)
                    {
                        validReplacementKey = false;
                    }
                }

                if (validReplacementKey)
                {
                    if (replacementKeyIdentity.FCode != CLIQAPIFCode.NormalKey && replacementKeyIdentity.FCode != CLIQAPIFCode.DynamicKey)
                    {
                        validReplacementKey = false;
                    }
                }

                if (!validReplacementKey)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[StringResourcesKey.TASK_KEY_IS_NOT_A_REPLACEMENT_KEY]);
                    return;
                }

                ElectronicKey replacementKeyPhysical = keysService.GetElectronicKeyByCLIQOIdentity(ProgramContext.Current.System.CurrentSystem.ID, replacementKeyIdentity.Group, replacementKeyIdentity.UID);

                if (replacementKeyPhysical == null)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[StringResourcesKey.TASK_KEY_IS_NOT_REGISTERED_IN_THIS_SYSTEM]);
                    return;
                }

                ILOTJobsService lotJobsService = ServiceLocator.Current.GetService<ILOTJobsService>();
                if (!lotJobsService.AreThereJobsForReplacementKey(replacementKeyPhysical.IDSystem, replacementKeyPhysical.ID))
                {
                    MessageDialogManager.ShowInformation(LanguageManager[StringResourcesKey.TASK_REPLACEMENT_KEY_DOES_NOT_HAVE_JOBS]);
                    return;
                }

                if (authenticationActions.AuthenticateIndirect(CLIQAPIPDPort.Key, true) != CLIQAPIIndirectAuthenticationResult.Authenticated)
                {
                    return;
                }

                // Confirmation is asked only once the inserted key has proved to be a valid,
                // registered, authenticated replacement key with jobs.
                if (!auto)
                {
                    if (MessageDialogManager.ShowQuestion_Cancel_OK(LanguageManager[StringResourcesKey.TASK_CANCEL_OLD_CYLINDER_TASKS_FROM_LOT]) != MessageDialogButtonType.OK)
                    {
                        return;
                    }
                }

                // Shares the DeleteCylinderJobs progress ID; DeleteCylinderTasksInLOTProcess
                // updates and closes the view under that same ID.
                ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.DeleteCylinderJobs, LanguageManager[StringResourcesKey.MESSAGE_DIALOG_TITLE_INFORMATION], false, LanguageManager[StringResourcesKey.TASK_CANCELING_CYLINDER_TASKS], () => { DeleteCylinderTasksInLOTProcess(replacementKeyPhysical); }, true);

                // Obtener el resultado del proceso; este sería nulo si no se ha completado el proceso, por tanto, se ha cancelado
                if (ParameterManager.ExistsParameter<DeleteJobsResultParameter>())
                {
                    DeleteJobsResultParameter deleteJobsResultParameter = ParameterManager.GetParameter<DeleteJobsResultParameter>();
                    if (!auto)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[StringResourcesKey.TASK_OLD_CYLINDER_TASKS_FROM_LOT_CANCELLED_SUCCESSFULLY]);
                    }
                }
                else
                {
                    MessageDialogManager.ShowError(LanguageManager[StringResourcesKey.MESSAGE_ERROR_DELETE_JOBS_PROCESS_NULL]);
                }

                MessageManager.Process(new RefreshLockchartRequestMessage());
                MessageManager.Process(new RefreshJobListRequestMessage());
                MessageManager.Process<RefreshJobNotificationsMessage>(new RefreshJobNotificationsMessage());
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
            }
        }

        /// <summary>
        /// Deletes dynamic key jobs through DeleteKeyJobsProcess. The result flags
        /// ErrorInController when the controller removed fewer linked jobs than requested. The
        /// success message needs both Cancelled and ErrorInController to be false.
        /// </summary>
        public void DeleteKeyJobs(ObservableCollection<Job> summarizedJobs, bool auto = false)
        {
            try
            {
                if (!auto)
                {
                    if (MessageDialogManager.ShowQuestion_Cancel_OK(LanguageManager[StringResourcesKey.TASK_CANCEL_OLD_TASKS]) != MessageDialogButtonType.OK)
                    {
                        return;
                    }
                }

                ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.DeleteKeyJobs, LanguageManager[StringResourcesKey.MESSAGE_DIALOG_TITLE_INFORMATION], false, LanguageManager[StringResourcesKey.TASK_CANCELING_CYLINDER_TASKS], () => { DeleteKeyJobsProcess(summarizedJobs); }, true);

                // Obtener el resultado del proceso; este sería nulo si no se ha completado el proceso, por tanto, se ha cancelado
                if (ParameterManager.ExistsParameter<DeleteJobsResultParameter>())
                {
                    DeleteJobsResultParameter deleteJobsResultParameter = ParameterManager.GetParameter<DeleteJobsResultParameter>();
                    if (!auto)
                    {
                        // The process shown here always creates the parameter with Cancelled set
                        // to false, so the else branch is reached only through ErrorInController.
                        if (!deleteJobsResultParameter.Cancelled && !deleteJobsResultParameter.ErrorInController)
                        {
                            MessageDialogManager.ShowInformation(LanguageManager[StringResourcesKey.TASK_CYLINDER_TASKS_DELETE_SUCCESSFULLY]);
                        }
                        else
                        {
                            if (deleteJobsResultParameter.ErrorInController)
                            {
                                MessageDialogManager.ShowInformation(LanguageManager[StringResourcesKey.DELETING_KEY_JOB_UNABLE_TO_CANCEL_LINKED_JOBS]);
                            }
                        }
                    }
                }
                else
                {
                    MessageDialogManager.ShowError(LanguageManager[StringResourcesKey.MESSAGE_ERROR_DELETE_JOBS_PROCESS_NULL]);
                }


                MessageManager.Process(new RefreshLockchartRequestMessage());
                MessageManager.Process(new RefreshJobListRequestMessage());
                MessageManager.Process<RefreshJobNotificationsMessage>(new RefreshJobNotificationsMessage());
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Linear search used by GetCylinderJobsBySystem; it returns the row job of the first item
        /// with the same cylinder ID, side and status, or null when there is none.
        /// </summary>
        private Job GetDuplicateJob(List<JobListCylinderItem> cylinderJobs, JobListCylinderItem jobListCylinderItem)
        {
            int numJobs = cylinderJobs.Count;
            for (int i = 0; i < numJobs; i++)
            {
                JobListCylinderItem cylinderJob = cylinderJobs[i];

                if (cylinderJob.Cylinder.ID == jobListCylinderItem.Cylinder.ID)
                {
                    if (cylinderJob.Side == jobListCylinderItem.Side)
                    {
                        if (cylinderJob.JobStatus == jobListCylinderItem.JobStatus)
                        {
                            return cylinderJob.Job;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Turns the send counters into one dialog. When there are no errors and no list-size or
        /// COptions failures, only the all-tasks message is shown; otherwise one paragraph is added
        /// for each nonzero counter.
        /// </summary>
        private void ShowCylinderTasksToCKeySummary(int numJobsSentTotal, int numJobsWithErrors, int numJobsDidNotFit, int numJobsNotEnoughListSizeLOAK, int numJobsNotEnoughListSizeLOUK, int numJobsWrongCOptions)
        {
            if (numJobsWithErrors == 0)
            {
                if (numJobsDidNotFit == 0 && numJobsNotEnoughListSizeLOAK == 0 && numJobsNotEnoughListSizeLOUK == 0 && numJobsWrongCOptions == 0)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[StringResourcesKey.TASK_COMMUNICATION_CKEY_ALL_TASKS]);
                    return;
                }
            }

            if(numJobsSentTotal == 0 && numJobsWithErrors == 0 && numJobsDidNotFit == 0 && numJobsNotEnoughListSizeLOAK == 0 && numJobsNotEnoughListSizeLOUK == 0 && numJobsWrongCOptions == 0)
            {
                MessageDialogManager.ShowInformation(LanguageManager[StringResourcesKey.TASK_COMMUNICATION_CKEY_NO_JOBS_FOR_CYLINDERS_IN_CKEY]);
                return;
            }

            string message = "";

            // Each paragraph ends with a blank line; a count of zero adds nothing, so the dialog
            // lists only the problems that occurred.
            if (numJobsSentTotal > 0)
            {
                message = string.Format(LanguageManager[StringResourcesKey.TASK_COMMUNICATION_CKEY_NUM_PROGRAMMED_CYLINDERS_OK_WITH_COMMUNICATION_ERROR], numJobsSentTotal) + Environment.NewLine + Environment.NewLine;
            }

            if (numJobsDidNotFit > 0)
            {
                message += string.Format(LanguageManager[StringResourcesKey.TASK_COMMUNICATION_CKEY_NUM_CYLINDERS_LOT_FULL], numJobsDidNotFit) + Environment.NewLine + Environment.NewLine;
            }

            if (numJobsNotEnoughListSizeLOAK > 0)
            {
                message += string.Format(LanguageManager[StringResourcesKey.TASK_COMMUNICATION_CKEY_NUM_CYLINDERS_NO_ENOUGH_LOAK_SPACE], numJobsNotEnoughListSizeLOAK) + Environment.NewLine + Environment.NewLine;
            }

            if (numJobsNotEnoughListSizeLOUK > 0)
            {
                message += string.Format(LanguageManager[StringResourcesKey.TASK_COMMUNICATION_CKEY_NUM_CYLINDERS_NO_ENOUGH_LOUK_SPACE], numJobsNotEnoughListSizeLOUK) + Environment.NewLine + Environment.NewLine;
            }

            if (numJobsWrongCOptions > 0)
            {
                message += string.Format(LanguageManager[StringResourcesKey.TASK_COMMUNICATION_CKEY_WRONG_COPTIONS], numJobsWrongCOptions) + Environment.NewLine + Environment.NewLine;
            }

            // Errors not explained by lack of space are reported on their own: for example, 5
            // errors with 2 that did not fit give 3, while 2 errors with 2 that did not fit add
            // nothing.
            if (numJobsWithErrors - numJobsDidNotFit > 0)
            {
                message += string.Format(LanguageManager[StringResourcesKey.TASK_COMMUNICATION_CKEY_RECOVERED_JOBS_WITH_ERROR], numJobsWithErrors - numJobsDidNotFit);
            }

            MessageDialogManager.ShowInformation(message);
        }

        /// <summary>
        /// Summarises received results per cylinder side row, not per job. A row counts as executed
        /// only when its NotExecuted and NotCompleted are both zero; otherwise NotExecuted outranks
        /// NotCompleted. For example, a row with NotExecuted 1 and NotCompleted 2 is counted only
        /// as not executed.
        /// </summary>
        private void ShowCylinderTasksFromCKeySummary(int numTotalJobs, ObservableCollection<ReceiveJobsListCylinderInformationItem> jobsListItems)
        {
            int numExecuted = 0;
            int numNotExecuted = 0;
            int numNotCompleted = 0;

            // Mostrar el resumen de las tareas recibidas
            foreach (ReceiveJobsListCylinderInformationItem cylinderJobResult in jobsListItems)
            {
                if (cylinderJobResult.NotExecuted == 0 && cylinderJobResult.NotCompleted == 0)
                {
                    // Todo en orden
                    numExecuted++;
                }
                else
                {
                    // Algún error
                    if (cylinderJobResult.NotExecuted > 0)
                    {
                        numNotExecuted++;
                    }
                    else if (cylinderJobResult.NotCompleted > 0)
                    {
                        numNotCompleted++;
                    }
                }
            }

            // Rows left out of all three counts make up numEmptyJob, which selects the heading and
            // the trailing paragraph below.
            int numEmptyJob = jobsListItems.Count - (numExecuted + numNotExecuted + numNotCompleted);

            string message = "";

            if (numEmptyJob == 0)
            {
                // When every row was executed, a single message replaces the itemised summary; an
                // empty list also takes this path, because 0 rows equals 0 executed.
                if (jobsListItems.Count == numExecuted)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[StringResourcesKey.TASK_ALL_CYLINDER_TASKS_WERE_COMPLETED]);
                    return;
                }
            }

            if (numEmptyJob == 0)
            {
                message = LanguageManager[StringResourcesKey.TASK_CYLINDER_TASKS_SUMMARY_FOR_FOLOWING_CYLINDERS] + Environment.NewLine + Environment.NewLine;
            }
            else
            {
                message = LanguageManager[StringResourcesKey.TASK_CYLINDER_TASKS_SUMMARY_FOR_RELEVANT_CYLINDERS] + Environment.NewLine + Environment.NewLine;
            }

            if (numExecuted > 0)
            {
                message += string.Format(LanguageManager[StringResourcesKey.TASK_CYLINDER_TASK_SUMMARY_DONE_CYLINDERS_NUM], numExecuted.ToString());
                message += Environment.NewLine;
            }

            if (numNotExecuted > 0)
            {
                message += string.Format(LanguageManager[StringResourcesKey.TASK_CYLINDER_TASK_SUMMARY_UNDONE_CYLINDERS_NUM], numNotExecuted.ToString());
                message += Environment.NewLine;
            }

            if (numNotCompleted > 0)
            {
                message += string.Format(LanguageManager[StringResourcesKey.TASK_CYLINDER_TASK_SUMMARY_INCOMPLETE_CYLINDERS_NUM], numNotCompleted.ToString());
                message += Environment.NewLine;
            }

            if (numEmptyJob > 0)
            {
                message += string.Format(LanguageManager[StringResourcesKey.TASK_CYLINDER_TASKS_SUMMARY_UNDONE_CYLINDERS_NUM], numEmptyJob.ToString());
            }

            MessageDialogManager.ShowInformation(message);
        }

        #region Auxiliary methods

        /// <summary>
        /// Expands each job into its tasks in input order, adding exactly one
        /// CKeyTaskJobInformation per job even when the generator returns no tasks. The bar is set
        /// up before the loop so it is visible from the start, and its position advances to i + 1
        /// on each step.
        /// </summary>
        private List<CKeyTaskJobInformation> GenerateCylinderTasks(ObservableCollection<Job> jobs)
        {
            List<CKeyTaskJobInformation> jobInformationList = new List<CKeyTaskJobInformation>();

            ProgressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.SendTasksToCKey, true, false);

            string progressMessage = LanguageManager[StringResourcesKey.TASK_GENERATING_CYLINDER_TASK];
            int numJobs = jobs.Count;

            ProgressViewActions.SetProgressViewProgressBarData(string.Format(progressMessage, 0, numJobs), 1, numJobs, 0); // Para que desde el principio se vea la barra de progreso sin título porque toma más tiempo del esperado

            for (int i = 0; i < numJobs; i++)
            {
                ProgressViewActions.SetProgressViewProgressBarData(string.Format(progressMessage, 0, numJobs), 1, numJobs, (i + 1));

                Job job = jobs[i];

                // The generator decides which CKey tasks a job needs; the send loop later writes
                // them in this order.
                List<CKeyTaskInformation> jobTasks = JobTaskGenerator.GenerateJobTasks(job);

                GenerateJobInformationList(jobInformationList, job, jobTasks);
            }

            return jobInformationList;
        }

        /// <summary>
        /// Wraps one job with its tasks: the tasks are copied one by one into the Tasks collection
        /// of a new entry, which is appended to the shared list.
        /// </summary>
        private void GenerateJobInformationList(List<CKeyTaskJobInformation> jobInformationList, Job job, List<CKeyTaskInformation> jobTasks)
        {
            CKeyTaskJobInformation taskJobInformation = new CKeyTaskJobInformation();
            taskJobInformation.Job = job;
            int numJobTasks = jobTasks.Count;
            for (int i = 0; i < numJobTasks; i++)
            {
                taskJobInformation.Tasks.Add(jobTasks[i]);
            }
            jobInformationList.Add(taskJobInformation);
        }

        /// <summary>
        /// Adds NumTasks over all entries, whatever the task type, so the result is the total
        /// number of tasks; the send process uses it as the progress maximum.
        /// </summary>
        private int GetNumAddKeyToLOAKJobTasks(List<CKeyTaskJobInformation> numJobTasks)
        {
            int jobs = numJobTasks.Count;
            int numTasks = 0;
            for (int i = 0; i < jobs; i++)
            {
                numTasks += numJobTasks[i].NumTasks;
            }

            return numTasks;
        }

        /// <summary>
        /// Records one received job in the row of its cylinder ID and side, creating the row if
        /// needed. A new row starts with JobQty 1 and a count of 1 in the matching failure field;
        /// an existing row has JobQty and that field raised by 1.
        /// </summary>
        private void UpdateReceivedJobsListItem(ObservableCollection<ReceiveJobsListCylinderInformationItem> jobsListItems, Cylinder cylinder, LockchartAccessSide side, ReceivedJobResult jobResult)
        {
            int numJobsListItems = jobsListItems.Count;
            int jobItemIndex = -1;

            for (int i = 0; i < numJobsListItems; i++)
            {
                ReceiveJobsListCylinderInformationItem jobsListItem = jobsListItems[i];

                if (jobsListItem.Cylinder.ID == cylinder.ID)
                {
                    if (jobsListItem.CylinderSide == side)
                    {
                        jobItemIndex = i;
                        break;
                    }
                }
            }

            // Any ReceivedJobResult outside the three cases, Error included, keeps the
            // NotCompleted default, so errors are counted as not completed.
            JobResult _jobResult = JobResult.NotCompleted;

            switch (jobResult)
            {
                case ReceivedJobResult.Executed:
                    _jobResult = JobResult.Completed;
                    break;
                case ReceivedJobResult.NotCompleted:
                    _jobResult = JobResult.NotCompleted;
                    break;
                case ReceivedJobResult.NotExecuted:
                    _jobResult = JobResult.NotExecuted;
                    break;
            }

            // A result of Completed creates a row with both failure counts at 0.
            if (jobItemIndex == -1)
            {
                int numNotCompleted = 0;
                int numNotExecuted = 0;

                if (_jobResult == JobResult.NotCompleted)
                {
                    numNotCompleted = 1;
                }

                if (_jobResult == JobResult.NotExecuted)
                {
                    numNotExecuted = 1;
                }

                ReceiveJobsListCylinderInformationItem jobsListItem = new ReceiveJobsListCylinderInformationItem(cylinder, side, _jobResult, 1, numNotExecuted, numNotCompleted);
                jobsListItems.Add(jobsListItem);
            }
            else
            {
                ReceiveJobsListCylinderInformationItem jobsListItem = jobsListItems[jobItemIndex];

                jobsListItem.JobQty += 1;

                if (_jobResult == JobResult.NotCompleted)
                {
                    jobsListItem.NotCompleted += 1;
                }

                if (_jobResult == JobResult.NotExecuted)
                {
                    jobsListItem.NotExecuted += 1;
                }
            }
        }

        /// <summary>
        /// Sets each row's overall JobResult from its counts: JobQty 0 gives Completed, any
        /// NotCompleted gives NotCompleted, no failures give Completed, and otherwise NotExecuted.
        /// For example, a row with 3 jobs, 1 not executed and 1 not completed ends as NotCompleted.
        /// </summary>
        private void UpdateReceivedJobsListSummary(ObservableCollection<ReceiveJobsListCylinderInformationItem> jobsListItems)
        {
            int numJobsListItems = jobsListItems.Count;

            for (int i = 0; i < numJobsListItems; i++)
            {
                ReceiveJobsListCylinderInformationItem jobsListItem = jobsListItems[i];

                if (jobsListItem.JobQty == 0)
                {
                    jobsListItem.JobResult = JobResult.Completed;
                }
                else if (jobsListItem.NotCompleted > 0)
                {
                    jobsListItem.JobResult = JobResult.NotCompleted;
                }
                else if (jobsListItem.NotCompleted == 0 && jobsListItem.NotExecuted == 0)
                {
                    jobsListItem.JobResult = JobResult.Completed;
                }
                else if (jobsListItem.NotCompleted == 0 && jobsListItem.NotExecuted > 0)
                {
                    jobsListItem.JobResult = JobResult.NotExecuted;
                }
            }
        }
        
        /// <summary>
        /// Each input row is expanded into all planned jobs of its cylinder and side. Two input
        /// rows for the same cylinder and side add those jobs twice. A row listed as NotAllowed
        /// for the authenticated C-key is skipped.
        /// </summary>
        private ObservableCollection<Job> GetCylinderJobsToResendToLOT(ObservableCollection<Job> inputJobs)
        {
            ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();

            ObservableCollection<Job> jobs = new ObservableCollection<Job>();

            int numJobs = inputJobs.Count;
            for (int i = 0; i < numJobs; i++)
            {
                Job job = inputJobs[i];
                if (job.Status == JobStatus.NotAllowed)
                {
                    continue;
                }

                // The summary row supplies only the cylinder and side; what is added are the
                // service's own planned job objects, so later status changes apply to those jobs.
                ObservableCollection<Job> resentJobs = cylinderJobsService.GetPlannedJobsByCylinder(job.Cylinder, job.CylinderSide);

                int numResentJobs = resentJobs.Count;
                for (int j = 0; j < numResentJobs; j++)
                {
                    jobs.Add(resentJobs[j]);
                }
            }

            return jobs;
        }

        /// <summary>
        /// Reorders the given collection in place and returns that same collection. After the
        /// descending sort by Type, every Authorizations job is moved to the end. The loop runs
        /// backwards, so a job already moved to the end is never seen again. For example, [P,
        /// Auth1, Auth2, Q] becomes [P, Q, Auth2, Auth1].
        /// </summary>
        private ObservableCollection<Job> OptimizeLOTUsage(ObservableCollection<Job> jobsToSend)
        {
            // Sort jobs by type (descending)
            List<Job> orderedJobsToSend = jobsToSend.OrderByDescending(j => j.Type).ToList();
            int orderedJobsToSendQty = orderedJobsToSend.Count;
            jobsToSend.Clear();
            for (int i = 0; i < orderedJobsToSendQty; i++)
            {
                jobsToSend.Add(orderedJobsToSend[i]);
            }

            // Move all authorizations to the end of the list
            for (int i = jobsToSend.Count - 1; i >= 0; i--)
            {
                // Moving item i to the end shifts the later items left, but all of them have
                // already been checked, so going backwards visits each original item once.
                if (jobsToSend[i].Type == JobType.Authorizations)
                {
                    jobsToSend.Move(i, jobsToSend.Count - 1);
                }
            }

            return jobsToSend;
        }

        /// <summary>
        /// Called after reading a replacement key. If the key has neither pending dynamic key jobs
        /// nor LOT jobs, its JobElementStatus is reset; if either kind remains, the key is left as
        /// it is.
        /// </summary>
        private void DeleteCylinderTasksInLockChart(ElectronicKey replacementKey)
        {
            IDynamicKeyJobsService dynamicKeyJobsService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();
            ILOTJobsService lotJobsService = ServiceLocator.Current.GetService<ILOTJobsService>();
            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();

            bool arePendingDynamicKeyJobs = dynamicKeyJobsService.AreTherePendingJobsForDynamicKey(replacementKey.IDSystem, replacementKey.ID, null);
            bool areReplacementKeyJobs = lotJobsService.AreThereJobsForReplacementKey(replacementKey.IDSystem, replacementKey.ID);

            // The new status is CurrentKey when this key is the one open in the lockchart editor,
            // otherwise None; it is saved through both UpdateElectronicKey and UpdateEntity, and a
            // status-changed message is then sent.
            if (!arePendingDynamicKeyJobs && !areReplacementKeyJobs)
            {
                // Actualizar el estado de la llave si ya no quedan tareas
                if (ProgramContext.Current.Lockchart.KeyBeingEdited == null)
                {
                    replacementKey.JobElementStatus = JobElementStatus.None;
                }
                else if (ProgramContext.Current.Lockchart.KeyBeingEdited.ID != replacementKey.ID)
                {
                    replacementKey.JobElementStatus = JobElementStatus.None;
                }
                else
                {
                    replacementKey.JobElementStatus = JobElementStatus.CurrentKey;
                }

                electronicKeysService.UpdateElectronicKey(replacementKey);
                electronicKeysService.UpdateEntity(replacementKey);

                MessageManager.Send(new DynamicKeyJobElementStatusChangedMessage(replacementKey));
            }
        }

        #region Only for CKey

        /// <summary>
        /// Deletes dynamic key jobs. Each summary row is expanded into all jobs of its key, leaving
        /// out the AutomaticAT audit-trail jobs. Jobs that are SentToController and have LinkedJobs
        /// are collected so the controller can delete them. SentToController jobs without
        /// LinkedJobs are left alone, and every other job is removed locally. The local removals
        /// and the follow-up on the controller's reply share one transaction scope.
        /// </summary>
        private async void DeleteKeyJobsProcess(ObservableCollection<Job> summarizedJobs)
        {
            IDynamicKeyJobsService cLIQAPIInformationJobsService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();
            JobRemover jobRemover = new JobRemover();
            DeleteJobsResultParameter deleteJobsResultParameter = new DeleteJobsResultParameter(false, false);
            
            try
            {
                // Construir una lista completa de las tareas a eliminar
                int numSummarizedJobs = summarizedJobs.Count;
                // The bar is first sized by the number of summary rows and is sized again by the
                // expanded job count once the list is built.
                ProgressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.DeleteKeyJobs, true, false);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.DeleteKeyJobs, 0, numSummarizedJobs, 0);
                List<Job> jobs = new List<Job>();
                List<int> linkedJobs = new List<int>();
                for (int i = 0; i < numSummarizedJobs; i++)
                {
                    Job job = summarizedJobs[i];
                    // Las tareas de dinámicas no tienen que ser aplicadas en cascada ya que cada una va guardada con su propio fichero
                    ObservableCollection<Job> allJobs = cLIQAPIInformationJobsService.GetDynamicKeyJobsByDynamicKey(job.ElectronicKey);
                    int numAllJobs = allJobs.Count;
                    for (int j = 0; j < numAllJobs; j++)
                    {
                        // The same AutomaticAT filter as GetDynamicKeyJobsBySystem, so jobs hidden
                        // from the list are not deleted through it.
                        if (allJobs[j].Reason == JobReason.ReadAuditTrail)
                        {
                            if (allJobs[j].ElectronicKey.AutomaticAT)
                                continue;
                        }

                        jobs.Add(allJobs[j]);
                    }
                }

                numSummarizedJobs = jobs.Count;
                // The scope spans the await on the controller call, and if an exception escapes
                // before Complete, the database work enlisted in it is not committed.
                using (TransactionScope transactionScope = this.DatabaseManager.GenerateAsyncTransactionScope())
                {
                    string progressMessage = LanguageManager[StringResourcesKey.TASK_DELETING_FILE_CYLINDER_TASK];
                    for (int i = 0; i < numSummarizedJobs; i++)
                    {
                        Job job = jobs[i];

                        string msg = string.Format(progressMessage, (i + 1), numSummarizedJobs);

                        ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.DeleteKeyJobs, msg, 0, numSummarizedJobs, i);

                        // A job already sent to a controller is not removed locally here; only its
                        // ID is queued when it has linked jobs to cancel.
                        if (job.Status == JobStatus.SentToController)
                        {
                            // Marcar para eliminar un fichero TSK
                            if (!String.IsNullOrEmpty(job.LinkedJobs))
                            {
                                linkedJobs.Add(job.ID);
                            }
                        }
                        else
                        {
                            jobRemover.RemoveDynamicKeyJob(job);
                        }
                    }

                    if (linkedJobs.Count > 0)
                    {
                        int numJobsDeleted = 0;
                        // The controller returns the IDs of the jobs it actually deleted, and the
                        // linked jobs are removed locally only for those IDs.
                        List<int> jobsDeleted = await ServiceLocator.Current.GetService<IControllerActions>().DeleteJobsFromControllerAsync(linkedJobs);
                        for (int i = 0; i < jobsDeleted.Count; i++)
                        {
                            foreach (Job job in jobs)
                            {
                                if (job.ID == jobsDeleted[i])
                                {
                                    // LinkedJobs holds job IDs joined by a separator; empty pieces
                                    // are dropped, and a piece that is not an Int32 makes
                                    // Int32.Parse throw into the catch below.
                                    string[] linkedJobsParsed = job.LinkedJobs.Split(new string[] { A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(178961) }, StringSplitOptions.RemoveEmptyEntries);

                                    int numLinkedJobsParsed = linkedJobsParsed.Length;
                                    for (int j = 0; j < numLinkedJobsParsed; j++)
                                    {
                                        int idLinkedJob = Int32.Parse(linkedJobsParsed[j]);

                                        // A linked ID with no matching dynamic key job is skipped
                                        // without error.
                                        Job linkedJob = cLIQAPIInformationJobsService.GetDynamicKeyJobByID(job.IDSystem, idLinkedJob);
                                        if (linkedJob != null)
                                        {
                                            jobRemover.RemoveDynamicKeyJob(linkedJob);
                                            numJobsDeleted++;
                                        }
                                    }
                                }
                            }
                        }

                        // For example, asking the controller to delete 3 jobs and getting back 2
                        // IDs sets ErrorInController, which DeleteKeyJobs reports with its own
                        // message.
                        if (jobsDeleted.Count != linkedJobs.Count)
                        {
                            deleteJobsResultParameter = new DeleteJobsResultParameter(false, true);
                        }
                    }

                    transactionScope.Complete();
                }

                MessageManager.Send(new RefreshLockchartRequestMessage());
                MessageManager.Send(new RefreshJobListRequestMessage());

                // The result is stored only on the success path; when an exception is caught, no
                // parameter is added by this method.
                ParameterManager.AddParameter(deleteJobsResultParameter);
            }
            catch (Exception ex)
            {
                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.DeleteKeyJobs);
                ProgressViewActions.ThrowProgressException(ViewProgressTaskIDs.DeleteKeyJobs, ex);
            }
            finally
            {
                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.DeleteKeyJobs);
            }
        }

        #endregion

        #region Only for Cylinders

        /// <summary>
        /// Sends cylinder jobs to the key. The summary rows are expanded into planned jobs, which
        /// are then reordered and turned into tasks. The jobs of any cylinder side whose key lists
        /// lack space are dropped. The key's clock is set, and each remaining job's tasks are
        /// written, one job per transaction. A job whose tasks all succeed becomes Pending and is
        /// bound to the key. A job with a failed task has its written tasks deleted from the key
        /// and stays Planned.
        /// </summary>
        private void SendCylinderTasksToCKeyProcess(ObservableCollection<Job> summarizedJobs, CLIQAPIPDPort portToSendJobs)
        {
            ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();
            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
            IKeyGroupsService keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
            ICKeyTasksService cKeyTasksService = ServiceLocator.Current.GetService<ICKeyTasksService>();

            // Keyed by the job's IDElement so that each cylinder is set to CylinderPending and
            // saved only once per run, however many of its jobs are sent.
            Dictionary<int, Cylinder> cylindersProgrammedWithJobs = new Dictionary<int, Cylinder>();

            try
            {
                ObservableCollection<ToDoListCylinderInformationItem> toDoListItems = new ObservableCollection<ToDoListCylinderInformationItem>();

                int jobsWithErrors = 0;
                int jobsWithMemoryFull = 0;
                int jobsWithMemoryNotEnoughError_LOAK = 0;
                int jobsWithMemoryNotEnoughError_LOUK = 0;
                int jobsSent = 0;
                int jobsWithWrongCOptionError = 0;

                // numJobsToSend starts equal to the generated entry count, because
                // GenerateCylinderTasks makes one entry per job, and drops by one for each entry
                // removed below; the send loop relies on this to index the filtered list.
                ObservableCollection<Job> jobsToSend = GetCylinderJobsToResendToLOT(summarizedJobs);
                int numJobsToSend = jobsToSend.Count;
                // OptimizeLOTUsage returns the same collection reordered, so the job count taken
                // just before it still holds.
                jobsToSend = OptimizeLOTUsage(jobsToSend);

                List<CKeyTaskJobInformation> jobInformationList = GenerateCylinderTasks(jobsToSend);
                // A separate copy is filtered, so removing entries does not disturb the while loop
                // that walks jobInformationList.
                List<CKeyTaskJobInformation> acceptedJobInformationList = new List<CKeyTaskJobInformation>(jobInformationList);

                int jobCount = 0;
                // Audit-trail jobs and jobs without a cylinder are never checked for space and are
                // never dropped here.
                while(jobCount < jobInformationList.Count)
                {
                    if (jobInformationList[jobCount].Job.Type != JobType.AuditTrail)
                    {
                        if (jobInformationList[jobCount].Job.Cylinder != null)
                        {
                            if (toDoListItems.SingleOrDefault(x => x.Cylinder.ID == jobInformationList[jobCount].Job.Cylinder.ID) == null)
                            {
                                int LOAKMaxSize = 0;
                                int LOUKMaxSize = 0;

                                // These counts cover only this job's own tasks, not the other jobs
                                // queued for the same cylinder.
                                int tasksAddKeyToLOAK = jobInformationList[jobCount].Tasks.FindAll(o => o.TaskType == CKeyTaskType.AddKeyToLOAK).Count;
                                int tasksAddKeyToLOUK = jobInformationList[jobCount].Tasks.FindAll(o => o.TaskType == CKeyTaskType.AddKeyToLOUK).Count;

                                // Each group of FCode Level3CKey in the system is taken off the
                                // LOAK maximum: for example, a LOAK maximum of 50 with 2 such
                                // groups leaves 48.
                                List<CLIQAPIGroupInformation> groups = ServiceLocator.Current.GetService<ICLIQAPITransceiver>().GetGroupsBySystem(jobInformationList[jobCount].Job.IDSystem).FindAll(o => o.FCode == CLIQAPIFCode.Level3CKey);
                                // Side A and Both read ListSizesA and side B reads ListSizesB; any
                                // other side leaves both limits at 0, so the zero test below lets
                                // the job pass unchecked.
                                if (jobInformationList[jobCount].Job.CylinderSide == LockchartAccessSide.A || jobInformationList[jobCount].Job.CylinderSide == LockchartAccessSide.Both)
                                {
                                    LOAKMaxSize = jobInformationList[jobCount].Job.Cylinder.ListSizesA.LOAKMaxSize - groups.Count;
                                    LOUKMaxSize = jobInformationList[jobCount].Job.Cylinder.ListSizesA.LOUKMaxSize;
                                }
                                if(jobInformationList[jobCount].Job.CylinderSide == LockchartAccessSide.B)
                                {
                                    LOAKMaxSize = jobInformationList[jobCount].Job.Cylinder.ListSizesB.LOAKMaxSize - groups.Count;
                                    LOUKMaxSize = jobInformationList[jobCount].Job.Cylinder.ListSizesB.LOUKMaxSize;
                                }

                                // A zero maximum on either list skips the check for this job
                                // only, and the job stays in acceptedJobInformationList.
                                if (LOAKMaxSize == 0 || LOUKMaxSize == 0)
                                {
                                    jobCount++;
                                    continue;
                                }

                                // Jobs with a reason other than Reprogramming are checked against
                                // free space, which is the maximum less the current size. For
                                // example, a LOAK maximum of 50 with 2 level-3 groups and 45
                                // entries leaves 3, so a job with 4 AddKeyToLOAK tasks fails. A
                                // Reprogramming job is checked against the maximum less the groups
                                // only.
                                if (jobInformationList[jobCount].Job.Reason != JobReason.Reprogramming)
                                {
                                    if (jobInformationList[jobCount].Job.CylinderSide == LockchartAccessSide.A || jobInformationList[jobCount].Job.CylinderSide == LockchartAccessSide.Both)
                                    {
                                        LOAKMaxSize = jobInformationList[jobCount].Job.Cylinder.ListSizesA.LOAKMaxSize - groups.Count - jobInformationList[jobCount].Job.Cylinder.ListSizesA.LOAKCurrentSize;
                                        LOUKMaxSize = jobInformationList[jobCount].Job.Cylinder.ListSizesA.LOUKMaxSize - jobInformationList[jobCount].Job.Cylinder.ListSizesA.LOUKCurrentSize;
                                    }

                                    if (jobInformationList[jobCount].Job.CylinderSide == LockchartAccessSide.B)
                                    {
                                        LOAKMaxSize = jobInformationList[jobCount].Job.Cylinder.ListSizesB.LOAKMaxSize - groups.Count - jobInformationList[jobCount].Job.Cylinder.ListSizesB.LOAKCurrentSize;
                                        LOUKMaxSize = jobInformationList[jobCount].Job.Cylinder.ListSizesB.LOUKMaxSize - jobInformationList[jobCount].Job.Cylinder.ListSizesB.LOUKCurrentSize;
                                    }
                                }

                                // A value of exactly -1, one over the limit, is raised to 0, so a
                                // job with no add tasks of that kind still passes while any single
                                // add task fails.
                                if (LOAKMaxSize == -1)
                                    LOAKMaxSize = 0;
                                if (LOUKMaxSize == -1)
                                    LOUKMaxSize = 0;

                                // When both lists are short, only the LOAK counter is raised; the
                                // log line names the job's reason and its cylinder.
                                if (tasksAddKeyToLOAK > LOAKMaxSize || tasksAddKeyToLOUK > LOUKMaxSize)
                                {
                                    if (tasksAddKeyToLOAK > LOAKMaxSize)
                                    {
                                        LogManager.LogTechnical(jobInformationList[jobCount].Job.Reason.ToString() + A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1366364) + jobInformationList[jobCount].Job.Cylinder.Name + A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1366443));
                                        jobsWithMemoryNotEnoughError_LOAK++;
                                    }
                                    else
                                    {
                                        LogManager.LogTechnical(jobInformationList[jobCount].Job.Reason.ToString() + A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1366364) + jobInformationList[jobCount].Job.Cylinder.Name + A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1366486));
                                        jobsWithMemoryNotEnoughError_LOUK++;
                                    }

                                    // Every accepted non-audit job of the same cylinder is
                                    // dropped, on either side and including jobs that passed
                                    // earlier, and each removal lowers numJobsToSend to match.
                                    List<CKeyTaskJobInformation> tasksAddKeyToLOA = acceptedJobInformationList.FindAll(a => a.Job.Cylinder.ID == jobInformationList[jobCount].Job.Cylinder.ID);
                                    foreach (CKeyTaskJobInformation task in tasksAddKeyToLOA)
                                    {
                                        if (task.Job.Type != JobType.AuditTrail)
                                        {
                                            acceptedJobInformationList.Remove(task);
                                            numJobsToSend--;
                                        }
                                    }

                                    // The held-back cylinder is listed with this job's side, which
                                    // is how ShowCylinderTasksToCKey's caller knows there is
                                    // something to report.
                                    toDoListItems.Add(new ToDoListCylinderInformationItem(jobInformationList[jobCount].Job.Cylinder, jobInformationList[jobCount].Job.CylinderSide));
                                }
                            }
                        }
                    }

                    jobCount++;
                }

                // From here on, jobInformationList means the filtered list, and numJobsToSend
                // equals its length.
                jobInformationList = acceptedJobInformationList;

                // Conectar con la Clave Lógica (solo si la comunicación procede del puerto de la llave)
                if (portToSendJobs == CLIQAPIPDPort.Key)
                {
                    // A second authentication runs only when sending through the Key port, and
                    // only Canceled stops the run. The result stored then carries no sent jobs but
                    // keeps the space counters and to-do list gathered so far.
                    if (ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateCKey(portToSendJobs, true, false) == CLIQAPICKeyAuthenticationResult.Canceled)
                    {
                        // Cancelado el proceso
                        ParameterManager.AddParameter(new SendJobsToCKeyResultParameter(jobsSent, jobsWithErrors, jobsWithMemoryFull, toDoListItems, jobsWithMemoryNotEnoughError_LOAK, jobsWithMemoryNotEnoughError_LOUK, jobsWithWrongCOptionError));
                        ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.SendTasksToCKey);
                        return;
                    }
                }

                // The total task count is the progress maximum; numCurrentTask rises by one per
                // task and jumps over the unwritten tasks of a failed job, so the bar still
                // reaches the total.
                int numTasks = GetNumAddKeyToLOAKJobTasks(jobInformationList);
                int numCurrentTask = 0;

                // Mostrar msg de progreso
                string progressMessage = LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1366529)];
                ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.SendTasksToCKey, string.Format(progressMessage, 0, numTasks), 0, numTasks, numCurrentTask);

                // Establecer la hora de la llave
                CLIQAPI.Time.SetCKeyTime(CLIQAPIPDPort.SystemKey, DateTime.Now);

                // Tratar de enviar y actualizar todas las tareas del cilindro
                for (int i = 0; i < numJobsToSend; i++)
                {
                    // A failure in one job is logged and counted as an error here, and the loop
                    // goes on with the next job.
                    try
                    {
                        // The status update, cylinder update and CKeyTask records of one job
                        // commit together; if an exception escapes before Complete, none of that
                        // job's database work is committed.
                        using (TransactionScope transactionScope = this.DatabaseManager.GenerateTransactionScope())
                        {
                            // Indexing up to numJobsToSend stays within the filtered list, because
                            // the two were kept equal above.
                            CKeyTaskJobInformation taskJobInformation = jobInformationList[i];

                            int numJobTasks = taskJobInformation.NumTasks;
                            bool jobNotSent = false;

                            for (int j = 0; j < numJobTasks; j++)
                            {
                                numCurrentTask++;

                                ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.SendTasksToCKey, string.Format(progressMessage, numCurrentTask, numTasks), 0, numTasks, numCurrentTask);

                                CKeyTaskInformation task = taskJobInformation.Tasks[j];
                                CLIQAPIWriteTaskToCKeyResultInformation result = null;

                                // Each task type has its own CLIQ write call on the chosen port;
                                // the returned information carries the Result and, on success, the
                                // TaskMark the key gave the task.
                                switch (task.TaskType)
                                {
                                    case CKeyTaskType.AddKeyToLOAK:
                                        CKeyTaskAddKeyToLOAK addKeyLO = (CKeyTaskAddKeyToLOAK)task.Data;
                                        // The electronic key's group decides between the normal
                                        // write and the ShortSID write: GroupSIDWrong selects
                                        // ShortSID.
                                        KeyGroup groupToCheckForShortSIDAddKeyToLOAK = keyGroupsService.GetKeyGroupByCLIQGroup(taskJobInformation.Job.IDSystem, addKeyLO.ElectronicKeyGroup);
                                        if (!groupToCheckForShortSIDAddKeyToLOAK.GroupSIDWrong)
                                        {
                                            result = CLIQAPI.CKeyTasks.WriteCKeyTaskAddKeyToLOAK(portToSendJobs, taskJobInformation.Job.IDSystem, addKeyLO.CylinderFCode, addKeyLO.CylinderGroup, addKeyLO.CylinderUID, addKeyLO.ElectronicKeyFCode, addKeyLO.ElectronicKeyGroup, addKeyLO.ElectronicKeyUID);
                                        }
                                        else
                                        {
                                            result = CLIQAPI.CKeyTasks.WriteCKeyTaskAddKeyToLOAK_ShortSID(portToSendJobs, taskJobInformation.Job.IDSystem, addKeyLO.CylinderFCode, addKeyLO.CylinderGroup, addKeyLO.CylinderUID, addKeyLO.ElectronicKeyFCode, addKeyLO.ElectronicKeyGroup, addKeyLO.ElectronicKeyUID);
                                        }
                                        break;
                                    case CKeyTaskType.DeleteKeyFromLOAK:
                                        CKeyTaskDeleteKeyFromLOAK deleteKeyLO = (CKeyTaskDeleteKeyFromLOAK)task.Data;
                                        result = CLIQAPI.CKeyTasks.WriteCKeyTaskDeleteKeyFromLOAK(portToSendJobs, taskJobInformation.Job.IDSystem, deleteKeyLO.CylinderFCode, deleteKeyLO.CylinderGroup, deleteKeyLO.CylinderUID, deleteKeyLO.ElectronicKeyFCode, deleteKeyLO.ElectronicKeyGroup, deleteKeyLO.ElectronicKeyUID, false);
                                        break;
                                    case CKeyTaskType.AddKeyToLOUK:
                                        CKeyTaskAddKeyToLOUK addKeyLY = (CKeyTaskAddKeyToLOUK)task.Data;
                                        result = CLIQAPI.CKeyTasks.WriteCKeyTaskAddKeyToLOUK(portToSendJobs, taskJobInformation.Job.IDSystem, addKeyLY.CylinderFCode, addKeyLY.CylinderGroup, addKeyLY.CylinderUID, addKeyLY.ElectronicKeyFCode, addKeyLY.ElectronicKeyGroup, addKeyLY.ElectronicKeyUID, false);
                                        break;
                                    case CKeyTaskType.DeleteKeyFromLOUK:
                                        CKeyTaskDeleteKeyFromLOUK deleteKeyLY = (CKeyTaskDeleteKeyFromLOUK)task.Data;
                                        result = CLIQAPI.CKeyTasks.WriteCKeyTaskDeleteKeyFromLOUK(portToSendJobs, taskJobInformation.Job.IDSystem, deleteKeyLY.CylinderFCode, deleteKeyLY.CylinderGroup, deleteKeyLY.CylinderUID, deleteKeyLY.ElectronicKeyFCode, deleteKeyLY.ElectronicKeyGroup, deleteKeyLY.ElectronicKeyUID);
                                        break;
                                    case CKeyTaskType.AddKeyGroupToLOAK:
                                        CKeyTaskAddKeyGroupToLOAK addKeyGroupLO = (CKeyTaskAddKeyGroupToLOAK)task.Data;
                                        // addKeyToLOAK holds a GroupSIDWrong flag. For a
                                        // Level3CKey group the flag comes from the system's CKeys
                                        // through CheckForGroupSIDWrong, and otherwise from the
                                        // key group entity. When it is true, the ShortSID write is
                                        // used.
                                        bool addKeyToLOAK = false;
                                        if (addKeyGroupLO.KeyGroupFCode == CLIQAPIFCode.Level3CKey)
                                        {
                                            addKeyToLOAK = CheckForGroupSIDWrong(taskJobInformation.Job.IDSystem, addKeyGroupLO.KeyGroupGroup);
                                        }
                                        else
                                        {
                                            addKeyToLOAK = keyGroupsService.GetKeyGroupByCLIQGroup(taskJobInformation.Job.IDSystem, addKeyGroupLO.KeyGroupGroup).GroupSIDWrong;
                                        }
                                        
                                        if (!addKeyToLOAK)
                                        {
                                            result = CLIQAPI.CKeyTasks.WriteCKeyTaskAddKeyGroupToLOAK(portToSendJobs, taskJobInformation.Job.IDSystem, addKeyGroupLO.CylinderFCode, addKeyGroupLO.CylinderGroup, addKeyGroupLO.CylinderUID, addKeyGroupLO.KeyGroupFCode, addKeyGroupLO.KeyGroupGroup);
                                        }
                                        else
                                        {
                                            result = CLIQAPI.CKeyTasks.WriteCKeyTaskAddKeyGroupToLOAK_ShortSID(portToSendJobs, taskJobInformation.Job.IDSystem, addKeyGroupLO.CylinderFCode, addKeyGroupLO.CylinderGroup, addKeyGroupLO.CylinderUID, addKeyGroupLO.KeyGroupFCode, addKeyGroupLO.KeyGroupGroup);
                                        }
                                        
                                        break;
                                    case CKeyTaskType.DeleteKeyGroupFromLOAK:
                                        CKeyTaskDeleteKeyGroupFromLOAK deleteKeyGroup = (CKeyTaskDeleteKeyGroupFromLOAK)task.Data;
                                        result = CLIQAPI.CKeyTasks.WriteCKeyTaskDeleteKeyGroupFromLOAK(portToSendJobs, taskJobInformation.Job.IDSystem, deleteKeyGroup.CylinderFCode, deleteKeyGroup.CylinderGroup, deleteKeyGroup.CylinderUID, deleteKeyGroup.KeyGroupFCode, deleteKeyGroup.KeyGroupGroup);
                                        break;
                                    case CKeyTaskType.WriteListSizes:
                                        CKeyTaskWriteCylinderListSizes writeListSizes = (CKeyTaskWriteCylinderListSizes)task.Data;
                                        result = CLIQAPI.CKeyTasks.WriteCKeyTaskWriteCylinderListSizes(portToSendJobs, writeListSizes.CylinderFCode, writeListSizes.CylinderGroup, writeListSizes.CylinderUID, writeListSizes.CylinderListSizes, writeListSizes.CylinderAsicVersion);
                                        break;
                                    case CKeyTaskType.ReadListSizes:
                                        CKeyTaskReadCylinderListSizes readListSizes = (CKeyTaskReadCylinderListSizes)task.Data;
                                        result = CLIQAPI.CKeyTasks.WriteCKeyTaskReadCylinderListSizes(portToSendJobs, readListSizes.CylinderFCode, readListSizes.CylinderGroup, readListSizes.CylinderUID);
                                        break;
                                    case CKeyTaskType.ReadAuditTrail:
                                        CKeyTaskReadCylinderAuditTrail readAuditTrail = (CKeyTaskReadCylinderAuditTrail)task.Data;
                                        result = CLIQAPI.CKeyTasks.WriteCKeyTaskReadCylinderAuditTrail(portToSendJobs, readAuditTrail.CylinderFCode, readAuditTrail.CylinderGroup, readAuditTrail.CylinderUID, readAuditTrail.NumberAudits);
                                        break;
                                    // A SwitchAuditTrail task is written as a COptions write
                                    // carrying the cylinder's COptions, the same call the
                                    // WriteCOptions case uses.
                                    case CKeyTaskType.SwitchAuditTrail:
                                        CKeyTaskSwitchAuditTrail switchAuditTrail = (CKeyTaskSwitchAuditTrail)task.Data;
                                        result = CLIQAPI.CKeyTasks.WriteCKeyTaskWriteCOptions(portToSendJobs, switchAuditTrail.CylinderFCode, switchAuditTrail.CylinderGroup, switchAuditTrail.CylinderUID, switchAuditTrail.CylinderCOptions);
                                        break;
                                    case CKeyTaskType.ReadCOptions:
                                        CKeyTaskReadCOptions readCOptions = (CKeyTaskReadCOptions)task.Data;
                                        result = CLIQAPI.CKeyTasks.WriteCKeyTaskReadCOptions(portToSendJobs, readCOptions.CylinderFCode, readCOptions.CylinderGroup, readCOptions.CylinderUID);
                                        break;
                                    case CKeyTaskType.WriteCOptions:
                                        CKeyTaskSyncCOptions syncCOptionsTask = (CKeyTaskSyncCOptions)task.Data;
                                        result = CLIQAPI.CKeyTasks.WriteCKeyTaskWriteCOptions(portToSendJobs, syncCOptionsTask.CylinderFCode, syncCOptionsTask.CylinderGroup, syncCOptionsTask.CylinderUID, syncCOptionsTask.CylinderCOptions);
                                        break;
                                }

                                // Each accepted task's mark is stored as a CKeyTask linked to the
                                // job ID; the receive processes read these marks back to learn
                                // whether the cylinder ran the task.
                                if (result.Result == CLIQAPISendCKeyTaskResult.OK)
                                {
                                    cKeyTasksService.CreateCKeyTask(new CKeyTask(taskJobInformation.Job.IDSystem, taskJobInformation.Job.ID, result.TaskMark));
                                }
                                else
                                {
                                    // Controlar el error y continuar con siguientes tareas
                                    if (result.Result == CLIQAPISendCKeyTaskResult.LOTFull)
                                    {
                                        jobsWithMemoryFull++;
                                    }
                                    jobNotSent = true;
                                    // The first failed task ends the job. For example, a job of 5
                                    // tasks failing at j = 1 advances numCurrentTask by 5 - 1 - 1
                                    // = 3, so the job accounts for all 5 tasks in total.
                                    numCurrentTask += numJobTasks - j - 1;
                                    break;
                                }
                            }

                            // Only a job whose tasks were all accepted becomes Pending; a job with
                            // a failed task keeps its Planned status and appears again in the next
                            // send.
                            if (!jobNotSent)
                            {
                                // Marcar la tarea como pendiente
                                taskJobInformation.Job.Status = JobStatus.Pending;

                                // The job is bound to the key that received its tasks: the key
                                // read from the Key port, or otherwise the authenticated system
                                // key. GetPendingCylinderJobsByCKey later finds the job through
                                // this IDCKey.
                                if (portToSendJobs == CLIQAPIPDPort.Key)
                                {
                                    CLIQAPIElementIdentity CLIQOIdentity = ServiceLocator.Current.GetService<ICLIQAPIInformation>().ReadElementIdentity(portToSendJobs);
                                    taskJobInformation.Job.IDCKey = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByCLIQOIdentity(ProgramContext.Current.System.CurrentSystem.ID, CLIQOIdentity.Group, CLIQOIdentity.UID).ID;
                                }
                                else
                                {
                                    taskJobInformation.Job.IDCKey = ProgramContext.Current.Authentication.AuthenticatedCKey.ID;
                                }

                                cylinderJobsService.UpdateCylinderJob(taskJobInformation.Job);
                                
                                // Only the first sent job of each cylinder switches the cylinder
                                // to CylinderPending and saves it.
                                if (!cylindersProgrammedWithJobs.TryGetValue(taskJobInformation.Job.IDElement, out Cylinder cylinder))
                                {
                                    cylindersProgrammedWithJobs.Add(taskJobInformation.Job.IDElement, taskJobInformation.Job.Cylinder);
                                    taskJobInformation.Job.Cylinder.JobElementStatus = JobElementStatus.CylinderPending;
                                    cylindersService.UpdateCylinder(taskJobInformation.Job.Cylinder);
                                }

                                // Actualizar la tarea en la lista de envío
                                UpdateToDoListCylinderInformationItem(toDoListItems, taskJobInformation.Job.Cylinder, taskJobInformation.Job.CylinderSide);

                                // Apuntar una tarea OK
                                jobsSent++;
                            }
                            else
                            {
                                // Eliminar de la llave las tareas enviadas
                                List<CKeyTask> cKeyTasks = cKeyTasksService.GetCKeyTasksByJob(taskJobInformation.Job);
                                // Tasks already written for a failed job are deleted from the key
                                // one by one through the system key port, and then its CKeyTask
                                // records are deleted; the error counter rises only when records
                                // were found.
                                if (cKeyTasks != null)
                                {
                                    int numCKeyTasks = cKeyTasks.Count;
                                    for (int j = 0; j < numCKeyTasks; j++)
                                    {
                                        // TaskMark is narrowed to short because the CLIQ task
                                        // calls take the mark as a short.
                                        short taskMark = (short)cKeyTasks[j].TaskMark;
                                        var returnValue = CLIQAPI.CKeyTasks.DeleteCKeyTask(CLIQAPIPDPort.SystemKey, taskMark);
                                        // Si ha habido error intrascendente, no tratar de nuevo
                                    }

                                    // Eliminar las tareas de los cilindros del fichero de tareas...
                                    cKeyTasksService.DeleteCKeyTasksByJob(taskJobInformation.Job);

                                    // Apuntar una tarea Wrong
                                    jobsWithErrors++;
                                }
                            }

                            transactionScope.Complete();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The job's transaction scope was left without Complete, so its database
                        // changes are not committed, and the job is counted as an error.
                        LogManager.LogException(ex);

                        jobsWithErrors++;
                    }
                }
                
                // The result must be stored before the view closes, because
                // SendCylinderTasksToCKey looks for it as soon as ShowProgressView returns.
                ParameterManager.AddParameter(new SendJobsToCKeyResultParameter(jobsSent, jobsWithErrors, jobsWithMemoryFull, toDoListItems, jobsWithMemoryNotEnoughError_LOAK, jobsWithMemoryNotEnoughError_LOUK, jobsWithWrongCOptionError));
                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.SendTasksToCKey);
            }
            catch (Exception ex)
            {
                // No result is stored on this path; the exception is handed to the progress view
                // through ThrowProgressException.
                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.SendTasksToCKey);
                ProgressViewActions.ThrowProgressException(ViewProgressTaskIDs.SendTasksToCKey, ex);
            }
        }

        /// <summary>
        /// Reads back the tasks of every Pending cylinder job bound to the key. A job whose task
        /// marks all read back as executed is deleted, processed by JobProcessor, and its
        /// cylinder's status is recomputed. Any other job returns to Planned with IDCKey 0. The
        /// key's task list is then cleared, and the per-cylinder summary is stored for the caller.
        /// </summary>
        private void ReceiveCylinderTasksFromCKeyProcess(CLIQAPIPDPort cLIQAPIPDPort)
        {
            ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();
            ICKeyTasksService cKeyTasksService = ServiceLocator.Current.GetService<ICKeyTasksService>();
            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();

            try
            {
                CKey currentCKey = ProgramContext.Current.Authentication.AuthenticatedCKey;
                // On the Key port, the key there is authenticated and then identified from its
                // CLIQ identity, replacing the authenticated system key as the source of jobs.
                if (cLIQAPIPDPort == CLIQAPIPDPort.Key)
                {
                    CLIQAPICKeyAuthenticationResult authLlaveResult = ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateCKey(cLIQAPIPDPort, false, false);

                    CLIQAPIElementIdentity CLIQOIdentity = ServiceLocator.Current.GetService<ICLIQAPIInformation>().ReadElementIdentity(cLIQAPIPDPort);

                    currentCKey = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByCLIQOIdentity(ProgramContext.Current.System.CurrentSystem.ID, CLIQOIdentity.Group, CLIQOIdentity.UID);
                }
                   
                // Obtener las tareas pendientes programadas para la llave lógica (se obtendran los cilindros programados y el número de tareas de cada uno de ellos)

                ObservableCollection<Job> jobs = cylinderJobsService.GetPendingCylinderJobsByCKey(currentCKey);
                // cKeyTasksList runs parallel to jobs by index; an entry may be null, which gives
                // that job zero marks to read.
                ObservableCollection<ReceiveJobsListCylinderInformationItem> jobsListItems = new ObservableCollection<ReceiveJobsListCylinderInformationItem>();

                int numJobs = jobs.Count;
                int numTotalJobs = 0;
                int numCurrentJob = 0;
                List<List<CKeyTask>> cKeyTasksList = new List<List<CKeyTask>>();
                for (int i = 0; i < numJobs; i++)
                {
                    Job job = jobs[i];
                    List<CKeyTask> cKeyTasks = cKeyTasksService.GetCKeyTasksByJob(job);
                    cKeyTasksList.Add(cKeyTasks);
                    if (cKeyTasks != null)
                    {
                        // numTotalJobs counts task marks, not jobs, and is the progress maximum:
                        // for example, jobs with 2, 4 and no marks give 6.
                        numTotalJobs += cKeyTasks.Count;
                    }
                }

                // Mensaje de obtener tareas y barra de progreso
                string progressMessage = LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1366598)];
                ProgressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.ReceiveTasksFromCKey, true, false);
                ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.ReceiveTasksFromCKey, string.Format(progressMessage, 0, numTotalJobs), 0, numTotalJobs, 0);

                // Built before any job is deleted, this holds, for each cylinder ID, how many jobs
                // of this batch have the same Cylinder by ==. For example, jobs on cylinders 4, 4
                // and 9 give {4: 2, 9: 1}; the count is passed to JobProcessor.ProcessJob.
                Dictionary<int, int> numJobsPerCylinder = new Dictionary<int, int>();
                for (int i = 0; i < numJobs; i++)
                {
                    int numCylinderJobs = jobs.Count(a => a.Cylinder == jobs[i].Cylinder);

                    if (!numJobsPerCylinder.ContainsKey(jobs[i].Cylinder.ID))
                    {
                        numJobsPerCylinder.Add(jobs[i].Cylinder.ID, numCylinderJobs);
                    }
                }

                // Intentar obtener y aplicar las tareas en cada caso/cilindro
                for (int i = 0; i < numJobs; i++)
                {
                    Job job = jobs[i];

                    bool result = true; // Para controlar si una tarea ha ido bien o no dentro del conjunto de tareas de un cilindro y, por tanto, dejarla disponible o no para ser enviada al cilindro
                    bool resultNotCompleted = false; // Para controlar si la tarea ha ido bien pero no todas las incidencias se han eliminado del cilindro (por ejemplo, pérdida de alimentación antes de borrar las incidencias)
                    int numTasks = 0;
                    if (cKeyTasksList[i] != null)
                    {
                        numTasks = cKeyTasksList[i].Count;
                    }

                    try
                    {
                        // Each job's reading, deletion or replanning commits in its own
                        // transaction scope, so one failed job does not undo the others.
                        using (TransactionScope transactionScope = this.DatabaseManager.GenerateTransactionScope())
                        {
                            for (int j = 0; j < numTasks; j++)
                            {
                                numCurrentJob++;

                                // Actualizar mensaje de progreso del proceso
                                ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.ReceiveTasksFromCKey, string.Format(progressMessage, numCurrentJob, numTotalJobs), 0, numTotalJobs, numCurrentJob);

                                CKeyTask cKeyTask = cKeyTasksList[i][j];

                                LogManager.LogTechnical(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(45222) + job.Reason.ToString());

                                // Each mark is read on the same port the key is in. An OK read of
                                // a task not executed ends the job as not completed. Any other
                                // result ends it as not executed and skips its remaining marks in
                                // the progress count, with an extra dialog when the key reports
                                // OutOfMemory.
                                CLIQAPIReadTaskFromCKeyResultInformation completedTask = CLIQAPI.CKeyTasks.ReadCKeyTask(cLIQAPIPDPort, (short)cKeyTask.TaskMark);
                                if (completedTask.Result == CLIQAPIReadTaskFromCKeyResult.OK)
                                {
                                    if (!completedTask.Executed)
                                    {
                                        result = false;
                                        resultNotCompleted = true;
                                        break;
                                    }
                                }
                                else if (completedTask.Result != CLIQAPIReadTaskFromCKeyResult.OK || !completedTask.Executed)
                                {
                                    result = false;
                                    numCurrentJob += numTasks - j - 1;
                                    if (completedTask.Result == CLIQAPIReadTaskFromCKeyResult.OutOfMemory)
                                    {
                                        MessageDialogManager.ShowInformation(LanguageManager[StringResourcesKey.CLIQ_EXTENDED_ERROR_98005]);
                                    }
                                    break;
                                }
                            }

                            // A job with no marks never enters the read loop, so result stays true
                            // and the job is handled as executed.
                            if (result)
                            {
                                // Borrar la tarea y marcarla como aplicada
                                int numJobsPerCylinder_ = 0;
                                bool success = numJobsPerCylinder.TryGetValue(job.Cylinder.ID, out numJobsPerCylinder_);
                                // The job is deleted before processing, and DataLoaded is cleared
                                // on the service; the pending and planned checks that follow then
                                // decide the cylinder's status.
                                cylinderJobsService.DeleteJob(job);
                                cylinderJobsService.DataLoaded = false;

                                // Si el cilindro ya no tiene tareas pendientes, actualizar su estado según las planificadas
                                if (!cylinderJobsService.AreTherePendingJobsForCylinder(job.IDSystem, job.Cylinder.ID, null))
                                {
                                    if (cylinderJobsService.AreTherePlannedJobsForCylinder(job.IDSystem, job.Cylinder.ID, null))
                                    {
                                        job.Cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                                    }
                                    else
                                    {
                                        job.Cylinder.JobElementStatus = JobElementStatus.None;
                                    }

                                    cylindersService.UpdateCylinder(job.Cylinder);
                                }

                                // ProcessJob returning true records the job as executed and false
                                // as not completed; in both cases the job's CKeyTask records are
                                // deleted.
                                try
                                {
                                    // Procesar la tarea
                                    if (JobProcessor.ProcessJob(job, numJobsPerCylinder_, cLIQAPIPDPort))
                                    {
                                        UpdateReceivedJobsListItem(jobsListItems, job.Cylinder, job.CylinderSide, ReceivedJobResult.Executed);
                                    }
                                    else
                                    {
                                        UpdateReceivedJobsListItem(jobsListItems, job.Cylinder, job.CylinderSide, ReceivedJobResult.NotCompleted);
                                    }

                                    cKeyTasksService.DeleteCKeyTasksByJob(job);
                                }
                                catch
                                {
                                    // When processing throws, the job deleted above is created
                                    // again as Planned with IDCKey 0, and its cylinder returns to
                                    // CylinderPlanned.
                                    cKeyTasksService.DeleteCKeyTasksByJob(job);

                                    job.Status = JobStatus.Planned;
                                    job.IDCKey = 0;

                                    cylinderJobsService.CreateCylinderJob(job);
                                    job.Cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                                    cylindersService.UpdateCylinder(job.Cylinder);

                                    List<Job> cylinderJobs = new List<Job>(cylinderJobsService.GetCylinderJobsBySystem(job.Cylinder.IDSystem));
                                    List<Job> systemCylinderJobs = new List<Job>(cylinderJobsService.GetCylinderJobsBySystem(job.Cylinder.IDSystem));
                                    // A Reprogram job for this cylinder and side is added only if
                                    // none with reason Reprogramming exists, so repeated failures
                                    // do not stack several of them.
                                    List<Job> reprogrammingJobs = systemCylinderJobs.FindAll(x => (x.Cylinder == job.Cylinder) && (x.Reason == JobReason.Reprogramming) && (x.CylinderSide == job.CylinderSide));
                                    if (reprogrammingJobs.Count == 0)
                                    {
                                        // Goes through IJobActions from ServiceLocator and creates
                                        // an ordinary Planned cylinder job with auxiliary element
                                        // 0, followed by an information dialog.
                                        ServiceLocator.Current.GetService<IJobActions>().CreateCylinderJob(job.Cylinder, JobType.Reprogram, JobReason.Reprogramming, 0, job.CylinderSide);
                                        MessageDialogManager.ShowInformation(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(87680)]);
                                    }

                                    MessageManager.Process<RefreshJobNotificationsMessage>(new RefreshJobNotificationsMessage());

                                    UpdateReceivedJobsListItem(jobsListItems, job.Cylinder, job.CylinderSide, ReceivedJobResult.Error);
                                }
                            }
                            else
                            {
                                // The job still exists, so UpdateCylinderJob is enough here. Its
                                // marks are dropped, and it returns to Planned with IDCKey 0 so a
                                // later send can bind it to a key again. The cylinder is shown as
                                // CylinderPlanned.
                                cKeyTasksService.DeleteCKeyTasksByJob(job);

                                job.Status = JobStatus.Planned;
                                job.IDCKey = 0;

                                cylinderJobsService.UpdateCylinderJob(job);

                                job.Cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                                cylindersService.UpdateCylinder(job.Cylinder);

                                if (resultNotCompleted)
                                {
                                    UpdateReceivedJobsListItem(jobsListItems, job.Cylinder, job.CylinderSide, ReceivedJobResult.NotCompleted);
                                }
                                else
                                {
                                    UpdateReceivedJobsListItem(jobsListItems, job.Cylinder, job.CylinderSide, ReceivedJobResult.NotExecuted);
                                }
                            }

                            transactionScope.Complete();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The row is recorded as Error, which UpdateReceivedJobsListItem counts as
                        // not completed.
                        LogManager.LogException(ex);

                        // Agregar a lista de tareas no ejecutadas...
                        UpdateReceivedJobsListItem(jobsListItems, job.Cylinder, job.CylinderSide, ReceivedJobResult.Error);
                    }
                }

                // The key's task list is cleared once after every job, whatever the individual
                // outcomes; a failure here shows a communication error but does not stop the
                // summary.
                try
                {
                    CLIQAPI.CKeyTasks.DeleteCKeyLOT(cLIQAPIPDPort);
                }
                catch (Exception ex)
                {
                    LogManager.LogException(ex);
                    MessageDialogManager.ShowError(LanguageManager[StringResourcesKey.TASK_ERROR_IN_COMMUNICATION_PROCESS]);
                }

                // Each row's overall JobResult is settled before the list is stored for the
                // caller's summary and report.
                UpdateReceivedJobsListSummary(jobsListItems);

                // The total passed is the number of jobs, not task marks; the cylinder job service
                // is then reset for the current system before the job list refreshes.
                ParameterManager.AddParameter(new ReceiveJobsFromCKeyResultParameter(jobs.Count, jobsListItems));
                ServiceLocator.Current.GetService<ICylinderJobsService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);

                MessageManager.Send(new RefreshJobListRequestMessage());
                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.ReceiveTasksFromCKey);
            }
            catch (Exception ex)
            {
                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.ReceiveTasksFromCKey);
                ProgressViewActions.ThrowProgressException(ViewProgressTaskIDs.ReceiveTasksFromCKey, ex);
            }
        }
        
        /// <summary>
        /// Same reading scheme as the CKey path, with these differences: jobs come from the LOT
        /// service for the replacement key, marks are read through ReadReplacementKeyTask, and jobs
        /// are applied by JobProcessorLOTJob. No progress bar is updated. A job whose marks do not
        /// all read as executed is left untouched, with its marks kept.
        /// </summary>
        private void ReceiveCylinderTasksFromLOTKeyProcess(ElectronicKey physicalElectronicKey)
        {
            ILOTJobsService lotJobsService = ServiceLocator.Current.GetService<ILOTJobsService>();
            ICKeyTasksService cKeyTasksService = ServiceLocator.Current.GetService<ICKeyTasksService>();
            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();

            try
            {
                // Only pending jobs of this physical key are read; the marks for each are loaded
                // up front, in the same order as the jobs.
                ObservableCollection<Job> jobs = lotJobsService.GetPendingCylinderJobsByReplacementKey(physicalElectronicKey);
                ObservableCollection<ReceiveJobsListCylinderInformationItem> jobsListItems = new ObservableCollection<ReceiveJobsListCylinderInformationItem>();

                Utils.Jobs.JobProcessors.JobProcessorLOTJob jobProcessorLOTJob = new Utils.Jobs.JobProcessors.JobProcessorLOTJob();

                int numJobs = jobs.Count;
                // jobsFinished decides whether the device's task list may be wiped at the end.
                int jobsFinished = 0;
                List<List<CKeyTask>> cKeyTasksList = new List<List<CKeyTask>>();
                for (int i = 0; i < numJobs; i++)
                {
                    Job job = jobs[i];
                    List<CKeyTask> cKeyTasks = cKeyTasksService.GetCKeyTasksByJob(job);
                    cKeyTasksList.Add(cKeyTasks);
                }

                // Intentar obtener y aplicar las tareas en cada caso/cilindro
                for (int i = 0; i < numJobs; i++)
                {
                    Job job = jobs[i];

                    bool result = true; // Para controlar si una tarea ha ido bien o no dentro del conjunto de tareas de un cilindro y, por tanto, dejarla disponible o no para ser enviada al cilindro
                    bool resultNotCompleted = false; // Para controlar si la tarea ha ido bien pero no todas las incidencias se han eliminado del cilindro (por ejemplo, pérdida de alimentación antes de borrar las incidencias)
                    int numTasks = 0;
                    if (cKeyTasksList[i] != null)
                    {
                        numTasks = cKeyTasksList[i].Count;
                    }

                    try
                    {
                        using (TransactionScope transactionScope = this.DatabaseManager.GenerateTransactionScope())
                        {
                            for (int j = 0; j < numTasks; j++)
                            {
                                CKeyTask cKeyTask = cKeyTasksList[i][j];

                                LogManager.LogTechnical(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(45222) + job.Reason.ToString());

                                // Unlike the CKey path, no port is passed; the replacement key's
                                // task is read by its mark alone.
                                CLIQAPIReadTaskFromCKeyResultInformation completedTask = CLIQAPI.CKeyTasks.ReadReplacementKeyTask((short)cKeyTask.TaskMark);
                                if (completedTask.Result == CLIQAPIReadTaskFromCKeyResult.OK)
                                {
                                    if (!completedTask.Executed)
                                    {
                                        result = false;
                                        resultNotCompleted = true;
                                        break;
                                    }
                                }
                                else if (completedTask.Result != CLIQAPIReadTaskFromCKeyResult.OK || !completedTask.Executed)
                                {
                                    result = false;
                                    if (completedTask.Result == CLIQAPIReadTaskFromCKeyResult.OutOfMemory)
                                    {
                                        MessageDialogManager.ShowInformation(LanguageManager[StringResourcesKey.CLIQ_EXTENDED_ERROR_98005]);
                                    }
                                    break;
                                }
                            }

                            // jobsFinished is raised before processing, so a job whose processing
                            // throws below still counts as finished.
                            if (result)
                            {
                                // Leída OK: eliminar la tarea y procesarla
                                jobsFinished++;
                                // The cylinder is taken before the job is deleted, for use in the
                                // catch below.
                                Cylinder jobCylinder = job.Cylinder;
                                lotJobsService.DeleteJob(job);

                                // Procesar la tarea
                                try
                                {
                                    if (jobProcessorLOTJob.ProcessJob(job))
                                    {
                                        UpdateReceivedJobsListItem(jobsListItems, job.Cylinder, job.CylinderSide, ReceivedJobResult.Executed);
                                    }
                                    else
                                    {
                                        UpdateReceivedJobsListItem(jobsListItems, job.Cylinder, job.CylinderSide, ReceivedJobResult.NotCompleted);
                                    }

                                    cKeyTasksService.DeleteCKeyTasksByJob(job);

                                }
                                catch
                                {
                                    // Problemas al tramitar la tarea, volver a generar la tarea y apuntar el error...

                                    lotJobsService.CreateLOTJob(job);

                                    // A cylinder already CylinderPending, with tasks sent to a
                                    // CKey, keeps that status; otherwise it returns to
                                    // CylinderPlanned and is saved.
                                    if (jobCylinder.JobElementStatus != JobElementStatus.CylinderPending)
                                    {
                                        jobCylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                                        cylindersService.UpdateCylinder(jobCylinder);
                                    }


                                    MessageManager.Process<RefreshJobNotificationsMessage>(new RefreshJobNotificationsMessage());

                                    UpdateReceivedJobsListItem(jobsListItems, job.Cylinder, job.CylinderSide, ReceivedJobResult.Error);
                                }
                            }
                            else
                            {

                                // The job and its CKeyTask records stay as they are, and
                                // jobsFinished is not raised, so the key's task list survives for
                                // another read.
                                if (resultNotCompleted)
                                {
                                    UpdateReceivedJobsListItem(jobsListItems, job.Cylinder, job.CylinderSide, ReceivedJobResult.NotCompleted);
                                }
                                else
                                {
                                    UpdateReceivedJobsListItem(jobsListItems, job.Cylinder, job.CylinderSide, ReceivedJobResult.NotExecuted);
                                }
                            }

                            transactionScope.Complete();
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.LogException(ex);

                        // Agregar a lista de tareas no ejecutadas...
                        UpdateReceivedJobsListItem(jobsListItems, job.Cylinder, job.CylinderSide, ReceivedJobResult.Error);
                    }
                }

                // Borrar el fichero TSK
                try
                {
                    // The replacement key's task list is wiped only when every job finished.
                    if (jobsFinished == numJobs)
                    {
                        CLIQAPI.CKeyTasks.DeleteKeyLOT();
                    }
                }
                catch (Exception ex)
                {
                    LogManager.LogException(ex);
                }

                // Same finish as the CKey path: settle the rows, store the result with the job
                // count, reset the LOT job service for the current system and refresh the job
                // list.
                UpdateReceivedJobsListSummary(jobsListItems);

                ParameterManager.AddParameter(new ReceiveJobsFromCKeyResultParameter(jobs.Count, jobsListItems));
                ServiceLocator.Current.GetService<ILOTJobsService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);

                MessageManager.Send(new RefreshJobListRequestMessage());
                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.ReceiveTasksFromLOTKey);
            }
            catch (Exception ex)
            {
                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.ReceiveTasksFromLOTKey);
                ProgressViewActions.ThrowProgressException(ViewProgressTaskIDs.ReceiveTasksFromLOTKey, ex);
            }
        }

        /// <summary>
        /// Removes the planned jobs behind the given rows in one transaction: rows marked
        /// NotAllowed are skipped, and each other row expands into the planned jobs of its cylinder
        /// side. Reprogramming jobs also have their pending access states restored.
        /// </summary>
        private void DeleteCylinderJobsProcess(ObservableCollection<Job> summarizedJobs)
        {
            JobRemover jobRemover = new JobRemover();

            try
            {
                int numSummarizedJobs = summarizedJobs.Count;

                ProgressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.DeleteCylinderJobs, true, false);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.DeleteCylinderJobs, 0, numSummarizedJobs, 0);

                // The summary rows are replaced by the planned jobs they stand for, and the
                // progress messages from here on use that job count.
                List<Job> jobs = GetCylinderJobsToResendToLOT(summarizedJobs).ToList();
                numSummarizedJobs = jobs.Count;
                using (TransactionScope transactionScope = this.DatabaseManager.GenerateAsyncTransactionScope())
                {
                    string progressMessage = LanguageManager[StringResourcesKey.TASK_DELETING_FILE_CYLINDER_TASK];
                    for (int i = 0; i < numSummarizedJobs; i++)
                    {
                        Job job = jobs[i];

                        string msg = string.Format(progressMessage, (i + 1), numSummarizedJobs);

                        ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.DeleteCylinderJobs, msg, 0, numSummarizedJobs, i);

                        // Eliminar de base de datos
                        jobRemover.RemoveCylinderJob(job);

                        // Restore the accesses left pending by the reprogramming job
                        if (job.Reason == JobReason.Reprogramming)
                        {
                            DeleteReprogrammingJobRelatedTasks(job);
                        }
                    }

                    transactionScope.Complete();
                }

                // Stored only after the transaction completes; false, false means neither
                // cancelled nor a controller error.
                ParameterManager.AddParameter(new DeleteJobsResultParameter(false, false));
                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.DeleteCylinderJobs);
            }
            catch (Exception ex)
            {
                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.DeleteCylinderJobs);
                ProgressViewActions.ThrowProgressException(ViewProgressTaskIDs.DeleteCylinderJobs, ex);
            }
        }

        /// <summary>
        /// Restores the accesses a Reprogramming job left pending, at the cylinder's AccessesIndex
        /// and only on the job's side (Both covers A and B). For key groups, PPlus becomes ON. For
        /// functional keys with nonzero CLIQ group and UID, PPlus becomes ON and each X_PPlus
        /// becomes X_ON.
        /// </summary>
        private void DeleteReprogrammingJobRelatedTasks(Job job)
        {
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            IKeyGroupsService keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
            ObservableCollection<KeyGroup> keyGroups = keyGroupsService.GetKeyGroupsBySystem(job.Cylinder.IDSystem);
            // Every key group of the cylinder's system is written back, including groups whose
            // access did not change.
            foreach (KeyGroup group in keyGroups)
            {
                Accesses accesses = accessesService.GetAccessesByID(job.Cylinder.IDSystem, AccessesKeyType.KeyGroup, group.ID);
                AccessTypes accessType = accesses.GetAccess(job.Cylinder.AccessesIndex);

                // Side A is handled for A and Both, side B for B and Both, so a Both job converts
                // both halves of the access.
                if (job.CylinderSide == LockchartAccessSide.A || job.CylinderSide == LockchartAccessSide.Both)
                {
                    if (accessType.A == AccessType.PPlus)
                    {
                        accessType.A = AccessType.ON;
                    }
                }

                if (job.CylinderSide == LockchartAccessSide.B || job.CylinderSide == LockchartAccessSide.Both)
                {
                    if (accessType.B == AccessType.PPlus)
                    {
                        accessType.B = AccessType.ON;
                    }
                }

                accesses.SetAccess(job.Cylinder.AccessesIndex, accessType);

                accessesService.UpdateAccesses(accesses);
            }

            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            ObservableCollection<ElectronicKey> electronicKeys = electronicKeysService.GetElectronicKeysBySystem(job.IDSystem);
            // Keys not in Functional programming mode, or with a CLIQ group or UID of 0, are
            // skipped and their accesses are not written.
            foreach (ElectronicKey electronicKey in electronicKeys)
            {
                if (electronicKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional)
                {
                    if (electronicKey.CLIQGroup > 0)
                    {
                        if (electronicKey.CLIQUID > 0)
                        {
                            Accesses accesses = accessesService.GetAccessesByID(job.Cylinder.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
                            AccessTypes accessType = accesses.GetAccess(job.Cylinder.AccessesIndex);

                            if (job.CylinderSide == LockchartAccessSide.A || job.CylinderSide == LockchartAccessSide.Both)
                            {
                                if (accessType.A == AccessType.PPlus)
                                {
                                    accessType.A = AccessType.ON;
                                }

                                // Each conversion lands on a value with no PPlus part, so at most
                                // one of these checks changes the access: for example, ON_PPlus
                                // becomes ON_ON, and no later check matches it.
                                if (accessType.A == AccessType.ON_PPlus)
                                {
                                    accessType.A = AccessType.ON_ON;
                                }

                                if (accessType.A == AccessType.OFF_PPlus)
                                {
                                    accessType.A = AccessType.OFF_ON;
                                }

                                if (accessType.A == AccessType.Plus_PPlus)
                                {
                                    accessType.A = AccessType.Plus_ON;
                                }

                                if (accessType.A == AccessType.Minus_PPlus)
                                {
                                    accessType.A = AccessType.Minus_ON;
                                }
                            }

                            if (job.CylinderSide == LockchartAccessSide.B || job.CylinderSide == LockchartAccessSide.Both)
                            {
                                if (accessType.B == AccessType.PPlus)
                                {
                                    accessType.B = AccessType.ON;
                                }

                                if (accessType.B == AccessType.ON_PPlus)
                                {
                                    accessType.B = AccessType.ON_ON;
                                }

                                if (accessType.B == AccessType.OFF_PPlus)
                                {
                                    accessType.B = AccessType.OFF_ON;
                                }

                                if (accessType.B == AccessType.Plus_PPlus)
                                {
                                    accessType.B = AccessType.Plus_ON;
                                }

                                if (accessType.B == AccessType.Minus_PPlus)
                                {
                                    accessType.B = AccessType.Minus_ON;
                                }
                            }

                            accesses.SetAccess(job.Cylinder.AccessesIndex, accessType);

                            accessesService.UpdateAccesses(accesses);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the replacement key's task list on the device first; if that call throws, no jobs
        /// are removed. Otherwise every pending LOT job of the key is removed through
        /// JobRemoverLOTJob in one transaction.
        /// </summary>
        private void DeleteCylinderTasksInLOTProcess(ElectronicKey physicalElectronicKey)
        {
            ILOTJobsService lotJobsService = ServiceLocator.Current.GetService<ILOTJobsService>();

            try
            {
                // The device list is cleared before the database, so a failure in the removals
                // below can leave jobs whose tasks are no longer on the key.
                CLIQAPI.CKeyTasks.DeleteKeyLOT();

                ObservableCollection<Job> jobs = lotJobsService.GetPendingCylinderJobsByReplacementKey(physicalElectronicKey);

                int numJobs = jobs.Count;

                ProgressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.DeleteCylinderJobs, true, false);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.DeleteCylinderJobs, 0, numJobs, 0);

                Utils.Jobs.JobRemovers.JobRemoverLOTJob jobRemoverLOTJob = new Utils.Jobs.JobRemovers.JobRemoverLOTJob();

                using (TransactionScope transactionScope = this.DatabaseManager.GenerateAsyncTransactionScope())
                {
                    string progressMessage = LanguageManager[StringResourcesKey.TASK_DELETING_FILE_CYLINDER_TASK];
                    for (int i = 0; i < numJobs; i++)
                    {
                        Job job = jobs[i];

                        string msg = string.Format(progressMessage, (i + 1), numJobs);

                        ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.DeleteCylinderJobs, msg, 0, numJobs, i);

                        // Eliminar de base de datos
                        jobRemoverLOTJob.RemoveJob(job);
                    }

                    transactionScope.Complete();
                }

                ParameterManager.AddParameter(new DeleteJobsResultParameter(false, false));
                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.DeleteCylinderJobs);
            }
            catch (Exception ex)
            {
                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.DeleteCylinderJobs);
                ProgressViewActions.ThrowProgressException(ViewProgressTaskIDs.DeleteCylinderJobs, ex);
            }
        }

        #endregion

        #region CKey to Cylinder - Send Cylinder Tasks To CKey

        /// <summary>
        /// Adds a (cylinder, side) item only once. For example, two sent jobs for cylinder 3 side A
        /// give one item, and a job for its side B adds a second.
        /// </summary>
        private void UpdateToDoListCylinderInformationItem(ObservableCollection<ToDoListCylinderInformationItem> toDoList, Cylinder cylinder, LockchartAccessSide side)
        {
            int numJobsListItems = toDoList.Count;
            for (int i = 0; i < numJobsListItems; i++)
            {
                if (toDoList[i].Cylinder.ID == cylinder.ID)
                {
                    if (toDoList[i].CylinderSide == side)
                    {
                        return;
                    }
                }
            }

            toDoList.Add(new ToDoListCylinderInformationItem(cylinder, side));
        }

        /// <summary>
        /// Returns the GroupSIDWrong flag of the first CKey of the matching type in the system, or
        /// false when there is none. A cliqGroup equal to MasterCKeyGroup.Value matches Master
        /// keys, and any other value matches Normal keys.
        /// </summary>
        private bool CheckForGroupSIDWrong(int idSystem, int cliqGroup)
        {
            ObservableCollection<CKey> cKeys = CKeyService.GetCKeysBySystem(idSystem);
            int numCKeys = cKeys.Count;
            for (int i = 0; i < numCKeys; i++)
            {
                CKey cKey = cKeys[i];
                // cliqGroup is compared only with the master group value and never with each key's
                // own group, so it selects a key type rather than a particular key.
                if (cliqGroup == MasterCKeyGroup.Value)
                {
                    if (cKey.Type == CKeyType.Master)
                    {
                        return cKey.GroupSIDWrong;
                    }
                }
                else
                {
                    if (cKey.Type == CKeyType.Normal)
                    {
                        return cKey.GroupSIDWrong;
                    }
                }
            }

            return false;
        }

        #endregion
                
        #endregion

        #endregion
    }
}
