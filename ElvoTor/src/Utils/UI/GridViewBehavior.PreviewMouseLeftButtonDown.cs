/*
 * Handles a left mouse press on a Telerik grid to start a copy/paste cell selection. When the
 * press lands inside a GridViewCell, any previous CopyPasteInformation is torn down and the grid's
 * selection settings are restored. A new CopyPasteInformation then records the clicked cell, its
 * item index and the grid's current SelectionMode. The view model fragment behind the grid decides
 * from the column's tag whether the cell may be copied, and only then is the selection passed to
 * SetSelectionClipboard.
 */
using ElvoTor.CustomControls;
using ElvoTor.CustomControls.Buttons;
using ElvoTor.Context;
using ElvoTor.UIModel.Columns;
using ElvoTor.ViewModels.Bases;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Shapes;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace ElvoTor.Utils.UI
{
    public partial class GridViewBehavior : Behavior<CustomRadGridView>
    {
        /// <summary>
        /// As an async void handler, it returns to its caller at the first await, so the steps
        /// after each await run later on the dispatcher, once this event's routing has finished.
        /// e.Handled is never set.
        /// </summary>
        async private void gridView_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!this.GridView.CopyPasteAllowed || ProgramContext.Current.IsReadOnlyMode)
            {
                return;
            }

            if (!(e.OriginalSource is Visual))
                return;

            // Presses on a Rectangle or an ImageButton are left to those elements.
            if (e.OriginalSource is Rectangle)
            {
                return;
            }

            if (e.OriginalSource is ImageButton)
            {
                return;
            }

            DependencyObject currentDependency = VisualTreeHelper.GetParent((Visual)e.OriginalSource);

            // Walks up the visual tree until it reaches a GridViewCell or the root. A press
            // outside any cell ends with currentDependency null and changes nothing.
            while (!(currentDependency is GridViewCell) && ! (currentDependency==null))
            {
                currentDependency = VisualTreeHelper.GetParent(currentDependency);
            }

            if (currentDependency is GridViewCell)
            {
                if (this.GridView.CopyPasteInformation != null)
                {
                    this.GridView.UnselectCellRegion(this.GridView.CopyPasteInformation.CellRegions);

                    for (int i = 0; i < this.GridView.CopyPasteInformation.SelectedCells.Count; i++)
                    {
                        GridViewCell cell = this.GridView.CopyPasteInformation.SelectedCells[i];

                        cell.IsSelected = false;
                        // Each cell from the old selection gets the CellNotSelected template from
                        // the application resources. FindResource throws if that resource is
                        // missing.
                        cell.Template = (System.Windows.Controls.ControlTemplate)Application.Current.FindResource("CellNotSelected");
                    }

                    this.GridView.UnselectAll();

                    if (this.GridView.SelectionMode != this.GridView.CopyPasteInformation.OriginalSelectionMode)
                    {
                        this.GridView.SelectionMode = this.GridView.CopyPasteInformation.OriginalSelectionMode;
                    }

                    if (this.GridView.SelectionUnit != GridViewSelectionUnit.Mixed)
                    {
                        this.GridView.SelectionUnit = GridViewSelectionUnit.Mixed;
                    }

                    this.GridView.EnableRowVirtualization = true;

                    this.GridView.CopyPasteStarted = false;
                    this.GridView.CopyPasteInformation.ResetValues();

                    if (e.ClickCount == 1)
                    {
                        this.GridView.CopyPasteInformation.IsMouseClick = true;
                    }

                    // Yielding to the dispatcher and then waiting one millisecond lets the queued
                    // layout and selection work from the reset run before the new selection is
                    // built.
                    await this.Dispatcher.BeginInvoke(new Action(() => { }));

                    await Task.Delay(1);
                }

                if (e.OriginalSource is Rectangle)
                {
                    return;
                }

                if (e.OriginalSource is ImageButton)
                {
                    return;
                }

                this.GridView.CopyPasteInformation = new CopyPasteInformation();

                if (e.ClickCount == 1)
                {
                    this.GridView.CopyPasteInformation.IsMouseClick = true;
                }

                // IndexOf returns -1 when the cell's DataContext is not among the grid's Items.
                int itemIndex = this.GridView.Items.IndexOf(((GridViewCell)currentDependency).DataContext);
                this.GridView.CopyPasteInformation.SetCellElement((GridViewCell)currentDependency, itemIndex);
                this.GridView.CopyPasteInformation.OriginalSelectionMode =this.GridView.SelectionMode;

                ((GridViewCell)currentDependency).IsSelected = true;

                bool wasFocused = ((GridViewCell)currentDependency).Focus();

                // Copying stays disabled until the fragment approves the column.
                this.GridView.CopyPasteInformation.CanCopy = false;

                this.GridView.IsReadOnly = false;

                await Task.Delay(1);

                // These casts throw InvalidCastException unless the DataContext is a
                // ViewModelFragment and the column is a GridViewCustomColumn whose Tag is a
                // Columns value.
                ViewModelFragment specificFragment = (ViewModelFragment)this.GridView.DataContext;
                GridViewCustomColumn column = (GridViewCustomColumn)((GridViewCell)currentDependency).Column;
                
                if (specificFragment.CanCopyPaste((Columns)column.Tag))
                {
                    this.GridView.CopyPasteInformation.CanCopy = true;
                    
                    this.SetSelectionClipboard((GridViewCell)currentDependency);
                }
            }            
        }
    }
}
