/*
 * Connects the cylinder list's toolbar commands to their handlers and supplies the can-execute
 * checks that decide whether the selected rows may move up or down. The filter commands rerun the
 * current search. The node commands open or close group rows by executing each group's own
 * ClickNodeCommand. The two move checks sort the grid selection by Position and refuse moves that
 * would cross the list ends or group boundaries, or that would split grouped cylinders from their
 * group row. They share two flags so that each information dialog appears once per blocked state,
 * not on every re-check.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Interfaces;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Services;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lists;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Systems;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using ElvoTor.ViewModels.Fragments.Keys;
using ElvoTor.Views;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ElvoTor.DataModel.Lists;
using ElvoTor.Types.Schedules;
using ElvoTor.Utils.Commands;
using SentinelLicensing;

namespace ElvoTor.ViewModels.Fragments.Cylinders
{
    public partial class ViewModelFragmentCylinderList : ViewModelSearchable<CylinderListItemAdapter>
    {
        /// <summary>
        /// Each command property below is assigned in InitializeCommands, and its private setter
        /// leaves the getter as the only public access.
        /// </summary>
        private ICommand showCylinderFirmwareUpgradeSessionsCommand;
        public ICommand ShowCylinderFirmwareUpgradeSessionsCommand
        {
            get
            {
                return showCylinderFirmwareUpgradeSessionsCommand;
            }
            private set
            {
                showCylinderFirmwareUpgradeSessionsCommand = value;
            }
        }

        private ICommand remakeCylinderListCommand;
        public ICommand RemakeCylinderListCommand
        {
            get
            {
                return remakeCylinderListCommand;
            }
            private set
            {
                remakeCylinderListCommand = value;
            }
        }

        private ICommand fixCylinderExternalID;
        public ICommand FixCylinderExternalID
        {
            get
            {
                return fixCylinderExternalID;
            }
            private set
            {
                fixCylinderExternalID = value;
            }
        }

        private ICommand openCloseNodesCommand;
        public ICommand OpenCloseNodesCommand
        {
            get
            {
                return openCloseNodesCommand;
            }
            private set
            {
                openCloseNodesCommand = value;
            }
        }

        private ICommand openNodesCommand;
        public ICommand OpenNodesCommand
        {
            get
            {
                return openNodesCommand;
            }
            private set
            {
                openNodesCommand = value;
            }
        }

        private ICommand closeNodesCommand;
        public ICommand CloseNodesCommand
        {
            get
            {
                return closeNodesCommand;
            }
            private set
            {
                closeNodesCommand = value;
            }
        }

        private ICommand setFilterCommand;
        public ICommand SetFilterCommand
        {
            get
            {
                return setFilterCommand;
            }
            private set
            {
                setFilterCommand = value;
            }
        }

        private ICommand resetFilterCommand;
        public ICommand ResetFilterCommand
        {
            get
            {
                return resetFilterCommand;
            }
            private set
            {
                resetFilterCommand = value;
            }
        }

        /// <summary>
        /// Builds each command as a RelayCommand that pairs an execute handler with an optional
        /// can-execute handler. Commands given null as the second argument have no check of their
        /// own.
        /// </summary>
        private void InitializeCommands()
        {
            ShowNewCylinderCommand = new RelayCommand(HandleCMDNewCylinderExecute, null);
            DeleteCylinderCommand = new RelayCommand(ButtonDelete_Click, CheckButtonDeleteVisible);
            // Both move commands use the can-execute methods below. Besides answering, these
            // methods may show information dialogs, and the down check may also add to
            // SelectedGridItems.
            MoveCylinderDownCommand = new RelayCommand(HandleCMDMoveDownExecute, MoveCylinderListItemDownCanExecute);
            MoveCylinderUpCommand = new RelayCommand(HandleCMDMoveUpExecute, MoveCylinderListItemUpCanExecute);
            ShowNewMultipleCylinderCommand = new RelayCommand(HandleCMDNewMultiExecute, CMDNewMultiCanExecute);
            ShowNewCylinderGroupCommand = new RelayCommand(HandleCMDNewGroupExecute, null);
            ShowReportCommand = new RelayCommand(ButtonSetupReport_Click, null);
            ShowUpgradeFirmwareCommand = new RelayCommand(ButtonUpdateFirmware_Click, null);
            ShowCylinderFirmwareUpgradeSessionsCommand = new RelayCommand(ButtonCylinderFirmwareUpgradeSessions_Click, null);
            RemakeCylinderListCommand = new RelayCommand(ButtonCreateCylinderListPositions_Click, null);
            FixCylinderExternalID = new RelayCommand(ButtonFixExternalIDs_Click, null);
            OpenCloseNodesCommand = new RelayCommand(OpenCloseNodes, null);
            OpenNodesCommand = new RelayCommand(OpenNodes, null);
            CloseNodesCommand = new RelayCommand(CloseNodes, null);
            SetFilterCommand = new RelayCommand(SetFilter, null);
            ResetFilterCommand = new RelayCommand(ResetFilter, null);
        }

        #region | Methods |


        /// <summary>
        /// Reruns the search with the unchanged SearchPattern and ignores the parameter.
        /// </summary>
        private void SetFilter(object parameter)
        {
            CleanSearch();
        }

        /// <summary>
        /// Assigns all cylinder states first, then reruns the same search as SetFilter.
        /// </summary>
        private void ResetFilter(object parameter)
        {
            SelectedFilterStates = SelectionKeyCylinderStates.AllElements;
            CleanSearch();
        }

        /// <summary>
        /// Because this is async void, callers return at the first await. They neither wait for the
        /// search nor observe its exceptions, which go to the synchronization context instead.
        /// </summary>
        private async void CleanSearch()
        {
            await SearchDataItemsAsync(SearchPattern);
        }

        /// <summary>
        /// Copies the saved show-all preference into _showAll. Later configuration changes are not
        /// seen until this runs again.
        /// </summary>
        private void GetCylinderListShowAllConfiguration()
        {
            _showAll = UserConfigurationService.UserConfiguration.Lists.CylinderListShowAll;
        }

        /// <summary>
        /// Acts as a toggle: if any group row is open, all groups are closed, otherwise all are
        /// opened. For example, with group A closed and group B opened, both end up closed. With no
        /// group rows it calls OpenNodes, which then changes nothing.
        /// </summary>
        private void OpenCloseNodes(object parameter)
        {
            var open = true;
            for (int i = 0; i < DataItems.Count; i++)
            {
                if (DataItems[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                {
                    if (((CylinderListItemCylinderGroupAdapter)DataItems[i]).NodeState == ListNodeState.Opened)
                    {
                        open = false;
                        break;
                    }
                }
            }
            if (open)
            {
                OpenNodes(parameter);
            }
            else
            {
                CloseNodes(parameter);
            }
        }
        /// <summary>
        /// Opens every closed group row by executing its ClickNodeCommand and leaves opened rows
        /// alone, so none is toggled shut. DataItems.Count is re-read on every pass, so the loop
        /// follows the list if a node command changes its length.
        /// </summary>
        private void OpenNodes(object parameter)
        {
            for (int i = 0; i < DataItems.Count; i++)
            {
                if (DataItems[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                {

                    if (((CylinderListItemCylinderGroupAdapter)DataItems[i]).NodeState == ListNodeState.Closed)
                    {
                        ((CylinderListItemCylinderGroupAdapter)DataItems[i]).ClickNodeCommand.Execute(null);
                        // Raised once per toggled group, so the open/close tooltip is re-read
                        // after each state change.
                        Changed(nameof(SelectOpenCloseToolTip));
                    }
                }

            }
        }

        /// <summary>
        /// Mirror of OpenNodes: only opened group rows have their ClickNodeCommand executed, so
        /// each one ends up closed.
        /// </summary>
        private void CloseNodes(object parameter)
        {
            for (int i = 0; i < DataItems.Count; i++)
            {
                if (DataItems[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                {

                    if (((CylinderListItemCylinderGroupAdapter)DataItems[i]).NodeState == ListNodeState.Opened)
                    {
                        ((CylinderListItemCylinderGroupAdapter)DataItems[i]).ClickNodeCommand.Execute(null);
                        Changed(nameof(SelectOpenCloseToolTip));
                    }
                }
            }
        }

        #endregion

        #region | Methods |

        /// <summary>
        /// Shown-once flags for the two information dialogs, shared by both move checks. A flag is
        /// set when its dialog is shown and cleared when a check gets past the matching test, so
        /// the dialog reappears only after the list has left and re-entered the blocked state.
        /// </summary>
        private bool filteredDataInformationShown;
        private bool groupSelectionInformationShown;

        /// <summary>
        /// Answers whether the selection may move one row down. It refuses when the highest
        /// selected row is the final row, or when grouped cylinders are selected alongside
        /// ungrouped rows or group rows without their own group row. It also refuses when the move
        /// would carry a grouped cylinder or an opened group past a group boundary or the end of
        /// the list.
        /// </summary>
        private bool MoveCylinderListItemDownCanExecute(object parameter)
        {
            var cylinderGroup = false;
            var selectedItems = new List<CylinderListItemAdapter>();
            var cylinderListService = ServiceLocator.Current.GetService<ICylinderListService>();
            CylinderListItemAdapter selectedItem = null;

            // Moving is refused while the list is filtered or sorted by column, because Position
            // would not match the visible row order. The information dialog is shown once each
            // time the list enters that state, although the check can run repeatedly.
            if (CylinderListService.GetDataMode() == CylinderListDataMode.Filtered ||
                CylinderListColumnsMode == CylinderListDataMode.Ordered)
            {
                if (!filteredDataInformationShown)
                {
                    filteredDataInformationShown = true;
                    MessageDialogManager.ShowInformation(LanguageManager[nameof(GlobalDictionary.MSG_FILTERED_DATA)]);
                }
                return false;
            }
            filteredDataInformationShown = false;


            // With no multi-selection, the current row is added to SelectedGridItems, so this
            // check changes the shared selection. The up check has no such fallback.
            if (SelectedGridItems.Count == 0)
            {
                if (SelectedItem != null)
                {
                    SelectedGridItems.Add(SelectedItem);
                }
            }


            foreach (var item in SelectedGridItems)
            {
                selectedItems.Add((CylinderListItemAdapter)item);
            }

            selectedItems = selectedItems.OrderBy(x => x.Position).ToList();
            // Refused when nothing is selected or when the last row after sorting already has the
            // list's final Position. For example, selected Positions 4 and 9 with a final row at 9
            // give false.
            if (selectedItems.Count == 0 || (selectedItems[selectedItems.Count - 1].Position == DataItems[DataItems.Count - 1].Position))
            {
                return false;
            }

            //Check selection has a cylinder group
            cylinderGroup = false;

            // Sets cylinderGroup when the selection holds a group row or a cylinder whose
            // IDCylinderGroup is 0. The scan runs from the end and stops at the first hit.
            for (int i = selectedItems.Count - 1; i >= 0; i--)
            {
                if (selectedItems[i] is CylinderListItemCylinderAdapter)
                {
                    if ((selectedItems[i] as CylinderListItemCylinderAdapter).UnderlyingCylinder.IDCylinderGroup == 0)
                    {
                        cylinderGroup = true;
                        break;
                    }
                }
                if (selectedItems[i] is CylinderListItemCylinderGroupAdapter)
                {
                    cylinderGroup = true;
                    break;
                }
            }
            //Check cylinders in cylinder group are not in selection
            for (int i = selectedItems.Count - 1; i >= 0; i--)
            {
                if (selectedItems[i] is CylinderListItemCylinderGroupedAdapter)
                {
                    if (cylinderGroup)
                    {
                        // Single requires the grouped cylinder's group row to appear exactly once
                        // in DataItems and throws otherwise. In a mixed selection, a grouped
                        // cylinder is refused unless its group row is selected too.
                        if (!selectedItems.Contains(DataItems.Single(x => x.ID.ItemType == CylinderListItemType.CylinderGroup && x.ID.ID == (selectedItems[i] as CylinderListItemCylinderAdapter).UnderlyingCylinder.IDCylinderGroup)))
                        {
                            if (!groupSelectionInformationShown)
                            {
                                groupSelectionInformationShown = true;
                                MessageDialogManager.ShowInformation(LanguageManager[nameof(GlobalDictionary.MSG_SELECTED_ITEMS_CYLINDERS_GROUP)]);
                            }
                            return false;
                        }
                    }
                }
            }
            // Reached only when every grouped cylinder passed, so the group dialog may show again
            // on a later refusal.
            groupSelectionInformationShown = false;


            if (selectedItems[selectedItems.Count - 1] is CylinderListItemCylinderGroupedAdapter)
            {
                selectedItem = selectedItems[selectedItems.Count - 1] as CylinderListItemCylinderAdapter;
                var cylinderGroupT = CylinderGroupsService.GetCylinderGroupByID(selectedItem.IDSystem, (selectedItem as CylinderListItemCylinderAdapter).UnderlyingCylinder.IDCylinderGroup);
                //Check if selection covers all grouped cylinders
                if (selectedItems.Count > cylinderGroupT.CylinderQty)
                {
                    //Check selection won't overwrite cylinder group
                    if (cylinderGroupT.Position + cylinderGroupT.CylinderQty == DataItems.Count)
                    {
                        // Refused when the selection is larger than the group and the group's last
                        // cylinder ends the list. For example, a group at Position 5 with 3
                        // cylinders in an 8-row list gives 5 + 3 = 8.
                        return false;
                    }

                }
                //Check last cylinder grouped is not the last selected
                else if (selectedItems[selectedItems.Count - 1].Position ==
                    cylinderGroupT.Position + cylinderGroupT.CylinderQty)
                {
                    // A selection no larger than the group is refused when it ends on the group's
                    // last cylinder. For the same group, a last selected Position of 8 is refused.
                    return false;
                }
            }

            if (selectedItems[selectedItems.Count - 1] is CylinderListItemCylinderGroupAdapter)
            {
                selectedItem = selectedItems[selectedItems.Count - 1] as CylinderListItemCylinderGroupAdapter;
                var lastSelectedGroup = (selectedItem as CylinderListItemCylinderGroupAdapter).UnderlyingCylinderGroup;
                // A closed group row skips this end-of-list test.
                if ((selectedItem as CylinderListItemCylinderGroupAdapter).NodeState == ListNodeState.Opened)
                {

                    //Check selection won't overwrite cylinder group
                    if (DataItems.IndexOf(DataItems.Single(x => x.ID.ID == selectedItem.ID.ID)) + lastSelectedGroup.CylinderQty ==
                        DataItems.Count - 1)
                    {
                        // Refused when the group row's index plus its cylinder count reaches the
                        // last index. For example, a group at index 6 with 3 cylinders in a 10-row
                        // list gives 6 + 3 = 9 = 10 - 1.
                        return false;
                    }
                }
            }

            // No refusal applied, so the move is allowed.
            return true;
        }

        /// <summary>
        /// Answers whether the selection may move one row up, using the same filter, ordering and
        /// group-selection tests as the down check but against the start of the list. It reads
        /// SelectedGridItems only, so a current row with no grid selection yields false.
        /// </summary>
        private bool MoveCylinderListItemUpCanExecute(object parameter)
        {
            var cylinderGroup = false;
            var selectedItems = new List<CylinderListItemAdapter>();
            var cylinderListService = ServiceLocator.Current.GetService<ICylinderListService>();
            CylinderListItemAdapter selectedItem = null;

            // Shares filteredDataInformationShown with the down check, so one dialog covers both
            // commands while the list stays filtered or ordered.
            if (CylinderListService.GetDataMode() == CylinderListDataMode.Filtered ||
                CylinderListColumnsMode == CylinderListDataMode.Ordered)
            {
                if (!filteredDataInformationShown)
                {
                    filteredDataInformationShown = true;
                    MessageDialogManager.ShowInformation(LanguageManager[nameof(GlobalDictionary.MSG_FILTERED_DATA)]);
                }
                return false;
            }
            filteredDataInformationShown = false;


            foreach (var item in SelectedGridItems)
            {
                selectedItems.Add((CylinderListItemAdapter)item);
            }

            selectedItems = selectedItems.OrderBy(x => x.Position).ToList(); ;
            // Refused when the smallest selected Position is 1, the first row of the list.
            if (selectedItems.Count == 0 || selectedItems[0].Position == 1)
            {
                return false;
            }

            //Check selection has a cylinder group
            cylinderGroup = false;

            for (int i = selectedItems.Count - 1; i >= 0; i--)
            {
                if (selectedItems[i] is CylinderListItemCylinderAdapter)
                {
                    if ((selectedItems[i] as CylinderListItemCylinderAdapter).UnderlyingCylinder.IDCylinderGroup == 0)
                    {
                        cylinderGroup = true;
                        break;
                    }
                }
                if (selectedItems[i] is CylinderListItemCylinderGroupAdapter)
                {
                    cylinderGroup = true;
                    break;
                }
            }
            //Check cylinders in cylinder group are not in selection
            for (int i = selectedItems.Count - 1; i >= 0; i--)
            {
                if (selectedItems[i] is CylinderListItemCylinderGroupedAdapter)
                {
                    if (cylinderGroup)
                    {
                        if (!selectedItems.Contains(DataItems.Single(x => x.ID.ItemType == CylinderListItemType.CylinderGroup && x.ID.ID == (selectedItems[i] as CylinderListItemCylinderAdapter).UnderlyingCylinder.IDCylinderGroup)))
                        {
                            if (!groupSelectionInformationShown)
                            {
                                groupSelectionInformationShown = true;
                                MessageDialogManager.ShowInformation(LanguageManager[nameof(GlobalDictionary.MSG_SELECTED_ITEMS_CYLINDERS_GROUP)]);
                            }
                            return false;
                        }
                    }
                }
            }
            groupSelectionInformationShown = false;
            // A grouped cylinder cannot move above its group's first cylinder, which is the one
            // with the lowest ID. This holds only when the row directly above it is not selected.
            // selectedIndex - 1 is safe because a grouped row always follows its group row.
            for (int i = 0; i < selectedItems.Count; i++)
            {
                if (selectedItems[i] is CylinderListItemCylinderGroupedAdapter)
                {
                    selectedItem = selectedItems[i] as CylinderListItemCylinderAdapter;
                    // The cylinders of the row's group, sorted by ascending ID. Element 0 is
                    // treated as the group's first cylinder.
                    var cylinderGroupCylinders = CylindersService.GetCylindersByCylinderGroup(CylinderGroupsService.GetCylinderGroupByID(selectedItem.IDSystem, (selectedItem as CylinderListItemCylinderAdapter).UnderlyingCylinder.IDCylinderGroup)).OrderBy(x => x.ID).ToList();
                    var selectedIndex = DataItems.IndexOf(DataItems.Single(x => x.ID.ID == selectedItem.ID.ID));
                    //Check if selection has cylinder group
                    if (!selectedItems.Contains(DataItems[selectedIndex - 1]))
                    {
                        // For example, with group cylinder IDs 12, 15 and 20, moving cylinder 12
                        // alone is refused. If the row above it is also selected, this test is
                        // skipped and the move can pass.
                        if (cylinderGroupCylinders[0].ID == selectedItem.ID.ID)
                        {
                            return false;
                        }
                    }
                }
            }
            // No selected grouped cylinder was blocked, so the move is allowed.
            return true;
        }

        #endregion
    }
}
