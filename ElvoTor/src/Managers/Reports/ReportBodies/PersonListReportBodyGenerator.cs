/*
 * Builds the detail section of a Telerik report that lists persons. Generate stores the report and
 * the orientation flag in fields, then builds a table bound through an ObjectDataSource to the
 * PersonsInformation member of ReportInformation. The table gets one column for each field the
 * current user has chosen for the persons list, in that user's order. Each column has a bold
 * header text box and one body cell bound by expression to the field's binding path, sized by the
 * width the columns service gives for that field. InitializeBody must run before InitializeDetail,
 * because the detail section adds whatever table the field holds at that moment.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Managers.Reports.ReportHeaders;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;
using Grouping = Telerik.Reporting.Grouping;
using Report = Telerik.Reporting.Report;
using TableGroup = Telerik.Reporting.TableGroup;

namespace ElvoTor.Managers.Reports.ReportBodies
{
    public class PersonListReportBodyGenerator
    {
        private Report report;
        private DetailSection detail;
        private Table table;
        private ReportInformation reportInformation;
        private bool isLandscape = false;

        public PersonListReportBodyGenerator()
        {

        }

        /// <summary>
        /// The report passed in is changed and returned as the same instance. Each call replaces
        /// the table and detail fields, so a generator only holds state from its latest call.
        /// </summary>
        public Report Generate(Report report, ReportInformation reportInformation, bool isLandscape, bool isExcel)
        {
            this.isLandscape = isLandscape;

            this.report = report;
            this.reportInformation = reportInformation;

            this.InitializeBody();
            this.InitializeDetail();

            this.report.Items.Add(this.detail);
            return report;
        }

        private void InitializeDetail()
        {
            this.detail = new DetailSection();
            this.detail.Height = Unit.Cm(13.5);
            this.detail.KeepTogether = false;
            this.detail.Items.Add(this.table);
        }

        private void InitializeBody()
        {
            this.table = new Table();

            this.AddDataModelRelatedConfigurations();
        }

        private void AddDataModelRelatedConfigurations()
        {
            TableGroup columnGrouping = new TableGroup();

            ObjectDataSource cliqmanageDataSource = new ObjectDataSource();
            // The source is given as a type, and PersonsInformation names the member the table
            // reads its rows from.
            cliqmanageDataSource.DataSource = typeof(ReportInformation);
            cliqmanageDataSource.DataMember = "PersonsInformation";
            cliqmanageDataSource.Name = "CLIQManageDataSource";

            this.table.DataSource = cliqmanageDataSource;

            // KeepTogether is off for both the table and the detail section, so long lists break
            // across pages, and the headers repeat on each page.
            this.table.ColumnHeadersPrintOnEveryPage = true;
            this.table.KeepTogether = false;

            this.SetupPage();

            // The column choice depends on the current system and authenticated user in
            // ProgramContext, so both must be set before Generate runs.
            ColumnsDataModel selectedAndOrderedColumns = ServiceLocator.Current.GetService<IColumnsActions>().GetColumnsByUser(ColumnsSection.PersonsList, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);

            int columnsCount = selectedAndOrderedColumns.Fields.Count;
            for (int i = 0; i < columnsCount; i++)
            {
                ColumnsInformation column = selectedAndOrderedColumns.Fields[i];

                columnGrouping = new TableGroup();

                TextBox columnHeaderTextBox = new TextBox();
                columnHeaderTextBox.Value = column.Name;

                double columnWidth = 100;

                columnWidth = ServiceLocator.Current.GetService<IColumnsService>().GetFieldInformation(ColumnsSection.PersonsList, column.Field).Width;

                this.table.Body.Columns.Add(new TableBodyColumn());
                // The width is read as points; a field width of 120 gives a header 120 pt wide and
                // 0.5 cm tall, matching the body cell built later for the same index.
                columnHeaderTextBox.Size = new SizeU(Unit.Point(columnWidth), Unit.Cm(0.5));

                columnHeaderTextBox.Style.Font.Size = Unit.Point(10);
                columnHeaderTextBox.Style.Font.Bold = true;
                columnHeaderTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                columnHeaderTextBox.Style.BorderStyle.Bottom = BorderType.Solid;
                columnHeaderTextBox.Style.BorderWidth.Bottom = Unit.Point(0.5);
                columnHeaderTextBox.Style.Padding.Left = Unit.Point(3);

                // Header i becomes the report item of column group i, which lines up with body
                // cell i set in the second loop.
                columnGrouping.ReportItem = columnHeaderTextBox;
                this.table.ColumnGroups.Add(columnGrouping);
                this.table.Items.Add(columnHeaderTextBox);
            }

            // This single body row, 1 cm high, holds every data cell.
            this.table.Body.Rows.Add(new TableBodyRow(Unit.Cm(1)));

            columnGrouping = new TableGroup();
            // A grouping with a null expression makes this a detail group, so the body row repeats
            // once per data item.
            columnGrouping.Groupings.Add(new Grouping(null));

            this.table.RowGroups.Add(columnGrouping);

            for (int i = 0; i < columnsCount; i++)
            {
                string bindingPath = selectedAndOrderedColumns.Fields[i].BindingPath;
                
                TextBox cell = new TextBox();

                double columnWidth = 100;

                columnWidth = ServiceLocator.Current.GetService<IColumnsService>().GetFieldInformation(ColumnsSection.PersonsList, selectedAndOrderedColumns.Fields[i].Field).Width;

                cell.Size = new SizeU(Unit.Point(columnWidth), Unit.Cm(1));

                // A binding path of Address.City gives the expression "= Fields.Address.City".
                cell.Value = "= Fields." + bindingPath;
                cell.Style.Font.Size = Unit.Point(10);
                cell.Style.BorderStyle.Bottom = BorderType.Solid;
                cell.Style.BorderWidth.Bottom = Unit.Point(0.5);
                cell.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                cell.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                cell.Style.Padding.Left = Unit.Point(3);

                // Every cell in a row links to that row's URI field, so the whole row points to
                // one address.
                cell.Bindings.Add(new Binding("NavigateToUrl", "Fields.URI"));

                this.table.Body.SetCellContent(0, i, cell);
            }
        }

        private void SetupPage()
        {
            // When the flag is false, the report keeps the orientation it already had.
            if (isLandscape)
                report.PageSettings.Landscape = true;

            // These margins replace any the report already had.
            this.report.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Unit.Cm(1.5), Unit.Cm(1), Unit.Cm(1), Unit.Cm(1));
        }
    }
}
