/*
 * Builds a report body on a Telerik report that the caller passes in. Generate stores the report,
 * then builds a one-row table bound through an ObjectDataSource to a member of ReportInformation.
 * It wraps the table in a 15 cm detail section and adds that section to the report. The table gets
 * five columns, each with a localized bold header and a body cell keyed by the same column name. A
 * detail row group makes the single row repeat for each record. Page margins are set on the report
 * while the table is built, so the report must be stored before the table is made.
 */
namespace ElvoTor.Managers.Reports.ReportBodies
{
    /// <summary>
    /// Holds its report, section and table in fields between calls, so one instance builds one
    /// report at a time; a second Generate call replaces all of them.
    /// </summary>
    public class TodoListReportBodyGenerator
    {
        private Telerik.Reporting.Report _report;

        private Telerik.Reporting.DetailSection _detailSection;

        private Telerik.Reporting.Table _table;

        private ElvoTor.Managers.Reports.DataModel.ReportInformation _reportInformation;

        public TodoListReportBodyGenerator()
        {
        }

        /// <summary>
        /// Returns the same report object it was given, now carrying the new detail section. Order
        /// matters here: _report is set first because building the table sets its page margins, and
        /// the table must exist before the detail section adds it to its items.
        /// </summary>
        public Telerik.Reporting.Report Generate(Telerik.Reporting.Report report, ElvoTor.Managers.Reports.DataModel.ReportInformation reportInformation)
        {
            _report = report;
            _reportInformation = reportInformation;
            InitializeTable();
            InitializeDetailSection();
            _report.Items.Add(_detailSection);
            return _report;
        }

        private void InitializeDetailSection()
        {
            _detailSection = new Telerik.Reporting.DetailSection();
            _detailSection.Height = Telerik.Reporting.Drawing.Unit.Cm(15);
            // With KeepTogether off, the section may break across pages instead of moving whole to
            // the next page.
            _detailSection.KeepTogether = false;
            _detailSection.Items.Add(_table);
        }

        private void InitializeTable()
        {
            _table = new Telerik.Reporting.Table();
            BuildTable();
        }

        private void BuildTable()
        {
            Telerik.Reporting.TableGroup group;
            Telerik.Reporting.ObjectDataSource dataSource = new Telerik.Reporting.ObjectDataSource();
            dataSource.DataSource = typeof(ElvoTor.Managers.Reports.DataModel.ReportInformation);
            dataSource.DataMember = A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(186474);
            dataSource.Name = A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(183743);
            _table.DataSource = dataSource;
            // The header row repeats on each page and the table may split, so long data carries on
            // across pages.
            _table.ColumnHeadersPrintOnEveryPage = true;
            _table.KeepTogether = false;
            SetPageSettings();

            System.Collections.ObjectModel.ObservableCollection<string> columns = new System.Collections.ObjectModel.ObservableCollection<string>();
            columns.Add(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(94378));
            columns.Add(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(186395));
            columns.Add(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(94498));
            columns.Add(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(183818));
            columns.Add(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(91164));
            int columnCount = columns.Count;

            // Each pass adds one body column, one column group whose report item is the header
            // text box, and the header itself to the table items; these stay in step so column
            // index i lines up with header i.
            for (int column = 0; column < columnCount; column++)
            {
                group = new Telerik.Reporting.TableGroup();
                Telerik.Reporting.TextBox header = new Telerik.Reporting.TextBox();
                string headerText = columns[column].Replace(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(91147), "");

                // Puts a space before every capital letter, then TrimStart drops the leading one,
                // e.g. "FooBar" becomes " Foo Bar" and then "Foo Bar".
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                foreach (char character in headerText)
                {
                    if (char.IsUpper(character))
                    {
                        builder.Append(' ');
                    }
                    builder.Append(character);
                }
                headerText = builder.ToString().TrimStart();

                // Default width is 155 points; one column narrows to 45 and two to 80. This test
                // compares the spaced headerText, not the raw column name.
                double width = 155d;
                if (headerText.Equals(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(93010)))
                {
                    width = 45d;
                }
                if (headerText.Equals(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(63677)) || headerText.Equals(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(183778)))
                {
                    width = 80d;
                }

                // The localized text is looked up with a fixed prefix plus the raw column name,
                // not the spaced headerText, which only serves the width test above.
                header.Value = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Managers.Languages.Interfaces.ILanguageManager>()[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(183801) + columns[column]];
                _table.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn());
                header.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(width), Telerik.Reporting.Drawing.Unit.Cm(0.5));
                header.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
                header.Style.Font.Bold = true;
                header.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                header.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Dashed;
                header.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5);
                header.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3);
                group.ReportItem = header;
                _table.ColumnGroups.Add(group);
                _table.Items.Add(header);
            }

            // One body row 1 cm high; the row group with a Grouping on null acts as the detail
            // group, so that row repeats for each record of the bound data.
            _table.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(1)));
            group = new Telerik.Reporting.TableGroup();
            group.Groupings.Add(new Telerik.Reporting.Grouping(null));
            _table.RowGroups.Add(group);

            for (int column = 0; column < columnCount; column++)
            {
                string field = columns[column];
                Telerik.Reporting.TextBox cell = new Telerik.Reporting.TextBox();
                // Widths take the same three values as in the header loop, but here they are
                // chosen by the raw column name.
                double width = 155d;
                if (field.Equals(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(91164)))
                {
                    width = 45d;
                }
                if (field.Equals(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(94498)) || field.Equals(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(183818)))
                {
                    width = 80d;
                }

                cell.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(width), Telerik.Reporting.Drawing.Unit.Cm(1));
                cell.Value = A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(183855) + field;
                cell.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
                cell.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Dashed;
                cell.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5);
                cell.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                cell.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                cell.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3);
                // Places the cell in body row 0 under the column of the same index.
                _table.Body.SetCellContent(0, column, cell);
            }
        }

        private void SetPageSettings()
        {
            // The first margin argument is 1.5 cm and the other three are 1 cm.
            _report.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Cm(1.5), Telerik.Reporting.Drawing.Unit.Cm(1), Telerik.Reporting.Drawing.Unit.Cm(1), Telerik.Reporting.Drawing.Unit.Cm(1));
        }
    }
}
