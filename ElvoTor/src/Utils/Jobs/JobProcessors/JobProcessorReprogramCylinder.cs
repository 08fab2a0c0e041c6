/*
 * Finishes a cylinder reprogramming job and cross-checks the result. ProcessJob first rewrites
 * PPlus-style accesses on the job's cylinder to their ON forms and records an access-change event.
 * It then reads the list-size block the key returned for the job's last task and decodes it with
 * GetWordFromData. GetCurrentSize and GetCurrentSizeAddingIndividualKeys walk key lines, key
 * groups and electronic keys to recount the pairs and groups the lockchart expects for that
 * cylinder side. On the last job for the cylinder side, a match stores the decoded sizes on the
 * cylinder, while a mismatch queues a new reprogramming job and reports failure.
 */
using ElvoTor.Context;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Jobs;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Types.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


namespace ElvoTor.Utils.Jobs.JobProcessors
{
    public class JobProcessorReprogramCylinder : JobProcessorBase
    {
        public JobProcessorReprogramCylinder()
        { }
        /// <summary>
        /// Returns true when the job is done or another reprogramming job already covers the
        /// cylinder side, and false on a cross-check mismatch or any exception. numTotalJobs is
        /// compared with the side's queued jobs to decide whether this is the last one; the task
        /// data block is read through cLIQAPIPDPort.
        /// </summary>
        public bool ProcessJob(Job job, int numTotalJobs, CLIQAPIPDPort cLIQAPIPDPort)
        {
            try
            {
                ICKeyTasksService cKeyTasksService = ServiceLocator.Current.GetService<ICKeyTasksService>();
                ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                ICLIQAPI cliqapi = ServiceLocator.Current.GetService<ICLIQAPI>();
                // The last task in this list supplies the TaskMark for the read below, so an empty
                // list throws and ends in the catch with false.
                List<CKeyTask> cKeyTasks = cKeyTasksService.GetCKeyTasksByJob(job);
                Cylinder cylinder = job.Cylinder;
                LockchartAccessSide side = job.CylinderSide;
                ElectronicKey reprogrammedKey = job.ElectronicKey;

                // Runs before the event and the cross-check, so the recounts below already see
                // PPlus accesses in their ON forms.
                ReplacePPlusAccesses(job);

                // The event takes the current time and the session's authenticated key. It is
                // raised before the result is read, so it is recorded even when the cross-check
                // later fails.
                EventActions.GenerateCylinderAccessChangeEvent(job.Cylinder, job.CylinderSide, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, EventAccessChangedElementType.Cylinder, job.Cylinder.ID, EventAccessChangeType.Reprogramming);

                CLIQAPIReadTaskFromCKeyResultInformation result = cliqapi.CKeyTasks.ReadCKeyTaskDataBlock(cLIQAPIPDPort, (short)cKeyTasks[cKeyTasks.Count - 1].TaskMark, 1);
                // A null or empty block skips the whole cross-check, and the job counts as done.
                if (result.Data != null && result.Data.Length > 0)
                {
                    // Only the 24- and 20-byte layouts fill this object; any other length leaves
                    // it as constructed, and the cross-check still compares against it.
                    CylinderListSizes cylinderListSizes = new CylinderListSizes();
                    if (result.Data.Length == 24)
                    {
                        //From firmware 1.8 on
                        cylinderListSizes.LOAKMaxSize = GetWordFromData(result.Data, 0);
                        cylinderListSizes.LOUKMaxSize = GetWordFromData(result.Data, 2);
                        cylinderListSizes.NATMaxSize = GetWordFromData(result.Data, 4);
                        cylinderListSizes.FATMaxSize = GetWordFromData(result.Data, 6);
                        // Bytes 8-9 and 20-23 are skipped in this layout.
                        cylinderListSizes.SysLogMaxSize = GetWordFromData(result.Data, 10);
                        cylinderListSizes.LOAKCurrentSize = GetWordFromData(result.Data, 12);
                        cylinderListSizes.LOUKCurrentSize = GetWordFromData(result.Data, 14);
                        cylinderListSizes.NATCurrentSize = GetWordFromData(result.Data, 16);
                        cylinderListSizes.FATCurrentSize = GetWordFromData(result.Data, 18);

                    }
                    else if (result.Data.Length == 20)
                    {
                        //Until/including firmware 1.7.3.5
                        cylinderListSizes.LOAKMaxSize = GetWordFromData(result.Data, 0);
                        cylinderListSizes.LOUKMaxSize = GetWordFromData(result.Data, 2);
                        cylinderListSizes.NATMaxSize = GetWordFromData(result.Data, 4);
                        cylinderListSizes.FATMaxSize = GetWordFromData(result.Data, 6);
                        // This layout carries no system log size, so zero is stored.
                        cylinderListSizes.SysLogMaxSize = 0;
                        cylinderListSizes.LOAKCurrentSize = GetWordFromData(result.Data, 10);
                        cylinderListSizes.LOUKCurrentSize = GetWordFromData(result.Data, 12);
                        cylinderListSizes.NATCurrentSize = GetWordFromData(result.Data, 14);
                        cylinderListSizes.FATCurrentSize = GetWordFromData(result.Data, 16);
                    }

                    #region Perform cross-check
                    ObservableCollection<KeyLine> keyLines = ServiceLocator.Current.GetService<IKeyLinesService>().GetKeyLinesBySystem(job.Cylinder.IDSystem);
                    int numNAKs = keyLines.Count;
                    // numPairs starts from the system's groups whose FCode is Level3CKey and then
                    // grows with the per-line counts; numGroups starts at zero.
                    int numPairs = ServiceLocator.Current.GetService<ICLIQAPITransceiver>().GetGroupsBySystem(job.IDSystem).FindAll((x) => x.FCode == CLIQAPIFCode.Level3CKey).Count;
                    int numGroups = 0;
                    int iKeyLine = 0;
                    for (iKeyLine = 0; iKeyLine < numNAKs; iKeyLine++)
                    {
                        KeyLine keyLine = keyLines[iKeyLine];
                        // Manually created key lines are left out of both counts.
                        if (keyLine.CreationMode != Types.Keys.KeyCreationMode.Manually)
                        {
                            // A key line counts only when it has some access at this cylinder's
                            // index.
                            if (!AccessesService.GetAccessesByID(keyLine.IDSystem, Types.Accesses.AccessesKeyType.KeyLine, keyLine.ID).GetAccess(job.Cylinder.AccessesIndex).IsEmpty())
                            {
                                #region Cross-check for CLIQGroupA
                                // Only side A or B adds to the counts, and the side picks which
                                // CLIQ group and UID are passed; a job for any other side adds
                                // nothing. numType 1 recounts pairs and numType 2 recounts groups,
                                // and each call continues from the running total.
                                if (job.CylinderSide == LockchartAccessSide.A)
                                {
                                    numPairs = GetCurrentSize(job.Cylinder, job.Cylinder.CLIQGroupA, job.Cylinder.CLIQUIDA, job.CylinderSide, keyLine, 1, numPairs);
                                    numGroups = GetCurrentSize(job.Cylinder, job.Cylinder.CLIQGroupA, job.Cylinder.CLIQUIDA, job.CylinderSide, keyLine, 2, numGroups);
                                }
                                #endregion
                                #region Cross-check for CLIQGroupB
                                if (job.CylinderSide == LockchartAccessSide.B)
                                {
                                    numPairs = GetCurrentSize(job.Cylinder, job.Cylinder.CLIQGroupB, job.Cylinder.CLIQUIDB, job.CylinderSide, keyLine, 1, numPairs);
                                    numGroups = GetCurrentSize(job.Cylinder, job.Cylinder.CLIQGroupB, job.Cylinder.CLIQUIDB, job.CylinderSide, keyLine, 2, numGroups);
                                }
                                #endregion
                            }
                        }
                    }
                    #endregion
                    #region Update cylinderlist size values only on job processing on last job for cylinder
                    // Counts every queued job in the system for the same cylinder and side; the
                    // test below compares this count with numTotalJobs.
                    int numOtherJobsForSameCylinder = new List<Job>(ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJobsBySystem(job.IDSystem)).FindAll((x) => x.Cylinder == job.Cylinder).FindAll((x) => x.CylinderSide == job.CylinderSide).Count;
                    // Sizes are checked and stored only when this count plus one equals
                    // numTotalJobs. For example, 2 queued jobs with numTotalJobs 3 pass; otherwise
                    // control falls through to the final return true without touching the
                    // cylinder.
                    if (numOtherJobsForSameCylinder + 1 == numTotalJobs)
                    {
                        // Recounted groups are compared with the key's LOUK current size, and
                        // recounted pairs with its LOAK current size; any difference is a
                        // cross-check error.
                        if (numGroups != cylinderListSizes.LOUKCurrentSize || numPairs != cylinderListSizes.LOAKCurrentSize)
                        {
                            IJobActions jobActions = ServiceLocator.Current.GetService<IJobActions>();
                            ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();
                            // The job service is reset for the system first, so the job list read
                            // next is taken after the reset.
                            ServiceLocator.Current.GetService<ICylinderJobsService>().Reset(cylinder.IDSystem);
                            List<Job> cylinderJobs = new List<Job>(cylinderJobsService.GetCylinderJobsBySystem(cylinder.IDSystem));
                            // If a reprogramming job for this cylinder side is already queued, no
                            // second one is created and the method returns true.
                            if (cylinderJobs.FindAll((x) => x.Cylinder == cylinder && x.Reason == JobReason.Reprogramming && x.CylinderSide == side).Count != 0)
                            {
                                return true;
                            }
                            // Queues a new reprogram job for the same side so the cylinder is
                            // reprogrammed again.
                            jobActions.CreateCylinderJob(cylinder, JobType.Reprogram, JobReason.Reprogramming, 0, side);
                            // The cylinder is marked as planned only when it had no job status;
                            // any other status is left as it is.
                            if (cylinder.JobElementStatus == JobElementStatus.None)
                            {
                                cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                                ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(cylinder);
                            }
                            MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.MESSAGE_REPROGRAMMING_ERROR]);
                            ServiceLocator.Current.GetService<IMessageManager>().Process<RefreshJobNotificationsMessage>(new RefreshJobNotificationsMessage());
                            LogManager.LogTechnical(LanguageManager[LanguageConstants.MESSAGE_REPROGRAMMING_ERROR]);
                            LogManager.LogTechnical("CROSS-CHECK ERROR: cylinder [" + numGroups.ToString() + "] vs card numgroups [" + cylinderListSizes.LOUKCurrentSize.ToString() + "]\n          and cylinder [" + numPairs.ToString() + "] vs card numpairs [" + cylinderListSizes.LOAKCurrentSize.ToString());
                            LogManager.LogTechnical("Reprogrammed contents will NOT be synchonized");
                            // False tells the caller the reprogrammed contents were not accepted,
                            // and the decoded sizes are not stored.
                            return false;
                        }
                        else
                        {
                            #region Update cylinderlist sizes with reprogrammed values (get from FW)
                            // The sizes match, so the key's decoded sizes become the stored list
                            // sizes for the job's side; a Both-side job stores nothing here.
                            if (job.CylinderSide == LockchartAccessSide.A)
                            {
                                cylinder.ListSizesA = cylinderListSizes;
                                cylindersService.UpdateCylinder(cylinder);
                            }
                            if (job.CylinderSide == LockchartAccessSide.B)
                            {
                                cylinder.ListSizesB = cylinderListSizes;
                                cylindersService.UpdateCylinder(cylinder);
                            }
                            #endregion
                        }
                    }
                    #endregion
                }
                // Reached when no data came back, when this is not the last job for the cylinder
                // side, or after the sizes were stored.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, such as the one an empty task list causes, is logged and reported
                // as false instead of being thrown.
                LogManager.LogException(ex);
                return false;
            }
        }
        /// <summary>
        /// Adds one key line's share to a running count and returns the new total. For each key
        /// group with a CLIQ group above zero, the group's access at the cylinder index and side is
        /// read. With numType 1, a set group adds one pair itself. The group's keys are then passed
        /// to GetCurrentSizeAddingIndividualKeys together with that set flag.
        /// </summary>
        private int GetCurrentSize(Cylinder cylinder, int CLIQGroup, int CLIQUID, LockchartAccessSide side, KeyLine keyLine, int numType, int numGroupsOrPairs)
        {
            ObservableCollection<KeyGroup> keyGroups = ServiceLocator.Current.GetService<IKeyGroupsService>().GetKeyGroupsByKeyLine(keyLine);
            int numLOUKs = keyGroups.Count;
            for (int iKeyGroup = 0; iKeyGroup < numLOUKs; iKeyGroup++)
            {
                KeyGroup keyGroup = keyGroups[iKeyGroup];
                if (keyGroup.CLIQGroup > 0)
                {
                    Types.Accesses.AccessType accessType = AccessesService.GetAccessesByID(keyGroup.IDSystem, Types.Accesses.AccessesKeyType.KeyGroup, keyGroup.ID).GetAccess(cylinder.AccessesIndex, side);
                    // Only plain ON or OFF marks the group as set; any other access type leaves
                    // the group's keys to be counted one by one for pairs.
                    bool cylinderSet = accessType == Types.Accesses.AccessType.ON || accessType == Types.Accesses.AccessType.OFF;
                    if (cylinderSet && numType == 1) { numGroupsOrPairs++; }
                    // The set flag decides which of the group's keys still add to the count.
                    numGroupsOrPairs = GetCurrentSizeAddingIndividualKeys(cylinder, CLIQGroup, CLIQUID, side, keyGroup, cylinderSet, numType, numGroupsOrPairs);
                }
            }
            return numGroupsOrPairs;
        }
        /// <summary>
        /// Adds counts for the functional keys of one key group whose CLIQ group and UID are above
        /// zero. For pairs (numType 1), a key whose access ends in ON or Plus adds one only when
        /// its group is not set. For groups (numType 2), a key whose access ends in OFF or Minus
        /// adds one only when its group is set. Example: a group set to ON with three keys, one of
        /// them OFF, adds 1 pair in GetCurrentSize and 1 group here.
        /// </summary>
        private int GetCurrentSizeAddingIndividualKeys(Cylinder cylinder, int CLIQGroup, int CLIQUID, LockchartAccessSide side, KeyGroup keyGroup, bool cylinderSet, int numType, int numGroupsOrPairs)
        {
            ObservableCollection<ElectronicKey> electronicKeys = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysByKeyGroup(keyGroup);
            int numEKeys = electronicKeys.Count;
            for (int iKey1 = 0; iKey1 < numEKeys; iKey1++)
            {
                ElectronicKey electronicKey = electronicKeys[iKey1];
                if (electronicKey.ProgrammedMode == ElvoTor.CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                {
                    if (electronicKey.CLIQGroup > 0)
                    {
                        if (electronicKey.CLIQUID > 0)
                        {
                            Types.Accesses.AccessType keyAccessType = AccessesService.GetAccessesByID(electronicKey.IDSystem, Types.Accesses.AccessesKeyType.ElectronicKey, electronicKey.ID).GetAccess(cylinder.AccessesIndex, side);
                            // Access types in neither list below, such as an empty access, add
                            // nothing to either count.
                            switch (keyAccessType)
                            {
                                case Types.Accesses.AccessType.ON:
                                case Types.Accesses.AccessType.Plus:
                                case Types.Accesses.AccessType.OFF_ON:
                                case Types.Accesses.AccessType.OFF_Plus:
                                case Types.Accesses.AccessType.ON_ON:
                                case Types.Accesses.AccessType.ON_Plus:
                                case Types.Accesses.AccessType.Minus_ON:
                                case Types.Accesses.AccessType.Minus_Plus:
                                case Types.Accesses.AccessType.Plus_ON:
                                case Types.Accesses.AccessType.Plus_Plus:
                                {
                                    if (!cylinderSet && numType == 1)
                                    {
                                        numGroupsOrPairs++;
                                    }
                                    break;
                                }
    
                                case Types.Accesses.AccessType.OFF:
                                case Types.Accesses.AccessType.Minus:
                                case Types.Accesses.AccessType.OFF_OFF:
                                case Types.Accesses.AccessType.OFF_Minus:
                                case Types.Accesses.AccessType.ON_OFF:
                                case Types.Accesses.AccessType.ON_Minus:
                                case Types.Accesses.AccessType.Minus_OFF:
                                case Types.Accesses.AccessType.Minus_Minus:
                                case Types.Accesses.AccessType.Plus_OFF:
                                case Types.Accesses.AccessType.Plus_Minus:
                                {
                                    if (cylinderSet && numType == 2)
                                    {
                                        numGroupsOrPairs++;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return numGroupsOrPairs;
        }
        /// <summary>
        /// Reads a little-endian 16-bit word: the byte at the index is the low byte and the next
        /// byte is the high one, so bytes 0x34, 0x12 give 0x1234. The index plus one must lie
        /// inside the array.
        /// </summary>
        public UInt16 GetWordFromData(byte[] data, int firstByteIndex0B)
        {
            return (UInt16)((data[firstByteIndex0B + 1] << 8) + data[firstByteIndex0B]);
        }
        /// <summary>
        /// Rewrites PPlus-style accesses at the job cylinder's index to their ON forms and saves
        /// them. Side A is changed for A or Both jobs, and side B for B or Both jobs. Every key
        /// group of the cylinder's system is rewritten, but an electronic key only when it is
        /// functional with a CLIQ group and UID above zero. Key groups only have plain PPlus turned
        /// into ON, while keys also map each X_PPlus to X_ON.
        /// </summary>
        private void ReplacePPlusAccesses(Job job)
        {
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            foreach (KeyGroup keyGroup in ServiceLocator.Current.GetService<IKeyGroupsService>().GetKeyGroupsBySystem(job.Cylinder.IDSystem))
            {
                Accesses accesses = accessesService.GetAccessesByID(job.Cylinder.IDSystem, Types.Accesses.AccessesKeyType.KeyGroup, keyGroup.ID);
                AccessTypes accessTypes = accesses.GetAccess(job.Cylinder.AccessesIndex);
                if (job.CylinderSide == LockchartAccessSide.A || job.CylinderSide == LockchartAccessSide.Both)
                {
                    if (accessTypes.A == Types.Accesses.AccessType.PPlus) { accessTypes.A = Types.Accesses.AccessType.ON; }
                }
                if (job.CylinderSide == LockchartAccessSide.B || job.CylinderSide == LockchartAccessSide.Both)
                {
                    if (accessTypes.B == Types.Accesses.AccessType.PPlus) { accessTypes.B = Types.Accesses.AccessType.ON; }
                }
                // The accesses are written back and updated for every group, even when nothing
                // changed.
                accesses.SetAccess(job.Cylinder.AccessesIndex, accessTypes);
                accessesService.UpdateAccesses(accesses);
            }
            foreach (ElectronicKey electronicKey in ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysBySystem(job.IDSystem))
            {
                if (electronicKey.ProgrammedMode == ElvoTor.CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                {
                    if (electronicKey.CLIQGroup > 0)
                    {
                        if (electronicKey.CLIQUID > 0)
                        {
                            Accesses accesses = accessesService.GetAccessesByID(job.Cylinder.IDSystem, Types.Accesses.AccessesKeyType.ElectronicKey, electronicKey.ID);
                            AccessTypes accessTypes = accesses.GetAccess(job.Cylinder.AccessesIndex);
                            if (job.CylinderSide == LockchartAccessSide.A || job.CylinderSide == LockchartAccessSide.Both)
                            {
                                // These checks run in order but cannot chain, since each one
                                // produces a value that none of the later checks looks for.
                                if (accessTypes.A == Types.Accesses.AccessType.PPlus) { accessTypes.A = Types.Accesses.AccessType.ON; }
                                if (accessTypes.A == Types.Accesses.AccessType.ON_PPlus) { accessTypes.A = Types.Accesses.AccessType.ON_ON; }
                                if (accessTypes.A == Types.Accesses.AccessType.OFF_PPlus) { accessTypes.A = Types.Accesses.AccessType.OFF_ON; }
                                if (accessTypes.A == Types.Accesses.AccessType.Plus_PPlus) { accessTypes.A = Types.Accesses.AccessType.Plus_ON; }
                                if (accessTypes.A == Types.Accesses.AccessType.Minus_PPlus) { accessTypes.A = Types.Accesses.AccessType.Minus_ON; }
                            }
                            if (job.CylinderSide == LockchartAccessSide.B || job.CylinderSide == LockchartAccessSide.Both)
                            {
                                if (accessTypes.B == Types.Accesses.AccessType.PPlus) { accessTypes.B = Types.Accesses.AccessType.ON; }
                                if (accessTypes.B == Types.Accesses.AccessType.ON_PPlus) { accessTypes.B = Types.Accesses.AccessType.ON_ON; }
                                if (accessTypes.B == Types.Accesses.AccessType.OFF_PPlus) { accessTypes.B = Types.Accesses.AccessType.OFF_ON; }
                                if (accessTypes.B == Types.Accesses.AccessType.Plus_PPlus) { accessTypes.B = Types.Accesses.AccessType.Plus_ON; }
                                if (accessTypes.B == Types.Accesses.AccessType.Minus_PPlus) { accessTypes.B = Types.Accesses.AccessType.Minus_ON; }
                            }
                            // Each qualifying key's accesses are saved whether or not a value
                            // changed.
                            accesses.SetAccess(job.Cylinder.AccessesIndex, accessTypes);
                            accessesService.UpdateAccesses(accesses);
                        }
                    }
                }
            }
        }
    }
}
