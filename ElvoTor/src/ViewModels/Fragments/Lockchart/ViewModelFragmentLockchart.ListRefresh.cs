/*
 * Keeps the lockchart's key list in step with changes from elsewhere, on whichever axis currently
 * holds keys. OnListSelectionChanged swaps one updated key into the displayed key list, reruns the
 * search, then restores the key and cylinder selection. OnRefreshListMessage reloads KeyList
 * through KeyListLockchartService using the user's state and structure filters. It then either
 * expands or collapses the children of a key line or key group directly in the displayed
 * collection, or rebuilds the whole displayed list from KeyList. LockchartController.Flipped
 * decides which of verticalItems and horizontalItems holds keys: vertical when it is false,
 * horizontal when it is true, and both methods repeat their logic for each case.
 */
using ElvoTor.Context;
using System;
using ElvoTor.ViewModels.Bases;
using System.Linq;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Types.Lockchart;
using System.Collections.ObjectModel;
using ElvoTor.CustomControls.Interfaces;
using ElvoTor.Messages.List;
using System.Collections.Generic;
using ElvoTor.Utils.Search;

namespace ElvoTor.ViewModels.Fragments.Lockchart
{
    public partial class ViewModelFragmentLockchart :
        ViewModelSearchableLockchart<KeyListItemAdapter, CylinderListItemAdapter>
    {
        #region Private Methods

        /// <summary>
        /// on list selection changed.
        /// </summary>
        /// <param name="updatedItem">the key.</param>
        private void OnListSelectionChanged(KeyListItemAdapter updatedItem)
        {
            // Collects the cylinders from the other axis after the search has run, so the
            // previously selected cylinder can be found again by ID.
            ObservableCollection<CylinderListItemAdapter> items = new ObservableCollection<CylinderListItemAdapter>();
            //items to search
            if (!LockchartController.Flipped)
            {
                // Typed copy of the displayed keys; entries are converted with as, so any item
                // that is not a KeyListItemAdapter becomes null here.
                ObservableCollection<KeyListItemAdapter> tempWhereSearch = new ObservableCollection<KeyListItemAdapter>();

                foreach (object item in verticalItems)
                {
                    tempWhereSearch.Add(item as KeyListItemAdapter);
                }

                // Keys are matched on ID.ID rather than by reference, because updatedItem is a
                // different instance from the displayed one; if the key is not shown at all,
                // nothing changes and no search is run.
                if (tempWhereSearch.FirstOrDefault(t => t.ID.ID == updatedItem.ID.ID) == null)
                {
                    return;
                }

                // The cast to UnloackSphereListItemAdapter reads the same ID as updatedItem.ID, so
                // this swaps the stale entry for the updated instance at the position found by the
                // check above.
                tempWhereSearch[tempWhereSearch.IndexOf(tempWhereSearch.FirstOrDefault(t => t.ID.ID == updatedItem.ID.ID))] = updatedItem;
                // Assigning a new collection to the backing field replaces the displayed list; the
                // VerticalItems change is raised only at the end, after the selection has been
                // restored.
                verticalItems = new ObservableCollection<object>(tempWhereSearch);

                // The current cylinder is captured before the search runs so it can be looked up
                // again by ID afterwards.
                var selectedCylinder = (CylinderListItemAdapter)SelectedHorizontalItem;
                //Search button
                SearchButtonCommand.Execute(null);

                //fill with search items
                tempWhereSearch.Clear();
                // Reads verticalItems and horizontalItems again after the search, so the selection
                // below comes from their current contents and not from the copy built before.
                foreach (var item in verticalItems)
                {
                    tempWhereSearch.Add(item as KeyListItemAdapter);
                }
                foreach (var item in horizontalItems)
                {
                    items.Add(item as CylinderListItemAdapter);
                }

                //locate item,if exists
                if (tempWhereSearch.FirstOrDefault(t => t.ID.ID == updatedItem.ID.ID) != null)
                {
                    // Selects the updated key if the search kept it; otherwise falls back to the
                    // first row, which requires verticalItems to be non-empty because indexing an
                    // empty collection throws.
                    selectedVerticalItem = tempWhereSearch.FirstOrDefault(t => t.ID.ID == updatedItem.ID.ID);
                }
                else
                {
                    selectedVerticalItem = verticalItems[0];
                }

                if (selectedCylinder != null)
                {
                    // Matched by ID; if the earlier cylinder is no longer listed, FirstOrDefault
                    // leaves the selection null. When no cylinder was selected, the first one is
                    // taken, which throws on an empty list.
                    selectedHorizontalItem = items.FirstOrDefault(i => i.ID == selectedCylinder.ID);
                }
                else
                {
                    selectedHorizontalItem = items[0];
                }

                // The selection fields were written directly, so these calls publish all three
                // changes to bindings.
                Changed(nameof(SelectedHorizontalItem));
                Changed(nameof(SelectedVerticalItem));
                Changed(nameof(VerticalItems));

            }

            else
            {
                // Flipped layout: keys sit on the horizontal axis and cylinders on the vertical
                // one, and each step above is repeated with the two swapped.
                ObservableCollection<KeyListItemAdapter> tempWhereSearch = new ObservableCollection<KeyListItemAdapter>();
                foreach (var item in horizontalItems)
                {
                    tempWhereSearch.Add(item as KeyListItemAdapter);
                }

                if (tempWhereSearch.FirstOrDefault(t => t.ID.ID == updatedItem.ID.ID) == null)
                {
                    return;
                }

                tempWhereSearch[tempWhereSearch.IndexOf(tempWhereSearch.FirstOrDefault(t => t.ID.ID == updatedItem.ID.ID))] = updatedItem;
                horizontalItems = new ObservableCollection<object>(tempWhereSearch);

                // The cylinder selection now lives in SelectedVerticalItem; the cast throws if
                // that item is not a CylinderListItemAdapter.
                var selectedCylinder = (CylinderListItemAdapter)SelectedVerticalItem;

                //Search button
                SearchButtonCommand.Execute(null);


                //fill with search items
                tempWhereSearch.Clear();
                foreach (var item in horizontalItems)
                {
                    tempWhereSearch.Add(item as KeyListItemAdapter);
                }
                foreach (var item in verticalItems)
                {
                    items.Add(item as CylinderListItemAdapter);
                }

                //locate item,if exists
                if (tempWhereSearch.FirstOrDefault(t => t.ID.ID == updatedItem.ID.ID) != null)
                {
                    selectedHorizontalItem = tempWhereSearch.FirstOrDefault(t => t.ID.ID == updatedItem.ID.ID);
                }
                else
                {
                    selectedHorizontalItem = horizontalItems[0];
                }

                if (selectedCylinder != null)
                {
                    selectedVerticalItem = items.FirstOrDefault(i => i.ID == selectedCylinder.ID);
                }
                else
                {
                    selectedVerticalItem = items[0];
                }

                Changed(nameof(SelectedVerticalItem));
                Changed(nameof(SelectedHorizontalItem));
                Changed(nameof(HorizontalItems));
            }
        }

        /// <summary>
        /// Called when [refresh list message].
        /// </summary>
        /// <param name="refreshListLockchartMessage">The refresh list message.</param>
		private void OnRefreshListMessage(RefreshListLockchartMessage refreshListLockchartMessage)
        {
            // While an update is in progress the message is ignored entirely, including the final
            // search reset.
            if (isUpdating)
            {
                return;
            }

            // Both filters are numeric codes from the user configuration, mapped below to the
            // enums passed to the key list service.
            int stateFilter = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStates;
            int structureFilter = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStructure;
            //Filters
            SelectionKeyCylinderStates stateToShow = SelectionKeyCylinderStates.AllElements;
            SelectionStructure structureToShow = SelectionStructure.CLIQStructure;
            // State codes 1 and 3 restrict the list to active elements; any other value shows all
            // elements.
            if (stateFilter == 1 || stateFilter == 3)
            {
                stateToShow = SelectionKeyCylinderStates.ActiveElements;
            }

            // Structure codes 1, 2 and 7 select physical elements, and 3, 5 and 8 select
            // electronic ones; any other code, for example 4, keeps the CLIQ structure default.
            // The two checks cannot both match, so their order does not matter.
            if (structureFilter == 1 || structureFilter == 2 || structureFilter == 7)
            {
                structureToShow = SelectionStructure.PhysicalElements;
            }

            if (structureFilter == 3 || structureFilter == 5 || structureFilter == 8)
            {
                structureToShow = SelectionStructure.ElectronicElements;
            }

            isClearTextButtonEnabled = true;
            isSearchButtonEnabled = true;
            proposedIndexToScroll = -1;
            //assign params
            proposedIndexToScroll = refreshListLockchartMessage.IndexToSelect;
            // The Closed flag sets the direction of the expand or collapse below: false inserts
            // children, true removes them.
            sameState = refreshListLockchartMessage.Closed;
            originalType = refreshListLockchartMessage.KeyListItemType;
            proposedIndex = refreshListLockchartMessage.IndexToSelect;
            KeyListItemAdapter keyListItemAdapter = refreshListLockchartMessage.KeyListItemAdapter;

            //update collection
            KeyList = (KeyListLockchartService.GetKeyListBySystem(
                ProgramContext.Current.System.CurrentSystem.ID,
                stateToShow,
                false,
                structureToShow));

            // Default scroll position. It is replaced by a real list position when the message
            // carries an item; in the rebuild path it is kept if no matching row is found.
            int indexToScroll = refreshListLockchartMessage.IndexToSelect;
            //if exists element selected
            if (keyListItemAdapter != null)
            {
                //assign horizontalElements
                ObservableCollection<object> horizontalElements = new ObservableCollection<object>();
                // horizontalElements refers to the same collection instance that displays the
                // keys, not a copy, so the inserts and removals below change the shown list in
                // place.
                if (!LockchartController.Flipped)
                {
                    horizontalElements = verticalItems;
                }
                else
                {
                    horizontalElements = horizontalItems;
                }
                //get index in collection slim
                indexToScroll = KeyList.IndexOf(keyListItemAdapter);

                //if it's a key line to open up childrens
                if (originalType == KeyListItemType.KeyLine)
                {
                    //if it's close, delete childrens items
                    if (!sameState)
                    {
                        // indexToScroll now holds the item's position in the freshly loaded
                        // KeyList, and that position is also used in the displayed list, so the
                        // displayed rows up to the item must line up with KeyList. Expanding a key
                        // line copies every following KeyList row up to the next key line into the
                        // same positions. For example, a key line at 2, other rows at 3 to 5 and a
                        // key line at 6 inserts rows 3, 4 and 5.
                        int iterator = indexToScroll + 1;

                        while (iterator < KeyList.Count)
                        {
                            if (KeyList[iterator].ID.ItemType == KeyListItemType.KeyLine)
                            {
                                break;
                            }

                            horizontalElements.Insert(iterator, KeyList[iterator]);

                            iterator++;
                        }
                    }
                    //if it's not close, remove
                    else
                    {
                        // Collapsing counts the displayed rows after the key line up to the next
                        // key line or the end, then removes that many just after it. Each RemoveAt
                        // shifts the next child into that same slot.
                        int i = 0;
                        int iterator = indexToScroll + 1;
                        while (iterator < horizontalElements.Count)
                        {
                            if (((KeyListItemAdapter)horizontalElements[iterator]).ID.ItemType == KeyListItemType.KeyLine)
                            {
                                break;
                            }

                            else
                            {
                                i++;
                            }

                            iterator++;
                        }

                        for (int c = 0; c < i; c++)
                        {
                            horizontalElements.RemoveAt(indexToScroll + 1);
                        }
                    }
                    Changed(nameof(HorizontalItems));
                }
                //change state if it's a key group
                if (originalType == KeyListItemType.KeyGroup)
                {
                    //if it's close, delete childrens items
                    if (!sameState)
                    {
                        // Expanding a key group stops at the next key line or key group, so only
                        // the group's own members are inserted.
                        int iterator = indexToScroll + 1;
                        while (iterator < KeyList.Count)
                        {
                            if (KeyList[iterator].ID.ItemType == KeyListItemType.KeyLine || KeyList[iterator].ID.ItemType == KeyListItemType.KeyGroup)
                            {
                                break;
                            }

                            horizontalElements.Insert(iterator, KeyList[iterator]);

                            iterator++;
                        }
                    }
                    //if it's not close, remove
                    else
                    {
                        // Collapsing a key group gathers the displayed rows after it up to the
                        // next key line or key group. The electronic keys among them are used only
                        // when the active filter is on.
                        int count = 0;
                        ObservableCollection<KeyListItemAdapter> completeKeyGroup = new ObservableCollection<KeyListItemAdapter>();
                        for (int k = indexToScroll + 1; k < horizontalElements.Count; k++)
                        {
                            var keyItem = (KeyListItemAdapter)horizontalElements[k];
                            if (keyItem.ID.ItemType == KeyListItemType.KeyLine || keyItem.ID.ItemType == KeyListItemType.KeyGroup)
                            {
                                break;
                            }
                            completeKeyGroup.Add(keyItem);
                        }

                        List<KeyListItemElectronicKeyAdapter> electronicKeys = new List<KeyListItemElectronicKeyAdapter>(completeKeyGroup.ToList().OfType<KeyListItemElectronicKeyAdapter>());
                        //task to get children
                        var states = SelectionKeyCylinderStates.AllElements;
                        var currentStateFilter = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStates;
                        if (currentStateFilter == 1 || currentStateFilter == 3)
                        {
                            states = SelectionKeyCylinderStates.ActiveElements;
                        }

                        // With all elements shown, the number of rows removed is the group's
                        // ElectronicKeyQty, read from the row at indexToScroll, so that row must
                        // be a KeyListItemKeyGroupAdapter. For example, a quantity of 4 removes
                        // the four rows after the group.
                        if (states == SelectionKeyCylinderStates.AllElements)
                        {
                            count = ((KeyListItemKeyGroupAdapter)horizontalElements[indexToScroll]).UnderlyingKeyGroup.ElectronicKeyQty;
                        }

                        else
                        {
                            // With only active elements shown, lost and broken keys are dropped
                            // from the gathered electronic keys before counting.
                            electronicKeys = electronicKeys.FindAll(s => s.Status != ElvoTor.Types.Keys.KeyStatus.Lost && s.Status != ElvoTor.Types.Keys.KeyStatus.Broken);

                            // The count is taken over the electronic keys displayed as children of
                            // this group.
                            count = electronicKeys.Count;
                        }

                        // Each removal at the slot after the group pulls the next row into it, so
                        // count removals take off count consecutive rows.
                        for (int i = 0; i < count; i++)
                        {
                            horizontalElements.RemoveAt(indexToScroll + 1);
                        }
                    }
                    Changed(nameof(HorizontalItems));
                }
                //get index slim
                isClearTextButtonEnabled = false;
                // The message's item type has been handled, so originalType is reset to None.
                originalType = KeyListItemType.None;

                if (!LockchartController.Flipped)
                {
                    if (!isBack)
                    {
                        // Outside back navigation, the item is found by IndexOf in the displayed
                        // list and selected through the property. The message's adapter must be
                        // present there: a missing item gives -1 and the indexer throws.
                        indexToScroll = verticalItems.IndexOf(refreshListLockchartMessage.KeyListItemAdapter);
                        SelectedVerticalItem = verticalItems[indexToScroll];
                        Changed(nameof(SelectedHorizontalItem));
                    }

                }
                else
                {
                    if (!isBack)
                    {
                        indexToScroll = horizontalItems.IndexOf(refreshListLockchartMessage.KeyListItemAdapter);
                        SelectedHorizontalItem = horizontalItems[indexToScroll];
                        Changed(nameof(SelectedHorizontalItem));
                    }
                }
            }
            //if element not exists
            else
            {
                if (!LockchartController.Flipped)
                {
                    // Without an item in the message, the displayed list is rebuilt only for an
                    // electronic key. It is rebuilt whenever this is not back navigation, and on
                    // back navigation only if no displayed row has that key's ID.
                    ObservableCollection<KeyListItemAdapter> collections = new ObservableCollection<KeyListItemAdapter>(verticalItems.OfType<KeyListItemAdapter>());

                    if (refreshListLockchartMessage.ElectronicKey != null)
                    {
                        //if elements are not equales and dont exists element
                        if (isBack == false || (isBack == true && collections.ToList().Find(t => t.ID.ID == refreshListLockchartMessage.ElectronicKey.ID) == null))
                        {
                            ObservableCollection<object> collVertical = new ObservableCollection<object>();
                            int count = 0;
                            foreach (var item in KeyList)
                            {
                                collVertical.Add(item);
                                // In this path IndexToSelect is compared with item IDs, together
                                // with the item type. If several rows match, the last one wins;
                                // with no match, indexToScroll keeps the message value.
                                if (item.ID.ID == refreshListLockchartMessage.IndexToSelect)
                                {
                                    if (item.ID.ItemType == refreshListLockchartMessage.KeyListItemType)
                                    {
                                        indexToScroll = count;
                                    }
                                }
                                count++;
                            }
                            verticalItems = collVertical;
                            Changed(nameof(VerticalItems));
                            isClearTextButtonEnabled = false;

                            // The search text is cleared and the search source is set to the full
                            // reloaded KeyList, so later searches run over every loaded key.
                            ClearTextButtonCommand.Execute(false);
                            this.SearchContext.SetSourceData(KeyList);
                            originalType = KeyListItemType.None;

                            // A row is selected only when the list is non-empty, the index is
                            // below its Count and this is not back navigation. Otherwise the
                            // earlier selection field is left as is but still announced.
                            if (verticalItems.Count > 0)
                            {
                                if (indexToScroll < verticalItems.Count)
                                {
                                    if (!isBack)
                                    {
                                        selectedVerticalItem = verticalItems[indexToScroll];

                                    }
                                }
                            }
                            Changed(nameof(SelectedVerticalItem));
                        }
                    }
                }
                else
                {
                    // Same rebuild as above for the flipped layout, writing horizontalItems and
                    // its selection instead.
                    ObservableCollection<KeyListItemAdapter> collections = new ObservableCollection<KeyListItemAdapter>(horizontalItems.OfType<KeyListItemAdapter>());

                    if (refreshListLockchartMessage.ElectronicKey != null)
                    {
                        //if elements are not equales and dont exists element
                        if (isBack == false || (isBack == true && collections.ToList().Find(t => t.ID.ID == refreshListLockchartMessage.ElectronicKey.ID) == null))
                        {

                            ObservableCollection<object> collHorizontal = new ObservableCollection<object>();
                            int count = 0;
                            foreach (var item in KeyList)
                            {
                                collHorizontal.Add(item);
                                if (item.ID.ID == refreshListLockchartMessage.IndexToSelect)
                                {
                                    if (item.ID.ItemType == refreshListLockchartMessage.KeyListItemType)
                                    {
                                        indexToScroll = count;
                                    }
                                }
                                count++;
                            }
                            horizontalItems = collHorizontal;
                            Changed(nameof(HorizontalItems));
                            isClearTextButtonEnabled = false;

                            ClearTextButtonCommand.Execute(false);
                            this.SearchContext.SetSourceData(KeyList);
                            originalType = KeyListItemType.None;

                            if (horizontalItems.Count > 0)
                            {
                                if (indexToScroll < horizontalItems.Count)
                                {
                                    if (!isBack)
                                    {
                                        selectedHorizontalItem = horizontalItems[indexToScroll];
                                    }
                                }

                            }

                            Changed(nameof(SelectedHorizontalItem));
                        }
                    }
                }

                isClearTextButtonEnabled = false;
            }

            // Every message that is not ignored ends by resetting the search state, whichever
            // branch ran.
            OnResetSearch();
        }




        #endregion

    }
}
