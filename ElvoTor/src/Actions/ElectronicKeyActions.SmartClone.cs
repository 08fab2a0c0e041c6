using System;
using System.Linq;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.CLIQApi;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Messages;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Schedules;
using ElvoTor.UIModel;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.KeySchedules;
using ElvoTor.Parameters;
using ElvoTor.Parameters.Keys;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.Actions
{
    public partial class ElectronicKeyActions : ActionsBase, IElectronicKeyActions
    {
        /// <summary>
        /// The service is resolved again on every access rather than cached.
        /// </summary>

        /// <summary>
        /// Copies the source key's schedule into the destination model, authenticates the system
        /// key and the destination key, refreshes the list sizes from the hardware, and then writes
        /// the schedule directly to the key.
        /// </summary>
        private void processKeySmartCloneForCompleteClone(ElectronicKey sourceKey, ElectronicKey destinationKey, bool isCopyKey)
        {
            bool cloneWasSuccessful = true;

            CLIQFirmwareUtils cliqFirmwareUtils = new CLIQFirmwareUtils();
            KeyScheduleUtils keyScheduleUtils = new KeyScheduleUtils();

            if (isCopyKey == true)
            {
                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.CopyElectronicKey, LanguageManager[Resources.IDS_CopyKeyStatus005KeyScheduleInfoTransfer], "");

                // When the firmware of either key cannot clone schedules, the user is told and no
                // schedule is written. Authentication and the list-size refresh still run.
                if (cliqFirmwareUtils.CanCloneSchedules(sourceKey, destinationKey) == false)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[Resources.IDS_CopyKeyScheduleNotSupported]);
                    cloneWasSuccessful = false;
                }

                if (cloneWasSuccessful == true)
                {
                    destinationKey.UseSchedule = sourceKey.UseSchedule;
                    destinationKey.ScheduleMode = sourceKey.ScheduleMode;

                    switch (destinationKey.ScheduleMode)
                    {
                        case KeyScheduleMode.Standard:
                            KeyStandardSchedule sourceKeyStandardSchedule = (KeyStandardSchedule)sourceKey.ScheduleData;
                            // A clone is stored so the destination never shares a schedule object
                            // with the source.
                            destinationKey.ScheduleData = sourceKeyStandardSchedule.CloneEntity();
                            break;
                        case KeyScheduleMode.Advanced:
                            KeyAdvancedSchedule sourceKeyAdvancedSchedule = (KeyAdvancedSchedule)sourceKey.ScheduleData;
                            destinationKey.ScheduleData = sourceKeyAdvancedSchedule.CloneEntity();
                            break;
                        default:
                            // ScheduleData is cast according to ScheduleMode, so any mode other
                            // than Standard or Advanced cannot be copied.
                            throw new Exception(Resources.IDS_InconsistentScheduleMode);
                    }
                }
            }
            else
            {
                // For a disposable key  the schedule only makes sense on delayed/timed disposable keys.
                // A normal disposable key will also have advanced schedules
                // The user cannot configure the schedule of a disposable on the manager directly, the "Update Schedule" screen always
                // sets a day-by day schedule.
                if (destinationKey.DeviceType != KeyDeviceType.NormalKey)
                {
                    // Disposable keys get a full-access standard schedule with UseSchedule off,
                    // unless the source key's validity mode is Never. In that case nothing is
                    // sent.
                    if (sourceKey.ValidityMode != KeyValidityMode.Never)
                    {
                        destinationKey.UseSchedule = false;

                        destinationKey.ScheduleMode = KeyScheduleMode.Standard;
                        destinationKey.ScheduleData = keyScheduleUtils.CreateFullAccessStandardSchedule();
                    }
                    else
                    {
                        cloneWasSuccessful = false;
                    }
                }
                else
                {
                    // Normal keys outside a copy operation are not given a schedule here.
                    cloneWasSuccessful = false;
                }
            }

            // In CLIQ Firmware 3.1.1 we have the case where a key with "ALs x2" is cloned to a key with "ALs x3".  This is a bug in the firmware. Fixed on 3.1.2 or 3.1.3.
            // To solve this bug on thie firmware version we should  read the number of ALs of the destination key after authenticating it.
            // Therefore for CLIQ keys we no longer save the key ALs and LOT list sizes (as they may differ from key to key due to possible firmware bugs).
            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();

            // Authenticate system key
            if (authenticationActions.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != CLIQAPICKeyAuthenticationResult.Authenticated)
            {
                // Key is not a CLIQ Authorization Software Key or it did not authenticate
                throw new Exception(Resources.IDS_NotACLIQAuthorizationSoftwareKey);
            }

            // Authenticate Key (do additional authentication check) If device is not supported => exception is thrown. 
            if (authenticationActions.AuthenticateIndirect(CLIQAPIPDPort.Key, true) != CLIQAPIIndirectAuthenticationResult.Authenticated)
            {
                throw new Exception(Resources.IDS_KeyNotAuthenticated);
            }

            ICLIQAPI cliqAPI = ServiceLocator.Current.GetService<ICLIQAPI>();

            // Read ALs/LOT/Schedule Sizes (even if it was already read before )
            CLIQAPIReadKeyListSizes readKeyListSizesResult = cliqAPI.Information.ReadKeyListSizes(CLIQAPIPDPort.Key);

            // A null result means the read command failed. The method stops before any schedule is
            // written.
            if (readKeyListSizesResult == null)
            {
                throw new Exception(Resources.IDS_KeyCommandFailed);
            }

            // Compare
            if ((destinationKey.LOALMaxSize != readKeyListSizesResult.LOALMaxSize) ||
                (destinationKey.ScheduleMaxSize != readKeyListSizesResult.ScheduleMaxSize) ||
                (destinationKey.LOTMaxSize != readKeyListSizesResult.LOTMaxSize)
                )
            {
                // Update if they are different
                destinationKey.LOALMaxSize = readKeyListSizesResult.LOALMaxSize;
                destinationKey.ScheduleMaxSize = readKeyListSizesResult.ScheduleMaxSize;
                destinationKey.LOTMaxSize = readKeyListSizesResult.LOTMaxSize;
            }

            int numberOfScheduleSlotsInSchedule = 0;
            // Exactly one of these two is set when a schedule is sent. Whichever is non-null
            // decides between the slot-by-slot write and the single standard write.
            KeyAdvancedSchedule keyAdvancedScheduleToSet = null;           
            KeyStandardSchedule keyStandardScheduleToSet = null;

            // Send to the key the schedule
            if (cloneWasSuccessful == true)
            {
                if (destinationKey.ScheduleMode == KeyScheduleMode.Advanced)
                {
                    keyAdvancedScheduleToSet = (KeyAdvancedSchedule)destinationKey.ScheduleData;
                }

                if (destinationKey.ScheduleMode == KeyScheduleMode.Standard)
                {
                    // We only set a key schedule on the real key if it supports it
                    bool supportsAdvancedSchedule = cliqFirmwareUtils.SupportsAdvancedSchedule(destinationKey.ASICVersion, destinationKey.FirmwareVersion);

                    KeyStandardSchedule keyStandardSchedule = (KeyStandardSchedule)destinationKey.ScheduleData;

                    if (supportsAdvancedSchedule == true)
                    {
                        // Keys whose ASIC and firmware support advanced schedules get the standard
                        // schedule converted to an equivalent advanced one. This means the slot
                        // loop and the padding below also run for standard-mode keys.
                        keyAdvancedScheduleToSet = new KeyScheduleUtils().SimulateKeyStandardScheduleForKeyAdvancedSchedule(keyStandardSchedule);
                    }
                    else
                    {
                        // Only keys without advanced schedule support take the standard path. They
                        // get no slot padding.
                        keyStandardScheduleToSet = keyStandardSchedule;
                    }
                }

                if (keyAdvancedScheduleToSet != null)
                {
                    // Advanced (we set the key even if "Use schedule" is off)
                    numberOfScheduleSlotsInSchedule = keyAdvancedScheduleToSet.Slots.Count;

                    // set numberOfScheduleSlotsInSchedule slots 
                    for (int scheduleSlotIndex = 0; scheduleSlotIndex < numberOfScheduleSlotsInSchedule; scheduleSlotIndex++)
                    {
                        // Slot numbers on the key are 1-based, so list index 0 is written as slot
                        // 1.
                        cliqAPI.Time.SetKeyAdvancedScheduleSlot(
                                                                CLIQAPIPDPort.Key,
                                                                keyAdvancedScheduleToSet.Slots[scheduleSlotIndex],
                                                                (byte)(scheduleSlotIndex + 1)
                                                                );

                    }
                }
                else
                {
                    // Standard
                    cliqAPI.Time.SetKeyStandardSchedule(                                                       
                                                        CLIQAPIPDPort.Key,                                                  
                                                        keyStandardScheduleToSet                                                   
                                                               );
                }
            }

            // Fill the remaining schedule slots of the key (up to ScheduleMaxSize) If we are in "Advanced"
            // We do not support "Advanced" schedule clone when the destination key does not support it (there is no simulation ability for Advanced Schedule)
            if (cloneWasSuccessful == true &&
                (keyAdvancedScheduleToSet != null)
                )
            {            
                // The size just read from the key is used rather than the stored one, because
                // sizes can differ from key to key.
                int freeScheduleSlots = readKeyListSizesResult.ScheduleMaxSize;

                // Always update the destination key Schedule size. no matter the firmware bugs it is always the correct number.
                if (freeScheduleSlots != destinationKey.ScheduleMaxSize)
                {
                    destinationKey.ScheduleMaxSize = freeScheduleSlots;
                }

                // Pads the rest of the key's schedule memory with null slots so that slots left
                // over from an earlier, longer schedule are overwritten. For example, a 3-slot
                // schedule on a key reporting ScheduleMaxSize 8 writes slots 1–3 above and null
                // slots 4–8 here. Slot numbers go through a byte, so they must stay at 255 or
                // below.
                for (int scheduleSlotIndex = numberOfScheduleSlotsInSchedule; scheduleSlotIndex < freeScheduleSlots; scheduleSlotIndex++)
                {
                    KeyAdvancedScheduleSlot keyAdvancedScheduleSlot = keyScheduleUtils.CreateNullKeyAdvancedScheduleSlot();

                    cliqAPI.Time.SetKeyAdvancedScheduleSlot(                                      
                                                            CLIQAPIPDPort.Key,
                                                            keyAdvancedScheduleSlot,
                                                            (byte)(scheduleSlotIndex + 1)
                                                           );                        
                }
            }
        }

        /// <summary>
        /// Processes the Create/Update "Update Schedule" jobs, for a CLIQ Base, CLIQ Connect, CLIQ Go or CLIQ Remote key
        /// Same behaviour here between RenvetecManager and iElvoTor
        /// </summary>        
        private void processKeySmartCloneForScheduleUpdate(ElectronicKey sourceKey, ElectronicKey destinationKey, bool isCopyKey)
        {
            IDynamicKeyJobsService dynamicKeyJobsService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();

            // An existing Update Schedule job for this key is reused instead of creating a second
            // one. The only exception is a job already sent to the controller, which aborts the
            // operation with an error.
            Job job = dynamicKeyJobsService.GetDynamicKeyJob(destinationKey.IDSystem, destinationKey.ID, JobType.Schedule, JobReason.UpdateSchedule, 0, LockchartAccessSide.None);

            if (job != null)
            {
                if (job.Status == JobStatus.SentToController)
                {
                    throw new Exception(Resources.IDS_KeyScheduleJobAlreadyExistLonger);
                }
            }
            else
            {
                IJobActions jobActions = ServiceLocator.Current.GetService<IJobActions>();

                // Create a job to update schedule              
                // The extra data is very different between the add job to "change key schedule" or "cloned a key schedule", but since it is "Update schedule" it we can live with it
                JobExtraDataOriginalSchedule jobExtraData = new JobExtraDataOriginalSchedule(destinationKey);                               

                // The extra data records the destination key's schedule as it was before the
                // changes made below.
                jobActions.CreateElectronicKeyUpdateScheduleJob(destinationKey,
                                                                JobType.Schedule, 
                                                                JobReason.UpdateSchedule, 
                                                                jobExtraData.Serialize()
                                                               );
            }

            // The outcome of the steps below only decides how the destination model is changed.
            // Unlike the complete clone, nothing is written to the physical key here; the queued
            // job carries the update.
            bool cloneWasSuccessful = true;

            CLIQFirmwareUtils cliqFirmwareUtils = new CLIQFirmwareUtils();
            KeyScheduleUtils keyScheduleUtils = new KeyScheduleUtils();

            // This method tries to set the destination key to the same schedule as the source key.
            // In case of a Copy Key operation it will send full schedules to the destination key
            // For an Update Schedule job we clone the original key schedule (Advanced/Standard) (doesn't matter if "Use schedule is ON or OFF"
            // If we can't do a clone, we execute the "Update Schedule" for 7 Days (same as RenvetecManager) If you send a Update Schedule for a separate key
            //(like a Communicator3 on a CLIQ Connect) it sends "full access" (no matter if "UseSchedule is ON or OFF") So we shouldn't use "IsScheduleActive
            // or TypeEnum.ICYC" when checking via the UI).
            // here.

            if (isCopyKey == true)
            {
                if (cliqFirmwareUtils.CanCloneSchedules(sourceKey, destinationKey) == false)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[Resources.IDS_CopyKeyScheduleNotSupported]);
                    cloneWasSuccessful = false;
                }

                if (cloneWasSuccessful == true)
                {
                    destinationKey.UseSchedule = sourceKey.UseSchedule;
                    destinationKey.ScheduleMode = sourceKey.ScheduleMode;

                    switch (destinationKey.ScheduleMode)
                    {
                        case KeyScheduleMode.Standard:
                            KeyStandardSchedule sourceKeyStandardSchedule = (KeyStandardSchedule)sourceKey.ScheduleData;
                            destinationKey.ScheduleData = sourceKeyStandardSchedule.CloneEntity();
                            break;
                        case KeyScheduleMode.Advanced:
                            KeyAdvancedSchedule sourceKeyAdvancedSchedule = (KeyAdvancedSchedule)sourceKey.ScheduleData;
                            destinationKey.ScheduleData = sourceKeyAdvancedSchedule.CloneEntity();
                            break;
                        default:
                            throw new Exception(Resources.IDS_InconsistentScheduleMode);
                    }
                }
            }
            else
            {
                // For a disposable key the schedule only makes sense on delayed/timed disposable keys.
                // A normal disposable key will also have advanced schedules
                // The user cannot configure the schedule of a disposable on the manager directly, the "Update Schedule" screen always
                // sets a day-by day schedule.
                if (destinationKey.DeviceType != KeyDeviceType.NormalKey)
                {
                    if (sourceKey.ValidityMode != KeyValidityMode.Never)
                    {
                        destinationKey.UseSchedule = false;

                        destinationKey.ScheduleMode = KeyScheduleMode.Standard;
                        destinationKey.ScheduleData = keyScheduleUtils.CreateFullAccessStandardSchedule();
                    }
                    else
                    {
                        cloneWasSuccessful = false;
                    }
                }
                else
                {
                    cloneWasSuccessful = false;
                }
            }

            // The pending status is marked "current" only when this key is the one open in the
            // lockchart editor. Otherwise it is plain pending.
            if (ProgramContext.Current.Lockchart.KeyBeingEdited == null)
            {
                setElectronicKeyJobStatus(destinationKey, JobElementStatus.DynamicKeyPending);
            }
            else
            {
                if (ProgramContext.Current.Lockchart.KeyBeingEdited.ID == destinationKey.ID)
                {
                    setElectronicKeyJobStatus(destinationKey, JobElementStatus.CurrentDynamicKeyPending);
                }
                else
                {
                    setElectronicKeyJobStatus(destinationKey, JobElementStatus.DynamicKeyPending);
                }
            }
        }

        /// <summary>
        /// Processes the creation of a Add ReadAuditTrace Job (not leaked to not ElvoTor using applications)
        /// </summary>        
        private void addReadAuditTraceJob(ElectronicKey electronicKey, AuditTrailOptionsParameter auditTrailOptionsParameter, bool isSingleAuditTrailOperation = true)
        {
            // Stays null unless one of the three options is set.
            JobExtraDataAuditTrailFilter jobExtraDataAuditTrailFilter = null;

            // The filters are checked in order and a later match replaces an earlier one. If
            // several options are set, SpecificDates wins over SpecificLines, which wins over
            // Complete.
            if (auditTrailOptionsParameter.Complete == true)
            {
                jobExtraDataAuditTrailFilter = new JobExtraDataAuditTrailFilter();
            }

            if (auditTrailOptionsParameter.SpecificLines == true)
            {
                jobExtraDataAuditTrailFilter = new JobExtraDataAuditTrailFilter(auditTrailOptionsParameter.AuditEventNumber);
            }

            if (auditTrailOptionsParameter.SpecificDates == true)
            {
                jobExtraDataAuditTrailFilter = new JobExtraDataAuditTrailFilter(auditTrailOptionsParameter.StartDate, auditTrailOptionsParameter.EndDate);
            }

            // The filter is stored serialized in the job so it can be applied when the audit trail
            // is read.
            ServiceLocator.Current.GetService<IJobActions>().CreateElectronicKeyReadAuditTrailJob(electronicKey, JobType.AuditTrail, JobReason.ReadAuditTrail, jobExtraDataAuditTrailFilter.Serialize());
        }

        private void setElectronicKeyJobStatus(ElectronicKey electronicKey, JobElementStatus jobStatus)
        {
            // The message is sent only when the status actually changes, so repeated calls with
            // the same status do not raise extra notifications.
            if (electronicKey.JobElementStatus != jobStatus)
            {
                electronicKey.JobElementStatus = jobStatus;

                MessageManager.Send(new DynamicKeyJobElementStatusChangedMessage(electronicKey));
            }
        }

        /// <summary>
        /// Checks if the start access type modifies the second or not.
        /// </summary>
        /// <param name="firstDayAccessType">The first (or start) access type</param>
        /// <param name="secondDayAccessType">>The second (or end) access type</param>
        /// <returns>True if the access type change the second day</returns>
        private bool isSecondDayAffectedByDayChange(AccessType firstDayAccessType, AccessType secondDayAccessType)
        {           
            // Only second-day types that start with access at the day boundary (ON, ON_ON,
            // Minus_ON) can be affected. Even then, a first day ending in Minus leaves the second
            // day unchanged.
            switch(secondDayAccessType)
            {
                case AccessType.ON:
                case AccessType.ON_ON:
                case AccessType.Minus_ON:

                    if (firstDayAccessType != AccessType.Minus)
                    {
                        return true;
                    }

                    break;
            }
            
            // All other second-day types are never affected, whatever the first day's type is.
            return false;
        }

    }
}
