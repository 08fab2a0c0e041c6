/*
 * Restores an electronic key's validity mode, schedule flag and validity range from the job's
 * ExtraData, saves the key, then deletes the job and recomputes the key's status.
 */
using ElvoTor.Commands.Updates;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Validity;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.Utils.Jobs.JobRemovers
{
    public class JobRemoverElectronicKeyValidity : JobRemoverBase
    {
        public void RemoveJob(Job job)
        {
            ElectronicKey electronicKey = job.ElectronicKey;
            JobExtraDataOriginalValidity validity = new JobExtraDataOriginalValidity();
            validity.Deserialize(job.ExtraData);

            electronicKey.ValidityMode = validity.ValidityMode;
            electronicKey.UseSchedule  = validity.UseSchedule;
            electronicKey.ValidityFrom = validity.ValidityFrom;
            electronicKey.ValidityTo   = validity.ValidityTo;

            // Saved before DeleteJob so the restored values are stored before the job that held
            // them is gone.
            new UpdateElectronicKeyCommand().Execute(electronicKey);

            DynamicKeyJobsService.DeleteJob(job);
            ResetDynamicKeyJobStatusIfNeeded(electronicKey);
            
        }
    }
}
