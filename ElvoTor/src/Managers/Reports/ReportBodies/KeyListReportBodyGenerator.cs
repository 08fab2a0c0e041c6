/*
 * Builds the detail section of a key list report: a Telerik table bound to the KeyList member of
 * ReportInformation, with one header row and one repeating body row. Generate stores the call's
 * settings in fields, builds the table, wraps it in a detail section and adds that section to the
 * caller's report, so the table must exist before the section is made. Columns come from the
 * current user's saved KeyList column layout, looked up through the service locator, and keep that
 * layout's order. For Excel output the type field spreads over three plain text columns, while
 * other output shows it as one image cell.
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
    /// <summary>
    /// Generates body content for Key List reports and print exports.
    /// </summary>
    public class KeyListReportBodyGenerator
    {
        /// <summary>
        /// State for one Generate call; each call replaces these values and builds a new table and
        /// detail section, so an instance keeps nothing useful between calls.
        /// </summary>
        private Telerik.Reporting.Report _report;
        private DetailSection _detailSection;
        private Table _table;
        private ReportInformation _reportInformation;
        /// <summary>
        /// Only affects page orientation; see ConfigureLandscapeSetting_Report.
        /// </summary>
        private bool _isLandscape;
        /// <summary>
        /// Decides whether the type field becomes three text columns (Excel) or one picture cell,
        /// in both the header loop and the body loop.
        /// </summary>
        private bool _isExcel;

        #region Constructor

        // Constructor
        public KeyListReportBodyGenerator()
        { }

        #endregion

        // Public

        #region Public methods

        public Telerik.Reporting.Report Generate(Telerik.Reporting.Report report, ReportInformation reportInformation, bool isLandscape, bool isExcel)
        {
            // Fields are set first because the private builders read them rather than taking
            // parameters.
            _isLandscape = isLandscape;
            _isExcel = isExcel;
            _report = report;
            _reportInformation = reportInformation;

            // Must run before DetailSection_Report, which puts _table into the section; in the
            // other order the section would get null or a table from an earlier call.
            Table_Report();
            DetailSection_Report();

            // The same report instance passed in is changed and returned, so the caller's report
            // gets one more detail section per call.
            _report.Items.Add(_detailSection);

            return _report;
        }

        #endregion

        // Private

        #region Private methods

        private void DetailSection_Report()
        {
            // Detail
            this._detailSection = new global::Telerik.Reporting.DetailSection();
            // Fixed 13.5 cm height; with KeepTogether off the section's content may be split
            // across pages.
            this._detailSection.Height = global::Telerik.Reporting.Drawing.Unit.Cm(13.5);
            this._detailSection.KeepTogether = false;
            this._detailSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            _table});
        }

        /// <summary>
        /// Creates an empty table and fills its columns, groups and cells; the result is left in
        /// _table for DetailSection_Report.
        /// </summary>
        private void Table_Report()
        {
            this._table = new global::Telerik.Reporting.Table();

            this.TableContent_Report();
        }

        /// <summary>
        /// Header cells and body cells are made in two separate passes over the same field list,
        /// and each pass must add the same number of columns in the same order so each body cell
        /// lands under its header.
        /// </summary>
        private void TableContent_Report()
        {
            TableGroup tableGroup = new TableGroup();
            ObjectDataSource dataSource = new ObjectDataSource();
            // The table binds to the KeyList member of the ReportInformation type; the body cell
            // expressions below read fields of each KeyList item.
            dataSource.DataSource = typeof(ReportInformation);
            dataSource.DataMember = "KeyList";
            dataSource.Name = "101804";

            this._table.DataSource = dataSource;
            // Repeats the header row on every page of a long list.
            this._table.ColumnHeadersPrintOnEveryPage = true;
            this._table.KeepTogether = false;

            // Page settings are changed here, in the middle of table setup, because _report is
            // already set by Generate.
            ConfigureLandscapeSetting_Report();

            // Columns chosen by the current user for the KeyList section within the current
            // system; the Fields list order is the column order. If the list is empty, no columns
            // or cells are added and the table keeps only its row group and an empty body row.
            ColumnsDataModel columnsDataModel = ServiceLocator.Current.GetService<IColumnsActions>().GetColumnsByUser(ColumnsSection.KeyList, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
            int fieldCount = columnsDataModel.Fields.Count;

            // Excel header pass: the type field adds three header columns, any other field adds
            // one.
            if (_isExcel)
            {
                for (int i = 0; i < fieldCount; i++)
                {
                    ColumnsInformation column = columnsDataModel.Fields[i];
                    ColumnsInformation fieldInformation = ServiceLocator.Current.GetService<IColumnsService>().GetFieldInformation(ColumnsSection.KeyList, column.Field);

                    // Field metadata comes from the columns service, not from the user's column
                    // entry; only the metadata's Field is compared with KeyList_Type.
                    if (fieldInformation.Field == Columns.KeyList_Type)
                    {
                        // First of three blank header cells for the type field, 15 points wide,
                        // matching the first body cell made for the type field in the Excel body
                        // loop.
                        tableGroup = new TableGroup();
                        TextBox typeHeaderTextBox = new TextBox();
                        typeHeaderTextBox.Value = "";
                        double width = 15;
                        // Each header adds one body column; the body loop later fills these
                        // columns by index.
                        this._table.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn());
                        typeHeaderTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(width), Telerik.Reporting.Drawing.Unit.Cm(0.5));
                        typeHeaderTextBox.Style.Font.Size = global::Telerik.Reporting.Drawing.Unit.Point(10);
                        typeHeaderTextBox.Style.Font.Bold = true;
                        typeHeaderTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                        typeHeaderTextBox.Style.BorderStyle.Bottom = global::Telerik.Reporting.Drawing.BorderType.Solid;
                        typeHeaderTextBox.Style.BorderWidth.Bottom = global::Telerik.Reporting.Drawing.Unit.Point(0.5);
                        typeHeaderTextBox.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3);
                        tableGroup.ReportItem = typeHeaderTextBox;
                        this._table.ColumnGroups.Add(tableGroup);
                        this._table.Items.Add(typeHeaderTextBox);
                        tableGroup = new TableGroup();
                        TextBox iconHeaderTextBox = new TextBox();
                        iconHeaderTextBox.Value = "";
                        this._table.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn());
                        iconHeaderTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(width), Telerik.Reporting.Drawing.Unit.Cm(0.5));
                        iconHeaderTextBox.Style.Font.Size = global::Telerik.Reporting.Drawing.Unit.Point(10);
                        iconHeaderTextBox.Style.Font.Bold = true;
                        iconHeaderTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                        iconHeaderTextBox.Style.BorderStyle.Bottom = global::Telerik.Reporting.Drawing.BorderType.Solid;
                        iconHeaderTextBox.Style.BorderWidth.Bottom = global::Telerik.Reporting.Drawing.Unit.Point(0.5);
                        iconHeaderTextBox.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3);
                        tableGroup.ReportItem = iconHeaderTextBox;
                        this._table.ColumnGroups.Add(tableGroup);
                        this._table.Items.Add(iconHeaderTextBox);
                        // The third type header is wider, 30 points, to match the path cell in the
                        // body loop.
                        width = 30;
                        tableGroup = new TableGroup();
                        TextBox pathHeaderTextBox = new TextBox();
                        pathHeaderTextBox.Value = "";
                        this._table.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn());
                        pathHeaderTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(width), Telerik.Reporting.Drawing.Unit.Cm(0.5));
                        pathHeaderTextBox.Style.Font.Size = global::Telerik.Reporting.Drawing.Unit.Point(10);
                        pathHeaderTextBox.Style.Font.Bold = true;
                        pathHeaderTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                        pathHeaderTextBox.Style.BorderStyle.Bottom = global::Telerik.Reporting.Drawing.BorderType.Solid;
                        pathHeaderTextBox.Style.BorderWidth.Bottom = global::Telerik.Reporting.Drawing.Unit.Point(0.5);
                        pathHeaderTextBox.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3);
                        tableGroup.ReportItem = pathHeaderTextBox;
                        this._table.ColumnGroups.Add(tableGroup);
                        this._table.Items.Add(pathHeaderTextBox);
                    }
                    else
                    {
                        // A normal header shows the user's column name and takes its width in
                        // points from the field metadata; its height is 0.5 cm.
                        tableGroup = new TableGroup();
                        TextBox headerTextBox = new TextBox();
                        headerTextBox.Value = column.Name;
                        double width = 100;
                        width = fieldInformation.Width;
                        this._table.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn());
                        headerTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(width), Telerik.Reporting.Drawing.Unit.Cm(0.5));
                        headerTextBox.Style.Font.Size = global::Telerik.Reporting.Drawing.Unit.Point(10);
                        headerTextBox.Style.Font.Bold = true;
                        headerTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                        headerTextBox.Style.BorderStyle.Bottom = global::Telerik.Reporting.Drawing.BorderType.Solid;
                        headerTextBox.Style.BorderWidth.Bottom = global::Telerik.Reporting.Drawing.Unit.Point(0.5);
                        headerTextBox.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3);
                        tableGroup.ReportItem = headerTextBox;
                        this._table.ColumnGroups.Add(tableGroup);
                        this._table.Items.Add(headerTextBox);
                    }
                }
            }
            else
            {
                // Non-Excel header pass: every field, the type field included, gets exactly one
                // header column, so body column i matches field i.
                for (int i = 0; i < fieldCount; i++)
                {
                    ColumnsInformation column = columnsDataModel.Fields[i];

                    tableGroup = new TableGroup();
                    TextBox headerTextBox = new TextBox();
                    headerTextBox.Value = column.Name;
                    double width = 100;
                    width = ServiceLocator.Current.GetService<IColumnsService>().GetFieldInformation(ColumnsSection.KeyList, column.Field).Width;

                    this._table.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn());
                    headerTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(width), Telerik.Reporting.Drawing.Unit.Cm(0.5));
                    headerTextBox.Style.Font.Size = global::Telerik.Reporting.Drawing.Unit.Point(10);
                    headerTextBox.Style.Font.Bold = true;
                    headerTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                    headerTextBox.Style.BorderStyle.Bottom = global::Telerik.Reporting.Drawing.BorderType.Solid;
                    headerTextBox.Style.BorderWidth.Bottom = global::Telerik.Reporting.Drawing.Unit.Point(0.5);
                    headerTextBox.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3);
                    tableGroup.ReportItem = headerTextBox;
                    this._table.ColumnGroups.Add(tableGroup);
                    this._table.Items.Add(headerTextBox);
                }
            }

            // One body row, 1 cm high, holds the cell templates; data rows come from the row group
            // below.
            this._table.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(1)));

            tableGroup = new TableGroup();
            // A Grouping with a null expression makes a detail group, so the single body row
            // repeats once per KeyList item.
            tableGroup.Groupings.Add(new Telerik.Reporting.Grouping(null));
            this._table.RowGroups.Add(tableGroup);

            // Number of extra body columns added by type fields already placed.
            int columnOffset = 0;

            if (_isExcel)
            {
                for (int i = 0; i < fieldCount; i++)
                {
                    string bindingPath = columnsDataModel.Fields[i].BindingPath;
                    TextBox textBox = new TextBox();
                    double width = 100;
                    ColumnsInformation fieldInformation = ServiceLocator.Current.GetService<IColumnsService>().GetFieldInformation(ColumnsSection.KeyList, columnsDataModel.Fields[i].Field);
                    width = fieldInformation.Width;
                    // Size from the field metadata width (points) and the 1 cm row height; the
                    // type branch below overwrites it.
                    textBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(width), Telerik.Reporting.Drawing.Unit.Cm(1));

                    // Type cells go at three adjacent columns, matching the three header columns
                    // the header loop added for the type field. Every field after it sits two
                    // places to the right of its index to make room for them.
                    if (fieldInformation.Field == Columns.KeyList_Type)
                    {
                        // Type cells use the same widths as the three type headers: 15, 15 and 30
                        // points.
                        width = 15;
                        textBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(width), Telerik.Reporting.Drawing.Unit.Cm(1));
                        // Shows 'Library' when the item's BindingPath contains a dot and 'Cabinet'
                        // otherwise; InStr returns 0 when the dot is absent.
                        textBox.Value = "=IIF(InStr(Fields.BindingPath, '.') != 0, 'Library', 'Cabinet')";
                        textBox.Style.Font.Size = global::Telerik.Reporting.Drawing.Unit.Point(10);
                        textBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                        textBox.Style.BorderStyle.Bottom = global::Telerik.Reporting.Drawing.BorderType.Solid;
                        textBox.Style.BorderWidth.Bottom = global::Telerik.Reporting.Drawing.Unit.Point(0.5);
                        textBox.Bindings.Add(new Binding("CabinetPath", "IIF(Fields.CabinetPath != 'root', 'Visible', 'Hidden')"));
                        textBox.Bindings.Add(new Binding("Visible", "Fields.CabinetPath"));

                        TextBox iconTextBox = new TextBox();
                        iconTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(width), Telerik.Reporting.Drawing.Unit.Cm(1));
                        // The icon column holds a text label chosen by the same dot test, since
                        // this branch places no image.
                        iconTextBox.Value = "=IIF(InStr(Fields.BindingPath, '.') != 0, 'key small', 'cabinet')";
                        iconTextBox.Style.Font.Size = global::Telerik.Reporting.Drawing.Unit.Point(10);
                        iconTextBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                        iconTextBox.Style.BorderStyle.Bottom = global::Telerik.Reporting.Drawing.BorderType.Solid;
                        iconTextBox.Style.BorderWidth.Bottom = global::Telerik.Reporting.Drawing.Unit.Point(0.5);
                        iconTextBox.Bindings.Add(new Binding("CabinetPath", "IIF(Fields.CabinetPath != 'root', 'Visible', 'Hidden')"));
                        iconTextBox.Bindings.Add(new Binding("Visible", "Fields.CabinetPath"));

                        width = 30;

                        TextBox pathTextBox = new TextBox();
                        pathTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(width), Telerik.Reporting.Drawing.Unit.Cm(1));
                        // The third type cell shows the raw BindingPath value of the item.
                        pathTextBox.Value = "=Fields.BindingPath";
                        pathTextBox.Style.Font.Size = global::Telerik.Reporting.Drawing.Unit.Point(10);
                        pathTextBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                        pathTextBox.Style.BorderStyle.Bottom = global::Telerik.Reporting.Drawing.BorderType.Solid;
                        pathTextBox.Style.BorderWidth.Bottom = global::Telerik.Reporting.Drawing.Unit.Point(0.5);
                        pathTextBox.Bindings.Add(new Binding("CabinetPath", "IIF(Fields.CabinetPath != 'root', 'Visible', 'Hidden')"));
                        pathTextBox.Bindings.Add(new Binding("Visible", "Fields.CabinetPath"));

                        // Worked example: fields Name, Type, Code at indices 0, 1, 2. Name goes to
                        // column 0 with offset 0; Type fills columns 1, 2 and 3; the offset
                        // becomes 2, so Code at index 2 goes to column 4. The header loop added 1
                        // + 3 + 1 = 5 columns, so every column has a cell.
                        this._table.Body.SetCellContent(0, i + columnOffset, textBox);
                        this._table.Body.SetCellContent(0, i + columnOffset + 1, iconTextBox);
                        this._table.Body.SetCellContent(0, i + columnOffset + 2, pathTextBox);
                        columnOffset += 2;
                    }
                    else
                    {
                        textBox.Value = "=Fields." + bindingPath;
                        textBox.Style.Font.Size = global::Telerik.Reporting.Drawing.Unit.Point(10);
                        textBox.Style.BorderStyle.Bottom = global::Telerik.Reporting.Drawing.BorderType.Solid;
                        textBox.Style.BorderWidth.Bottom = global::Telerik.Reporting.Drawing.Unit.Point(0.5);
                        textBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                        textBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                        textBox.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3);
                        textBox.Bindings.Add(new Binding("Visible", "Fields.CabinetPath"));
                        textBox.Bindings.Add(new Binding("CabinetPath", "IIF(Fields.CabinetPath != 'root', 'Visible', 'Hidden')"));

                        // The offset lines this cell up under its header, which comes after any
                        // extra type header columns already added.
                        this._table.Body.SetCellContent(0, i + columnOffset, textBox);
                    }
                }
            }
            else
            {
                // Non-Excel body pass places field i in column i with no offset, matching the
                // one-column-per-field headers.
                for (int i = 0; i < fieldCount; i++)
                {
                    string bindingPath = columnsDataModel.Fields[i].BindingPath;
                    TextBox textBox = new TextBox();
                    double width = 100;
                    ColumnsInformation fieldInformation = ServiceLocator.Current.GetService<IColumnsService>().GetFieldInformation(ColumnsSection.KeyList, columnsDataModel.Fields[i].Field);
                    width = fieldInformation.Width;
                    textBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(width), Telerik.Reporting.Drawing.Unit.Cm(1));

                    // The type field is drawn as an image inside two nested panels instead of a
                    // text box.
                    if (fieldInformation.Field == Columns.KeyList_Type)
                    {
                        PictureBox pictureBox = new PictureBox();
                        // Items whose BindingPath contains a dot get a fixed key icon from the
                        // images folder; the others use the item's own KeyImage value as the
                        // picture source.
                        pictureBox.Value = @"=IIF( InStr( Fields.BindingPath, '.' ) <> 0, 'images/general/ico_key_small_line_system_color_16.png', Fields.KeyImage )";
                        pictureBox.MimeType = "image/png";
                        pictureBox.Width = new global::Telerik.Reporting.Drawing.Unit(21D);
                        pictureBox.Height = new global::Telerik.Reporting.Drawing.Unit(21D);
                        pictureBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                        pictureBox.Top = new global::Telerik.Reporting.Drawing.Unit(10D);

                        // The inner panel docks to fill the cell and carries the bottom border, so
                        // the type cell gets the same underline as the text cells.
                        Panel imagePanel = new Panel();
                        imagePanel.Style.BorderStyle.Bottom = global::Telerik.Reporting.Drawing.BorderType.Solid;
                        imagePanel.Style.BorderWidth.Bottom = global::Telerik.Reporting.Drawing.Unit.Point(0.5);
                        imagePanel.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                        imagePanel.Style.TextAlign = global::Telerik.Reporting.Drawing.HorizontalAlign.Left;
                        imagePanel.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(width), Telerik.Reporting.Drawing.Unit.Cm(1));
                        imagePanel.Docking = global::Telerik.Reporting.DockingStyle.Fill;
                        imagePanel.Bindings.Add(new Binding("Visible", "Fields.CabinetPath"));
                        imagePanel.Bindings.Add(new Binding("CabinetPath", "IIF(Fields.BindingPath <> 'root', 'Visible', 'Hidden')"));
                        imagePanel.Items.AddRange(new Telerik.Reporting.ReportItemBase[] { pictureBox });

                        // The outer panel is the cell content itself and has the field's width and
                        // the 1 cm row height.
                        Panel cellPanel = new Panel();
                        cellPanel.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(width), Telerik.Reporting.Drawing.Unit.Cm(1));
                        cellPanel.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                        cellPanel.Bindings.Add(new Binding("CabinetPath", "IIF(Fields.BindingPath = 'root', 'Visible', 'Hidden')"));
                        cellPanel.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                        cellPanel.Items.Add(imagePanel);

                        this._table.Body.SetCellContent(0, i, cellPanel);
                    }
                    else
                    {
                        // The expression reads the item field named by the column's binding path,
                        // for example '=Fields.Name' for a binding path of Name.
                        textBox.Value = "=Fields." + bindingPath;
                        textBox.Style.Font.Size = global::Telerik.Reporting.Drawing.Unit.Point(10);
                        textBox.Style.BorderStyle.Bottom = global::Telerik.Reporting.Drawing.BorderType.Solid;
                        textBox.Style.BorderWidth.Bottom = global::Telerik.Reporting.Drawing.Unit.Point(0.5);
                        textBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                        textBox.Style.TextAlign = global::Telerik.Reporting.Drawing.HorizontalAlign.Left;
                        textBox.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3);
                        textBox.Bindings.Add(new Binding("Visible", "Fields.CabinetPath"));
                        textBox.Bindings.Add(new Binding("CabinetPath", "IIF(Fields.BindingPath <> 'root', 'Visible', 'Hidden')"));

                        this._table.Body.SetCellContent(0, i, textBox);
                    }
                }
            }
        }

        #endregion

        // Landscape

        #region Landscape Settings

        private void ConfigureLandscapeSetting_Report()
        {
            // Increase page width size if in landscape mode (to be used for wide content)
            if (_isLandscape)
            {
                _report.PageSettings.Landscape = true;
            }

            // Page Settings
            _report.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(global::Telerik.Reporting.Drawing.Unit.Cm(1.5), global::Telerik.Reporting.Drawing.Unit.Cm(1), global::Telerik.Reporting.Drawing.Unit.Cm(1), global::Telerik.Reporting.Drawing.Unit.Cm(1));
        }

        #endregion
    }
}
