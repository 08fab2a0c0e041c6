/*
 * Applies a job that grants one electronic key access on one cylinder side. It turns the key's
 * pending access for that side into an active one, saves it and raises an access-change event.
 * When the job has at least two key tasks, it reads a data block of the second task through the
 * given port and decodes list sizes from it. If the jobs counted for the same cylinder side plus
 * one equal numTotalJobs, it recounts the expected LOAK and LOUK entries from key lines, key
 * groups and electronic keys. A mismatch plans a reprogramming job and returns false, while a
 * match stores the decoded sizes on that cylinder side.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Keys;
using ElvoTor.Context;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Jobs;

namespace ElvoTor.Utils.Jobs.JobProcessors
{
    /// <summary>
    /// Declares no fields, and every service is looked up through ServiceLocator inside each call.
    /// </summary>
    public class JobProcessorAddKeyPermission:JobProcessorBase
    {
        public JobProcessorAddKeyPermission()
        {

        }

        /// <summary>
        /// Returns false only after a size mismatch has planned a reprogram. Otherwise it returns
        /// true, whether the size check passed, was skipped, or was cut short by a pending
        /// reprogramming job for the same cylinder side. cLIQAPIPDPort is used only for the data
        /// block read.
        /// </summary>
        public bool ProcessJob(DataModel.Job job, int numTotalJobs,CLIQAPIPDPort cLIQAPIPDPort)
        {
            try
            {
                var _cKeyTaskService = ServiceLocator.Current.GetService<ICKeyTasksService>();
                var _cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                var _cliqApi = ServiceLocator.Current.GetService<CLIQApi.Interfaces.ICLIQAPI>();

                // The task list decides below whether any device data is read; only the element at
                // index 1 is used.
                List<CKeyTask> cKeyTasks = _cKeyTaskService.GetCKeyTasksByJob(job);
                Cylinder cylinder = job.Cylinder;
                LockchartAccessSide cylinderSide = job.CylinderSide;
                ElectronicKey electronicKey = job.ElectronicKey;
                // The key's access entry for this cylinder is changed and saved before any device
                // data is read, so the new access stays stored even when the method later returns
                // false.
                Accesses accesses = AccessesService.GetAccessesByID(job.IDSystem, ElvoTor.Types.Accesses.AccessesKeyType.ElectronicKey, electronicKey.ID);
                AccessTypes currentAccess = accesses.GetAccess(cylinder.AccessesIndex);
                AccessTypes newAccesses = AccessTypes.GetEmpty();
                // SetCylinderAccess throws for states it does not map, and that exception reaches
                // the caller through the catch below.
                newAccesses = SetCylinderAccess(currentAccess, cylinderSide);
                accesses.SetAccess(cylinder.AccessesIndex, newAccesses);
                AccessesService.UpdateAccesses(accesses);

                // The event uses the local clock and is attributed to the currently authenticated
                // key.
                EventActions.GenerateCylinderAccessChangeEvent(job.Cylinder, job.CylinderSide, DateTime.Now,
                                                                                ProgramContext.Current.Authentication.AuthenticatedCKey,
                                                                                Types.Events.EventAccessChangedElementType.ElectronicKey,
                                                                                job.ElectronicKey.ID,
                                                                                Types.Events.EventAccessChangeType.SettingAccessProgrammed);

                // With fewer than two tasks there is no second task to read, so the method returns
                // true right after the access update.
                if (cKeyTasks.Count > 1)
                {
                    // Block 1 of the second task is read, with its TaskMark narrowed to short for
                    // the call.
                    CLIQAPIReadTaskFromCKeyResultInformation fcodeResult = _cliqApi.CKeyTasks.ReadCKeyTaskDataBlock(cLIQAPIPDPort, (short)cKeyTasks[1].TaskMark, 1);

                    // Null or empty data skips the whole size check and ends in a plain true.
                    if (fcodeResult.Data != null && fcodeResult.Data.Length > 0)
                    {
                        // If the data length is neither 24 nor 20, no field is assigned, and the
                        // comparison below runs on the values the constructor leaves.
                        CylinderListSizes listsSize = new CylinderListSizes();

                        // 24-byte layout: the current sizes start at offset 12 and SysLog has its
                        // maximum at offset 10. Offsets 8, 20 and 22 are not read.
                        if (fcodeResult.Data.Length == 24)
                        {
                            // Each size is a 16-bit little-endian word. For example, bytes 0x05
                            // 0x01 at offset 0 give LOAKMaxSize 261.
                            listsSize.LOAKMaxSize = GetWordFromData(fcodeResult.Data, 0);
                            listsSize.LOUKMaxSize = GetWordFromData(fcodeResult.Data, 2);
                            listsSize.NATMaxSize = GetWordFromData(fcodeResult.Data, 4);
                            listsSize.FATMaxSize = GetWordFromData(fcodeResult.Data, 6);
                            listsSize.SysLogMaxSize = GetWordFromData(fcodeResult.Data, 10);
                            listsSize.LOAKCurrentSize = GetWordFromData(fcodeResult.Data, 12);
                            listsSize.LOUKCurrentSize = GetWordFromData(fcodeResult.Data, 14);
                            listsSize.NATCurrentSize = GetWordFromData(fcodeResult.Data, 16);
                            listsSize.FATCurrentSize = GetWordFromData(fcodeResult.Data, 18);
                        }
                        else if (fcodeResult.Data.Length == 20)
                        {
                            // In the 20-byte layout there is no SysLog maximum, and the current
                            // sizes start at offset 10 instead of 12. Offsets 8 and 18 are not
                            // read.
                            listsSize.LOAKMaxSize = GetWordFromData(fcodeResult.Data, 0);
                            listsSize.LOUKMaxSize = GetWordFromData(fcodeResult.Data, 2);
                            listsSize.NATMaxSize = GetWordFromData(fcodeResult.Data, 4);
                            listsSize.FATMaxSize = GetWordFromData(fcodeResult.Data, 6);
                            listsSize.SysLogMaxSize = 0;
                            listsSize.LOAKCurrentSize = GetWordFromData(fcodeResult.Data, 10);
                            listsSize.LOUKCurrentSize = GetWordFromData(fcodeResult.Data, 12);
                            listsSize.NATCurrentSize = GetWordFromData(fcodeResult.Data, 14);
                            listsSize.FATCurrentSize = GetWordFromData(fcodeResult.Data, 16);
                        }

                        // Somehow the software missed processing the "Add to reprogram" job, which in situation right now is not safe to program, keep the job and do not update the cylinder
                        var cylinderJobsAccess = ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJobsBySystem(cylinder.IDSystem);
                        List<Job> jobs = new List<Job>(cylinderJobsAccess);
                        // Only jobs for this cylinder with reason Reprogramming and the same side
                        // match. One match is enough to return true without comparing or storing
                        // sizes.
                        List<Job> UpdateJobs = jobs.FindAll(_ => _.Cylinder == cylinder && _.Reason == JobReason.Reprogramming && _.CylinderSide==cylinderSide);

                        if (UpdateJobs.Count > 0)
                        {
                            return true; //There is a pending job for that cylinder, either due to comms error or "Add to reprogram"
                        }

                        // This second lookup keeps every job for the cylinder side, whatever its
                        // reason, to compare its count with numTotalJobs.
                        var cylinderJobsComm = ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJobsBySystem(job.IDSystem);
                        List<Job> cylinderJobsCommList = new List<Job>(cylinderJobsComm);

                        List<Job> cylinderJobs = cylinderJobsCommList.FindAll(_ => _.Cylinder == job.Cylinder);
                        List<Job> cylinderJobsReprogram = cylinderJobs.FindAll(_ => _.CylinderSide == job.CylinderSide);

                        // For example, with numTotalJobs 3 and two jobs listed for this cylinder
                        // side, 2 + 1 == 3 and the check runs. With any other count the sizes are
                        // neither compared nor stored.
                        if (cylinderJobsReprogram.Count + 1 == numTotalJobs)
                        {
                            ObservableCollection<KeyLine> keyLines = ServiceLocator.Current.GetService<IKeyLinesService>().GetKeyLinesBySystem(job.IDSystem);
                            int NumberOfKeyLines = keyLines.Count;
                            // The LOAK-side total starts from the number of system groups whose
                            // FCode is Level3CKey, and the loop adds to it. The LOUK total starts
                            // at zero.
                            int systemCylinderHRDataBlocks= ServiceLocator.Current.GetService<ICLIQAPITransceiver>().GetGroupsBySystem(job.IDSystem).FindAll(_ => _.FCode == CLIQAPIFCode.Level3CKey).Count;
                            int LOUKNumberOfGroups = 0;

                            for (int i = 0; i < NumberOfKeyLines; i++)
                            {
                                KeyLine keyLine = keyLines[i];
                                // Manually created key lines are skipped, as are key lines whose
                                // access at this cylinder is empty.
                                if (keyLine.CreationMode != KeyCreationMode.Manually)
                                {
                                    Accesses keyLinecylinderAccesses = AccessesService.GetAccessesByID(keyLine.IDSystem, ElvoTor.Types.Accesses.AccessesKeyType.KeyLine, keyLine.ID);
                                    AccessTypes accessTypeForCylinder = keyLinecylinderAccesses.GetAccess(job.Cylinder.AccessesIndex);

                                    if (!accessTypeForCylinder.IsEmpty())
                                    {
                                        // Side A passes the A group and UID, and side B the B
                                        // ones. Specifier 1 builds the LOAK-side total and
                                        // specifier 2 the LOUK total. Each call returns the
                                        // running total it was given plus what it found.
                                        if (job.CylinderSide == LockchartAccessSide.A)
                                        {
                                            systemCylinderHRDataBlocks = GetNumberOfListsForKeyLineACCESSHR(job.Cylinder, job.Cylinder.CLIQGroupA, job.Cylinder.CLIQUIDA, job.CylinderSide, keyLine, 1, systemCylinderHRDataBlocks);
                                            LOUKNumberOfGroups = GetNumberOfListsForKeyLineACCESSHR(job.Cylinder, job.Cylinder.CLIQGroupA, job.Cylinder.CLIQUIDA, job.CylinderSide, keyLine, 2, LOUKNumberOfGroups);
                                        }
                                        if (job.CylinderSide == LockchartAccessSide.B)
                                        {
                                            systemCylinderHRDataBlocks = GetNumberOfListsForKeyLineACCESSHR(job.Cylinder, job.Cylinder.CLIQGroupB, job.Cylinder.CLIQUIDB, job.CylinderSide, keyLine, 1, systemCylinderHRDataBlocks);
                                            LOUKNumberOfGroups = GetNumberOfListsForKeyLineACCESSHR(job.Cylinder, job.Cylinder.CLIQGroupB, job.Cylinder.CLIQUIDB, job.CylinderSide, keyLine, 2, LOUKNumberOfGroups);
                                        }

                                    }
                                }

                            }

                            // The recounted totals are compared with the current sizes decoded
                            // from the device data. The LOUK total is matched with LOUKCurrentSize
                            // and the other total with LOAKCurrentSize.
                            if (LOUKNumberOfGroups != listsSize.LOUKCurrentSize || systemCylinderHRDataBlocks != listsSize.LOAKCurrentSize)
                            {

                                // There is a descripancy with groups
                                // All easy, still user can force to reprogramming now

                                // delete all reprogrammming jobs for the cylinder (so there wont be old jobs pending)
                                // Add programming job
                                var jobActions = ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IJobActions>();
                                // Reset is called with the cylinder's system ID before one
                                // reprogram job is created for this cylinder side, so only the new
                                // job is meant to remain pending.
                                ServiceLocator.Current.GetService<ICylinderJobsService>().Reset(cylinder.IDSystem);
                                jobActions.CreateCylinderJob(cylinder, JobType.Reprogram, JobReason.Reprogramming, 0, cylinderSide);
                                // The planned status is saved before the user is told and job
                                // notifications are refreshed.
                                cylinder.JobElementStatus = Types.Jobs.JobElementStatus.CylinderPlanned;
                                _cylindersService.UpdateCylinder(cylinder);
                                MessageDialogManager.ShowInformation(LanguageManager[Strings.k_JOB_it_is_required_to_reprogram_the_cylinder]);
                                ServiceLocator.Current.GetService<IMessageManager>().Process(new RefreshJobNotificationsMessage());
                                LogManager.LogTechnical("Discrepancy between Cylinder LOUK/LOAK size after reading the DL1 prog task, follow the instructions");
                                LogManager.LogTechnical("Found LOUK= " + LOUKNumberOfGroups.ToString() + " on DL1, while ElvoTor thinks there are " + listsSize.LOUKCurrentSize.ToString() + ". Found LOAK= "+ systemCylinderHRDataBlocks.ToString() + " on DL1, while ElvoTor thinks there are " + listsSize.LOAKCurrentSize.ToString());
                                LogManager.LogTechnical("Process aborted, plannning the job to reprogram again and fix, return");
                                // The decoded sizes are not stored on this path; only the access
                                // update and the new job remain.
                                return false;
                            }

                            // The sizes go to the side the job targets, and the cylinder is saved
                            // once.
                            if (cylinderSide== LockchartAccessSide.A)
                            {
                                cylinder.ListSizesA = listsSize;
                                _cylindersService.UpdateCylinder(cylinder);
                            }
                            if (cylinderSide == LockchartAccessSide.B)
                            {
                                cylinder.ListSizesB = listsSize;
                                _cylindersService.UpdateCylinder(cylinder);
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                // Every exception is logged and then passed on. Failures from services, the device
                // read or SetCylinderAccess therefore reach the caller.
                throw ex;
            }
        }

        /// <summary>
        /// Returns true when any of the LOAK, LOUK or NAT maximum sizes is zero. FAT and SysLog
        /// sizes are not considered.
        /// </summary>
        private bool CEmptyLists (CylinderListSizes listsSize)
        {
            if(listsSize.LOAKMaxSize == 0 || listsSize.LOUKMaxSize == 0 || listsSize.NATMaxSize == 0)
            {
                return true;
            }
            return false;
         }


        /// <summary>
        /// Reads the B part of the access for side B and the A part for any other side. It then
        /// turns a pending Plus in the second position into ON, keeping the first part. For
        /// example, OFF_Plus becomes OFF_ON, Plus becomes ON, and ON stays ON.
        /// </summary>
        private AccessTypes SetCylinderAccess(AccessTypes currentAccess, LockchartAccessSide cylinderSide)
        {
            AccessType currentAccessType = currentAccess.A;

            if (cylinderSide == LockchartAccessSide.B)
            {
                currentAccessType = currentAccess.B;
            }

            switch (currentAccessType)
            {
                case AccessType.Plus:
                    return AccessTypes.Get(currentAccess, cylinderSide, AccessType.ON);
                case AccessType.ON_Plus:
                    return AccessTypes.Get(currentAccess, cylinderSide, AccessType.ON_ON);
                case AccessType.OFF_Plus:
                    return AccessTypes.Get(currentAccess, cylinderSide, AccessType.OFF_ON);
                case AccessType.Minus_Plus:
                    return AccessTypes.Get(currentAccess, cylinderSide, AccessType.Minus_ON);
                case AccessType.Plus_Plus:
                    return AccessTypes.Get(currentAccess, cylinderSide, AccessType.Plus_ON);
                case AccessType.ON:
                    return AccessTypes.Get(currentAccess, cylinderSide, AccessType.ON);
                // Any other state, such as OFF or a state already ending in ON other than ON
                // itself, throws. The whole job then fails through ProcessJob's catch.
                default:
                    throw new Exception("ProcessReadCylinderSmartProgrammingTask Imposible to define new access",null);
            }
        }

        /// <summary>
        /// Walks the key groups of the key line that have a CLIQGroup above zero, and lets each
        /// group and its keys add to the running total passed in. A group whose access at the
        /// cylinder side is ON or Plus counts as granted (otherLock).
        /// </summary>
        private int GetNumberOfListsForKeyLineACCESSHR(Cylinder cylinder, int cylinderCLIQGroup, int cylinderCLIQUID, LockchartAccessSide cylinderSide, KeyLine keyLine, int HrLRSpecifier, int HrLRSpecifierAccess)
        {
            var keyGroups = ServiceLocator.Current.GetService<IKeyGroupsService>().GetKeyGroupsByKeyLine(keyLine);
            int NumberOfGroups = keyGroups.Count;

            for (int j = 0; j < NumberOfGroups; j++)
            {
                KeyGroup keyGroup = keyGroups[j];

                if (keyGroup.CLIQGroup > 0)
                {
                    Accesses keyGroupCylinderAccesses = AccessesService.GetAccessesByID(keyGroup.IDSystem, ElvoTor.Types.Accesses.AccessesKeyType.KeyGroup, keyGroup.ID);
                    AccessType accessType = keyGroupCylinderAccesses.GetAccess(cylinder.AccessesIndex, cylinderSide);
                    bool otherLock = false;

                    if (accessType == AccessType.ON || accessType == AccessType.Plus)
                    {
                        otherLock = true;
                    }

                    // With specifier 1, a granted group adds one for itself, and its keys then add
                    // nothing. For example, a group set to ON adds 1, and its three ON keys add 0.
                    // With specifier 2, the group itself never adds.
                    if (otherLock == true && HrLRSpecifier == 1)
                    {
                        HrLRSpecifierAccess = HrLRSpecifierAccess + 1;
                    }

                    // The total is threaded through the key-level count, so the returned value
                    // includes both group and key contributions.
                    HrLRSpecifierAccess = GetNumberOfListForKeyGroup(cylinder, cylinderCLIQGroup, cylinderCLIQUID, cylinderSide, keyGroup, otherLock, HrLRSpecifier, HrLRSpecifierAccess);
                }
            }

            return HrLRSpecifierAccess;
        }

        /// <summary>
        /// Counts only Functional keys with CLIQGroup and CLIQUID above zero. For specifier 1, a
        /// granting state adds one only when the group is not granted. For specifier 2, a denying
        /// state adds one only when the group is granted. For example, in a group set to OFF with
        /// specifier 1, keys at ON, Plus_Minus and Minus_Plus add 2.
        /// </summary>
        private int GetNumberOfListForKeyGroup(Cylinder cylinder, int cylinderCLIQGroup, int cylinderCLIQUID, LockchartAccessSide cylinderSide, KeyGroup keyGroup, bool otherLock, int HrLRSpecifier, int HrLRSpecifierAccess)
        {
            var electronicKeys = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysByKeyGroup(keyGroup);
            int NumberOfElectronicKeys = electronicKeys.Count;

            for (int k = 0; k < NumberOfElectronicKeys; k++)
            {
                ElectronicKey electronicKey = electronicKeys[k];

                if (electronicKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional)
                {
                    if (electronicKey.CLIQGroup > 0)
                    {
                        if (electronicKey.CLIQUID > 0)
                        {
                            Accesses electronicKeyaccesses = AccessesService.GetAccessesByID(electronicKey.IDSystem, ElvoTor.Types.Accesses.AccessesKeyType.ElectronicKey, electronicKey.ID);
                            AccessType testYourAccess = electronicKeyaccesses.GetAccess(cylinder.AccessesIndex, cylinderSide);

                            // The first list holds every state whose second part is ON or Plus,
                            // including single ON and Plus, and the second list holds those ending
                            // in OFF or Minus. States in neither list leave the total unchanged.
                            switch (testYourAccess)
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
                                    {
                                        if (otherLock == false && HrLRSpecifier == 1)
                                        {
                                            HrLRSpecifierAccess = HrLRSpecifierAccess + 1;
                                        }
                                        break;
                                    }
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
                                    {
                                        if (otherLock == true && HrLRSpecifier == 2)
                                        {
                                            HrLRSpecifierAccess = HrLRSpecifierAccess + 1;
                                        }
                                        break;
                                    }


                            }

                        }
                    }
                }
            }
            return HrLRSpecifierAccess;
        }

        public UInt16 GetWordFromData(byte[] data, int firstByteIndex0B)
        {
            // The byte at index + 1 is the high byte, so data must reach firstByteIndex0B + 1. For
            // example, bytes 0x0A 0x00 give 10, and 0x00 0x01 give 256.
            return (UInt16)((data[firstByteIndex0B + 1] << 8) + data[firstByteIndex0B]);
        }

    }
}
