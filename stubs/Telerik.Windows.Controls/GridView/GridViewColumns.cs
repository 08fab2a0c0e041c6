// Stand-in for the Telerik grid view columns: only the members this project calls, on WPF's
// data grid columns.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Telerik.Windows.Controls
{
    public enum GridViewLengthUnitType { Auto, Pixel, SizeToCells, SizeToHeader, Star }

    public struct GridViewLength
    {
        public GridViewLength(double value) : this(value, GridViewLengthUnitType.Pixel) { }

        public GridViewLength(double value, GridViewLengthUnitType unitType)
            : this(value, unitType, value) { }

        private GridViewLength(double value, GridViewLengthUnitType unitType, double displayValue)
        {
            Value = value;
            UnitType = unitType;
            DisplayValue = displayValue;
        }

        public static implicit operator GridViewLength(double value) => new GridViewLength(value);

        private double Value { get; }

        private GridViewLengthUnitType UnitType { get; }

        public double DisplayValue { get; }

        internal static GridViewLength FromDataGridLength(DataGridLength length)
        {
            return new GridViewLength(length.Value, (GridViewLengthUnitType)(int)length.UnitType, length.DisplayValue);
        }

        internal DataGridLength ToDataGridLength()
        {
            return new DataGridLength(Value, (DataGridLengthUnitType)(int)UnitType);
        }
    }

    public enum SortingState { None, Ascending, Descending }

    public enum GridViewValidationMode { Default, InEditMode, InViewMode, None }

    /// <summary>
    /// A grid column; it shows its cell template, or else the bound member as text.
    /// </summary>
    public class GridViewColumn : DataGridTemplateColumn
    {
        public object Tag { get; set; }

        public SortingState SortingState
        {
            get { return SortDirection == null ? SortingState.None : SortDirection == System.ComponentModel.ListSortDirection.Ascending ? SortingState.Ascending : SortingState.Descending; }
            set { SortDirection = value == SortingState.None ? (System.ComponentModel.ListSortDirection?)null : value == SortingState.Ascending ? System.ComponentModel.ListSortDirection.Ascending : System.ComponentModel.ListSortDirection.Descending; }
        }

        public new GridViewLength Width
        {
            get { return GridViewLength.FromDataGridLength(base.Width); }
            set { base.Width = value.ToDataGridLength(); }
        }

        public GridView.GridViewDataControl DataControl => DataGridOwner as GridView.GridViewDataControl;

        public DependencyObject Parent => DataControl;

        /// <summary>
        /// The grid's data context, unless one is set on the column.
        /// </summary>
        public object DataContext
        {
            get { return dataContext ?? DataGridOwner?.DataContext; }
            set { dataContext = value; }
        }

        private object dataContext;

        public bool IsSortable
        {
            get { return CanUserSort; }
            set { CanUserSort = value; }
        }

        public bool IsResizable
        {
            get { return CanUserResize; }
            set { CanUserResize = value; }
        }

        public bool IsReorderable
        {
            get { return CanUserReorder; }
            set { CanUserReorder = value; }
        }

        public bool IsFilterable { get; set; }

        public bool ShowColumnWhenGrouped { get; set; }

        public Style HeaderCellStyle
        {
            get { return HeaderStyle; }
            set { HeaderStyle = value; }
        }

        /// <summary>
        /// Chooses each cell's style from the cell's item.
        /// </summary>
        public StyleSelector CellStyleSelector { get; set; }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            if (CellStyleSelector != null)
                cell.Style = CellStyleSelector.SelectStyle(dataItem, cell);
            return base.GenerateElement(cell, dataItem);
        }

        public event RoutedEventHandler Loaded;

        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class GridViewBoundColumnBase : GridViewColumn
    {
        public Binding DataMemberBinding { get; set; }

        public Style EditorStyle { get; set; }

        public GridViewValidationMode ValidatesOnDataErrors { get; set; }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            if (CellTemplate != null || CellTemplateSelector != null || DataMemberBinding == null)
                return base.GenerateElement(cell, dataItem);
            if (CellStyleSelector != null)
                cell.Style = CellStyleSelector.SelectStyle(dataItem, cell);
            var text = new TextBlock();
            text.SetBinding(TextBlock.TextProperty, DataMemberBinding);
            return text;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            if (CellEditingTemplate != null || CellEditingTemplateSelector != null || DataMemberBinding == null)
                return base.GenerateEditingElement(cell, dataItem);
            var text = new TextBox { Style = EditorStyle };
            text.SetBinding(TextBox.TextProperty, DataMemberBinding);
            return text;
        }
    }

    public class GridViewDataColumn : GridViewBoundColumnBase
    {
    }

    /// <summary>
    /// The grid's columns; each one added or removed here is added to or removed from the data
    /// grid itself.
    /// </summary>
    public class GridViewColumnCollection : ObservableCollection<GridViewColumn>
    {
        private readonly GridView.GridViewDataControl owner;

        internal GridViewColumnCollection(GridView.GridViewDataControl owner) { this.owner = owner; }

        protected override void InsertItem(int index, GridViewColumn item)
        {
            base.InsertItem(index, item);
            ((DataGrid)owner).Columns.Insert(index, item);
            owner.OnColumnAdded(item);
        }

        protected override void RemoveItem(int index)
        {
            ((DataGrid)owner).Columns.Remove(this[index]);
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, GridViewColumn item)
        {
            var columns = ((DataGrid)owner).Columns;
            columns[columns.IndexOf(this[index])] = item;
            owner.OnColumnAdded(item);
            base.SetItem(index, item);
        }

        protected override void ClearItems()
        {
            ((DataGrid)owner).Columns.Clear();
            base.ClearItems();
        }
    }
}

namespace Telerik.Windows.Data
{
    using Telerik.Windows.Controls;

    public static class DataFieldDescriptorExtensions
    {
        /// <summary>
        /// The path of the column's member binding, or its sort member.
        /// </summary>
        public static string GetDataMemberName(this GridViewDataColumn column)
        {
            return column?.DataMemberBinding?.Path?.Path ?? column?.SortMemberPath;
        }
    }
}
