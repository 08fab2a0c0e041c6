/*
 * Builds the body of a landscape Telerik report that lists overdue employees, with one table
 * column for each field the current user has chosen for the overdue-employee list in the current
 * system. Generate first stores the report and data. InitializeComponent then creates the table
 * and fills it through SetTable1, AddControls wraps the table in a detail section, and Generate
 * adds that section to the report. Each step reads fields set by the step before it, so the order
 * in Generate must be kept.
 */
using System;

namespace ElvoTor.Managers.Reports.ReportBodies
{
    /// <summary>
    /// State lives in fields, so each Generate call rebuilds table1 and detail and replaces the
    /// previous ones.
    /// </summary>
    public class OverdueEmployeesReportBodyGenerator
    {
        //Block: Report Sections
        private Telerik.Reporting.Report report1;
        private Telerik.Reporting.DetailSection detail;

        //Block: Report Items for tables
        private Telerik.Reporting.Table table1;
        /// <summary>
        /// Set by Generate before the table is built, so SetTable1 can read the overdue employee
        /// list.
        /// </summary>
        private DataModel.ReportInformation _reportInformation;
        
        public OverdueEmployeesReportBodyGenerator()
        {
        }

        /// <summary>
        /// Changes and returns the same report object it is given. report1 must be set before
        /// InitializeComponent, because SetTable1 also changes that report's page settings.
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
        /// Must run after InitializeComponent, since it puts the already built table1 into a new
        /// 13.5 cm detail section that is allowed to split across pages.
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

            // The data source is given the ReportInformation type and a member name from a
            // resource string, not the reportInformation instance passed to Generate.
            var datasource = new Telerik.Reporting.ObjectDataSource();
            datasource.DataSource = typeof(DataModel.ReportInformation);
            datasource.DataMember = CLIQResources.Report.OverdueEmployeesList;
            datasource.Name = CLIQResources.Report.CustomData;
            this.table1.DataSource = datasource;

            // Header cells repeat on each page and the table may break across pages, so long lists
            // span pages with their headers.
            this.table1.ColumnHeadersPrintOnEveryPage = true;
            this.table1.KeepTogether = false;
            SetReportGeneralConfiguration();

            var employeesCount = _reportInformation.OverdueEmployees.Count;

            // The columns and their order come from the user's saved selection for this list,
            // looked up by current system ID and authenticated user ID, so ProgramContext must
            // hold both at this point. An empty selection gives a table with no columns.
            var columnSelected = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<Actions.Interfaces.IColumnsActions>().GetColumnsByUser(UIModel.Columns.ColumnsSection.OverdueEmployeeList, Context.ProgramContext.Current.System.CurrentSystem.ID, Context.ProgramContext.Current.Authentication.AuthenticatedUser.ID);

            var maxColumns = columnSelected.Fields.Count;

            // The first pass builds the header: one column group per selected field, each headed
            // by a bold 0.5 cm text box that shows the field's display name as literal text.
            for (var w = 0; w < maxColumns; ++w)
            {
                var column = columnSelected.Fields[w];

                tableGroup = new Telerik.Reporting.TableGroup();

                var sizeTableBodyColumn = new Telerik.Reporting.TextBox();
                sizeTableBodyColumn.Value = column.Name;

                var width = 150.00;
                // Widths are in points: Number 100, FullName 250, any other field 150, so Number,
                // FullName and one more field give a 500 pt wide table. The body loop repeats this
                // switch, and the two must stay in step so cells line up under their headers.
                switch (columnSelected.Fields[w].Field)
                {
                    case UIModel.Columns.Columns.OverdueEmployeeList_Number:
                        width = 100.00;
                        break;
                    case UIModel.Columns.Columns.OverdueEmployeeList_FullName:
                        width = 250.00;
                        break;
                    default:
                        width = 150.00;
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
                
            // This single 1 cm body row is the template that data rows are drawn from.
            this.table1.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(1)));

            tableGroup = new Telerik.Reporting.TableGroup();

            // A grouping with no expression makes this the detail row group, so the template row
            // repeats for each item in the data source.
            tableGroup.Groupings.Add(new Telerik.Reporting.Grouping());

            this.table1.RowGroups.Add(tableGroup);

            for (int r = 0; r < maxColumns; ++r)
            {
                // Only the segment after the first dot of BindingPath becomes the field name, so a
                // path like List.Number gives =Fields.Number. A path without a dot throws
                // IndexOutOfRangeException.
                var DataTable = columnSelected.Fields[r].BindingPath.Split('.')[1];

                var cellChoosen = new Telerik.Reporting.TextBox();

                var width = 150.00;
                switch (columnSelected.Fields[r].Field)
                {
                    case UIModel.Columns.Columns.OverdueEmployeeList_Number:
                        width = 100.00;
                        break;
                    case UIModel.Columns.Columns.OverdueEmployeeList_FullName:
                        width = 250.00;
                        break;
                    default:
                        width = 150.00;
                        break;
                }

                cellChoosen.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(width), Telerik.Reporting.Drawing.Unit.Cm(1));
                
                cellChoosen.Value = "=Fields." + DataTable;
                cellChoosen.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
                cellChoosen.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
                cellChoosen.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5);
                cellChoosen.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                cellChoosen.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                cellChoosen.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3);

                // Cell (row 0, column r) lies under header group r, because both loops walk the
                // fields in the same order.
                this.table1.Body.SetCellContent(0, r, cellChoosen);
            }
        }

        private void SetReportGeneralConfiguration()
        {
            this.report1.PageSettings.Landscape = true;
            // Sets 1.5 cm for the first margin argument and 1 cm for the other three.
            this.report1.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Cm(1.5), Telerik.Reporting.Drawing.Unit.Cm(1),Telerik.Reporting.Drawing.Unit.Cm(1), Telerik.Reporting.Drawing.Unit.Cm(1));
        }
    }
}
