/*
 * Rebuilds the full programming of one cylinder side as an ordered task list. It first queues
 * deletes for the side's LOUK and LOAK. It then adds the system's Level 3 C-Key groups and, for
 * each non-manual key line with access at this cylinder, its key groups and keys. A group with
 * granting access goes into the LOAK whole, with its denied keys placed in the LOUK. Otherwise its
 * granted keys go into the LOAK one by one. The list is threaded through the helpers and ends with
 * a ReadListSizes task.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.Services;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.CKeyTasks;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.CKeyTasks;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.LockchartAccesses;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElvoTor.DataModel.SubModel;

namespace ElvoTor.Utils.Jobs.JobTaskGenerators
{
    public class ReprogramCylinderJobTaskGenerator : JobTaskGeneratorBase
    {
        private IKeyLinesService keyLinesServiceInstance;
        private IKeyGroupsService keyGroupsServiceInstance;

        /// <summary>
        /// Each service is fetched from the service locator on first use and cached in its backing
        /// field for this generator instance.
        /// </summary>
        private IKeyLinesService keyLinesService => keyLinesServiceInstance ?? (keyLinesServiceInstance = ServiceLocator.Current.GetService<IKeyLinesService>());
        private IKeyGroupsService keyGroupsService => keyGroupsServiceInstance ?? (keyGroupsServiceInstance = ServiceLocator.Current.GetService<IKeyGroupsService>());

        /// <summary>
        /// Returns a new list per call. Each call adds two deletes, one group-add per matching
        /// Level 3 group, the key-line tasks and a final ReadListSizes.
        /// </summary>
        public List<CKeyTaskInformation> GenerateJobTasks(Job job)
        {
            List<CKeyTaskInformation> jobTasks = new List<CKeyTaskInformation>();

            //Set CLIQGroup and CLIQUID for the indicated access side

            int clGroup = job.Cylinder.CLIQGroupA;
            int clUID = job.Cylinder.CLIQUIDA;
            CylinderListSizes cylinderListSizes = job.Cylinder.ListSizesA;
            // Side B replaces the group, UID and list sizes together, so every task below
            // addresses the same cylinder side.
            if (job.CylinderSide == LockchartAccessSide.B)
            {
                clGroup = job.Cylinder.CLIQGroupB;
                clUID = job.Cylinder.CLIQUIDB;
                cylinderListSizes = job.Cylinder.ListSizesB;
            }

            //Clear LOUK
            CKeyTaskDeleteKeyFromLOUK keyTaskDeleteAllKeysFromLOUK = new CKeyTaskDeleteKeyFromLOUK(job.Cylinder.CLIQFCode, clGroup, clUID, CLIQAPIFCode.Unknown, 0, 0);
            // Both delete tasks are queued before any add task, so they come first in the returned
            // order.
            jobTasks.Add(new CKeyTaskInformation(CKeyTaskType.DeleteKeyFromLOUK, keyTaskDeleteAllKeysFromLOUK ));

            //Clear LOAK
            CKeyTaskDeleteKeyFromLOAK keyTaskDeleteAllKeysFromLOAK = new CKeyTaskDeleteKeyFromLOAK(job.Cylinder.CLIQFCode, clGroup, clUID, CLIQAPIFCode.Unknown, 0, 0);
            jobTasks.Add(new CKeyTaskInformation(CKeyTaskType.DeleteKeyFromLOAK, keyTaskDeleteAllKeysFromLOAK ));

            //Add the Level 3 C-Key groups of the system to the LOAK
            //Key groups with group 65535 are cylinder connector keys that not count on access rights

            List<ElvoTor.CLIQApi.Parts.DataModel.Entities.CLIQAPIGroupInformation> keyGroupsInCylinder = ServiceLocator.Current.GetService<ICLIQAPITransceiver>().GetGroupsByFCode(job.IDSystem, CLIQAPIFCode.Level3CKey);
            for (int i = 0; i < keyGroupsInCylinder.Count; i++)
            {
                if (keyGroupsInCylinder[i].Group != 65535)
                {
                    CKeyTaskAddKeyGroupToLOAK keyTaskAddKeyGroupToLOAK = new CKeyTaskAddKeyGroupToLOAK(job.Cylinder.CLIQFCode, clGroup, clUID, CLIQAPIFCode.Level3CKey, keyGroupsInCylinder[i].Group);
                    jobTasks.Add(new CKeyTaskInformation(CKeyTaskType.AddKeyGroupToLOAK, keyTaskAddKeyGroupToLOAK));
                }
            }


            // Key lines are visited in the order the service returns them. Their tasks follow the
            // Level 3 group entries.
            ObservableCollection<KeyLine> keyLines = keyLinesService.GetKeyLinesBySystem(job.IDSystem);

            int KeyLinesCount = keyLines.Count;
            for (int i = 0; i < KeyLinesCount; i++)
            {
                KeyLine keyLine = keyLines[i];

                //Key Lines with creation mode manually are not eligibles to generate access rights
                if (keyLine.CreationMode != Types.Keys.KeyCreationMode.Manually)
                {

                    // This check passes only the cylinder's accesses index, without the side. A
                    // key line with any access at this cylinder is processed, and the per-side
                    // filtering happens in the helpers.
                    if (!AccessesService.GetAccessesByID(keyLine.IDSystem, Types.Accesses.AccessesKeyType.KeyLine, keyLine.ID).GetAccess(job.Cylinder.AccessesIndex).IsEmpty())
                    {
                        // The helper appends to the same list and returns it, so this assignment
                        // keeps the same list object.
                        jobTasks = GenerateJobTasksForOneKeyLine(job.Cylinder, clGroup, clUID, job.CylinderSide, keyLine, jobTasks);
                    }

                }
            }

            CKeyTaskReadCylinderListSizes readCylinderListSizes = new CKeyTaskReadCylinderListSizes(job.Cylinder.CLIQFCode, clGroup, clUID );
            jobTasks.Add(new CKeyTaskInformation(CKeyTaskType.ReadListSizes, readCylinderListSizes));

            return jobTasks;
        }

        /// <summary>
        /// Handles every key group of the line that has a CLIQ group above zero. Groups with zero
        /// are skipped along with all their keys. Whether the group itself went into the LOAK is
        /// passed on to the key helper, which then picks the opposite kind of per-key entry.
        /// </summary>
        private List<CKeyTaskInformation> GenerateJobTasksForOneKeyLine(Cylinder cylinder, int clGroup, int clUID, LockchartAccessSide lockchartAccessSide, KeyLine keyLine, List<CKeyTaskInformation> jobTasks)
        {

            ObservableCollection<KeyGroup> keyGroups = keyGroupsService.GetKeyGroupsByKeyLine(keyLine);
            int KeyGroupsCount = keyGroups.Count;
            for (int i = 0; i < KeyGroupsCount; i++)
            {
                KeyGroup keyGroup = keyGroups[i];

                if (keyGroup.CLIQGroup > 0)
                {

                    AccessType accessType = AccessesService.GetAccessesByID(keyGroup.IDSystem, Types.Accesses.AccessesKeyType.KeyGroup, keyGroup.ID).GetAccess(cylinder.AccessesIndex, lockchartAccessSide);
                    bool insertAccessKeyGroup = false;
                    // Only ON, Plus and PPlus count as granting for the whole group. Any other
                    // value leaves the group out of the LOAK.
                    switch (accessType)
                    {
                        case AccessType.ON:
                        case AccessType.Plus:
                        case AccessType.PPlus:
                            insertAccessKeyGroup = true;
                            break;
                    }


                    if (insertAccessKeyGroup)
                    {
                        CKeyTaskAddKeyGroupToLOAK keyTaskAddKeyGroupToLOAK = new CKeyTaskAddKeyGroupToLOAK(cylinder.CLIQFCode, clGroup, clUID, keyGroup.CLIQFCode, keyGroup.CLIQGroup);
                        jobTasks.Add(new CKeyTaskInformation(CKeyTaskType.AddKeyGroupToLOAK, keyTaskAddKeyGroupToLOAK));

                    }
                    jobTasks = GenerateJobTasksForOneKeyGroup(cylinder, clGroup, clUID, lockchartAccessSide, keyGroup, insertAccessKeyGroup, jobTasks);


                }
            }

            return jobTasks;
        }
        /// <summary>
        /// Chooses per-key tasks from insertLOAK. Example: if group access is ON, key A with ON_ON
        /// gets nothing and key B with Minus_OFF gets AddKeyToLOUK. If group access is OFF, A gets
        /// AddKeyToLOAK and B gets nothing. Keys must be Functional with a CLIQ group and a CLIQ
        /// UID above zero.
        /// </summary>
        private List<CKeyTaskInformation> GenerateJobTasksForOneKeyGroup(Cylinder cylinder, int clGroup, int clUID, LockchartAccessSide lockchartAccessSide, KeyGroup keyGroup, bool insertLOAK, List<CKeyTaskInformation> jobTasks)
        {


            ObservableCollection<ElectronicKey> electronicKeys = ElectronicKeysService.GetElectronicKeysByKeyGroup(keyGroup);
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
                            AccessType accessType = AccessesService.GetAccessesByID(electronicKey.IDSystem, Types.Accesses.AccessesKeyType.ElectronicKey, electronicKey.ID).GetAccess(cylinder.AccessesIndex, lockchartAccessSide);
                            // Access values outside both case lists add no task for the key.
                            switch (accessType)
                            {
                                case AccessType.ON:
                                case AccessType.Plus:
                                case AccessType.PPlus:
                                case AccessType.OFF_ON:
                                case AccessType.OFF_Plus:
                                case AccessType.ON_ON:
                                case AccessType.ON_Plus:
                                case AccessType.Minus_ON:
                                case AccessType.Minus_Plus:
                                case AccessType.Plus_ON:
                                case AccessType.Plus_Plus:
                                    // A granting key needs its own LOAK entry only when its group
                                    // was not added to the LOAK.
                                    if (!insertLOAK)
                                    {
                                        CKeyTaskAddKeyToLOAK keyTaskAddKeyToLOAK = new CKeyTaskAddKeyToLOAK(cylinder.CLIQFCode, clGroup, clUID, electronicKey.CLIQFCode, electronicKey.CLIQGroup, electronicKey.CLIQUID);
                                        jobTasks.Add(new CKeyTaskInformation(CKeyTaskType.AddKeyToLOAK, keyTaskAddKeyToLOAK));
                                    }
                                    break;

                                case AccessType.OFF:
                                case AccessType.Minus:
                                case AccessType.OFF_OFF:
                                case AccessType.OFF_Minus:
                                case AccessType.ON_OFF:
                                case AccessType.ON_Minus:
                                case AccessType.Minus_OFF:
                                case AccessType.Minus_Minus:
                                case AccessType.Plus_OFF:
                                case AccessType.Plus_Minus:
                                    // A denied key is put in the LOUK only when its group was
                                    // added to the LOAK. Otherwise it has no LOAK entry to
                                    // override.
                                    if (insertLOAK)
                                    {
                                        CKeyTaskAddKeyToLOUK keyTaskAddKeyCancelationLock = new CKeyTaskAddKeyToLOUK(cylinder.CLIQFCode, clGroup, clUID, electronicKey.CLIQFCode, electronicKey.CLIQGroup, electronicKey.CLIQUID);
                                        jobTasks.Add(new CKeyTaskInformation(CKeyTaskType.AddKeyToLOUK, keyTaskAddKeyCancelationLock));
                                    }
                                    break;
                            }
                        }
                    }
                }
            }

            return jobTasks;


        }
    }
}
