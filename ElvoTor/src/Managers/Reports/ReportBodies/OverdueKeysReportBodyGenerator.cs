namespace ElvoTor.Managers.Reports.ReportBodies
{
    public class OverdueKeysReportBodyGenerator
    {
        private Telerik.Reporting.Report _report;

        private Telerik.Reporting.DetailSection _detailSection;

        private Telerik.Reporting.Table _table;

        private ElvoTor.Managers.Reports.DataModel.ReportInformation _reportInformation;

        public OverdueKeysReportBodyGenerator()
        {
        }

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
            // This detail section is shorter than the 15 cm used for the to-do list, to suit the
            // landscape page.
            _detailSection.Height = Telerik.Reporting.Drawing.Unit.Cm(13.5);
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
            dataSource.DataMember = A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(186491);
            dataSource.Name = A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(183743);
            _table.DataSource = dataSource;
            _table.ColumnHeadersPrintOnEveryPage = true;
            _table.KeepTogether = false;
            SetPageSettings();

            // The columns, their order and their names come from the signed-in user's saved column
            // set for the overdue key list in the current system. This needs both a current system
            // and an authenticated user, and an empty set produces a table with no columns.
            ElvoTor.UIModel.Columns.ColumnsDataModel columns = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IColumnsActions>().GetColumnsByUser(ElvoTor.UIModel.Columns.ColumnsSection.OverdueKeyList, ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID, ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedUser.ID);
            int columnCount = columns.Fields.Count;

            for (int column = 0; column < columnCount; column++)
            {
                ElvoTor.UIModel.Columns.ColumnsInformation columnInformation = columns.Fields[column];
                group = new Telerik.Reporting.TableGroup();
                Telerik.Reporting.TextBox header = new Telerik.Reporting.TextBox();
                string headerText = columnInformation.Name;
                // A marker substring is removed from the displayed name when present. The header
                // shows the user's column name directly, without any translation lookup.
                if (headerText.Contains(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(186514)))
                {
                    headerText = headerText.Replace(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(186523), "");
                }
                header.Value = headerText;

                double width = 110d;
                // The two date-time columns are set to 105 pt and all others to 110 pt. This
                // switch is repeated for the cells, and both copies must agree so headers line up
                // with their data.
                switch (columns.Fields[column].Field)
                {
                    case ElvoTor.UIModel.Columns.Columns.OverdueKeyList_HandOutDateTime:
                        width = 105d;
                        break;
                    case ElvoTor.UIModel.Columns.Columns.OverdueKeyList_HandInDateTime:
                        width = 105d;
                        break;
                    default:
                        width = 110d;
                        break;
                }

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

            _table.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(1)));
            group = new Telerik.Reporting.TableGroup();
            group.Groupings.Add(new Telerik.Reporting.Grouping(null));
            _table.RowGroups.Add(group);

            for (int column = 0; column < columnCount; column++)
            {
                // Each cell is bound through the column's BindingPath rather than its display
                // name, so renaming a column changes only the header text.
                string bindingPath = columns.Fields[column].BindingPath;
                Telerik.Reporting.TextBox cell = new Telerik.Reporting.TextBox();
                double width = 110d;
                switch (columns.Fields[column].Field)
                {
                    case ElvoTor.UIModel.Columns.Columns.OverdueKeyList_HandOutDateTime:
                        width = 105d;
                        break;
                    case ElvoTor.UIModel.Columns.Columns.OverdueKeyList_HandInDateTime:
                        width = 105d;
                        break;
                    default:
                        width = 110d;
                        break;
                }

                cell.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(width), Telerik.Reporting.Drawing.Unit.Cm(1));
                cell.Value = A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(183855) + bindingPath;
                cell.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
                cell.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Dashed;
                cell.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5);
                cell.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                cell.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                cell.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3);
                _table.Body.SetCellContent(0, column, cell);
            }
        }

        private void SetPageSettings()
        {
            // Landscape leaves room for a varying number of user-chosen columns at about 110 pt
            // each. Columns that go past the printable width are not trimmed here.
            _report.PageSettings.Landscape = true;
            _report.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Cm(1.5), Telerik.Reporting.Drawing.Unit.Cm(1), Telerik.Reporting.Drawing.Unit.Cm(1), Telerik.Reporting.Drawing.Unit.Cm(1));
        }
    }
}
