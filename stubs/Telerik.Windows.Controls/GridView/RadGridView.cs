// Stand-in for the Telerik grid view: only the members this project calls, on WPF's data grid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls
{
    public enum GridViewSelectionUnit { FullRow, Cell, Mixed }

    public class RadGridView : GridViewDataControl
    {
    }

    public class SelectionChangeEventArgs : EventArgs
    {
    }

    public class GridViewSortingEventArgs : CancelEventArgs
    {
        public GridViewSortingEventArgs(GridViewColumn column, SortingState oldSortingState, SortingState newSortingState)
        {
            Column = column;
            OldSortingState = oldSortingState;
            NewSortingState = newSortingState;
        }

        public GridViewColumn Column { get; }

        public GridView.GridViewDataControl DataControl => Column?.DataControl;

        public SortingState OldSortingState { get; }

        public SortingState NewSortingState { get; set; }
    }

    public class ColumnReorderingEventArgs : CancelEventArgs
    {
        public ColumnReorderingEventArgs(GridViewColumn column, int newDisplayIndex)
        {
            Column = column;
            NewDisplayIndex = newDisplayIndex;
        }

        public GridViewColumn Column { get; }

        public int NewDisplayIndex { get; }
    }

    public class ColumnWidthChangedEventArgs : EventArgs
    {
        public ColumnWidthChangedEventArgs(GridViewColumn column, GridViewLength originalWidth, GridViewLength newWidth)
        {
            Column = column;
            OriginalWidth = originalWidth;
            NewWidth = newWidth;
        }

        public GridViewColumn Column { get; }

        public GridViewLength OriginalWidth { get; }

        public GridViewLength NewWidth { get; }
    }

    public class GridViewBeginningEditRoutedEventArgs : RoutedEventArgs
    {
        public GridViewBeginningEditRoutedEventArgs(GridViewCell cell) { Cell = cell; }

        public GridViewCell Cell { get; }

        public bool? Cancel { get; set; }
    }

    public class GridViewCellInfo
    {
        public GridViewCellInfo(object item, GridViewColumn column)
        {
            Item = item;
            Column = column;
        }

        public GridViewCellInfo(GridViewCell cell) : this(cell.DataContext, cell.Column) { }

        public object Item { get; }

        public GridViewColumn Column { get; }
    }

    public static class RadGridViewCommands
    {
        public static readonly ICommand MoveUp = new RoutedUICommand("MoveUp", "MoveUp", typeof(RadGridViewCommands));

        public static readonly ICommand MoveDown = new RoutedUICommand("MoveDown", "MoveDown", typeof(RadGridViewCommands));

        public static readonly ICommand SelectCurrentUnit = new RoutedUICommand("SelectCurrentUnit", "SelectCurrentUnit", typeof(RadGridViewCommands));
    }
}

namespace Telerik.Windows.Controls.GridView
{
    /// <summary>
    /// A selected block of cells: the rows and columns it spans, by index.
    /// </summary>
    public class CellRegion
    {
        public CellRegion(int left, int top, int width, int height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }

        public int Left { get; }

        public int Top { get; }

        public int Width { get; }

        public int Height { get; }
    }

    public class GridViewScrollViewer : ScrollViewer
    {
    }

    public class GridViewCell : DataGridCell
    {
        public new GridViewColumn Column => base.Column as GridViewColumn;

        public GridViewDataColumn DataColumn => base.Column as GridViewDataColumn;

        public void BeginEdit()
        {
            IsEditing = true;
        }

        public bool IsInEditMode => IsEditing;

        public bool HasValidationErrors => Validation.GetHasError(this) || this.ChildrenOfType<FrameworkElement>().Any(Validation.GetHasError);

        public GridViewRowItem ParentRow => this.ParentOfType<GridViewRowItem>();

        public bool CommitEdit()
        {
            return this.ParentOfType<DataGrid>()?.CommitEdit(DataGridEditingUnit.Cell, true) ?? true;
        }
    }

    public class GridViewHeaderCell : DataGridColumnHeader
    {
    }

    public class GridViewEditorPresenter : ContentControl
    {
    }

    public class GridViewRowItem : DataGridRow
    {
        public IList<GridViewCell> Cells => this.ChildrenOfType<GridViewCell>().ToList();
    }

    /// <summary>
    /// A grid row: WPF's row layout, with cells made as grid view cells.
    /// </summary>
    public class GridViewRow : GridViewRowItem
    {
        private static readonly ControlTemplate RowTemplate = (ControlTemplate)System.Windows.Markup.XamlReader.Parse(
            "<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'" +
            " xmlns:g='clr-namespace:Telerik.Windows.Controls.GridView;assembly=Telerik.Windows.Controls' TargetType='{x:Type g:GridViewRow}'>" +
            "<Border Background='{TemplateBinding Background}' BorderBrush='{TemplateBinding BorderBrush}' BorderThickness='{TemplateBinding BorderThickness}' SnapsToDevicePixels='True'>" +
            "<SelectiveScrollingGrid><SelectiveScrollingGrid.ColumnDefinitions><ColumnDefinition Width='Auto'/><ColumnDefinition Width='*'/></SelectiveScrollingGrid.ColumnDefinitions>" +
            "<SelectiveScrollingGrid.RowDefinitions><RowDefinition Height='*'/><RowDefinition Height='Auto'/></SelectiveScrollingGrid.RowDefinitions>" +
            "<g:GridViewCellsPresenter Grid.Column='1' ItemsPanel='{TemplateBinding ItemsPanel}' SnapsToDevicePixels='{TemplateBinding SnapsToDevicePixels}'/>" +
            "<DataGridDetailsPresenter Grid.Column='1' Grid.Row='1' Visibility='{TemplateBinding DetailsVisibility}'/>" +
            "<DataGridRowHeader Grid.RowSpan='2' SelectiveScrollingGrid.SelectiveScrollingOrientation='Vertical' Visibility='{Binding HeadersVisibility," +
            " ConverterParameter={x:Static DataGridHeadersVisibility.Row}, Converter={x:Static DataGrid.HeadersVisibilityConverter}, RelativeSource={RelativeSource AncestorType={x:Type DataGrid}}}'/>" +
            "</SelectiveScrollingGrid></Border></ControlTemplate>");

        public GridViewRow()
        {
            Template = RowTemplate;
        }
    }

    public class GridViewCellsPresenter : DataGridCellsPresenter
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new GridViewCell();
        }
    }

    /// <summary>
    /// The data grid behind the grid view. Members whose type differs from the data grid's are
    /// given in the grid view's own types.
    /// </summary>
    public class GridViewDataControl : DataGrid
    {
        public GridViewDataControl()
        {
            // Rows are neither added nor removed by the grid itself: items change through the
            // program's own commands.
            CanUserAddRows = false;
            CanUserDeleteRows = false;
            Columns = new GridViewColumnCollection(this);
            Items = new Telerik.Windows.Data.DataItemCollection(base.Items);
            CornerPanel = new Border();
            base.SelectionChanged += (s, e) => SelectionChanged?.Invoke(this, new SelectionChangeEventArgs());
            base.BeginningEdit += (s, e) =>
            {
                var args = new GridViewBeginningEditRoutedEventArgs((e.Column?.GetCellContent(e.Row) as FrameworkElement)?.Parent as GridViewCell);
                BeginningEdit?.Invoke(this, args);
                e.Cancel = args.Cancel == true;
            };
            base.ColumnReordering += (s, e) =>
            {
                var column = e.Column as GridViewColumn;
                var args = new ColumnReorderingEventArgs(column, column?.DisplayIndex ?? -1);
                ColumnReordering?.Invoke(this, args);
                e.Cancel = args.Cancel;
            };
            base.Sorting += (s, e) =>
            {
                if (!(e.Column is GridViewColumn column) || Sorting == null)
                    return;
                SortingState old = column.SortingState;
                var args = new GridViewSortingEventArgs(column, old, old == SortingState.None ? SortingState.Ascending : old == SortingState.Ascending ? SortingState.Descending : SortingState.None);
                Sorting(this, args);
                e.Handled = true;
                if (!args.Cancel)
                    column.SortingState = args.NewSortingState;
            };
            CommandBindings.Add(new CommandBinding(RadGridViewCommands.MoveUp, (s, e) => MoveCurrent(-1)));
            CommandBindings.Add(new CommandBinding(RadGridViewCommands.MoveDown, (s, e) => MoveCurrent(1)));
            CommandBindings.Add(new CommandBinding(RadGridViewCommands.SelectCurrentUnit, (s, e) => { if (CurrentItem != null) SelectedItem = CurrentItem; }));
            Loaded += (s, e) =>
            {
                foreach (GridViewColumn column in Columns.ToList())
                    column.RaiseLoaded();
            };
            ItemContainerGenerator.StatusChanged += (s, e) =>
            {
                if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                    DataLoaded?.Invoke(this, EventArgs.Empty);
            };
        }

        public new GridViewColumnCollection Columns { get; }

        public new Telerik.Windows.Data.DataItemCollection Items { get; }

        public new object ItemsSource
        {
            get { return base.ItemsSource; }
            set { base.ItemsSource = (IEnumerable)value; }
        }

        /// <summary>
        /// The square where the row and column headers meet.
        /// </summary>
        public FrameworkElement CornerPanel { get; }

        public new SelectionMode SelectionMode
        {
            get { return base.SelectionMode == DataGridSelectionMode.Single ? SelectionMode.Single : SelectionMode.Extended; }
            set { base.SelectionMode = value == SelectionMode.Single ? DataGridSelectionMode.Single : DataGridSelectionMode.Extended; }
        }

        public new GridViewSelectionUnit SelectionUnit
        {
            get { return base.SelectionUnit == DataGridSelectionUnit.FullRow ? GridViewSelectionUnit.FullRow : base.SelectionUnit == DataGridSelectionUnit.Cell ? GridViewSelectionUnit.Cell : GridViewSelectionUnit.Mixed; }
            set { base.SelectionUnit = value == GridViewSelectionUnit.FullRow ? DataGridSelectionUnit.FullRow : value == GridViewSelectionUnit.Cell ? DataGridSelectionUnit.Cell : DataGridSelectionUnit.CellOrRowHeader; }
        }

        public new GridViewCell CurrentCell => this.ChildrenOfType<GridViewCell>().FirstOrDefault(c => c.DataContext == CurrentItem && c.Column == CurrentColumn);

        public GridViewCellInfo CurrentCellInfo
        {
            get { return CurrentItem == null ? null : new GridViewCellInfo(CurrentItem, CurrentColumn); }
            set { base.CurrentCell = value == null ? new DataGridCellInfo() : new DataGridCellInfo(value.Item, value.Column); }
        }

        public new GridViewColumn CurrentColumn
        {
            get { return base.CurrentColumn as GridViewColumn; }
            set { base.CurrentColumn = value; }
        }

        public new event EventHandler<SelectionChangeEventArgs> SelectionChanged;

        public new event EventHandler<GridViewBeginningEditRoutedEventArgs> BeginningEdit;

        public new event EventHandler<ColumnReorderingEventArgs> ColumnReordering;

        public new event EventHandler<GridViewSortingEventArgs> Sorting;

        public event EventHandler<ColumnWidthChangedEventArgs> ColumnWidthChanged;

        public event EventHandler<EventArgs> DataLoaded;

        /// <summary>
        /// Selects (or, with clear set, selects only) the items from startIndex up to but not
        /// including endIndex.
        /// </summary>
        public void SelectItemsRange(int startIndex, int endIndex, bool clear)
        {
            if (clear)
                UnselectAll();
            for (int i = Math.Max(startIndex, 0); i < Math.Min(Math.Max(endIndex, startIndex + 1), Items.Count); i++)
                SelectedItems.Add(Items[i]);
        }

        public void SelectCellRegion(CellRegion region)
        {
            foreach (DataGridCellInfo cell in CellsOf(region))
                SelectedCells.Add(cell);
        }

        public void UnselectCellRegion(CellRegion region)
        {
            foreach (DataGridCellInfo cell in CellsOf(region))
                SelectedCells.Remove(cell);
        }

        public void UnselectCellRegion(IEnumerable<CellRegion> regions)
        {
            foreach (CellRegion region in regions)
                UnselectCellRegion(region);
        }

        /// <summary>
        /// Reads the items again from the source.
        /// </summary>
        public void Rebind()
        {
            Items.Refresh();
        }

        public void ScrollTo(object item)
        {
            ScrollIntoView(item);
        }

        public GridViewRow GetRowForItem(object item)
        {
            return ItemContainerGenerator.ContainerFromItem(item) as GridViewRow;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new GridViewRow();
        }

        private IEnumerable<DataGridCellInfo> CellsOf(CellRegion region)
        {
            for (int row = region.Top; row < region.Top + region.Height && row < Items.Count; row++)
                for (int col = region.Left; col < region.Left + region.Width && col < Columns.Count; col++)
                    yield return new DataGridCellInfo(Items[row], Columns[col]);
        }

        private void MoveCurrent(int step)
        {
            int index = Items.IndexOf(CurrentItem) + step;
            if (index < 0 || index >= Items.Count)
                return;
            CurrentCellInfo = new GridViewCellInfo(Items[index], CurrentColumn);
            SelectedItem = Items[index];
            ScrollIntoView(Items[index]);
        }

        /// <summary>
        /// Reports the column's width changes, and raises its Loaded at once when the grid is
        /// already loaded.
        /// </summary>
        internal void OnColumnAdded(GridViewColumn column)
        {
            GridViewLength previous = column.Width;
            DependencyPropertyDescriptor.FromProperty(DataGridColumn.WidthProperty, typeof(DataGridColumn)).AddValueChanged(column, (s, e) =>
            {
                var args = new ColumnWidthChangedEventArgs(column, previous, column.Width);
                previous = column.Width;
                ColumnWidthChanged?.Invoke(this, args);
            });
            if (IsLoaded)
                Dispatcher.BeginInvoke(new Action(column.RaiseLoaded), System.Windows.Threading.DispatcherPriority.Loaded);
        }
    }
}

namespace Telerik.Windows.Data
{
    /// <summary>
    /// The grid's items, with their collection changes public.
    /// </summary>
    public class DataItemCollection : IList, INotifyCollectionChanged
    {
        private readonly ItemCollection items;

        internal DataItemCollection(ItemCollection items) { this.items = items; }

        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add { ((INotifyCollectionChanged)items).CollectionChanged += value; }
            remove { ((INotifyCollectionChanged)items).CollectionChanged -= value; }
        }

        public object this[int index] { get { return items[index]; } set { ((IList)items)[index] = value; } }

        public int Count => items.Count;

        public bool IsReadOnly => ((IList)items).IsReadOnly;

        public bool IsFixedSize => ((IList)items).IsFixedSize;

        public object SyncRoot => ((ICollection)items).SyncRoot;

        public bool IsSynchronized => ((ICollection)items).IsSynchronized;

        public int Add(object value) => items.Add(value);

        public void Clear() => items.Clear();

        public bool Contains(object value) => items.Contains(value);

        public int IndexOf(object value) => items.IndexOf(value);

        public void Insert(int index, object value) => items.Insert(index, value);

        public void Remove(object value) => items.Remove(value);

        public void RemoveAt(int index) => items.RemoveAt(index);

        public void CopyTo(Array array, int index) => items.CopyTo(array, index);

        public IEnumerator GetEnumerator() => ((IEnumerable)items).GetEnumerator();

        public void Refresh() => items.Refresh();
    }
}
