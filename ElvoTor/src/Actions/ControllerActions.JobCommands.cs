/*
 * Turns pending key jobs into remote programming-device command bytes, and settles a dynamic key's
 * pending access changes in the database. GenerateJobCommands routes each job by its type and
 * reason to one generator, and IsRemotePDJob accepts exactly the same four type/reason pairs, so a
 * job it accepts always yields a non-null command list. Every generator receives the same command
 * time and system SID and advances a shared sequence number passed by reference, once per command
 * it emits. This keeps numbering continuous across several jobs. BuildCommandPayload then joins
 * header, commands and footer into one ASCII hex payload.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Transactions;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Messages.Jobs;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Messages.Main;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.RemoteController;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Schedules;
using ElvoTor.Types.Systems;
using ElvoTor.UIModel;
using ElvoTor.UIModel.Lockchart;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Hexadecimal;
using ElvoTor.Utils.KeySchedules;
using ElvoTor.Utils.Security;
using ElvoTor.Types.RemotePDs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Services;
using ElvoTor.Utils.UI;

namespace ElvoTor.Actions {
    public partial class ControllerActions : ActionsBase, IControllerActions {
        /// <summary>
        /// Returns true only when the database work has completed and the status message has been
        /// sent; any exception anywhere, including from the send, returns false.
        /// </summary>
        private Boolean CommitDynamicKeyAccessChanges(ElectronicKey electronicKey) {
            try {
                IDynamicKeyJobsService dynamicKeyJobsService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();
                IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                // Deleting the key's access jobs and rewriting its accesses share one transaction,
                // so if anything throws before Complete the scope is disposed without completing
                // and none of the changes are committed.
                using (TransactionScope transactionScope = DatabaseManager.GenerateTransactionScope()) {
                    dynamicKeyJobsService.DeleteAccessesJobsByDynamicKey(electronicKey.IDSystem, electronicKey.ID);
                    ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                    IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
                    // One Accesses record for this electronic key holds the access of every
                    // cylinder in the key's system, indexed by each cylinder's AccessesIndex.
                    Accesses accesses = accessesService.GetAccessesByID(electronicKey.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
                    ObservableCollection<Cylinder> cylinders = cylindersService.GetCylindersBySystem(electronicKey.IDSystem);
                    Int32 cylinderCount = cylinders.Count;
                    for (Int32 cylinderIndex = 0; cylinderIndex < cylinderCount; cylinderIndex ++) {
                        Cylinder cylinder = cylinders[cylinderIndex];
                        AccessTypes accessTypes = accesses.GetAccess(cylinder.AccessesIndex);
                        // Side 1 reads and writes the A access of the pair and side 2 the B
                        // access, so both sides of every cylinder are processed.
                        for (Int32 side = 1; side <= 2; side ++) {
                            AccessType accessType = accessTypes.A;
                            if (side == 2) {
                                accessType = accessTypes.B;
                            }
                            // Only the first half of the name changes: Plus becomes ON and Minus
                            // becomes OFF, while the second half is kept, so Plus_Minus becomes
                            // ON_Minus. Values that start with neither Plus nor Minus are written
                            // back unchanged.
                            switch (accessType) {
                                case AccessType.Plus_ON:
                                accessType = AccessType.ON_ON;
                                break;
                                case AccessType.Plus_OFF:
                                accessType = AccessType.ON_OFF;
                                break;
                                case AccessType.Plus_Plus:
                                accessType = AccessType.ON_Plus;
                                break;
                                case AccessType.Plus_Minus:
                                accessType = AccessType.ON_Minus;
                                break;
                                case AccessType.Minus_ON:
                                accessType = AccessType.OFF_ON;
                                break;
                                case AccessType.Minus_OFF:
                                accessType = AccessType.OFF_OFF;
                                break;
                                case AccessType.Minus_Plus:
                                accessType = AccessType.OFF_Plus;
                                break;
                                case AccessType.Minus_Minus:
                                accessType = AccessType.OFF_Minus;
                                break;
                            }
                            if (side == 1) {
                                accessTypes.A = accessType;
                            } else {
                                accessTypes.B = accessType;
                            }
                            accesses.SetAccess(cylinder.AccessesIndex, accessTypes);
                        }
                        // The record is saved once per cylinder after both of its sides are set;
                        // all saves belong to the surrounding transaction.
                        accessesService.UpdateAccesses(accesses);
                    }
                    transactionScope.Complete();
                }
                // The message is sent only after the transaction scope has been disposed, so
                // nothing is announced for changes that were rolled back.
                MessageManager.Send(new DynamicKeyJobElementStatusChangedMessage(electronicKey));
                return true;
            } catch {
                return false;
            }
        }
        /// <summary>
        /// Any remote PD type other than WallPD or MobilePD maps to CLIQAPIFCode.Unknown rather
        /// than throwing.
        /// </summary>
        private CLIQAPIFCode GetFCodeForRemotePDType(RemotePDType remotePDType) {
            switch (remotePDType) {
                case RemotePDType.WallPD:
                return CLIQAPIFCode.WallPD;
                case RemotePDType.MobilePD:
                return CLIQAPIFCode.MobilePD;
            }
            return CLIQAPIFCode.Unknown;
        }
        /// <summary>
        /// Returns 1 when only the first job is a remote PD job, -1 when only the second is, and 0
        /// when both or neither are. Sorting ascending with it therefore places jobs that
        /// IsRemotePDJob rejects before those it accepts.
        /// </summary>
        private Int32 CompareJobsByRemotePDSupport(Job firstJob, Job secondJob) {
            Boolean firstSupported = this.IsRemotePDJob(firstJob);
            Boolean secondSupported = this.IsRemotePDJob(secondJob);
            if (firstSupported && secondSupported || !firstSupported && !secondSupported) {
                return 0;
            } else if (firstSupported == true && secondSupported == false) {
                return 1;
            }
            return -1;
        }
        /// <summary>
        /// Comparison for sorting jobs by their creation date, oldest first.
        /// </summary>
        private Int32 CompareJobByDateFrom(Job firstJob, Job secondJob) {
            // Jobs with equal CreationDateTime compare as 0, and List.Sort is not stable, so their
            // relative order is not guaranteed.
            return firstJob.CreationDateTime.CompareTo(secondJob.CreationDateTime);
        }
        /// <summary>
        /// The type must match and the reason must be the single reason paired with that type; a
        /// matching type with any other reason gives false.
        /// </summary>
        private Boolean IsRemotePDJob(Job job) {
            if (job.Type == JobType.Authorizations) {
                if (job.Reason == JobReason.SetCylinderPermissions) {
                    return true;
                }
            }
            if (job.Type == JobType.Validity) {
                if (job.Reason == JobReason.UpdateValidity) {
                    return true;
                }
            }
            if (job.Type == JobType.Schedule) {
                if (job.Reason == JobReason.UpdateSchedule) {
                    return true;
                }
            }
            if (job.Type == JobType.AuditTrail) {
                if (job.Reason == JobReason.ReadAuditTrail) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Stops at the first accepted job; an empty list gives false.
        /// </summary>
        private Boolean ContainsRemotePDJob(List<Job> jobs) {
            Int32 jobCount = jobs.Count;
            for (Int32 jobIndex = 0; jobIndex < jobCount; jobIndex ++) {
                if (this.IsRemotePDJob(jobs[jobIndex])) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns null for any type/reason pair that IsRemotePDJob rejects, so callers must check
        /// the result. On a null result sequenceNumber is left unchanged.
        /// </summary>
        private List<Byte[]> GenerateJobCommands(Job job, DateTime commandTime, ProtectedBytes systemSID, ref Int32 sequenceNumber) {
            switch (job.Type) {
                case JobType.Authorizations:
                if (job.Reason == JobReason.SetCylinderPermissions) {
                    return this.GenerateAuthorizationCommands(job, commandTime, systemSID, ref sequenceNumber);
                }
                break;
                case JobType.Validity:
                if (job.Reason == JobReason.UpdateValidity) {
                    return this.GenerateValidityCommands(job, commandTime, systemSID, ref sequenceNumber);
                }
                break;
                case JobType.Schedule:
                if (job.Reason == JobReason.UpdateSchedule) {
                    return this.GenerateScheduleCommands(job, commandTime, systemSID, ref sequenceNumber);
                }
                break;
                case JobType.AuditTrail:
                if (job.Reason == JobReason.ReadAuditTrail) {
                    return this.GenerateAuditTrailCommands(job, commandTime, systemSID, ref sequenceNumber);
                }
                break;
            }
            return null;
        }
        /// <summary>
        /// Emits a delete-LOAL command first and then one add command per LOAL list item. With
        /// sequenceNumber 10 and three items, the delete uses 10, the adds use 11, 12 and 13, and
        /// the caller's counter ends at 14.
        /// </summary>
        private List<Byte[]> GenerateAuthorizationCommands(Job job, DateTime commandTime, ProtectedBytes systemSID, ref Int32 sequenceNumber) {
            ICLIQAPI cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();
            List<Byte[]> commands = new List<Byte[]>();
            Byte[] deleteLOALCommand = CLIQAPIRemotePDCommandGenerator.GenerateDeleteLOALCommand(commandTime, systemSID, sequenceNumber);
            commands.Add(deleteLOALCommand);
            sequenceNumber ++;
            ILockchartActions lockchartActions = ServiceLocator.Current.GetService<ILockchartActions>();
            List<LOALListItem> firstExtraList = new List<LOALListItem>();
            List<LOALListItem> secondExtraList = new List<LOALListItem>();
            // The LOAL list is built from the job's electronic key; the two extra lists are passed
            // by reference for the call to fill.
            ObservableCollection<LOALListItem> loalList = lockchartActions.GenerateDynamicKeyLOALList(job.ElectronicKey, ref firstExtraList, ref secondExtraList);
            Int32 loalCount = loalList.Count;
            for (Int32 loalIndex = 0; loalIndex < loalCount; loalIndex ++) {
                Int32 cliqGroup = loalList[loalIndex].Cylinder.CLIQGroupA;
                // Side B takes group, UID and group SID from the cylinder's B fields; every other
                // side value takes the A fields.
                if (loalList[loalIndex].CylinderSide == LockchartAccessSide.B) {
                    cliqGroup = loalList[loalIndex].Cylinder.CLIQGroupB;
                }
                Int32 cliqUID = loalList[loalIndex].Cylinder.CLIQUIDA;
                if (loalList[loalIndex].CylinderSide == LockchartAccessSide.B) {
                    cliqUID = loalList[loalIndex].Cylinder.CLIQUIDB;
                }
                ProtectedBytes groupSID = null;
                if (loalList[loalIndex].CylinderSide == LockchartAccessSide.B) {
                    // The group SID is looked up for the system that ProgramContext currently
                    // holds, with the NormalLock function code and the SystemKey port.
                    groupSID = cliqApi.Groups.GetGroupSID(ProgramContext.Current.System.CurrentSystem.ID, CLIQAPIFCode.NormalLock, loalList[loalIndex].Cylinder.CLIQGroupB, -1, CLIQAPIPDPort.SystemKey);
                } else {
                    groupSID = cliqApi.Groups.GetGroupSID(ProgramContext.Current.System.CurrentSystem.ID, CLIQAPIFCode.NormalLock, loalList[loalIndex].Cylinder.CLIQGroupA, -1, CLIQAPIPDPort.SystemKey);
                }
                Byte[] addCylinderCommand = CLIQAPIRemotePDCommandGenerator.GenerateAddCylToLOALCommand(commandTime, systemSID, sequenceNumber, cliqGroup, cliqUID, groupSID);
                commands.Add(addCylinderCommand);
                sequenceNumber ++;
            }
            return commands;
        }
        private List<Byte[]> GenerateValidityCommands(Job job, DateTime commandTime, ProtectedBytes systemSID, ref Int32 sequenceNumber) {
            ICLIQAPI cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();
            List<Byte[]> commands = new List<Byte[]>();
            ElectronicKey electronicKey = job.ElectronicKey;
            // A single command carries the key's validity mode and its from and to values, so the
            // counter advances by exactly one.
            Byte[] validityCommand = CLIQAPIRemotePDCommandGenerator.GenerateSetKeyValidityCommand(commandTime, systemSID, sequenceNumber, electronicKey.ValidityMode, electronicKey.ValidityFrom, electronicKey.ValidityTo);
            commands.Add(validityCommand);
            sequenceNumber ++;
            return commands;
        }
        private List<Byte[]> GenerateScheduleCommands(Job job, DateTime commandTime, ProtectedBytes systemSID, ref Int32 sequenceNumber) {
            ICLIQAPI cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();
            List<Byte[]> commands = new List<Byte[]>();
            ElectronicKey electronicKey = job.ElectronicKey;
            KeyScheduleMode scheduleMode = job.ElectronicKey.ScheduleMode;
            KeyAdvancedSchedule advancedSchedule = null;
            KeyStandardSchedule standardSchedule = null;
            // A Standard schedule is sent in advanced form when the key's ASIC and firmware
            // versions support advanced schedules; otherwise it stays standard. Any other schedule
            // mode casts ScheduleData to an advanced schedule directly.
            if (scheduleMode == KeyScheduleMode.Standard) {
                CLIQFirmwareUtils firmwareUtils = new CLIQFirmwareUtils();
                Boolean supportsAdvancedSchedule = firmwareUtils.SupportsAdvancedSchedule(electronicKey.ASICVersion, electronicKey.FirmwareVersion);
                KeyStandardSchedule keyStandardSchedule = (KeyStandardSchedule) (electronicKey.ScheduleData);
                if (supportsAdvancedSchedule) {
                    advancedSchedule = new KeyScheduleUtils().SimulateKeyStandardScheduleForKeyAdvancedSchedule(keyStandardSchedule);
                } else {
                    standardSchedule = (KeyStandardSchedule) (electronicKey.ScheduleData);
                }
            } else {
                advancedSchedule = (KeyAdvancedSchedule) (electronicKey.ScheduleData);
            }
            // The advanced path is taken whenever an advanced schedule was prepared above, whether
            // from a direct cast or from the standard-to-advanced conversion.
            if (advancedSchedule != null) {
                Int32 slotCount = advancedSchedule.Slots.Count;
                Int32 writtenSlots = 0;
                for (Int32 slotIndex = 0; slotIndex < slotCount; slotIndex ++) {
                    writtenSlots ++;
                    KeyAdvancedScheduleSlot slot = advancedSchedule.Slots[slotIndex];
                    // Slot numbers sent to the key are one-based, so list index 0 becomes slot 1.
                    Byte[] slotCommand = CLIQAPIRemotePDCommandGenerator.GenerateSetKeyAdvancedScheduleSlotCommand(commandTime, systemSID, sequenceNumber, slot, (Byte) (slotIndex + 1));
                    commands.Add(slotCommand);
                    sequenceNumber ++;
                }
                KeyScheduleUtils keyScheduleUtils = new KeyScheduleUtils();
                Int32 scheduleMaxSize = electronicKey.ScheduleMaxSize;
                // Remaining slots up to ScheduleMaxSize are overwritten with null slots, which
                // clears older entries. With 3 real slots and a maximum of 8, slots 1 to 3 carry
                // data and slots 4 to 8 are null, giving 8 commands. If the slot count is already
                // at or above the maximum, no null slots are sent.
                for (Int32 emptySlotIndex = slotCount; emptySlotIndex < scheduleMaxSize; emptySlotIndex ++) {
                    writtenSlots ++;
                    KeyAdvancedScheduleSlot nullSlot = keyScheduleUtils.CreateNullKeyAdvancedScheduleSlot();
                    Byte[] nullSlotCommand = CLIQAPIRemotePDCommandGenerator.GenerateSetKeyAdvancedScheduleSlotCommand(commandTime, systemSID, sequenceNumber, nullSlot, (Byte) (emptySlotIndex + 1));
                    commands.Add(nullSlotCommand);
                    sequenceNumber ++;
                }
            } else {
                // Only reached on the standard path, where a single command carries the whole
                // standard schedule.
                Byte[] standardScheduleCommand = CLIQAPIRemotePDCommandGenerator.GenerateSetKeyStandardScheduleCommand(commandTime, systemSID, sequenceNumber, standardSchedule);
                commands.Add(standardScheduleCommand);
                sequenceNumber ++;
            }
            return commands;
        }
        private List<Byte[]> GenerateAuditTrailCommands(Job job, DateTime commandTime, ProtectedBytes systemSID, ref Int32 sequenceNumber) {
            ICLIQAPI cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();
            List<Byte[]> commands = new List<Byte[]>();
            ElectronicKey electronicKey = job.ElectronicKey;
            JobExtraDataAuditTrailFilter auditTrailFilter = new JobExtraDataAuditTrailFilter();
            // The number of most recent events to read comes from the filter stored in the job's
            // ExtraData, so that data must deserialize as this filter type.
            auditTrailFilter.Deserialize(job.ExtraData);
            Byte[] readAuditTrailCommand = CLIQAPIRemotePDCommandGenerator.GenerateReadAuditTrailCommand(commandTime, systemSID, sequenceNumber, auditTrailFilter.NumberOfLastEvents);
            commands.Add(readAuditTrailCommand);
            sequenceNumber ++;
            return commands;
        }
        /// <summary>
        /// Each part becomes a hexadecimal string followed by Definitions.CommandSeparator,
        /// including the last one, in the order header, commands, footer. A null header or footer
        /// and a null or empty command list are skipped; with all three absent the result is an
        /// empty byte array.
        /// </summary>
        private Byte[] BuildCommandPayload(Byte[] headerCommand, List<Byte[]> commands, Byte[] footerCommand) {
            HexadecimalUtils hexadecimalUtils = new HexadecimalUtils();
            StringBuilder payloadBuilder = new StringBuilder();
            if (headerCommand != null) {
                String headerHex = hexadecimalUtils.ByteArrayToHexadecimal(headerCommand);
                payloadBuilder.Append(headerHex);
                payloadBuilder.Append(Definitions.CommandSeparator);
            }
            Int32 commandCount = 0;
            if (commands != null) {
                commandCount = commands.Count;
            }
            if (commandCount > 0) {
                for (Int32 commandIndex = 0; commandIndex < commandCount; commandIndex ++) {
                    String commandHex = hexadecimalUtils.ByteArrayToHexadecimal(commands[commandIndex]);
                    payloadBuilder.Append(commandHex);
                    payloadBuilder.Append(Definitions.CommandSeparator);
                }
            }
            if (footerCommand != null) {
                String footerHex = hexadecimalUtils.ByteArrayToHexadecimal(footerCommand);
                payloadBuilder.Append(footerHex);
                payloadBuilder.Append(Definitions.CommandSeparator);
            }
            String payload = payloadBuilder.ToString();
            // The payload holds only hex digits and separator characters, and it is sent as ASCII
            // bytes, one per character.
            return System.Text.Encoding.ASCII.GetBytes(payload);
        }
    }
}
