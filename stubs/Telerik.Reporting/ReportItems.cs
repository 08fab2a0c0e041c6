// Stand-in for Telerik Reporting's report object model: only the types and members this
// project calls. It holds the report that the program builds; see Processing for rendering.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Telerik.Reporting.Drawing;

namespace Telerik.Reporting
{
    public enum DockingStyle { None, Top, Bottom, Left, Right, Fill }

    public class ReportItemCollection : Collection<ReportItemBase>
    {
        public void AddRange(IEnumerable<ReportItemBase> items)
        {
            foreach (ReportItemBase item in items)
                Add(item);
        }
    }

    /// <summary>
    /// A property of an item taken from an expression when the report is processed.
    /// </summary>
    public class Binding
    {
        public Binding(string propertyPath, string expression)
        {
            PropertyPath = propertyPath;
            Expression = expression;
        }

        public string PropertyPath { get; }

        public string Expression { get; }
    }

    public abstract class ReportItemBase
    {
        public string Name { get; set; }

        public ReportItemCollection Items { get; } = new ReportItemCollection();

        public Style Style { get; } = new Style();

        public List<Binding> Bindings { get; } = new List<Binding>();
    }

    public abstract class ReportItem : ReportItemBase
    {
        public PointU Location { get; set; }

        public SizeU Size { get; set; }

        public Unit Width
        {
            get { return Size.Width; }
            set { Size = new SizeU(value, Size.Height); }
        }

        public Unit Height
        {
            get { return Size.Height; }
            set { Size = new SizeU(Size.Width, value); }
        }

        public Unit Left
        {
            get { return Location.X; }
            set { Location = new PointU(value, Location.Y); }
        }

        public Unit Top
        {
            get { return Location.Y; }
            set { Location = new PointU(Location.X, value); }
        }

        public DockingStyle Docking { get; set; }

        public bool KeepTogether { get; set; } = true;
    }

    public class TextBox : ReportItem
    {
        public string Value { get; set; }

        public bool CanGrow { get; set; } = true;

        public bool CanShrink { get; set; }
    }

    public class HtmlTextBox : TextBox
    {
    }

    public class PictureBox : ReportItem
    {
        public object Value { get; set; }

        public string MimeType { get; set; }

        public ImageSizeMode Sizing { get; set; }
    }

    public class Panel : ReportItem
    {
    }

    public class Shape : ReportItem
    {
        public Drawing.Shapes.IShapeType ShapeType { get; set; }
    }

    public abstract class ReportSectionBase : ReportItemBase
    {
        public Unit Height { get; set; }
    }

    public abstract class ReportSection : ReportSectionBase
    {
        public bool KeepTogether { get; set; } = true;

        public bool PrintOnFirstPage { get; set; } = true;

        public bool PrintOnLastPage { get; set; } = true;

        public bool CanShrink { get; set; }
    }

    public class DetailSection : ReportSection { }

    public class PageHeaderSection : ReportSection { }

    public class PageFooterSection : ReportSection { }

    public class ReportHeaderSection : ReportSection { }

    public class ObjectDataSource
    {
        public ObjectDataSource() { }

        public ObjectDataSource(object dataSource, string dataMember)
        {
            DataSource = dataSource;
            DataMember = dataMember;
        }

        public string Name { get; set; }

        public object DataSource { get; set; }

        public string DataMember { get; set; }
    }

    public class Grouping
    {
        public Grouping() { }

        public Grouping(string expression) { Expression = expression; }

        public string Expression { get; }
    }

    public class TableGroup
    {
        public string Name { get; set; }

        public ReportItem ReportItem { get; set; }

        public List<Grouping> Groupings { get; } = new List<Grouping>();
    }

    public class TableBodyColumn
    {
        public TableBodyColumn() { }

        public TableBodyColumn(Unit width) { Width = width; }

        public Unit Width { get; set; }
    }

    public class TableBodyRow
    {
        public TableBodyRow() { }

        public TableBodyRow(Unit height) { Height = height; }

        public Unit Height { get; set; }
    }

    public class TableBody
    {
        private readonly Dictionary<(int, int), ReportItem> cells = new Dictionary<(int, int), ReportItem>();

        public List<TableBodyColumn> Columns { get; } = new List<TableBodyColumn>();

        public List<TableBodyRow> Rows { get; } = new List<TableBodyRow>();

        public void SetCellContent(int rowIndex, int columnIndex, ReportItem item)
        {
            cells[(rowIndex, columnIndex)] = item;
        }
    }

    public class Table : ReportItem
    {
        public object DataSource { get; set; }

        public TableBody Body { get; } = new TableBody();

        public List<TableGroup> ColumnGroups { get; } = new List<TableGroup>();

        public List<TableGroup> RowGroups { get; } = new List<TableGroup>();

        public bool ColumnHeadersPrintOnEveryPage { get; set; }
    }
}

namespace Telerik.Reporting.Drawing.Shapes
{
    public enum LineDirection { NS, EW, NE, NW }

    public interface IShapeType
    {
    }

    public class LineShape : IShapeType
    {
        public LineShape(LineDirection direction) { Direction = direction; }

        public LineDirection Direction { get; }
    }
}
