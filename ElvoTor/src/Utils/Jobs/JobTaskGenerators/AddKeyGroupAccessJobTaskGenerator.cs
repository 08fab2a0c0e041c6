/*
 * Builds the ordered list of CLIQ key tasks that apply one key group's changed access to one side
 * of a cylinder. GenerateJobTasks reads the group's access for the job's side and picks that
 * side's CLIQ group and UID. On Minus it removes the group from the LOAK and re-adds its
 * qualifying keys one by one. On Plus it removes those keys, adds the group and then puts the keys
 * whose access ends off into the LOUK. All three helpers query the electronic keys service for the
 * group's keys and append to the caller's list, so the order of calls sets the task order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.Types.CKeyTasks;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.CKeyTasks;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.LockchartAccesses;
using ElvoTor.Services;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;

namespace ElvoTor.Utils.Jobs.JobTaskGenerators
{
    public class AddKeyGroupAccessJobTaskGenerator : JobTaskGeneratorBase
    {
        public AddKeyGroupAccessJobTaskGenerator()
        {
        }

        /// <summary>
        /// Returns a new list on every call. Only the key group's Minus and Plus access values add
        /// change tasks. Any other value yields a list holding just the final ReadListSizes task.
        /// </summary>
        public List<CKeyTaskInformation> GenerateJobTasks(Job job)
        {
            List<CKeyTaskInformation> jobTasks = new List<CKeyTaskInformation>();
            //Read Access of Cylinder A or B for the Key Group
            AccessType accessType = AccessesService.GetAccessesByID(job.IDSystem, AccessesKeyType.KeyGroup, job.IDAuxElement).GetAccess(job.Cylinder.AccessesIndex, job.CylinderSide);

            // Side A values are the default and side B overwrites both together, so group and UID
            // always come from the same side. The helpers repeat this choice for each key from the
            // side passed to them.
            int cliqCylinderGroup = job.Cylinder.CLIQGroupA;
            int cliqCylinderUID = job.Cylinder.CLIQUIDA;
            if (job.CylinderSide == LockchartAccessSide.B)
            {
                cliqCylinderGroup = job.Cylinder.CLIQGroupB;
                cliqCylinderUID = job.Cylinder.CLIQUIDB;
            }


            // Minus: the group delete is queued before the per-key adds. Keys of the group whose
            // own access ends ON get an individual AddKeyToLOAK entry placed after the group
            // removal.
            if (accessType == AccessType.Minus)
            {
                CKeyTaskDeleteKeyGroupFromLOAK deleteKeyGroupFromLOAK = new CKeyTaskDeleteKeyGroupFromLOAK(job.Cylinder.CLIQFCode, cliqCylinderGroup, cliqCylinderUID, job.KeyGroup.CLIQFCode, job.KeyGroup.CLIQGroup);
                jobTasks.Add(new CKeyTaskInformation(CKeyTaskType.DeleteKeyGroupFromLOAK, deleteKeyGroupFromLOAK));
                GenerateAddKeysToLOAKJobTask(jobTasks, job.KeyGroup, job.Cylinder, job.CylinderSide);


            }
            else if (accessType == AccessType.Plus)
            {
                // Plus runs in the opposite order: per-key LOAK deletes, then the group add, then
                // LOUK adds. Example: keys K1 (ON), K2 (OFF) and K3 (not Functional) give
                // DeleteKeyFromLOAK(K1), AddKeyGroupToLOAK, AddKeyToLOUK(K2) and then
                // ReadListSizes, four tasks in all.
                GenerateDeleteKeysFromLOAKJobTask(jobTasks, job.KeyGroup, job.Cylinder, job.CylinderSide);
                CKeyTaskAddKeyGroupToLOAK addKeyGroupToLOAK = new CKeyTaskAddKeyGroupToLOAK(job.Cylinder.CLIQFCode, cliqCylinderGroup, cliqCylinderUID, job.KeyGroup.CLIQFCode, job.KeyGroup.CLIQGroup);
                jobTasks.Add(new CKeyTaskInformation(CKeyTaskType.AddKeyGroupToLOAK, addKeyGroupToLOAK));
                GenerateAddKeysToLOUKJobTask(jobTasks, job.KeyGroup, job.Cylinder, job.CylinderSide);
            }


            // Appended whatever the access value was, so it is always the last task in the
            // returned list.
            CKeyTaskReadCylinderListSizes readCylinderListSizes = new CKeyTaskReadCylinderListSizes(job.Cylinder.CLIQFCode, cliqCylinderGroup, cliqCylinderUID);
            jobTasks.Add(new CKeyTaskInformation(CKeyTaskType.ReadListSizes, readCylinderListSizes));



            return jobTasks;
        }

        /// <summary>
        /// Appends one AddKeyToLOAK task per key of the group that passes the filters and whose own
        /// access on this cylinder side ends in ON. An empty key group adds nothing. The services
        /// are resolved through the service locator on every call.
        /// </summary>
        private void GenerateAddKeysToLOAKJobTask(List<CKeyTaskInformation> jobTasks, KeyGroup KeyGroup, Cylinder cylinder, LockchartAccessSide lockchartAccessSide)
        {

            IElectronicKeysService iElectronicKeyService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            IAccessesService iAccessesService = ServiceLocator.Current.GetService<IAccessesService>();

            CylinderUtils cylinderUtils = new CylinderUtils();
            LockchartAccessesUtils lockchartAccessesUtils = new LockchartAccessesUtils();

            ObservableCollection<ElectronicKey> electronicKeys = iElectronicKeyService.GetElectronicKeysByKeyGroup(KeyGroup);
            int ElectronicKeysCount = electronicKeys.Count;
            for (int j = 0; j < ElectronicKeysCount; j++)
            {
                ElectronicKey electronicKey = electronicKeys[j];

                // A key qualifies only if it is in Functional mode, has a CLIQ group above zero
                // and a CLIQ UID above zero. In this helper its status must also be neither Broken
                // nor Lost. Every test must pass before the key's access is read.
                if (electronicKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional)
                {
                    if (electronicKey.CLIQGroup > 0)
                    {
                        if (electronicKey.CLIQUID > 0)
                        {
                            if (electronicKey.Status != KeyStatus.Broken && electronicKey.Status != KeyStatus.Lost)
                            {
                                // Each key's access comes from its own electronic-key entry in the
                                // accesses service, not from the key group's entry.
                                AccessType accessType = iAccessesService.GetAccessesByID(electronicKey.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID).GetAccess(cylinder.AccessesIndex, lockchartAccessSide);

                                int cliqCylinderGroup = cylinder.CLIQGroupA;
                                int cliqCylinderUID = cylinder.CLIQUIDA;
                                if (lockchartAccessSide == LockchartAccessSide.B)
                                {
                                    cliqCylinderGroup = cylinder.CLIQGroupB;
                                    cliqCylinderUID = cylinder.CLIQUIDB;
                                }

                                // Only the five access values ending in ON produce a task. Every
                                // other value, including plain OFF, Plus and Minus, falls through
                                // without adding anything.
                                switch (accessType)
                                {
                                    case AccessType.ON:
                                    case AccessType.OFF_ON:
                                    case AccessType.ON_ON:
                                    case AccessType.Minus_ON:
                                    case AccessType.Plus_ON:
                                        CKeyTaskAddKeyToLOAK keyTaskAddKeyToLOAK = new CKeyTaskAddKeyToLOAK(cylinder.CLIQFCode, cliqCylinderGroup, cliqCylinderUID, electronicKey.CLIQFCode, electronicKey.CLIQGroup, electronicKey.CLIQUID);
                                        jobTasks.Add(new CKeyTaskInformation(CKeyTaskType.AddKeyToLOAK, keyTaskAddKeyToLOAK));
                                        break;


                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends AddKeyToLOUK tasks for the group's keys whose access on this side ends in OFF.
        /// The filters are the same as in the LOAK helper, except that key status is not tested
        /// here. A Broken or Lost key can therefore still get a LOUK task.
        /// </summary>
        private void GenerateAddKeysToLOUKJobTask(List<CKeyTaskInformation> jobTasks, KeyGroup KeyGroup, Cylinder cylinder, LockchartAccessSide lockchartAccessSide)
        {
            IElectronicKeysService iElectronicKeyService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            IAccessesService iAccessesService = ServiceLocator.Current.GetService<IAccessesService>();

            CylinderUtils cylinderUtils = new CylinderUtils();
            LockchartAccessesUtils lockchartAccessesUtils = new LockchartAccessesUtils();

            ObservableCollection<ElectronicKey> electronicKeys = iElectronicKeyService.GetElectronicKeysByKeyGroup(KeyGroup);
            int ElectronicKeysCount = electronicKeys.Count;
            for (int j = 0; j < ElectronicKeysCount; j++)
            {
                ElectronicKey electronicKey = electronicKeys[j];

                if (electronicKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional)
                {
                    if (electronicKey.CLIQGroup > 0)
                    {
                        if (electronicKey.CLIQUID > 0)
                        {
                            AccessType accessType = iAccessesService.GetAccessesByID(electronicKey.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID).GetAccess(cylinder.AccessesIndex, lockchartAccessSide);

                            int cliqCylinderGroup = cylinder.CLIQGroupA;
                            int cliqCylinderUID = cylinder.CLIQUIDA;
                            if (lockchartAccessSide == LockchartAccessSide.B)
                            {
                                cliqCylinderGroup = cylinder.CLIQGroupB;
                                cliqCylinderUID = cylinder.CLIQUIDB;
                            }


                            // Covers the five values ending in OFF, the counterpart of the
                            // ON-ending set used by the LOAK helpers. A key is never matched by
                            // both sets.
                            switch (accessType)
                            {
                                case AccessType.OFF:
                                case AccessType.OFF_OFF:
                                case AccessType.ON_OFF:
                                case AccessType.Minus_OFF:
                                case AccessType.Plus_OFF:
                                    CKeyTaskAddKeyToLOUK keyTaskAddKeyToLOUK = new CKeyTaskAddKeyToLOUK(cylinder.CLIQFCode, cliqCylinderGroup, cliqCylinderUID, electronicKey.CLIQFCode, electronicKey.CLIQGroup, electronicKey.CLIQUID);
                                    jobTasks.Add(new CKeyTaskInformation(CKeyTaskType.AddKeyToLOUK, keyTaskAddKeyToLOUK));
                                    break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Appends one DeleteKeyFromLOAK task for each qualifying key whose access ends in ON. It
        /// is the same selection as the LOAK add helper minus the status test. The Plus branch
        /// calls it first so those per-key entries are gone before the group is added.
        /// </summary>
        private void GenerateDeleteKeysFromLOAKJobTask(List<CKeyTaskInformation> jobTasks, KeyGroup KeyGroup, Cylinder cylinder, LockchartAccessSide lockchartAccessSide)
        {
            IElectronicKeysService iElectronicKeyService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            IAccessesService iAccessesService = ServiceLocator.Current.GetService<IAccessesService>();

            CylinderUtils cylinderUtils = new CylinderUtils();
            LockchartAccessesUtils lockchartAccessesUtils = new LockchartAccessesUtils();

            ObservableCollection<ElectronicKey> electronicKeys = iElectronicKeyService.GetElectronicKeysByKeyGroup(KeyGroup);
            int ElectronicKeysCount = electronicKeys.Count;
            for (int j = 0; j < ElectronicKeysCount; j++)
            {
                ElectronicKey electronicKey = electronicKeys[j];

                if (electronicKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional)
                {
                    if (electronicKey.CLIQGroup > 0)
                    {
                        if (electronicKey.CLIQUID > 0)
                        {
                            AccessType accessType = iAccessesService.GetAccessesByID(electronicKey.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID).GetAccess(cylinder.AccessesIndex, lockchartAccessSide);


                            int cliqCylinderGroup = cylinder.CLIQGroupA;
                            int cliqCylinderUID = cylinder.CLIQUIDA;
                            if (lockchartAccessSide == LockchartAccessSide.B)
                            {
                                cliqCylinderGroup = cylinder.CLIQGroupB;
                                cliqCylinderUID = cylinder.CLIQUIDB;
                            }
                            switch (accessType)
                            {

                                case AccessType.ON:
                                case AccessType.OFF_ON:
                                case AccessType.ON_ON:
                                case AccessType.Minus_ON:
                                case AccessType.Plus_ON:
                                    CKeyTaskDeleteKeyFromLOAK keyTaskDeleteKeyFromLOAK = new CKeyTaskDeleteKeyFromLOAK(cylinder.CLIQFCode, cliqCylinderGroup, cliqCylinderUID, electronicKey.CLIQFCode, electronicKey.CLIQGroup, electronicKey.CLIQUID);
                                    jobTasks.Add(new CKeyTaskInformation(CKeyTaskType.DeleteKeyFromLOAK, keyTaskDeleteKeyFromLOAK));
                                    break;
                            }
                        }
                    }
                }
            }
        }

    }

}
