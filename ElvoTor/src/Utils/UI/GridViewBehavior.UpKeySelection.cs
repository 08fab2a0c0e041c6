/*
 * Handles the Up arrow for a Telerik grid view through a behavior attached to a custom grid. In
 * extended selection mode, Shift+Up finds the lowest and highest selected row indexes and the
 * index of the primary selected item, then calls SelectItemsRange with adjusted bounds. A plain Up
 * arrow goes to OnUpArrow with the grid's MoveUp command. ExecuteCommandOnCurrentCell runs a
 * command from the current cell, then passes the cells that were current before and after it to
 * UpdateCopyPasteInformation.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using ElvoTor.CustomControls;
using ElvoTor.Messages.Columns;

namespace ElvoTor.Utils.UI;

public partial class GridViewBehavior : Behavior<CustomRadGridView>
{
    private async void GridView_KeyDown(object sender, KeyEventArgs e)
    {
        if (GridView.SelectionMode == SelectionMode.Extended)
        {
            switch (e.Key)
            {
                case Key.Up when e.KeyboardDevice.Modifiers == ModifierKeys.Shift:
                    {
                        // While a copy-paste is in progress, the switch exits without setting
                        // Handled, so Shift+Up does not reach the Up case below.
                        if (GridView.CopyPasteStarted)
                        {
                            break;
                        }

                        // This is set before the first await because the handler returns to the
                        // event route at that point, and the route reads Handled only then.
                        e.Handled = true;
                        var clearCopyPaste = true;
                        var lastIndex = -1;
                        var firstIndex = -1;
                        var currentIndex = -1;
                        // This finds firstIndex and lastIndex as the lowest and highest positions
                        // of selected items in Items, and currentIndex as the position of
                        // SelectedItem. For example, if rows 3, 4 and 5 are selected and row 5 is
                        // SelectedItem, the results are 3, 5 and 5.
                        for (int i = 0; i < GridView.Items.Count; i++)
                        {
                            for (int j = 0; j < GridView.SelectedItems.Count; j++)
                            {
                                if (GridView.SelectedItem == GridView.Items[i])
                                {
                                    currentIndex = i;
                                }

                                if (GridView.SelectedItems[j] == GridView.Items[i] && lastIndex < i)
                                {
                                    lastIndex = i;
                                }

                                if (GridView.SelectedItems[j] == GridView.Items[i])
                                {
                                    if (firstIndex == -1)
                                    {
                                        firstIndex = i;
                                    }
                                    else if (firstIndex > i)
                                    {
                                        firstIndex = i;
                                    }
                                }
                            }
                        }

                        // No selected item matched a row in Items, so the selection is left as it
                        // is.
                        if (firstIndex == -1)
                        {
                            break;
                        }

                        GridView.Dispatcher.Invoke(() =>
                        {
                        });
                        await GridView.Dispatcher.BeginInvoke(new Action(() =>
                        {
                        })).Task;
                        if (lastIndex > firstIndex)
                        {
                            clearCopyPaste = false;
                            if (currentIndex >= lastIndex)
                            {
                                lastIndex--;
                                firstIndex++;
                                GridView.SelectItemsRange(lastIndex, lastIndex, true);
                                await Task.Delay(1);
                            }
                        }

                        if (lastIndex == firstIndex)
                        {
                            clearCopyPaste = false;
                        }

                        // Row 0 has no row above it, so the range starts at 0 rather than at -1.
                        if (firstIndex == 0)
                        {
                            GridView.SelectItemsRange(firstIndex, lastIndex, false);
                        }
                        else
                        {
                            GridView.SelectItemsRange(firstIndex - 1, lastIndex, false);
                        }

                        if (clearCopyPaste)
                        {
                            // When clearCopyPaste is set, one more dispatcher round runs.
                            await Dispatcher.BeginInvoke(new Action(() =>
                            {
                            })).Task;
                        }

                        e.Handled = true;
                        break;
                    }
                // This covers Up without Shift, or with other modifier combinations, in extended
                // mode.
                case Key.Up:
                    OnUpArrow(RadGridViewCommands.MoveUp);
                    e.Handled = true;
                    break;
            }
        }
        else if (e.Key == Key.Up)
        {
            OnUpArrow(RadGridViewCommands.MoveUp);
            e.Handled = true;
        }
    }

    private async void ExecuteCommandOnCurrentCell(ICommand command)
    {
        // When the copy-paste information holds more than one cell, a synthetic left-button
        // mouse-down on the current cell's content is sent to OnCellMouseDown before the command
        // runs.
        if (GridView.CopyPasteInformation != null)
        {
            if (GridView.CopyPasteInformation.SelectedCells.Count > 1)
            {
                OnCellMouseDown(new MouseButtonEventArgs(Mouse.PrimaryDevice, 1, MouseButton.Left)
                {
                    RoutedEvent = Mouse.MouseDownEvent,
                    Source = GridView.CurrentCell!.Content
                }, GridView.CurrentCell);
            }
        }

        var currentCell = GridView.CurrentCell;
        if (currentCell != null)
        {
            OnMouseLeftButtonDown(currentCell, performUnSelect: true);
            command.Execute(null);
            // Awaiting an empty BeginInvoke lets already-queued dispatcher work run before
            // GridView.CurrentCell is read again.
            await Dispatcher.BeginInvoke(new Action(() =>
            {
            })).Task;
            await Task.Delay(5);
            if (GridView.CurrentCell != null)
            {
                UpdateCopyPasteInformation(currentCell, GridView.CurrentCell, true, true, false);
                await Task.Delay(5);
            }
        }
    }

    private async void OnColumnsChanged(ColumnsChangedMessage message)
    {
        await Task.Delay(200);
    }
}
