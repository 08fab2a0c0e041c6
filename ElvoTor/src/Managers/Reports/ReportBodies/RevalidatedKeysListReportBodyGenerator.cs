/*
 * Builds the body of a report listing revalidated keys. Generate keeps the report and data in
 * fields, builds a Telerik table bound to the RevalidatedKeysList member of ReportInformation,
 * places it in a 15 cm detail section and appends that section to the report. The table has four
 * fixed columns. The first loop creates the localized header cells and the body columns. The
 * second loop fills the single body row with cells bound by field name, and an empty grouping
 * repeats that row for each list item.
 */
using System.Collections.ObjectModel;

using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;

using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace ElvoTor.Managers.Reports.ReportBodies
{
    public class RevalidatedKeysListReportBodyGenerator
    {
        /// <summary>
        /// Target report; UpdateReportStyle changes its margins, so it must be set before the table
        /// is built.
        /// </summary>
        Report Report;

        DetailSection DetailSection;

        Table DataTable;

        DataModel.ReportInformation ReportInformation;

        public RevalidatedKeysListReportBodyGenerator()
        {
            
        }

        /// <summary>
        /// Call order matters: fields first, then the table, then the section that holds the table.
        /// The given report is returned with the section added. Calling again on the same report
        /// appends a second detail section.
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
            DetailSection.KeepTogether = false;
            DetailSection.Items.Add(DataTable);
        }

        private void InstantiateDataTable()
        {
            DataTable = new Table();
            // Rows come from the RevalidatedKeysList property resolved by name on the
            // ReportInformation type.
            DataTable.DataSource = new ObjectDataSource() { DataSource = typeof(DataModel.ReportInformation), DataMember = "RevalidatedKeysList", Name = "ObjectDataSource_ReceiveControllerTasksResultList" };
            DataTable.ColumnHeadersPrintOnEveryPage = true;
            DataTable.KeepTogether = false;
            UpdateReportStyle();
            // Reading Count throws if reportInformation or its RevalidatedKeysList is null.
            int rowCount = ReportInformation.RevalidatedKeysList.Count;
            // Raw names drive the language key suffix, the "=Fields." expression and the widths,
            // so each must match a property of the list items.
            ObservableCollection<string> columnHeaders = new ObservableCollection<string>()
            {
                "ControllerID",
                "KeyID",
                "Task",
                "Status"
            };
            int columnCount = columnHeaders.Count;
            for(int i = 0; i < columnCount; i++)
            {
                TableGroup columnGroup = new TableGroup();

                TextBox columnHeader = new TextBox();

                string header = columnHeaders[i];
                header = header.Replace(Constants.REPORT_VARIABLE, "");
                                                           
                System.Text.StringBuilder s = new System.Text.StringBuilder();
                
                // Adds a space before each capital letter, and the trim removes the leading one.
                // For example, "ControllerID" gives "Controller I D". The result is used only in
                // the width comparisons.
                foreach(char c in header)
                {
                    if(char.IsUpper(c))
                    {
                        _ = s.Append(' ');
                    }
                    _ = s.Append(c);
                }

                header = s.ToString().TrimStart();                

                // Point widths for this list are wider than in the task result table because there
                // are only four columns; 140 is the default.
                double width = 140;

                if(header.Equals("ControllerID") || header.Equals("KeyID"))
                {
                    width = 90;
                }

                if(header.Equals("Extra"))
                {
                    width = 100;
                }

                // Header text uses the same "ReceiveControllerTasksResultList." key prefix as the
                // task result report, followed by the raw column name.
                columnHeader.Value = ServiceLocator.Current.GetService<ILanguageManager>()["ReceiveControllerTasksResultList." + columnHeaders[i]];
                // Adding one body column per header keeps body column index i aligned with header
                // index i.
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
            // Single 1 cm template row that is repeated per item by the detail group below.
            DataTable.Body.Rows.Add(new TableBodyRow(Unit.Cm(1)));
            // A Grouping without expressions does not merge rows, so every list item renders once.
            TableGroup rowGroup = new TableGroup() { Groupings = { new Grouping() } };
            DataTable.RowGroups.Add(rowGroup);
            for(int i = 0; i < columnCount; i++)
            {
                string header = columnHeaders[i];

                TextBox data = new TextBox();

                double width = 140;

                // Evaluated in order, so a later match overrides an earlier width.
                if(header.Equals("KeyID") || header.Equals("Extra"))
                {
                    width = 90;
                }

                if(header.Equals("Extra"))
                {
                    width = 100;
                }

                data.Size = new SizeU(Unit.Point(width), Unit.Cm(1));
                // Binds each cell to the item property whose name is the raw column name.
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
            // Changes margins on the whole report: the first argument becomes 1.5 cm and the other
            // three 1 cm.
            Report.PageSettings.Margins = new MarginsU(Unit.Cm(1.50), Unit.Cm(1), Unit.Cm(1), Unit.Cm(1));
        }
    }
}
