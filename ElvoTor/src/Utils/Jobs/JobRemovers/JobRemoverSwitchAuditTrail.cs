/*
 * Only deletes the cylinder job, then recomputes the cylinder's status from the jobs that remain.
 */
namespace ElvoTor.Utils.Jobs.JobRemovers
{
    public class JobRemoverSwitchAuditTrail : JobRemoverBase
    {
        public void RemoveJob(ElvoTor.DataModel.Job job)
        {
            ElvoTor.DataModel.Cylinder cylinder = job.Cylinder;

            CylinderJobsService.DeleteJob(job);
            ResetCylinderJobStatusIfNeeded(cylinder);
        }
    }
}
