/*
 * Deletes the cylinder job without restoring any data, then recomputes the cylinder's status from
 * the jobs left.
 */
namespace ElvoTor.Utils.Jobs.JobRemovers
{
    public class JobRemoverReprogramming : JobRemoverBase
    {
        public void RemoveJob(ElvoTor.DataModel.Job job)
        {
            ElvoTor.DataModel.Cylinder cylinder = job.Cylinder;
            CylinderJobsService.DeleteJob(job);
            ResetCylinderJobStatusIfNeeded(cylinder);
        }
    }
}
