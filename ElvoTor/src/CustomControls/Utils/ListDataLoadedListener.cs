using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ElvoTor.Messages.List;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Utils.MemoryManagement;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace ElvoTor.CustomControls.Utils
{
    /// <summary>
    /// Helper class that listens for list data loaded events and selects the first grid cell.
    /// Listener object is created when the view is created and in its constructor is subscribed to list data loaded event.
    /// When this event is raised, selection of the first grid cell is performed.
    /// </summary>
    public class ListDataLoadedListener : IDisposable
    {
        /// <summary>
        /// View with the grid.
        /// </summary>
        private RadGridView grid;

        /// <summary>
        /// Currently loaded list entity type.
        /// </summary>
        private ListEntityType listEntityType;
        /// <summary>
        /// Resolved lazily through the MessageManager property, so the service locator is queried
        /// only on first use.
        /// </summary>
        private IMessageManager messageManager;
        /// <summary>
        /// Set once any message has been handled while the grid was loaded, or once the Loaded
        /// handler has selected a cell; after that only Refresh messages trigger selection.
        /// </summary>
        private bool firstReload;
        /// <summary>
        /// Records that a matching message arrived, even before the grid was loaded, so
        /// GridLoadedHandler knows data is ready.
        /// </summary>
        private bool reloadOccurred;

        public ListDataLoadedListener(RadGridView gridView, ListEntityType listEntityType)
        {
            this.grid = gridView;
            this.grid.Loaded += GridLoadedHandler;
            this.listEntityType = listEntityType;
            // Subscribes in the constructor, so the listener receives messages from creation until
            // Dispose unsubscribes.
            ManageSubscription();
        }

        public void Dispose()
        {
            UnSubscribe();
            // Runs after unsubscribing, so no further messages reach this instance.
            new MemoryManagement().FlushMemory();
        }

        private IMessageManager MessageManager
        {
            get
            {
                if (this.messageManager == null)
                {
                    messageManager = ServiceLocator.Current.GetService<IMessageManager>();
                }
                return messageManager;
            }
        }

        private void ManageSubscription()
        {
            // Subscribe and Unsubscribe must pass the same method so the handler can be matched
            // and removed.
            MessageManager.Subscribe<ListDataLoadedMessage>(this.ProcessListDataLoadedMessage, false);
        }

        private void UnSubscribe()
        {
            MessageManager.Unsubscribe<ListDataLoadedMessage>(this.ProcessListDataLoadedMessage);
        }

        /// <summary>
        /// Handler of list data loaded event. If the reload of grid occured because record was created, updated or deleted (Refresh flag is true) - 
        /// rebinds data and selects the first cell. 
        /// If the reload of grid occured only because of sorting, filtering or paging, only selects first cell (since the grid data source stays the same).
        /// </summary>
        private void ProcessListDataLoadedMessage(ListDataLoadedMessage message)
        {
            // Messages for other entity types are ignored, so one listener per grid reacts only to
            // its own list.
            if (message.ListEntityType != this.listEntityType)
            {
                return;
            }
            reloadOccurred = true;

            //if the control is not loaded yet, data has to be rebinded
            if (!grid.IsLoaded)
            {
                // Selection is deferred to GridLoadedHandler, which checks reloadOccurred once the
                // grid is loaded.
                return;
            }

            // After the first handled load, a non-refresh message (sort, filter, page) does
            // nothing, because the selection persists on the same data source.
            if (firstReload)
            {
                if (message.Refresh)
                {
                    SelectFirstRecordAndRebind();
                }
            }
            else
            {
                if (message.Refresh)
                {
                    SelectFirstRecordAndRebind();
                }
                else
                {
                    SelectFirstGridCell();
                }
            }

            firstReload = true;
        }

        /// <summary>
        /// If grid load occured after the list data loaded event, select first cell
        /// </summary>
        private void GridLoadedHandler(object sender, RoutedEventArgs e)
        {
            // Nothing to select until a matching list message has arrived.
            if (!reloadOccurred)
            {
                return;
            }

            // The message handler has already handled selection for a loaded grid, so the cell is
            // not selected twice.
            if (firstReload)
            {
                return;
            }

            SelectFirstGridCell();
            firstReload = true;
        }

        /// <summary>
        /// Selects the first grid row and cell.
        /// </summary>
        private async void SelectFirstGridCell()
        {
            //trick for binding issue that occured when user filtered the grid and cleared selected item - row editing did not happened on click
            grid.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left) { RoutedEvent = Mouse.MouseDownEvent });
            await Task.Delay(10);

            grid.IsSynchronizedWithCurrentItem = true;

            // Repeats the simulated click and SelectCurrentUnit every 10 ms until the grid reports
            // a current item; an empty grid never gets one, so the loop stops when there are no
            // items.
            while (grid.CurrentItem == null && grid.Items.Count > 0)
            {
                //trick for binding issue that occured when user filtered the grid and cleared selected item - row editing did not happened on click
                grid.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left) { RoutedEvent = Mouse.MouseDownEvent });
                await grid.Dispatcher.BeginInvoke(new Action(() => RadGridViewCommands.SelectCurrentUnit.Execute(null)));
                await Task.Delay(10);
            }

            if (grid.CurrentItem != null)
            {
                // Column 0 is assumed to exist; a grid with no columns throws here.
                grid.CurrentCellInfo = new GridViewCellInfo(grid.CurrentItem, grid.Columns[0]);
                grid.CurrentColumn = grid.Columns[0];
                // An existing selection is kept and only filled in when nothing is selected.
                if (grid.SelectedItem == null)
                {
                    grid.SelectedItem = grid.CurrentCellInfo.Item;
                }
                //WORKAROUND FOR TELERIK 2017.2 upgrade problem: we have to wait here a little bit
                //for the selection to complete.
                await Task.Delay(10);
                // The cell container may not be realized yet, so it is checked before use.
                if (grid.CurrentCell != null)
                {
                    grid.CurrentCell.IsSelected = true;
                    // Focusable is cleared before Focus, so keyboard focus stays off the cell
                    // itself.
                    grid.CurrentCell.Focusable = false;
                    grid.CurrentCell.Focus();
                }
            }
            // CustomRadGridView tracks its own current column, which is reset to the first column
            // to match the selection.
            if (grid is CustomRadGridView)
            {
                ((CustomRadGridView)grid).CustomCurrentColumn = grid.Columns[0];
            }
        }

        /// <summary>
        /// Selects the first grid row and cell. Rebinds the data.
        /// </summary>
        private async void SelectFirstRecordAndRebind()
        {
            //trick for binding issue that occured when user filtered the grid and cleared selected item - row editing did not happened on click
            grid.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left) { RoutedEvent = Mouse.MouseDownEvent });
            await grid.Dispatcher.BeginInvoke(new Action(() => RadGridViewCommands.SelectCurrentUnit.Execute(null)));
            await Task.Delay(10);

            grid.IsSynchronizedWithCurrentItem = true;

            // Unlike SelectFirstGridCell, this keeps the current column, and it does not retry, so
            // no selection or rebind happens when there is no current item or column.
            if (grid.CurrentItem != null && grid.CurrentColumn != null)
            {
                grid.CurrentCellInfo = new GridViewCellInfo(grid.CurrentItem, grid.CurrentColumn);
                grid.CurrentColumn = grid.CurrentColumn;
                grid.SelectedItem = grid.CurrentCellInfo.Item;
                //WORKAROUND FOR TELERIK 2017.2 upgrade problem: we have to wait here a little bit
                //for the selection to complete.
                await Task.Delay(10);
                // The cell container may not be realized yet, so it is checked before use.
                if (grid.CurrentCell != null)
                {
                    grid.CurrentCell.IsSelected = true;
                    grid.CurrentCell.Focusable = false;
                    grid.CurrentCell.Focus();
                }
                // Rebind runs after the selection, so the refreshed data is reloaded with the
                // current row already set.
                grid.Rebind();
            }
            if (grid is CustomRadGridView)
            {
                ((CustomRadGridView)grid).CustomCurrentColumn = grid.Columns[0];
            }
        }
    }
}
