/*
 * Wires the lockchart fragment's toolbar, tree and dialog commands to their handlers and reacts to
 * window-size and job-notification messages. InitializeCommands binds each public ICommand
 * property to an Execute or On handler. Two commands also get a predicate: cylinder edit mode and
 * applying dynamic key changes. Window resizes compare the new width against a language-dependent
 * threshold and set the low-resolution flag in both the program context and this view model. The
 * key and cylinder tree commands toggle every node through the lockchart list services and then
 * refresh the matching list.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.FileFormats.Backup.DataParts.Sections;
using ElvoTor.FileFormats.Types;
using ElvoTor.Managers;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Themes.Utils;
using ElvoTor.Types;
using ElvoTor.Types.Lists;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils;
using ElvoTor.Utils.Commands;
using System.Windows.Input;

using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.Linq;

namespace ElvoTor.ViewModels.Fragments.Lockchart
{
    public partial class ViewModelFragmentLockchart : ViewModelSearchableLockchart<KeyListItemAdapter, CylinderListItemAdapter>
    {
        private ICommand onSplitterMovedCommand;
        public ICommand OnSplitterMovedCommand { get { return onSplitterMovedCommand; } set { onSplitterMovedCommand = value; } }
        private ICommand verticalColumnsChangedCommand;
        public ICommand VerticalColumnsChangedCommand { get { return verticalColumnsChangedCommand; } set { verticalColumnsChangedCommand = value; } }
        private ICommand horizontalColumnsChangedCommand;
        public ICommand HorizontalColumnsChangedCommand { get { return horizontalColumnsChangedCommand; } set { horizontalColumnsChangedCommand = value; } }

        private ICommand expandLegendCommand;
        public ICommand ExpandLegendCommand { get { return expandLegendCommand; } set { expandLegendCommand = value; } }
        private ICommand collapseExpandLegendCommand;
        public ICommand CollapseExpandLegendCommand { get { return collapseExpandLegendCommand; } set { collapseExpandLegendCommand = value; } }

        private ICommand showSelectColumnsViewCommand;
        public ICommand ShowSelectColumnsViewCommand { get { return showSelectColumnsViewCommand; } set { showSelectColumnsViewCommand = value; } }
        private ICommand flipLockchartCommand;
        public ICommand FlipLockchartCommand { get { return flipLockchartCommand; } set { flipLockchartCommand = value; } }
        private ICommand scanKeyCommand;
        public ICommand ScanKeyCommand { get { return scanKeyCommand; } set { scanKeyCommand = value; } }
        private ICommand jobListCommand;
        public ICommand JobListCommand { get { return jobListCommand; } set { jobListCommand = value; } }
        private ICommand showReportCommand;
        public ICommand ShowReportCommand { get { return showReportCommand; } set { showReportCommand = value; } }
        private ICommand autoFillAccessesCommand;
        public ICommand AutoFillAccessesCommand { get { return autoFillAccessesCommand; } set { autoFillAccessesCommand = value; } }

        private ICommand keyEditModeCommand;
        public ICommand KeyEditModeCommand { get { return keyEditModeCommand; } set { keyEditModeCommand = value; } }
        private ICommand cylinderEditModeCommand;
        public ICommand CylinderEditModeCommand { get { return cylinderEditModeCommand; } set { cylinderEditModeCommand = value; } }

        private ICommand openKeyCardCommand;
        public ICommand OpenKeyCardCommand { get { return openKeyCardCommand; } set { openKeyCardCommand = value; } }
        private ICommand openCylinderCardCommand;
        public ICommand OpenCylinderCardCommand { get { return openCylinderCardCommand; } set { openCylinderCardCommand = value; } }

        private ICommand applyDKChangesCommand;
        public ICommand ApplyDKChangesCommand { get { return applyDKChangesCommand; } set { applyDKChangesCommand = value; } }

        private ICommand openCloseKeyNodesCommand;
        public ICommand OpenCloseKeyNodesCommand { get { return openCloseKeyNodesCommand; } private set { openCloseKeyNodesCommand = value; } }
        private ICommand openKeyNodesCommand;
        public ICommand OpenKeyNodesCommand { get { return openKeyNodesCommand; } private set { openKeyNodesCommand = value; } }
        private ICommand closeKeyNodesCommand;
        public ICommand CloseKeyNodesCommand { get { return closeKeyNodesCommand; } private set { closeKeyNodesCommand = value; } }

        private ICommand openCloseCylinderNodesCommand;
        public ICommand OpenCloseCylinderNodesCommand { get { return openCloseCylinderNodesCommand; } private set { openCloseCylinderNodesCommand = value; } }
        private ICommand openCylinderNodesCommand;
        public ICommand OpenCylinderNodesCommand { get { return openCylinderNodesCommand; } private set { openCylinderNodesCommand = value; } }
        private ICommand closeCylinderNodesCommand;
        public ICommand CloseCylinderNodesCommand { get { return closeCylinderNodesCommand; } private set { closeCylinderNodesCommand = value; } }

        private ICommand fixAccessesCommand;
        public ICommand FixAccessesCommand { get { return fixAccessesCommand; } private set { fixAccessesCommand = value; } }

        private ICommand clearTextButtonCommand;
        public ICommand ClearTextButtonCommand { get { return clearTextButtonCommand; } private set { clearTextButtonCommand = value; } }

        private ICommand collapseTopButtonsCommand;
        public ICommand CollapseTopButtonsCommand { get { return collapseTopButtonsCommand; } private set { collapseTopButtonsCommand = value; } }
        private ICommand setFilterCommand;
        public ICommand SetFilterCommand { get { return setFilterCommand; } private set { setFilterCommand = value; } }
        private ICommand resetFilterCommand;
        public ICommand ResetFilterCommand { get { return resetFilterCommand; } private set { resetFilterCommand = value; } }

        /// <summary>
        /// Only acts when the main window sent the message and the "Main" slot currently shows the
        /// lockchart fragment, so resizes seen while another fragment is active leave
        /// IsLowResolution untouched.
        /// </summary>
        private void LockchartManager_MainWindowSizeChanged(ElvoTor.Messages.Windows.MainWindowSizeChangedMessage message)
        {
            if (message.Window is ElvoTor.Views.General.ViewMain)
            {
                if (FragmentManager.GetSlot("Main").CurrentFragment.FragmentType == Types.Fragments.FragmentType.Lockchart)
                {
                    // The threshold starts at MinResolution plus a default offset, and some
                    // languages replace that offset. IDLanguage holds one value, so at most one of
                    // the following checks matches. Example: French gives MinResolution + 450, and
                    // a visible apply-changes button makes it MinResolution + 500.
                    int MinWidth = MainButtonsMinWidth.MinResolution + 375;
                    if (LanguageManager.IDLanguage == ElvoTor.Types.Languages.LanguageID.Spanish_Es)
                    {
                        MinWidth = MainButtonsMinWidth.MinResolution + 620;
                    }
                    if (LanguageManager.IDLanguage == ElvoTor.Types.Languages.LanguageID.French_fr)
                    {
                        MinWidth = MainButtonsMinWidth.MinResolution + 450;
                    }
                    if (LanguageManager.IDLanguage == ElvoTor.Types.Languages.LanguageID.Portuguese_Pt ||
                        LanguageManager.IDLanguage == ElvoTor.Types.Languages.LanguageID.Portuguese_Br_Pt ||
                        LanguageManager.IDLanguage == ElvoTor.Types.Languages.LanguageID.Danish_da)
                    {
                        MinWidth = MainButtonsMinWidth.MinResolution + 660;
                    }
                    if (LanguageManager.IDLanguage == ElvoTor.Types.Languages.LanguageID.Italian_It ||
                        LanguageManager.IDLanguage == ElvoTor.Types.Languages.LanguageID.Dutch_Nl)
                    {
                        MinWidth = MainButtonsMinWidth.MinResolution + 520;
                    }
                    
                    // Applied after the language offset, so the extra 50 is added to whichever
                    // base width was chosen.
                    if (ApplyDKChangesVisible2 || ApplyDKChangesVisible)
                    {
                        MinWidth += 50;
                    }



                    // The comparison is strict, so a width exactly equal to MinWidth counts as
                    // normal resolution. The global context flag and the local property are always
                    // set to the same value.
                    if (message.Size.Width < MinWidth)
                    {
                        ProgramContext.Current.UI.IsLowResolution = true;
                        IsLowResolution = true;
                    }
                    else
                    {
                        ProgramContext.Current.UI.IsLowResolution = false;
                        IsLowResolution = false;
                    }
                    // These notifications are raised on every qualifying resize, whether or not
                    // the flag actually changed.
                    Changed("ButtonsHeaderVisibility");
                    Changed("ApplyDKChangesVisible");
                    Changed("ApplyDKChangesVisible2");


                }
            }


        }

        /// <summary>
        /// Any job-notification refresh message rebuilds the whole lockchart, not just the job
        /// indicators.
        /// </summary>
        private void LockchartManager_JobNotificationChanged(ElvoTor.Messages.Jobs.RefreshJobNotificationsMessage message)
        {
            RefreshLockchart();
        }

        #region Commands

        /// <summary>
        /// Passing null as the second RelayCommand argument supplies no can-execute predicate. Only
        /// CylinderEditModeCommand (CanExecuteWhenDataLoaded) and ApplyDKChangesCommand
        /// (CanExecuteApplyDKChangesCommand) get one.
        /// </summary>
        private void InitializeCommands()
        {
            OnSplitterMovedCommand = new RelayCommand(new Action<object>(ExecuteSaveSplitters), null);
            ExpandLegendCommand = new RelayCommand(new Action<object>(ExecuteExpandHeaderLegend), null);
            CollapseExpandLegendCommand = new RelayCommand(new Action<object>(ExecuteCollapseHeaderLegend), null);
            VerticalColumnsChangedCommand = new RelayCommand(new Action<object>(ExecuteUpdateVerticalColumns), null);
            HorizontalColumnsChangedCommand = new RelayCommand(new Action<object>(ExecuteUpdateHorizontalColumns), null);
            ShowSelectColumnsViewCommand = new RelayCommand(new Action<object>(ExecuteShowListSettings), null);
            FlipLockchartCommand = new RelayCommand(new Action<object>(ExecuteFlip), null);
            ScanKeyCommand = new RelayCommand(new Action<object>(ExecuteSelectKeyBeingEdited), null);
            JobListCommand = new RelayCommand(new Action<object>(ExecuteShowJobList), null);
            ShowReportCommand = new RelayCommand(new Action<object>(ExecuteShowReportSettings), null);
            AutoFillAccessesCommand = new RelayCommand(new Action<object>(ExecuteAutoFill), null);
            KeyEditModeCommand = new RelayCommand(new Action<object>(ExecuteEditKeys), null);
            CylinderEditModeCommand = new RelayCommand(new Action<object>(ExecuteEditCylinders), new Func<object, bool>(CanExecuteWhenDataLoaded));
            OpenKeyCardCommand = new RelayCommand(new Action<object>(ExecuteShowVerticalItemCard), null);
            OpenCylinderCardCommand = new RelayCommand(new Action<object>(ExecuteShowHorizontalItemCard), null);
            ApplyDKChangesCommand = new RelayCommand(new Action<object>(ExecuteProgramKey), new Func<object, bool>(CanExecuteApplyDKChangesCommand));
            OpenCloseKeyNodesCommand = new RelayCommand(new Action<object>(OnOpenCloseKeyNodesCommand), null);
            OpenKeyNodesCommand = new RelayCommand(new Action<object>(OnOpenKeyNodesCommand), null);
            CloseKeyNodesCommand = new RelayCommand(new Action<object>(OnCloseKeyNodesCommand), null);
            OpenCloseCylinderNodesCommand = new RelayCommand(new Action<object>(OnOpenCloseCylinderNodesCommand), null);
            OpenCylinderNodesCommand = new RelayCommand(new Action<object>(OnOpenCylinderNodesCommand), null);
            CloseCylinderNodesCommand = new RelayCommand(new Action<object>(OnCloseCylinderNodesCommand), null);
            FixAccessesCommand = new RelayCommand(new Action<object>(OnFixAccessesCommand), null);
            ClearTextButtonCommand = new RelayCommand(new Action<object>(OnClearTextButtonCommand), null);
            CollapseTopButtonsCommand = new RelayCommand(new Action<object>(ExecuteToggleTopButtons), null);
            SetFilterCommand = new RelayCommand(new Action<object>(ExecuteFilter), null);
            ResetFilterCommand = new RelayCommand(new Action<object>(ExecuteClearFilter), null);
        }

        /// <summary>
        /// Wraps the base class's clear-text command, which this class hides with its own property
        /// of the same name. Nothing happens unless the base command can execute.
        /// </summary>
        private void OnClearTextButtonCommand(object obj)
        {
            if (base.ClearTextButtonCommand.CanExecute(obj))
            {
                base.ClearTextButtonCommand.Execute(obj);

                // A bool argument skips the selection reset. Any other argument, including null,
                // moves the selections to the first cylinder and first key. The fields are written
                // directly, so the two Changed calls are what tell the columns to refresh. An
                // empty list keeps its previous selection.
                if (!(obj is bool))
                {
                    if(horizontalItems.Count > 0)
                    {
                        selectedHorizontalItem = horizontalItems[0];
                    }
                    if(verticalItems.Count > 0)
                    {
                        selectedVerticalItem = verticalItems[0];
                    }
                    Changed("CylinderColumn");
                    Changed("KeyColumn");
                }
            }
        }

        /// <summary>
        /// Runs only if the user answers Yes to the confirmation. Any other button returns before
        /// anything is changed.
        /// </summary>
        private void OnFixAccessesCommand(object obj)
        {
            if (MessageDialogManager.ShowInformation_No_Yes(LanguageManager[ElvoTor.Types.Languages.LanguageID.Imported_from_CLIQ_Remote_Stock_Info]) != MessageDialogButtonType.Yes)
                return;



            // FixAccessesBegin runs under the FixAccesses progress task. The completion message
            // and ChangeSystem(false) follow this call in that order.
            ServiceLocator.Current.GetService<IProgressViewActions>().ShowProgressView(ViewProgressTaskIDs.FixAccesses, LanguageManager[ElvoTor.Types.Languages.LanguageID.Fixing_Accesses_Property], false, "", new Action(FixAccessesBegin), true);
            MessageDialogManager.ShowInformation(LanguageManager[ElvoTor.Types.Languages.LanguageID.Done_Systems_Reloaded]);
            ServiceLocator.Current.GetService<ISystemsActions>().ChangeSystem(false);

        }
        /// <summary>
        /// Runs three repairs in sequence against the currently selected system's ID: key accesses,
        /// lockchart accesses, then cylinder job element status. Each call uses a fresh
        /// MBSectionAccesses instance. If the current system changed between confirmation and this
        /// call, the repairs target the new system.
        /// </summary>
        private void FixAccessesBegin()
        {
            new MBSectionAccesses().FixCKeyAccesses(ProgramContext.Current.System.CurrentSystem.ID);
            new MBSectionAccesses().FixLockchartAccesses(ProgramContext.Current.System.CurrentSystem.ID, true);
            new MBSectionAccesses().FixCylinderJobElementStatus(ProgramContext.Current.System.CurrentSystem.ID, true);
        }

        /// <summary>
        /// Toggles all key lines together. If any key line is opened, all are closed; only when
        /// none is opened are all opened. Example: with three key lines and one open, the scan
        /// stops at that line and every line is closed. An empty list counts as all closed and
        /// leads to an open over nothing.
        /// </summary>
        private void OnOpenCloseKeyNodesCommand(object obj)
        {
            bool AreAllClosed = true;
            foreach (KeyListItemAdapter adapter in KeyList)
            {
                // Only KeyLine items have a node state here, so the adapter is cast to
                // KeyListItemKeyLineAdapter after this type check.
                if (adapter.ID.ItemType == KeyListItemType.KeyLine)
                {
                    if (((KeyListItemKeyLineAdapter)adapter).NodeState == ListNodeState.Opened)
                    {
                        AreAllClosed = false;
                        break;
                    }
                }
            }


            if (AreAllClosed)
                OnOpenKeyNodesCommand(obj);
            else
                OnCloseKeyNodesCommand(obj);
        }
        /// <summary>
        /// Opens or closes every key line in the service, then shows the key list again.
        /// </summary>
        private void OnOpenKeyNodesCommand(object obj)
        {
            // The ToList snapshot means OpenNode and later list changes cannot disturb the
            // enumeration. RefreshKeyList runs once after every line has been opened.
            foreach (KeyListItemKeyLineAdapter keyLine in KeyList.OfType<KeyListItemKeyLineAdapter>().ToList()) KeyListLockchartService.OpenNode(keyLine);
            RefreshKeyList();
        }

        private void OnCloseKeyNodesCommand(object obj)
        {
            // Mirrors the open handler: it closes each key line from a snapshot, then refreshes
            // the key list once.
            foreach (KeyListItemKeyLineAdapter keyLine in KeyList.OfType<KeyListItemKeyLineAdapter>().ToList()) KeyListLockchartService.CloseNode(keyLine);
            RefreshKeyList();
        }

        /// <summary>
        /// Same toggle rule as the key version, applied to cylinder groups. Any opened group makes
        /// the command close all groups. NodeState is read on the base adapter, so no cast is
        /// needed.
        /// </summary>
        private void OnOpenCloseCylinderNodesCommand(object obj)
        {
            bool AreAllClosed = true;
            foreach (CylinderListItemAdapter adapter in CylinderList)
            {
                if (adapter.ID.ItemType == CylinderListItemType.CylinderGroup)
                {
                    if (adapter.NodeState == ListNodeState.Opened)
                    {
                        AreAllClosed = false;
                        break;
                    }
                }
            }

            if (AreAllClosed)
                OnOpenCylinderNodesCommand(obj);
            else
                OnCloseCylinderNodesCommand(obj);
        }
        private void OnOpenCylinderNodesCommand(object obj)
        {
            // Opens every cylinder group from a snapshot. The list is then rebuilt by calling the
            // refresh-message handler directly with a new message instead of going through a
            // messenger.
            foreach (CylinderListItemCylinderGroupAdapter group in CylinderList.OfType<CylinderListItemCylinderGroupAdapter>().ToList()) CylinderListLockchartService.OpenNode(group);
            OnRefreshCylinderListForLockchartMesage(new ElvoTor.Messages.List.RefreshCylinderListLockchartMessage());
        }
        private void OnCloseCylinderNodesCommand(object obj)
        {
            // Closes every cylinder group from a snapshot, then rebuilds the list through the same
            // direct refresh-message call.
            foreach (CylinderListItemCylinderGroupAdapter group in CylinderList.OfType<CylinderListItemCylinderGroupAdapter>().ToList()) CylinderListLockchartService.CloseNode(group);
            OnRefreshCylinderListForLockchartMesage(new ElvoTor.Messages.List.RefreshCylinderListLockchartMessage());
        }

        /// <summary>
        /// Returns false for cylinder items whose Type is None or G, and true for every other type.
        /// </summary>
        private bool CanExecuteOpenCylinderNodesCommand(CylinderListItemAdapter adapter)
        {
            switch(adapter.Type)
            {
                case CylinderListItemTypeType.None:
                case CylinderListItemTypeType.G:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// All three checks must pass: key list data loaded, automatic dynamic key programming off,
        /// and IsApplyDKChangesAllowed true. The first failing check returns false without
        /// evaluating the rest.
        /// </summary>
        private bool CanExecuteApplyDKChangesCommand(object obj)
        {
            if (!KeyListLockchartService.DataLoaded)
                return false;
            if (ProgramContext.Current.Lockchart.ProgrammingDynamicKeyAutomatically)
                return false;
            if (!IsApplyDKChangesAllowed())
                return false;
            return true;
        }

        #endregion Commands
    }
}
