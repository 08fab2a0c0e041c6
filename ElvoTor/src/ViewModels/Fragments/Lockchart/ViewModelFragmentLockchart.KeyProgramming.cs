/*
 * Selects a scanned key in the lockchart and writes key data (validity, schedule, revalidation
 * window and replacement-key tasks) to the key on the CLIQ API key port. A scanned key is marked
 * as the key being edited through its JobElementStatus and the shared ProgramContext lockchart
 * entry, and ReleaseKeyBeingEdited reverses that marking. ApplyDynamicKeyChangesAutomatically
 * starts a background task that picks between replacement-key tasks and a pending dynamic-key job.
 * The Program methods follow one pattern: show a step text either in the alert manager header or
 * in the hand-out progress view, write to the key, settle the matching job, and return false after
 * logging and showing an error when an exception occurs.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System;
using System.Transactions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.Context;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Types.Lockchart;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Messages.Jobs;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Utils.Jobs.JobProcessors;
using ElvoTor.Utils.KeySchedules;
using ElvoTor.Utils.Settings;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.CustomControls.Interfaces;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Schedules;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Fragments.Lockchart {
    public partial class ViewModelFragmentLockchart : ViewModelSearchableLockchart<KeyListItemAdapter, CylinderListItemAdapter> {
        /// <summary>
        /// The selectingScannedKey flag stops nested calls while a scan is being handled. The
        /// finally block runs on every exit, including the early returns, so it always clears the
        /// flag and raises change notifications for both selected items.
        /// </summary>
        void SelectScannedKey(ElectronicKey previousKey, ElectronicKey scannedKey) {
            try {
                if (selectingScannedKey) {
                    return;
                }

                selectingScannedKey = true;

                var found = KeyListLockchartService.SearchScannedKey(scannedKey);

                // The search index is reset before checking whether the key was found, so it is
                // reset even when the search fails.
                if (resetKeySearchIndexOnScan) {
                    keySearchIndex = 0;
                }

                if (found) {
                    // Scanning the same key again (same ID as the previous key) leaves its status
                    // and the current selection unchanged.
                    if (previousKey != null) {
                        if (previousKey.ID == scannedKey.ID) {
                            return;
                        }
                    }

                    // A pending dynamic key becomes CurrentDynamicKeyPending and keeps that state
                    // on a repeat scan. Any other status becomes CurrentKey. ReleaseKeyBeingEdited
                    // maps these two current states back.
                    if (scannedKey.JobElementStatus == JobElementStatus.DynamicKeyPending) {
                        scannedKey.JobElementStatus = JobElementStatus.CurrentDynamicKeyPending;
                    }
                    else if (scannedKey.JobElementStatus == JobElementStatus.CurrentDynamicKeyPending) {
                        scannedKey.JobElementStatus = JobElementStatus.CurrentDynamicKeyPending;
                    }
                    else {
                        scannedKey.JobElementStatus = JobElementStatus.CurrentKey;
                    }

                    ProgramContext.Current.Lockchart.KeyBeingEdited = scannedKey;

                    var keyAdapter = new KeyListItemElectronicKeyAdapter(scannedKey);
                    KeyListLockchartService.UpdateEntity(keyAdapter, KeyListItemType.ElectronicKey);

                    // Keys are listed vertically unless the lockchart is flipped, in which case
                    // the key row is searched among the horizontal items. The flag is cleared
                    // before the selected item is assigned, so calls that the assignment leads to
                    // are not blocked by the guard.
                    if (!LockchartController.Flipped) {
                        var verticalIndex = FindElectronicKeyIndex(verticalItems, scannedKey);

                        selectingScannedKey = false;

                        if (verticalIndex != -1) {
                            SelectedVerticalItem = verticalItems[verticalIndex];
                        }
                    }
                    else {
                        var horizontalIndex = FindElectronicKeyIndex(horizontalItems, scannedKey);

                        selectingScannedKey = false;

                        if (horizontalIndex != -1) {
                            SelectedHorizontalItem = horizontalItems[horizontalIndex];
                        }
                    }
                }
            }
            finally {
                selectingScannedKey = false;

                NotifySelectedItemsChanged();
            }
        }

        /// <summary>
        /// Linear scan that returns the index of the first entry that is a KeyListItemAdapter whose
        /// ID matches the key and whose item type is ElectronicKey, or -1. Entries of other types
        /// are skipped, and a cylinder entry with the same numeric ID does not match.
        /// </summary>
        int FindElectronicKeyIndex(ObservableCollection<Object> items, ElectronicKey key) {
            for (var index = 0; index < items.Count; index++) {
                var item = items[index] as KeyListItemAdapter;

                if (item != null) {
                    if (item.ID.ID == key.ID) {
                        if (item.ID.ItemType == KeyListItemType.ElectronicKey) {
                            return index;
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Clears the shared key-being-edited entry even when no previous key is given. For
        /// example, CurrentDynamicKeyPending goes back to DynamicKeyPending and CurrentKey goes to
        /// None. Other statuses are left as they are.
        /// </summary>
        void ReleaseKeyBeingEdited(ElectronicKey previousKey) {
            ProgramContext.Current.Lockchart.KeyBeingEdited = null;

            if (previousKey == null) {
                return;
            }

            if (previousKey.JobElementStatus == JobElementStatus.CurrentDynamicKeyPending) {
                previousKey.JobElementStatus = JobElementStatus.DynamicKeyPending;
            }

            if (previousKey.JobElementStatus == JobElementStatus.CurrentKey) {
                previousKey.JobElementStatus = JobElementStatus.None;
            }
        }

        void NotifySelectedItemsChanged() {
            Changed(nameof(SelectedHorizontalItem));
            Changed(nameof(SelectedVerticalItem));
        }

        /// <summary>
        /// Does nothing when the configuration forces manual application or when the key has no
        /// pending dynamic change. It also does nothing while the lockchart context reports that a
        /// dynamic key is already being programmed automatically.
        /// </summary>
        void ApplyDynamicKeyChangesAutomatically(ElectronicKey key) {
            if (ConfigurationService.Configuration.Other.ForceToApplyDynamicKeyChangesManually) {
                return;
            }

            if (key.JobElementStatus == JobElementStatus.DynamicKeyPending || key.JobElementStatus == JobElementStatus.CurrentDynamicKeyPending) {
                if (ProgramContext.Current.Lockchart.ProgrammingDynamicKeyAutomatically) {
                    return;
                }

                // The work runs on a thread-pool task that is not awaited, so this method returns
                // before any programming happens.
                var applyTask = Task.Run(() => {
                    // Systems that use LOTs only run replacement-key tasks, and the pending-job
                    // lookup below is skipped.
                    if (ProgramContext.Current.System.CurrentSystem.UseLOTs) {
                        ProgramReplacementKeyTasks();
                        return;
                    }

                    var pendingJob = ServiceLocator.Current.GetService<IDynamicKeyJobsService>()
                                                   .GetDynamicKeyPendingJob(key.IDSystem, key.ID);

                    if (pendingJob != null) {
                        // A key that does not allow access programming has its pending job's
                        // cylinder side set to None before the job is programmed.
                        if (!key.AllowAccessProgramming) {
                            pendingJob.CylinderSide = LockchartAccessSide.None;
                        }

                        ProgramPendingJob(pendingJob);
                    }
                    else if (!key.ProgrammingPending) {
                        RenewKeyRevalidation(key);
                    }
                });
            }
        }

        /// <summary>
        /// The key clock is set to the local current time only after indirect authentication on the
        /// key port returns Authenticated. Any exception is swallowed, so a failure leaves no log
        /// entry and no message.
        /// </summary>
        void SynchronizeKeyTime() {
            try {
                if (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateIndirect(CLIQAPIPDPort.Key, false) ==
                    CLIQAPIIndirectAuthenticationResult.Authenticated) {
                    ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ICLIQAPI>().Time.SetTime(CLIQAPIPDPort.Key, DateTime.Now);
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Writes the key's validity and then removes its Validity/UpdateValidity dynamic-key job.
        /// Returns true on success. Any exception, including one from the job lookup, is logged and
        /// shown and gives false.
        /// </summary>
        bool ProgramKeyValidity(ElectronicKey key, bool showInAlertManager) {
            if (showInAlertManager) {
                MessageManager.Send(new ChangeAlertManagerHeaderMessage(LanguageManager[198]));
            }
            else {
                ServiceLocator.Current.GetService<IProgressViewActions>().SetProgressViewBarMode(ViewProgressTaskIDs.ProgramKeyHandOut, true, true);
                ServiceLocator.Current.GetService<IProgressViewActions>().SetProgressViewText(ViewProgressTaskIDs.ProgramKeyHandOut, LanguageManager[198], "");
            }

            var cliqApiActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();
            var cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();

            try {
                // A revalidable key in a remote-licensed system gets a FromTo window that starts
                // now and lasts the configured offline revalidation period. For example, a period
                // that converts to 1440 minutes makes the key valid until the same time tomorrow.
                // Otherwise the key's stored validity mode and dates are written.
                if (RemoteLicensed && key.Revalidable) {
                    var revalidationTimeUtils = new ConfigurationRevalidationTimeUtils();
                    var revalidationMinutes = revalidationTimeUtils.ValueToTotalRevalidationMinutes(ServiceLocator.Current.GetService<IConfigurationService>()
                                                                   .Configuration.Remote.OfflineRevalidationPeriod);
                    cliqApi.Time.SetKeyValidity(CLIQAPIPDPort.Key, KeyValidityMode.FromTo, DateTime.Now, DateTime.Now.AddMinutes(revalidationMinutes));
                }
                else {
                    cliqApi.Time.SetKeyValidity(CLIQAPIPDPort.Key, key.ValidityMode,
                                                key.ValidityFrom, key.ValidityTo);
                }

                var validityJob = ServiceLocator.Current.GetService<IDynamicKeyJobsService>().GetDynamicKeyJob(key.IDSystem, key.ID, JobType.Validity, JobReason.UpdateValidity, 0, LockchartAccessSide.None);

                // A job already sent to the controller also gets a deletion request to the
                // controller, which is started without waiting. The local job is deleted in either
                // case.
                if (validityJob.Status == JobStatus.SentToController) {
                    var jobIds = new List<int>();
                    jobIds.Add(validityJob.ID);
                    var deleteTask = ServiceLocator.Current.GetService<IControllerActions>().DeleteJobsFromControllerAsync(jobIds);
                }

                ServiceLocator.Current.GetService<IDynamicKeyJobsService>().DeleteJob(validityJob);
                return true;
            }
            catch (Exception ex) {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[199]);
                return false;
            }
        }

        /// <summary>
        /// Key list sizes are read first because the number of schedule slots on the key bounds the
        /// slot writes. A null result means ReadKeyListSizes has already shown an error, and the
        /// method returns false.
        /// </summary>
        bool ProgramKeySchedule(ElectronicKey key, bool showInAlertManager) {
            if (showInAlertManager) {
                MessageManager.Send(new ChangeAlertManagerHeaderMessage(LanguageManager[200]));
            }
            else {
                ServiceLocator.Current.GetService<IProgressViewActions>().SetProgressViewBarMode(ViewProgressTaskIDs.ProgramKeyHandOut, true, true);
                ServiceLocator.Current.GetService<IProgressViewActions>().SetProgressViewText(ViewProgressTaskIDs.ProgramKeyHandOut, LanguageManager[200], "");
            }

            var keyListSizes = ReadKeyListSizes();

            if (keyListSizes == null) {
                return false;
            }

            var schedulesSize = keyListSizes.ScheduleMaxSize;

            try {
                var cliqApi = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ICLIQAPI>();

                var scheduleMode = key.ScheduleMode;
                KeyAdvancedSchedule advancedSchedule = null;
                KeyStandardSchedule standardSchedule = null;

                var firmwareUtils = new CLIQFirmwareUtils();

                // In Standard mode the schedule is converted to an advanced schedule when the
                // key's ASIC and firmware versions support advanced schedules. Otherwise it is
                // written as a standard schedule. ScheduleData is cast to the type that the mode
                // implies, and a mismatch throws and ends in the catch.
                if (scheduleMode == KeyScheduleMode.Standard) {
                    var supportsAdvancedSchedule = firmwareUtils.SupportsAdvancedSchedule(key.ASICVersion, key.FirmwareVersion);

                    var keyStandardSchedule = (KeyStandardSchedule)key.ScheduleData;
                    if (supportsAdvancedSchedule)
                        advancedSchedule = new KeyScheduleUtils().SimulateKeyStandardScheduleForKeyAdvancedSchedule(keyStandardSchedule);
                    else
                        standardSchedule = (KeyStandardSchedule)key.ScheduleData;
                }
                else {
                    advancedSchedule = (KeyAdvancedSchedule)key.ScheduleData;
                }

                if (advancedSchedule != null) {
                    var slotCount = advancedSchedule.Slots.Count;

                    // Only a schedule that is advanced on the key itself is checked against
                    // capacity. If the user answers No, nothing is written. If the user answers
                    // Yes, the slots are cut to the capacity. For example, with 10 slots and a
                    // capacity of 8, slots 1 to 8 are written and slots 9 and 10 are dropped.
                    if (scheduleMode == KeyScheduleMode.Advanced) {
                        if (slotCount > schedulesSize) {
                            if (MessageDialogManager.ShowQuestion_No_Yes(string.Format(LanguageManager[201], slotCount, schedulesSize)) == ElvoTor.Managers.MessageDialogs.Types.MessageDialogButtonType.No) {
                                return false;
                            }
                        }

                        slotCount = Math.Min(slotCount, schedulesSize);
                    }


                    // Slot numbers on the key are 1-based, so list index 0 is written to slot 1.
                    for (var slotIndex = 0; slotIndex < slotCount; slotIndex++) {
                        var slot = advancedSchedule.Slots[slotIndex];
                        cliqApi.Time.SetKeyAdvancedScheduleSlot(CLIQAPIPDPort.Key, slot, (byte)(slotIndex + 1));
                    }

                    var keyScheduleUtils = new KeyScheduleUtils();

                    // The remaining slots up to capacity are overwritten with null slots so that
                    // no earlier entries remain. For example, 3 slots with a capacity of 8 write
                    // slots 1 to 3 and clear slots 4 to 8.
                    for (var emptySlotIndex = slotCount; emptySlotIndex < schedulesSize; emptySlotIndex++) {
                        var nullSlot = keyScheduleUtils.CreateNullKeyAdvancedScheduleSlot();
                        cliqApi.Time.SetKeyAdvancedScheduleSlot(CLIQAPIPDPort.Key, nullSlot, (byte)(emptySlotIndex + 1));
                    }
                }
                else {
                    cliqApi.Time.SetKeyStandardSchedule(CLIQAPIPDPort.Key, standardSchedule);
                }

                var scheduleJob = ServiceLocator.Current.GetService<IDynamicKeyJobsService>().GetDynamicKeyJob(key.IDSystem, key.ID, JobType.Schedule, JobReason.UpdateSchedule, 0, LockchartAccessSide.None);

                // Unlike validity programming, a schedule job that was sent to the controller only
                // gets the controller deletion request here, and only a job that was not sent is
                // deleted locally.
                if (scheduleJob.Status == JobStatus.SentToController) {
                    var jobIds = new List<int>();
                    jobIds.Add(scheduleJob.ID);
                    var deleteTask = ServiceLocator.Current.GetService<IControllerActions>().DeleteJobsFromControllerAsync(jobIds);
                }
                else {
                    ServiceLocator.Current.GetService<IDynamicKeyJobsService>().DeleteJob(scheduleJob);
                }

                return true;
            }
            catch (Exception ex) {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[202]);
                return false;
            }
        }

        /// <summary>
        /// Writes a new validity window only for a revalidable key in a remote-licensed system. It
        /// returns true without writing anything in all other cases.
        /// </summary>
        bool ProgramKeyRevalidation(ElvoTor.DataModel.ElectronicKey key, bool showInAlertManager) {
            if (showInAlertManager) {
                MessageManager.Send(new ChangeAlertManagerHeaderMessage(LanguageManager[198]));
            }
            else {
                ServiceLocator.Current.GetService<IProgressViewActions>().SetProgressViewBarMode(ViewProgressTaskIDs.ProgramKeyHandOut, true, true);
                ServiceLocator.Current.GetService<IProgressViewActions>().SetProgressViewText(ViewProgressTaskIDs.ProgramKeyHandOut, LanguageManager[198], "");
            }

            var cliqApiActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();
            var cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();

            try {
                if (RemoteLicensed) {
                    if (key.Revalidable) {
                        var revalidationTimeUtils = new ConfigurationRevalidationTimeUtils();
                        var revalidationMinutes = revalidationTimeUtils.ValueToTotalRevalidationMinutes(ServiceLocator.Current.GetService<IConfigurationService>()
                                                                       .Configuration.Remote.OfflineRevalidationPeriod);
                        cliqApi.Time.SetKeyValidity(CLIQAPIPDPort.Key, KeyValidityMode.FromTo, DateTime.Now, DateTime.Now.AddMinutes(revalidationMinutes));
                    }
                }

                return true;
            }
            catch (Exception ex) {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[199]);
                return false;
            }
        }

        /// <summary>
        /// Checks each pending cylinder job tied to this replacement key against the tasks stored
        /// on the key. Jobs whose tasks are all executed are then processed. Errors for a single
        /// job are logged and the loop moves on. Only errors outside the per-job loop lead to the
        /// error dialog and false.
        /// </summary>
        bool ProcessReplacementKeyTasks(ElvoTor.DataModel.ElectronicKey key, bool showInAlertManager) {
            if (showInAlertManager) {
                MessageManager.Send(new ChangeAlertManagerHeaderMessage(LanguageManager[211]));
            }
            else {
                ServiceLocator.Current.GetService<IProgressViewActions>().SetProgressViewBarMode(ViewProgressTaskIDs.ProgramKeyHandOut, true, true);
                ServiceLocator.Current.GetService<IProgressViewActions>().SetProgressViewText(ViewProgressTaskIDs.ProgramKeyHandOut, LanguageManager[211], "");
            }

            var cliqApiActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();
            var unusedCliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();
            var lotJobsService = ServiceLocator.Current.GetService<ILOTJobsService>();
            var cKeyTasksService = ServiceLocator.Current.GetService<ICKeyTasksService>();
            var cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();

            try {
                var jobs = lotJobsService.GetPendingCylinderJobsByReplacementKey(key);
                var numJobs = jobs.Count;
                var executedJobs = 0;

                var jobProcessor = new JobProcessorLOTJob();
                var tasksByJob = new List<List<CKeyTask>>();

                // The first pass collects every job's tasks before any job is handled. A null
                // task list counts as zero tasks and is treated as a job with nothing to check, so
                // it counts as executed.
                for (var jobIndex = 0; jobIndex < numJobs; jobIndex++) {
                    var job = jobs[jobIndex];
                    tasksByJob.Add(cKeyTasksService.GetCKeyTasksByJob(job));
                }

                // Each job is handled in its own database transaction scope. An exception before
                // Complete leaves the scope uncompleted, so that job's database changes are rolled
                // back when the scope is disposed, and the next job is still handled.
                for (var jobIndex = 0; jobIndex < numJobs; jobIndex++) {
                    var job = jobs[jobIndex];
                    var allExecuted = true;

                    var taskCount = 0;

                    if (tasksByJob[jobIndex] != null) {
                        taskCount = tasksByJob[jobIndex].Count;
                    }

                    try {
                        using (var transactionScope = DatabaseManager.GenerateTransactionScope()) {
                            for (var taskIndex = 0; taskIndex < taskCount; taskIndex++) {
                                var task = tasksByJob[jobIndex][taskIndex];

                                LogManager.LogTechnical("c3675ccfaf81e62904fe3c32b0232c892 " + job.Reason);
                                // Each task is read back from the key by its task mark, which is
                                // cast to short.
                                var readResult = cliqApi.CKeyTasks.ReadReplacementKeyTask((short)task.TaskMark);

                                // An OK result that reports the task as executed moves on to the
                                // next task. Any other outcome marks the job as not fully executed
                                // and stops checking its tasks. An OutOfMemory result also shows
                                // an information message first.
                                if (readResult.Result == CLIQAPIReadTaskFromCKeyResult.OK) {
                                    if (!readResult.Executed) {
                                        allExecuted = false;
                                        break;
                                    }
                                }

                                if (readResult.Result == CLIQAPIReadTaskFromCKeyResult.OK) {
                                    if (readResult.Executed) {
                                        continue;
                                    }
                                }

                                allExecuted = false;

                                if (readResult.Result != CLIQAPIReadTaskFromCKeyResult.OutOfMemory) {
                                    break;
                                }

                                MessageDialogManager.ShowInformation(LanguageManager[213]);
                                break;
                            }

                            // A job with zero tasks also counts as fully executed. The job is
                            // deleted before it is processed. If processing or deleting its tasks
                            // throws, the job is created again and job notifications are
                            // refreshed, so it stays pending.
                            if (allExecuted) {
                                executedJobs++;
                                lotJobsService.DeleteJob(job);

                                try {
                                    jobProcessor.ProcessJob(job);
                                    cKeyTasksService.DeleteCKeyTasksByJob(job);
                                }
                                catch {
                                    lotJobsService.CreateLOTJob(job);
                                    MessageManager.Process(new RefreshJobNotificationsMessage());
                                }
                            }

                            // Complete runs whether or not the job was fully executed. Jobs that
                            // are not fully executed make no database changes here and stay
                            // pending.
                            transactionScope.Complete();
                        }
                    }
                    catch (Exception ex) {
                        LogManager.LogException(ex);
                    }
                }

                try {
                    // The key's task list is deleted only when this count of fully executed jobs
                    // equals the number of pending jobs. A failure here is
                    // logged and does not stop the job-list reset below.
                    if (executedJobs == numJobs) {
                        cliqApi.CKeyTasks.DeleteKeyLOT();
                    }
                }
                catch (Exception ex) {
                    LogManager.LogException(ex);
                }

                // The LOT job list for the current system is reset and a job list refresh is
                // requested even when some jobs stayed pending. For example, with 3 jobs where job
                // 2 has an unexecuted task, jobs 1 and 3 are processed, executedJobs is 2, and the
                // key's task list is kept.
                ServiceLocator.Current.GetService<ILOTJobsService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);
                MessageManager.Send(new RefreshJobListRequestMessage());
                return true;
            }
            catch (Exception ex) {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[214]);
                return false;
            }
        }

        /// <summary>
        /// Reads the key list sizes from the key port. Returns null after logging the exception and
        /// showing an error, and callers treat null as a failure.
        /// </summary>
        ElvoTor.CLIQApi.Parts.DataModel.Commands.CLIQAPIReadKeyListSizes ReadKeyListSizes() {
            try {
                return ServiceLocator.Current.GetService<ICLIQAPI>().Information.ReadKeyListSizes(CLIQAPIPDPort.Key);
            }
            catch (Exception ex) {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[131]);
                return null;
            }
        }
    }
}
