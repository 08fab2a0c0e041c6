/*
 * Builds the body of a landscape Telerik report that lists overdue visitors, with one table column
 * for each field the current user has chosen for the overdue-visitor list in the current system.
 * Generate stores the report and data, InitializeComponent creates and fills the table through
 * SetTable1, AddControls wraps it in a detail section, and Generate adds that section to the
 * report. The steps depend on fields set earlier in that order. Unlike the employee version, it
 * rewrites header names and field names that contain underscores, and it uses its own column
 * widths.
 */
namespace ElvoTor.Managers.Reports.ReportBodies
{
    /// <summary>
    /// State lives in fields, so each Generate call rebuilds table1 and detail and replaces the
    /// previous ones.
    /// </summary>
    public class OverdueVisitorsReportBodyGenerator
    {
        private Telerik.Reporting.Report report1;
        private Telerik.Reporting.DetailSection detail;
        private Telerik.Reporting.Table table1;
        /// <summary>
        /// Set by Generate before SetTable1 reads the overdue visitor list from it.
        /// </summary>
        private DataModel.ReportInformation _reportInformation;
        
        public OverdueVisitorsReportBodyGenerator()
        {
        }

        /// <summary>
        /// Changes and returns the given report. report1 must be assigned before
        /// InitializeComponent, because SetTable1 sets its page orientation and margins.
        /// </summary>
        public Telerik.Reporting.Report Generate(Telerik.Reporting.Report report, DataModel.ReportInformation reportInformation)
        {
            report1 = report;
            _reportInformation = reportInformation;

            InitializeComponent();
            AddControls();

            this.report1.Items.Add(detail);
            return report1;
        }

        /// <summary>
        /// Runs after InitializeComponent so that table1 already exists when it is placed in the
        /// 13.5 cm detail section, which may split across pages.
        /// </summary>
        private void AddControls()
        {
            this.detail = new Telerik.Reporting.DetailSection();
            this.detail.Height = Telerik.Reporting.Drawing.Unit.Cm(13.5);
            this.detail.KeepTogether = false;
            this.detail.Items.Add(this.table1);
        }

        private void InitializeComponent()
        {
            this.table1 = new Telerik.Reporting.Table();
            
            SetTable1();
        }

        private void SetTable1()
        {
            Telerik.Reporting.TableGroup tableGroup;
            
            // Bound to the ReportInformation type and a member name from a resource string, not to
            // the reportInformation instance itself.
            var datasource = new Telerik.Reporting.ObjectDataSource();
            datasource.DataSource = typeof(DataModel.ReportInformation);
            datasource.DataMember = CLIQResources.Report.OverdueVisitorList;
            datasource.Name = CLIQResources.Report.CustomData;
            this.table1.DataSource = datasource;

            // Headers repeat on each page and the table may break across pages.
            this.table1.ColumnHeadersPrintOnEveryPage = true;
            this.table1.KeepTogether = false;
            SetReportGeneralConfiguration();

            var visitorsCount =  _reportInformation.OverdueVisitors.Count;

            // Column choice and order come from the saved selection for this user and current
            // system, so ProgramContext must hold both here.
            var columnSelected = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<Actions.Interfaces.IColumnsActions>().GetColumnsByUser(UIModel.Columns.ColumnsSection.OverdueVisitorList, Context.ProgramContext.Current.System.CurrentSystem.ID, Context.ProgramContext.Current.Authentication.AuthenticatedUser.ID);

            var maxColumns = columnSelected.Fields.Count;

            // The first pass adds one column group per selected field, headed by a bold 0.5 cm
            // text box.
            for (var w = 0; w < maxColumns; ++w)
            {
                var column = columnSelected.Fields[w];

                tableGroup = new Telerik.Reporting.TableGroup();

                var sizeTableBodyColumn = new Telerik.Reporting.TextBox();

                // The header text drops every underscore from the display name, so a name like
                // In_Date shows as InDate. Names without an underscore are used unchanged.
                var valueColumn = column.Name;
                if (valueColumn.Contains("_"))
                {
                    valueColumn = valueColumn.Replace("_", "");
                }

                sizeTableBodyColumn.Value = valueColumn;

                var width = 85.00;
                // Widths are in points: Number 65, FullName 210, OutDateTime and InDateTime 120
                // each, any other field 110. Number, FullName, both date-times and one other field
                // give 65+210+120+120+110 = 625 pt. The body loop repeats this switch, and the two
                // must match so cells line up.
                switch (columnSelected.Fields[w].Field)
                {
                    case UIModel.Columns.Columns.OverdueVisitorList_Number:
                        width = 65.00;
                        break;

                    case UIModel.Columns.Columns.OverdueVisitorList_FullName:
                        width = 210.00;
                        break;

                    case UIModel.Columns.Columns.OverdueVisitorList_OutDateTime:
                        width = 120.00;
                        break;

                    case UIModel.Columns.Columns.OverdueVisitorList_InDateTime:
                        width = 120.00;
                        break;

                    default:
                        width = 110.00;
                        break;
                }

                this.table1.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn());

                sizeTableBodyColumn.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(width), Telerik.Reporting.Drawing.Unit.Cm(0.5));
                sizeTableBodyColumn.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
                sizeTableBodyColumn.Style.Font.Bold = true;
                sizeTableBodyColumn.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                sizeTableBodyColumn.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
                sizeTableBodyColumn.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5);
                sizeTableBodyColumn.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3);

                tableGroup.ReportItem = sizeTableBodyColumn;
                this.table1.ColumnGroups.Add(tableGroup);
                this.table1.Items.Add(sizeTableBodyColumn);
            }
                
            // This single 1 cm body row is the template for the data rows.
            this.table1.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(1)));

            tableGroup = new Telerik.Reporting.TableGroup();
            // A grouping with no expression makes this the detail group, so the row repeats for
            // each item in the data source.
            tableGroup.Groupings.Add(new Telerik.Reporting.Grouping());

            this.table1.RowGroups.Add(tableGroup);

            for (int r = 0; r < maxColumns; ++r)
            {
                // Uses the segment after the first dot of BindingPath as the field name. A path
                // with no dot throws IndexOutOfRangeException.
                var DataTable = columnSelected.Fields[r].BindingPath.Split('.')[1];

                // For names with an underscore, all underscores are removed and each lowercase
                // "time" becomes "date", so In_time turns into Indate. Replace is case-sensitive,
                // so In_Time only becomes InTime.
                if(DataTable.Contains("_"))
                {
                    DataTable = DataTable.Replace("_", "").Replace("time", "date").Replace(".date", "");
                }

                var cellChoosen = new Telerik.Reporting.TextBox();

                var width = 85.00;
                switch (columnSelected.Fields[r].Field)
                {
                    case UIModel.Columns.Columns.OverdueVisitorList_Number:
                        width = 65.00;
                        break;

                    case UIModel.Columns.Columns.OverdueVisitorList_FullName:
                        width = 210.00;
                        break;

                    case UIModel.Columns.Columns.OverdueVisitorList_OutDateTime:
                        width = 120.00;
                        break;

                    case UIModel.Columns.Columns.OverdueVisitorList_InDateTime:
                        width = 120.00;
                        break;

                    default:
                        width = 110.00;
                        break;
                }

                cellChoosen.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(width), Telerik.Reporting.Drawing.Unit.Cm(1));
                
                // The leading "=" makes the value a Telerik expression that reads the named field
                // of each data item.
                cellChoosen.Value = "=Fields." + DataTable;
                cellChoosen.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
                cellChoosen.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
                cellChoosen.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5);
                cellChoosen.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                cellChoosen.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                cellChoosen.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3);

                // Column r of the template row matches header group r, since both loops walk the
                // fields in the same order.
                this.table1.Body.SetCellContent(0, r, cellChoosen);
            }
        }

        private void SetReportGeneralConfiguration()
        {
            this.report1.PageSettings.Landscape = true;
            // Landscape pages with 1.5 cm for the first margin argument and 1 cm for the other
            // three.
            this.report1.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Cm(1.5), Telerik.Reporting.Drawing.Unit.Cm(1),Telerik.Reporting.Drawing.Unit.Cm(1), Telerik.Reporting.Drawing.Unit.Cm(1));
        }
    }
}
