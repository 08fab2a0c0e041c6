/*
 * Builds the key task list for reading a cylinder's audit trail. It holds two tasks: the
 * audit-trail read, then a read of the cylinder's list sizes. Both tasks address the same cylinder
 * by its CLIQFCode plus the group and CLIQ ID of the side the job names. How many events to read
 * comes from the job's serialized extra data.
 */
using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.Types.CKeyTasks;
using ElvoTor.UIModel.CKeyTasks;
using ElvoTor.DataModel.SubModel.AuditTrails;

namespace ElvoTor.Utils.Jobs.JobTaskGenerators
{
    public class ReadAuditTrailCylinderJobTaskGenerator : JobTaskGeneratorBase
    {
        public ReadAuditTrailCylinderJobTaskGenerator()
        {
        }

        // for loading audit trail - task list is independent of the CKey
        public List<CKeyTaskInformation> GenerateJobTasks(Job job)
        {
            List<CKeyTaskInformation> taskList = new List<CKeyTaskInformation>();

            int groupId = job.Cylinder.CLIQGroupA;
            int cliquId = job.Cylinder.CLIQUIDA;

            // Only side B swaps in the B identifiers; any other side value keeps side A's.
            if (job.CylinderSide == Types.Lockchart.LockchartAccessSide.B)
            {
                groupId = job.Cylinder.CLIQGroupB;
                cliquId = job.Cylinder.CLIQUIDB;
            }

            JobExtraDataAuditTrailFilter jExtraData = new JobExtraDataAuditTrailFilter();
            // ExtraData is parsed into an audit-trail filter before NumberOfLastEvents is read,
            // and that count goes unchanged into the read task.
            jExtraData.Deserialize(job.ExtraData);
            int numberOfLastEvents = jExtraData.NumberOfLastEvents;

            CKeyTaskReadCylinderAuditTrail cKeyTaskReadCylinderAuditTrail = new CKeyTaskReadCylinderAuditTrail(job.Cylinder.CLIQFCode, groupId, cliquId, numberOfLastEvents);
            taskList.Add(new CKeyTaskInformation(CKeyTaskType.ReadAuditTrail, cKeyTaskReadCylinderAuditTrail));

            CKeyTaskReadCylinderListSizes cKeyTaskReadCylinderListSizes = new CKeyTaskReadCylinderListSizes(job.Cylinder.CLIQFCode, groupId, cliquId);
            taskList.Add(new CKeyTaskInformation(CKeyTaskType.ReadListSizes, cKeyTaskReadCylinderListSizes));

            return taskList;
        }
    }
}
