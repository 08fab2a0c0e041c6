/*
 * Runs the lockchart fragment's commands and polls, in the background, for keys placed in the
 * programming device. Command handlers that open dialogs or talk to hardware call
 * PauseKeyDetection before their work and ResumeKeyDetection in a finally block, so polling stays
 * stopped while they run. InitializeTimers must run before polling starts. It creates one-shot
 * timers, and their Elapsed handlers re-arm them in their own finally blocks unless detection is
 * paused. The handlers share keyDetectionPaused, lastKeyStatus, keyChangeSeen and
 * insertedKeyProgrammed, and pass UI work to the WPF dispatcher because the timers fire off the UI
 * thread.
 */
namespace ElvoTor.ViewModels.Fragments.Lockchart {
    using System;
    using System.Windows;
    using System.Collections.ObjectModel;
    using ElvoTor.ViewModels.Bases;
    
    
    public partial class ViewModelFragmentLockchart : ViewModelSearchableLockchart<ElvoTor.DataModel.Lists.KeyList.KeyListItemAdapter, ElvoTor.DataModel.Lists.CylinderList.CylinderListItemAdapter> {
        
        /// <summary>
        /// Programs the key that is being edited, by one of two routes. If the system is remote
        /// licensed and either no key is being edited or that key has no pending Authorizations
        /// jobs, it sends every job of the system not yet in the controller and returns. Otherwise
        /// it writes the key locally behind a progress view, then clears a pending job status. Key
        /// detection stays paused for the whole method, including the early returns.
        /// </summary>
        private void ExecuteProgramKey(object parameter) {
            
            // The key is read once so that the progress action and the status update below act on
            // the same key, even if the context's key being edited changes meanwhile.
            ElvoTor.DataModel.ElectronicKey keyBeingEdited;
            try {
                PauseKeyDetection();
                // If the apply-changes command cannot run, the method returns at once; the finally
                // block still resumes detection.
                if (!CanExecuteApplyDKChangesCommand(parameter)) {
                    return;
                }
                // Remote route: RemoteLicensed must be true, and either there is no key being
                // edited or that key has no pending Authorizations jobs. For example, if the
                // edited key still has pending Authorizations jobs, the condition is false and the
                // key is programmed locally below.
                if ((((ElvoTor.Context.ProgramContext.Current.Lockchart.KeyBeingEdited == null) 
                            && (RemoteLicensed == true)) 
                            || ((ElvoTor.Context.ProgramContext.Current.Lockchart.KeyBeingEdited != null) 
                            && (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IDynamicKeyJobsService>().AreTherePendingJobsForDynamicKey(ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID, ElvoTor.Context.ProgramContext.Current.Lockchart.KeyBeingEdited.ID, new ElvoTor.Types.Jobs.JobType[] { ElvoTor.Types.Jobs.JobType.Authorizations }) == false) 
                            && (RemoteLicensed == true)))) {
                    // The jobs are collected for the whole current system, not only for the key
                    // being edited.
                    System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.Job> jobs = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IDynamicKeyJobsService>().GetKeyJobsNotInControllerBySystem(ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID);
                    // The send starts asynchronously, and the lockchart refresh and the
                    // information message below run without waiting for it to finish.
                    System.Threading.Tasks.Task<bool> sendTask = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IControllerActions>().SendJobsToControllerAsync(jobs, false);
                    RefreshLockchart();
                    MessageDialogManager.ShowInformation(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(44122)]);
                    return;
                }
                keyBeingEdited = ElvoTor.Context.ProgramContext.Current.Lockchart.KeyBeingEdited;
                // The progress view runs the lambda. Validity and schedule jobs are written only
                // when the jobs service reports pending jobs of that type for this key, and the
                // false argument is passed to both calls.
                ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IProgressViewActions>().ShowProgressView(ElvoTor.UIModel.ViewProgressTasks.ViewProgressTaskIDs.ProgramKeyHandOut, LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(40996)], false, LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(44179)], new System.Action(() => {
                    // The accesses are written first, then any pending validity and schedule jobs.
                    LockchartActions.ApplyDynamicKeyAccessesChanges(keyBeingEdited, true);
                    ElvoTor.Services.Interfaces.IDynamicKeyJobsService jobsService = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IDynamicKeyJobsService>();
                    if (jobsService.AreTherePendingJobsForDynamicKey(keyBeingEdited.IDSystem, keyBeingEdited.ID, ElvoTor.Types.Jobs.JobType.Validity)) ProgramKeyValidity(keyBeingEdited, false);
                    if (jobsService.AreTherePendingJobsForDynamicKey(keyBeingEdited.IDSystem, keyBeingEdited.ID, ElvoTor.Types.Jobs.JobType.Schedule)) ProgramKeySchedule(keyBeingEdited, false);
                }), true);
                // A key still marked CurrentDynamicKeyPending is saved with status None. Its
                // in-memory status is then reset to CurrentKey if it is still the context's key
                // being edited, and to None otherwise. The stored status and the shown status can
                // therefore differ.
                if ((keyBeingEdited.JobElementStatus == ElvoTor.Types.Jobs.JobElementStatus.CurrentDynamicKeyPending)) {
                    keyBeingEdited.JobElementStatus = ElvoTor.Types.Jobs.JobElementStatus.None;
                    ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IElectronicKeysService>().UpdateElectronicKey(keyBeingEdited);
                    if ((ElvoTor.Context.ProgramContext.Current.Lockchart.KeyBeingEdited != null)) {
                        if ((ElvoTor.Context.ProgramContext.Current.Lockchart.KeyBeingEdited.ID == keyBeingEdited.ID)) {
                            keyBeingEdited.JobElementStatus = ElvoTor.Types.Jobs.JobElementStatus.CurrentKey;
                        }
                        else {
                            keyBeingEdited.JobElementStatus = ElvoTor.Types.Jobs.JobElementStatus.None;
                        }
                    }
                    else {
                        keyBeingEdited.JobElementStatus = ElvoTor.Types.Jobs.JobElementStatus.None;
                    }
                    // The message is sent only when the status was reset, so that views showing
                    // this key can update its marker.
                    MessageManager.Send<ElvoTor.Messages.Lockchart.DynamicKeyJobElementStatusChangedMessage>(new ElvoTor.Messages.Lockchart.DynamicKeyJobElementStatusChangedMessage(keyBeingEdited));
                }
                // Runs on both routes except the remote one, which refreshes before its early
                // return.
                RefreshLockchart();
            }
            finally {
                ResumeKeyDetection();
            }
        }
        
        /// <summary>
        /// When the lockchart is flipped the axes are swapped. The vertical card command then shows
        /// the horizontal selection, so the card always matches what the user sees in that
        /// position.
        /// </summary>
        private void ExecuteShowVerticalItemCard(object parameter) {
            try {
                PauseKeyDetection();
                if ((LockchartController.Flipped == true)) {
                    new ElvoTor.Commands.ShowCardCommand().Execute(this.SelectedHorizontalItem);
                    return;
                }
                new ElvoTor.Commands.ShowCardCommand().Execute(this.SelectedVerticalItem);
            }
            finally {
                ResumeKeyDetection();
            }
        }
        
        /// <summary>
        /// Mirror of ExecuteShowVerticalItemCard: when flipped, the horizontal card shows the
        /// vertical selection.
        /// </summary>
        private void ExecuteShowHorizontalItemCard(object parameter) {
            try {
                PauseKeyDetection();
                if ((LockchartController.Flipped == true)) {
                    new ElvoTor.Commands.ShowCardCommand().Execute(this.SelectedVerticalItem);
                    return;
                }
                new ElvoTor.Commands.ShowCardCommand().Execute(this.SelectedHorizontalItem);
            }
            finally {
                ResumeKeyDetection();
            }
        }
        
        /// <summary>
        /// Sets the view's own flag and the program-wide edit mode, so other parts reading the
        /// context see that dynamic keys are being edited.
        /// </summary>
        private void ExecuteEditKeys(object parameter) {
            this.EditModeKeys = true;
            ElvoTor.Context.ProgramContext.Current.Lockchart.LockchartEditMode = ElvoTor.Types.Lockchart.LockchartEditMode.DynamicKeys;
        }
        
        /// <summary>
        /// Reads the key in the device's Key port and, if it belongs to this system, publishes it
        /// as scanned; it returns true only then. The loop repeats device setup and the system key
        /// check on each try. Both of those fail silently, while a missing key identity lets the
        /// user retry. After a read, it checks company code, system number (MKS), function code and
        /// then the stored key in that order; the first mismatch shows a message and returns false.
        /// </summary>
        private bool ScanDynamicKey() {
            
            ElvoTor.Actions.Interfaces.ILocalPDActions localPDActions = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.ILocalPDActions>();
            ElvoTor.CLIQApi.Parts.DataModel.Commands.CLIQAPIElementIdentity identity;
            while (true) {
                // Setup and the authenticated C-key check run again on every retry, so a system
                // key pulled out between tries ends the scan.
                if ((localPDActions.SetupLocalPDComunication(false) == false)) {
                    return false;
                }
                if ((CLIQAPIActions.CheckIfCKeyInserted(ElvoTor.CLIQApi.Types.CLIQAPIPDPort.SystemKey, ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedCKey) == false)) {
                    return false;
                }
                identity = CLIQAPIActions.GetElementIdentity(ElvoTor.CLIQApi.Types.CLIQAPIPDPort.Key);
                if ((identity != null)) {
                    break;
                }
                // Only Retry starts another pass; any other button returns false.
                ElvoTor.Managers.MessageDialogs.Types.MessageDialogButtonType answer = MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(44224)]);
                if ((answer != ElvoTor.Managers.MessageDialogs.Types.MessageDialogButtonType.Retry)) {
                    return false;
                }
            }
            ElvoTor.Services.Interfaces.IConfigurationService configurationService = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IConfigurationService>();
            // Both sides are cast to int, so the check compares the numeric company codes whatever
            // their declared types.
            if (((int)identity.AACompany != (int)configurationService.Configuration.AACode.Value)) {
                MessageDialogManager.ShowInformation(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(44293)]);
                return false;
            }
            if ((identity.MKS != ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.SystemNumber)) {
                MessageDialogManager.ShowInformation(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(44418)]);
                return false;
            }
            if ((identity.FCode != ElvoTor.CLIQApi.Types.CLIQAPIFCode.DynamicKey)) {
                MessageDialogManager.ShowInformation(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(44509)]);
                return false;
            }
            // The lookup is scoped to the current system and uses the group and UID read from the
            // key; a key unknown in this system returns null.
            ElvoTor.DataModel.ElectronicKey electronicKey = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IElectronicKeysService>().GetElectronicKeyByCLIQOIdentity(ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID, identity.Group, identity.UID);
            if ((electronicKey == null)) {
                MessageDialogManager.ShowInformation(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(44590)]);
                return false;
            }
            MessageManager.Process<ElvoTor.Messages.List.KeyScannedLockchartMessage>(new ElvoTor.Messages.List.KeyScannedLockchartMessage(electronicKey));
            return true;
        }
        
        /// <summary>
        /// Disables commands bound to it until the cylinder list service reports its data loaded.
        /// </summary>
        private bool CanExecuteWhenDataLoaded(object parameter) {
            if ((CylinderListLockchartService.DataLoaded == false)) {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Cylinder counterpart of ExecuteEditKeys: sets the program-wide edit mode to cylinders
        /// and the view flag.
        /// </summary>
        private void ExecuteEditCylinders(object parameter) {
            ElvoTor.Context.ProgramContext.Current.Lockchart.LockchartEditMode = ElvoTor.Types.Lockchart.LockchartEditMode.Cylinders;
            this.EditModeCylinders = true;
        }
        
        /// <summary>
        /// Selects the context's key being edited as if it had just been scanned, with no previous
        /// key; does nothing when no key is being edited.
        /// </summary>
        private void ExecuteSelectKeyBeingEdited(object parameter) {
            if ((ElvoTor.Context.ProgramContext.Current.Lockchart.KeyBeingEdited == null)) {
                return;
            }
            SelectScannedKey(null, ElvoTor.Context.ProgramContext.Current.Lockchart.KeyBeingEdited);
        }
        
        /// <summary>
        /// Flips the axes, saves the new state in the user configuration for the current system and
        /// user, and raises four change notifications so bound properties are read again. Focus
        /// goes back to the access grid last, after the bindings have updated.
        /// </summary>
        private void ExecuteFlip(object parameter) {
            LockchartController.Flip();
            UserConfigurationService.UserConfiguration.Lockchart.Flipped = LockchartController.Flipped;
            UserConfigurationService.UpdateUserConfiguration(ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID, ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedUser.ID, UserConfigurationService.UserConfiguration);
            Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(42661));
            Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(42688));
            Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(42578));
            Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(42609));
            LockchartController.GiveFocusToLockchartAccesses();
        }
        
        /// <summary>
        /// Opens the column settings for whichever entity is active, keys or cylinders, and passes
        /// the search fields they affect. The search text is cleared afterwards, since columns may
        /// have changed. Focus returns to the access grid even if the dialog throws.
        /// </summary>
        private void ExecuteShowListSettings(object parameter) {
            try {
                PauseKeyDetection();
                if (this.IsFirstEntityActive()) {
                    LockchartActions.ShowListSettings(ElvoTor.UIModel.Columns.ColumnsSection.LockchartKeys, this.GetSearchFieldsAffected());
                }
                else {
                    LockchartActions.ShowListSettings(ElvoTor.UIModel.Columns.ColumnsSection.LockchartCylinders, this.GetSearchFieldsAffected());
                }
                this.ClearTextButtonCommand.Execute(false);
            }
            finally {
                ResumeKeyDetection();
                LockchartController.GiveFocusToLockchartAccesses();
            }
        }
        
        /// <summary>
        /// Saves both splitter positions in one configuration update, per system and user.
        /// </summary>
        private void ExecuteSaveSplitters(object parameter) {
            UserConfigurationService.UserConfiguration.Lockchart.SplitterLeft = SplitterLeft;
            UserConfigurationService.UserConfiguration.Lockchart.SplitterTop = SplitterTop;
            UserConfigurationService.UpdateUserConfiguration(ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID, ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedUser.ID, UserConfigurationService.UserConfiguration);
        }
        
        /// <summary>
        /// Expands the header legend and saves the state per system and user, so it is restored
        /// next time.
        /// </summary>
        private void ExecuteExpandHeaderLegend(object parameter) {
            HeaderLegendExpanded = true;
            UserConfigurationService.UserConfiguration.Lockchart.HeaderExpanded = HeaderLegendExpanded;
            UserConfigurationService.UpdateUserConfiguration(ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID, ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedUser.ID, UserConfigurationService.UserConfiguration);
        }
        
        /// <summary>
        /// Collapses the header legend and saves that state in the same way as
        /// ExecuteExpandHeaderLegend.
        /// </summary>
        private void ExecuteCollapseHeaderLegend(object parameter) {
            HeaderLegendExpanded = false;
            UserConfigurationService.UserConfiguration.Lockchart.HeaderExpanded = HeaderLegendExpanded;
            UserConfigurationService.UpdateUserConfiguration(ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID, ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedUser.ID, UserConfigurationService.UserConfiguration);
        }
        
        /// <summary>
        /// Saves the vertical column layout for the current system and user.
        /// </summary>
        private void ExecuteUpdateVerticalColumns(object parameter) {
            ColumnsActions.UpdateColumns(VerticalColumns, ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID, ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedUser.ID);
        }
        
        /// <summary>
        /// Saves the horizontal column layout for the current system and user.
        /// </summary>
        private void ExecuteUpdateHorizontalColumns(object parameter) {
            ColumnsActions.UpdateColumns(HorizontalColumns, ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID, ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedUser.ID);
        }
        
        /// <summary>
        /// Does nothing while jobListDisabled is set. If the user lacks the edit right for the job
        /// list, the login mode is switched to User while the list is shown.
        /// </summary>
        private void ExecuteShowJobList(object parameter) {
            if (jobListDisabled) {
                return;
            }
            if ((ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IUserRightsActions>().CheckEditUserRight(ElvoTor.Types.UserRights.UserRightItemType.JobList, false) == false)) {
                ElvoTor.Context.ProgramContext.Current.LoginMode = ElvoTor.Types.Login.LoginMode.User;
            }
            try {
                PauseKeyDetection();
                LockchartActions.ShowJobList();
            }
            finally {
                ResumeKeyDetection();
                // The login mode is always reset to the start login mode here, whether or not it
                // was changed above.
                ElvoTor.Context.ProgramContext.Current.LoginMode = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IAuthenticationActions>().GetStartLoginMode();
                LockchartController.GiveFocusToLockchartAccesses();
            }
        }
        
        /// <summary>
        /// Opens the report settings for the selected range and keeps the lockchart selection
        /// afterwards. Positions, selected items and item lists are captured before the dialog,
        /// which may change them.
        /// </summary>
        private void ExecuteShowReportSettings(object parameter) {
            try {
                PauseKeyDetection();
                int firstVerticalPos = LockchartController.FirstVerticalItemYPos;
                int lastVerticalPos = LockchartController.LastVerticalItemYPos;
                int firstHorizontalPos = LockchartController.FirstHorizontalItemXPos;
                int lastHorizontalPos = LockchartController.LastHorizontalItemXPos;
                object selectedHorizontalItem = LockchartController.SelectedLockchartHorizontalItem;
                object selectedVerticalItem = LockchartController.SelectedLockchartVerticalItem;
                System.Collections.ObjectModel.ObservableCollection<object> horizontalItems = LockchartController.HorizontalItems;
                System.Collections.ObjectModel.ObservableCollection<object> verticalItems = LockchartController.VerticalItems;
                // After the first report, each coordinate is passed one lower. For example, a
                // first vertical position of 3 is passed as 3 the first time and as 2 afterwards.
                // The constructor takes vertical before horizontal, unlike the auto-fill
                // parameter.
                if (reportShown) {
                    ParameterManager.AddParameter(new ElvoTor.Parameters.Lockchart.LockchartReportSelectionParameter((firstVerticalPos - 1), (firstHorizontalPos - 1), (lastVerticalPos - 1), (lastHorizontalPos - 1), horizontalItems, verticalItems));
                }
                else {
                    ParameterManager.AddParameter(new ElvoTor.Parameters.Lockchart.LockchartReportSelectionParameter(firstVerticalPos, firstHorizontalPos, lastVerticalPos, lastHorizontalPos, horizontalItems, verticalItems));
                }
                LockchartActions.ShowReportSettings();
                this.reportShown = true;
                // The selected items captured before the dialog are put back, then the range
                // selection is cleared.
                LockchartController.SelectedLockchartHorizontalItem = selectedHorizontalItem;
                LockchartController.SelectedLockchartVerticalItem = selectedVerticalItem;
                LockchartController.ClearSelection();
            }
            finally {
                ResumeKeyDetection();
                LockchartController.GiveFocusToLockchartAccesses();
            }
        }
        
        /// <summary>
        /// Fills accesses across the selected range through a dialog. In read-only mode only the
        /// Support login mode may go on. A range of a single cell is rejected before detection is
        /// paused.
        /// </summary>
        private void ExecuteAutoFill(object parameter) {
            try {
                if (ElvoTor.Context.ProgramContext.Current.IsReadOnlyMode) {
                    if ((ElvoTor.Context.ProgramContext.Current.LoginMode != ElvoTor.Types.Login.LoginMode.Support)) {
                        MessageDialogManager.ShowReadOnlyMode();
                        return;
                    }
                }
                int firstVerticalPos = LockchartController.FirstVerticalItemYPos;
                int lastVerticalPos = LockchartController.LastVerticalItemYPos;
                int firstHorizontalPos = LockchartController.FirstHorizontalItemXPos;
                int lastHorizontalPos = LockchartController.LastHorizontalItemXPos;
                // Rejects a range whose start and end are the same cell, such as horizontal 4 to 4
                // and vertical 7 to 7; a range with width or height above one passes.
                if ((firstHorizontalPos == lastHorizontalPos) 
                            && (firstVerticalPos == lastVerticalPos)) {
                    MessageDialogManager.ShowInformation(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(44691)]);
                    return;
                }
                PauseKeyDetection();
                System.Collections.ObjectModel.ObservableCollection<object> horizontalItems = LockchartController.HorizontalItems;
                System.Collections.ObjectModel.ObservableCollection<object> verticalItems = LockchartController.VerticalItems;
                // When autoFillPositionsShifted is set, all four coordinates are passed one lower.
                // Here horizontal comes before vertical, and the key edit mode and flip state go
                // along so the dialog can tell the axes apart.
                if (autoFillPositionsShifted) {
                    ParameterManager.AddParameter(new ElvoTor.Parameters.Lockchart.LockchartAutoFillAccessesParameter((firstHorizontalPos - 1), (firstVerticalPos - 1), (lastHorizontalPos - 1), (lastVerticalPos - 1), horizontalItems, verticalItems, EditModeKeys, LockchartController.Flipped));
                }
                else {
                    ParameterManager.AddParameter(new ElvoTor.Parameters.Lockchart.LockchartAutoFillAccessesParameter(firstHorizontalPos, firstVerticalPos, lastHorizontalPos, lastVerticalPos, horizontalItems, verticalItems, EditModeKeys, LockchartController.Flipped));
                }
                ElvoTor.Views.Lockchart.ViewLockchartAutoFill autoFillView = ViewManager.ShowViewDialog<ElvoTor.Views.Lockchart.ViewLockchartAutoFill>(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(44760));
            }
            finally {
                ResumeKeyDetection();
                LockchartController.GiveFocusToLockchartAccesses();
            }
        }
        
        /// <summary>
        /// Toggles whether the top buttons are visible.
        /// </summary>
        private void ExecuteToggleTopButtons(object parameter) {
            TopButtonsVisible = (TopButtonsVisible == false);
        }
        
        /// <summary>
        /// Rebuilds the filtered lists with the current filter settings.
        /// </summary>
        private void ExecuteFilter(object parameter) {
            RefreshFilteredLists();
        }
        
        /// <summary>
        /// Resets the filter target to All before rebuilding, so both keys and cylinders are shown
        /// again.
        /// </summary>
        private void ExecuteClearFilter(object parameter) {
            SelectedFilterTarget = ElvoTor.Types.Lockchart.SelectionKeyCylinderType.All;
            RefreshFilteredLists();
        }
        
        /// <summary>
        /// Both detection timers are one-shot with a one-second interval and are restarted only at
        /// the end of their own handlers. The next poll therefore starts one second after the last
        /// one finished, and polls on one timer never overlap.
        /// </summary>
        private void InitializeTimers() {
            keyTimer = new System.Timers.Timer();
            keyTimer.Interval = 1000D;
            keyTimer.AutoReset = false;
            keyTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.KeyTimerElapsed);
            systemKeyTimer = new System.Timers.Timer();
            systemKeyTimer.Interval = 1000D;
            systemKeyTimer.AutoReset = false;
            systemKeyTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.SystemKeyTimerElapsed);
            // The blink timer, also one-shot, ends the blinking of the edit mode after five seconds.
            blinkTimer = new System.Timers.Timer();
            blinkTimer.Interval = 5000D;
            blinkTimer.AutoReset = false;
            blinkTimer.Elapsed += (sender, e) => BlinkingEditMode = false;
        }
        
        /// <summary>
        /// Polls for the C-key. When it is inserted, asks WPF to re-check the CanExecute state of
        /// all commands on the UI thread; any other status changes nothing.
        /// </summary>
        private void SystemKeyTimerElapsed(object sender, System.Timers.ElapsedEventArgs e) {
            try {
                if ((KeyDetector.DetectCKeySynchronous().Status != ElvoTor.Types.Keys.KeyDetectorStatus.KeyInserted)) {
                    return;
                }
                System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(System.Windows.Input.CommandManager.InvalidateRequerySuggested));
            }
            finally {
                // Re-arms only while detection is not paused, so a pause that comes in during a
                // poll is not undone here.
                if (((keyDetectionPaused == false) 
                            && (systemKeyTimer != null))) {
                    systemKeyTimer.Start();
                }
            }
        }
        
        /// <summary>
        /// Polls the key port and reacts only when the status differs from the last one seen,
        /// tracked in lastKeyStatus. Insertions and changes may program the key automatically,
        /// select it and sync its time. Removals and failed detections release the key that was
        /// being edited. Polling is skipped while a key is being programmed automatically.
        /// </summary>
        private void KeyTimerElapsed(object sender, System.Timers.ElapsedEventArgs e) {
            
            ElvoTor.Utils.Keys.KeyDetectorResult detection;
            try {
                if (ElvoTor.Context.ProgramContext.Current.Lockchart.ProgrammingDynamicKeyAutomatically) {
                    return;
                }
                detection = KeyDetector.DetectSynchronous();
                switch (detection.Status) {
                    case ElvoTor.Types.Keys.KeyDetectorStatus.KeyInserted:
                        if (ElvoTor.Context.ProgramContext.Current.Lockchart.ProgrammingDynamicKeyAutomatically) {
                            return;
                        }
                        // The same status on back-to-back polls is ignored, so each insertion is
                        // handled once.
                        if ((lastKeyStatus == ElvoTor.Types.Keys.KeyDetectorStatus.KeyInserted)) {
                            return;
                        }
                        lastKeyStatus = ElvoTor.Types.Keys.KeyDetectorStatus.KeyInserted;
                        // The key is programmed automatically only until insertedKeyProgrammed is
                        // set; removal or no detection clears it for the next key.
                        if ((insertedKeyProgrammed == false)) {
                            ApplyDynamicKeyChangesAutomatically(detection.CurrentKey);
                        }
                        // Invoke blocks until the selection has finished on the UI thread, so the
                        // steps below see the selected key.
                        System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() => SelectScannedKey(detection.PreviousKey, detection.CurrentKey)));
                        // Time sync and refresh on insertion run only after some change, removal,
                        // no-detection or invalid status has been seen, and never on a first
                        // insertion that had none.
                        if ((keyChangeSeen == false)) {
                            return;
                        }
                        if (ElvoTor.Context.ProgramContext.Current.IsReadOnlyMode) {
                            return;
                        }
                        SynchronizeKeyTime();
                        System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(RefreshLockchart));
                        break;
                    // A swapped key is handled like an insertion, but first the previous key is
                    // released and keyChangeSeen is set, so time sync runs without that check.
                    case ElvoTor.Types.Keys.KeyDetectorStatus.KeyChanged:
                        if ((lastKeyStatus == ElvoTor.Types.Keys.KeyDetectorStatus.KeyChanged)) {
                            return;
                        }
                        lastKeyStatus = ElvoTor.Types.Keys.KeyDetectorStatus.KeyChanged;
                        this.keyChangeSeen = true;
                        ReleaseKeyBeingEdited(detection.PreviousKey);
                        if ((insertedKeyProgrammed == false)) {
                            ApplyDynamicKeyChangesAutomatically(detection.CurrentKey);
                        }
                        System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() => SelectScannedKey(detection.PreviousKey, detection.CurrentKey)));
                        if (ElvoTor.Context.ProgramContext.Current.IsReadOnlyMode) {
                            return;
                        }
                        SynchronizeKeyTime();
                        System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(RefreshLockchart));
                        break;
                    // Removal makes the next inserted key eligible for automatic programming again
                    // and stops the edit mode blinking.
                    case ElvoTor.Types.Keys.KeyDetectorStatus.KeyRemoved:
                        if ((lastKeyStatus == ElvoTor.Types.Keys.KeyDetectorStatus.KeyRemoved)) {
                            return;
                        }
                        keyChangeSeen = true;
                        this.insertedKeyProgrammed = false;
                        lastKeyStatus = ElvoTor.Types.Keys.KeyDetectorStatus.KeyRemoved;
                        ReleaseKeyBeingEdited(detection.PreviousKey);
                        System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(StopBlinkingAndRefresh));
                        break;
                    // keyChangeSeen is set before the duplicate check, so it is set on every poll
                    // with this status.
                    case ElvoTor.Types.Keys.KeyDetectorStatus.KeyNotDetected:
                        this.keyChangeSeen = true;
                        if ((lastKeyStatus == ElvoTor.Types.Keys.KeyDetectorStatus.KeyNotDetected)) {
                            return;
                        }
                        this.insertedKeyProgrammed = false;
                        lastKeyStatus = ElvoTor.Types.Keys.KeyDetectorStatus.KeyNotDetected;
                        ReleaseKeyBeingEdited(detection.PreviousKey);
                        System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(RefreshLockchart));
                        break;
                    case ElvoTor.Types.Keys.KeyDetectorStatus.KeyNotValid:
                        this.keyChangeSeen = true;
                        if ((lastKeyStatus == ElvoTor.Types.Keys.KeyDetectorStatus.KeyNotValid)) {
                            return;
                        }
                        lastKeyStatus = ElvoTor.Types.Keys.KeyDetectorStatus.KeyNotValid;
                        ReleaseKeyBeingEdited(detection.PreviousKey);
                        System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(RefreshLockchart));
                        break;
                    // Only records the status. A later KeyInserted then no longer counts as a
                    // repeat and is handled again.
                    case ElvoTor.Types.Keys.KeyDetectorStatus.KeyNotChanged:
                        lastKeyStatus = ElvoTor.Types.Keys.KeyDetectorStatus.KeyNotChanged;
                        break;
                }
            }
            finally {
                // Same re-arm rule as for the system key timer: no restart while paused.
                if (((keyDetectionPaused == false) 
                            && (keyTimer != null))) {
                    keyTimer.Start();
                }
            }
        }
        
        /// <summary>
        /// The flag is set before the timers are stopped, so a handler already running sees it in
        /// its finally block and does not start its timer again.
        /// </summary>
        private void PauseKeyDetection() {
            this.keyDetectionPaused = true;
            if ((keyTimer != null)) {
                keyTimer.Enabled = false;
            }
            if ((systemKeyTimer != null)) {
                systemKeyTimer.Enabled = false;
            }
        }
        
        /// <summary>
        /// Clears the flag and enables both timers, so each waits a full interval before its next
        /// poll.
        /// </summary>
        private void ResumeKeyDetection() {
            this.keyDetectionPaused = false;
            if ((keyTimer != null)) {
                keyTimer.Enabled = true;
            }
            if ((systemKeyTimer != null)) {
                systemKeyTimer.Enabled = true;
            }
        }
        
        /// <summary>
        /// Has no body; calling it has no effect.
        /// </summary>
        private void NoOperation() {
        }
    }
}
