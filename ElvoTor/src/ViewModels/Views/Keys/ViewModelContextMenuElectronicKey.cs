/*
 * Drives the context menu opened for one electronic key in a key list. DeferredConstructor reads
 * the ShowContextMenuParameter from ParameterManager, takes the key adapter and its underlying
 * ElectronicKey, works out ScheduleEnabled, builds the commands and shows the close button. Each
 * menu entry is an ICommand whose CanExecute predicate mostly checks that the key is in Functional
 * programming mode and has a suitable device type or status. The Execute handlers repeat those
 * checks, refuse to act in read-only mode, then hand the work to IElectronicKeyActions, report
 * managers or a menu change. Most handlers first push a parameter object into ParameterManager and
 * then call a Show method that reads it, so that order must be kept.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Managers;
using ElvoTor.Managers.Fragments.Interfaces;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Parameters.ContextMenu;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Parameters.Keys;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Fragments;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Login;
using ElvoTor.Types.UserRights;
using ElvoTor.UIModel.PersonKeyCylinder;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// The user-right properties below are not cached: each read asks IUserRightsActions again, so
    /// bindings see the rights in force when they are evaluated.
    /// </summary>
    public class ViewModelContextMenuElectronicKey : ViewModelBase
    {
        #region Privates
        /// <summary>
        /// Filled on first use by the CLIQAPIActions property and reused after that.
        /// </summary>
        private ICLIQAPIActions cliqApiActions;
        
        private CLIQAPICOptions cliqApiOptions;
        /// <summary>
        /// Set from the adapter in __Initialize and replaced by a freshly loaded copy after the
        /// validity card runs; every CanExecute and Execute handler reads it.
        /// </summary>
        private ElectronicKey electronicKey;
        /// <summary>
        /// Handed to the sync-time, validity and schedule cards instead of the raw key; it is
        /// rebuilt together with the key in ExecuteKeyValidity.
        /// </summary>
        private KeyListItemElectronicKeyAdapter keyListItemElectronicKeyAdapter;
        #endregion
        
        #region Commands
        private ICommand showCardCommand;
        
        private ICommand editHandoutCommand;

        private ICommand handoutCommand;
        
        private ICommand handinCommand;

        private ICommand viewEventLogsCommand;

        private ICommand markAsLostCommand;

        private ICommand markAsBrokenCommand;

        private ICommand returnToSystemCommand;

        private ICommand reprintReceiptsHandOutCommand;

        private ICommand reprintReceiptsHandInCommand;

        private ICommand viewAccessReportCommand;

        private ICommand readAuditTrailCommand;

        private ICommand keyValidityCommand;

        private ICommand removeDynamicAccessCommand;

        private ICommand viewAuditTrailCommand;

        private ICommand keyScheduleCommand;

        private ICommand syncSystemTimeCommand;

        private ICommand switchAuditTrailCommand;

        private ICommand copyKeyCommand;

        private ICommand showRevalidationSettingsCommand;
        
        /// <summary>
        /// Starts as true only until __Initialize recalculates it through UpdateScheduleEnabled.
        /// </summary>
        private bool scheduleEnabled = true;
        #endregion

        #region Constructor
        /// <summary>
        /// All setup happens in DeferredConstructor, so a new instance has no key and no commands
        /// until that has run.
        /// </summary>
        public ViewModelContextMenuElectronicKey()
        {
            
        }
        #endregion

        #region DeferredConstructor
        /// <summary>
        /// __Initialize must come first because it sets ElectronicKey, which UpdateScheduleEnabled
        /// and every CanExecute predicate dereference; a predicate evaluated before that would hit
        /// a null key.
        /// </summary>
        public override void DeferredConstructor()
        {
            __Initialize();
            
            __InitCommands();
            __InitView();
        }
        #endregion

        #region Dispose
        public override void Dispose()
        {
            
        }
        #endregion

        #region Properties
        /// <summary>
        /// The setter raises no change notification, so bindings are not told when
        /// ExecuteKeyValidity swaps in a reloaded key.
        /// </summary>
        public ElectronicKey ElectronicKey
        {
            get { return electronicKey; }
            set
            {
                 electronicKey = value;
            }
        }

        /// <summary>
        /// These getters pass false as the second argument, while the Execute handlers pass true
        /// for the same kind of check.
        /// </summary>
        public bool ValidityEnabled
        {
            get { return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.Validity, false); }
        }

        public bool KeyLostEnabled
        {
            get { return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.KeyLost, false); }
        }

        public bool KeyBrokenEnabled
        {
            get { return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.KeyBroken, false); }
        }

        public bool KeyViewAuditTrailEnabled
        {
            get { return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.KeyAuditTrail, false); }
        }

        public bool KeyEventsEnabled
        {
            get { return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.KeyEvent, false); }
        }

        public bool PrintKeyReportEnabled
        {
            get { return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.PrintKeyReport, false); }
        }

        public bool HandInOutUserKeyEnabled
        {
            get { return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.HandInOutUserKey, false); }
        }

        /// <summary>
        /// Unlike the other properties, this one raises Changed, so the schedule menu entry updates
        /// whenever UpdateScheduleEnabled runs.
        /// </summary>
        public bool ScheduleEnabled
        {
            get { return scheduleEnabled; }
            set
            {
                 scheduleEnabled = value;
                 Changed("ScheduleEnabled");
            }
        }

        /// <summary>
        /// Needs the key audit trail right and a device type other than NormalKey. A NormalKey
        /// gives false even when the right is granted, and any other device type with the right
        /// gives true.
        /// </summary>
        public bool SwitchAuditTrailEnabled
        {
            get
            {
                if (KeyViewAuditTrailEnabled == false)
                {
                    return false;
                }

                if (ElectronicKey.DeviceType == KeyDeviceType.NormalKey)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// The setter raises no change notification, like the ElectronicKey setter.
        /// </summary>
        public KeyListItemElectronicKeyAdapter KeyListItemElectronicKeyAdapter
        {
            get { return keyListItemElectronicKeyAdapter; }
            set
            {
                 keyListItemElectronicKeyAdapter = value;
            }
        }

        /// <summary>
        /// Resolves the service once and caches it in cliqApiActions for later reads.
        /// </summary>
        private ICLIQAPIActions CLIQAPIActions
        {
            get { 
                    if (cliqApiActions == null)
                    {
                        cliqApiActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();
                    }
                return cliqApiActions; 
            }
        }

        /// <summary>
        /// Only PersonStatus.Inactive counts; any other holder status returns false. It reads
        /// KeyHolder directly, so the key needs a holder object.
        /// </summary>
        private bool IsKeyHolderInactive()
        {
            if (ElectronicKey.KeyHolder.Status == PersonStatus.Inactive)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Makes the close button of the context menu visible.
        /// </summary>
        private void __InitView()
        {
            CloseVisible = true;
        }
        #endregion

        #region Relay Commands
        /// <summary>
        /// Each command property has a private setter and is assigned once in __InitCommands, so
        /// views can only read it.
        /// </summary>
        public ICommand ShowCardCommand
        {
            get
            {
                return showCardCommand;
            }
            private set
            {
                showCardCommand = value;
            }
        }

        public ICommand EditHandoutCommand
        {
            get
            {
                return editHandoutCommand;
            }
            private set
            {
                editHandoutCommand = value;
            }
        }

        public ICommand HandoutCommand
        {
            get
            {
                return handoutCommand;
            }
            private set
            {
                handoutCommand = value;
            }
        }

        public ICommand HandinCommand
        {
            get
            {
                return handinCommand;
            }
            private set
            {
                handinCommand = value;
            }
        }

        public ICommand ViewEventLogsCommand
        {
            get
            {
                return viewEventLogsCommand;
            }
            private set
            {
                viewEventLogsCommand = value;
            }
        }

        public ICommand MarkAsLostCommand
        {
            get
            {
                return markAsLostCommand;
            }
            private set
            {
                markAsLostCommand = value;
            }
        }

        public ICommand MarkAsBrokenCommand
        {
            get
            {
                return markAsBrokenCommand;
            }
            private set
            {
                markAsBrokenCommand = value;
            }
        }

        public ICommand ReturnToSystemCommand
        {
            get
            {
                return returnToSystemCommand;
            }
            private set
            {
                returnToSystemCommand = value;
            }
        }

        public ICommand ReprintReceiptsHandOutCommand
        {
            get
            {
                return reprintReceiptsHandOutCommand;
            }
            private set
            {
                reprintReceiptsHandOutCommand = value;
            }
        }

        public ICommand ReprintReceiptsHandInCommand
        {
            get
            {
                return reprintReceiptsHandInCommand;
            }
            private set
            {
                reprintReceiptsHandInCommand = value;
            }
        }

        public ICommand ViewAccessReportCommand
        {
            get
            {
                return viewAccessReportCommand;
            }
            private set
            {
                viewAccessReportCommand = value;
            }
        }

        public ICommand ReadAuditTrailCommand
        {
            get
            {
                return readAuditTrailCommand;
            }
            private set
            {
                readAuditTrailCommand = value;
            }
        }

        public ICommand KeyValidityCommand
        {
            get
            {
                return keyValidityCommand;
            }
            private set
            {
                keyValidityCommand = value;
            }
        }

        public ICommand RemoveDynamicAccessCommand
        {
            get
            {
                return removeDynamicAccessCommand;
            }
            private set
            {
                removeDynamicAccessCommand = value;
            }
        }

        public ICommand ViewAuditTrailCommand
        {
            get
            {
                return viewAuditTrailCommand;
            }
            private set
            {
                viewAuditTrailCommand = value;
            }
        }

        public ICommand KeyScheduleCommand
        {
            get
            {
                return keyScheduleCommand;
            }
            private set
            {
                keyScheduleCommand = value;
            }
        }

        public ICommand SyncSystemTimeCommand
        {
            get
            {
                return syncSystemTimeCommand;
            }
            private set
            {
                syncSystemTimeCommand = value;
            }
        }

        public ICommand SwitchAuditTrailCommand
        {
            get
            {
                return switchAuditTrailCommand;
            }
            private set
            {
                switchAuditTrailCommand = value;
            }
        }

        public ICommand CopyKeyCommand
        {
            get
            {
                return copyKeyCommand;
            }
            private set
            {
                copyKeyCommand = value;
            }
        }

        public ICommand ShowRevalidationSettingsCommand
        {
            get
            {
                return showRevalidationSettingsCommand;
            }
            private set
            {
                showRevalidationSettingsCommand = value;
            }
        }

        private void __InitCommands()
        {
            // Built with this view's ViewID so the close command closes this particular context
            // menu.
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);

            // This is its own command class, not a RelayCommand, and needs no handler in this
            // class.
            ShowCardCommand = new ShowCardCommand();

            HandoutCommand = new RelayCommand(ExecuteHandout, CanExecuteHandout);
            EditHandoutCommand = new RelayCommand(ExecuteEditHandout, CanExecuteEditHandout);
            HandinCommand = new RelayCommand(ExecuteHandin, CanExecuteHandin);
            SyncSystemTimeCommand = new RelayCommand(ExecuteSyncSystemTime, CanExecuteSyncSystemTime);
            ReadAuditTrailCommand = new RelayCommand(ExecuteReadAuditTrail, CanExecuteReadAuditTrail);

            // These commands pass null as the predicate, so whether they can run depends on how
            // RelayCommand treats a missing predicate and on the checks inside their handlers.
            ViewEventLogsCommand = new RelayCommand(ExecuteViewEventLogs, null);
            MarkAsLostCommand = new RelayCommand(ExecuteMarkAsLost, null);
            MarkAsBrokenCommand = new RelayCommand(ExecuteMarkAsBroken, null);
            ReturnToSystemCommand = new RelayCommand(ExecuteReturnToSystem, null);
            ReprintReceiptsHandOutCommand = new RelayCommand(ExecuteReprintReceiptsHandOut, null);
            ReprintReceiptsHandInCommand = new RelayCommand(ExecuteReprintReceiptsHandIn, null);
            ViewAccessReportCommand = new RelayCommand(ExecuteViewAccessReport, null);
            KeyValidityCommand = new RelayCommand(ExecuteKeyValidity, CanExecuteKeyValidity);
            RemoveDynamicAccessCommand = new RelayCommand(ExecuteRemoveDynamicAccess, CanExecuteRemoveDynamicAccess);
            ViewAuditTrailCommand = new RelayCommand(ExecuteViewAuditTrail, CanExecuteViewAuditTrail);
            KeyScheduleCommand = new RelayCommand(ExecuteKeySchedule, CanExecuteKeySchedule);
            SwitchAuditTrailCommand = new RelayCommand(ExecuteSwitchAuditTrail, null);
            CopyKeyCommand = new RelayCommand(ExecuteCopyKey, CanExecuteCopyKey);
            ShowRevalidationSettingsCommand = new RelayCommand(ExecuteShowRevalidationSettings, CanExecuteShowRevalidationSettings);
        }
        #endregion

        #region Execute Commands
        // Copy key
        private bool CanExecuteCopyKey(object parameter)
        {
            // Only keys in Functional programming mode can be copied.
            if(ElectronicKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The copy action is expected to leave a CopyKeyAccessesSelectedParameter and a
        /// SelectedBrokenLostKeyParameter in ParameterManager. If either one is missing, the
        /// handler stops after the copy and does not go on to hand-out.
        /// </summary>
        private void ExecuteCopyKey(object parameter)
        {
            if(ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }
            // Copy key
            bool lcopied = ServiceLocator.Current.GetService<IElectronicKeyActions>().CopyElectronicKey(ElectronicKey);

            // Guarding the existence of each parameter first keeps GetParameter from being called
            // for one that is not there.
            if(!ParameterManager.ExistsParameter<CopyKeyAccessesSelectedParameter>())
            {
                return;
            }

            if(!ParameterManager.ExistsParameter<SelectedBrokenLostKeyParameter>())
            {
                return;
            }
            SelectedBrokenLostKeyParameter newKey = ParameterManager.GetParameter<SelectedBrokenLostKeyParameter>();

            // When HandOutKey is set, the newly created key is handed out straight away. The UI
            // source is always KeyListContextOptions here, whereas ExecuteHandout picks it from
            // the current fragment.
            if(ParameterManager.GetParameter<CopyKeyAccessesSelectedParameter>().HandOutKey == true)
            {
                ViewManager.CloseView(ViewID);

                // Hand-out the key
                ParameterManager.AddParameter(new SetupHandOutParameter(HandOutOperation.New, HandOutUISource.KeyListContextOptions, newKey.ElectronicKey));
                // This is the same LanguageManager entry, LT490, that ExecuteHandout and
                // ExecuteEditHandout pass to the menu change.
                new ChangeMenuCommand().Execute(LanguageManager["LT490"]);
            }
        }

        // AuditTrail Switch
        private void ExecuteSwitchAuditTrail(object parameter)
        {
            // The parameter must be in ParameterManager before the card is shown, because
            // ShowSwitchAuditTrailCard reads it; the second constructor argument is left null.
            ParameterManager.AddParameter(new SetupSwitchKeyAuditTrailParameter(ElectronicKey, null));
            ServiceLocator.Current.GetService<IElectronicKeyActions>().ShowSwitchAuditTrailCard();
        }

        // Hand-out
        private bool CanExecuteHandout(object parameter)
        {
            // Hand-out needs a key that is InStock and in Functional mode; a HandedOut or
            // non-functional key returns false.
            if(ElectronicKey.Status != KeyStatus.InStock)
            {
                return false;
            }

            if(ElectronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The checks run in a fixed order: user right (passing true), then the CanExecute rules
        /// again because Execute can be called without CanExecute, then read-only mode. Only after
        /// all of them pass is the menu closed and hand-out started.
        /// </summary>
        private void ExecuteHandout(object parameter)
        {
            // Check CLIQ hand-in/out user right
            if(ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.HandInOutUserKey, true) == false)
            {
                return;
            }

            if(CanExecuteHandout(parameter) == false)
            {
                return;
            }

            if(ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            // The context menu is closed before the menu change, so the hand-out screen does not
            // open underneath it.
            ViewManager.CloseView(ViewID);

            // The UI source records whether the menu was opened from the lock chart in the "Main"
            // slot or from the key list.
            if(ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType == FragmentType.Lockchart)
            {
                // Hand-out the key
                ParameterManager.AddParameter(new SetupHandOutParameter(HandOutOperation.New, HandOutUISource.LockchartKeyListContextOptions, ElectronicKey));
            }
            else
            {
                // Hand-out the key
                ParameterManager.AddParameter(new SetupHandOutParameter(HandOutOperation.New, HandOutUISource.KeyListContextOptions, ElectronicKey));
            }
            new ChangeMenuCommand().Execute(LanguageManager["LT490"]);
            // Recomputed here so the schedule entry reflects the key's state after the menu
            // change.
            UpdateScheduleEnabled();
        }

        // Edit hand-out
        private bool CanExecuteEditHandout(object parameter)
        {
            // Editing a hand-out needs a HandedOut, Functional key with a positive IDHandOut; for
            // example, IDHandOut 0 returns false even if status and mode match.
            if(ElectronicKey.Status != KeyStatus.HandedOut)
            {
                return false;
            }

            if(ElectronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
            {
                return false;
            }

            if(ElectronicKey.IDHandOut <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Follows the same sequence as ExecuteHandout but creates the hand-out parameter with
        /// HandOutOperation.Edit.
        /// </summary>
        private void ExecuteEditHandout(object parameter)
        {
            // Check CLIQ hand-in/out user right
            if(ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.HandInOutUserKey, true) == false)
            {
                return;
            }

            if(CanExecuteEditHandout(parameter) == false)
            {
                return;
            }

            if(ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            ViewManager.CloseView(ViewID);

            if(ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType == FragmentType.Lockchart)
            {
                // Hand-out the key
                ParameterManager.AddParameter(new SetupHandOutParameter(HandOutOperation.Edit, HandOutUISource.LockchartKeyListContextOptions, ElectronicKey));
            }
            else
            {
                // Hand-out the key
                ParameterManager.AddParameter(new SetupHandOutParameter(HandOutOperation.Edit, HandOutUISource.KeyListContextOptions, ElectronicKey));
            }
            new ChangeMenuCommand().Execute(LanguageManager["LT490"]);
            UpdateScheduleEnabled();
        }

        // Hand-in
        private bool CanExecuteHandin(object parameter)
        {
            // Hand-in needs a HandedOut key in Functional mode.
            if(ElectronicKey.Status != KeyStatus.HandedOut)
            {
                return false;
            }

            if(ElectronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same gate order as hand-out, with one more step: a key whose holder is inactive is
        /// refused with an information message before the menu closes.
        /// </summary>
        private void ExecuteHandin(object parameter)
        {
            // Check CLIQ hand-in/out user right
            if(ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.HandInOutUserKey, true) == false)
            {
                return;
            }

            if(CanExecuteHandin(parameter) == false)
            {
                return;
            }

            if(ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            if(IsKeyHolderInactive())
            {
                // The message text comes from the LanguageManager entry indexed 47197.
                MessageDialogManager.ShowInformation(LanguageManager[47197]);
                return;
            }

            ViewManager.CloseView(ViewID);

            // As with hand-out, the UI source depends on whether the "Main" slot currently shows
            // the lock chart.
            if(ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType == FragmentType.Lockchart)
            {
                // Hand-in the key
                ParameterManager.AddParameter(new SetupHandInParameter(HandInUISource.LockchartKeyListContextOptions, ElectronicKey));
            }
            else
            {
                // Hand-in the key
                ParameterManager.AddParameter(new SetupHandInParameter(HandInUISource.KeyListContextOptions, ElectronicKey));
            }
            // Hand-in uses entry LT499 for the menu change, not the LT490 entry used by both
            // hand-out paths.
            new ChangeMenuCommand().Execute(LanguageManager["LT499"]);
            UpdateScheduleEnabled();
        }

        // Sync system time
        private bool CanExecuteSyncSystemTime(object parameter)
        {
            // Time sync is offered only for Functional Quartz or Dynamic keys; NormalKey and every
            // other device type return false.
            if(ElectronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
            {
                return false;
            }

            if(ElectronicKey.DeviceType != KeyDeviceType.QuartzKey && ElectronicKey.DeviceType != KeyDeviceType.DynamicKey)
            {
                return false;
            }
            return true;
        }

        private void ExecuteSyncSystemTime(object parameter)
        {
            if(CanExecuteSyncSystemTime(parameter) == false)
            {
                return;
            }

            if(ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }
            // The sync card receives the list adapter rather than the key itself, and
            // ShowKeySyncTimeCard reads it from ParameterManager.
            ParameterManager.AddParameter(new ShowKeySyncTimeCardParameter(KeyListItemElectronicKeyAdapter));
            ServiceLocator.Current.GetService<IElectronicKeyActions>().ShowKeySyncTimeCard();
        }

        // Read Audit Trail
        private bool CanExecuteReadAuditTrail(object parameter)
        {
            // Uses the same mode and device-type rule as time sync.
            if(ElectronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
            {
                return false;
            }

            if(ElectronicKey.DeviceType != KeyDeviceType.QuartzKey && ElectronicKey.DeviceType != KeyDeviceType.DynamicKey)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reading the audit trail calls the action directly with the key, with no parameter
        /// hand-off.
        /// </summary>
        private void ExecuteReadAuditTrail(object parameter)
        {
            if(CanExecuteReadAuditTrail(parameter) == false)
            {
                return;
            }

            if(ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }
            ServiceLocator.Current.GetService<IElectronicKeyActions>().ReadAuditTrail(ElectronicKey);
        }

        // Events
        private void ExecuteViewEventLogs(object parameter)
        {
            // Check CLIQ key events user right
            if(ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.KeyEvent, true) == false)
            {
                return;
            }
            ServiceLocator.Current.GetService<IElectronicKeyActions>().ShowEventLogsCard(ElectronicKey);
        }

        // MarkAsLost
        private void ExecuteMarkAsLost(object parameter)
        {
            if(ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }
            // A ProgrammingKeyMessage(true) goes to Process before the action and a
            // ProgrammingKeyMessage(false) goes to Send after it. The closing message is sent only
            // when the action returns normally.
            MessageManager.Process(new ProgrammingKeyMessage(true));
            // The second argument of MarkKeyAsLost is passed as null here.
            ServiceLocator.Current.GetService<IElectronicKeyActions>().MarkKeyAsLost(ElectronicKey, null);
            UpdateScheduleEnabled();
            MessageManager.Send(new ProgrammingKeyMessage(false));
        }

        // MarkAsBroken
        private void ExecuteMarkAsBroken(object parameter)
        {
            if(ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }
            // Uses the same message bracketing as ExecuteMarkAsLost around the broken-key action.
            MessageManager.Process(new ProgrammingKeyMessage(true));
            ServiceLocator.Current.GetService<IElectronicKeyActions>().MarkKeyAsBroken(ElectronicKey);
            UpdateScheduleEnabled();
            MessageManager.Send(new ProgrammingKeyMessage(false));
        }

        // ReturnToSystem
        private void ExecuteReturnToSystem(object parameter)
        {
            if(ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }
            // Uses the same message bracketing around returning the key to the system, then
            // refreshes ScheduleEnabled.
            MessageManager.Process(new ProgrammingKeyMessage(true));
            ServiceLocator.Current.GetService<IElectronicKeyActions>().ReturnToSystem(ElectronicKey);
            UpdateScheduleEnabled();
            MessageManager.Send(new ProgrammingKeyMessage(false));
        }

        // ReprintReceiptsHandOut
        private void ExecuteReprintReceiptsHandOut(object parameter)
        {

            // The report takes parallel collections, so a single hand-out and its matching key
            // item are wrapped in one-element lists.
            ObservableCollection<HandOut> list_HandOuts = new ObservableCollection<HandOut>();
            ObservableCollection<PersonKeyItem> list_PersonKeyItems = new ObservableCollection<PersonKeyItem>();

            PersonKeyItem item = new PersonKeyItem
            {
                IDKey = ElectronicKey.ID,
                ItemType = KeyListItemType.ElectronicKey,
                KeyName = ElectronicKey.Name,
                KeyMarking = ElectronicKey.Marking,
                KeyAltMarking = ElectronicKey.AltMarking
            };

            // This reads ElectronicKey.HandOut without a check, unlike the hand-in receipt path
            // below.
            list_HandOuts.Add(ElectronicKey.HandOut);
            list_PersonKeyItems.Add(item);

            // The key holder is passed as the person for the receipt, and the remaining three
            // arguments are left null.
            ServiceLocator.Current.GetService<IReportManager>().GenerateHandOutReport(list_HandOuts, list_PersonKeyItems, ElectronicKey.KeyHolder, null, null, null);
        }

        // ReprintReceiptsHandIn
        private void ExecuteReprintReceiptsHandIn(object parameter)
        {
            // With no hand-out on the key, there is nothing to reprint and the handler returns
            // silently.
            if(ElectronicKey.HandOut == null)
            {
                return;
            }
            // The person is looked up by system ID and the hand-out's person ID, not taken from
            // KeyHolder as the hand-out receipt does.
            Person person = ServiceLocator.Current.GetService<IPersonsService>().GetPersonByID(ElectronicKey.IDSystem, ElectronicKey.HandOut.IDPerson);

            ObservableCollection<DataModel.HandIn> list_HandIns = new ObservableCollection<DataModel.HandIn>();
            ObservableCollection<PersonKeyItem> list_PersonCylinderItems = new ObservableCollection<PersonKeyItem>();
            
            PersonKeyItem item = new PersonKeyItem
            {
                IDKey = ElectronicKey.ID,
                ItemType = KeyListItemType.ElectronicKey,
                KeyName = ElectronicKey.Name,
                KeyMarking = ElectronicKey.Marking,
                KeyAltMarking = ElectronicKey.AltMarking
            };

            // The hand-in record is the one attached to the key's current hand-out.
            list_HandIns.Add(ElectronicKey.HandOut.HandIn);
            list_PersonCylinderItems.Add(item);
            ServiceLocator.Current.GetService<IReportManager>().GenerateHandInReport(list_HandIns, list_PersonCylinderItems, person);
        }

        // View Access Report
        private void ExecuteViewAccessReport(object parameter)
        {
            // Shows the report of the cylinders this key can access; it has no right or read-only
            // check here.
            ServiceLocator.Current.GetService<IElectronicKeyActions>().ShowKeyAccessCylinderListReport(ElectronicKey);
        }

        // Validity
        private bool CanExecuteKeyValidity(object parameter)
        {
            // Validity is the only predicate here that also accepts NormalKey, alongside Quartz
            // and Dynamic keys, all in Functional mode.
            if(ElectronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
            {
                return false;
            }

            if(ElectronicKey.DeviceType != KeyDeviceType.QuartzKey && ElectronicKey.DeviceType != KeyDeviceType.DynamicKey && ElectronicKey.DeviceType != KeyDeviceType.NormalKey)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The card is shown first, and the key is then reloaded by IDSystem and ID with a new
        /// adapter built from it. This lets later commands in the same menu see validity changes
        /// made in the card.
        /// </summary>
        private void ExecuteKeyValidity(object parameter)
        {
            ParameterManager.AddParameter(new ShowKeyValidityCardParameter(KeyListItemElectronicKeyAdapter));
            ServiceLocator.Current.GetService<IElectronicKeyActions>().ShowKeyValidityCard();

            ElectronicKey = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(ElectronicKey.IDSystem, ElectronicKey.ID);
            KeyListItemElectronicKeyAdapter = new KeyListItemElectronicKeyAdapter(ElectronicKey);
            // Validity mode feeds the ScheduleEnabled formula, so it is recomputed from the
            // reloaded key.
            UpdateScheduleEnabled();
        }

        // Remove dynamic access
        private bool CanExecuteRemoveDynamicAccess(object parameter)
        {
            // Removing dynamic access needs a Functional DynamicKey that is InStock or HandedOut;
            // any other status returns false.
            if(ElectronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
            {
                return false;
            }

            if(ElectronicKey.DeviceType != KeyDeviceType.DynamicKey)
            {
                return false;
            }

            if(ElectronicKey.Status != KeyStatus.InStock && ElectronicKey.Status != KeyStatus.HandedOut)
            {
                return false;
            }
            return true;
        }

        private void ExecuteRemoveDynamicAccess(object parameter)
        {
            if(CanExecuteRemoveDynamicAccess(parameter) == false)
            {
                return;
            }

            if(ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            ServiceLocator.Current.GetService<IElectronicKeyActions>().RemoveDynamicAccesses(ElectronicKey);
        }
        
        // Show audit trail
        private bool CanExecuteViewAuditTrail(object parameter)
        {
            if(ElectronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
            {
                return false;
            }

            if(ElectronicKey.DeviceType != KeyDeviceType.QuartzKey && ElectronicKey.DeviceType != KeyDeviceType.DynamicKey)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Read-only mode blocks this only for logins other than Support, so a Support login can
        /// view the audit trail in read-only mode. The CanExecute rules are not checked again here.
        /// </summary>
        private void ExecuteViewAuditTrail(object parameter)
        {
            if(ProgramContext.Current.IsReadOnlyMode)
            {
                if(ProgramContext.Current.LoginMode != LoginMode.Support)
                {
                    MessageDialogManager.ShowReadOnlyMode();
                    return;
                }
            }
            ServiceLocator.Current.GetService<IElectronicKeyActions>().ViewAuditTrail(ElectronicKey);
        }

        // K E Y   S C H E D U L E
        private bool CanExecuteKeySchedule(object parameter)
        {
            // Uses the same Functional plus Quartz or Dynamic rule as the other audit and time
            // commands.
            if(ElectronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
            {
                return false;
            }

            if(ElectronicKey.DeviceType != KeyDeviceType.QuartzKey && ElectronicKey.DeviceType != KeyDeviceType.DynamicKey)
            {
                return false;
            }
            return true;
        }

        private void ExecuteKeySchedule(object parameter)
        {
            // The parameter is pushed first because ShowKeyScheduleCard, reached through
            // ShowKeySchedule, reads it.
            ParameterManager.AddParameter(new ShowKeyScheduleCardParameter(KeyListItemElectronicKeyAdapter));

            // Invoke runs ShowKeySchedule synchronously on the application's UI dispatcher and
            // returns only after it has finished.
            Application.Current.Dispatcher.Invoke(new Action(ShowKeySchedule));
        }

        // Revalidation settings
        private bool CanExecuteShowRevalidationSettings(object parameter)
        {
            // Uses the same Functional plus Quartz or Dynamic rule as the schedule command.
            if(ElectronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
            {
                return false;
            }

            if(ElectronicKey.DeviceType != KeyDeviceType.QuartzKey && ElectronicKey.DeviceType != KeyDeviceType.DynamicKey)
            {
                return false;
            }
            return true;
        }

        private void ExecuteShowRevalidationSettings(object parameter)
        {
            // Unlike the schedule and validity cards, this card receives the ElectronicKey itself
            // rather than the adapter.
            ParameterManager.AddParameter(new ShowRevalidationSettingsParameter(ElectronicKey));
            ServiceLocator.Current.GetService<IElectronicKeyActions>().ShowRevalidationSettings();
        }
        #endregion

        #region
        /// <summary>
        /// Schedule is enabled only when the validity mode is not Never, the status is HandedOut or
        /// InStock, and UseSchedule is true. For example, HandedOut with UseSchedule true and mode
        /// Never gives false, and InStock with any other mode and UseSchedule true gives true.
        /// </summary>
        private void UpdateScheduleEnabled()
        {
            KeyStatus lstatus = ElectronicKey.Status;
            KeyValidityMode lvalidityMode = ElectronicKey.ValidityMode;
            bool luseSchedule = ElectronicKey.UseSchedule;

            // S C H E D U L E
            ScheduleEnabled = ((lvalidityMode == KeyValidityMode.Never) ? false : (lstatus == KeyStatus.HandedOut || lstatus == KeyStatus.InStock)) && luseSchedule;
        }

        private void __Initialize()
        {
            // Assumes the menu was opened with a ShowContextMenuParameter whose Element is a
            // KeyListItemElectronicKeyAdapter; any other element type makes the cast throw
            // InvalidCastException.
            ShowContextMenuParameter lparam = ParameterManager.GetParameter<ShowContextMenuParameter>();
            KeyListItemElectronicKeyAdapter = (KeyListItemElectronicKeyAdapter)lparam.Element;
            // The key must be set before UpdateScheduleEnabled, which reads its status, validity
            // mode and UseSchedule.
            ElectronicKey = KeyListItemElectronicKeyAdapter.UnderlyingElectronicKey;

            // S C H E D U L E
            UpdateScheduleEnabled();
        }

        /// <summary>
        /// Runs on the UI dispatcher through ExecuteKeySchedule and relies on the schedule
        /// parameter already being in ParameterManager.
        /// </summary>
        private void ShowKeySchedule()
        {
            CLIQFirmwareUtils firmwareUtils = new CLIQFirmwareUtils();

            // When no firmware version is recorded for the key, the key must be found inserted in
            // the Key port before the card opens. If that check fails, the method returns without
            // showing the card, and the pushed parameter stays unused.
            if(firmwareUtils.IsFirmwareVersionEmpty(ElectronicKey.FirmwareVersion))
            {
                if(ServiceLocator.Current.GetService<ICLIQAPIActions>().CheckIfElectronicKeyInserted(CLIQAPIPDPort.Key, ElectronicKey, false) == false)
                {
                    return;
                }
            }

            // A key that already has a firmware version reaches this line directly, without the
            // insertion check.
            ServiceLocator.Current.GetService<IElectronicKeyActions>().ShowKeyScheduleCard();
        }
        #endregion
    }
}
