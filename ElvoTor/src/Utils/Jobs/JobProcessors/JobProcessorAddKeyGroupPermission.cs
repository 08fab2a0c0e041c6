/*
 * Applies a key-group permission job to the stored lockchart, then checks whether the programmed
 * cylinder's list sizes still match what the lockchart implies. ProcessJob turns the key group's
 * Plus-marked access on the job's cylinder side into its ON counterpart. It carries the same
 * change to each electronic key of the group and raises an access-change event for every record it
 * writes. When the job produced more than one CKey task, it reads a list-size block back through
 * the port and recounts the expected LOAK and LOUK entries with increaseCounters and
 * increaseElectronicKeyCounters. It then either stores the read sizes on the cylinder side or
 * plans a reprogramming job.
 */
using System;
using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Events;
using ElvoTor.Types.Jobs;
using ElvoTor.Services.Interfaces;
using ElvoTor.Managers.Messages;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Context;
using ElvoTor.Types.Keys;

namespace ElvoTor.Utils.Jobs.JobProcessors
{
    /// <summary>
    /// Holds no fields; every service is fetched from ServiceLocator on each call, so nothing is
    /// carried over between jobs.
    /// </summary>
    public class JobProcessorAddKeyGroupPermission : JobProcessorBase
    {
		/// <summary>
		///     Initializes a new instance of the <see cref="JobProcessorAddKeyGroupPermission" /> class.
		/// </summary>
		public JobProcessorAddKeyGroupPermission()
        {
		}

        /// <summary>
        /// Returns true when the job is done or a reprogramming job already covers this cylinder
        /// side. Returns false only after it has planned a new reprogramming job because the
        /// read-back list sizes differ from the recount. numTotalJobs is compared against the jobs
        /// still queued for this cylinder side. Any exception is logged and thrown again to the
        /// caller.
        /// </summary>
        public bool ProcessJob(Job job, int numTotalJobs, CLIQAPIPDPort cLIQAPIPDPort)
        {
            try
            {
                var ckeyTasksService = ServiceLocator.Current.GetService<ICKeyTasksService>();
                var cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                var cLIQAPI = ServiceLocator.Current.GetService<ICLIQAPI>();

                // The task list is used later only for its count and for the TaskMark of its last
                // entry.
                var ckeyTasks = ckeyTasksService.GetCKeyTasksByJob(job);

                var cylinder = job.Cylinder;
                var cylinderSide = job.CylinderSide;

                // Update cylinder access
                // Get current access
                var keyGroup = job.KeyGroup;
                // The key group's access record covers all cylinders; AccessesIndex picks this
                // cylinder's slot inside it.
                var keyGroupCylinderAccess = AccessesService.GetAccessesByID(job.IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);
                var keyGroupAccess = keyGroupCylinderAccess.GetAccess(cylinder.AccessesIndex);

                // Throws if the side's current value is not a Plus-marked or ON value, so an
                // unexpected lockchart state stops the job before anything is written.
                var newAccess = GetNextKeyGroupAccess(keyGroupAccess, cylinderSide);

                keyGroupCylinderAccess.SetAccess(cylinder.AccessesIndex, newAccess);

                AccessesService.UpdateAccesses(keyGroupCylinderAccess);

                // The event follows UpdateAccesses, so if the update throws, no event is recorded
                // for the key group.
                EventActions.GenerateCylinderAccessChangeEvent(job.Cylinder, job.CylinderSide, DateTime.Now, ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedCKey, EventAccessChangedElementType.KeyGroup, job.KeyGroup.ID, EventAccessChangeType.SettingAccessProgrammed);

                var electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                // Each key of the group gets the same Plus-to-ON mapping. Keys whose access is not
                // Plus-marked come back unchanged and are skipped by the Equals check, so they get
                // neither an update nor an event.
                var electronicKeys = electronicKeysService.GetElectronicKeysByKeyGroup(keyGroup);
                for (int i = 0; i < electronicKeys.Count; i++)
                {
                    var electronicKey = electronicKeys[i];

                    var electronicKeyCylinderAccess = AccessesService.GetAccessesByID(job.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
                    var electronicKeyAccess = electronicKeyCylinderAccess.GetAccess(cylinder.AccessesIndex);

                    var desiredAccess = GetDesiredKeyGroupAccess(electronicKeyAccess, cylinderSide);

                    if (!desiredAccess.Equals(electronicKeyAccess))
                    {
                        electronicKeyCylinderAccess.SetAccess(cylinder.AccessesIndex, desiredAccess);

                        AccessesService.UpdateAccesses(electronicKeyCylinderAccess);

                        EventActions.GenerateCylinderAccessChangeEvent(job.Cylinder, job.CylinderSide, DateTime.Now, ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedCKey, EventAccessChangedElementType.ElectronicKey, electronicKey.ID, EventAccessChangeType.SettingAccessProgrammed);
                    }
                }

                // The list-size check runs only with two or more CKey tasks; with zero or one the
                // method goes straight to returning true.
                if (ckeyTasks.Count > 1)
                {
                    // Read back ckey task data and adapt the list sizes of programmed cylinder.
                    CLIQAPIReadTaskFromCKeyResultInformation result;

                    // The block is read from the last task's TaskMark, narrowed to short.
                    result = cLIQAPI.CKeyTasks.ReadCKeyTaskDataBlock(cLIQAPIPDPort, (short)ckeyTasks[ckeyTasks.Count - 1].TaskMark, 1);

                    // Null or empty data skips the whole list-size check, and the method still
                    // returns true.
                    if (result.Data != null && result.Data.Length > 0)
                    {
                        // A length other than 24 or 20 leaves this new instance as constructed,
                        // and those values are what get compared and stored below.
                        CylinderListSizes cylinderListSizes = new CylinderListSizes();

                        // A 24-byte block carries an extra word at offset 10 (SysLog max), so
                        // every current size sits two bytes later than in the 20-byte layout.
                        // Offsets 8 and 20 (24-byte) or 8 (20-byte) are not read.
                        if (result.Data.Length == 24)
                        {
                            cylinderListSizes.LOAKMaxSize = GetWordFromData(result.Data, 0);
                            cylinderListSizes.LOUKMaxSize = GetWordFromData(result.Data, 2);
                            cylinderListSizes.NATMaxSize = GetWordFromData(result.Data, 4);
                            cylinderListSizes.FATMaxSize = GetWordFromData(result.Data, 6);

                            cylinderListSizes.SysLogMaxSize = GetWordFromData(result.Data, 10);

                            cylinderListSizes.LOAKCurrentSize = GetWordFromData(result.Data, 12);
                            cylinderListSizes.LOUKCurrentSize = GetWordFromData(result.Data, 14);
                            cylinderListSizes.NATCurrentSize = GetWordFromData(result.Data, 16);

                            cylinderListSizes.FATCurrentSize = GetWordFromData(result.Data, 18);
                        }
                        else if (result.Data.Length == 20)
                        {
                            cylinderListSizes.LOAKMaxSize = GetWordFromData(result.Data, 0);
                            cylinderListSizes.LOUKMaxSize = GetWordFromData(result.Data, 2);
                            cylinderListSizes.NATMaxSize = GetWordFromData(result.Data, 4);
                            cylinderListSizes.FATMaxSize = GetWordFromData(result.Data, 6);

                            cylinderListSizes.SysLogMaxSize = 0;

                            cylinderListSizes.LOAKCurrentSize = GetWordFromData(result.Data, 10);
                            cylinderListSizes.LOUKCurrentSize = GetWordFromData(result.Data, 12);
                            cylinderListSizes.NATCurrentSize = GetWordFromData(result.Data, 14);

                            cylinderListSizes.FATCurrentSize = GetWordFromData(result.Data, 16);
                        }

                        ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();

                        // Check if there is already a reprogramming job for this cylinder side.
                        List<Job> cylinderJobs = new List<Job>(cylinderJobsService.GetCylinderJobsBySystem(cylinder.IDSystem));
                        // An existing reprogramming job for this side will rewrite the cylinder
                        // anyway, so the comparison is skipped and the job counts as done.
                        if (cylinderJobs.FindAll(x => x.Cylinder == cylinder && x.Reason == JobReason.Reprogramming && x.CylinderSide == cylinderSide).Count != 0) return true;

                        // Only compare the list sizes if the jobs of this cylinder side plus the current one
                        // match the total number of jobs.
                        if (new List<Job>(ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJobsBySystem(job.IDSystem)).FindAll(x => x.Cylinder == job.Cylinder).FindAll(x => x.CylinderSide == job.CylinderSide).Count + 1 == numTotalJobs)
                        {
                            var keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();

                            var keyLines = keyLinesService.GetKeyLinesBySystem(job.IDSystem);

                            // The LOAK recount starts from the number of transceiver groups whose
                            // FCode is Level3CKey, while the LOUK recount starts from zero.
                            int countKeyGroupsCKeys = ServiceLocator.Current.GetService<ICLIQAPITransceiver>().GetGroupsBySystem(job.IDSystem).FindAll(x => x.FCode == CLIQAPIFCode.Level3CKey).Count;
                            int LOAKCurrentSize = countKeyGroupsCKeys;

                            int LOUKCurrentSize = 0;

                            for (int i = 0; i < keyLines.Count; i++)
                            {
                                var keyLine = keyLines[i];

                                // Manually created key lines add nothing to either count.
                                if (keyLine.CreationMode == KeyCreationMode.Manually) continue;
                                
                                // Get access of key line.
                                var keyLineAccesses = AccessesService.GetAccessesByID(keyLine.IDSystem, AccessesKeyType.KeyLine, keyLine.ID);
                                var keyLineAccess = keyLineAccesses.GetAccess(job.Cylinder.AccessesIndex);

                                // A key line with no access at this cylinder contributes nothing,
                                // so its key groups and keys are not visited.
                                if (keyLineAccess.IsEmpty()) continue;

                                // Each key line is counted twice for the side: minFCode 1 adds
                                // LOAK entries and minFCode 2 adds LOUK entries, each pass
                                // continuing its own running total.
                                if (job.CylinderSide == LockchartAccessSide.A)
                                {
                                    LOAKCurrentSize = increaseCounters(job.Cylinder,
                                        job.Cylinder.CLIQGroupA,
                                        job.Cylinder.CLIQUIDA,
                                        job.CylinderSide,
                                        keyLine,
                                        1,
                                        LOAKCurrentSize);

                                    LOUKCurrentSize = increaseCounters(job.Cylinder,
                                        job.Cylinder.CLIQGroupA,
                                        job.Cylinder.CLIQUIDA,
                                        job.CylinderSide,
                                        keyLine,
                                        2,
                                        LOUKCurrentSize);
                                }

                                // Same two passes as side A, using the side B group and UID
                                // values.
                                if (job.CylinderSide == LockchartAccessSide.B)
                                {
									LOAKCurrentSize = increaseCounters(job.Cylinder,
									    job.Cylinder.CLIQGroupB,
									    job.Cylinder.CLIQUIDB,
									    job.CylinderSide,
									    keyLine,
									    1,
									    LOAKCurrentSize);

									LOUKCurrentSize = increaseCounters(job.Cylinder,
									    job.Cylinder.CLIQGroupB,
									    job.Cylinder.CLIQUIDB,
									    job.CylinderSide,
									    keyLine,
									    2,
									    LOUKCurrentSize);
								}
                            }

                            // A mismatch in either count is enough to plan a reprogramming job;
                            // the other sizes read back are not compared.
                            if (LOUKCurrentSize != cylinderListSizes.LOUKCurrentSize || LOAKCurrentSize != cylinderListSizes.LOAKCurrentSize)
                            {
                                var jobActions = ServiceLocator.Current.GetService<IJobActions>();
                                
                                // The job list is reset before being read again so the duplicate
                                // check below sees the current state rather than the copy read
                                // earlier.
                                ServiceLocator.Current.GetService<ICylinderJobsService>().Reset(cylinder.IDSystem);

                                List<Job> cylinderJobsTmp = new List<Job>(cylinderJobsService.GetCylinderJobsBySystem(cylinder.IDSystem));

                                //Recheck, if the actual job is already included in the list because other thread may have changed it already (Reprogram)
								if (cylinderJobsTmp.FindAll(x => x.Cylinder == cylinder && x.Reason == JobReason.Reprogramming && x.CylinderSide == cylinderSide).Count != 0) return true;

								// The cylinder is marked planned and saved immediately so the new
								// job and the cylinder status stay consistent for the notification
								// refresh that follows.
								jobActions.CreateCylinderJob(cylinder, JobType.Reprogram, JobReason.Reprogramming, 0, cylinderSide);
                                cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                                
                                ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(cylinder);

                                // Informs the user that the cylinder must be reprogrammed, then
                                // refreshes the job notifications so the new job shows up.
                                MessageDialogManager.ShowInformation(this.LanguageManager["AddKeyGroupPermissionSubsequentlyNoticeReprogram"]);
                                ServiceLocator.Current.GetService<IMessageManager>().Process(new RefreshJobNotificationsMessage());

                                LogManager.LogTechnical("Add key group permission subsequently: Cylinder needs to be reprogrammed to match list sizes.");
                                LogManager.LogTechnical("Add Key Group Permission Job: IST LOUK Size: " + LOUKCurrentSize.ToString() + " - SOLL LOUK Size: " + cylinderListSizes.LOUKCurrentSize.ToString() + " IST LOAK Size: " + LOAKCurrentSize.ToString() + " - SOLL LOAK Size: " + cylinderListSizes.LOAKCurrentSize.ToString());
                                LogManager.LogTechnical("Adding Job to cylinder reprogramming job list.");

                                // Returns without storing the read sizes, so the cylinder keeps
                                // its previous ListSizes for this side.
                                return false; 
                            }

                            // Write current list sizes to cylinder.
                            if (job.CylinderSide == LockchartAccessSide.A)
                            {
                                // The read sizes are stored only when both recounts match, and
                                // only for the side the job targets.
                                cylinder.ListSizesA = cylinderListSizes;
                                cylindersService.UpdateCylinder(cylinder);
                            }

                            if (job.CylinderSide == LockchartAccessSide.B)
                            {
                                cylinder.ListSizesB = cylinderListSizes;
                                cylindersService.UpdateCylinder(cylinder);
                            }
                        }
                    }
                }

                // Also reached when the list-size check was skipped: one task or fewer, no data,
                // or a job count that did not match numTotalJobs.
                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                // Rethrows after logging, so the caller still receives the failure.
                throw ex;
            }
        }

        /// <summary>
        /// Returns true when any of the LOAK, LOUK or NAT maximum sizes is zero. FAT and SysLog
        /// maximums do not affect the result.
        /// </summary>
        private bool cylinderListSizesNotAssigned(CylinderListSizes cylinderListSizes)
        {
            if (cylinderListSizes.LOAKMaxSize == 0 || cylinderListSizes.LOUKMaxSize == 0 || cylinderListSizes.NATMaxSize == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Reads the value of the chosen side only and maps each Plus-marked value to the ON
        /// variant with the same first part. Example: side B holding OFF_Plus yields
        /// AccessTypes.Get of the pair, side B and OFF_ON. ON maps to itself, and every other value
        /// throws.
        /// </summary>
        private AccessTypes GetNextKeyGroupAccess(AccessTypes accessTypes, LockchartAccessSide cylinderSide)
        {
            AccessType accessType = accessTypes.A;
            if (cylinderSide == LockchartAccessSide.B) accessType = accessTypes.B;

            switch (accessType)
            {
                case AccessType.Plus:
                    return AccessTypes.Get(accessTypes, cylinderSide, AccessType.ON);
                case AccessType.OFF_Plus:
                    return AccessTypes.Get(accessTypes, cylinderSide, AccessType.OFF_ON);
                case AccessType.ON_Plus:
                    return AccessTypes.Get(accessTypes, cylinderSide, AccessType.ON_ON);
                case AccessType.Minus_Plus:
                    return AccessTypes.Get(accessTypes, cylinderSide, AccessType.Minus_ON);
                case AccessType.Plus_Plus:
                    return AccessTypes.Get(accessTypes, cylinderSide, AccessType.Plus_ON);
                case AccessType.ON:
                    return AccessTypes.Get(accessTypes, cylinderSide, AccessType.ON);
                default:
                    throw new Exception("GetNextKeyGroupAccess: Keygroup permission not known.");
            }
        }

        /// <summary>
        /// Uses the same mapping as GetNextKeyGroupAccess, but any other value returns the input
        /// pair unchanged instead of throwing. That lets electronic keys with unrelated access pass
        /// through the caller's loop untouched.
        /// </summary>
        private AccessTypes GetDesiredKeyGroupAccess(AccessTypes accessTypes, LockchartAccessSide cylinderSide)
        {
            AccessType accessType = accessTypes.A;
            if (cylinderSide == LockchartAccessSide.B) accessType = accessTypes.B;

            switch (accessType)
            {
                case AccessType.Plus:
                    return AccessTypes.Get(accessTypes, cylinderSide, AccessType.ON);
                case AccessType.OFF_Plus:
                    return AccessTypes.Get(accessTypes, cylinderSide, AccessType.OFF_ON);
                case AccessType.ON_Plus:
                    return AccessTypes.Get(accessTypes, cylinderSide, AccessType.ON_ON);
                case AccessType.Minus_Plus:
                    return AccessTypes.Get(accessTypes, cylinderSide, AccessType.Minus_ON);
                case AccessType.Plus_Plus:
                    return AccessTypes.Get(accessTypes, cylinderSide, AccessType.Plus_ON);
                default:
                    return accessTypes;
            }
        }

        /// <summary>
        /// Walks every key group of the key line and returns the running total increased by this
        /// line's entries. With minFCode 1, a key group that grants access adds one entry. Its keys
        /// are then counted by increaseElectronicKeyCounters for either mode.
        /// </summary>
        private int increaseCounters(Cylinder cylinder, int groupID, int UID, LockchartAccessSide cylinderSide, KeyLine keyLine, int minFCode, int currentSize)
        {
            var keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();

            var keyGroups = keyGroupsService.GetKeyGroupsByKeyLine(keyLine);
            int countKeyGroups = keyGroups.Count;

            for (int j = 0; j < countKeyGroups; j++)
            {
                var keyGroup = keyGroups[j];

                // Skip key groups without 4 digits numbers.
                if (keyGroup.CLIQGroup <= 0) continue;

                // Only the plain ON and Plus values on this side count as the group granting
                // access. Two-part values leave accessGranted false.
                var keyGroupAccess = AccessesService.GetAccessesByID(keyGroup.IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID).GetAccess(cylinder.AccessesIndex, cylinderSide);
                
                bool accessGranted = false;
                if (keyGroupAccess == AccessType.ON || keyGroupAccess == AccessType.Plus)
                {
                    accessGranted = true;
                }

                if (accessGranted && minFCode == 1)
                {
                    currentSize++; // Increase counter for key group.
                }

                // Called for every key group with a positive CLIQGroup, granted or not, because
                // keys of a non-granting group can still need their own LOAK entries.
                currentSize = increaseElectronicKeyCounters(cylinder,
                    groupID,
                    UID,
                    cylinderSide,
                    keyGroup,
                    accessGranted,
                    minFCode,
                    currentSize);
            }

            return currentSize;
        }

        /// <summary>
        /// Counts a key only when it differs from its group. In LOAK mode (minFCode 1), a key whose
        /// access ends in ON or Plus adds one entry if its group does not grant access. In LOUK
        /// mode (minFCode 2), a key whose access ends in OFF or Minus adds one entry if its group
        /// does. Example: a granted group with three keys, one set to OFF, adds 1 to LOAK in
        /// increaseCounters and 1 to LOUK here.
        /// </summary>
        private int increaseElectronicKeyCounters(Cylinder cylinder, int groupID, int UID, LockchartAccessSide cylinderSide, KeyGroup keyGroup, bool accessGranted, int minFCode, int currentSize)
        {

            var electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            var electronicKeys = electronicKeysService.GetElectronicKeysByKeyGroup(keyGroup);

            int countKeys = electronicKeys.Count;

            // At the cylinders the UID must be in functional mode. Otherwise the UID is in LC-programming mode
            // and can not be used on the cylinders.
            // Skip this opening medium if it is not in functional operation mode.
            // This may be the case if the medium was changed by IKeyAssist.
            for (int k = 0; k < countKeys; k++)
            {
                var electronicKey = electronicKeys[k];

                // The functional-mode check comes before the access lookup, so keys in other modes
                // are never counted.
                if (electronicKey.ProgrammedMode != ElvoTor.CLIQApi.Types.CLIQAPIProgrammingMode.Functional) continue;

                // Skip electronic keys without CLIQ title key.
                if (electronicKey.CLIQGroup <= 0 || electronicKey.CLIQUID <= 0) continue;

                var accessesCylinder = AccessesService.GetAccessesByID(electronicKey.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID).GetAccess(cylinder.AccessesIndex, cylinderSide);
                // Values not listed in either group fall to default and change no count.
                switch (accessesCylinder)
                {
                    case AccessType.ON:
                    case AccessType.Plus:
                    case AccessType.OFF_ON:
                    case AccessType.OFF_Plus:
                    case AccessType.ON_ON:
                    case AccessType.ON_Plus:
                    case AccessType.Minus_ON:
                    case AccessType.Minus_Plus:
                    case AccessType.Plus_ON:
                    case AccessType.Plus_Plus:

                        if (!accessGranted && minFCode == 1)
                        {
                            currentSize++; // Increase counter for opening medium.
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
                        if (accessGranted && minFCode == 2)
                        {
                            currentSize++; // Increase counter for opening medium.
                        }
                        break;
                    default:
                        break;
                }
            }

            return currentSize;
        }

        /// <summary>
        /// Combines two bytes as a little-endian 16-bit value: the byte at firstByteIndex0B is the
        /// low byte and the next one the high byte. Example: bytes 0x34, 0x12 give 0x1234, which is
        /// 4660. firstByteIndex0B + 1 must be inside the array, or the indexer throws.
        /// </summary>
        public ushort GetWordFromData(byte[] data, int firstByteIndex0B)
        {
            return (ushort)((data[firstByteIndex0B + 1] << 8) + data[firstByteIndex0B]);
        }

    }
}
