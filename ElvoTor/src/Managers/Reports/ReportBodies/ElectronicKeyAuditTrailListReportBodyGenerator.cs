/*
 * Builds the body of an electronic key audit trail report on a Telerik Report, as one detail
 * section that holds a table whose columns follow the current user's saved layout for the key
 * audit trail list. Generate keeps the report, data and orientation in fields, builds and binds
 * the table, and then wraps it in the detail section it appends to the report. Each configured
 * field gets a header text box and a data cell. Widths are chosen per field in two separate
 * switches, and data cells take their value from a binding path that known fields override.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace ElvoTor.Managers.Reports.ReportBodies
{
  /// <summary>
  /// Generate overwrites every field below on each call, so the fields only describe the report
  /// currently being built.
  /// </summary>
  public class ElectronicKeyAuditTrailListReportBodyGenerator
  {
    private Report report;
    private DetailSection detail;
    private Table table;
    private ReportInformation reportInformation;
    private bool isLandscape;

    public ElectronicKeyAuditTrailListReportBodyGenerator()
    {

    }

    /// <summary>
    /// Returns the same report instance it was given, with the detail section added to its Items.
    /// </summary>
    public Report Generate(Report report, ReportInformation reportInformation, bool isLandscape)
    {
      this.isLandscape = isLandscape;
      this.report = report;
      this.reportInformation = reportInformation;

      // Order matters: the table is built first so that InitializeComponent_detail has a table to
      // place in the section.
      InitializeComponent_table();
      InitializeComponent_detail();

      report.Items.Add(detail);

      return report;
    }

    private void InitializeComponent_detail()
    {
      this.detail = new Telerik.Reporting.DetailSection();
      this.detail.Height = Telerik.Reporting.Drawing.Unit.Cm(12);
      // Turning KeepTogether off lets the table run across several pages instead of being moved
      // whole.
      this.detail.KeepTogether = false;

      this.detail.Items.Add(this.table);
    }

    private void InitializeComponent_table()
    {
      this.table = new Telerik.Reporting.Table();
      this.InitializeComponent_tableBinding();
    }

    private void InitializeComponent_tableBinding()
    {
      TableGroup columnGroup = new TableGroup();
      ObjectDataSource dataSource = new Telerik.Reporting.ObjectDataSource();
      // The table binds by type and member name to the list named in DataMember; the passed
      // reportInformation object is not attached to the source here.
      dataSource.DataSource = typeof(ReportInformation);
      dataSource.DataMember = "ElectronicKeyAuditTrailList";
      dataSource.Name = "DataSource";
      this.table.DataSource = dataSource;

      // Repeats the header row at the top of each page when the list spans several pages.
      this.table.ColumnHeadersPrintOnEveryPage = true;
      this.table.KeepTogether = false;

      // Needs this.report, which Generate has already set.
      DoConfigureTable();

      int count = reportInformation.ElectronicKeyAuditTrailList.Count;

      // Columns come from the user's layout for the current system, so their number and order
      // differ per user; with no fields the table has no columns.
      ColumnsDataModel lstColumns = ServiceLocator.Current.GetService<IColumnsActions>().GetColumnsByUser(ColumnsSection.KeyAuditTrailList,
                                                                           ProgramContext.Current.System.CurrentSystem.ID,
                                                                           ProgramContext.Current.Authentication.AuthenticatedUser.ID);

      int auxiliar = lstColumns.Fields.Count;

      //TABLE - HEADER
      for (int i = 0; i < auxiliar; i++)
      {
        ColumnsInformation item = lstColumns.Fields[i];
        columnGroup = new TableGroup();
        TextBox textBoxHeader = new TextBox();
        string valueHeader = item.Name;
        textBoxHeader.Value = valueHeader;
        // Unlike the cylinder list, the landscape start value of 149 survives for KeyHolderName,
        // which only overrides it in portrait.
        double Width = 90;
        if (isLandscape)
		    {
          Width = 149;
        }
        switch (lstColumns.Fields[i].Field)
        {
          case Columns.KeyAuditTrailList_ElementType:
            Width = 60;
            break;
          case Columns.KeyAuditTrailList_ElementName:
            Width = 50;
            if (isLandscape)
			      {
              Width = 70;
            }
            break;
          case Columns.KeyAuditTrailList_ElementMarking:
          // Marking and AltMarking share one header width of 70 points in both orientations.
          case Columns.KeyAuditTrailList_ElementAltMarking:
            Width = 70;
            break;
          case Columns.KeyAuditTrailList_KeyHolderName:
            if (!isLandscape)
            {
              Width = 70;
            }
            break;
          case Columns.KeyAuditTrailList_Date:
            Width = 70;
            if (isLandscape)
            {
              Width = 100;
            }
            break;
          case Columns.KeyAuditTrailList_ClearCommand:
            Width = 80;
            if (isLandscape)
            {
              Width = 100;
            }
            break;
          default:
            Width = 100;
            if (isLandscape)
            {
              Width = 149;
            }
            break;
        }

        // One body column per header keeps header index i and data column j referring to the same
        // field.
        this.table.Body.Columns.Add(new TableBodyColumn());
        textBoxHeader.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Point(Width), Unit.Cm(0.5));
        
        textBoxHeader.Style.Font.Size = Unit.Point(10);
        textBoxHeader.Style.Font.Bold = true;
        textBoxHeader.Style.TextAlign = HorizontalAlign.Left;
        textBoxHeader.Style.BorderStyle.Bottom = BorderType.Solid;
        textBoxHeader.Style.BorderWidth.Bottom = Unit.Point(0.5);
        textBoxHeader.Style.Padding.Left = Unit.Point(3);

        // The text box serves as the column group's header item and is also added to the table's
        // own item list.
        columnGroup.ReportItem = textBoxHeader;
        this.table.ColumnGroups.Add(columnGroup);
        this.table.Items.Add(textBoxHeader);
      }

      // This single 1 cm row is the template repeated for each audit record.
      this.table.Body.Rows.Add(new TableBodyRow(Unit.Cm(1)));

      columnGroup = new TableGroup();
      // A null grouping expression makes this the detail group, so the row repeats once per list
      // item.
      columnGroup.Groupings.Add(new Grouping(null));
      this.table.RowGroups.Add(columnGroup);

      //TABLE - DATA
      for (int j = 0; j < auxiliar; j++)
      {
        // The configured path is used only when the switch has no case for the field.
        string BindingPath = lstColumns.Fields[j].BindingPath;
        TextBox textBoxTable = new TextBox();
        double Width = 90;
        if (isLandscape)
        {
          Width = 149;
        }
        switch (lstColumns.Fields[j].Field)
        {
          case Columns.KeyAuditTrailList_ElementType:
            BindingPath = "Element.TypeText";
            Width = 60;
            break;
          case Columns.KeyAuditTrailList_ElementName:
            BindingPath = "Element.Name";
            Width = 50;
            if (isLandscape)
            {
              Width = 70;
            }
            break;
          case Columns.KeyAuditTrailList_ElementMarking:
            BindingPath = "Element.Marking";
            Width = 70;
            break;
          case Columns.KeyAuditTrailList_ElementAltMarking:
            BindingPath = "Element.AltMarking";
            Width = 70;
            break;
          case Columns.KeyAuditTrailList_KeyHolderName:
            // The KeyHolderName column shows each record's Description property, not a key holder
            // name property; in portrait it is 70 points wide, in landscape 149.
            BindingPath = "Description";
            if (!isLandscape)
            {
              Width = 70;
            }
            break;
          case Columns.KeyAuditTrailList_Date:
            BindingPath = "DateToString";
            Width = 70;
            if (isLandscape)
            {
              Width = 100;
            }
            break;
          case Columns.KeyAuditTrailList_ClearCommand:
            BindingPath = "ClearCommand";
            Width = 80;
            if (isLandscape)
            {
              Width = 100;
            }
            break;
          case Columns.KeyAuditTrailList_CommandResult:
            BindingPath = "CommandResult";
            // Data cells for CommandResult are sized here, but the header switch has no case for
            // it and uses its default, which is also 100 or 149 points.
            Width = 100;
            if (isLandscape)
            {
              Width = 149;
            }
            break;
          default:
            Width = 70;
            if (isLandscape)
            {
              Width = 149;
            }
            break;
        }

        textBoxTable.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Point(Width), Unit.Cm(1));
        // Forms a Telerik expression such as =Fields.Element.AltMarking, which is evaluated for
        // each record.
        textBoxTable.Value = "=Fields." + BindingPath;

        // Cell text is 8 points in portrait and 10 points in landscape.
        textBoxTable.Style.Font.Size = Unit.Point(8);
        if (isLandscape)
        {
          textBoxTable.Style.Font.Size = Unit.Point(10);
        }
        textBoxTable.Style.BorderStyle.Bottom = BorderType.Solid;
        textBoxTable.Style.BorderWidth.Bottom = Unit.Point(0.5);

        textBoxTable.Style.VerticalAlign = VerticalAlign.Middle;
        textBoxTable.Style.TextAlign = HorizontalAlign.Left;
        textBoxTable.Style.Padding.Left = Unit.Point(3);
        // Row 0 is the only body row, and j matches the header's column index.
        this.table.Body.SetCellContent(0, j, textBoxTable);
      }
    }

    private void DoConfigureTable()
    {
      // Sets the portrait margins in centimetres; landscape replaces them with a wider set and
      // turns the page.
      this.report.PageSettings.Margins = new MarginsU(Unit.Cm(0.5), Unit.Cm(0.5), Unit.Cm(1), Unit.Cm(1));

      if (isLandscape)
      {
        this.report.PageSettings.Landscape = true;

        this.report.PageSettings.Margins = new MarginsU(Unit.Cm(1), Unit.Cm(1), Unit.Cm(1), Unit.Cm(1));
      }
    }
  }
}
