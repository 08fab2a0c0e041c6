/*
 * Builds the body of a report listing received controller task results. Generate stores the report
 * and data, builds a Telerik table bound to the ReceiveControllerTasksResultList member of
 * ReportInformation, wraps it in a 15 cm detail section and appends that section to the report.
 * The table has six fixed columns. Each column has a bold, localized header cell and one body cell
 * bound to the field of the same name, and a row group repeats the body row for each list item.
 * Report and ReportInformation are kept in fields, so Generate must set them before any private
 * builder runs.
 */
using System.Collections.ObjectModel;

using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;

using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace ElvoTor.Managers.Reports.ReportBodies
{
    public class ReceiveControllerTasksListReportBodyGenerator
    {
        /// <summary>
        /// Report being built; set by Generate and read by UpdateReportStyle to change its page
        /// margins.
        /// </summary>
        Report Report;

        DetailSection DetailSection;

        Table DataTable;

        /// <summary>
        /// Source data; only its result list count is read here, because the table itself binds
        /// through the ObjectDataSource.
        /// </summary>
        DataModel.ReportInformation ReportInformation;

        public ReceiveControllerTasksListReportBodyGenerator()
        {
            
        }

        /// <summary>
        /// Returns the same report instance it was given, with one more detail section appended.
        /// The table is built first because InstantiateDetailSection adds the DataTable field to
        /// its section. A null reportInformation throws in InstantiateDataTable when the list count
        /// is read.
        /// </summary>
        public Report Generate(Report report, DataModel.ReportInformation reportInformation)
        {
            Report = report;
            ReportInformation = reportInformation;
            InstantiateDataTable();
            InstantiateDetailSection();
            Report.Items.Add(DetailSection);
            return Report;
        }

        private void InstantiateDetailSection()
        {
            DetailSection = new DetailSection();
            DetailSection.Height = Unit.Cm(15);
            // With KeepTogether off, the section can break across pages when the list is longer
            // than one page.
            DetailSection.KeepTogether = false;
            DetailSection.Items.Add(DataTable);
        }

        private void InstantiateDataTable()
        {
            DataTable = new Table();
            // Binds by type and member name, so renaming that property silently breaks the
            // binding.
            DataTable.DataSource = new ObjectDataSource() { DataSource = typeof(DataModel.ReportInformation), DataMember = "ReceiveControllerTasksResultList", Name = "ObjectDataSource_ReceiveControllerTasksResultList" };
            // Repeats the header row at the top of every page the table spans.
            DataTable.ColumnHeadersPrintOnEveryPage = true;
            DataTable.KeepTogether = false;
            UpdateReportStyle();
            int rowCount = ReportInformation.ReceiveControllerTasksResultList.Count;
            // Each name serves as the language key suffix for the header, as the field name in the
            // body cell expression and as input to the width choice.
            ObservableCollection<string> columnHeaders = new ObservableCollection<string>()
            {
                "ControllerID",
                "KeyID",
                "Task",
                "Result",
                "ResultDetail",
                "Extra"
            };
            int columnCount = columnHeaders.Count;
            for(int i = 0; i < columnCount; i++)
            {
                TableGroup columnGroup = new TableGroup();

                TextBox columnHeader = new TextBox();

                string header = columnHeaders[i];
                header = header.Replace(Constants.REPORT_VARIABLE, "");
                                                           
                System.Text.StringBuilder s = new System.Text.StringBuilder();
                
                // Inserts a space before each uppercase letter, and TrimStart then drops the space
                // before the first capital. For example, "ResultDetail" becomes " Result Detail"
                // and then "Result Detail". This spaced form is used only for the width checks
                // below.
                foreach(char c in header)
                {
                    if(char.IsUpper(c))
                    {
                        _ = s.Append(' ');
                    }
                    _ = s.Append(c);
                }

                header = s.ToString().TrimStart();                

                // Widths are in points; 90 is the default and the checks below pick narrower ones.
                double width = 90;

                if(header.Equals("ControllerID") || header.Equals("KeyID"))
                {
                    width = 55;
                }

                if(header.Equals("Extra"))
                {
                    width = 70;
                }

                // Header text is looked up by the "ReceiveControllerTasksResultList." prefix plus
                // the raw column name, not the spaced form.
                columnHeader.Value = ServiceLocator.Current.GetService<ILanguageManager>()["ReceiveControllerTasksResultList." + columnHeaders[i]];
                // One body column is added per header, so index i here matches SetCellContent(0,
                // i, ...) in the second loop.
                DataTable.Body.Columns.Add(new TableBodyColumn());                
                columnHeader.Size = new SizeU(Unit.Point(width), Unit.Cm(0.5));
                columnHeader.Style.Font.Size = Unit.Point(9);
                columnHeader.Style.Font.Bold = true;
                columnHeader.Style.TextAlign = HorizontalAlign.Left;
                columnHeader.Style.BorderStyle.Bottom = BorderType.Solid;
                columnHeader.Style.BorderWidth.Bottom = Unit.Point(0.50);
                columnHeader.Style.Padding.Left = Unit.Point(3);
                columnGroup.ReportItem = columnHeader;
                DataTable.ColumnGroups.Add(columnGroup);
                DataTable.Items.Add(columnHeader);
            }
            // A single 1 cm body row, which the row group below repeats for each data item.
            DataTable.Body.Rows.Add(new TableBodyRow(Unit.Cm(1)));
            // A grouping without an expression makes this a detail group, so each item gets its
            // own row.
            TableGroup rowGroup = new TableGroup() { Groupings = { new Grouping() } };
            DataTable.RowGroups.Add(rowGroup);
            for(int i = 0; i < columnCount; i++)
            {
                string header = columnHeaders[i];

                TextBox data = new TextBox();

                double width = 90;

                // For "Extra" both checks match, and the second one sets the final width of 70.
                if(header.Equals("KeyID") || header.Equals("Extra"))
                {
                    width = 55;
                }

                if(header.Equals("Extra"))
                {
                    width = 70;
                }

                data.Size = new SizeU(Unit.Point(width), Unit.Cm(1));
                // Telerik expression reading the property of the current item whose name equals
                // the raw column name.
                data.Value = "=Fields." + header;
                data.Style.Font.Size = Unit.Point(10);
                data.Style.BorderStyle.Bottom = BorderType.Solid;
                data.Style.BorderWidth.Bottom = Unit.Point(0.50);
                data.Style.VerticalAlign = VerticalAlign.Middle;
                data.Style.TextAlign = HorizontalAlign.Left;
                data.Style.Padding.Left = Unit.Point(3);
                DataTable.Body.SetCellContent(0, i, data);
            }
        }

        private void UpdateReportStyle()
        {
            // Sets all four page margins, the first argument to 1.5 cm and the other three to 1
            // cm; this affects the whole report, not only the table.
            Report.PageSettings.Margins = new MarginsU(Unit.Cm(1.50), Unit.Cm(1), Unit.Cm(1), Unit.Cm(1));
        }
    }
}
