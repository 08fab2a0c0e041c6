/*
 * Builds the ordered list of key tasks that grant one electronic key access on one cylinder side.
 * It looks up the key's key group, reads that group's access for the cylinder position and side,
 * and picks the side A or B group number and user ID. The access value decides which LOUK/LOAK
 * tasks come first, and a ReadListSizes task closes every list that is not returned early.
 */
using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.Types.Accesses;
using ElvoTor.UIModel.CKeyTasks;

namespace ElvoTor.Utils.Jobs.JobTaskGenerators
{
    public class AddElectronicKeyAccessJobTaskGenerator : JobTaskGeneratorBase
    {
        /// <summary>
        /// Constructor 
        /// </summary>
        public AddElectronicKeyAccessJobTaskGenerator() : base()
        {
        }

        /// <summary>
        /// Get the list of sequence tasks to execute to generate the job
        /// </summary>
        /// <returns>List of the tasks</returns>
        public List<CKeyTaskInformation> GenerateJobTasks(Job job)
        {
            List<CKeyTaskInformation> tasks = new List<CKeyTaskInformation>();
            // The job's IDAuxElement is taken as the electronic key's ID; only its IDKeyGroup is
            // used.
            int idKeyGroup = ElectronicKeysService.GetElectronicKeyByID(job.IDSystem, job.IDAuxElement).IDKeyGroup;
            // The group's access, not the key's own, selects the tasks below.
            AccessType cylinderAccess = AccessesService.GetAccessesByID(job.IDSystem, AccessesKeyType.KeyGroup, idKeyGroup).GetAccess(job.Cylinder.AccessesIndex, job.CylinderSide);
            // Side A values are the default; any side other than B keeps them.
            int groupNumber = job.Cylinder.CLIQGroupA;
            int userId = job.Cylinder.CLIQUIDA;

            if (job.CylinderSide == Types.Lockchart.LockchartAccessSide.B)
            {
                groupNumber = job.Cylinder.CLIQGroupB;
                userId = job.Cylinder.CLIQUIDB;
            }
            // Key is lost or broken
            if (job.ElectronicKey.Status == Types.Keys.KeyStatus.Broken || job.ElectronicKey.Status == Types.Keys.KeyStatus.Lost)
            {
                // Lost or broken keys get an empty list, without even the ReadListSizes task; the
                // lookups above have still run first.
                return tasks;
            }

            // Any access value not listed, such as Plus, adds no task here and leaves only
            // ReadListSizes.
            switch (cylinderAccess)
            {
                case AccessType.ON:
                    CKeyTaskDeleteKeyFromLOUK deleteKeyTask = new CKeyTaskDeleteKeyFromLOUK(job.Cylinder.CLIQFCode, groupNumber, userId, job.ElectronicKey.CLIQFCode, job.ElectronicKey.CLIQGroup, job.ElectronicKey.CLIQUID);
                    tasks.Add(new CKeyTaskInformation(Types.CKeyTasks.CKeyTaskType.DeleteKeyFromLOUK, deleteKeyTask));
                    break;

                case AccessType.OFF:
                    CKeyTaskAddKeyToLOAK addKeyTask = new CKeyTaskAddKeyToLOAK(job.Cylinder.CLIQFCode, groupNumber, userId, job.ElectronicKey.CLIQFCode, job.ElectronicKey.CLIQGroup, job.ElectronicKey.CLIQUID);
                    tasks.Add(new CKeyTaskInformation(Types.CKeyTasks.CKeyTaskType.AddKeyToLOAK, addKeyTask));
                    break;

                // Minus yields two tasks in this order: delete from LOUK, then add to LOAK.
                case AccessType.Minus:
                    CKeyTaskDeleteKeyFromLOUK deleteKeyTasks = new CKeyTaskDeleteKeyFromLOUK(job.Cylinder.CLIQFCode, groupNumber, userId, job.ElectronicKey.CLIQFCode, job.ElectronicKey.CLIQGroup, job.ElectronicKey.CLIQUID);
                    tasks.Add(new CKeyTaskInformation(Types.CKeyTasks.CKeyTaskType.DeleteKeyFromLOUK, deleteKeyTasks));
                    CKeyTaskAddKeyToLOAK addKeyTask2 = new CKeyTaskAddKeyToLOAK(job.Cylinder.CLIQFCode, groupNumber, userId, job.ElectronicKey.CLIQFCode, job.ElectronicKey.CLIQGroup, job.ElectronicKey.CLIQUID);
                    tasks.Add(new CKeyTaskInformation(Types.CKeyTasks.CKeyTaskType.AddKeyToLOAK, addKeyTask2));
                    break;
            }

            // Appended on every path past the early return, after the list changes.
            CKeyTaskReadCylinderListSizes readTaskSizes = new CKeyTaskReadCylinderListSizes(job.Cylinder.CLIQFCode, groupNumber, userId);
            tasks.Add(new CKeyTaskInformation(Types.CKeyTasks.CKeyTaskType.ReadListSizes, readTaskSizes));

            return tasks;
        }
    }
}
