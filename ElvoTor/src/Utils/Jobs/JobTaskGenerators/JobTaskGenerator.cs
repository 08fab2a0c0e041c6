/*
 * Picks a task generator by the job's Reason and returns its list of key tasks. Each matching
 * reason builds a new generator, so no state carries over between jobs. Reasons not tested here,
 * such as UpdateValidity or SetCylinderPermissions, get null rather than an empty list, so callers
 * that use the result need a null check.
 */
using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.Types.Jobs;
using ElvoTor.UIModel.CKeyTasks;

namespace ElvoTor.Utils.Jobs.JobTaskGenerators
{
    public class JobTaskGenerator
    {
        /// <summary>
        /// Constructor 
        /// </summary>
        public JobTaskGenerator()
        {
        }

        /// <summary>
        /// Generates job tasks
        /// </summary>
        /// <param name="job">Job</param>
        /// <returns>The list of job tasks</returns>
        public List<CKeyTaskInformation> GenerateJobTasks(Job job)
        {
            // Checks run in order and the first match returns; each reason matches at most one
            // test.
            if(job.Reason == JobReason.AddElectronicKeyPermission)
            {
                return new AddElectronicKeyAccessJobTaskGenerator().GenerateJobTasks(job);
            }
            if(job.Reason == JobReason.RemoveElectronicKeyPermission)
            {
                return new DeleteElectronicKeyAccessJobTaskGenerator().GenerateJobTasks(job);
            }
            if (job.Reason == JobReason.AddKeyGroupPermission)
            {
                return new AddKeyGroupAccessJobTaskGenerator().GenerateJobTasks(job);
            }
            if (job.Reason == JobReason.RemoveKeyGroupPermission)
            {
                return new DeleteKeyGroupAccessJobTaskGenerator().GenerateJobTasks(job);
            }
            if (job.Reason == JobReason.Reprogramming)
            {
                return new ReprogramCylinderJobTaskGenerator().GenerateJobTasks(job);
            }
            if (job.Reason == JobReason.ReadAuditTrail)
            {
                return new ReadAuditTrailCylinderJobTaskGenerator().GenerateJobTasks(job);
            }
            if (job.Reason == JobReason.SwitchAuditTrail)
            {
                return new SwitchAuditTrailCylinderJobTaskGenerator().GenerateJobTasks(job);
            }
            if (job.Reason == JobReason.SynchronizeCOptions)
            {
                return new SyncCOptionsTaskGenerator().GenerateJobTasks(job);
            }
            // Null here differs from the empty list that the add generator returns for a lost or
            // broken key.
            return null;
        }
    }
}
