/*
 * Builds the ordered key tasks that remove one electronic key's access on one cylinder side, as
 * the reverse of the add generator. The access of the key's group at the cylinder position and
 * side picks the tasks, and the side picks the cylinder group number and user ID. Unlike the add
 * generator, it has no check on lost or broken keys, so a list is built whatever the key's status.
 */
using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.Types.Accesses;
using ElvoTor.UIModel.CKeyTasks;

namespace ElvoTor.Utils.Jobs.JobTaskGenerators
{
    public class DeleteElectronicKeyAccessJobTaskGenerator : JobTaskGeneratorBase
    {
        /// <summary>
        /// Constructor 
        /// </summary>
        public DeleteElectronicKeyAccessJobTaskGenerator() : base()
        {
        }

        /// <summary>
        /// Get the list of sequence tasks to execute to generate the job
        /// </summary>
        /// <returns>List of the tasks</returns>
        public List<CKeyTaskInformation> GenerateJobTasks(Job job)
        {
            List<CKeyTaskInformation> tasks = new List<CKeyTaskInformation>();

            // IDAuxElement is read as the electronic key's ID to find its key group.
            int idKeyGroup = ElectronicKeysService.GetElectronicKeyByID(job.IDSystem, job.IDAuxElement).IDKeyGroup;
            AccessType cylinderAccess = AccessesService.GetAccessesByID(job.IDSystem, AccessesKeyType.KeyGroup, idKeyGroup).GetAccess(job.Cylinder.AccessesIndex, job.CylinderSide);
            // Side A values are used unless the job's side is B.
            int groupNumber = job.Cylinder.CLIQGroupA;
            int userId = job.Cylinder.CLIQUIDA;

            if (job.CylinderSide == Types.Lockchart.LockchartAccessSide.B)
            {
                groupNumber = job.Cylinder.CLIQGroupB;
                userId = job.Cylinder.CLIQUIDB;
            }

            // Values other than ON, OFF and Plus add nothing here, leaving only ReadListSizes.
            switch (cylinderAccess)
            {
                case AccessType.ON:
                    CKeyTaskAddKeyToLOUK addKeyTask = new CKeyTaskAddKeyToLOUK(job.Cylinder.CLIQFCode, groupNumber, userId, job.ElectronicKey.CLIQFCode, job.ElectronicKey.CLIQGroup, job.ElectronicKey.CLIQUID);
                    tasks.Add(new CKeyTaskInformation(Types.CKeyTasks.CKeyTaskType.AddKeyToLOUK, addKeyTask));
                    break;

                case AccessType.OFF:
                    CKeyTaskDeleteKeyFromLOAK deleteKeyTask = new CKeyTaskDeleteKeyFromLOAK(job.Cylinder.CLIQFCode, groupNumber, userId, job.ElectronicKey.CLIQFCode, job.ElectronicKey.CLIQGroup, job.ElectronicKey.CLIQUID);
                    tasks.Add(new CKeyTaskInformation(Types.CKeyTasks.CKeyTaskType.DeleteKeyFromLOAK, deleteKeyTask));
                    break;

                // Plus gives two tasks in this order: delete from LOAK, then add to LOUK; for
                // example a Plus group access yields DeleteKeyFromLOAK, AddKeyToLOUK,
                // ReadListSizes.
                case AccessType.Plus:
                    CKeyTaskDeleteKeyFromLOAK deleteKeyTask2 = new CKeyTaskDeleteKeyFromLOAK(job.Cylinder.CLIQFCode, groupNumber, userId, job.ElectronicKey.CLIQFCode, job.ElectronicKey.CLIQGroup, job.ElectronicKey.CLIQUID);
                    tasks.Add(new CKeyTaskInformation(Types.CKeyTasks.CKeyTaskType.DeleteKeyFromLOAK, deleteKeyTask2));
                    
                    CKeyTaskAddKeyToLOUK addKeyTask2 = new CKeyTaskAddKeyToLOUK(job.Cylinder.CLIQFCode, groupNumber, userId, job.ElectronicKey.CLIQFCode, job.ElectronicKey.CLIQGroup, job.ElectronicKey.CLIQUID);
                    tasks.Add(new CKeyTaskInformation(Types.CKeyTasks.CKeyTaskType.AddKeyToLOUK, addKeyTask2));
                    break;
            }

            // Always the last task, so the list returned is never empty.
            CKeyTaskReadCylinderListSizes readTaskSizes = new CKeyTaskReadCylinderListSizes(job.Cylinder.CLIQFCode, groupNumber, userId);
            tasks.Add(new CKeyTaskInformation(Types.CKeyTasks.CKeyTaskType.ReadListSizes, readTaskSizes));

            return tasks;
        }
    }
}
