using ElvoTor.Services.Interfaces;

namespace ElvoTor.Utils.Jobs.JobRemovers
{
    /// <summary>
    /// Synchronising the options stores no pending change, so only the job is deleted and the
    /// cylinder status refreshed.
    /// </summary>
    public class JobRemoverSyncCOptions : JobRemoverBase
    {
        public void RemoveJob(ElvoTor.DataModel.Job job)
        {
            ElvoTor.DataModel.Cylinder cylinder = job.Cylinder;

            CylinderJobsService.DeleteJob(job);
            ResetCylinderJobStatusIfNeeded(cylinder);
        }
    }
}
