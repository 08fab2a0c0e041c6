/*
 * Extends the drag selection of a CustomRadGridView as the pointer reaches a new cell, given that
 * cell and a second cell passed as clone that marks the other end of the range. All shared state
 * lives in GridView.CopyPasteInformation: the SelectedCells and CellRegions lists, which are
 * trimmed together by the same index, plus StartIndex, LastIndex and the CanCopy flag. A call
 * first drops rows the drag has moved back over, then records the direction and any skipped rows
 * before overwriting LastIndex, and waits for the cell templates to produce their background
 * borders. It then takes one of two paths. When cell and clone sit in different columns, the whole
 * column span is selected, shown with the dark brush, and CanCopy is cleared. When they share a
 * column, CanCopy and the highlight depend on matching item types and on the view model's
 * CanCopyPaste answer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ElvoTor.Core.Interactivity;
using ElvoTor.CustomControls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using BaseGridViewBehavior = System.Windows.Interactivity.Behavior<ElvoTor.CustomControls.CustomRadGridView>;
namespace ElvoTor.Utils.UI
{
    public partial class GridViewBehavior : BaseGridViewBehavior
    {
        /// <summary>
        /// Runs as async void, so the caller does not wait for it and every await lets other
        /// dispatcher work run before the selection is finished. All exceptions end in the empty
        /// catch at the bottom, so a failure leaves the selection as far as it got.
        /// </summary>
        private async void CellIsVisible(GridViewCell cell, GridViewCell clone)
        {
            try
            {
                // Row position of the cell's item in the grid's Items; LastIndex and StartIndex
                // are compared against this same numbering.
                var cellIndex = GridView.Items.IndexOf(cell.DataContext);
                // Both templates are reset to the normal template first, so the later FindName
                // lookups for BackgroundVisualElement search a known template.
                cell.Template = Application.Current.FindResource(CustomTemplateControl.NormalTemplate) as ControlTemplate;
                clone.Template = Application.Current.FindResource(CustomTemplateControl.NormalTemplate) as ControlTemplate;
                Border border;
                // Trimming runs only when a previous row index exists and more than one
                // cell is selected. A single selected cell has nothing to shrink back from.
                if (GridView.CopyPasteInformation.LastIndex >= 0)
                {
                    if (GridView.CopyPasteInformation.SelectedCells.Count > 1)
                    {
                        // Collects positions in SelectedCells rather than the cells themselves, so
                        // the same positions can also be used on CellRegions.
                        ObservableCollection<int> IndexList = new ObservableCollection<int>();
                        for (int i = 0; i < GridView.CopyPasteInformation.SelectedCells.Count; i++)
                        {
                            var index = GridView.Items.IndexOf(GridView.CopyPasteInformation.SelectedCells[i].DataContext);
                            // Moving up: a selected cell is dropped when its row lies below the
                            // new row and below the start row. Example: StartIndex 2, LastIndex 6,
                            // cellIndex 5 drops the row 6 cells and keeps rows 3 to 5.
                            if (GridView.CopyPasteInformation.LastIndex > cellIndex && index > cellIndex)
                            {
                                if (index > GridView.CopyPasteInformation.StartIndex)
                                {
                                    IndexList.Add(i);
                                }
                            }

                            // Moving down, mirrored: with StartIndex 5, LastIndex 1 and cellIndex
                            // 2, cells in row 1 are dropped (1 < 2 and 1 < 5), while rows 2 to 5
                            // stay.
                            if (GridView.CopyPasteInformation.LastIndex < cellIndex && index < cellIndex)
                            {
                                if (index < GridView.CopyPasteInformation.StartIndex)
                                {
                                    IndexList.Add(i);
                                }
                            }
                        }
                        // Removing from the highest position first keeps the lower positions
                        // valid. For positions 1 and 3, index 3 goes first, so index 1 still
                        // points at the same cell afterwards.
                        var orderedIndex = IndexList.OrderByDescending(f => f).ToList();

                        for (int i = 0; i < orderedIndex.Count; i++)
                        {
                            // Each dropped cell is deselected and given the normal template before
                            // it leaves the list, and the CellRegions entry at the same position
                            // is unselected and removed, so both lists stay aligned.
                            GridView.CopyPasteInformation.SelectedCells[orderedIndex[i]].IsSelected = false;
                            GridView.CopyPasteInformation.SelectedCells[orderedIndex[i]].Template = Application.Current.FindResource(CustomTemplateControl.NormalTemplate) as ControlTemplate;
                            var result = GridView.CopyPasteInformation.SelectedCells.Remove(GridView.CopyPasteInformation.SelectedCells[orderedIndex[i]]);
                            GridView.UnselectCellRegion(GridView.CopyPasteInformation.CellRegions[orderedIndex[i]]);
                            var cel = GridView.CopyPasteInformation.CellRegions.Remove(GridView.CopyPasteInformation.CellRegions[orderedIndex[i]]);
                        }
                    }
                }

                // Direction of this step: true when the previous row was below the new one in
                // Items order, that is, the pointer moved toward lower indexes.
                bool isScrollUp = false;

                bool isFirstEntry = false;
                // Saved before LastIndex is overwritten below, because the gap filling further
                // down needs the previous row.
                var lastSelectedMemberIndex = GridView.CopyPasteInformation.LastIndex;
                if (GridView.CopyPasteInformation.LastIndex > cellIndex)
                {
                    isScrollUp = true;
                }

                // A jump of more than one row means rows were skipped between two calls. Example:
                // LastIndex 3, cellIndex 7 gives a distance of 4, so rows 4 to 6 are filled in
                // later. A negative LastIndex means there was no previous row and no gap to fill.
                if (Math.Abs(cellIndex - GridView.CopyPasteInformation.LastIndex) > 1)
                {
                    if (GridView.CopyPasteInformation.LastIndex >= 0)
                    {
                        isFirstEntry = true;
                    }
                }

                // From here on LastIndex holds the current row, and the next call measures its
                // direction and jump against it.
                GridView.CopyPasteInformation.LastIndex = cellIndex;

                // FindName returns null until the template has been applied. Each one-millisecond
                // delay yields so layout can apply it before the lookup is retried.
                while ((border = cell.Template.FindName("BackgroundVisualElement", cell) as Border) == null)
                {
                    await Task.Delay(1);
                }

                // If the clone's template part is not found, the cell's own border is used in its
                // place.
                var cloneBorder = clone.Template.FindName("BackgroundVisualElement", clone) as Border;
                while (cloneBorder == null)
                {
                    cloneBorder = clone.Template.FindName("BackgroundVisualElement", clone) as Border;
                    if (cloneBorder == null)
                    {
                        cloneBorder = cell.Template.FindName("BackgroundVisualElement", cell) as Border;
                    }
                }
                // Different columns: the selection becomes a rectangle spanning every column
                // between clone and cell. Such a selection is never copyable here.
                if (cell.Column != clone.Column)
                {
                    GridView.CopyPasteInformation.CanCopy = false;
                    var indexList = new ObservableCollection<int>();

                    // Drops selected cells whose column lies outside the span between the two
                    // ends. Example: clone at display index 2 and cell at 5 keep columns 2 to 5
                    // and drop the rest. Both direction checks are needed because either end may
                    // be on the left.
                    for (int i = 0; i < GridView.CopyPasteInformation.SelectedCells.Count; i++)
                    {
                        if (cell.Column.DisplayIndex > clone.Column.DisplayIndex)
                        {
                            if (GridView.CopyPasteInformation.SelectedCells[i].Column.DisplayIndex > cell.Column.DisplayIndex ||
                                GridView.CopyPasteInformation.SelectedCells[i].Column.DisplayIndex < clone.Column.DisplayIndex)
                            {
                                indexList.Add(i);
                            }
                        }

                        if (cell.Column.DisplayIndex < clone.Column.DisplayIndex)
                        {
                            if (GridView.CopyPasteInformation.SelectedCells[i].Column.DisplayIndex < cell.Column.DisplayIndex ||
                                GridView.CopyPasteInformation.SelectedCells[i].Column.DisplayIndex > clone.Column.DisplayIndex)
                            {
                                indexList.Add(i);
                            }
                        }
                    }

                    // Same highest-first removal as above, so positions and the paired CellRegions
                    // entries stay in step.
                    var indexes = indexList.OrderByDescending(f => f).ToList();

                    for (int i = 0; i < indexes.Count; i++)
                    {
                        GridView.CopyPasteInformation.SelectedCells[indexes[i]].IsSelected = false;
                        GridView.CopyPasteInformation.SelectedCells[indexes[i]].Template = Application.Current.FindResource(CustomTemplateControl.NormalTemplate) as ControlTemplate;
                        GridView.CopyPasteInformation.SelectedCells.RemoveAt(indexes[i]);
                        GridView.UnselectCellRegion(GridView.CopyPasteInformation.CellRegions[indexes[i]]);
                        var cel = GridView.CopyPasteInformation.CellRegions.Remove(GridView.CopyPasteInformation.CellRegions[indexes[i]]);
                    }

                    // In this branch both ends use the dark default brush, matching CanCopy being
                    // false.
                    border.Background = (SolidColorBrush)Application.Current.FindResource("DefaultBackgroundColorDark");
                    cloneBorder.Background = (SolidColorBrush)Application.Current.FindResource("DefaultBackgroundColorDark");


                    // Gathers every cell newly selected in this branch, without duplicates, so
                    // each is coloured and notified only once at the end.
                    var selectedCellCollection = new ObservableCollection<GridViewCell>();

                    // For each row that already has a selected cell, the cells in the column span
                    // are selected across that whole row. Each cell's border is awaited first,
                    // because its template may not be applied yet.
                    for (int i = 0; i < GridView.CopyPasteInformation.SelectedCells.Count; i++)
                    {
                        Border subBorder;
                        while ((subBorder = GridView.CopyPasteInformation.SelectedCells[i].Template.FindName("BackgroundVisualElement",
                        GridView.CopyPasteInformation.SelectedCells[i]) as Border) == null)
                        {
                            subBorder = GridView.CopyPasteInformation.SelectedCells[i].Template.FindName("BackgroundVisualElement",
                            GridView.CopyPasteInformation.SelectedCells[i]) as Border;
                            await Task.Delay(1);
                        }

                        subBorder.Background = (SolidColorBrush)Application.Current.FindResource("DefaultBackgroundColorDark");


                        foreach (GridViewCell subCell in GridView.CopyPasteInformation.SelectedCells[i].ParentRow.Cells)
                        {
                            // The two end columns themselves are always included.
                            if (subCell.Column == cell.Column || subCell.Column == clone.Column)
                            {
                                subCell.Template = Application.Current.FindResource(CustomTemplateControl.NormalTemplate) as ControlTemplate;
                                subCell.IsSelected = true;
                                if (!selectedCellCollection.Contains(subCell))
                                {
                                    selectedCellCollection.Add(subCell);
                                }
                            }

                            // Columns strictly between the ends when clone is to the left of cell.
                            // Example: clone at 1 and cell at 4 add columns 2 and 3.
                            if (subCell.Column.DisplayIndex < cell.Column.DisplayIndex)
                            {
                                if (subCell.Column.DisplayIndex > clone.Column.DisplayIndex)
                                {
                                    subCell.Template = Application.Current.FindResource(CustomTemplateControl.NormalTemplate) as ControlTemplate;
                                    subCell.IsSelected = true;
                                    if (!selectedCellCollection.Contains(subCell))
                                    {
                                        selectedCellCollection.Add(subCell);
                                    }
                                }
                            }

                            // The mirrored case when clone is to the right of cell.
                            if (subCell.Column.DisplayIndex > cell.Column.DisplayIndex)
                            {
                                if (subCell.Column.DisplayIndex < clone.Column.DisplayIndex)
                                {
                                    subCell.Template = Application.Current.FindResource(CustomTemplateControl.NormalTemplate) as ControlTemplate;
                                    subCell.IsSelected = true;
                                    if (!selectedCellCollection.Contains(subCell))
                                    {
                                        selectedCellCollection.Add(subCell);
                                    }
                                }
                            }
                        }
                        subBorder = null;
                    }

                    // The row under the pointer gets every column that holds a selected cell, plus
                    // the clone's column, so it matches the rows above it.
                    foreach (GridViewCell subCell in cell.ParentRow.Cells)
                    {
                        for (int i = 0; i < GridView.CopyPasteInformation.SelectedCells.Count; i++)
                        {
                            if (subCell.Column == GridView.CopyPasteInformation.SelectedCells[i].Column || subCell.Column == clone.Column)
                            {
                                subCell.Template = Application.Current.FindResource(CustomTemplateControl.NormalTemplate) as ControlTemplate;
                                subCell.IsSelected = true;
                                if (!selectedCellCollection.Contains(subCell))
                                {
                                    selectedCellCollection.Add(subCell);
                                }
                            }
                        }
                    }

                    // Fills the rows skipped by a jump. The range is always walked from the lower
                    // index to the higher, and both ends are excluded, since the end rows are
                    // handled elsewhere.
                    if (isFirstEntry)
                    {
                        var start = lastSelectedMemberIndex;
                        var end = cellIndex;
                        if (isScrollUp)
                        {
                            start = cellIndex;
                            end = lastSelectedMemberIndex;
                        }
                        // Example: previous row 3 and new row 7, or the same pair moving up, both
                        // visit rows 4, 5 and 6.
                        for (int i = start + 1; i < end; i++)
                        {
                            // GetRowForItem returns a row only for realized items. Rows in the
                            // gap that are not currently generated are skipped.
                            var row = GridView.GetRowForItem(GridView.Items[i]) as GridViewRowItem;
                            if (row == null)
                            {
                                continue;
                            }
                            foreach (GridViewCell subCell in row.Cells)
                            {
                                for (int r = 0; r < GridView.CopyPasteInformation.SelectedCells.Count; r++)
                                {
                                    if (subCell.Column == GridView.CopyPasteInformation.SelectedCells[r].Column ||
                                    subCell.Column == clone.Column)
                                    {
                                        subCell.Template = Application.Current.FindResource(CustomTemplateControl.NormalTemplate) as ControlTemplate;
                                        subCell.IsSelected = true;
                                        if (!selectedCellCollection.Contains(subCell))
                                        {
                                            selectedCellCollection.Add(subCell);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Colours each collected cell dark and passes it to OnMouseEnter and
                    // OnTextInput, the same calls made for cell and clone at the end.
                    foreach (var subCell in selectedCellCollection)
                    {
                        Border subBorder;
                        while ((subBorder = subCell.Template.FindName("BackgroundVisualElement",
                        subCell) as Border) == null)
                        {
                            await Task.Delay(1);
                        }
                        subBorder.Background = (SolidColorBrush)Application.Current.FindResource("DefaultBackgroundColorDark");
                        OnMouseEnter(subCell);
                        OnTextInput(subCell);
                    }
                    selectedCellCollection = null;
                }
                else
                {
                    // Same column: any selected cell whose column display index differs from this
                    // column is dropped. Since cell and clone share the column, the two
                    // comparisons together keep only cells in that column.
                    var indexList = new ObservableCollection<int>();

                    for (int i = 0; i < GridView.CopyPasteInformation.SelectedCells.Count; i++)
                    {
                        if (GridView.CopyPasteInformation.SelectedCells[i].Column.DisplayIndex > cell.Column.DisplayIndex ||
                            GridView.CopyPasteInformation.SelectedCells[i].Column.DisplayIndex < clone.Column.DisplayIndex)
                        {
                            indexList.Add(i);
                        }
                    }

                    var indexes = indexList.OrderByDescending(f => f).ToList();

                    for (int i = 0; i < indexes.Count; i++)
                    {
                        GridView.CopyPasteInformation.SelectedCells[indexes[i]].IsSelected = false;
                        GridView.CopyPasteInformation.SelectedCells[indexes[i]].Template = Application.Current.FindResource(CustomTemplateControl.NormalTemplate) as ControlTemplate;
                        var result = GridView.CopyPasteInformation.SelectedCells.Remove(GridView.CopyPasteInformation.SelectedCells[indexes[i]]);
                        GridView.UnselectCellRegion(GridView.CopyPasteInformation.CellRegions[indexes[i]]);
                        var cel = GridView.CopyPasteInformation.CellRegions.Remove(GridView.CopyPasteInformation.CellRegions[indexes[i]]);
                    }


                    // Copying is allowed only when every selected cell is in the cell's column. An
                    // empty SelectedCells list leaves this true.
                    var isSameColumn = true;

                    for (int i = 0; i < GridView.CopyPasteInformation.SelectedCells.Count; i++)
                    {
                        if (GridView.CopyPasteInformation.SelectedCells[i].Column != cell.Column)
                        {
                            isSameColumn = false;
                            break;
                        }
                    }

                    if (isSameColumn)
                    {
                        // All items involved must also be of one runtime type. The clone's item
                        // type is compared with the cell's, then with every selected cell's item.
                        if (clone.DataContext.GetType() != cell.DataContext.GetType())
                        {
                            isSameColumn = false;
                        }

                        for (int i = 0; i < GridView.CopyPasteInformation.SelectedCells.Count; i++)
                        {
                            if (GridView.CopyPasteInformation.SelectedCells[i].DataContext.GetType() != clone.DataContext.GetType())
                            {
                                isSameColumn = false;
                                break;
                            }
                        }
                    }

                    if (isSameColumn)
                    {
                        // The grid's DataContext must be a ViewModelFragment and the column a
                        // GridViewCustomColumn. Otherwise the resulting exception lands in the
                        // catch and the rest of the update is skipped. The view model gets the
                        // last word through CanCopyPaste on the column's Tag.
                        var viewModel = (GridView.DataContext as ElvoTor.ViewModels.Bases.ViewModelFragment);
                        var cellColumn = cell.Column as GridViewCustomColumn;
                        isSameColumn = viewModel.CanCopyPaste(cellColumn.Tag as ElvoTor.UIModel.Columns.Columns);
                    }
                    if (isSameColumn)
                    {
                        // Copyable selection: CanCopy is set, and the cell, the clone and every
                        // selected cell get SelectedBackgroundColor.
                        GridView.CopyPasteInformation.CanCopy = true;
                        border.Background = (SolidColorBrush)Application.Current.FindResource("SelectedBackgroundColor");
                        var border2 = cell.Template.FindName("BackgroundVisualElement2", cell) as Border;
                        while (border2 == null)
                        {
                            await Task.Delay(1);
                            border2 = cell.Template.FindName("BackgroundVisualElement", cell) as Border;
                        }
                        cloneBorder.Background = (SolidColorBrush)Application.Current.FindResource("SelectedBackgroundColor");
                        // Every selected cell's border is awaited in turn before it is recoloured.
                        for (int i = 0; i < GridView.CopyPasteInformation.SelectedCells.Count; i++)
                        {
                            Border cellBorder;
                            while ((cellBorder = GridView.CopyPasteInformation.SelectedCells[i].Template.FindName("BackgroundVisualElement",
                            GridView.CopyPasteInformation.SelectedCells[i]) as Border) == null)
                            {
                                await Task.Delay(1);
                            }
                            cellBorder.Background = (SolidColorBrush)Application.Current.FindResource("SelectedBackgroundColor");
                        }

                        ObservableCollection<GridViewCell> selectedCellCollection = new ObservableCollection<GridViewCell>();

                        // Rows skipped by a jump only get the clone's column filled in, since this
                        // selection is a single column.
                        if (isFirstEntry)
                        {
                            var start = lastSelectedMemberIndex;
                            var end = cellIndex;
                            if (isScrollUp)
                            {
                                start = cellIndex;
                                end = lastSelectedMemberIndex;
                            }
                            for (int i = start + 1; i < end; i++)
                            {
                                foreach (GridViewCell subCell in (GridView.GetRowForItem(GridView.Items[i]) as GridViewRowItem).Cells)
                                {
                                    if (subCell.Column == clone.Column)
                                    {
                                        subCell.Template = Application.Current.FindResource(CustomTemplateControl.NormalTemplate) as ControlTemplate;
                                        subCell.IsSelected = true;
                                        if (!selectedCellCollection.Contains(subCell))
                                        {
                                            selectedCellCollection.Add(subCell);
                                        }
                                    }
                                }
                            }
                        }

                        // Each gap cell is highlighted and passed to OnMouseEnter and OnTextInput.
                        foreach (var subCell in selectedCellCollection)
                        {
                            Border cellBorder;
                            while ((cellBorder = subCell.Template.FindName("BackgroundVisualElement",
                            subCell) as Border) == null)
                            {
                                await Task.Delay(1);
                            }
                            cellBorder.Background = (SolidColorBrush)Application.Current.FindResource("SelectedBackgroundColor");
                            OnMouseEnter(subCell);
                            OnTextInput(subCell);
                        }
                    }
                    else
                    {
                        // Not copyable, because of mixed columns, mixed item types or the view
                        // model's answer. Everything is shown in the dark brush, and the selection
                        // still grows across the row under the pointer.
                        GridView.CopyPasteInformation.CanCopy = false;
                        border.Background = (SolidColorBrush)Application.Current.FindResource("DefaultBackgroundColorDark");
                        var border2 = cell.Template.FindName("BackgroundVisualElement2", cell) as Border;
                        while (border2 == null)
                        {
                            await Task.Delay(1);
                            border2 = cell.Template.FindName("BackgroundVisualElement", cell) as Border;
                        }
                        cloneBorder.Background = (SolidColorBrush)Application.Current.FindResource("DefaultBackgroundColorDark");
                        ObservableCollection<GridViewCell> selectedCellCollection = new ObservableCollection<GridViewCell>();
                        // Selects, in the current row, every column that holds a selected cell
                        // plus the clone's column.
                        foreach (GridViewCell subCell in cell.ParentRow.Cells)
                        {
                            for (int i = 0; i < GridView.CopyPasteInformation.SelectedCells.Count; i++)
                            {
                                if (subCell.Column == GridView.CopyPasteInformation.SelectedCells[i].Column || subCell.Column == clone.Column)
                                {
                                    subCell.Template = Application.Current.FindResource(CustomTemplateControl.NormalTemplate) as ControlTemplate;
                                    subCell.IsSelected = true;
                                    if (!selectedCellCollection.Contains(subCell))
                                    {
                                        selectedCellCollection.Add(subCell);
                                    }
                                }
                            }
                        }

                        // Jump gaps here take every selected column, the same as in the
                        // multi-column branch, rather than only the clone's column.
                        if (isFirstEntry)
                        {
                            var start = lastSelectedMemberIndex;
                            var end = cellIndex;
                            if (isScrollUp)
                            {
                                start = cellIndex;
                                end = lastSelectedMemberIndex;
                            }
                            for (int i = start + 1; i < end; i++)
                            {
                                foreach (GridViewCell subCell in (GridView.GetRowForItem(GridView.Items[i]) as GridViewRowItem).Cells)
                                {
                                    for (int r = 0; r < GridView.CopyPasteInformation.SelectedCells.Count; r++)
                                    {
                                        if (subCell.Column == GridView.CopyPasteInformation.SelectedCells[r].Column ||
                                        subCell.Column == clone.Column)
                                        {
                                            subCell.Template = Application.Current.FindResource(CustomTemplateControl.NormalTemplate) as ControlTemplate;
                                            subCell.IsSelected = true;
                                            if (!selectedCellCollection.Contains(subCell))
                                            {
                                                selectedCellCollection.Add(subCell);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Newly selected cells are coloured dark and notified. The already
                        // selected cells are recoloured dark afterwards so the whole selection
                        // looks the same.
                        foreach (var subCell in selectedCellCollection)
                        {
                            Border cellBorder;
                            while ((cellBorder = subCell.Template.FindName("BackgroundVisualElement",
                            subCell) as Border) == null)
                            {
                                await Task.Delay(1);
                            }
                            cellBorder.Background = (SolidColorBrush)Application.Current.FindResource("DefaultBackgroundColorDark");
                            OnMouseEnter(subCell);
                            OnTextInput(subCell);
                        }

                        for (int i = 0; i < GridView.CopyPasteInformation.SelectedCells.Count; i++)
                        {
                            Border cellBorder;
                            while ((cellBorder = GridView.CopyPasteInformation.SelectedCells[i].Template.FindName("BackgroundVisualElement",
                            GridView.CopyPasteInformation.SelectedCells[i]) as Border) == null)
                            {
                                await Task.Delay(1);
                            }
                            cellBorder.Background = (SolidColorBrush)Application.Current.FindResource("DefaultBackgroundColorDark");
                        }
                    }
                }

                // Whatever the branch, both ends end up selected and notified, the clone first, so
                // the cell under the pointer is handled last.
                cell.IsSelected = true;
                clone.IsSelected = true;
                OnMouseEnter(clone);
                OnMouseEnter(cell);
                // OnTextInput reaches the clone only when SelectedCells is empty at this point.
                if (GridView.CopyPasteInformation.SelectedCells.Count == 0)
                {
                    OnTextInput(clone);
                }
                OnTextInput(cell);
                // Focus moves to the cell under the pointer, and the final delay yields once more
                // before the method returns.
                cell.Focus();
                await Task.Delay(1);
            }
            catch
            {
            }
        }
    }
}
