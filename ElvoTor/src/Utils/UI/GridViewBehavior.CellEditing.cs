/*
 * Routes mouse clicks inside a Telerik RadGridView to the grid cell they landed on, and drives
 * cell editing from there. The mouse-level SetCurrentCell walks from the clicked visual element
 * (TextBlock, Border, Run, Rectangle, StackPanel or an editor TextBox) up to its GridViewCell. It
 * then calls the cell-level SetCurrentCell overload, marks the event handled and passes the row
 * data to LeftMouseClick or RightMouseClick. The cell-level overload commits the previous cell
 * through CommitEdit, which can save the row via UpdateEntityCommand, then moves the grid's
 * current cell and item and optionally starts editing through BeginEdit. BeginEdit and
 * PrepareGridForEditing turn off row virtualization during a copy-paste and close the numeric
 * keyboard view, and the remaining handlers manage a progress view and a column-order change
 * message.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CustomControls;
using ElvoTor.Commands.Updates;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Messages.Columns;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Shapes;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace ElvoTor.Utils.UI
{
    public partial class GridViewBehavior : Behavior<CustomRadGridView>
    {
        #region METHODS

        /// <summary>
        /// The sender is passed as the previous cell to the cell-level overload, so clicking a
        /// different cell commits the sender's edit before the clicked cell becomes current. The
        /// overload is always called here with beginningEdit false, so no edit is started by this
        /// method itself. beginEditing only chooses the dispatch: true sends the data to
        /// LeftMouseClick, false to RightMouseClick. Each matching branch returns right after
        /// dispatching, and an element that matches no branch falls through to the TextBox search
        /// at the end.
        /// </summary>
        void SetCurrentCell(GridViewCell sender, MouseButtonEventArgs e, bool beginEditing)
        {
            if (e.OriginalSource is TextBlock)
            {
                TextBlock txt = (TextBlock)e.OriginalSource;
                // A TextBlock without a logical Parent was generated from a template, so its cell
                // is reached through TemplatedParent rather than Parent.
                if (txt.Parent == null)
                {
                    // Intercetta l'evento se l'elemmento cliccato è una textblock generato dall'editor della griglia (eg: durante l'editing di un elemento).
                    if (txt.TemplatedParent is ContentPresenter)
                    {
                        DependencyObject p = ((TextBlock)e.OriginalSource).TemplatedParent;
                        // Climbs the visual tree until a GridViewCell is found; reaching null
                        // means the click was not inside any cell, and the method returns without
                        // marking the event handled.
                        while (!(p is GridViewCell))
                        {
                            if (p == null)
                                return;
                            p = VisualTreeHelper.GetParent(p);
                        }

                        if (p is GridViewCell)
                        {
                            GridViewCell c = (GridViewCell)p;
                            if (c == null)
                            {
                                return;
                            }

                            //Invoca logica base
                            SetCurrentCell(sender, c, true, false, false);

                            //Handled = True per i behaviors appena dopo questo
                            e.Handled = true;

                            if (beginEditing)
                            {
                                LeftMouseClick(c.DataContext);
                                return;
                            }

                            RightMouseClick(c.DataContext);
                            return;
                        }
                    }
                }
                else
                {
                    // Intercetta l'evento se la textbox è un elemento di tipo GridViewCell.
                    if (txt.Parent is GridViewCell)
                    {
                        GridViewCell c = (GridViewCell)txt.Parent;
                        if (c == null)
                        {
                            return;
                        }

                        //Invoca logica base
                        SetCurrentCell(sender, c, true, false, false);

                        //Handled = True per i behaviors appena dopo questo
                        e.Handled = true;

                        if (beginEditing)
                        {
                            LeftMouseClick(c.DataContext);
                            return;
                        }

                        RightMouseClick(c.DataContext);
                        return;
                    }

                    // Intercetta l'evento se la textbox è un elemento di tipo GridViewHeaderCell.
                    if (txt.Parent is GridViewHeaderCell)
                    {
                        // Header text returns without setting Handled, so the click keeps routing
                        // to the header as usual and the current cell is not changed.
                        return;
                    }

                    // A TextBlock placed in a StackPanel belongs to templated cell content, so the
                    // search starts from the panel's TemplatedParent.
                    if (txt.Parent is StackPanel)
                    {
                        StackPanel panel = (StackPanel)txt.Parent;
                        if (panel.TemplatedParent is ContentPresenter)
                        {
                            DependencyObject p = panel.TemplatedParent;
                            while (!(p is GridViewCell))
                            {
                                if (p == null)
                                    return;
                                p = VisualTreeHelper.GetParent(p);
                            }

                            if (p is GridViewCell)
                            {
                                GridViewCell c = (GridViewCell)p;
                                if (c == null)
                                {
                                    return;
                                }

                                //Invoca logica base
                                SetCurrentCell(sender, c, true, false, false);

                                //Handled = True per i behaviors appena dopo questo
                                e.Handled = true;

                                if (beginEditing)
                                {
                                    LeftMouseClick(c.DataContext);
                                    return;
                                }

                                RightMouseClick(c.DataContext);
                                return;
                            }
                        }
                    }
                }
            }

            // A Border whose TemplatedParent is the cell itself needs no tree walk; the cell is
            // taken directly.
            if (e.OriginalSource is Border)
            {
                Border brd = (Border)e.OriginalSource;
                if (brd.TemplatedParent is GridViewCell)
                {
                    GridViewCell c = (GridViewCell)brd.TemplatedParent;
                    if (c == null)
                    {
                        return;
                    }

                    //Invoca logica base
                    SetCurrentCell(sender, c, true, false, false);

                    //Handled = True per i behaviors appena dopo questo
                    e.Handled = true;
                    if (beginEditing)
                    {
                        LeftMouseClick(c.DataContext);
                        return;
                    }

                    RightMouseClick(c.DataContext);
                    return;

                }
                else if (brd.TemplatedParent is GridViewRow)
                {
                    //Handled = True per i behaviors appena dopo questo
                    e.Handled = true;
                    //Invoca logica base
                    ((GridViewRow)brd.TemplatedParent).IsSelected = true;

                    // For a border of the row rather than of a cell, only the row is selected; the
                    // current cell is left as it was, and the Border's own DataContext is what
                    // gets dispatched.
                    if (beginEditing)
                    {
                        LeftMouseClick(brd.DataContext);
                        return;
                    }

                    RightMouseClick(brd.DataContext);
                    return;
                }
                else if (brd.TemplatedParent is Thumb)
                {
                    // Clicks on a Thumb return without setting Handled, so the Thumb keeps its own
                    // drag handling.
                    return;
                }
            }

            // A Run is a text element, so the first step uses its logical Parent before the
            // visual-tree walk continues upward.
            if (e.OriginalSource is Run)
            {
                DependencyObject p = ((Run)e.OriginalSource).Parent;
                while (!(p is GridViewCell))
                {
                    if (p == null)
                        return;
                    p = VisualTreeHelper.GetParent(p);
                }

                if (p is GridViewCell)
                {
                    GridViewCell c = (GridViewCell)p;
                    if (c == null)
                    {
                        return;
                    }

                    //Invoca logica base
                    SetCurrentCell(sender, c, true, false, false);

                    //Handled = True per i behaviors appena dopo questo
                    e.Handled = true;
                    if (beginEditing)
                    {
                        LeftMouseClick(c.DataContext);
                        return;
                    }
                    RightMouseClick(c.DataContext);

                    return;
                }
            }

            if (e.OriginalSource is Rectangle)
            {
                Rectangle rect = (Rectangle)e.OriginalSource;
                // Rectangles drawn by a RepeatButton template are left alone so the button still
                // receives its click.
                if (rect.TemplatedParent is RepeatButton)
                {
                    return;
                }

                // Rectangles inside a StackPanel are treated like the StackPanel case: the cell is
                // searched from the panel's TemplatedParent.
                if (rect.Parent is StackPanel)
                {
                    DependencyObject p = ((StackPanel)rect.Parent).TemplatedParent;
                    while (!(p is GridViewCell))
                    {
                        if (p == null)
                            return;
                        p = VisualTreeHelper.GetParent(p);
                    }

                    if (p is GridViewCell)
                    {
                        GridViewCell c = (GridViewCell)p;
                        if (c == null)
                        {
                            return;
                        }

                        //Invoca logica base
                        SetCurrentCell(sender, c, true, false, false);

                        //Handled = True per i behaviors appena dopo questo
                        e.Handled = true;
                        if (beginEditing)
                        {
                            LeftMouseClick(c.DataContext);
                            return;
                        }
                        RightMouseClick(c.DataContext);
                        return;
                    }
                }
            }

            // A StackPanel hit directly, for example empty space in templated content, is resolved
            // through its TemplatedParent in the same way.
            if (e.OriginalSource is StackPanel)
            {
                DependencyObject p = ((StackPanel)e.OriginalSource).TemplatedParent;
                while (!(p is GridViewCell))
                {
                    if (p == null)
                        return;
                    p = VisualTreeHelper.GetParent(p);
                }

                if (p is GridViewCell)
                {
                    GridViewCell c = (GridViewCell)p;
                    if (c == null)
                    {
                        return;
                    }

                    //Invoca logica base
                    SetCurrentCell(sender, c, true, false, false);

                    //Handled = True per i behaviors appena dopo questo
                    e.Handled = true;
                    if (beginEditing)
                    {
                        LeftMouseClick(c.DataContext);
                        return;
                    }
                    RightMouseClick(c.DataContext);
                    return;
                }
            }

            // Intercetta l'evento se l'elemmento cliccato è una textbox generata dall'editor della griglia (eg: durante l'editing di un elemento).
            DependencyObject child = VisualTreeHelper.GetParent((DependencyObject)e.OriginalSource);
            // Last resort: starting from the parent of the clicked element, look for an enclosing
            // TextBox, which covers clicks inside the editor of a cell already in edit mode. Here
            // the current cell is not changed; the click is only marked handled and dispatched.
            while (!(child is TextBox))
            {
                if (child == null)
                    return;
                child = VisualTreeHelper.GetParent(child);
            }

            if (child is TextBox)
            {
                //Handled = True per i behaviors appena dopo questo
                e.Handled = true;
                object txt = ((TextBox)child).DataContext;
                // When the editor TextBox has no DataContext, the DataContext of the sender is
                // dispatched instead.
                if (txt == null)
                    txt = ((FrameworkElement)sender).DataContext;
                if (beginEditing)
                {
                    LeftMouseClick(txt);
                    return;
                }
                RightMouseClick(txt);
                return;
            }
        }
        /// <summary>
        /// Reads the edited text, compares it with the bound property named by the column's binding
        /// path, and saves the row through UpdateEntityCommand only when the text differs. Only a
        /// cell whose content is a GridViewEditorPresenter, that is a cell in edit mode, is
        /// processed. The comparison uses ToString(), so a value of 5 and the text "5" count as
        /// equal, while "5.0" counts as different; a null value compares as empty text. Any
        /// exception, such as a non-TextBox editor, leaves the row unsaved.
        /// </summary>
        private void CommitEdit(GridViewCell sender, bool updateEntityIfValuesAreDifferent = false)
        {
            try
            {
                bool differentValue = false;
                // The binding path is matched against top-level property names only; for a nested
                // path such as "Item.Price" no property matches, differentValue stays false and
                // nothing is saved.
                var colName = sender.DataColumn.DataMemberBinding.Path.Path;

                if (sender.Content is Telerik.Windows.Controls.GridView.GridViewEditorPresenter)
                {
                    var txt = ((TextBox)((Telerik.Windows.Controls.GridView.GridViewEditorPresenter)sender.Content).Content).Text;

                    // The loop stops at the first matching property whose text differs; when the
                    // matching property has equal text, or no property matches, differentValue
                    // stays false.
                    System.Reflection.PropertyInfo[] properties = sender.DataContext.GetType().GetProperties();
                    foreach (System.Reflection.PropertyInfo prop in properties)
                    {
                        if (prop.Name == colName)
                        {
                            if (!Convert.ToString(prop.GetValue(sender.DataContext)).Equals(txt))
                            {
                                differentValue = true;
                                break;
                            }
                        }
                    }

                    // The cell's own CommitEdit runs only when the flag is true, which the
                    // cell-level SetCurrentCell always passes. It runs after differentValue was
                    // computed, so the comparison is against the item's value before this commit.
                    if (updateEntityIfValuesAreDifferent)
                        sender.CommitEdit();

                    // A validation error stops the save even when the text differed, so an invalid
                    // value never reaches UpdateEntityCommand from here.
                    if (sender.HasValidationErrors)
                        return;

                    if (differentValue)
                    {
                        UpdateEntityCommand.Execute(sender.DataContext);
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Moves the grid's current cell from prevCell to sender and optionally starts editing and
        /// focuses sender. Example: with (A, B, true, false, false), A differs from B, so
        /// CommitEdit(A, true) runs, B becomes the current cell and its DataContext the current
        /// item, and no edit begins. With (B, B, true, false, false), nothing is committed or
        /// moved.
        /// </summary>
        private void SetCurrentCell(GridViewCell prevCell, GridViewCell sender, bool setNewGridCurrentCell = true, bool beginningEdit = false, bool setFocus = false)
        {
            // Records the grid's current cell before any of the changes below.
            m_prevGridViewCell = GridView.CurrentCellInfo;

            if (setNewGridCurrentCell == true)
            {
                if (sender != prevCell)
                {
                    if (prevCell != null)
                    {
                        // The previous cell is committed while it is still the grid's current
                        // cell, before CurrentCellInfo moves to sender.
                        CommitEdit(prevCell, true);
                    }

                    GridView.CurrentCellInfo = new GridViewCellInfo(sender);
                    GridView.CurrentItem = sender.DataContext;
                }
            }

            // When editing is requested with setNewGridCurrentCell false, the commit of prevCell
            // and the move to sender happen in this block instead of the one above. When sender
            // equals prevCell, editing starts on that same cell.
            if (beginningEdit == true)
            {
                if (sender != prevCell)
                {
                    if (setNewGridCurrentCell == false)
                    {
                        if (prevCell != null)
                        {
                            CommitEdit(prevCell, true);
                        }

                        GridView.CurrentCellInfo = new GridViewCellInfo(sender);
                        GridView.CurrentItem = sender.DataContext;
                    }

                    if (sender.IsInEditMode == false && sender.Column.IsReadOnly == false)
                    {
                        BeginEdit(sender);
                    }
                }
                else if (prevCell != null)
                {
                    if (prevCell.IsInEditMode == false && prevCell.Column.IsReadOnly == false)
                    {
                        BeginEdit(prevCell);
                    }
                }

                // With setNewGridCurrentCell false, the current cell is set to sender again here
                // even when sender equals prevCell, and the check below starts editing if sender
                // is still not in edit mode. Cells of read-only columns never begin editing.
                if (setNewGridCurrentCell == false)
                {
                    GridView.CurrentCellInfo = new GridViewCellInfo(sender);
                    GridView.CurrentItem = sender.DataContext;
                }

                if (sender.IsInEditMode == false && sender.Column.IsReadOnly == false)
                {
                    BeginEdit(sender);
                }
            }

            if (setFocus == true)
            {
                sender.Focus();
            }

            // CustomCurrentColumn is copied from CurrentColumn on every call, whichever branches
            // ran.
            GridView.CustomCurrentColumn = GridView.CurrentColumn;
        }

        /// <summary>
        /// async void: the caller continues as soon as the await is reached, so during a copy-paste
        /// the edit begins only after virtualization is switched off and a 5 ms delay has passed.
        /// IsInEditMode is checked once, before that delay.
        /// </summary>
        private async void BeginEdit(GridViewCell cell)
        {
            if (cell.IsInEditMode == false)
            {
                if (GridView.CopyPasteStarted)
                {
                    GridView.EnableRowVirtualization = false;
                    await Task.Delay(5);
                }

                // An open view named "GridViewNumericKeyboard" is closed before the grid's
                // BeginEdit is called.
                if (ServiceLocator.Current.GetService<ElvoTor.Managers.Views.Interfaces.IViewManager>().ExistsView("GridViewNumericKeyboard"))
                {
                    ServiceLocator.Current.GetService<ElvoTor.Managers.Views.Interfaces.IViewManager>().CloseView("GridViewNumericKeyboard");
                }

                GridView.BeginEdit();
            }
        }

        /// <summary>
        /// Runs the same preparation as BeginEdit, turning off virtualization during a copy-paste
        /// and closing the numeric keyboard view, without starting an edit.
        /// </summary>
        private async void PrepareGridForEditing()
        {
            if (GridView.CopyPasteStarted)
            {
                GridView.EnableRowVirtualization = false;
                await Task.Delay(5);
            }

            if (ServiceLocator.Current.GetService<ElvoTor.Managers.Views.Interfaces.IViewManager>().ExistsView("GridViewNumericKeyboard"))
            {
                ServiceLocator.Current.GetService<ElvoTor.Managers.Views.Interfaces.IViewManager>().CloseView("GridViewNumericKeyboard");
            }
        }

        /// <summary>
        /// Cancel callback of the progress view: re-enables grid virtualization through
        /// ActivateGridVirtualization.
        /// </summary>
        private void OnCancelProgressView()
        {
            ActivateGridVirtualization();
        }

        /// <summary>
        /// Shows a simple progress view under the DisableVirtualization task id, with its two texts
        /// taken from LanguageManager by key. Cancelling it runs OnCancelProgressView.
        /// </summary>
        private void ActivateProgressView()
        {
            ServiceLocator.Current.GetService<IProgressViewActions>().ShowProgressViewSimple(ViewProgressTaskIDs.DisableVirtualization, LanguageManager["_CANTEDIT_"], LanguageManager["_FREEGRID_"], OnCancelProgressView);
        }

        /// <summary>
        /// Flags the grid's column order as changed and closes the "DlgColumnsOrderChanged" view if
        /// it is open; the message contents are not read.
        /// </summary>
        private async void Rgv_Columns_ColumnsChanged(ColumnsChangedMessage msg)
        {
            GridView.ColumnsOrderChanged = true;

            if (ServiceLocator.Current.GetService<ElvoTor.Managers.Views.Interfaces.IViewManager>().ExistsView("DlgColumnsOrderChanged"))
            {
                ServiceLocator.Current.GetService<ElvoTor.Managers.Views.Interfaces.IViewManager>().CloseView("DlgColumnsOrderChanged");
            }
        }
        #endregion
    }
}
