/*
 * Converts each previous task list record from the imported SGUFI data into a cylinder job and
 * stores it through the jobs transceiver. Save walks the previous task lists in order. For each
 * record it resolves the key, the auxiliary element (an electronic key or a key group) and the
 * cylinder through the lookup dictionaries in the adapter context. It derives the job's reason
 * from EndX and its cylinder side from Side, where 1 means side B and any other value means side
 * A. A record whose PID also appears as NumPrevTL in the imported task lists becomes a Pending job
 * with CKeyTasks, otherwise it stays Planned.
 */
using System;
using Newtonsoft.Json;
using ElvoTor.DataModel;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections;
using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.Transceivers.Interfaces;

namespace ElvoTor.FileFormats.A2B.Adapters
{
    public class SGUFIA2BCylinderJobsAdapter : SGUFIA2BAdapterBase
    {
        public SGUFIA2BCylinderJobsAdapter(SGUFIAdapterContext context) : base(context) { }

        /// <summary>
        /// Insert data in destination database
        /// </summary>
        public new void Save()
        {
            // Sequential job ID: the first stored job gets 1, the next 2, and so on. The same
            // value is passed as the job ID of the CKeyTask rows, so it is raised only after the
            // job and its tasks have been created.
            int cylJobsInt = 1;
            var previousTaskListsCount = this.AdapterContext.ImportedData.PreviousTaskLists.Count;

            for (int i = 0; i < previousTaskListsCount; i++)
            {
                var previousTaskList = this.AdapterContext.ImportedData.PreviousTaskLists[i];

                int prevTaskListNum = previousTaskList.PID;
                // Checked before the job is built so the status can be picked later; it matches
                // this record's PID against NumPrevTL of every imported task list.
                bool existsTaskList = this.ExistsTaskListByNumPrevTaskList(prevTaskListNum);

                //get key
                Job job = new Job();
                CKey key = this.PopulateCKeyByCKeyPID(previousTaskList.PIDCKey);
                // An unknown PIDCKey throws here, ending the loop at this record.
                if (key == null) { throw new ElvoTor.CustomExceptions.CKeys.CKeysImportingInvalidDataException(previousTaskList.PIDCKey.ToString(), "Global:SGUFIToA2BMigration.Jobs.Reference.Key.NotFound.Message", previousTaskList.PIDCKey.ToString()); }
                job.IDSystem = this.AdapterContext.IDSystem;
                job.ID = cylJobsInt;
                job.IDCKey = key.ID;
                job.CreationDateTime = previousTaskList.DTSnd;

                //get element
                var jobElementType = this.ReadJobElementTypeFromSGUFI(previousTaskList.TypeKey);
                // Only TypeKey 2 (key group) and 3 (dynamic key) pass; 6 maps to Cylinder but is
                // rejected here like any unmapped value.
                if (jobElementType != JobElement.DynamicKey && jobElementType != JobElement.KeyGroup) { throw new ElvoTor.CustomExceptions.Jobs.JobsImportingInvalidDataException(previousTaskList.PID.ToString(), "Global:SGUFIToA2BMigration.Jobs.Reference.Element.NotFound.Message", previousTaskList.PID.ToString()); }
                // The job itself is always a cylinder job; the SGUFI type read above only decides
                // the auxiliary element and the reason.
                job.ElementType = JobElement.Cylinder;
                // Throws when the key group cannot be found.
                job.IDAuxElement = this.PopulateJobIdAuxElementByJobElementAndPIDKey(jobElementType, previousTaskList.PIDKey);
                ElvoTor.DataModel.Cylinder cylinder;
                // The cylinder is looked up by the record's old cylinder PID, and its new ID
                // becomes the job's element ID.
                this.AdapterContext.ImportedData.Lookups.DictionaryOldIDCylinders.TryGetValue(previousTaskList.PIDCyl, out cylinder);
                job.IDElement = cylinder.ID;

                // EndX 2 gives a remove reason and any other value an add reason, e.g. a dynamic
                // key record with EndX 2 yields RemoveElectronicKeyPermission and a key group
                // record with EndX 0 yields AddKeyGroupPermission.
                job.Reason = this.PopulateJobReasonByElementTypeAndEndx(jobElementType, previousTaskList.EndX);
                job.Status = JobStatus.Planned;

                if (existsTaskList)
                {
                    job.Status = JobStatus.Pending;
                    // Uses job.ID, so the tasks are linked to the number this job is about to be
                    // stored with.
                    this.AddCKeyTaskByNumPrevTaskListAndCKeyID(prevTaskListNum, job.ID);
                }

                // lockchart section
                if (previousTaskList.Side == 1) { job.CylinderSide = LockchartAccessSide.B; } else { job.CylinderSide = LockchartAccessSide.A; }

                if (job.ElementType == JobElement.None) { throw new ElvoTor.CustomExceptions.Jobs.JobsImportingInvalidDataException(previousTaskList.PID.ToString(), "Global:SGUFIToA2BMigration.Jobs.Reference.Element.NotFound.Message", previousTaskList.PID.ToString()); }

                // TaskQty is 1 no matter how many CKeyTasks were created above.
                job.TaskQty = 1;

                // Every listed element type maps to Authorizations, so each job built here gets
                // that type.
                switch (job.ElementType)
                {
                    case JobElement.Cylinder:
                        job.Type = JobType.Authorizations;
                        break;
                    case JobElement.KeyGroup:
                        job.Type = JobType.Authorizations;
                        break;
                    case JobElement.DynamicKey:
                        job.Type = JobType.Authorizations;
                        break;
                }


                // insert
                ServiceLocator.Current.GetService<IJobsTransceiver>().CreateJob(job);

                ++cylJobsInt;

                // Counts stored jobs in the shared context, one per record that reaches this
                // point.
                ++this.AdapterContext.CreatedJobs;
            }
        }

        /// <summary>
        /// Check if by task list number the system has task list
        /// </summary>
        /// <param name="numPrevTaskList">Task list nr</param>
        /// <returns>true/false</returns>
        private bool ExistsTaskListByNumPrevTaskList(int numPrevTaskList)
        {
            // Linear scan that stops at the first match; an empty task list collection gives
            // false.
            var taskListsCount = this.AdapterContext.ImportedData.TaskLists.Count;

            for (int i = 0; i < taskListsCount; i++)
            {
                if (this.AdapterContext.ImportedData.TaskLists[i].NumPrevTL == numPrevTaskList) { return true; }
            }

            return false;
        }

        /// <summary>
        /// Add a CKeyTask to a new job
        /// </summary>
        /// <param name="numPrevTaskList">Task list nr</param>
        /// <param name="jobID">Job ID</param>
        private void AddCKeyTaskByNumPrevTaskListAndCKeyID(int numPrevTaskList, int jobID)
        {
            // Creates one CKeyTask per matching task list, each carrying that task list's
            // TaskMark, so duplicate NumPrevTL values produce several tasks for the same job and
            // no match creates none.
            var taskListsCount = this.AdapterContext.ImportedData.TaskLists.Count;

            for (int i = 0; i < taskListsCount; i++)
            {
                var taskList = this.AdapterContext.ImportedData.TaskLists[i];
                if (taskList.NumPrevTL == numPrevTaskList)
                {
                    // insert
                    var cKeyTask = new CKeyTask(this.AdapterContext.IDSystem, jobID, taskList.TaskMark);
                    ServiceLocator.Current.GetService<ICKeyTasksTransceiver>().CreateCKeyTask(cKeyTask);
                }
            }
        }

        /// <summary>
        /// Get ckey by pid
        /// </summary>
        /// <param name="pidCKey"></param>
        /// <returns></returns>
        private CKey PopulateCKeyByCKeyPID(int pidCKey)
        {
            CKey cKey = null;
            // Leaves cKey null when the PID is not in the lookup; Save turns that null into an
            // import exception.
            this.AdapterContext.ImportedData.Lookups.DictionaryOldIDCKeys.TryGetValue(pidCKey, out cKey);

            return cKey;
        }

        /// <summary>
        /// Get CLIQ Manager job element
        /// </summary>
        /// <param name="jobElementValue">SGUFI job element</param>
        /// <returns>CLIQ Manager job element</returns>
        private JobElement ReadJobElementTypeFromSGUFI(short jobElementValue)
        {
            // Maps the SGUFI TypeKey to a job element: 2 is a key group, 3 a dynamic key, 6 a
            // cylinder, and every other value None.
            switch (jobElementValue)
            {
                case 2:
                    return JobElement.KeyGroup;
                case 3:
                    return JobElement.DynamicKey;
                case 6:
                    return JobElement.Cylinder;
                default:
                    return JobElement.None;
            }
        }

        /// <summary>
        /// Resolves the ID of a job element
        /// </summary>
        /// <param name="jobElement">job element type</param>
        /// <param name="pidKey">SGUFI job element ID</param>
        /// <returns>CLIQ Manager ID</returns>
        private int PopulateJobIdAuxElementByJobElementAndPIDKey(JobElement jobElement, int pidKey)
        {
            // For a dynamic key the PID is translated to the new electronic key ID through the
            // context lookup.
            if (jobElement == JobElement.DynamicKey)
            {
                ElectronicKey electronicKey;
                this.AdapterContext.ImportedData.Lookups.DictionaryOldIDElectronicKeys.TryGetValue(pidKey, out electronicKey);
                return electronicKey.ID;
            }

            // For a key group the PID is passed straight to the key groups service as the group
            // ID.
            if (jobElement == JobElement.KeyGroup)
            {
                // A key group keeps its old PID as its ID (its external ID is the file's IDGroup).
                var keyGroup = ServiceLocator.Current.GetService<Services.Interfaces.IKeyGroupsService>().GetKeyGroupByID(this.AdapterContext.IDSystem, pidKey);
                if (keyGroup != null)
                {
                    return keyGroup.ID;
                }
                throw new ElvoTor.CustomExceptions.Jobs.JobsImportingInvalidDataException(pidKey.ToString(), "Global:SGUFIToA2BMigration.Jobs.Reference.Element.NotFound.Message", pidKey.ToString());
            }

            // Any other element type resolves to 0; Save never gets here because it rejects those
            // types before calling.
            return 0;
        }

        /// <summary>
        /// Define the job reason (permission made or removed)
        /// </summary>
        /// <param name="job">the job element</param>
        /// <param name="endx">A value that reference if the job was removed of the job element</param>
        /// <returns>CLIQ Manager job reason</returns>
        private JobReason PopulateJobReasonByElementTypeAndEndx(JobElement job, int endx)
        {
            // Only DynamicKey selects electronic key reasons; every other element type falls
            // through to the key group reasons.
            if (job == JobElement.DynamicKey)
            {
                if (endx == 2)
                    return JobReason.RemoveElectronicKeyPermission;
                else
                    return JobReason.AddElectronicKeyPermission;
            }
            else
            {
                if (endx == 2)
                    return JobReason.RemoveKeyGroupPermission;
                else
                    return JobReason.AddKeyGroupPermission;
            }
        }
    }
}
