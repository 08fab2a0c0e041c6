/*
 * Moves the selected cylinder list entries up or down and opens the dialogs that create cylinders,
 * multiple cylinders or cylinder groups, and decides whether the selection may be modified. Each
 * execute handler first refuses in read-only mode. A move copies the grid selection and sorts it
 * by Position. It passes each item to the matching ICylinderActions call, then reorders the bound
 * DataItems in place and restores the selection. After all moves it resets the lockchart service
 * and sends a CylinderMovedInListMessage. The create handlers that add cylinders first check the
 * application limit for one more cylinder in the current system.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Limits;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Views.Cylinders;


namespace ElvoTor.ViewModels.Fragments.Cylinders
{
    public partial class ViewModelFragmentCylinderList : ViewModelSearchable<ElvoTor.DataModel.Lists.CylinderList.CylinderListItemAdapter>
    {
        #region CMDMoveDown

        /// <summary>
        /// Both guards return before anything is read or changed, so a refused move leaves the
        /// list, the selection and the lockchart untouched.
        /// </summary>
        private void HandleCMDMoveDownExecute(object obj)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }
            if (!MoveCylinderListItemDownCanExecute(obj)) return;

            ElvoTor.DataModel.Lists.CylinderList.CylinderListItemAdapter movedItem = null;
            List<ElvoTor.DataModel.Lists.CylinderList.CylinderListItemAdapter> selection = new List<ElvoTor.DataModel.Lists.CylinderList.CylinderListItemAdapter>();
            // The explicit cast throws InvalidCastException if a grid item is not a
            // CylinderListItemAdapter.
            foreach (var i in SelectedGridItems)
            {
                selection.Add((ElvoTor.DataModel.Lists.CylinderList.CylinderListItemAdapter)i);
            }
            // Sorting puts index order in step with list order; selected positions 5, 2, 3 become
            // 2, 3, 5, and the loop below starts with 5.
            selection = selection.OrderBy(x => x.Position).ToList();


            // This flag carries over from one iteration to the next; only an item that is not a
            // grouped cylinder clears it.
            bool groupIsInSelection = false;
            // Walks from the highest Position down, so each item moves into space not yet taken
            // by another selected item moving down.
            for (int i = selection.Count - 1; i >= 0; i--)
            {
                if (selection[i] is ElvoTor.DataModel.Lists.CylinderList.CylinderListItemCylinderGroupedAdapter)
                {
                    var groupedCylinder = selection[i] as ElvoTor.DataModel.Lists.CylinderList.CylinderListItemCylinderGroupedAdapter;
                    // A grouped cylinder whose group row is also selected is skipped, so only the
                    // group itself is handed to a move action. Single throws unless DataItems
                    // holds exactly one row for that group.
                    if (selection.Contains(DataItems.Single(x => x.ID.ItemType == ElvoTor.DataModel.Lists.CylinderList.CylinderListItemType.CylinderGroup && x.ID.ID == groupedCylinder.UnderlyingCylinder.IDCylinderGroup)))
                    {
                        groupIsInSelection = true;
                        continue;
                    }
                }
                else
                {
                    groupIsInSelection = false;
                }

                if (groupIsInSelection) continue;

                movedItem = selection[i];

                // Groups and single cylinders go to different actions, and both receive
                // ShowAllChecked.
                if (movedItem is ElvoTor.DataModel.Lists.CylinderList.CylinderListItemCylinderGroupAdapter)
                {
                    ServiceLocator.Current.GetService<ICylinderActions>().MoveGroupDown(movedItem,ShowAllChecked);
                }
                else
                {
                    ServiceLocator.Current.GetService<ICylinderActions>().MoveCylinderDown(movedItem, ShowAllChecked);
                }

                // The action only changes Position values; this pass reorders the bound
                // collection in place to match, using Remove and Insert rather than a rebuild so
                // the grid keeps its item instances.
                var changedItems = DataItems.OrderBy(x => x.Position).ToList();

                foreach (var item in changedItems)
                {
                    // Example: if the new order is [A,B,C] and DataItems holds [A,C,B], then B
                    // sits at index 2 instead of 1, so it is removed and inserted at 1, giving
                    // [A,B,C]; C then already matches.
                    if (changedItems.IndexOf(item) != DataItems.IndexOf(item))
                    {
                        var removeResult = DataItems.Remove(item);
                        DataItems.Insert(changedItems.IndexOf(item), item);
                    }
                }

                // This block runs inside the loop, after each single move. With one selected item,
                // that item is looked up again by ID and reselected.
                if (selection.Count == 1)
                {
                    movedItem = selection[selection.Count - 1];
                    SelectedItem = null;
                    if (movedItem is ElvoTor.DataModel.Lists.CylinderList.CylinderListItemCylinderGroupAdapter)
                    {
                        SelectedItem = DataItems[DataItems.IndexOf(DataItems.Single(x => x.ID == movedItem.ID))];
                    }
                    else
                    {
                        SelectedItem = DataItems[DataItems.IndexOf(DataItems.Single(x => x.ID == movedItem.ID))];
                    }
                } else
                {
                    SelectedItem = null;
                    // With several items, the last one in the sorted selection (highest Position
                    // before the move) becomes SelectedItem.
                    if (selection[selection.Count - 1] is ElvoTor.DataModel.Lists.CylinderList.CylinderListItemCylinderGroupAdapter)
                    {
                        SelectedItem = DataItems[DataItems.IndexOf(DataItems.Single(x => x.ID == selection[selection.Count - 1].ID))];
                    }
                    else
                    {
                        SelectedItem = DataItems[DataItems.IndexOf(DataItems.Single(x => x.ID == selection[selection.Count - 1].ID))];
                    }
                    
                    // The grid selection is rebuilt from the same adapter instances, ordered by
                    // their Position values after the move, highest first.
                    SelectedGridItems.Clear();
                    foreach (var selectedListItem in selection.OrderByDescending(x => x.Position))
                    {
                        SelectedGridItems.Add(selectedListItem);
                    }
                }
            }

            // The reset runs once, after all moves, for the system of the first item in the sorted
            // selection. The message then tells listeners that the order changed.
            ServiceLocator.Current.GetService<ICylinderListLockchartService>().Reset(selection[0].IDSystem, true);
            MessageManager.Send(new Messages.Lockchart.CylinderMovedInListMessage());
        }

        #endregion


        #region CMDMoveUp
        /// <summary>
        /// Mirrors HandleCMDMoveDownExecute: the same guards, per-item actions, in-place reorder
        /// and selection restore, but it walks upward and calls the Up actions.
        /// </summary>
        private void HandleCMDMoveUpExecute(object obj)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            if (!MoveCylinderListItemUpCanExecute(obj)) return;

            ElvoTor.DataModel.Lists.CylinderList.CylinderListItemAdapter movedItem = null;
            List<ElvoTor.DataModel.Lists.CylinderList.CylinderListItemAdapter> selection = new List<ElvoTor.DataModel.Lists.CylinderList.CylinderListItemAdapter>();
            foreach (var i in SelectedGridItems)
            {
                selection.Add((ElvoTor.DataModel.Lists.CylinderList.CylinderListItemAdapter)i);
            }
            selection = selection.OrderBy(x => x.Position).ToList();

            bool groupIsInSelection = false;
            // Walks from the lowest Position upward, the mirror of move-down, so items ahead in
            // the direction of travel move first.
            for (int i = 0; i < selection.Count; i++)
			{
                if (selection[i] is ElvoTor.DataModel.Lists.CylinderList.CylinderListItemCylinderGroupedAdapter)
                {
                    var groupedCylinder = selection[i] as ElvoTor.DataModel.Lists.CylinderList.CylinderListItemCylinderGroupedAdapter;
                    // Unlike move-down, a grouped cylinder is skipped only when its group is
                    // selected and the selected item just before it is a group row.
                    if (selection.Contains(DataItems.Single(x => x.ID.ItemType == ElvoTor.DataModel.Lists.CylinderList.CylinderListItemType.CylinderGroup && x.ID.ID == groupedCylinder.UnderlyingCylinder.IDCylinderGroup))
                        && selection[i-1] is ElvoTor.DataModel.Lists.CylinderList.CylinderListItemCylinderGroupAdapter)
                    {
                        groupIsInSelection = true;
                        continue;
                    }
                }
                else
                {
                    groupIsInSelection = false;
                }


                if (groupIsInSelection) continue;

                movedItem = selection[i];

                if (movedItem is ElvoTor.DataModel.Lists.CylinderList.CylinderListItemCylinderGroupAdapter)
                {
                    ServiceLocator.Current.GetService<ICylinderActions>().MoveGroupUp(movedItem ,ShowAllChecked);
                }
                else
                {
                    ServiceLocator.Current.GetService<ICylinderActions>().MoveCylinderUp(movedItem, ShowAllChecked);
                }

                // The same in-place reorder as in move-down: Remove and Insert bring DataItems
                // into ascending Position order while keeping its instances.
                var changedItems = DataItems.OrderBy(x => x.Position).ToList();

                foreach (var item in changedItems)
                {
                    if (changedItems.IndexOf(item) != DataItems.IndexOf(item))
                    {
                        var removeResult = DataItems.Remove(item);
                        DataItems.Insert(changedItems.IndexOf(item), item);
                    }
                }


                if (selection.Count == 1)
                {
                    movedItem = selection[selection.Count - 1];
                    SelectedItem = null;
                    if (movedItem is ElvoTor.DataModel.Lists.CylinderList.CylinderListItemCylinderGroupAdapter)
                    {
                        SelectedItem = DataItems[DataItems.IndexOf(DataItems.Single(x => x.ID == movedItem.ID))];
                    }
                    else
                    {
                        SelectedItem = DataItems[DataItems.IndexOf(DataItems.Single(x => x.ID == movedItem.ID))];
                    }
                    
                    
                } else
                {
                    SelectedItem = null;
                    // With several items, the first one in the sorted selection (lowest Position
                    // before the move) becomes SelectedItem.
                    if (selection[0] is ElvoTor.DataModel.Lists.CylinderList.CylinderListItemCylinderGroupAdapter)
                    {
                        SelectedItem = DataItems[DataItems.IndexOf(DataItems.Single(x => x.ID == selection[0].ID))];
                    }
                    else
                    {
                        SelectedItem = DataItems[DataItems.IndexOf(DataItems.Single(x => x.ID == selection[0].ID))];
                    }

                    // The grid selection is refilled in the order it was sorted before the moves,
                    // lowest Position first.
                    SelectedGridItems.Clear();
                    foreach (var selectedListItem in selection)
                    {
                        SelectedGridItems.Add(selectedListItem);
                    }
                }
            }

            ServiceLocator.Current.GetService<ICylinderListLockchartService>().Reset(selection[0].IDSystem, true);
            MessageManager.Send(new Messages.Lockchart.CylinderMovedInListMessage());
        }

        #endregion

        #region CMDNewMulti
        /// <summary>
        /// Always returns true, so only the read-only and limit checks in the handler can stop it.
        /// </summary>
        private bool CMDNewMultiCanExecute(object obj)
        {
            return true;
        }
        private void HandleCMDNewMultiExecute(object obj)
        {
            if (!this.CMDNewMultiCanExecute(obj)) return;

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }


            // Asks whether one more cylinder fits the limits of the current system; if not, it
            // shows the localized text at that key and no dialog opens.
            if (!ApplicationLimits.Current.CanCreateAmmountOfCylinders(ProgramContext.Current.System.CurrentSystem.ID, 1))
            {
                MessageDialogManager.ShowInformation(LanguageManager[13233]);
                return;
            }
            
            // The string passed along with the view type is "New Multi".
            var view = ViewManager.ShowViewDialog<ViewNewMultipleCylinderCard>("New Multi");
        }
        #endregion

        #region CMDNewGroup
        /// <summary>
        /// Unlike the cylinder handlers, this one checks only read-only mode, not the cylinder
        /// limit.
        /// </summary>
        private void HandleCMDNewGroupExecute(object obj)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }
            var view = ViewManager.ShowViewDialog<ViewNewCylinderGroupCard>("NewCylinderGroupCard");
        }
        #endregion

        #region CMDNewCylinder
        private void HandleCMDNewCylinderExecute(object obj)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }
            
            // The same one-cylinder limit check as for New Multi, done before the dialog opens.
            if (!ApplicationLimits.Current.CanCreateAmmountOfCylinders(ProgramContext.Current.System.CurrentSystem.ID, 1))
            {
                MessageDialogManager.ShowInformation(LanguageManager[13233]);
                return;
            }
            

			var view = ViewManager.ShowViewDialog<ViewNewCylinderCard>("New/EditCylinderCard");
            
        }
        #endregion

        #region CMDModify

        /// <summary>
        /// Returns false when nothing is selected, or when the focused item or any selected grid
        /// item is a cylinder or grouped cylinder whose CreationMode is not Manually. Group rows
        /// pass without a check. Example: a manual cylinder focused together with a selected
        /// grouped cylinder created another way gives false.
        /// </summary>
        private bool CMDModifyCanExecute(object obj)
        {
            if(SelectedItem == null) { return false; }
            if (SelectedItem is ElvoTor.DataModel.Lists.CylinderList.CylinderListItemCylinderAdapter)
            {
                if ((SelectedItem as ElvoTor.DataModel.Lists.CylinderList.CylinderListItemCylinderAdapter).UnderlyingCylinder.CreationMode != Types.Cylinders.CylinderCreationMode.Manually)
                {
                    return false;
                }
            }
            else if(SelectedItem is ElvoTor.DataModel.Lists.CylinderList.CylinderListItemCylinderGroupedAdapter)
            {
                if((SelectedItem as ElvoTor.DataModel.Lists.CylinderList.CylinderListItemCylinderGroupedAdapter).UnderlyingCylinder.CreationMode != Types.Cylinders.CylinderCreationMode.Manually)
                {
                    return false;
                }
            }

            // The focused SelectedItem alone is not enough; every row in a multi-selection must
            // also pass.
            if(SelectedGridItems != null)
            {
                foreach(ElvoTor.DataModel.Lists.CylinderList.CylinderListItemAdapter item in SelectedGridItems)
                {
                    // ItemType picks the cast, so a row typed Cylinder must really be a
                    // CylinderListItemCylinderAdapter, or the cast throws.
                    if (item.ID.ItemType == ElvoTor.DataModel.Lists.CylinderList.CylinderListItemType.Cylinder)
                    {
                        if (((ElvoTor.DataModel.Lists.CylinderList.CylinderListItemCylinderAdapter)item).UnderlyingCylinder.CreationMode != Types.Cylinders.CylinderCreationMode.Manually)
                        {
                            return false;
                        }
                    }
                    if (item.ID.ItemType == ElvoTor.DataModel.Lists.CylinderList.CylinderListItemType.CylinderGrouped)
                    {
                        if (((ElvoTor.DataModel.Lists.CylinderList.CylinderListItemCylinderGroupedAdapter)item).UnderlyingCylinder.CreationMode != Types.Cylinders.CylinderCreationMode.Manually)
                        {
                            return false;
                        }
                    }
                }
            }
            

            return true;
        }


        #endregion
    }
}
