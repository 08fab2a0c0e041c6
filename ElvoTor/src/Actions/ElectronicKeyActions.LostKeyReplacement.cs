/*
 * Marks an electronic key as lost inside one database transaction and can carry its setup over to
 * a replacement key. The lost key's status change is recorded and saved first. Then, depending on
 * the flags, authorizations, validity and schedule are copied to the replacement and written to
 * the physical key through the CLIQ API. After that the method can hand out the replacement, copy
 * dynamic-key data and mark cylinders as lost. The replacement key is saved once at the end, and
 * only if some step changed it.
 */
using System;
using System.Transactions;
using ElvoTor.DataModel;
using ElvoTor.Actions.Base;
using ElvoTor.Context;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Types.Keys;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Types.HandOutIn;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.Utils.Extensions;
using ElvoTor.Utils;
using ElvoTor.Utils.KeySchedules;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.Types.Schedules;
using ElvoTor.Types.Jobs;
using ElvoTor.Parameters.KeyBrokenLost;
#nullable enable
namespace ElvoTor.Actions {
    /// <summary>
    /// Methoden für die UI-Aktionen im Zusammenhang mit elektronischen Schlüsseln.
    /// </summary>
    public partial class ElectronicKeyActions : ActionsBase, IElectronicKeyActions {
        /// <summary>
        /// Drives the whole lost-key flow under the SetElectronicKeyAsLost progress task. The
        /// replacement key is optional, and every replacement step checks it for null.
        /// writeToReplacementKey decides whether anything goes to the physical key on the Key port.
        /// copyValidity and copySchedule decide what is copied. jobCarrier picks how the lost
        /// cylinders are handled.
        /// </summary>
        private void MarkKeyLostAndPrepareReplacement(ElectronicKey lostKey, ElectronicKey? replacementKey, bool ignoredFlag, bool copyValidity, bool copySchedule, bool handOutReplacement, BrokenLostNotesParameter notesParameter, SelectedKeyLostCylinderListParameter? lostCylindersParameter, bool writeToReplacementKey, JobCarrier jobCarrier, int ignoredValue) {
            try {
                // The database updates below are committed only when scope.Complete is reached. An
                // exception before that leaves the scope uncompleted, so those updates roll back
                // when it is disposed.
                using (TransactionScope scope = DatabaseManager.GenerateTransactionScope()) {
                    ProgressViewActions.SetProgressViewText(ElvoTor.UIModel.ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsLost, LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1379861)], "");
                    // The status-history entry with the user's notes is added before the key's own
                    // status is set to Lost and saved.
                    ServiceLocator.Current.GetService<IStatusChangedActions>().AddStatusChange(lostKey, DateTime.Now, KeyStatus.Lost, notesParameter.Notes);
                    lostKey.Status = KeyStatus.Lost;
                    IElectronicKeysService keysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                    keysService.UpdateElectronicKey(lostKey);
                    // Collects whether any later step changed the replacement entity, so it is
                    // saved only once, just before commit.
                    bool updateReplacementKey = false;
                    if (replacementKey != null) {
                        // Authorizations are copied whenever a replacement exists, even if nothing
                        // is written to the physical key.
                        CopyElectronicKeyAuthorizations(lostKey, replacementKey);
                    }
                    // Validity is copied only when it is also written to the device. This needs an
                    // authenticated system key, then indirect authentication of the key on the Key
                    // port. Failing either one aborts with an exception.
                    if (replacementKey != null && writeToReplacementKey && copyValidity) {
                        ProgressViewActions.SetProgressViewText(ElvoTor.UIModel.ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsLost, LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1379191)], "");
                        IAuthenticationActions authentication = ServiceLocator.Current.GetService<IAuthenticationActions>();
                        if (authentication.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != CLIQAPICKeyAuthenticationResult.Authenticated) {
                            throw new Exception(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1378759));
                        }
                        if (authentication.AuthenticateIndirect(CLIQAPIPDPort.Key, true) != CLIQAPIIndirectAuthenticationResult.Authenticated) {
                            throw new Exception(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1378806));
                        }
                        // Refreshes the replacement's firmware version before the device writes
                        // that follow.
                        ServiceLocator.Current.GetService<IFirmwareActions>().UpdateFirmwareVersionIfNeeded(replacementKey);
                        replacementKey.ValidityMode = lostKey.ValidityMode;
                        replacementKey.ValidityFrom = lostKey.ValidityFrom;
                        replacementKey.ValidityTo = lostKey.ValidityTo;
                        updateReplacementKey = true;
                        // Writes the copied validity mode and range to the physical key.
                        ServiceLocator.Current.GetService<ICLIQAPI>().Time.SetKeyValidity(CLIQAPIPDPort.Key, replacementKey.ValidityMode, replacementKey.ValidityFrom, replacementKey.ValidityTo);
                    }
                    // The operator | binds tighter than &&, so this block runs for a present,
                    // writable replacement when either copySchedule or copyValidity is set. It
                    // authenticates again with the same two checks as the validity block.
                    if (replacementKey != null && writeToReplacementKey && copySchedule | copyValidity) {
                        bool writeSchedule = true;
                        CLIQFirmwareUtils firmwareUtils = new CLIQFirmwareUtils();
                        IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
                        CLIQAPICKeyAuthenticationResult systemKeyAuthentication = authenticationActions.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false);
                        KeyScheduleUtils scheduleUtils = new KeyScheduleUtils();
                        if (systemKeyAuthentication != CLIQAPICKeyAuthenticationResult.Authenticated) {
                            throw new Exception(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1378759));
                        }
                        if (authenticationActions.AuthenticateIndirect(CLIQAPIPDPort.Key, true) != CLIQAPIIndirectAuthenticationResult.Authenticated) {
                            throw new Exception(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1378806));
                        }
                        if (copySchedule) {
                            ProgressViewActions.SetProgressViewText(ElvoTor.UIModel.ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsLost, LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1379545)], "");
                            // If the firmware of the two keys cannot clone schedules, the user is
                            // told and the schedule copy is skipped. The rest of the process still
                            // continues.
                            if (!firmwareUtils.CanCloneSchedules(lostKey, replacementKey)) {
                                MessageDialogManager.ShowInformation(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1379618)]);
                                writeSchedule = false;
                            }
                            if (writeSchedule) {
                                replacementKey.UseSchedule = lostKey.UseSchedule;
                                replacementKey.ScheduleMode = lostKey.ScheduleMode;
                                // The schedule data is cast to the type its mode implies and then
                                // cloned, so the replacement does not share the lost key's
                                // schedule object. Any mode other than Standard or Advanced aborts
                                // the whole operation.
                                switch (replacementKey.ScheduleMode) {
                                    case KeyScheduleMode.Standard: {
                                        KeyStandardSchedule standardSource = (KeyStandardSchedule)lostKey.ScheduleData;
                                        replacementKey.ScheduleData = standardSource.CloneEntity();
                                        break;
                                    }
                                    case KeyScheduleMode.Advanced: {
                                        KeyAdvancedSchedule advancedSource = (KeyAdvancedSchedule)lostKey.ScheduleData;
                                        replacementKey.ScheduleData = advancedSource.CloneEntity();
                                        break;
                                    }
                                    default: {
                                        throw new Exception(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1379741));
                                    }
                                }
                                updateReplacementKey = true;
                            }
                        }
                        else {
                            // Reached when only validity is copied. A key whose device type is not
                            // NormalKey, with a lost key whose validity mode is not Never, gets a
                            // full-access standard schedule with scheduling turned off. Any other
                            // key gets no schedule write.
                            if (replacementKey.DeviceType != KeyDeviceType.NormalKey && lostKey.ValidityMode != KeyValidityMode.Never) {
                                replacementKey.UseSchedule = false;
                                replacementKey.ScheduleMode = KeyScheduleMode.Standard;
                                replacementKey.ScheduleData = scheduleUtils.CreateFullAccessStandardSchedule();
                                updateReplacementKey = true;
                            }
                            else {
                                writeSchedule = false;
                            }
                        }
                        ICLIQAPI cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();
                        // The list sizes read from the key give ScheduleMaxSize, which is used
                        // below to clear the unused advanced slots. Without them the operation
                        // aborts.
                        CLIQAPIReadKeyListSizes listSizes = cliqApi.Information.ReadKeyListSizes(CLIQAPIPDPort.Key);
                        if (listSizes == null) {
                            throw new Exception(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1375452));
                        }
                        int slotCount = 0;
                        KeyAdvancedSchedule? advancedSchedule = null;
                        KeyStandardSchedule? standardSchedule = null;
                        if (writeSchedule) {
                            if (replacementKey.ScheduleMode == KeyScheduleMode.Advanced) {
                                advancedSchedule = (KeyAdvancedSchedule)replacementKey.ScheduleData;
                            }
                            // A standard schedule is turned into an equivalent advanced schedule
                            // when the replacement's ASIC and firmware versions support advanced
                            // schedules. Otherwise it is written as a standard schedule.
                            if (replacementKey.ScheduleMode == KeyScheduleMode.Standard) {
                                bool supportsAdvanced = firmwareUtils.SupportsAdvancedSchedule(replacementKey.ASICVersion, replacementKey.FirmwareVersion);
                                KeyStandardSchedule currentStandard = (KeyStandardSchedule)replacementKey.ScheduleData;
                                if (supportsAdvanced) {
                                    advancedSchedule = new KeyScheduleUtils().SimulateKeyStandardScheduleForKeyAdvancedSchedule(currentStandard);
                                }
                                else {
                                    standardSchedule = currentStandard;
                                }
                            }
                            if (advancedSchedule != null) {
                                slotCount = advancedSchedule.Slots.Count;
                                // Device slot numbers are 1-based. For example, three slots are
                                // written to slots 1, 2 and 3.
                                for (int slotIndex = 0; slotIndex < slotCount; slotIndex++) {
                                    cliqApi.Time.SetKeyAdvancedScheduleSlot(CLIQAPIPDPort.Key, advancedSchedule.Slots[slotIndex], (byte)(slotIndex + 1));
                                }
                            }
                            else {
                                cliqApi.Time.SetKeyStandardSchedule(CLIQAPIPDPort.Key, standardSchedule);
                            }
                        }
                        // The remaining advanced slots up to the device's maximum are overwritten
                        // with null slots. For example, with 3 schedule slots and a
                        // ScheduleMaxSize of 10, slots 4 to 10 are cleared. This runs only after
                        // an advanced schedule write.
                        if (writeSchedule && advancedSchedule != null) {
                            int maxSize = listSizes.ScheduleMaxSize;
                            // Keeps the stored maximum in line with the value the device reported,
                            // and is saved via updateReplacementKey.
                            if (maxSize != replacementKey.ScheduleMaxSize) {
                                replacementKey.ScheduleMaxSize = maxSize;
                            }
                            for (int emptySlotIndex = slotCount; emptySlotIndex < maxSize; emptySlotIndex++) {
                                KeyAdvancedScheduleSlot emptySlot = scheduleUtils.CreateNullKeyAdvancedScheduleSlot();
                                cliqApi.Time.SetKeyAdvancedScheduleSlot(CLIQAPIPDPort.Key, emptySlot, (byte)(emptySlotIndex + 1));
                            }
                        }
                    }
                    // The new hand-out takes the person, hand-in date and text from the lost key's
                    // hand-out, but its creation and hand-out times are now. It is passed the
                    // replacement's current schedule and validity, which already hold any values
                    // copied above.
                    if (handOutReplacement && replacementKey != null) {
                        HandOut handOut = new HandOut();
                        handOut.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;
                        handOut.CreationDateTime = DateTime.Now;
                        handOut.KeyType = HandOutKeyType.ElectronicKey;
                        handOut.IDKey = replacementKey.ID;
                        handOut.PersonType = lostKey.HandOut.PersonType;
                        handOut.IDPerson = lostKey.HandOut.IDPerson;
                        handOut.HandOutDateTime = DateTime.Now;
                        handOut.HandInDateTime = lostKey.HandOut.HandInDateTime;
                        handOut.HandOutText = lostKey.HandOut.HandOutText;
                        bool handedOut = ServiceLocator.Current.GetService<IHandOutActions>().HandOutElectronicKey(handOut, replacementKey.ScheduleMode, replacementKey.ScheduleData, replacementKey.ValidityMode, replacementKey.ValidityFrom, replacementKey.ValidityTo, false, true);
                    }
                    if (replacementKey != null) {
                        // Only dynamic keys get this step. With device writing on, the
                        // authorizations are copied to the key under the same progress task;
                        // otherwise only the information is copied.
                        if (replacementKey.DeviceType == KeyDeviceType.DynamicKey) {
                            if (writeToReplacementKey) {
                                CopyDynamicKeyAuthorizations(lostKey, replacementKey, ElvoTor.UIModel.ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsLost);
                            }
                            else {
                                CopyDynamicKeyInformation(lostKey, replacementKey);
                            }
                        }
                    }
                    // The job carrier picks how cylinders are marked lost. For CKey the lost key
                    // alone is used. For ElectronicKey the cylinder list goes through the
                    // replacement key, passed by ref so the call can replace it, and the
                    // replacement is then always saved.
                    if (lostCylindersParameter != null) {
                        if (jobCarrier == JobCarrier.CKey) {
                            SetCylindersLost(lostKey, lostCylindersParameter.KeyLostCylinderList);
                        }
                        if (jobCarrier == JobCarrier.ElectronicKey) {
                            SetCylindersLostLOT(lostKey, ref replacementKey, lostCylindersParameter.KeyLostCylinderList);
                            updateReplacementKey = true;
                        }
                    }
                    // The single save for every change made to the replacement above.
                    if (updateReplacementKey) {
                        keysService.UpdateElectronicKey(replacementKey);
                    }
                    // Commits all database changes of the operation together.
                    scope.Complete();
                }
                return;
            }
            catch (Exception ex) {
                // Any failure shows a localized error and reports the exception to the progress
                // task.
                MessageDialogManager.ShowError(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1375259)]);
                ProgressViewActions.ThrowProgressException(ElvoTor.UIModel.ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsLost, ex);
                ProgressViewActions.CloseViewProgress(ElvoTor.UIModel.ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsLost);
            }
            finally {
                // Runs on both success and failure, so the progress view is always closed.
                ProgressViewActions.CloseViewProgress(ElvoTor.UIModel.ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsLost);
            }
        }
    }
}
