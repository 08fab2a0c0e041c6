/*
 * Builds a three-task key job that turns a cylinder's audit trail on or off: read the C options,
 * write adjusted C options, then read them again. The side the job names picks the group, the CLIQ
 * ID and the stored C options that are used. Side A is the default. The new value comes from the
 * cylinder's stored C options, not from the first read. The lowest bit of byte 1 is set or cleared
 * to match the job's EnableAuditTrail flag.
 */
using System;
using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.Types.CKeyTasks;
using ElvoTor.UIModel.CKeyTasks;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.Utils.Jobs.JobTaskGenerators
{
    public class SwitchAuditTrailCylinderJobTaskGenerator : JobTaskGeneratorBase
    {
        public SwitchAuditTrailCylinderJobTaskGenerator()
        {
        }

        public List<CKeyTaskInformation> GenerateJobTasks(Job job)
        {
            List<CKeyTaskInformation> taskList = new List<CKeyTaskInformation>();

            int groupId = job.Cylinder.CLIQGroupA;
            int cliquId = job.Cylinder.CLIQUIDA;
            CLIQAPICOptions cOptions = job.Cylinder.COptionsA;

            if (job.CylinderSide == Types.Lockchart.LockchartAccessSide.B)
            {
                groupId = job.Cylinder.CLIQGroupB;
                cliquId = job.Cylinder.CLIQUIDB;
                cOptions = job.Cylinder.COptionsB;
            }

            JobExtraDataSwitchAuditTrail jextraData = new JobExtraDataSwitchAuditTrail();
            jextraData.Deserialize(job.ExtraData);
            CKeyTaskReadCOptions cKeyTaskReadCOptions = new CKeyTaskReadCOptions(job.Cylinder.CLIQFCode, groupId, cliquId);
            taskList.Add(new CKeyTaskInformation(CKeyTaskType.ReadCOptions, cKeyTaskReadCOptions));

            // Copying into a fresh 8-byte array leaves the cylinder's stored C options untouched;
            // a source longer than 8 bytes does not fit and CopyTo throws.
            byte[] cylinderCOptionsByte = new byte[8];
            cOptions.COptions.CopyTo(cylinderCOptionsByte, 0);

            // Determine new C Options value
            if (cylinderCOptionsByte.Length > 0)
            {
                // if it is currently disabled, additional flag is toggled
                if (cylinderCOptionsByte[1] % 2 == 0)
                {
                    // Enable audit trail, if required
                    if (jextraData.EnableAuditTrail)
                    {
                        // Example: byte 1 is 0x04 (even, so off) and enabling is requested, so it
                        // becomes 0x05; the odd check below then sees 0x05 but leaves it, because
                        // enabling is requested.
                        cylinderCOptionsByte[1]++;
                    }
                }

                // if it is currently enabled, additional flag is untoggled
                if (cylinderCOptionsByte[1] % 2 != 0)
                {
                    // Disable audit trail, if required
                    if (!jextraData.EnableAuditTrail)
                    {
                        // Example: 0x05 with disabling requested becomes 0x04. A value whose bit
                        // already matches the flag passes both checks unchanged, and the write
                        // task is still added.
                        cylinderCOptionsByte[1]--;
                    }
                }
            }

            // Write the c options flags again
            CKeyTaskSwitchAuditTrail cKeyTaskSwitchAuditTrail =
                new CKeyTaskSwitchAuditTrail(job.Cylinder.CLIQFCode, groupId, cliquId, cylinderCOptionsByte);
            taskList.Add(new CKeyTaskInformation(CKeyTaskType.SwitchAuditTrail, cKeyTaskSwitchAuditTrail));

            CKeyTaskReadCOptions cKeyTaskReadAfterCOptions = new CKeyTaskReadCOptions(job.Cylinder.CLIQFCode, groupId, cliquId);
            taskList.Add(new CKeyTaskInformation(CKeyTaskType.ReadCOptions, cKeyTaskReadAfterCOptions));

            return taskList;
        }
    }
}
