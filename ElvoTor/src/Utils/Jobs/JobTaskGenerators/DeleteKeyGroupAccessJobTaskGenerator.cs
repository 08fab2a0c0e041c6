/*
 * Builds the ordered key tasks for removing a key group's access on one cylinder side. The group's
 * access at the cylinder position and side picks a branch: Plus adds the group to LOAK and then
 * adds single keys to LOUK, while Minus deletes single keys from LOUK, deletes the group from LOAK
 * and adds single keys to LOAK. Three private helpers walk the group's keys, read each key's own
 * access and append one task per key that passes their filter. The list always ends with
 * ReadListSizes.
 */
using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.UIModel.CKeyTasks;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.LockchartAccesses;

namespace ElvoTor.Utils.Jobs.JobTaskGenerators
{
    public class DeleteKeyGroupAccessJobTaskGenerator : JobTaskGeneratorBase
    {
        /// <summary>
        /// Constructor 
        /// </summary>
        public DeleteKeyGroupAccessJobTaskGenerator() : base()
        {
        }

        /// <summary>
        /// Get the list of sequence tasks to execute to generate the job
        /// </summary>
        /// <returns>List of the tasks</returns>
        public List<CKeyTaskInformation> GenerateJobTasks(Job job)
        {
            // Tasks are appended in run order, and the helpers write into this same list.
            List<CKeyTaskInformation> tasks = new List<CKeyTaskInformation>();
            // Here IDAuxElement is read directly as the key group ID, unlike the electronic key
            // generators, which read it as a key ID.
            AccessType cylinderAccess = AccessesService.GetAccessesByID(job.IDSystem, AccessesKeyType.KeyGroup, job.IDAuxElement).GetAccess(job.Cylinder.AccessesIndex, job.CylinderSide);
            int groupNumber = job.Cylinder.CLIQGroupA;
            int userId = job.Cylinder.CLIQUIDA;

            if (job.CylinderSide == Types.Lockchart.LockchartAccessSide.B)
            {
                groupNumber = job.Cylinder.CLIQGroupB;
                userId = job.Cylinder.CLIQUIDB;
            }

            // Only Plus and Minus add tasks; any other value leaves ReadListSizes alone.
            switch (cylinderAccess)
            {
                // In the Plus branch the group task comes before the per-key tasks.
                case AccessType.Plus:
                    CKeyTaskAddKeyGroupToLOAK addKeyGroupToLOAK = new CKeyTaskAddKeyGroupToLOAK(job.Cylinder.CLIQFCode, groupNumber, userId, job.KeyGroup.CLIQFCode, job.KeyGroup.CLIQGroup);
                    tasks.Add(new CKeyTaskInformation(Types.CKeyTasks.CKeyTaskType.AddKeyGroupToLOAK, addKeyGroupToLOAK));

                    // Add keys to LOUK of cylinder
                    AddKeysFromKeyGroupToLOAK(tasks, job.KeyGroup, job.Cylinder, job.CylinderSide);
                    break;

                // Order matters in the Minus branch: per-key LOUK deletions, then the group
                // deletion, then per-key LOAK additions. For example a group with usable keys K1
                // (access ON_OFF) and K2 (access OFF_ON) gives DeleteKeyFromLOUK(K1),
                // DeleteKeyGroupFromLOAK, AddKeyToLOAK(K2), ReadListSizes.
                case AccessType.Minus:
                    // Delete keys from LOUK of cylinder
                    DeleteKeysFromKeyGroupFromLOAK(tasks, job.KeyGroup, job.Cylinder, job.CylinderSide);

                    CKeyTaskDeleteKeyGroupFromLOAK deleteKeyGroupFromLOAK = new CKeyTaskDeleteKeyGroupFromLOAK(job.Cylinder.CLIQFCode, groupNumber, userId, job.KeyGroup.CLIQFCode, job.KeyGroup.CLIQGroup);
                    tasks.Add(new CKeyTaskInformation(Types.CKeyTasks.CKeyTaskType.DeleteKeyGroupFromLOAK, deleteKeyGroupFromLOAK));

                    // Add keys to LOAK of cylinder
                    AddKeysFromKeyGroupToLOUK(tasks, job.KeyGroup, job.Cylinder, job.CylinderSide);
                    break;
            }

            // Appended after either branch, and also when no branch matched.
            CKeyTaskReadCylinderListSizes readTaskSizes = new CKeyTaskReadCylinderListSizes(job.Cylinder.CLIQFCode, groupNumber, userId);
            tasks.Add(new CKeyTaskInformation(Types.CKeyTasks.CKeyTaskType.ReadListSizes, readTaskSizes));

            return tasks;
        }

        #region PrivateMethods
        /// <summary>
        /// Appends an AddKeyToLOAK task for each usable key of the group whose own access on this
        /// side is ON or ends in _ON; the Minus branch calls it after deleting the group.
        /// </summary>
        private void AddKeysFromKeyGroupToLOUK(List<CKeyTaskInformation> readTask, KeyGroup keyGroup, Cylinder cylinder, Types.Lockchart.LockchartAccessSide side)
        {
            // Services come from the locator on each call rather than from the cached base-class
            // properties.
            IElectronicKeysService service = Utils.DependencyInjection.ServiceLocator.Current.GetService<IElectronicKeysService>();
            IAccessesService serviceAccesses = Utils.DependencyInjection.ServiceLocator.Current.GetService<IAccessesService>();
            CylinderUtils cylinderUtils = new CylinderUtils();
            LockchartAccessesUtils lockchartAccessesUtils = new LockchartAccesses.LockchartAccessesUtils();
            // cylCount below holds the number of keys returned here, and keys are read by index.
            var keys = service.GetElectronicKeysByKeyGroup(keyGroup);
            var cylCount = keys.Count;

            for (int i = 0; i < cylCount; i++)
            {
                ElectronicKey key = keys[i];
                // A key counts only when its ProgrammedMode is Functional and both CLIQGroup and
                // CLIQUID are above zero; a key with CLIQUID 0 is skipped with no task.
                if (key.ProgrammedMode == CLIQApi.Types.CLIQAPIProgrammingMode.Functional && key.CLIQGroup > 0 && key.CLIQUID > 0)
                {
                    // The key's own access (AccessesKeyType.ElectronicKey), not the group's,
                    // decides whether it gets a task.
                    AccessType cylinderAccess = serviceAccesses.GetAccessesByID(key.IDSystem, AccessesKeyType.ElectronicKey, key.ID).GetAccess(cylinder.AccessesIndex, side);
                    // Side selection repeats for every key, though its result does not depend on
                    // the key.
                    int groupNumber = cylinder.CLIQGroupA;
                    int userId = cylinder.CLIQUIDA;

                    if (side == ElvoTor.Types.Lockchart.LockchartAccessSide.B)
                    {
                        groupNumber = cylinder.CLIQGroupB;
                        userId = cylinder.CLIQUIDB;
                    }

                    // Five values qualify: ON, OFF_ON, ON_ON, Minus_ON and Plus_ON.
                    if (cylinderAccess == AccessType.ON || cylinderAccess == AccessType.OFF_ON || cylinderAccess == AccessType.ON_ON || cylinderAccess == AccessType.Minus_ON || cylinderAccess == AccessType.Plus_ON)
                    {
                        CKeyTaskAddKeyToLOAK keyTask = new CKeyTaskAddKeyToLOAK(cylinder.CLIQFCode, groupNumber, userId, key.CLIQFCode, key.CLIQGroup, key.CLIQUID);
                        readTask.Add(new CKeyTaskInformation(Types.CKeyTasks.CKeyTaskType.AddKeyToLOAK, keyTask));
                    }
                }
            }
        }

        /// <summary>
        /// Appends an AddKeyToLOUK task for each usable key whose own access on this side is OFF or
        /// ends in _OFF; the Plus branch calls it after adding the group to LOAK.
        /// </summary>
        private void AddKeysFromKeyGroupToLOAK(List<CKeyTaskInformation> readTask, KeyGroup keyGroup, Cylinder cylinder, Types.Lockchart.LockchartAccessSide side)
        {
            IElectronicKeysService service = Utils.DependencyInjection.ServiceLocator.Current.GetService<IElectronicKeysService>();
            IAccessesService serviceAccesses = Utils.DependencyInjection.ServiceLocator.Current.GetService<IAccessesService>();
            CylinderUtils cylinderUtils = new CylinderUtils();
            LockchartAccessesUtils lockchartAccessesUtils = new LockchartAccesses.LockchartAccessesUtils();
            var keys = service.GetElectronicKeysByKeyGroup(keyGroup);
            var cylCount = keys.Count;

            for (int i = 0; i < cylCount; i++)
            {
                ElectronicKey key = keys[i];
                // Same filter as the other helpers: Functional mode with positive CLIQGroup and
                // CLIQUID.
                if (key.ProgrammedMode == CLIQApi.Types.CLIQAPIProgrammingMode.Functional && key.CLIQGroup > 0 && key.CLIQUID > 0)
                {
                    AccessType cylinderAccess = serviceAccesses.GetAccessesByID(key.IDSystem, AccessesKeyType.ElectronicKey, key.ID).GetAccess(cylinder.AccessesIndex, side);
                    int groupNumber = cylinder.CLIQGroupA;
                    int userId = cylinder.CLIQUIDA;

                    if (side == ElvoTor.Types.Lockchart.LockchartAccessSide.B)
                    {
                        groupNumber = cylinder.CLIQGroupB;
                        userId = cylinder.CLIQUIDB;
                    }

                    if (cylinderAccess == AccessType.OFF || cylinderAccess == AccessType.OFF_OFF || cylinderAccess == AccessType.ON_OFF || cylinderAccess == AccessType.Minus_OFF || cylinderAccess == AccessType.Plus_OFF)
                    {
                        CKeyTaskAddKeyToLOUK keyTask = new CKeyTaskAddKeyToLOUK(cylinder.CLIQFCode, groupNumber, userId, key.CLIQFCode, key.CLIQGroup, key.CLIQUID);
                        readTask.Add(new CKeyTaskInformation(Types.CKeyTasks.CKeyTaskType.AddKeyToLOUK, keyTask));
                    }
                }
            }
        }

        /// <summary>
        /// Appends a DeleteKeyFromLOUK task for each usable key whose own access is OFF or ends in
        /// _OFF, the same filter as the LOUK-adding helper; the Minus branch runs it before
        /// deleting the group.
        /// </summary>
        private void DeleteKeysFromKeyGroupFromLOAK(List<CKeyTaskInformation> readTask, KeyGroup keyGroup, Cylinder cylinder, Types.Lockchart.LockchartAccessSide side)
        {
            IElectronicKeysService service = Utils.DependencyInjection.ServiceLocator.Current.GetService<IElectronicKeysService>();
            IAccessesService serviceAccesses = Utils.DependencyInjection.ServiceLocator.Current.GetService<IAccessesService>();
            CylinderUtils cylinderUtils = new CylinderUtils();
            LockchartAccessesUtils lockchartAccessesUtils = new LockchartAccesses.LockchartAccessesUtils();
            var keys = service.GetElectronicKeysByKeyGroup(keyGroup);
            var cylCount = keys.Count;

            for (int i = 0; i < cylCount; i++)
            {
                ElectronicKey key = keys[i];
                if (key.ProgrammedMode == CLIQApi.Types.CLIQAPIProgrammingMode.Functional && key.CLIQGroup > 0 && key.CLIQUID > 0)
                {
                    AccessType cylinderAccess = serviceAccesses.GetAccessesByID(key.IDSystem, AccessesKeyType.ElectronicKey, key.ID).GetAccess(cylinder.AccessesIndex, side);
                    int groupNumber = cylinder.CLIQGroupA;
                    int userId = cylinder.CLIQUIDA;

                    if (side == ElvoTor.Types.Lockchart.LockchartAccessSide.B)
                    {
                        groupNumber = cylinder.CLIQGroupB;
                        userId = cylinder.CLIQUIDB;
                    }

                    // A key with access ON_OFF matches here, while one with OFF_ON does not.
                    if (cylinderAccess == AccessType.OFF || cylinderAccess == AccessType.OFF_OFF || cylinderAccess == AccessType.ON_OFF || cylinderAccess == AccessType.Minus_OFF || cylinderAccess == AccessType.Plus_OFF)
                    {
                        CKeyTaskDeleteKeyFromLOUK keyTask = new CKeyTaskDeleteKeyFromLOUK(cylinder.CLIQFCode, groupNumber, userId, key.CLIQFCode, key.CLIQGroup, key.CLIQUID);
                        readTask.Add(new CKeyTaskInformation(Types.CKeyTasks.CKeyTaskType.DeleteKeyFromLOUK, keyTask));
                    }
                }
            }
        }
        #endregion PrivateMethods
    }
}
