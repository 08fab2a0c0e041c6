/*
 * Withdraws an electronic key's permission on one side of a cylinder. It clears that side's access
 * entry for the key, saves it and raises an access-change event. When the job has more than one
 * key task, it reads a list-size block back from the key. On the last job for that cylinder side,
 * it recounts the expected access lists from key lines, key groups and electronic keys. A mismatch
 * resets the system's cylinder jobs and schedules a reprogramming job, while a match stores the
 * sizes on the cylinder; afterwards any matching LOT job and its key tasks are deleted.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Jobs;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Events;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ElvoTor.Utils.Jobs.JobProcessors
{
    /// <summary>
    /// Holds no fields of its own; each method resolves its services from ServiceLocator.Current
    /// when called, so those services must be registered before ProcessJob runs.
    /// </summary>
    public class JobProcessorRemoveKeyPermission : JobProcessorBase
    {
        public JobProcessorRemoveKeyPermission() : base()
        {

        }

        /// <summary>
        /// Returns true when the removal is done or a reprogramming job for this cylinder side
        /// already exists. Returns false when the recount disagrees with the sizes read from the
        /// key and a new reprogramming job has been scheduled instead. cLIQAPIPDPort is used only
        /// for the read-back from the key.
        /// </summary>
        public bool ProcessJob(Job job, int numTotalJobs, CLIQApi.Types.CLIQAPIPDPort cLIQAPIPDPort)
        {
            try
            {
                ICKeyTasksService cKeyTasksService = ServiceLocator.Current.GetService<ICKeyTasksService>();
                ICLIQAPI cLIQAPI = ServiceLocator.Current.GetService<ICLIQAPI>();
                ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                ILOTJobsService lotJobsService = ServiceLocator.Current.GetService<ILOTJobsService>();

                // The task list is fetched before any change; its second entry supplies the task
                // mark for the read-back below.
                List<CKeyTask> ckeyTasks = cKeyTasksService.GetCKeyTasksByJob(job);

                Cylinder cylinder = job.Cylinder;
                Types.Lockchart.LockchartAccessSide cylinderSide = job.CylinderSide;

                ElectronicKey electronicKey = job.ElectronicKey;
                // The key's accesses are looked up by system, key type and ID; only the entry at
                // the cylinder's AccessesIndex is changed.
                Accesses accesses = AccessesService.GetAccessesByID(job.IDSystem, Types.Accesses.AccessesKeyType.ElectronicKey, electronicKey.ID);

                AccessTypes accessTypes = accesses.GetAccess(cylinder.AccessesIndex);
                AccessTypes accessTypesEmpty = AccessTypes.GetEmpty();

                // Computes the replacement entry for the job's side from the key's current pair;
                // an unrecognized value on that side throws from GetEmptyAccessTypes before
                // anything is saved.
                accessTypesEmpty = GetEmptyAccessTypes(accessTypes, cylinderSide);

                // The access change and the event are stored here, before the read-back, and none
                // of the early returns below undoes them.
                accesses.SetAccess(cylinder.AccessesIndex, accessTypesEmpty);
                AccessesService.UpdateAccesses(accesses);
                EventActions.GenerateCylinderAccessChangeEvent(job.Cylinder, job.CylinderSide, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, EventAccessChangedElementType.ElectronicKey, job.ElectronicKey.ID, EventAccessChangeType.RemoveAccessProgrammed);

                // Index 1 is read below, so at least two tasks are required; with zero or one task
                // the size check is skipped and processing goes straight to the LOT job cleanup.
                if (ckeyTasks.Count > 1)
                {
                    // The second task's TaskMark is narrowed to short for the read; the returned
                    // Data holds 16-bit little-endian words that GetWordFromData decodes.
                    CLIQAPIReadTaskFromCKeyResultInformation readTaskInfo = cLIQAPI.CKeyTasks.ReadCKeyTaskDataBlock(cLIQAPIPDPort, (short)ckeyTasks[1].TaskMark, 1);

                    // A null or empty block skips the whole size check.
                    if (readTaskInfo.Data != null && readTaskInfo.Data.Length != 0)
                    {
                        CylinderListSizes newListSizes = new CylinderListSizes();

                        // A 24-byte block has a SysLog maximum at offset 10, which pushes the
                        // current sizes to offsets 12, 14, 16 and 18. Offsets 8, 20 and 22 are
                        // never read.
                        if (readTaskInfo.Data.Length == 24)
                        {
                            newListSizes.LOAKMaxSize = GetWordFromData(readTaskInfo.Data, 0);
                            newListSizes.LOUKMaxSize = GetWordFromData(readTaskInfo.Data, 2);
                            newListSizes.NATMaxSize = GetWordFromData(readTaskInfo.Data, 4);
                            newListSizes.FATMaxSize = GetWordFromData(readTaskInfo.Data, 6);
                            newListSizes.SysLogMaxSize = GetWordFromData(readTaskInfo.Data, 10);
                            newListSizes.LOAKCurrentSize = GetWordFromData(readTaskInfo.Data, 12);
                            newListSizes.LOUKCurrentSize = GetWordFromData(readTaskInfo.Data, 14);
                            newListSizes.NATCurrentSize = GetWordFromData(readTaskInfo.Data, 16);
                            newListSizes.FATCurrentSize = GetWordFromData(readTaskInfo.Data, 18);
                        }
                        else if (readTaskInfo.Data.Length == 20)
                        {
                            // A 20-byte block carries no SysLog maximum, so SysLogMaxSize is set
                            // to zero and the current sizes sit at offsets 10, 12, 14 and 16;
                            // offsets 8 and 18 are not read. Any length other than 20 or 24 leaves
                            // newListSizes as constructed, and those values are what the
                            // comparison below uses.
                            newListSizes.LOAKMaxSize = GetWordFromData(readTaskInfo.Data, 0);
                            newListSizes.LOUKMaxSize = GetWordFromData(readTaskInfo.Data, 2);
                            newListSizes.NATMaxSize = GetWordFromData(readTaskInfo.Data, 4);
                            newListSizes.FATMaxSize = GetWordFromData(readTaskInfo.Data, 6);
                            newListSizes.SysLogMaxSize = 0;
                            newListSizes.LOAKCurrentSize = GetWordFromData(readTaskInfo.Data, 10);
                            newListSizes.LOUKCurrentSize = GetWordFromData(readTaskInfo.Data, 12);
                            newListSizes.NATCurrentSize = GetWordFromData(readTaskInfo.Data, 14);
                            newListSizes.FATCurrentSize = GetWordFromData(readTaskInfo.Data, 16);
                        }

                        ICylinderJobsService cylindersJobService = ServiceLocator.Current.GetService<ICylinderJobsService>();
                        // The system's cylinder jobs are copied into a List so that FindAll can
                        // filter them.
                        List<Job> cylindersJobs = new List<Job>(cylindersJobService.GetCylinderJobsBySystem(cylinder.IDSystem));

                        // If a reprogramming job for this same cylinder and side is already
                        // queued, the method returns true here, skipping both the size comparison
                        // and the LOT job removal at the end.
                        if (cylindersJobs.FindAll(cylinderJob => (cylinderJob.Cylinder == cylinder &&
                                                                  cylinderJob.Reason == JobReason.Reprogramming &&
                                                                  cylinderJob.CylinderSide == cylinderSide)).Count != 0)
                        {
                            return true;
                        }

                        // The recount runs only when the cylinder jobs for this cylinder and side,
                        // plus one, equal numTotalJobs. For example, with numTotalJobs 3 and two
                        // such jobs, 2 + 1 = 3 and it runs; with one such job it is skipped and no
                        // sizes are stored.
                        if ((new List<Job>(cylindersJobService.GetCylinderJobsBySystem(job.IDSystem)))
                                 .FindAll(cylinderJob => cylinderJob.Cylinder == job.Cylinder)
                                 .FindAll(cylinderJob => cylinderJob.CylinderSide == job.CylinderSide)
                                 .Count + 1 == numTotalJobs)
                        {
                            ObservableCollection<KeyLine> keyLines = ServiceLocator.Current.GetService<IKeyLinesService>().GetKeyLinesBySystem(job.IDSystem);

                            int numKeyLines = keyLines.Count;
                            // The AK count starts from the number of the system's groups whose
                            // FCode is Level3CKey, and the key-line loop adds to it; the LOUK
                            // count starts at zero.
                            int numAKAccesses = ServiceLocator.Current.GetService<ICLIQAPITransceiver>().GetGroupsBySystem(job.IDSystem).FindAll(gInfo => gInfo.FCode == CLIQAPIFCode.Level3CKey).Count;
                            int numLOUKAccesses = 0;

                            for (int i = 0; i < numKeyLines; i++)
                            {
                                KeyLine keyLine = keyLines[i];

                                // Manually created key lines, and key lines with an empty entry at
                                // this cylinder's index, add nothing to either count.
                                if (keyLine.CreationMode != KeyCreationMode.Manually)
                                {
                                    Accesses accessesKeyLines = AccessesService.GetAccessesByID(keyLine.IDSystem, Types.Accesses.AccessesKeyType.KeyLine, keyLine.ID);

                                    AccessTypes keyLineAccessTypes = accessesKeyLines.GetAccess(job.Cylinder.AccessesIndex);

                                    if (!keyLineAccessTypes.IsEmpty())
                                    {
                                        // Each key line is counted twice with the CLIQ group and
                                        // UID of the job's side: mode 1 adds to the AK total and
                                        // mode 2 to the LOUK total, each passed in and returned as
                                        // a running sum.
                                        if (job.CylinderSide == Types.Lockchart.LockchartAccessSide.A)
                                        {
                                            numAKAccesses = GetAccessesByKeyLine(job.Cylinder, job.Cylinder.CLIQGroupA, job.Cylinder.CLIQUIDA, job.CylinderSide, keyLine, 1, numAKAccesses);
                                            numLOUKAccesses = GetAccessesByKeyLine(job.Cylinder, job.Cylinder.CLIQGroupA, job.Cylinder.CLIQUIDA, job.CylinderSide, keyLine, 2, numLOUKAccesses);
                                        }

                                        if (job.CylinderSide == Types.Lockchart.LockchartAccessSide.B)
                                        {
                                            numAKAccesses = GetAccessesByKeyLine(job.Cylinder, job.Cylinder.CLIQGroupB, job.Cylinder.CLIQUIDB, job.CylinderSide, keyLine, 1, numAKAccesses);
                                            numLOUKAccesses = GetAccessesByKeyLine(job.Cylinder, job.Cylinder.CLIQGroupB, job.Cylinder.CLIQUIDB, job.CylinderSide, keyLine, 2, numLOUKAccesses);
                                        }
                                    }
                                }
                            }

                            // Either count differing from the current size read off the key
                            // triggers reprogramming. For example, a recount of 5 AK entries
                            // against a LOAKCurrentSize of 4 takes this path even if the LOUK
                            // counts agree.
                            if (numLOUKAccesses != newListSizes.LOUKCurrentSize || numAKAccesses != newListSizes.LOAKCurrentSize)
                            {
                                IJobActions jobActions = ServiceLocator.Current.GetService<IJobActions>();

                                // Reset runs on the system's cylinder jobs before the
                                // reprogramming job for this cylinder side is created; the
                                // cylinder is then marked CylinderPlanned and saved.
                                ServiceLocator.Current.GetService<ICylinderJobsService>().Reset(cylinder.IDSystem);

                                jobActions.CreateCylinderJob(cylinder, JobType.Reprogram, JobReason.Reprogramming, 0, cylinderSide);

                                cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;

                                ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(cylinder);

                                MessageDialogManager.ShowInformation(LanguageManager[16448]);

                                ServiceLocator.Current.GetService<IMessageManager>().Process(new RefreshJobNotificationsMessage());

                                LogManager.LogTechnical("ProcessJob: Calculated sizes corresponds to listed sizes");
                                LogManager.LogTechnical("ProcessJob: Calculated LOUK size: " + numLOUKAccesses.ToString() + " is different to listed LOUK size " + newListSizes.LOUKCurrentSize.ToString() + "   Calculated LOAK size: " + numAKAccesses.ToString() + " is different to listed LOAK size " + newListSizes.LOAKCurrentSize.ToString());
                                LogManager.LogTechnical("ProcessJob: Cylinder jobs list has been resetted and new reprogramming job has been created and claculated again.");
                                // Returning false here leaves the LOT job in place, while the
                                // access change saved earlier stays stored.
                                return false;
                            }

                            // Sizes are stored only after they matched the recount, on ListSizesA
                            // or ListSizesB according to the job's side.
                            if (job.CylinderSide == Types.Lockchart.LockchartAccessSide.A)
                            {
                                cylinder.ListSizesA = newListSizes;
                                cylindersService.UpdateCylinder(cylinder);
                            }

                            if (job.CylinderSide == Types.Lockchart.LockchartAccessSide.B)
                            {
                                cylinder.ListSizesB = newListSizes;
                                cylindersService.UpdateCylinder(cylinder);
                            }
                        }
                    }
                }

                // Looks up the LOT job with the RemoveElectronicKeyPermission reason for this same
                // system, cylinder, key and side.
                Job lotJob = lotJobsService.GetLOTJob(job.IDSystem, cylinder.ID, JobType.Authorizations, JobReason.RemoveElectronicKeyPermission, electronicKey.ID, job.CylinderSide);

                if (lotJob != null)
                {
                    // The tasks are deleted while their job still exists, because they are looked
                    // up by that job.
                    cKeyTasksService.DeleteCKeyTasksByJob(lotJob);
                    lotJobsService.DeleteJob(lotJob);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Every exception is logged and then passed on to the caller; nothing done before
                // the failure is rolled back here.
                LogManager.LogException(ex);
                throw ex;
            }
        }

        private bool ListSizesAreNull(ElvoTor.DataModel.SubModel.Cylinders.CylinderListSizes newListSizes)
        {
            if (newListSizes.LOAKMaxSize == 0 || newListSizes.LOUKMaxSize == 0 || newListSizes.NATMaxSize == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Maps the job's side of the pair to its removed form: Minus or LOTMinus in the last
        /// position becomes OFF, keeping any first part. For example, ON_LOTMinus on side B becomes
        /// ON_OFF, and Plus_Minus becomes Plus_OFF; OFF stays OFF. Any other value, such as ON or
        /// Plus, throws, which makes ProcessJob fail before saving.
        /// </summary>
        private AccessTypes GetEmptyAccessTypes(AccessTypes accessTypes, ElvoTor.Types.Lockchart.LockchartAccessSide cylinderSide)
        {
            // Side A is the default, so any side other than B reads the A entry.
            ElvoTor.Types.Accesses.AccessType cylinderSideAccessType = accessTypes.A;

            if (cylinderSide == ElvoTor.Types.Lockchart.LockchartAccessSide.B)
            {
                cylinderSideAccessType = accessTypes.B;
            }

            switch (cylinderSideAccessType)
            {
                case ElvoTor.Types.Accesses.AccessType.Minus:
                case ElvoTor.Types.Accesses.AccessType.LOTMinus:
                    return AccessTypes.Get(accessTypes, cylinderSide, ElvoTor.Types.Accesses.AccessType.OFF);

                case ElvoTor.Types.Accesses.AccessType.ON_Minus:
                case ElvoTor.Types.Accesses.AccessType.ON_LOTMinus:
                    return AccessTypes.Get(accessTypes, cylinderSide, ElvoTor.Types.Accesses.AccessType.ON_OFF);

                case ElvoTor.Types.Accesses.AccessType.OFF_Minus:
                case ElvoTor.Types.Accesses.AccessType.OFF_LOTMinus:
                    return AccessTypes.Get(accessTypes, cylinderSide, ElvoTor.Types.Accesses.AccessType.OFF_OFF);

                case ElvoTor.Types.Accesses.AccessType.Minus_Minus:
                case ElvoTor.Types.Accesses.AccessType.Minus_LOTMinus:
                    return AccessTypes.Get(accessTypes, cylinderSide, ElvoTor.Types.Accesses.AccessType.Minus_OFF);

                case ElvoTor.Types.Accesses.AccessType.Plus_Minus:
                case ElvoTor.Types.Accesses.AccessType.Plus_LOTMinus:
                    return AccessTypes.Get(accessTypes, cylinderSide, ElvoTor.Types.Accesses.AccessType.Plus_OFF);

                case ElvoTor.Types.Accesses.AccessType.OFF:
                    return AccessTypes.Get(accessTypes, cylinderSide, ElvoTor.Types.Accesses.AccessType.OFF);
            }

            throw new Exception("Access type has not been recognized");
        }

        /// <summary>
        /// Adds to numAccesses and returns the total for one key line's groups, counting only
        /// groups whose CLIQGroup is above zero. In mode 1, a group that is ON or Plus at this
        /// cylinder side counts once itself. Its keys are then counted with that same flag. Example
        /// in mode 1: one ON group and one OFF group add 1 for the ON group, plus any keys counted
        /// under each.
        /// </summary>
        private int GetAccessesByKeyLine(ElvoTor.DataModel.Cylinder cylinder, int cylinderCliqGroup, int cylinderCliqUid, ElvoTor.Types.Lockchart.LockchartAccessSide cylinderSide, ElvoTor.DataModel.KeyLine keyLine, int cLIQAccessType, int numAccesses)
        {
            ObservableCollection<KeyGroup> keyGroups = ServiceLocator.Current.GetService<IKeyGroupsService>().GetKeyGroupsByKeyLine(keyLine);

            int numKeyGroups = keyGroups.Count;

            for (int j = 0; j < numKeyGroups; j++)
            {
                KeyGroup keyGroup = keyGroups[j];

                if (keyGroup.CLIQGroup > 0)
                {
                    Accesses keyGroupAccesses = AccessesService.GetAccessesByID(keyGroup.IDSystem, Types.Accesses.AccessesKeyType.KeyGroup, keyGroup.ID);

                    AccessType accessType = keyGroupAccesses.GetAccess(cylinder.AccessesIndex, cylinderSide);

                    // sameKeyType records whether the group itself grants access, and it decides
                    // which key entries count below.
                    bool sameKeyType = false;

                    if (accessType == AccessType.ON ||
                        accessType == AccessType.Plus)
                    {
                        sameKeyType = true;
                    }

                    if (sameKeyType && cLIQAccessType == 1)
                    {
                        numAccesses++;
                    }

                    numAccesses = GetElectronicKeyAccessesByGroup(cylinder, cylinderCliqGroup, cylinderCliqUid, cylinderSide, keyGroup, sameKeyType, cLIQAccessType, numAccesses);
                }
            }
            return numAccesses;
        }
        /// <summary>
        /// Counts functional electronic keys in the group whose CLIQGroup and CLIQUID are both
        /// above zero. In mode 1 a key counts when it grants (ON or Plus, alone or in last
        /// position) while its group does not. In mode 2 a key counts when it is OFF or Minus while
        /// its group grants. Example: a granting group with keys ON, OFF and Minus gives 0 in mode
        /// 1 and 2 in mode 2; values in neither list add nothing.
        /// </summary>
        private int GetElectronicKeyAccessesByGroup(ElvoTor.DataModel.Cylinder cylinder, int cylinderCliqGroup, int cylinderCliqUid, ElvoTor.Types.Lockchart.LockchartAccessSide cylinderSide, ElvoTor.DataModel.KeyGroup keyGroup, bool sameKeyType, int cLIQAccessType, int numAccesses)
        {
            ObservableCollection<ElectronicKey> electronicKeys = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysByKeyGroup(keyGroup);

            int numElectronicKeys = electronicKeys.Count;

            for (int k = 0; k < numElectronicKeys; k++)
            {
                ElectronicKey electronicKey = electronicKeys[k];
                if (electronicKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional)
                {
                    if (electronicKey.CLIQGroup > 0)
                    {
                        if (electronicKey.CLIQUID > 0)
                        {
                            Accesses electronicKeyAccesses = AccessesService.GetAccessesByID(electronicKey.IDSystem, Types.Accesses.AccessesKeyType.ElectronicKey, electronicKey.ID);

                            AccessType accessType = electronicKeyAccesses.GetAccess(cylinder.AccessesIndex, cylinderSide);

                            switch (accessType)
                            {
                                case ElvoTor.Types.Accesses.AccessType.ON:
                                case ElvoTor.Types.Accesses.AccessType.Plus:
                                case ElvoTor.Types.Accesses.AccessType.OFF_ON:
                                case ElvoTor.Types.Accesses.AccessType.OFF_Plus:
                                case ElvoTor.Types.Accesses.AccessType.ON_ON:
                                case ElvoTor.Types.Accesses.AccessType.ON_Plus:
                                case ElvoTor.Types.Accesses.AccessType.Minus_ON:
                                case ElvoTor.Types.Accesses.AccessType.Minus_Plus:
                                case ElvoTor.Types.Accesses.AccessType.Plus_ON:
                                case ElvoTor.Types.Accesses.AccessType.Plus_Plus:


                                    if (!sameKeyType && cLIQAccessType == 1)
                                    {
                                        numAccesses++;
                                    }

                                    // continue here moves on to the next key in the for loop
                                    // rather than only leaving the switch.
                                    continue;


                                case ElvoTor.Types.Accesses.AccessType.OFF:
                                case ElvoTor.Types.Accesses.AccessType.Minus:
                                case ElvoTor.Types.Accesses.AccessType.OFF_OFF:
                                case ElvoTor.Types.Accesses.AccessType.OFF_Minus:
                                case ElvoTor.Types.Accesses.AccessType.ON_OFF:
                                case ElvoTor.Types.Accesses.AccessType.ON_Minus:
                                case ElvoTor.Types.Accesses.AccessType.Minus_OFF:
                                case ElvoTor.Types.Accesses.AccessType.Minus_Minus:
                                case ElvoTor.Types.Accesses.AccessType.Plus_OFF:
                                case ElvoTor.Types.Accesses.AccessType.Plus_Minus:


                                    if (sameKeyType && cLIQAccessType == 2)
                                    {
                                        numAccesses++;
                                    }

                                    continue;
                            }
                        }
                    }
                }
            }
            return numAccesses;
        }

        /// <summary>
        /// Reads a 16-bit little-endian word: the byte at firstByteIndex0B is the low byte and the
        /// next one the high byte, so bytes 0x10, 0x02 give 0x0210, which is 528. The index must
        /// leave room for two bytes, or the array access throws.
        /// </summary>
        public ushort GetWordFromData(byte[] data, int firstByteIndex0B)
        {
            return (ushort)((data[firstByteIndex0B + 1] << 8) + (data[firstByteIndex0B] & 0xFF));
        }
    }
}
