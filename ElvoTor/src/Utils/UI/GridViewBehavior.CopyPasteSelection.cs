/*
 * Drives Excel-style block selection on a CustomRadGridView. A left press inside a cell commits
 * any edit and makes the grid read-only. When the grid's CopyPasteInformation reports the clicked
 * cell as new, the press switches to extended cell selection and selects the rectangle between the
 * stored StartCell and the clicked cell. SelectCells turns both cells' data items into row indices
 * and marks every cell in that row and display-index range, while ScrollTo selects a range of
 * whole items. LoadColumns reacts to a columns change for the bound collection by pressing the
 * grid until it has a current item, then restores the current column by matching Tags.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Interactivity;
using System.Runtime.CompilerServices;
using System.Linq;
using ElvoTor.Messages.Columns;
using ElvoTor.ViewModels.Bases;
using ElvoTor.CustomControls;
using ElvoTor.CustomControls.Buttons;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace ElvoTor.Utils.UI
{
    // https://www.telerik.com/forums/copy-paste-cells

    public partial class GridViewBehavior : Behavior<CustomRadGridView>
    {
        #region "mouse functions"

        /// <summary>
        /// Rectangles and image buttons inside the grid are excluded, so pressing them never starts
        /// a selection.
        /// </summary>
        private async void GridView_MouseDown(Object sender, MouseEventArgs e)
        {
            if (e.OriginalSource is Visual && 
                !(e.OriginalSource is Rectangle) && 
                !(e.OriginalSource is ImageButton))
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // For Excel SpreadSheet
                    if (this.GridView.CopyPasteInformation != null)
                    {
                        // IsMouseClick works as a one-shot flag: a press that finds it set only
                        // clears it, so the next press is handled normally.
                        if (this.GridView.CopyPasteInformation.IsMouseClick)
                        {
                            this.GridView.CopyPasteInformation.IsMouseClick = false;
                            return;
                        }
                    }

                    // This is for the Excel style paste
                    bool success = this.GridView.CommitEdit();
                    // The grid turns read-only whether or not CommitEdit succeeded, so typing
                    // cannot change cells while a block is being chosen.
                    this.GridView.IsReadOnly = true; // Lets stop people pasting content from another cell --> We have our own way to handle the pasting

                    // Climbs from the pressed element to its enclosing GridViewCell; a press
                    // outside any cell leaves dep null and skips the selection.
                    DependencyObject dep = VisualTreeHelper.GetParent((DependencyObject)e.OriginalSource);
                    while ((dep != null) && !(dep is Telerik.Windows.Controls.GridView.GridViewCell))
                        dep = VisualTreeHelper.GetParent(dep);

                    if (dep is GridViewCell &&
                        this.GridView.CopyPasteInformation != null &&
                        this.GridView.CopyPasteInformation.IsNewCell((GridViewCell)dep))
                    {
                        if (((GridViewCell)dep).IsInEditMode)
                        {
                            // close the celledit on the mouse click
                            bool c = ((GridViewCell)dep).CommitEdit();
                            // Awaiting the short delay lets queued UI work from the commit run
                            // before the selection mode and unit change.
                            await Task.Delay(2);
                        }
                        this.GridView.SelectionMode = System.Windows.Controls.SelectionMode.Extended;
                        this.GridView.SelectionUnit = GridViewSelectionUnit.Cell;

                        if (!this.GridView.CopyPasteStarted)
                        {
                            this.GridView.CopyPasteStarted = true;
                        }
                        SelectCells(this.GridView.CopyPasteInformation.StartCell, (GridViewCell)dep);
                    }
                    dep = null;
                }
            }
        }

        #endregion //mouse functions For Copy Paste with selecting multiple rows

        #region "Functions"

        /// <summary>
        /// When OriginalData is null, a new GridViewCell is built carrying SelectedCellInfo.Item,
        /// and the data item is then read from its DataContext.
        /// </summary>
        async private void ScrollTo(object OriginalData, object SelectedData)
        {
            // OriginalData is the original cell information
            object SelectedItem = OriginalData;
            if (SelectedItem == null)
            {
                SelectedItem = new GridViewCell();
                ((GridViewCell)SelectedItem).DataContext = this.SelectedCellInfo.Item;
            }
            if (SelectedItem is GridViewCell)
                SelectedItem = ((GridViewCell)SelectedItem).DataContext;

            int startRow = 0;
            // An endRow of -1 marks SelectedData as absent and suppresses the selection, while a
            // missing start item falls back to row 0.
            int endRow = -1;

            // A linear scan where the last equal index wins; with items A,B,C, OriginalData B and
            // SelectedData C give rows 1 to 2.
            for (int i = 0; i < this.GridView.Items.Count; i++)
            {
                if (SelectedItem == this.GridView.Items[i])
                    startRow = i;

                if (SelectedData == this.GridView.Items[i])
                    endRow = i;
            }

            // Awaiting an empty BeginInvoke waits until the dispatcher has reached this queued
            // no-op, letting earlier queued work finish first.
            await this.Dispatcher.BeginInvoke(new Action(() =>
            {
            }));

            await Task.Delay(1);

            if(endRow > -1)
                this.GridView.SelectItemsRange(startRow, endRow, false);

            await Task.Delay(1);
        }

        #region "Copy"

        /// <summary>
        /// Clears both the cell and item selection before marking the new block, so each call
        /// replaces the previous selection rather than adding to it.
        /// </summary>
        public void SelectCells(GridViewCell dataStart, GridViewCell dataEnd)
        {
            (this.GridView as GridViewDataControl).SelectedCells.Clear();
            (this.GridView as GridViewDataControl).UnselectAll();
            object startCell = dataStart.DataContext;
            object endCell = dataEnd.DataContext;

            // Both indices default to 0, so a data item missing from Items makes the block reach
            // the top row.
            int startRow = 0;
            int endRow = 0;

            for (int i = 0; i < this.GridView.Items.Count; i++)
            {
                if (startCell == this.GridView.Items[i])
                    startRow = i;

                if (endCell == this.GridView.Items[i])
                    endRow = i;
            }

            // Swapping the row indices lets a drag upward select the same block as a drag
            // downward. Columns are ordered in the loop below, so a leftward drag works too.
            if (startRow > endRow)
            {
                int temp = endRow;
                endRow = startRow;
                startRow = temp;
            }

            // Scrolls to the lower row of the block before its row containers are read.
            this.GridView.ScrollTo(this.GridView.Items[endRow]);

            ObservableCollection<GridViewCell> CellCollection = new ObservableCollection<GridViewCell>();
            for (int i = startRow; i <= endRow; i++)
            {
                // A row with no generated container ends the method early, and rows already
                // processed keep their selection.
                GridViewRow row = (GridViewRow)(this.GridView as GridViewDataControl).ItemContainerGenerator.ContainerFromIndex(i);
                if (row == null) return;

                // Columns run from the smaller to the larger display index; a start cell at index
                // 3 and an end cell at index 1 select indices 1, 2 and 3 in each row.
                for (int j = Math.Min(dataStart.Column.DisplayIndex, dataEnd.Column.DisplayIndex); j <= Math.Max(dataStart.Column.DisplayIndex, dataEnd.Column.DisplayIndex); j++)
                {
                    GridViewCell gvc;
                    gvc = (GridViewCell)row.Cells[j];
                    gvc.IsSelected = true;
                    CellCollection.Add(gvc);
                }

            }
        }

        #endregion //Copy


        /// <summary>
        /// Works only when the grid's view model shows the same ColumnsSection collection named in
        /// the message and the grid has items.
        /// </summary>
        async private void LoadColumns(ColumnsChangedMessage columnsChangedMessage)
        {
            // This is so that the record that was clicked can show as the first selected dataObject
            if (this.GridView.DataContext is ViewModelColumnsFragment && 
                ((ViewModelColumnsFragment)this.GridView.DataContext).ColumnsSection == columnsChangedMessage.ColumnsDataModel.Collection &&
                this.GridView.Items != null && this.GridView.Items.Count > 0)
            {
                // Raises a synthetic left MouseDown on the grid itself to give it a current item.
                this.GridView.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left) { RoutedEvent = Mouse.MouseDownEvent });
                this.GridView.IsSynchronizedWithCurrentItem = true;

                await this.GridView.Dispatcher.BeginInvoke(new Action(() =>
                {
                }));

                await Task.Delay(10);

                await this.GridView.Dispatcher.BeginInvoke(new Action(() =>
                {
                }));

                await Task.Delay(10);

                // Complete reset of RadGridView
                int count = 10;
                // Retries the synthetic press at most 10 times, waiting one dispatcher pass and
                // about 10 ms each time, until CurrentItem is set.
                while (this.GridView.CurrentItem == null && count > 0)
                {
                    this.GridView.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left) { RoutedEvent = Mouse.MouseDownEvent });

                    await this.GridView.Dispatcher.BeginInvoke(new Action(() =>
                    {
                    }));

                    await Task.Delay(10);

                    count--;
                }

                // Maintains the same CurrentColumn
                GridViewColumn currentColumn = null;
                // Columns are matched by their Tag parsed as an int, so every column's Tag must be
                // a numeric value or int.Parse throws.
                if(this.GridView.CustomCurrentColumn != null)
                {
                    foreach(GridViewColumn column in this.GridView.Columns)
                        if(int.Parse(column.Tag.ToString()) == int.Parse(((GridViewColumn)this.GridView.CustomCurrentColumn).Tag.ToString()))
                        {
                            currentColumn = column;
                            this.GridView.CustomCurrentColumn = column;
                            break;
                        }
                }
                // Falls back to the first column, which needs the grid to have at least one
                // column.
                if (currentColumn == null)
                {
                    currentColumn = this.GridView.Columns[0];
                    this.GridView.CustomCurrentColumn = this.GridView.Columns[0];
                }

                // CurrentCellInfo pairs the current item with the chosen column, and SelectedItem
                // follows its item so the row and cell agree.
                this.GridView.CurrentCellInfo = new GridViewCellInfo(this.GridView.CurrentItem, currentColumn);
                this.GridView.SelectedItem = this.GridView.CurrentCellInfo.Item;

                await this.GridView.Dispatcher.BeginInvoke(new Action(() =>
                {
                }));

                await Task.Delay(10);

                if(this.GridView.CurrentCell != null)
                {
                    // This cause cells glitch reduce the amount of time it sits here
                    this.GridView.CurrentCell.IsSelected = true;
                    // Focusable is turned off before Focus is called on the current cell.
                    this.GridView.CurrentCell.Focusable = false;
                    bool focused = this.GridView.CurrentCell.Focus();
                }
            }            
        }

        #endregion //Functions 
    }
}
