/*
 * Builds the body of a cylinder audit trail report on a Telerik Report, as one detail section that
 * holds a table whose columns follow the current user's saved column layout for this list.
 * Generate stores the report, data and orientation in fields. It then builds the table, which also
 * sets page margins and orientation through DoConfigureTable, and only after that builds the
 * detail section that wraps the table. Each configured field gets one bold header and one data
 * cell, with a width in points chosen per field and a value expression built from a binding path.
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
  /// being built at that moment.
  /// </summary>
  public class CylinderAuditTrailListReportBodyGenerator
  {
    private Report report;
    private DetailSection detail;
    private Table table;
    private ReportInformation reportInformation;
    private bool isLandscape;

    public CylinderAuditTrailListReportBodyGenerator()
    {

    }

    /// <summary>
    /// Returns the same report instance it was given, with the new detail section appended to its
    /// Items.
    /// </summary>
    public Report Generate(Report report, ReportInformation reportInformation, bool isLandscape)
    {
      this.isLandscape = isLandscape;
      this.report = report;
      this.reportInformation = reportInformation;

      // The table must exist first, because InitializeComponent_detail reads this.table when it
      // fills the section.
      InitializeComponent_table();
      InitializeComponent_detail();

      report.Items.Add(detail);

      return report;
    }

    private void InitializeComponent_detail()
    {
      this.detail = new Telerik.Reporting.DetailSection();
      this.detail.Height = Telerik.Reporting.Drawing.Unit.Cm(12);
      // KeepTogether false lets the section, and the long table inside it, break across pages
      // instead of being moved whole to a new page.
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
      // The source is declared by type and member name, and the table binds to the list named in
      // DataMember; the reportInformation instance passed to Generate is not assigned here.
      dataSource.DataSource = typeof(ReportInformation);
      dataSource.DataMember = "CylinderAuditTrailList";
      dataSource.Name = "DataSource";
      this.table.DataSource = dataSource;

      this.table.ColumnHeadersPrintOnEveryPage = true;
      this.table.KeepTogether = false;

      // Relies on this.report, which Generate sets before building the table.
      DoConfigureTable();

      int count = reportInformation.CylinderAuditTrailList.Count;

      // The set and order of columns come from the user's layout for the current system, so the
      // table's shape differs per user; an empty layout produces a table with no columns.
      ColumnsDataModel lstColumns = ServiceLocator.Current.GetService<IColumnsActions>().GetColumnsByUser(ColumnsSection.CylinderAuditTrailList,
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
        // Every branch of the switch below overwrites this starting value, so the header width
        // comes only from the switch; for example, Date in landscape gives 100 points.
        double Width = 90;
        if (isLandscape)
        {
          Width = 120;
        }
        switch (lstColumns.Fields[i].Field)
        {
          case Columns.CylinderAuditTrailList_ElementType:
            Width = 60;
            break;
          case Columns.CylinderAuditTrailList_ElementName:
            Width = 50;
            if (isLandscape)
            {
              Width = 70;
            }
            break;
          case Columns.CylinderAuditTrailList_ElementMarking:
            Width = 70;
            break;
          case Columns.CylinderAuditTrailList_Date:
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
              Width = 120;
            }
            break;
        }

        // Adding one body column per field keeps header index i aligned with data cell column j in
        // the second loop.
        this.table.Body.Columns.Add(new TableBodyColumn());
        textBoxHeader.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Point(Width), Unit.Cm(0.5));

        textBoxHeader.Style.Font.Size = Unit.Point(10);
        textBoxHeader.Style.Font.Bold = true;
        textBoxHeader.Style.TextAlign = HorizontalAlign.Left;
        textBoxHeader.Style.BorderStyle.Bottom = BorderType.Solid;
        textBoxHeader.Style.BorderWidth.Bottom = Unit.Point(0.5);
        textBoxHeader.Style.Padding.Left = Unit.Point(3);

        columnGroup.ReportItem = textBoxHeader;
        this.table.ColumnGroups.Add(columnGroup);
        this.table.Items.Add(textBoxHeader);
      }

      // This single 1 cm body row is the template that repeats for each record.
      this.table.Body.Rows.Add(new TableBodyRow(Unit.Cm(1)));
      columnGroup = new TableGroup();
      // A grouping with a null expression makes this the detail group, so the body row repeats
      // once per item of the bound list.
      columnGroup.Groupings.Add(new Grouping(null));
      this.table.RowGroups.Add(columnGroup);

      //TABLE - DATA
      for (int j = 0; j < auxiliar; j++)
      {
        // Starts from the configured binding path; known fields replace it with a fixed property
        // path, and any other field keeps the configured one.
        string BindingPath = lstColumns.Fields[j].BindingPath;
        TextBox textBoxTable = new TextBox();
        double Width = 90;
        if (isLandscape)
        {
          Width = 120;
        }
        // These widths are chosen apart from the header switch, so changing a column's width means
        // editing both switches; for example, CommandResult cells get 100 points, or 149 in
        // landscape.
        switch (lstColumns.Fields[j].Field)
        {
          case Columns.CylinderAuditTrailList_ElementType:
            BindingPath = "Element.TypeText";
            Width = 60;
            break;
          case Columns.CylinderAuditTrailList_ElementName:
            BindingPath = "Element.Name";
            Width = 50;
            if (isLandscape)
            {
              Width = 70;
            }
            break;
          case Columns.CylinderAuditTrailList_ElementMarking:
            BindingPath = "Element.Marking";
            Width = 70;
            break;
          case Columns.CylinderAuditTrailList_KeyHolderName:
            BindingPath = "KeyHolder.Name";
            break;
          case Columns.CylinderAuditTrailList_Date:
            BindingPath = "DateToString";
            Width = 80;
            if (isLandscape)
            {
              Width = 100;
            }
            break;
          case Columns.CylinderAuditTrailList_ClearCommand:
            BindingPath = "ClearCommand";
            break;
          case Columns.CylinderAuditTrailList_CommandResult:
            BindingPath = "CommandResult";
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
              Width = 120;
            }
            break;
        }

        textBoxTable.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Point(Width), Unit.Cm(1));
        // Produces a Telerik expression such as =Fields.DateToString, which is evaluated against
        // each record of the list.
        textBoxTable.Value = "=Fields." + BindingPath;

        textBoxTable.Style.Font.Size = Unit.Point(8);
        // Landscape raises cell text from 8 to 10 points, matching the wider columns.
        if (isLandscape)
        {
          textBoxTable.Style.Font.Size = Unit.Point(10);
        }
        textBoxTable.Style.BorderStyle.Bottom = BorderType.Solid;
        textBoxTable.Style.BorderWidth.Bottom = Unit.Point(0.5);

        textBoxTable.Style.VerticalAlign = VerticalAlign.Middle;
        textBoxTable.Style.TextAlign = HorizontalAlign.Left;
        textBoxTable.Style.Padding.Left = Unit.Point(3);
        // Row 0 is the only body row, and column j lines up with the header added at index j.
        this.table.Body.SetCellContent(0, j, textBoxTable);
      }
    }

    private void DoConfigureTable()
    {
      // Margins are given in centimetres; in landscape they are replaced below with wider values
      // and the page is turned.
      this.report.PageSettings.Margins = new MarginsU(Unit.Cm(0.5), Unit.Cm(0), Unit.Cm(1), Unit.Cm(1));

      if (isLandscape)
      {
        this.report.PageSettings.Landscape = true;

        this.report.PageSettings.Margins = new MarginsU(Unit.Cm(1.5), Unit.Cm(1), Unit.Cm(1), Unit.Cm(1));
      }
    }
  }
}
