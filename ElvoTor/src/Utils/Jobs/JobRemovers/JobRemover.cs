/*
 * Routes a job to a removal class picked by the job's Reason, with one entry point for dynamic key
 * jobs and one for cylinder jobs. Each call builds a fresh remover and hands it the job, so no
 * state is kept between calls. A reason that the chosen method does not list ends in an Exception
 * carrying a resource message. ReadAuditTrail is listed by both methods but reaches a different
 * remover in each.
 */
using System;
using ElvoTor.DataModel;
using ElvoTor.Types.Jobs;

namespace ElvoTor.Utils.Jobs.JobRemovers
{
    public class JobRemover
    {
        /// <summary>
        /// Constructor 
        /// </summary>
        public JobRemover()
        {
        }

        /// <summary>
        /// Remove a dynamic key job
        /// </summary>
        public void RemoveDynamicKeyJob(Job job)
        {
            // Only four key reasons are handled here; cylinder reasons such as
            // AddKeyGroupPermission fall to the default and throw.
            switch (job.Reason)
            {
                case JobReason.SetCylinderPermissions:
                    new JobRemoverCylinderPermission().RemoveJob(job);
                    break;
                case JobReason.UpdateValidity:
                    new JobRemoverElectronicKeyValidity().RemoveJob(job);
                    break;
                case JobReason.UpdateSchedule:
                    new JobRemoverElectronicKeySchedule().RemoveJob(job);
                    break;
                case JobReason.ReadAuditTrail:
                    new JobRemoverElectronicKeyAuditTrail().RemoveJob(job);
                    break;
                default:
                    // The message differs from the one thrown by the cylinder method, so it shows
                    // which entry point got the wrong reason.
                    throw new Exception(Properties.Resources.STR_UNKNOWN_KEY_JOB_REASON);
            }
        }

        /// <summary>
        /// Remove a cylinder job
        /// </summary>
        public void RemoveCylinderJob(Job job)
        {
            // The caller must pick the right entry point: a job with reason UpdateValidity throws
            // here even though the key method accepts it.
            switch (job.Reason)
            {
                case JobReason.AddKeyGroupPermission:
                    new JobRemoverAddKeyGroupPermission().RemoveJob(job);
                    break;
                case JobReason.RemoveKeyGroupPermission:
                    new JobRemoverRemoveKeyGroupPermission().RemoveJob(job);
                    break;
                case JobReason.AddElectronicKeyPermission:
                    new JobRemoverAddElectronicKeyPermission().RemoveJob(job);
                    break;
                case JobReason.RemoveElectronicKeyPermission:
                    new JobRemoverRemoveElectronicKeyPermission().RemoveJob(job);
                    break;
                case JobReason.ReadAuditTrail:
                    new JobRemoverReadAuditTrail().RemoveJob(job);
                    break;
                case JobReason.Reprogramming:
                    new JobRemoverReprogramming().RemoveJob(job);
                    break;
                case JobReason.SwitchAuditTrail:
                    new JobRemoverSwitchAuditTrail().RemoveJob(job);
                    break;
                case JobReason.SynchronizeCOptions:
                    new JobRemoverSyncCOptions().RemoveJob(job);
                    break;
                default:
                    throw new Exception(Properties.Resources.STR_UNKNOWN_CYL_JOB_REASON);
            }
        }
    }
}
