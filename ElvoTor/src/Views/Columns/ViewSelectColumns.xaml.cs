/*
 * Shows the column list in a movable window and lets the user reorder checked, reorderable columns
 * with Ctrl+Up/Ctrl+Down or by drag and drop. The constructor takes its view model from
 * IViewModelManager, and Dispose hands it back to the same manager. The Loaded handler does the
 * rest of the wiring: it creates the drag manager, attaches the list handlers and binds
 * CompleteColumns. During a drag, SelectionChanged decides whether the selected item may be
 * dragged, and ProcessDrop stores adjusted old and new indices and swaps the items. The Drop
 * handler sends ColumnsToSortMessage with whatever indices ProcessDrop stored last.
 */
using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Messages.Columns;
using ElvoTor.UIModel.Columns;
using ElvoTor.UIModel.Columns.DragDropManager;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Columns;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace ElvoTor.Views.Columns
{
    /// <summary>
    /// Select Columns
    /// </summary>
    public partial class ViewSelectColumns : MoveableWindow
    {
        #region Fields

        /// <summary>
        /// Typed copy of DataContext, taken once in the constructor so handlers avoid casting.
        /// </summary>
        private ViewModelSelectColumns theVM;
        /// <summary>
        /// Null until Loaded runs, so SelectionChanged and Drop must not fire before then.
        /// </summary>
        private ListViewDragDropManager<ColumnsInformation> dragMgr;
        /// <summary>
        /// Set from the last selected item and again from the data object on drop.
        /// </summary>
        private ColumnsInformation draggedData;
        /// <summary>
        /// Written by dragMgr_ProcessDrop and read by OnListViewDrop, so the drop message carries
        /// the indices of the most recent processed drop.
        /// </summary>
        private int oldIndex;
        private int newIndex;
        private IMessageManager _messageManager;

        #endregion Fields

        #region Constructors

        public ViewSelectColumns()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectColumns>();
            Loaded += ViewSelectColumns_Loaded;
            // Must follow the DataContext assignment, because the cast reads the view model just
            // created.
            theVM = (ViewModelSelectColumns)DataContext;
        }

        #endregion Constructors

        #region Methods

        #region Public

        public override void Dispose()
        {
            object instance = DataContext;
            IViewModelManager ViewModelManager = ServiceLocator.Current.GetService<IViewModelManager>();
            // Passed by ref so the manager receives the same reference slot; DataContext is
            // cleared afterwards so bindings detach before base disposal.
            ViewModelManager.DestroyViewModel(ref instance);

            instance = null;
            DataContext = null;

            base.Dispose();
        }

        #endregion Public

        #region Private

        /// <summary>
        /// Resolves the message manager on first use and reuses it after that.
        /// </summary>
        private IMessageManager MessageManager
        {
            get
            {
                if (_messageManager == null)
                {
                    _messageManager = ServiceLocator.Current.GetService<IMessageManager>();
                }

                return _messageManager;
            }
        }

        private void ViewSelectColumns_Loaded(object sender, RoutedEventArgs e)
        {
            list.DragEnter += OnListViewDragEnter;

            dragMgr = new ListViewDragDropManager<ColumnsInformation>(list);
            list.Drop += OnListViewDrop;
            dragMgr.ProcessDrop += dragMgr_ProcessDrop;

            PreviewKeyDown += ViewSelectColumns_PreviewKeyDown;
            list.SelectionChanged += list_SelectionChanged;
            // Binds to the full column list. The keyboard handler indexes CompleteColumns with
            // list.SelectedIndex, so both must keep the same order.
            list.ItemsSource = theVM.CompleteColumns;
            list.IsSynchronizedWithCurrentItem = true;

            bool focused = list.Focus();

            // Raised directly as KeyDownEvent, this Down key bubbles through the list only. It
            // never passes the window's PreviewKeyDown handler, so the list's own arrow-key
            // navigation acts on it.
            list.RaiseEvent(new KeyEventArgs(Keyboard.PrimaryDevice, new HwndSource(0, 0, 0, 0, 0, string.Empty, IntPtr.Zero), 0, Key.Down) { RoutedEvent = Keyboard.KeyDownEvent });
        }

        private void ViewSelectColumns_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only when Shift is the sole modifier do keys pass through untouched; Shift+Ctrl does
            // not match and falls through.
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
            {
                return;
            }

            bool wasKeyHandled = false;

            if (e.Key == Key.Up && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                // Scrolls before the move command runs, so the visibility check uses the
                // selection's position before the move.
                ScrollColumnsList(true);
                theVM.MoveSelectedColumnUpCommand.Execute(null);
                wasKeyHandled = true;
            }

            if (e.Key == Key.Down && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                ScrollColumnsList(false);
                theVM.MoveSelectedColumnDownCommand.Execute(null);
                wasKeyHandled = true;
            }

            if (!wasKeyHandled)
            {
                // Any Up/Down without exactly Control (for example with Alt) lands here. It picks
                // the neighbour in CompleteColumns by the list's selected index.
                try
                {
                    if (e.Key == Key.Up)
                    {
                        theVM.SelectedItem = theVM.CompleteColumns[list.SelectedIndex - 1];
                    }

                    if (e.Key == Key.Down)
                    {
                        theVM.SelectedItem = theVM.CompleteColumns[list.SelectedIndex + 1];
                    }
                }
                catch
                {
                    // Up on the first row (index -1) or Down on the last (index Count) throws, and
                    // the current item is reselected, so the selection stays at the edge.
                    theVM.SelectedItem = theVM.CompleteColumns[list.SelectedIndex];
                    return;
                }
                finally
                {
                    if (e.Key == Key.Up || e.Key == Key.Down)
                    {
                        // Runs even after the catch returns, so the ListView's built-in arrow
                        // handling never moves the selection a second time.
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Scrolls one offset unit when the selected column is not among the realized ListViewItems
        /// of the panel's checked range. Up checks from index 2 on. Down skips the last three
        /// realized items: with 10 items it checks 0–6, so a selection at 7 scrolls down.
        /// </summary>
        private void ScrollColumnsList(bool moveUp)
        {
            VirtualizingStackPanel virtualizingStackPanel = FindVisualChild<VirtualizingStackPanel>(list);

            List<ListViewItem> lsvItems = GetChildrenOfType<ListViewItem>(virtualizingStackPanel);
            ScrollViewer sv = GetVisualChild<ScrollViewer>(list);

            bool isLastVisible = false;

            // Sometimes the list is shown at the bottom so that the first columns in the list are not visible but the list is not actually scrolled down. In that case we also want to scroll down
            // to show these columns, therefore we start at index 2 in the list
            if (moveUp)
            {
                for (int i = 2; i < lsvItems.Count; i++)
                {
                    if ((lsvItems[i].Content as ColumnsInformation).Field == ((ColumnsInformation)list.SelectedItem).Field)
                    {
                        isLastVisible = true;
                        break;
                    }
                }

                if (!isLastVisible)
                {
                    sv.ScrollToVerticalOffset(sv.VerticalOffset - 1);
                }
            }
            else
            {
                for (int i = 0; i < lsvItems.Count - 3; i++)
                {
                    if ((lsvItems[i].Content as ColumnsInformation).Field == ((ColumnsInformation)list.SelectedItem).Field)
                    {
                        isLastVisible = true;
                        break;
                    }
                }

                if (!isLastVisible)
                {
                    sv.ScrollToVerticalOffset(sv.VerticalOffset + 1);
                }
            }
        }

        #region Visual Tree Helper

        /// <summary>
        /// Depth-first pre-order search that returns the first descendant of type T, or null when
        /// there is none or parent is null.
        /// </summary>
        private T GetVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
                {
                    var child = VisualTreeHelper.GetChild(parent, i);
                    if (child != null && child is T)
                    {
                        return (T)child;
                    }
                    T childOfChild = GetVisualChild<T>(child);
                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same depth-first search as GetVisualChild but with no null check on parent.
        /// </summary>
        private T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child != null)
                {
                    var cc = child as T;
                    if (cc is T)
                    {
                        return (T)child;
                    }
                }

                T childOfChild = FindVisualChild<T>(child);
                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }

            return null;
        }

        /// <summary>
        /// Looks only at direct children, without recursion, and returns null instead of an empty
        /// list when none match.
        /// </summary>
        private List<T> GetChildrenOfType<T>(DependencyObject depObj) where T : DependencyObject
        {
            List<T> lsvItems = new List<T>();
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                if (child != null)
                {
                    var cc = child as T;
                    if (cc is T)
                    {
                        lsvItems.Add(child as T);
                    }
                }
            }

            if (lsvItems.Count > 0)
            {
                return lsvItems;
            }

            return null;
        }

        #endregion Visual Tree Helper

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                draggedData = e.AddedItems[0] as ColumnsInformation;
                // Only the first added item counts. Dragging is allowed only for a column that is
                // both checked and reorderable.
                dragMgr.CanDragItem = draggedData.IsChecked && draggedData.IsReorderable;
            }
            else
            {
                dragMgr.CanDragItem = false;
            }
        }

        private void OnListViewDragEnter(object sender, DragEventArgs e)
        {
            // Every drag entering the list is shown as a move, whatever the source offers.
            e.Effects = DragDropEffects.Move;
        }

        private void OnListViewDrop(object sender, DragEventArgs e)
        {
            if (e.Effects == DragDropEffects.None)
            {
                return;
            }

            draggedData = e.Data.GetData(typeof(ColumnsInformation)) as ColumnsInformation;

            // Sends the message only for drops on this list while the drag manager still reports
            // an active drag. The constructor receives newIndex before oldIndex.
            if (sender == list)
            {
                if (dragMgr.IsDragInProgress)
                {
                    MessageManager.Send<ColumnsToSortMessage>(new ColumnsToSortMessage(draggedData, newIndex, oldIndex));
                }
            }
        }

        private void dragMgr_ProcessDrop(object sender, ProcessDropEventArgs<ColumnsInformation> e)
        {
            oldIndex = e.OldIndex;
            newIndex = e.NewIndex;

            // Clamps overshooting targets, for example Count 5 and newIndex 7 gives 4. A newIndex
            // equal to Count is not clamped.
            if (newIndex > theVM.CurrentColumns.Count)
            {
                newIndex = theVM.CurrentColumns.Count - 1;
            }

            // Check if the new index is valid. Example: We want to move stuff up if the new item is not reorderable, then we have to search for the first one that is
            if (newIndex < oldIndex)
            {
                // Moves the target down past fixed columns. If columns 0 and 1 are not
                // reorderable, dragging from 4 to 0 lands at 2.
                while (!theVM.CurrentColumns[newIndex].IsReorderable)
                {
                    newIndex++;
                }
            }

            // Uses the raw e.OldIndex with the adjusted newIndex.
            int max = Math.Max(e.OldIndex, newIndex);
            int min = Math.Min(e.OldIndex, newIndex);

            // A negative index means one side has no position in the list, so the item is inserted
            // at the other index instead of swapped.
            if (min < 0)
            {
                // move existing to target
                e.ItemsSource.Insert(max, e.DataItem);
            }
            else
            {
                if (e.ItemsSource[min] == null || e.ItemsSource[max] == null)
                {
                    return;
                }

                // The two moves swap the items at min and max and leave the others in place. For
                // [A,B,C,D] with min 1 and max 3, they give [A,C,D,B] and then [A,D,C,B].
                e.ItemsSource.Move(min, max);
                e.ItemsSource.Move(max - 1, min);
            }

            e.Effects = DragDropEffects.Move;
        }

        #endregion Private

        #endregion Methods
    }
}
