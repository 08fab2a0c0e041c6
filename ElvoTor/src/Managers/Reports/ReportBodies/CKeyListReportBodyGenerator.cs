/*
 * Builds the body of a ckey list report by adding one detail section, holding a data-bound table,
 * to a report the caller supplies. Generate stores its inputs in fields. ConfigureTable then sets
 * the table's data source, the page settings and the columns. GenerateDetailSection wraps the
 * finished table. The columns follow the field list chosen for the current user and system: first
 * as bold header cells, then as one bound body row repeated for each data item.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;
using System;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace ElvoTor.Managers.Reports.ReportBodies
{
    /// <summary>
    /// Report generator class for "ckey list" type reports
    /// (specifically made to accommodate landscape printing with more columns etc.)
    /// </summary>
    public class CKeyListReportBodyGenerator
    {
        /// <summary>
        /// The report passed to Generate; it is changed in place and the same reference is
        /// returned.
        /// </summary>
        private Report report;

        private DetailSection detailSection;
        private Table reportTable;
        private ReportInformation reportInformation;

        /// <summary>
        /// Boolean that determines whether the report will print in landscape mode
        /// </summary>
        private bool IsLandscape;
        public CKeyListReportBodyGenerator()
        {
        }

        public Report Generate(Report report, ReportInformation reportInformation, bool isLandscape)
        {
            IsLandscape = isLandscape;
            this.report = report;
            this.reportInformation = reportInformation;
            // The fields must be set before this call because ConfigurePage writes to this.report,
            // and the table must exist before GenerateDetailSection adds it to the section.
            GenerateTable();
            GenerateDetailSection();

            // Each call to Generate adds another detail section to the same report.
            this.report.Items.Add(this.detailSection);

            return this.report;
        }

        private void GenerateDetailSection()
        {
            detailSection = new DetailSection();
            detailSection.Height = Unit.Cm(13.5);
            // Lets the section break across pages instead of being moved whole, so a long list
            // continues on the following page.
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
                DataMember = "CKeys"
            };
            objDatasource.Name = "ConfineSpaces";
            // Rows come from the CKeys member of ReportInformation; each item becomes one
            // repetition of the body row built below.
            reportTable.DataSource = objDatasource;


            //...and go.
            reportTable.ColumnHeadersPrintOnEveryPage = true;
            // Together with the header setting above, this lets the table split over pages, with
            // the headers repeated on each page.
            reportTable.KeepTogether = false;

            //Configure page
            ConfigurePage();

            //-Configure columns


            ColumnsDataModel columns = ServiceLocator.Current.GetService<IColumnsActions>().GetColumnsByUser(ColumnsSection.CKeyList, ProgramContext.Current.System.CurrentSystem.ID,
                                                                ProgramContext.Current.Authentication.AuthenticatedUser.ID);

            // Both loops run over the same count and order, which keeps header columns and body
            // cells aligned by index.
            int count = columns.Fields.Count;

            // First pass: one body column and one header cell per field, in field order; index i
            // is the column position that the second pass fills with SetCellContent.
            for (int i = 0; i < count; i++)
            {
                ColumnsInformation column = columns.Fields[i];

                tableGroup = new TableGroup();

                //Create the text box for its header
                TextBox headerTxtBox = new TextBox();
                headerTxtBox.Value = column.Name;

                double columnWidth = 100.0;
                // The width comes from the field's registered width, used as points; the second
                // pass reads the same value, so header and body cells match.
                columnWidth = ServiceLocator.Current.GetService<IColumnsService>().GetFieldInformation(ColumnsSection.CKeyList, column.Field).Width;

                reportTable.Body.Columns.Add(new TableBodyColumn());
                headerTxtBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Point(columnWidth), Unit.Cm(0.5));
                headerTxtBox.Style.Font.Size = Unit.Point(10);
                headerTxtBox.Style.Font.Bold = true;
                headerTxtBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                headerTxtBox.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
                headerTxtBox.Style.BorderWidth.Bottom = Unit.Point(0.5);
                headerTxtBox.Style.Padding.Left = Unit.Point(3);

                // Attaching the header to its own column group makes it that column's heading; it
                // is also added to the table's items.
                tableGroup.ReportItem = headerTxtBox;

                reportTable.ColumnGroups.Add(tableGroup);
                reportTable.Items.Add(headerTxtBox);

            }
            // A single 1 cm body row; with zero fields it is still added but gets no cells.
            reportTable.Body.Rows.Add(new TableBodyRow(Unit.Cm(1.0)));

            tableGroup = new TableGroup();
            // A grouping with a null expression is a detail group, so the single body row repeats
            // once per CKeys item.
            tableGroup.Groupings.Add(new Grouping(null));
            reportTable.RowGroups.Add(tableGroup);
            //create expression for each column bindingpath
            for (int j = 0; j < count; j++)
            {
                string mappingPath = columns.Fields[j].BindingPath;
                // The status column binds to InventoryStatusDescription instead of its own path,
                // so the description is printed.
                if(columns.Fields[j].Field == Columns.CKeys_Status)
                {
                    mappingPath = "InventoryStatusDescription";
                }
                TextBox headerTxtBox = new TextBox();

                double columnWidth = 100.0;
                columnWidth = ServiceLocator.Current.GetService<IColumnsService>().GetFieldInformation(ColumnsSection.CKeyList, columns.Fields[j].Field).Width;

                headerTxtBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Point(columnWidth), Unit.Cm(1));
                // For example, a path Name gives the expression "= Fields.Name".
                headerTxtBox.Value = "= Fields." + mappingPath;
                headerTxtBox.Style.Font.Size = Unit.Point(10);
                headerTxtBox.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
                headerTxtBox.Style.BorderWidth.Bottom = Unit.Point(0.5);
                headerTxtBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                headerTxtBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                headerTxtBox.Style.Padding.Left = Unit.Point(3);

                headerTxtBox.Bindings.Add(new Binding("Value", "= Fields." + mappingPath));

                // Row 0 is the only body row; column j exists because the first pass added one
                // body column per field in the same order.
                this.reportTable.Body.SetCellContent(0, j, headerTxtBox);
            }
        }

        private void ConfigurePage()
        {
            // Landscape is only switched on; when false, the report keeps whatever orientation it
            // already had.
            if (IsLandscape)
            {
                this.report.PageSettings.Landscape = true;
            }

            // Margins are 1.5 cm on one edge and 1 cm on the other three.
            this.report.PageSettings.Margins = new MarginsU(Unit.Cm(1.5), Unit.Cm(1), Unit.Cm(1), Unit.Cm(1));
        }
    }
}
