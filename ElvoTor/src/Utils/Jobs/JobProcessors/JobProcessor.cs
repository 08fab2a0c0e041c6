using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.Types.Jobs;

namespace ElvoTor.Utils.Jobs.JobProcessors
{
    /// <summary>
    /// Routes each job to a new handler instance chosen by its JobReason; no handler is reused
    /// between calls.
    /// </summary>
    public class JobProcessor
    {
        public JobProcessor() { }

        /// <summary>
        /// Processes the specified job.
        /// </summary>
        /// <param name="job">A <see cref="Job"/> describing the operation to perform.</param>
        /// <param name="numTotalJobs">
        /// Total number of jobs in the batch.
        /// </param>
        /// <param name="cLIQAPIPDPort">
        /// The PD port connection to the CLIQ hardware.
        /// </param>
        /// <returns>True if processing succeeded; otherwise, false.</returns>
        public bool ProcessJob(Job job, int numTotalJobs, CLIQAPIPDPort cLIQAPIPDPort)
        {
            switch (job.Reason)
            {
                case JobReason.AddElectronicKeyPermission:
                    return new JobProcessorAddKeyPermission().ProcessJob(job, numTotalJobs, cLIQAPIPDPort);
                case JobReason.RemoveElectronicKeyPermission:
                    return new JobProcessorRemoveKeyPermission().ProcessJob(job, numTotalJobs, cLIQAPIPDPort);
                case JobReason.AddKeyGroupPermission:
                    return new JobProcessorAddKeyGroupPermission().ProcessJob(job, numTotalJobs, cLIQAPIPDPort);
                case JobReason.RemoveKeyGroupPermission:
                    return new JobProcessorRemoveKeyGroupPermission().ProcessJob(job, numTotalJobs, cLIQAPIPDPort);
                case JobReason.ReadAuditTrail:
                    // Audit trail reads and switches take no batch total, so numTotalJobs is not
                    // passed on for these reasons.
                    return new JobProcessorReadCylinderAuditTrail().ProcessJob(job, cLIQAPIPDPort);
                case JobReason.SwitchAuditTrail:
                    return new JobProcessorSwitchAuditTrail().ProcessJob(job, cLIQAPIPDPort);
                case JobReason.SynchronizeCOptions:
                    // Option synchronisation is handed only the job; the PD port is not passed to
                    // this handler.
                    return new JobProcessorSynchronizeCOptions().ProcessJob(job);
                case JobReason.Reprogramming:
                    return new JobProcessorReprogramCylinder().ProcessJob(job, numTotalJobs, cLIQAPIPDPort);
            }
            // Any JobReason without a case here, including values added to the enum later, falls
            // through to a false result, so an unrecognised job is reported as failed rather than
            // throwing.
            return false;
        }
    }
}
