/*
 * Handles the messages the lockchart fragment receives: a scanned key, changes to cylinders and
 * cylinder groups, column and report range changes, and requests to repaint or focus the chart.
 * Most cylinder handlers do the same three things. They put the cylinder list service back into
 * normal data mode, apply the change through that service, and then rebuild the cylinder axis with
 * OnRefreshCylinderListForLockchartMesage. LockchartController.Flipped decides which axis holds
 * what. When it is false, cylinders are the horizontal items and keys the vertical ones; when it
 * is true, the two swap. The skipNextCylinderUpdate field links two handlers:
 * OnCylinderUpdatedForLockchart sets it, and OnCylinderUpdated consumes it.
 */
using ElvoTor.Context;
using ElvoTor.CustomControls.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Messages.Cylinders;
using ElvoTor.Messages.CylinderGroups;
using ElvoTor.Messages.List;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.Columns;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Utils.Search;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.Messages.Columns;

namespace ElvoTor.ViewModels.Fragments.Lockchart
{
    public partial class ViewModelFragmentLockchart : ViewModelSearchableLockchart<KeyListItemAdapter, CylinderListItemAdapter>
    {
        #region Handlers

        /// <summary>
        /// This method will handle the message for specific key
        /// </summary>
        /// <param name="message"></param>
        private void OnUpdateKeyForLockchart(KeyScannedLockchartMessage message)
        {
            // The pending-selection flag is read and cleared before the search. A request to
            // select a scanned key is therefore used up by this scan whether or not the key is
            // found.
            bool editModePending = selectingScannedKey;
            selectingScannedKey = false;
            bool result = KeyListLockchartService.SearchScannedKey(message.ElectronicKey);
            // The search index reset depends only on resetKeySearchIndexOnScan, not on whether the
            // scanned key was found.
            if (resetKeySearchIndexOnScan == true)
                keySearchIndex = 0;
            // When the key is not found, nothing below runs and the chart is not repainted.
            if (result == true)
            {
                // The scanned key becomes the lockchart's key being edited, and the status changes
                // below are written through that context property.
                ProgramContext.Current.Lockchart.KeyBeingEdited = message.ElectronicKey;
                if (message.ElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
                {
                    // A dynamic key that is pending becomes CurrentDynamicKeyPending; any other
                    // dynamic key becomes CurrentKey.
                    if (message.ElectronicKey.JobElementStatus == JobElementStatus.DynamicKeyPending)
                    {
                        ProgramContext.Current.Lockchart.KeyBeingEdited.JobElementStatus = JobElementStatus.CurrentDynamicKeyPending;
                    }
                    else
                    {
                        ProgramContext.Current.Lockchart.KeyBeingEdited.JobElementStatus = JobElementStatus.CurrentKey;
                    }
                    // Blinking edit mode starts only when a scanned-key selection was pending. The
                    // dynamic-keys edit mode and EditModeKeys are set for every found dynamic key.
                    if (editModePending)
                        EnableEditMode();
                    ProgramContext.Current.Lockchart.LockchartEditMode = LockchartEditMode.DynamicKeys;
                    EditModeKeys = true;
                    Changed(() => EditModeKeys);
                    Changed(() => BlinkingEditMode);
                }
                else
                {
                    // A key that is not dynamic is only marked as current, and the edit mode is
                    // left unchanged.
                    ProgramContext.Current.Lockchart.KeyBeingEdited.JobElementStatus = JobElementStatus.CurrentKey;
                }
                // Sends a RefreshLockchartRequestMessage, which is the message type
                // OnRefreshLockchartMessage handles by repainting the chart.
                MessageManager.Send(new RefreshLockchartRequestMessage());
            }

        }

        /// <summary>
        /// Turns on the blinking flag, starts blinkTimer and raises the change notification so the
        /// view picks up the blinking state.
        /// </summary>
        private void EnableEditMode()
        {
            BlinkingEditMode = true;
            blinkTimer.Start();
            Changed(() => BlinkingEditMode);
        }

        /// <summary>
        /// This method will handle the message for CylinderGroupCreatedMessage
        /// </summary>
        /// <param name="message"></param>
        private void OnCylinderGroupCreated(CylinderGroupCreatedMessage message)
        {
            // Like the other cylinder handlers, this one returns the list to normal data mode
            // before the service changes it, and then rebuilds the cylinder axis.
            CylinderListLockchartService.SetDataMode(CylinderList, CylinderListDataMode.Normal);
            CylinderListLockchartService.CreateCylinderGroup(new CylinderListItemCylinderGroupAdapter(message.CylinderGroup));
            // The refresh is called directly with a new message, so no group ID or closed state is
            // set here for it to select.
            OnRefreshCylinderListForLockchartMesage(new RefreshCylinderListLockchartMessage());
        }
        /// <summary>
        /// This method will handle the message for CylinderGroupUpdatedMessage
        /// </summary>
        /// <param name="message"></param>
        private void OnCylinderGroupUpdated(CylinderGroupUpdatedMessage message)
        {
            CylinderListLockchartService.SetDataMode(CylinderList, CylinderListDataMode.Normal);
            // A new group adapter wraps the message's group before the service updates its entry.
            CylinderListLockchartService.UpdateCylinderGroup(new CylinderListItemCylinderGroupAdapter(message.CylinderGroup));
            OnRefreshCylinderListForLockchartMesage(new RefreshCylinderListLockchartMessage());
        }
        /// <summary>
        /// This method will handle the message for CylinderGroupDeletedMessage
        /// </summary>
        /// <param name="message"></param>
        private void OnCylinderGroupDeleted(CylinderGroupDeletedMessage message)
        {
            CylinderListLockchartService.SetDataMode(CylinderList, CylinderListDataMode.Normal);
            // The service receives the group object itself here, not an adapter, unlike the create
            // and update handlers.
            CylinderListLockchartService.DeleteCylinderGroup(message.CylinderGroup);
            OnRefreshCylinderListForLockchartMesage(new RefreshCylinderListLockchartMessage());
        }

        /// <summary>
        /// This method will handle the message for CylinderUpdatedMessage
        /// </summary>
        /// <param name="message"></param>
        private void OnCylinderUpdated(CylinderUpdatedMessage message)
        {
            // A preceding OnCylinderUpdatedForLockchart call sets this flag, so exactly one
            // CylinderUpdatedMessage is ignored and the flag is cleared.
            if (skipNextCylinderUpdate)
            {
                skipNextCylinderUpdate = false;
                return;
            }
            // This placeholder is replaced in both branches below.
            CylinderListItemCylinderAdapter newSelectedItem = new CylinderListItemCylinderAdapter(new Cylinder());
            // A non-zero IDCylinderGroup makes the new item a grouped adapter; otherwise it is a
            // plain cylinder adapter.
            if (message.Cylinder.IDCylinderGroup != 0)
            {
                newSelectedItem = new CylinderListItemCylinderGroupedAdapter(message.Cylinder);
                newSelectedItem.ID.ItemType = CylinderListItemType.CylinderGrouped;

            }
            else
            {
                newSelectedItem = new CylinderListItemCylinderAdapter(message.Cylinder);
                newSelectedItem.ID.ItemType = CylinderListItemType.CylinderGrouped;
            }

            // An item whose IDSystem is 0 ends the handler before the list or the search are
            // touched.
            if (newSelectedItem.IDSystem == 0) return;
            CylinderListLockchartService.SetDataMode(CylinderList, CylinderListDataMode.Normal);
            ObservableCollection<KeyListItemAdapter> keyList = new();
            UpdateRepresentationSearchFilter(false);
            // Unflipped, the cylinders are horizontal items and the keys vertical ones.
            if (LockchartController.Flipped == false)
            {
                var cylindersList = new ObservableCollection<CylinderListItemAdapter>();
                // Copies the horizontal items as cylinder adapters so that one entry can be
                // swapped by index.
                for (int i = 0; i < horizontalItems.Count; i++)
                    cylindersList.Add(horizontalItems[i] as CylinderListItemAdapter);
                // When the cylinder is not currently on the axis, the handler stops and nothing is
                // re-searched or re-selected.
                if (cylindersList.FirstOrDefault(x => x.ID.ID == newSelectedItem.ID.ID) == null)
                    return;
                // The entry with the matching ID is replaced in place, so the updated cylinder
                // keeps its position in the list.
                cylindersList[cylindersList.IndexOf(cylindersList.FirstOrDefault(d => d.ID.ID == newSelectedItem.ID.ID && newSelectedItem.Type != CylinderListItemTypeType.G))] = newSelectedItem;
                // The backing field gets a new collection directly, so the view hears nothing
                // until the Changed calls at the end.
                horizontalItems = new ObservableCollection<object>(cylindersList);
                // The selected key is saved before the search because the search rebuilds both
                // item lists.
                KeyListItemAdapter selectedKey = (KeyListItemAdapter)SelectedVerticalItem;

                // Reapplying the search can rebuild horizontalItems and verticalItems. For that
                // reason both lists are read again afterwards instead of reusing cylindersList.
                SearchButtonCommand.Execute(null);
                cylindersList.Clear();
                for (int i = 0; i < horizontalItems.Count; i++)
                    cylindersList.Add(horizontalItems[i] as CylinderListItemAdapter);
                for (int i = 0; i < verticalItems.Count; i++)
                    keyList.Add(verticalItems[i] as KeyListItemAdapter);
                // Focus moves to the cylinder's group when that group is in the rebuilt list;
                // otherwise it moves to the first item, or to none when the list is empty.
                if (cylindersList.FirstOrDefault(d => d.ID.ID == message.Cylinder.IDCylinderGroup) != null)
                    selectedHorizontalItem = cylindersList.FirstOrDefault(d => d.ID.ID == message.Cylinder.IDCylinderGroup);
                else
                    selectedHorizontalItem = horizontalItems.FirstOrDefault();

                // The key selected before the search is found again by ID. With no prior selection
                // the first key is used, or none when the key list is empty.
                if (selectedKey != null)
                    selectedVerticalItem = keyList.FirstOrDefault(d => d.ID.ID == selectedKey.ID.ID);
                else
                    selectedVerticalItem = keyList.FirstOrDefault();

                // These notifications let the view pick up the rebuilt lists and the new cylinder
                // selection.
                Changed(() => VerticalItems);
                Changed(() => HorizontalItems);
                Changed(() => SelectedHorizontalItem);
            }
            else
            {
                // Flipped, the same steps run with the axes swapped: cylinders are vertical items
                // and the selected key is the horizontal selection.
                var cylindersList = new ObservableCollection<CylinderListItemAdapter>();
                for (int i = 0; i < verticalItems.Count; i++)
                    cylindersList.Add(verticalItems[i] as CylinderListItemAdapter);
                if (cylindersList.FirstOrDefault(x => x.ID.ID == newSelectedItem.ID.ID) == null)
                    return;
                cylindersList[cylindersList.IndexOf(cylindersList.FirstOrDefault(d => d.ID.ID == newSelectedItem.ID.ID && newSelectedItem.Type != CylinderListItemTypeType.G))] = newSelectedItem;
                verticalItems = new ObservableCollection<object>(cylindersList);
                KeyListItemAdapter selectedKey = (KeyListItemAdapter)SelectedHorizontalItem;
                SearchButtonCommand.Execute(null);
                cylindersList.Clear();
                for (int i = 0; i < verticalItems.Count; i++)
                    cylindersList.Add(verticalItems[i] as CylinderListItemAdapter);
                for (int i = 0; i < horizontalItems.Count; i++)
                    keyList.Add(horizontalItems[i] as KeyListItemAdapter);
                // Focus moves to the cylinder's group when that group is in the rebuilt vertical
                // list, and otherwise to the first vertical item.
                if (cylindersList.FirstOrDefault(d => d.ID.ID == message.Cylinder.IDCylinderGroup) != null)
                    selectedVerticalItem = cylindersList.FirstOrDefault(d => d.ID.ID == message.Cylinder.IDCylinderGroup);
                else
                    selectedVerticalItem = verticalItems.FirstOrDefault();
                // The saved key is found again by ID among the horizontal items. Without one, the
                // first key is used.
                if (selectedKey != null)
                    selectedHorizontalItem = keyList.FirstOrDefault(d => d.ID.ID == selectedKey.ID.ID);
                else
                    selectedHorizontalItem = keyList.FirstOrDefault();
                Changed(() => HorizontalItems);
                Changed(() => VerticalItems);
                Changed(() => SelectedVerticalItem);
            }

        }

        /// <summary>
        /// This method will handle the message for CylinderUpdatedForLockchartMessage
        /// </summary>
        /// <param name="message"></param>
        private void OnCylinderUpdatedForLockchart(CylinderUpdatedForLockchartMessage message)
        {
            // Makes OnCylinderUpdated ignore the next CylinderUpdatedMessage, since this handler
            // rebuilds the cylinder list itself further down.
            this.skipNextCylinderUpdate = true;
            CylinderListLockchartService.SetDataMode(CylinderList, CylinderListDataMode.Normal);
            CylinderListItemType type = CylinderListItemType.Cylinder;
            // The item type comes from the old group. Example: IDOldCylinderGroup 12 gives
            // CylinderGrouped, and 0 gives Cylinder.
            if (message.IDOldCylinderGroup != 0)
            {
                type = CylinderListItemType.CylinderGrouped;
            }
            // The service is reset for the cylinder's system before the entity update and the
            // group move are applied.
            CylinderListLockchartService.Reset(message.Cylinder.IDSystem, true);
            CylinderListLockchartService.UpdateEntity(new CylinderListItemCylinderAdapter(message.Cylinder), type, message.IDOldCylinderGroup);
            // Moves the cylinder in the service from its old group to its new one, using both IDs
            // from the message.
            CylinderListLockchartService.UpdateCylinderFromCylinderGroup(message.IDOldCylinderGroup, message.IDNewCylinderGroup);
            OnRefreshCylinderListForLockchartMesage(new RefreshCylinderListLockchartMessage());
        }

        private void OnCylinderCreated(CylinderCreatedMessage message)
        {
            CylinderListLockchartService.SetDataMode(CylinderList, CylinderListDataMode.Normal);
            // The new cylinder is wrapped in a plain cylinder adapter even when it has a group,
            // and the service is left to place it.
            CylinderListLockchartService.CreateCylinder(new CylinderListItemCylinderAdapter(message.Cylinder));
            OnRefreshCylinderListForLockchartMesage(new RefreshCylinderListLockchartMessage());
        }

        private void OnCylinderDeleted(CylinderDeletedMessage message)
        {
            CylinderListLockchartService.SetDataMode(CylinderList, CylinderListDataMode.Normal);
            // The service receives the cylinder object itself, and the axis is rebuilt afterwards.
            CylinderListLockchartService.DeleteCylinder(message.Cylinder);
            OnRefreshCylinderListForLockchartMesage(new RefreshCylinderListLockchartMessage());

        }


        private void OnMultipleCylinderCreated(MultipleCylinderCreatedMessage message)
        {
            CylinderListLockchartService.SetDataMode(CylinderList, CylinderListDataMode.Normal);
            // The service returns one adapter for the created batch. Only a grouped adapter causes
            // the group row below to be updated.
            var cylinder = CylinderListLockchartService.CreateMultipleCylinder(message.Cylinders);
            if (cylinder is CylinderListItemCylinderGroupedAdapter)
            {
                // The group row is searched on whichever axis currently holds cylinders.
                if (LockchartController.Flipped)
                {
                    foreach (var item in VerticalItems)
                    {
                        // The row must match both the cylinder's group ID and the group type G.
                        // The first such row is updated and the loop stops.
                        if (((CylinderListItemAdapter)item).ID.ID == cylinder.UnderlyingCylinder.IDCylinderGroup
                           && ((CylinderListItemAdapter)item).Type == CylinderListItemTypeType.G)
                        {
                            CylinderListLockchartService.UpdateCylinderGroup((CylinderListItemCylinderGroupAdapter)item);
                            break;
                        }
                    }
                }
                else
                {
                    foreach (var item in HorizontalItems)
                    {
                        if (((CylinderListItemAdapter)item).ID.ID == cylinder.UnderlyingCylinder.IDCylinderGroup
                            && ((CylinderListItemAdapter)item).Type == CylinderListItemTypeType.G)
                        {
                            CylinderListLockchartService.UpdateCylinderGroup((CylinderListItemCylinderGroupAdapter)item);
                            break;
                        }
                    }
                }
            }
            // The axis is rebuilt whether or not a group was updated.
            OnRefreshCylinderListForLockchartMesage(new RefreshCylinderListLockchartMessage());

        }

        /// <summary>
        /// This method will handle the message for refreshing the cylinder list of the lockchart
        /// </summary>
        /// <param name="message"></param>
        private void OnRefreshCylinderListForLockchartMesage(RefreshCylinderListLockchartMessage message)
        {
            // refreshingCylinderList stays true until the new source data is set.
            // cylinderListRefreshed is set here and is not cleared in this method.
            this.refreshingCylinderList = true;
            this.cylinderListRefreshed = true;
            int index = 0;
            int iDCylinderGroupIsInList = -1;
            // The requested group and its closed state are stored in fields before the list is
            // fetched.
            idCylinderGroup = message.IDCylGroup;
            cylinderGroupClosed = message.Closed;
            // The list is fetched again for the current system, using the selected state filter
            // and structure filter.
            CylinderList = CylinderListLockchartService.GetCylinderListBySystem(ProgramContext.Current.System.CurrentSystem.ID, SelectedFilterStates, true, SelectedFilterStructure);

            if (LockchartController.Flipped == false)
            {
                // The old position is taken before the collection is replaced. It is -1 when the
                // selected item is not in the list.
                index = horizontalItems.IndexOf(selectedHorizontalItem);

                horizontalItems = new ObservableCollection<object>();
                for (int i = 0; i < CylinderList.Count; i++)
                {
                    horizontalItems.Add(CylinderList[i]);
                    // With a non-zero IDCylGroup, the position of a matching CylinderGroup row is
                    // recorded. If several match, the last one wins.
                    if (message.IDCylGroup != 0)
                    {
                        if (CylinderList[i].ID.ID == message.IDCylGroup)
                        {
                            if (CylinderList[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                                iDCylinderGroupIsInList = i;
                        }
                    }
                }

                // The old position is clamped into the new list. Example: position 7 in a list now
                // holding 5 items gives 4, and -1 gives 0. An empty list keeps the value
                // unchanged.
                if (horizontalItems.Count > 0)
                {
                    if (index > 0)
                    {
                        if (index >= horizontalItems.Count)
                            index = horizontalItems.Count - 1;
                    }
                    if (index < 0) index = 0;
                }
                // A requested group that is present overrides the remembered position. Example:
                // the group at position 2 selects 2 even if the old position was 4.
                if (iDCylinderGroupIsInList != -1) index = iDCylinderGroupIsInList;




                // The chosen position is stored in selectedCylinderIndex, even when the list is
                // empty.
                selectedCylinderIndex = index;
                // The search context gets the new list as its source before the refreshing flag is
                // cleared.
                SearchContext2.SetSourceData(CylinderList);
                refreshingCylinderList = false;
                // An empty filtered list leaves no item selected.
                selectedHorizontalItem = horizontalItems.ElementAtOrDefault(index);

                // Only HorizontalItems is notified, and the selection is written to the field
                // without its own notification.
                Changed(() => HorizontalItems);
            }
            else
            {
                // The flipped branch applies the same index rules to the vertical items.
                index = verticalItems.IndexOf(selectedVerticalItem);

                verticalItems = new ObservableCollection<object>();
                for (int i = 0; i < CylinderList.Count; i++)
                {
                    verticalItems.Add(CylinderList[i]);
                    if (message.IDCylGroup != 0)
                    {
                        if (CylinderList[i].ID.ID == message.IDCylGroup)
                        {
                            if (CylinderList[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                                iDCylinderGroupIsInList = i;
                        }
                    }
                }

                if (verticalItems.Count > 0)
                {
                    if (index > 0)
                    {
                        if (index >= verticalItems.Count)
                            index = verticalItems.Count - 1;
                    }
                    if (index < 0) index = 0;
                }
                // As in the horizontal case, a requested group found in the list takes precedence
                // over the clamped position.
                if (iDCylinderGroupIsInList != -1) index = iDCylinderGroupIsInList;




                selectedCylinderIndex = index;
                SearchContext2.SetSourceData(CylinderList);
                refreshingCylinderList = false;
                // Like the horizontal case, an empty filtered list leaves no item selected.
                selectedVerticalItem = verticalItems.ElementAtOrDefault(index);
                Changed(() => VerticalItems);
            }

            // Runs after either axis has been rebuilt, so the search is reset against the new
            // list.
            OnResetSearch();
        }

        /// <summary>
        /// This method will handle the message for refreshing lockchart report range
        /// </summary>
        /// <param name="message"></param>
        private void OnReportRangeChangedMessage(ReportRangeChangedMessage message)
        {
            // The first and last item of each axis are handed to the controller unchanged.
            LockchartController.SetReportRange(message.FirstHorizontalItem, message.LastHorizontalItem, message.FirstVerticalItem, message.LastVerticalItem);
        }

        private void OnColumnsChanged(ColumnsChangedMessage message)
        {
            // Only column changes for the lockchart's cylinder or key sections rebuild the list
            // columns. Any other section is ignored.
            if (message.ColumnsDataModel.Collection != ColumnsSection.LockchartCylinders && message.ColumnsDataModel.Collection != ColumnsSection.LockchartKeys) return;
            RefreshListColumns();

        }

        private void OnRefreshLockchartMessage(RefreshLockchartRequestMessage message)
        {
            // The repaint is skipped when no controller exists yet.
            if (LockchartController != null)
                LockchartController.Repaint();
        }

        private void OnFocusToLockchartRequest(FocusToLockchartRequestMessage message)
        {
            // Focus is passed to the lockchart's access cells through the controller. There is no
            // null check here, unlike the repaint handler.
            LockchartController.GiveFocusToLockchartAccesses();
        }

        #endregion
    }
}
