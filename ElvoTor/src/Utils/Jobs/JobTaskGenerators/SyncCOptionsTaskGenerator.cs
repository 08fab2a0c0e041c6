/*
 * Builds a one-task key job that writes a given C options value to a cylinder. Unlike the
 * audit-trail switch, the bytes come whole from the job's extra data and are not derived from the
 * cylinder's stored options. The cylinder is addressed by CLIQFCode plus the group and CLIQ ID of
 * side B when the job names it, side A otherwise.
 */
using ElvoTor.UIModel.CKeyTasks;
using ElvoTor.DataModel;
using System.Collections.Generic;
using ElvoTor.Types.CKeyTasks;
using ElvoTor.DataModel.SubModel.AuditTrails;

namespace ElvoTor.Utils.Jobs.JobTaskGenerators
{
    public class SyncCOptionsTaskGenerator : JobTaskGeneratorBase
    {
        public SyncCOptionsTaskGenerator()
        {

        }

        public List<CKeyTaskInformation> GenerateJobTasks(Job job)
        {
            List<CKeyTaskInformation> taskList = new List<CKeyTaskInformation>();

            int groupId = job.Cylinder.CLIQGroupA;
            int cliquId = job.Cylinder.CLIQUIDA;

            if (job.CylinderSide == Types.Lockchart.LockchartAccessSide.B)
            {
                groupId = job.Cylinder.CLIQGroupB;
                cliquId = job.Cylinder.CLIQUIDB;
            }

            JobExtraDataSyncCOptions extraData = new JobExtraDataSyncCOptions();
            extraData.Deserialize(job.ExtraData);
            // The bytes are passed to the write task exactly as deserialized, with no length check
            // here.
            byte[] coptionsBytes = extraData.COptions;

            CKeyTaskSyncCOptions currTask = new CKeyTaskSyncCOptions(job.Cylinder.CLIQFCode, groupId, cliquId, coptionsBytes);
            taskList.Add(new CKeyTaskInformation(CKeyTaskType.WriteCOptions, currTask));

            return taskList;
        }
    }
}
