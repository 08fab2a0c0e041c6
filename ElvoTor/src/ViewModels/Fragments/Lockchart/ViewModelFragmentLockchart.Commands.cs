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
        private ICommand c6e547856ff8f4508199f779dd028cc46;
        public ICommand OnSplitterMovedCommand { get { return c6e547856ff8f4508199f779dd028cc46; } set { c6e547856ff8f4508199f779dd028cc46 = value; } }
        private ICommand c0040301500b43da846c689b6f286821c;
        public ICommand VerticalColumnsChangedCommand { get { return c0040301500b43da846c689b6f286821c; } set { c0040301500b43da846c689b6f286821c = value; } }
        private ICommand c49db626a6b03e060b5d5f72292571201;
        public ICommand HorizontalColumnsChangedCommand { get { return c49db626a6b03e060b5d5f72292571201; } set { c49db626a6b03e060b5d5f72292571201 = value; } }

        private ICommand cc7f89032c01e662aa0ba2ade7336cf8b;
        public ICommand ExpandLegendCommand { get { return cc7f89032c01e662aa0ba2ade7336cf8b; } set { cc7f89032c01e662aa0ba2ade7336cf8b = value; } }
        private ICommand ceb4395247d14354eb7af994f90735d18;
        public ICommand CollapseExpandLegendCommand { get { return ceb4395247d14354eb7af994f90735d18; } set { ceb4395247d14354eb7af994f90735d18 = value; } }

        private ICommand c20a5bf3586f29bae9fc16b35d31ad3ff;
        public ICommand ShowSelectColumnsViewCommand { get { return c20a5bf3586f29bae9fc16b35d31ad3ff; } set { c20a5bf3586f29bae9fc16b35d31ad3ff = value; } }
        private ICommand cd6a8389ce24cd8946824f3df51f71f85;
        public ICommand FlipLockchartCommand { get { return cd6a8389ce24cd8946824f3df51f71f85; } set { cd6a8389ce24cd8946824f3df51f71f85 = value; } }
        private ICommand cc8bbd0df9c458fcc7f43523ad1fe7789;
        public ICommand ScanKeyCommand { get { return cc8bbd0df9c458fcc7f43523ad1fe7789; } set { cc8bbd0df9c458fcc7f43523ad1fe7789 = value; } }
        private ICommand c7d3d55844182c52ffdd9fbbfa9408b0d;
        public ICommand JobListCommand { get { return c7d3d55844182c52ffdd9fbbfa9408b0d; } set { c7d3d55844182c52ffdd9fbbfa9408b0d = value; } }
        private ICommand c6dfd0f803d09dcec95ca2bac70254526;
        public ICommand ShowReportCommand { get { return c6dfd0f803d09dcec95ca2bac70254526; } set { c6dfd0f803d09dcec95ca2bac70254526 = value; } }
        private ICommand c57fad883e9d95027164f238a2c982a0a;
        public ICommand AutoFillAccessesCommand { get { return c57fad883e9d95027164f238a2c982a0a; } set { c57fad883e9d95027164f238a2c982a0a = value; } }

        private ICommand ccfd05fe701157312ac857b59c88351e5;
        public ICommand KeyEditModeCommand { get { return ccfd05fe701157312ac857b59c88351e5; } set { ccfd05fe701157312ac857b59c88351e5 = value; } }
        private ICommand cc5a11b33cb039eec1b046530f7168959;
        public ICommand CylinderEditModeCommand { get { return cc5a11b33cb039eec1b046530f7168959; } set { cc5a11b33cb039eec1b046530f7168959 = value; } }

        private ICommand c59f9f8e58f73aa030def2c1f48ef54ff;
        public ICommand OpenKeyCardCommand { get { return c59f9f8e58f73aa030def2c1f48ef54ff; } set { c59f9f8e58f73aa030def2c1f48ef54ff = value; } }
        private ICommand c54cf94e33cc517f341c03035f251d373;
        public ICommand OpenCylinderCardCommand { get { return c54cf94e33cc517f341c03035f251d373; } set { c54cf94e33cc517f341c03035f251d373 = value; } }

        private ICommand c14a5a55761087b9667a6d16d7c140207;
        public ICommand ApplyDKChangesCommand { get { return c14a5a55761087b9667a6d16d7c140207; } set { c14a5a55761087b9667a6d16d7c140207 = value; } }

        private ICommand c406dcbfd8f7a16d4002c4b9905e2b824;
        public ICommand OpenCloseKeyNodesCommand { get { return c406dcbfd8f7a16d4002c4b9905e2b824; } private set { c406dcbfd8f7a16d4002c4b9905e2b824 = value; } }
        private ICommand ce759261c084904cce2ad168df32a7eb0;
        public ICommand OpenKeyNodesCommand { get { return ce759261c084904cce2ad168df32a7eb0; } private set { ce759261c084904cce2ad168df32a7eb0 = value; } }
        private ICommand c08903537240c0d135eb252220364b37a;
        public ICommand CloseKeyNodesCommand { get { return c08903537240c0d135eb252220364b37a; } private set { c08903537240c0d135eb252220364b37a = value; } }

        private ICommand c1a29bf5fb2e7369b8611d8d247bb69f3;
        public ICommand OpenCloseCylinderNodesCommand { get { return c1a29bf5fb2e7369b8611d8d247bb69f3; } private set { c1a29bf5fb2e7369b8611d8d247bb69f3 = value; } }
        private ICommand c97c6457d5435d0d478b7561b522cb819;
        public ICommand OpenCylinderNodesCommand { get { return c97c6457d5435d0d478b7561b522cb819; } private set { c97c6457d5435d0d478b7561b522cb819 = value; } }
        private ICommand c18086d975f24b04d518d1e6465e6a2f2;
        public ICommand CloseCylinderNodesCommand { get { return c18086d975f24b04d518d1e6465e6a2f2; } private set { c18086d975f24b04d518d1e6465e6a2f2 = value; } }

        private ICommand c772fe568eabe480c0be423e0797a990a;
        public ICommand FixAccessesCommand { get { return c772fe568eabe480c0be423e0797a990a; } private set { c772fe568eabe480c0be423e0797a990a = value; } }

        private ICommand ce9d86b22a24f5b323d15b170eb23291c;
        public ICommand ClearTextButtonCommand { get { return ce9d86b22a24f5b323d15b170eb23291c; } private set { ce9d86b22a24f5b323d15b170eb23291c = value; } }

        private ICommand c6b4c68bb3fb27fb9dec1e15b2c27cac7;
        public ICommand CollapseTopButtonsCommand { get { return c6b4c68bb3fb27fb9dec1e15b2c27cac7; } private set { c6b4c68bb3fb27fb9dec1e15b2c27cac7 = value; } }
        private ICommand cb332660459f04590b5a3f79e9114cfec;
        public ICommand SetFilterCommand { get { return cb332660459f04590b5a3f79e9114cfec; } private set { cb332660459f04590b5a3f79e9114cfec = value; } }
        private ICommand c42080502d56cc9b92985f650006135c2;
        public ICommand ResetFilterCommand { get { return c42080502d56cc9b92985f650006135c2; } private set { c42080502d56cc9b92985f650006135c2 = value; } }

        /// <summary>
        /// Recomputes the low-resolution flag when the main window resizes, but only while the
        /// lockchart is the fragment shown in the main slot. Any other window or fragment leaves
        /// the flag untouched.
        /// </summary>
        private void LockchartManager_MainWindowSizeChanged(ElvoTor.Messages.Windows.MainWindowSizeChangedMessage message)
        {
            if (message.Window is ElvoTor.Views.General.ViewMain)
            {
                if (FragmentManager.GetSlot("Main").CurrentFragment.FragmentType == Types.Fragments.FragmentType.Lockchart)
                {
                    // The base width is MainButtonsMinWidth.MinResolution plus 375. The languages
                    // checked below replace the extra amount with a larger one, so the last
                    // matching check sets the value. With Spanish, for example, the threshold is
                    // MinResolution + 620.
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
                    
                    // Either apply-dynamic-key button takes extra header space, so the threshold
                    // grows by 50. For example, French with a button shown needs MinResolution +
                    // 500.
                    if (ApplyDKChangesVisible2 || ApplyDKChangesVisible)
                    {
                        MinWidth += 50;
                    }



                    // The global UI context and this view model both get the same flag, so other
                    // views that read ProgramContext stay in step with this header.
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
                    // The visibility properties are raised on every resize, even when the flag
                    // does not change. Bindings that depend on IsLowResolution then re-read them.
                    Changed("ButtonsHeaderVisibility");
                    Changed("ApplyDKChangesVisible");
                    Changed("ApplyDKChangesVisible2");


                }
            }


        }

        /// <summary>
        /// A change in job notifications redraws the whole lockchart so that job-related cell
        /// states are current.
        /// </summary>
        private void LockchartManager_JobNotificationChanged(ElvoTor.Messages.Jobs.RefreshJobNotificationsMessage message)
        {
            RefreshLockchart();
        }

        #region Commands

        /// <summary>
        /// Most commands have no CanExecute predicate and are always enabled. Only cylinder edit
        /// mode and applying dynamic-key changes are gated.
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
        /// Runs the base clear-text command first, then resets the selected key and cylinder
        /// columns to the first entry of their lists. A bool argument skips the reset and only
        /// clears the text. An empty list leaves its column unchanged.
        /// </summary>
        private void OnClearTextButtonCommand(object obj)
        {
            if (base.ClearTextButtonCommand.CanExecute(obj))
            {
                base.ClearTextButtonCommand.Execute(obj);

                // A bool argument asks for the text to be cleared while the current column choices
                // are kept.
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
        /// Asks for confirmation before repairing access data. Any answer other than Yes cancels
        /// without changing anything.
        /// </summary>
        private void OnFixAccessesCommand(object obj)
        {
            if (MessageDialogManager.ShowInformation_No_Yes(LanguageManager[ElvoTor.Types.Languages.LanguageID.Imported_from_CLIQ_Remote_Stock_Info]) != MessageDialogButtonType.Yes)
                return;



            // The repair runs as a progress task. The confirmation message and the system reload
            // that follow assume the progress view returns only when the repair has finished.
            ServiceLocator.Current.GetService<IProgressViewActions>().ShowProgressView(ViewProgressTaskIDs.FixAccesses, LanguageManager[ElvoTor.Types.Languages.LanguageID.Fixing_Accesses_Property], false, "", new Action(FixAccessesBegin), true);
            MessageDialogManager.ShowInformation(LanguageManager[ElvoTor.Types.Languages.LanguageID.Done_Systems_Reloaded]);
            // Reloading the current system afterwards makes the view read the repaired access data
            // from storage again.
            ServiceLocator.Current.GetService<ISystemsActions>().ChangeSystem(false);

        }
        /// <summary>
        /// Repairs three kinds of stored data for the current system, in this order: key accesses,
        /// lockchart accesses, then cylinder job element status. All three use the same system ID,
        /// read each time from the current context.
        /// </summary>
        private void FixAccessesBegin()
        {
            new MBSectionAccesses().FixCKeyAccesses(ProgramContext.Current.System.CurrentSystem.ID);
            new MBSectionAccesses().FixLockchartAccesses(ProgramContext.Current.System.CurrentSystem.ID, true);
            new MBSectionAccesses().FixCylinderJobElementStatus(ProgramContext.Current.System.CurrentSystem.ID, true);
        }

        /// <summary>
        /// Works as a toggle. If any key line is open, all nodes are closed. Only when every key
        /// line is closed, or there are none, are they all opened.
        /// </summary>
        private void OnOpenCloseKeyNodesCommand(object obj)
        {
            bool AreAllClosed = true;
            foreach (KeyListItemAdapter adapter in KeyList)
            {
                if (adapter.ID.ItemType == KeyListItemType.KeyLine)
                {
                    // Only KeyLine items carry a NodeState here, which makes the cast safe after
                    // the ItemType check.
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
            foreach (KeyListItemKeyLineAdapter keyLine in KeyList.OfType<KeyListItemKeyLineAdapter>().ToList()) KeyListLockchartService.OpenNode(keyLine);
            RefreshKeyList();
        }

        private void OnCloseKeyNodesCommand(object obj)
        {
            foreach (KeyListItemKeyLineAdapter keyLine in KeyList.OfType<KeyListItemKeyLineAdapter>().ToList()) KeyListLockchartService.CloseNode(keyLine);
            RefreshKeyList();
        }

        /// <summary>
        /// Same toggle rule as for keys, applied to cylinder groups. One open group is enough to
        /// close them all, and an empty list leads to opening.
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
            foreach (CylinderListItemCylinderGroupAdapter group in CylinderList.OfType<CylinderListItemCylinderGroupAdapter>().ToList()) CylinderListLockchartService.OpenNode(group);
            OnRefreshCylinderListForLockchartMesage(new ElvoTor.Messages.List.RefreshCylinderListLockchartMessage());
        }
        private void OnCloseCylinderNodesCommand(object obj)
        {
            foreach (CylinderListItemCylinderGroupAdapter group in CylinderList.OfType<CylinderListItemCylinderGroupAdapter>().ToList()) CylinderListLockchartService.CloseNode(group);
            OnRefreshCylinderListForLockchartMesage(new ElvoTor.Messages.List.RefreshCylinderListLockchartMessage());
        }

        /// <summary>
        /// Only actual cylinder entries count: regular, spare, replaced, lost or closed. Groups and
        /// every other type return false.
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
        /// Applying dynamic-key changes by hand is blocked until the lockchart data has loaded, and
        /// while dynamic keys are programmed automatically. It also needs IsApplyDKChangesAllowed
        /// to agree.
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
