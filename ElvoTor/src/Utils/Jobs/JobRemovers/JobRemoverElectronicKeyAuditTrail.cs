/*
 * Deletes the key's job through the dynamic key job service, restoring no data, then recomputes
 * the key's job status.
 */
using ElvoTor.Services.Interfaces;

namespace ElvoTor.Utils.Jobs.JobRemovers
{
    public class JobRemoverElectronicKeyAuditTrail : JobRemoverBase
    {
        public void RemoveJob(ElvoTor.DataModel.Job job)
        {
            ElvoTor.DataModel.ElectronicKey electronicKey = job.ElectronicKey;
            DynamicKeyJobsService.DeleteJob(job);
            ResetDynamicKeyJobStatusIfNeeded(electronicKey);
        }
    }
}
