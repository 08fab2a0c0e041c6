/*
 * Adds keyboard and editing behavior to a grid. Once attached, it waits for the grid's Loaded
 * event and then hooks three grid events: beginning an edit, key down and preview key down. Before
 * an edit starts, an optional per-column handler decides whether the editor may open. The Enter
 * key either runs a row's click command or opens its cell for editing, and Down and Shift+Down are
 * handled here in place of the grid's own navigation.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ElvoTor.CustomControls;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.UIModel.Columns.CellEditorHandlers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Application = System.Windows.Application;

namespace ElvoTor.Utils.UI
{
    public partial class GridViewBehavior : Behavior<CustomRadGridView>
    {
        #region Attach+Detach
        /// <summary>
        /// Subscribes only to Loaded, so the grid events are wired once the control is in the
        /// visual tree.
        /// </summary>
        protected override void OnAttached()
        {
            AssociatedObject.Loaded += new System.Windows.RoutedEventHandler(this.OnGridViewLoaded);
        }

        /// <summary>
        /// Unhooks Loaded and the three grid events that were wired on load.
        /// </summary>
        protected override void OnDetaching()
        {
            if (AssociatedObject != null)
                AssociatedObject.Loaded -= new System.Windows.RoutedEventHandler(this.OnGridViewLoaded);

            if (this.GridView != null)
            {
                this.GridView.KeyDown -= this.GridViewKeyDown;
                this.GridView.PreviewKeyDown -= this.GridViewPreviewKeyDown;
                this.GridView.BeginningEdit -= this.OnRowBeginEdit;
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Handles the control loaded event to hook up the grid events
        /// </summary>
        /// <param name="sender">The control</param>
        /// <param name="e">The event information</param>
        private async void OnGridViewLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Loaded can fire more than once, so each handler is removed before it is added. This
            // keeps one subscription per event instead of stacking duplicates.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.GridView.KeyDown -= this.GridViewKeyDown;
                this.GridView.PreviewKeyDown -= this.GridViewPreviewKeyDown;
                this.GridView.BeginningEdit -= this.OnRowBeginEdit;
                this.GridView.KeyDown += this.GridViewKeyDown;
                this.GridView.PreviewKeyDown += this.GridViewPreviewKeyDown;
                this.GridView.BeginningEdit += this.OnRowBeginEdit;
            }));
        }

        /// <summary>
        /// An async void handler for BeginningEdit. The grid reads e.Cancel when the handler
        /// returns, so the decision must be made before the first await.
        /// </summary>
        private async void OnRowBeginEdit(object? sender, GridViewBeginningEditRoutedEventArgs e)
        {
            bool canEdit = false;

            if (!GridView.IsReadOnly)
            {
                // Columns that are not custom columns, and custom columns without a handler type,
                // are always editable. A column that has a handler type but a null Tag stays
                // non-editable.
                if (e.Cell.Column is GridViewCustomColumn column)
                {
                    if (column.CellEditionHandlerType != null)
                    {
                        // A new handler instance is created for each edit attempt. The column Tag
                        // is parsed as an integer and passed with the row's data context.
                        ICellEditionHandler cellEditionHandler = (ICellEditionHandler)Activator.CreateInstance(column.CellEditionHandlerType);

                        if (column.Tag != null)
                        {
                            canEdit = cellEditionHandler.CanShowEditor(e.Cell.DataContext, int.Parse(column.Tag.ToString()));
                        }
                    }
                    else
                    {
                        canEdit = true;
                    }
                }
                else
                {
                    canEdit = true;
                }

                e.Cancel = !canEdit;

                // Awaiting an empty item queued at Input priority lets pending input run first.
                // The short delay then gives the grid time to settle before edit mode is forced on
                // an allowed cell.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {

                    }), DispatcherPriority.Input);

                await Task.Delay(5);

                if (canEdit)
                {
                    if (!e.Cell.IsInEditMode)
                    {
                        e.Cell.BeginEdit();
                    }
                }
            }
        }

        /// <summary>
        /// Enter key shortcut
        /// </summary>
        private async void GridViewKeyDown(object? sender, KeyEventArgs e)
        {
            // This runs only when the modifier state is not exactly Control and not exactly Shift.
            // A combination such as Ctrl+Shift still passes.
            if (System.Windows.Input.Keyboard.Modifiers != ModifierKeys.Control && System.Windows.Input.Keyboard.Modifiers != ModifierKeys.Shift)
            {
                Key keyOfe = e.Key;
                // The key's enum name is compared with a localized string, so the shortcut key
                // comes from the language resources.
                if (keyOfe.ToString().Equals(this.LanguageManager["CLIQenter"]))
                {
                    var grid = GridView.CurrentCell;
                    if (grid != null)
                    {
                        // Rows whose data context is a line or group adapter get in-place editing.
                        // Any other row runs its adapter's click command instead.
                        if (grid.DataContext is not KeyListItemKeyLineAdapter &&
                            grid.DataContext is not KeyListItemKeyGroupAdapter)
                        {
                            ((KeyListItemAdapter)grid.DataContext).ClickNodeCommand.Execute(null!);
                        }
                        else
                        {
                            // Focus is taken first and then a short delay follows, so the cell is
                            // focused before it is selected and put into edit mode.
                            bool isFocus = grid.Focus();

                            await Task.Delay(5);


                            grid.IsSelected = true;
                            if (!grid.IsInEditMode) grid.BeginEdit();
                            e.Handled = true;

                        }
                    }
                }
            }
        }


        /// <summary>
        /// Arrow keys shortcuts
        /// </summary>
        private async void GridViewPreviewKeyDown(object? sender, KeyEventArgs e)
        {
            // Down keys are handled in preview, before the grid's own handling. In every mode, a
            // plain Down becomes the grid's MoveDown command.
            if (GridView.SelectionMode == SelectionMode.Extended)
            {
                if (e.Key == Key.Down && e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
                {
                    // During a copy/paste operation the event is left unhandled.
                    if (GridView.CopyPasteStarted)
                        return;

                    e.Handled = true;

                    bool keepSelection = true;
                    int selecteMinItemIndex = -1;
                    int selecteMaxItemIndex = -1;
                    int selecteSelectedItemIndex = -1;

                    // This finds the lowest and highest item indexes in the selection and the
                    // index of the current SelectedItem.
                    for (int j = 0; j < GridView.Items.Count; j++)
                    {
                        for (int i = 0; i < GridView.SelectedItems.Count; i++)
                        {
                            if (GridView.SelectedItem == GridView.Items[j])
                                selecteSelectedItemIndex = j;

                            if (GridView.SelectedItems[i] == GridView.Items[j])
                            {
                                if (selecteMinItemIndex == -1)
                                {
                                    selecteMinItemIndex = j;
                                }
                                else if(selecteMinItemIndex > j){
                                    selecteMinItemIndex = j;
                                }
                            }
                            
                            if (GridView.SelectedItems[i] == GridView.Items[j])
                            {
                                if (selecteMaxItemIndex == -1)
                                {
                                    selecteMaxItemIndex = j;
                                }
                                else if (selecteMaxItemIndex < j)
                                {
                                    selecteMaxItemIndex = j;
                                }
                            }
                        }
                    }

                    // The selection is copied before it is cleared, because the single-row case
                    // below searches the saved items again.
                    ObservableCollection<object> selectedItems = new ObservableCollection<object>();

                    for (int i = 0; i < GridView.SelectedItems.Count; i++)
                    {
                        selectedItems.Add(GridView.SelectedItems[i]);
                    }

                    GridView.Dispatcher.Invoke(() => GridView.SelectedItems.Clear());

                    await GridView.Dispatcher.BeginInvoke(new Action(() =>
                    {
                    }));

                    // If the highest index is the last row, it is reduced by one, so the later max
                    // + 1 never goes past the last index.
                    if (selecteMaxItemIndex + 1 > GridView.Items.Count - 1)
                        selecteMaxItemIndex--;

                    // One selected row: min moves to the next row, and max is recomputed from the
                    // saved items and then reduced by one. For index 3 this gives min 4 and max 2.
                    if (selecteMinItemIndex == selecteMaxItemIndex)
                    {
                        keepSelection = false;
                        selecteMinItemIndex++;

                        for (int j = 0; j < GridView.Items.Count; j++)
                        {
                            for (int i = 0; i < selectedItems.Count; i++)
                            {
                                if (selectedItems[i] == GridView.Items[j])
                                    selecteMaxItemIndex = j;
                            }
                        }
                        selecteMaxItemIndex--;

                        GridView.SelectItemsRange(selecteMinItemIndex, selecteMinItemIndex, true);
                    }

                    // If the current item is at or above the block's start, both ends move in by
                    // one. For rows 2–5 with current 2, this selects 3 and then passes range 3 to
                    // 5. If the current item is 5, the range passed is 2 to 6, which extends the
                    // block by one row.
                    if (selecteMinItemIndex < selecteMaxItemIndex)
                    {
                        keepSelection = false;

                        if (selecteSelectedItemIndex <= selecteMinItemIndex)
                        {
                            selecteMinItemIndex++;
                            selecteMaxItemIndex--;
                            GridView.SelectItemsRange(selecteMinItemIndex, selecteMinItemIndex, true);
                        }
                    }

                    // The final range call goes from min to max + 1, with false as its third
                    // argument.
                    GridView.SelectItemsRange(selecteMinItemIndex, selecteMaxItemIndex + 1, false);

                    if (keepSelection)
                    {
                        await this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                        }));
                    }

                    // The key is marked handled, so the grid's own Shift+Down handling does not
                    // run afterwards.
                    e.Handled = true;
                }
                else if (e.Key == Key.Down)
                {
                    ExecuteGridCommand(RadGridViewCommands.MoveDown);
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Down)
            {
                // Outside Extended selection mode, only plain Down is intercepted. All other keys
                // fall through to the grid.
                ExecuteGridCommand(RadGridViewCommands.MoveDown);
                e.Handled = true;
            }
        }
        #endregion
    }
}
