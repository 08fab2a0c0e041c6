using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using ElvoTor.Context;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Messages;
using ElvoTor.Messages.Cylinders;
using ElvoTor.Messages.List;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Types.UI;
using ElvoTor.Types.Lists;
using ElvoTor.Types.Cylinders;
using ElvoTor.Parameters.Cylinders;

namespace ElvoTor.ViewModels.Fragments.Cylinders
{
    /// <summary>
    /// Class containing the view logic for the cylinder list.
    /// </summary>
    public partial class ViewModelFragmentCylinderList : ViewModelSearchable<CylinderListItemAdapter>
    {
        /// <summary>
        /// Asynchronously refreshes the busy indicator and notifies that the cylinder list data is loaded.
        /// </summary>
        /// <remarks>Nothing is done when <see cref="CylinderListService"/> already reports the data as loaded.</remarks>
        protected async void AsyncBackgroundListDataLoad()
        {
            // When the service already reports the data as loaded, neither the notification nor
            // the message is sent.
            if (!this.CylinderListService.DataLoaded)
            {
                await Task.Delay(5);

                // Dispatcher.Invoke returns the Task of the async lambda, so the await waits until
                // the delay and the BusyVisibility notification on the UI thread have finished
                // before the loaded message is sent.
                await Application.Current.Dispatcher.Invoke(async () =>
                {
                    await Task.Delay(10);

                    this.Changed(nameof(BusyVisibility));
                });

                await Task.Delay(10);

                // Component notifies that data is loaded.
                this.MessageManager.Send(new ListDataLoadedMessage(ListEntityType.CylinderList, true));
            }
        }

        /// <summary>
        /// Changes the selected system asynchronously.
        /// </summary>
        protected async void AsyncSystemChange()
        {
            this.dataReloading = true;

            await Task.Delay(5);

            // The flag is set again on the UI thread, after the short delay, before BusyVisibility
            // is raised.
            await Application.Current.Dispatcher.Invoke(async () =>
            {
                this.dataReloading = true;

                await Task.Delay(10);
            });

            await Task.Delay(10);

            this.Changed(nameof(BusyVisibility));
        }

        /// <summary>
        /// Updates the data items by grouping cylinders and cylinder groups, applying visual details, 
        /// and allowing animation for visual highlights.
        /// </summary>
        protected async void AsyncGroupListViewItems(ObservableCollection<CylinderListItemAdapter> data)
        {
            ObservableCollection<CylinderListItemAdapter> cylinders = new ObservableCollection<CylinderListItemAdapter>();

            // Only group, grouped-cylinder and cylinder items are copied, in their original order.
            // Items of any other type are left out of the grouped list.
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                {
                    // Group node states are reset to None unless the pass comes from a node state
                    // change, which keeps expanded or collapsed states the user just set.
                    if (!this.nodeStateChanged)
                    {
                        data[i].NodeState = ListNodeState.None;
                    }

                    cylinders.Add(data[i]);
                }

                if (data[i].ID.ItemType == CylinderListItemType.CylinderGrouped)
                {
                    CylinderListItemCylinderGroupedAdapter cylinderGroupedAdapter = (CylinderListItemCylinderGroupedAdapter)data[i];

                    // The header of the cylinder's group is requested before the cylinder is
                    // added, so the header always comes before its cylinders in the list.
                    this.AddGroupHeaderItem(CylinderListItemType.CylinderGroup, cylinderGroupedAdapter.UnderlyingCylinder.IDCylinderGroup, cylinders);

                    cylinders.Add(data[i]);
                }

                if (data[i].ID.ItemType == CylinderListItemType.Cylinder)
                {
                    cylinders.Add(data[i]);
                }
            }

            // The grouped list replaces DataItems and becomes the filtered data only on a plain
            // refresh. During a reload or a node state change, the items built here are discarded.
            if (!this.dataReloading && !this.nodeStateChanged)
            {
                this.DataItems = cylinders;
                this.CylinderListService.SetDataMode(this.DataItems, CylinderListDataMode.Filtered);
            }

            bool notify_anyway = false;

            // The reload flag is consumed by exactly one grouping pass, so the next pass can
            // replace DataItems again.
            if (this.dataReloading)
            {
                // current refresh due to load data.
                notify_anyway = true;

                this.dataReloading = false;
            }

            // if node state changes at least once.
            if (this.nodeStateChanged)
            {
                await Task.Delay(5);

                // The node state flag is cleared on the UI thread, so later passes reset group
                // node states again.
                await Application.Current.Dispatcher.Invoke(async () =>
                {
                    this.nodeStateChanged = false;

                    await Task.Delay(10);
                });

                await Task.Delay(10);
            }

            this.Changed(nameof(BusyVisibility));

            /* For fast-loading channels, it is necessary to introduce certain wait times and correct notification
             * sequencing, otherwise the visual item group may be left behind.
             * */
        }

        /// <summary>
        /// Responds to a cylinder being updated.
        /// </summary>
        /// <remarks>When the cylinder was moved between cylinder groups, the move is applied to the list data,
        /// the data is refreshed and the updated cylinder is selected again. Otherwise the list item of the
        /// updated cylinder is replaced, the data is refreshed and the current search is applied again.</remarks>
        /// <param name="message">The message containing details about the cylinder update event.</param>
        public async void OnCylinderUpdatedAsync(CylinderUpdatedMessage message)
        {
            if (this.ParameterManager.ExistsParameter<CylinderChangedFromCylinderGroupParameter>())
            {
                CylinderChangedFromCylinderGroupParameter parameter = this.ParameterManager.GetParameter<CylinderChangedFromCylinderGroupParameter>();

                // The list is refreshed and put into Normal mode before the move is applied, so
                // the move works on the full data and not on a filtered subset.
                await this.RefreshDataAsync(false);

                this.CylinderListService.SetDataMode(this.DataItems, CylinderListDataMode.Normal);

                this.CylinderListService.UpdateCylinderFromCylinderGroup(
                    parameter.IDOldCylinderGroup,
                    parameter.IDNewCylinderGroup,
                    ProgramContext.Current.System.CurrentSystem.ID);

                // The second refresh shows the moved cylinder under its new group, and the search
                // source is then reset to the new items.
                await this.RefreshDataAsync(false);
                this.SearchContext.SetSourceData(this.DataItems);
                this.Changed(nameof(BusyVisibility));

                for (int i = 0; i < this.DataItems.Count; i++)
                {
                    if (this.DataItems[i].ID.ID == message.Cylinder.ID)
                    {
                        // A group can carry the same ID as the cylinder. Group items are skipped
                        // so that only the cylinder row is selected.
                        if (this.DataItems[i].ID.ItemType != CylinderListItemType.CylinderGroup)
                        {
                            // Clearing the selection and raising the change first makes the
                            // following reselection a real change even when the same item was
                            // selected before, so the list highlights it again.
                            this.SelectedItem = null; // trick: deselect and reselect to actually have highlighted.

                            this.Changed(nameof(SelectedItem));

                            this.SelectedItem = this.DataItems[i];

                            this.Changed(nameof(SelectedItem));

                            break;
                        }
                    }
                }
            }
            else
            {
                // Only the first row that matches both ID and type is replaced, and the adapter
                // keeps the kind of row it was, plain or grouped.
                for (int i = 0; i < this.DataItems.Count; i++)
                {
                    if (this.DataItems[i].ID.ID == message.Cylinder.ID)
                    {
                        if (this.DataItems[i].ID.ItemType == CylinderListItemType.Cylinder)
                        {
                            this.DataItems[i] = new CylinderListItemCylinderAdapter(message.Cylinder);

                            break;
                        }
                    }

                    if (this.DataItems[i].ID.ID == message.Cylinder.ID)
                    {
                        if (this.DataItems[i].ID.ItemType == CylinderListItemType.CylinderGrouped)
                        {
                            this.DataItems[i] = new CylinderListItemCylinderGroupedAdapter(message.Cylinder);

                            break;
                        }
                    }
                }

                await this.RefreshDataAsync(true);
                this.SearchContext.SetSourceData(this.DataItems);
                this.Changed(nameof(BusyVisibility));
                // The current search text is applied again because the search source data has just
                // been replaced.
                this.SearchContext.Search(this.SearchTextLabel);
            }
        }
    }
}
