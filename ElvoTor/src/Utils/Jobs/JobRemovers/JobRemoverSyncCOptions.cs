using ElvoTor.Services.Interfaces;

namespace ElvoTor.Utils.Jobs.JobRemovers
{
    /// <summary>
    /// Only deletes the job; the cylinder's job status is not recalculated here.
    /// </summary>
    public class JobRemoverSyncCOptions : JobRemoverBase
    {
        public void RemoveJob(ElvoTor.DataModel.Job job)
        {
            ElvoTor.DataModel.Cylinder cylinder = job.Cylinder;

            CylinderJobsService.DeleteJob(job);
        }
    }
}
