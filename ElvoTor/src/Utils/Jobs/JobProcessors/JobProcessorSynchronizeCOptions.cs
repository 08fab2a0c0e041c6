/*
 * Applies a synchronize-COptions job to its cylinder. The option bytes carried in the job's extra
 * data are deserialized and wrapped as CLIQAPICOptions. They are then stored on the side the job
 * names, and the cylinder is saved through the cylinders service.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.Jobs.JobProcessors
{
    public class JobProcessorSynchronizeCOptions : JobProcessorBase
    {
        public JobProcessorSynchronizeCOptions()
        { }
        public bool ProcessJob(Job job)
        {
            try
            {
                Cylinder cylinder = job.Cylinder;

                JobExtraDataSyncCOptions jobExtraDataSynhCOptions = new JobExtraDataSyncCOptions(job.ExtraData);
                jobExtraDataSynhCOptions.Deserialize(job.ExtraData);
                byte[] coptionsLoaded = jobExtraDataSynhCOptions.COptions;

                ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                // Only side A goes to COptionsA; any other side value, Both included, writes
                // COptionsB.
                if (job.CylinderSide == Types.Lockchart.LockchartAccessSide.A)
                {
                    job.Cylinder.COptionsA = new CLIQAPICOptions(coptionsLoaded);
                }
                else
                {
                    job.Cylinder.COptionsB = new CLIQAPICOptions(coptionsLoaded);
                }
                cylindersService.UpdateCylinder(job.Cylinder);
                return true;
            }
            catch (System.Exception ex)
            {
                // A failure to read or save is logged and reported as false instead of being
                // thrown.
                LogManager.LogException(ex);
                return false;
            }
        }
    }
}
