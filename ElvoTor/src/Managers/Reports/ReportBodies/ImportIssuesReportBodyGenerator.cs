/*
 * Builds the body of an import issues report by adding a detail section that holds a data-bound
 * table to a report supplied by the caller. Generate stores its inputs, and ConfigureTable sets
 * the data source, position, page margins and columns. GenerateDetailSection then wraps the table,
 * so the table must be built first. Columns come from the default ImportIssuesList column set
 * rather than a per-user choice. Each column appears as a bold header cell above one body cell
 * repeated for every data item.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace ElvoTor.Managers.Reports.ReportBodies
{
    public class ImportIssuesReportBodyGenerator
    {
        private Report report;

        private DetailSection detailSection;
        private Table reportTable;
        private ReportInformation reportInformation;
        private bool isExtension;
        public ImportIssuesReportBodyGenerator()
        {
        }

        /// <summary>
        /// Returns the same report it was given, after adding one more detail section; isExtension
        /// shifts the table down inside that section.
        /// </summary>
        public Report Generate(Report report, ReportInformation reportInformation, bool isExtension)
        {
            this.report = report;
            this.reportInformation = reportInformation;
            this.isExtension = isExtension;
            GenerateTable();
            // Must follow GenerateTable, since the section adds reportTable, which is created
            // there.
            GenerateDetailSection();

            this.report.Items.Add(this.detailSection);

            return this.report;
        }

        private void GenerateDetailSection()
        {
            detailSection = new DetailSection();
            // The section is 12 cm tall and may break across pages, so a long issue list continues
            // on later pages.
            detailSection.Height = Unit.Cm(12);
            detailSection.KeepTogether = false;
            detailSection.Items.Add(reportTable);


        }

        private void GenerateTable()
        {
            reportTable = new Table();
            ConfigureTable();
        }

        private void ConfigureTable()
        {
            TableGroup tableGroup = new TableGroup();
            //Set the table data source
            var objDatasource = new ObjectDataSource()
            {
                DataSource = typeof (ReportInformation),
                DataMember = "Columns"
            };
            objDatasource.Name = "ConfineSpaces";
            // Rows come from the Columns member of ReportInformation; each item repeats the body
            // row.
            reportTable.DataSource = objDatasource;


            //...and go.
            reportTable.ColumnHeadersPrintOnEveryPage = true;
            reportTable.KeepTogether = false;

            if (isExtension)
            {
                // When isExtension is set, the table starts 1.2 cm below the top of the detail
                // section.
                reportTable.Location = new PointU(Unit.Cm(0.0), Unit.Cm(1.2));
            }

            //Configure page
            ConfigurePage();

            //-Configure columns


            var columnsService = ServiceLocator.Current.GetService<IColumnsService>();
            // Uses the default column collection, so the current user and system play no part in
            // which columns appear.
            ColumnsDataModel columns = columnsService.GetDefaultColumnsByCollection(ColumnsSection.ImportIssuesList);

            int count = columns.Fields.Count;

            // Each field adds one body column and a bold 10 pt header cell at index i, with the
            // width taken from the field information in points.
            for (int i = 0; i < count; i++)
            {
                ColumnsInformation column = columns.Fields[i];

                tableGroup = new TableGroup();

                //Create the text box for its header
                TextBox headerTxtBox = new TextBox();
                headerTxtBox.Value = column.Name;

                double columnWidth = 100.0;
                columnWidth = ServiceLocator.Current.GetService<IColumnsService>().GetFieldInformation(ColumnsSection.ImportIssuesList, column.Field).Width;

                reportTable.Body.Columns.Add(new TableBodyColumn());
                headerTxtBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Point(columnWidth), Unit.Cm(0.5));
                headerTxtBox.Style.Font.Size = Unit.Point(10);
                headerTxtBox.Style.Font.Bold = true;
                headerTxtBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                headerTxtBox.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
                headerTxtBox.Style.BorderWidth.Bottom = Unit.Point(0.5);
                headerTxtBox.Style.Padding.Left = Unit.Point(3);

                tableGroup.ReportItem = headerTxtBox;

                reportTable.ColumnGroups.Add(tableGroup);
                reportTable.Items.Add(headerTxtBox);

            }
            // One 1 cm body row; the null grouping below makes it a detail group that repeats once
            // per data item.
            reportTable.Body.Rows.Add(new TableBodyRow(Unit.Cm(1.0)));

            tableGroup = new TableGroup();
            tableGroup.Groupings.Add(new Grouping(null));
            reportTable.RowGroups.Add(tableGroup);
            //create expression for each column bindingpath
            for (int j = 0; j < count; j++)
            {
                // The binding path is used as is; for example, a path Name gives the expression "=
                // Fields.Name".
                string mappingPath = columns.Fields[j].BindingPath;
                TextBox headerTxtBox = new TextBox();

                double columnWidth = 100.0;
                columnWidth = ServiceLocator.Current.GetService<IColumnsService>().GetFieldInformation(ColumnsSection.ImportIssuesList, columns.Fields[j].Field).Width;

                headerTxtBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Point(columnWidth), Unit.Cm(1));
                headerTxtBox.Value = "= Fields." + mappingPath;
                headerTxtBox.Style.Font.Size = Unit.Point(10);
                // Unlike the headers, body cells get no bottom border.
                headerTxtBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                headerTxtBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                headerTxtBox.Style.Padding.Left = Unit.Point(3);

                // Fills row 0, column j, which exists because the first loop created one body
                // column per field in the same order.
                this.reportTable.Body.SetCellContent(0, j, headerTxtBox);
            }
        }

        private void ConfigurePage()
        {
            // Margins are 1.5 cm on one edge, 0 cm on another and 1 cm on the other two; no
            // orientation is set here.
            this.report.PageSettings.Margins = new MarginsU(Unit.Cm(1.5), Unit.Cm(0), Unit.Cm(1), Unit.Cm(1));
        }
    }
}
