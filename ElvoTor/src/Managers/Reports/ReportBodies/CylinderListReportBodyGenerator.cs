/*
 * Builds the detail section of a Telerik cylinder list report as a table whose columns follow the
 * current user's saved column choices for the cylinder list. Generate stores the report,
 * orientation and format flags in fields. InitializeComponent then creates the table, and
 * InitializeReportTable sets page settings, adds header columns for the chosen fields and fills
 * one repeating body row bound to the report's transactions. InitializeDetail wraps the finished
 * table in a detail section, which Generate appends to the report. The Type field is laid out by
 * format: as three separate columns for Excel, or as one column holding nested panels otherwise.
 */
using System.Collections.Generic;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;
using OtherUnit = Telerik.Reporting.Drawing.Unit;
using HorizontalAlign = Telerik.Reporting.Drawing.HorizontalAlign;
using BorderType = Telerik.Reporting.Drawing.BorderType;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Services.Interfaces;

using ElvoTor.UIModel.Columns;

namespace ElvoTor.Managers.Reports.ReportBodies
{
    /// <summary>
    /// Class for generating the Cylinder List report body section.
    /// </summary>
    public class CylinderListReportBodyGenerator
    {
        /// <summary>
        /// The report passed to Generate. InitializeReport edits its page settings and Generate
        /// appends the detail section to it, so the caller's object is changed in place and is also
        /// the return value.
        /// </summary>
        private global::Telerik.Reporting.Report Report;
        /// <summary>
        /// Created by InitializeDetail only after the table is complete; the table is its single
        /// item.
        /// </summary>
        private DetailSection DetailSection1;
        /// <summary>
        /// Recreated by InitializeComponent on every Generate call, so reusing one generator does
        /// not carry header or body columns over from an earlier report.
        /// </summary>
        private Table table1;
        private ReportInformation reportInformation;
        /// <summary>
        /// Read only by InitializeReport; when false the report's existing orientation is left as
        /// it was rather than forced to portrait.
        /// </summary>
        private bool isLandscape;
        /// <summary>
        /// Selects between the two layouts in InitializeReportTable, which differ only in how the
        /// Type field is turned into header and body cells.
        /// </summary>
        private bool isExcel;

        /// <summary>
        /// Nothing is prepared here; every input arrives through Generate, and the fields hold no
        /// report data until it runs.
        /// </summary>
        public CylinderListReportBodyGenerator()
        {
        }

        /// <summary>
        /// Generates the report body using the given data.
        /// </summary>
        /// <returns>The body of the report generated with the data received.</returns>
        /// <param name="report">The report to which the body will be generated.</param>
        /// <param name="reportInformation">The information that the body will obtain.</param>
        /// <param name="isLandscape">A boolean that defines the orientation of the report.</param>
        /// <param name="isExcel">A boolean that defines if the format type of the report is excel.</param>
        public Report Generate(Report report, ReportInformation reportInformation, bool isLandscape, bool isExcel)
        {
            // The four fields are stored before any Initialize method runs, because those methods
            // read the report, flags and orientation from fields rather than from parameters.
            this.isExcel = isExcel;
            this.isLandscape = isLandscape;
            this.Report = report;
            this.reportInformation = reportInformation;
            // Must run before InitializeDetail, which places table1 in the detail section; the
            // table has to exist and be fully built by then.
            this.InitializeComponent();
            this.InitializeDetail();
            // Appending here is the only place the generated body reaches the report; the caller
            // gets back the same report object it passed in.
            this.Report.Items.Add(this.DetailSection1);

            return this.Report;
        }

        private void InitializeDetail()
        {
            this.DetailSection1 = new global::Telerik.Reporting.DetailSection();
            // The section has a fixed 13.5 cm height. The table inside sets how many rows are
            // printed.
            this.DetailSection1.Height = global::Telerik.Reporting.Drawing.Unit.Cm(13.5D);
            // Lets the section break across pages when the table is longer than one page.
            this.DetailSection1.KeepTogether = false; 

            // The table is the only item in the section, so its layout is the whole body.
            this.DetailSection1.Items.Add(this.table1);
        }

        /// <summary>
        /// Creates an empty table and hands all page, column, row and data setup to
        /// InitializeReportTable.
        /// </summary>
        private void InitializeComponent()
        {
            this.table1 = new Table();
             
            this.InitializeReportTable();
        }

        private void InitializeReportTable()
        {
            // Only a starting value; each header column below assigns a fresh group to this
            // variable before use.
            TableGroup columnTableGroup = new TableGroup();

            ObjectDataSource objDataSource4 = new Telerik.Reporting.ObjectDataSource();
            // The table binds to the CylinderTransactions member of the ReportInformation type.
            // The detail row group added later repeats the body row once per item of that member.
            objDataSource4.DataSource = typeof(ReportInformation);
            objDataSource4.DataMember = "CylinderTransactions";
            objDataSource4.Name = "CylinderTransactionsDataSource";

            this.table1.DataSource = objDataSource4;
            // Header cells repeat at the top of each page the table spans.
            this.table1.ColumnHeadersPrintOnEveryPage = true;

            // Allows the table to split across pages instead of being pushed whole onto the next
            // page.
            this.table1.KeepTogether = false;

            // Page orientation and margins are applied here; they do not depend on the columns
            // built next.
            this.InitializeReport();

            #region Columns
            // Column choices are looked up per system and per user, so ProgramContext must already
            // hold a current system and an authenticated user when a report is generated.
            var columnList = ServiceLocator
                             .Current
                             .GetService<IColumnsActions>()
                             .GetColumnsByUser(
                                               ColumnsSection.CylinderList,
                                               ProgramContext.Current.System.CurrentSystem.ID,
                                               ProgramContext.Current.Authentication.AuthenticatedUser.ID);

            // The same count drives both the header and body loops. With zero fields the table
            // gets no columns, but the body row and row group are still added.
            int fieldCount = columnList.Fields.Count;

            // Header columns. Excel output may need more header columns than there are fields,
            // while the other format always uses exactly one per field.
            if (isExcel)
            {
                for (int i = 0; i < fieldCount; i++)
                {
                    var fieldInfo = columnList.Fields[i];
                    // Field information gives both the width used for the header and the identity
                    // used to detect the Type field.
                    var fieldInformation = ServiceLocator.Current.GetService<IColumnsService>().GetFieldInformation(ColumnsSection.CylinderList, fieldInfo.Field);

                    // The Type field becomes three header columns with empty text, so the Excel
                    // output can hold type, log type and operator in separate cells. The body loop
                    // fills them in the same order.
                    if (fieldInformation.Field == Columns.CylinderList_Type)
                    {
                        columnTableGroup = new TableGroup();
                        TextBox typeFirstTextBox = new TextBox();
                        typeFirstTextBox.Value = "";
                        // The first two Type columns are 15 points wide; the third is widened to
                        // 25 below.
                        double stringWidth = 15;

                        // Each header also adds one body column, which keeps body columns equal in
                        // number to column groups; the SetCellContent indexes below depend on
                        // this.
                        this.table1.Body.Columns.Add(new TableBodyColumn());

                        typeFirstTextBox.Size = new SizeU(OtherUnit.Point(stringWidth), OtherUnit.Cm(0.5));
                        typeFirstTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
                        typeFirstTextBox.Style.Font.Bold = true;
                        typeFirstTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                        typeFirstTextBox.Style.BorderStyle.Bottom = BorderType.Solid;
                        typeFirstTextBox.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5);
                        // Of the three Type header cells, only this first one gets left padding.
                        typeFirstTextBox.Style.Padding.Left = OtherUnit.Point(3);

                        columnTableGroup.ReportItem = typeFirstTextBox;

                        this.table1.ColumnGroups.Add(columnTableGroup);
                        this.table1.Items.Add(typeFirstTextBox);

                        columnTableGroup = new TableGroup();
                        TextBox typeSecondTextBox = new TextBox();
                        typeSecondTextBox.Value = "";

                        this.table1.Body.Columns.Add(new TableBodyColumn());

                        typeSecondTextBox.Size = new SizeU(OtherUnit.Point(stringWidth), OtherUnit.Cm(0.5));
                        typeSecondTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
                        typeSecondTextBox.Style.Font.Bold = true;
                        typeSecondTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                        typeSecondTextBox.Style.BorderStyle.Bottom = BorderType.Solid;
                        typeSecondTextBox.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5);
                        
                        
                        columnTableGroup.ReportItem = typeSecondTextBox;

                        this.table1.ColumnGroups.Add(columnTableGroup);
                        this.table1.Items.Add(typeSecondTextBox);

                        // Matches the 25 point operator cell the body loop places in this third
                        // column.
                        stringWidth = 25;
                        columnTableGroup = new TableGroup();
                        TextBox typeThirdTextBox = new TextBox();
                        typeThirdTextBox.Value = "";

                        this.table1.Body.Columns.Add(new TableBodyColumn());

                        typeThirdTextBox.Size = new SizeU(OtherUnit.Point(stringWidth), OtherUnit.Cm(0.5));
                        typeThirdTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
                        typeThirdTextBox.Style.Font.Bold = true;
                        typeThirdTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                        typeThirdTextBox.Style.BorderStyle.Bottom = BorderType.Solid;
                        typeThirdTextBox.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5);
 
                        columnTableGroup.ReportItem = typeThirdTextBox;

                        this.table1.ColumnGroups.Add(columnTableGroup);
                        this.table1.Items.Add(typeThirdTextBox);
                    }
                    else
                    {
                        columnTableGroup = new TableGroup();
                        TextBox textBox = new TextBox();
                        // Header text is the field's display name. Width comes from the column
                        // service in points, and the header height is 0.5 cm.
                        textBox.Value = fieldInfo.Name;
                        double stringWidth = 100;

                        stringWidth = fieldInformation.Width;

                        this.table1.Body.Columns.Add(new TableBodyColumn());

                        textBox.Size = new SizeU(OtherUnit.Point(stringWidth), OtherUnit.Cm(0.5));
                        textBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
                        textBox.Style.Font.Bold = true;
                        textBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                        textBox.Style.BorderStyle.Bottom = BorderType.Solid;
                        textBox.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5);
                        textBox.Style.Padding.Left = OtherUnit.Point(3);

                        columnTableGroup.ReportItem = textBox;

                        this.table1.ColumnGroups.Add(columnTableGroup);
                        this.table1.Items.Add(textBox);
                    }
                }
            }
            else
            {
                // Non-Excel layout. Every field, Type included, gets exactly one header and one
                // body column, so the body loop can use i directly as the column index.
                for (int i = 0; i < fieldCount; i++)
                {
                    var fieldInfo = columnList.Fields[i];
                    columnTableGroup = new TableGroup();
                    TextBox textBox = new TextBox();
                    textBox.Value = fieldInfo.Name;
                    double stringWidth = 100;

                    // Width in points comes from the column service for this field; the header
                    // text is the field's name.
                    stringWidth = ServiceLocator.Current.GetService<IColumnsService>().GetFieldInformation(ColumnsSection.CylinderList, fieldInfo.Field).Width;

                    this.table1.Body.Columns.Add(new TableBodyColumn());

                    textBox.Size = new SizeU(OtherUnit.Point(stringWidth), OtherUnit.Cm(0.5));
                    textBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
                    textBox.Style.Font.Bold = true;
                    textBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                    textBox.Style.BorderStyle.Bottom = BorderType.Solid;
                    textBox.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5);
                    textBox.Style.Padding.Left = OtherUnit.Point(3);

                    columnTableGroup.ReportItem = textBox;

                    
                    // Column groups are added in field order, and that order is the left-to-right
                    // order of the printed columns.
                    this.table1.ColumnGroups.Add(columnTableGroup);
                    
                    this.table1.Items.Add(textBox);
                }
            }

            #endregion

            // One body row 1 cm high serves as the template repeated for each data record.
            this.table1.Body.Rows.Add(new TableBodyRow(OtherUnit.Cm(1)));

            TableGroup rowTableGroup = new TableGroup();
            // A grouping with no expression makes this a detail group, so each item from the data
            // source produces one instance of the body row.
            rowTableGroup.Groupings.Add(new Grouping());

            this.table1.RowGroups.Add(rowTableGroup);

            // Extra body columns added so far by Excel type fields.
            int columnOffset = 0;

            #region Columns
            
            // The body loops must walk the fields in the same order as the header loops, so each
            // cell lands under its own header.
            if (isExcel)
            {
                for (int i = 0; i < fieldCount; i++)
                {
                    // BindingPath names the data member shown in the cell; it is joined into a
                    // "=Fields." expression below.
                    var fieldInfo = columnList.Fields[i].BindingPath;

                    TextBox data = new TextBox();
                    double stringWidth = 100;
                    var fieldInformation = ServiceLocator.Current.GetService<IColumnsService>().GetFieldInformation(ColumnsSection.CylinderList, columnList.Fields[i].Field);

                    // Regular cells use the service width. For the Type field it is overridden to
                    // 15 and then 25 points to match the three Excel headers.
                    stringWidth = fieldInformation.Width;

                    data.Size = new SizeU(OtherUnit.Point(stringWidth), OtherUnit.Cm(1D));

                    if (fieldInformation.Field == Columns.CylinderList_Type)
                    {
                        stringWidth = 15;

                        // This static expression is replaced at render time by the Value binding
                        // to CylinderType. The NullValue binding to IsCardType gives the text
                        // shown when that value is null.
                        data.Value = "=Fields.TimeStamp";

                        data.Size = new SizeU(OtherUnit.Point(stringWidth), OtherUnit.Cm(1D));
                        data.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
                        data.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                        data.Style.BorderStyle.Bottom = BorderType.Solid;
                        data.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5);
                        data.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                        data.Style.Padding.Left = OtherUnit.Point(3);
                        data.Style.Font.Bold = true;
                        data.Bindings.Add(new Telerik.Reporting.Binding("Value", "=Fields." + "CylinderType"));
                        data.Bindings.Add(new Telerik.Reporting.Binding("NullValue", "=Fields." + "IsCardType"));

                        // Second Type cell, showing CylinderLogType at the same 15 point width as
                        // its header. It has no left padding, like its header.
                        TextBox logTypeTextBox= new TextBox();
                        logTypeTextBox.Value = "=Fields.TimeStamp";
                        logTypeTextBox.Size = new SizeU(OtherUnit.Point(stringWidth), OtherUnit.Cm(1D));
                        logTypeTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
                        logTypeTextBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                        logTypeTextBox.Style.BorderStyle.Bottom = BorderType.Solid;
                        logTypeTextBox.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5);
                        logTypeTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                        logTypeTextBox.Style.Font.Bold = true;
                        logTypeTextBox.Bindings.Add(new Telerik.Reporting.Binding("Value", "=Fields." + "CylinderLogType"));
                        logTypeTextBox.Bindings.Add(new Telerik.Reporting.Binding("NullValue", "=Fields." + "IsCardType"));

                        // The operator cell is wider, matching the 25 point third header column.
                        stringWidth = 25;

                        TextBox operatorTextBox = new TextBox();
                        operatorTextBox.Value = "=Fields.TimeStamp";
                        operatorTextBox.Size = new SizeU(OtherUnit.Point(stringWidth), OtherUnit.Cm(1D));
                        operatorTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
                        operatorTextBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                        operatorTextBox.Style.BorderStyle.Bottom = BorderType.Solid;
                        operatorTextBox.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5);
                        operatorTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                        operatorTextBox.Style.Font.Bold = true;
                        operatorTextBox.Bindings.Add(new Telerik.Reporting.Binding("Value", "=Fields." + "OperatorName"));
                        operatorTextBox.Bindings.Add(new Telerik.Reporting.Binding("NullValue", "=Fields." + "IsCardType"));


                        // The three type cells fill three adjacent columns, matching the three
                        // header columns created for this field.
                        this.table1.Body.SetCellContent(0, i + columnOffset, data);
                        this.table1.Body.SetCellContent(0, i + columnOffset + 1, logTypeTextBox);
                        this.table1.Body.SetCellContent(0, i + columnOffset + 2, operatorTextBox);
                        // Worked example with fields A, Type, B: A goes to column 0, Type fills
                        // columns 1 to 3 and the offset becomes 2, then B at i=2 goes to column 4.
                        // That gives five body columns for five headers.
                        columnOffset += 2;
                    }
                    else
                    {
                        // The expression is set both as the static value and through a Value
                        // binding. NullValue again falls back to IsCardType.
                        data.Value = "=Fields." + fieldInfo;
                        data.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
                        data.Style.BorderStyle.Bottom = BorderType.Solid;
                        data.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5);
                        data.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                        data.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                        data.Style.Padding.Left = OtherUnit.Point(3);
                        data.Bindings.Add(new Telerik.Reporting.Binding("NullValue", "=Fields." + "IsCardType"));
                        data.Bindings.Add(new Telerik.Reporting.Binding("Value", "=Fields." + fieldInfo));

                        // The cell index is shifted by the two extra body columns each earlier
                        // Excel type field adds.
                        this.table1.Body.SetCellContent(0, i + columnOffset, data);
                    }
                }
            }
            else
            {
                // Non-Excel body. Each field fills only column i, because its header loop created
                // one column per field.
                for (int i = 0; i < fieldCount; i++)
                {
                    var fieldInfo = columnList.Fields[i].BindingPath;

                    TextBox data = new TextBox();
                    double stringWidth = 100;
                    var fieldInformation = ServiceLocator.Current.GetService<IColumnsService>().GetFieldInformation(ColumnsSection.CylinderList, columnList.Fields[i].Field);

                    stringWidth = fieldInformation.Width;

                    data.Size = new SizeU(OtherUnit.Point(stringWidth), OtherUnit.Cm(1D));

                    if (fieldInformation.Field == Columns.CylinderList_Type)
                    {
                        // CylinderType text box at the panel's top-left, sized 1 point wide; its
                        // Value binding replaces the TimeStamp expression at render time.
                        data.Value = "=Fields.TimeStamp";
                        data.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
                        data.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                        data.Location = new PointU(OtherUnit.Cm(0), OtherUnit.Cm(0));
                        data.Size = new SizeU(OtherUnit.Point(1), OtherUnit.Cm(1D));
                        data.Style.Font.Bold = true;
                        data.Bindings.Add(new Telerik.Reporting.Binding("Value", "=Fields." + "CylinderType"));

                        TextBox spaceTextBox = new TextBox(); 
                        spaceTextBox.Value = "=Fields.TimeStamp";
                        spaceTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
                        spaceTextBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                        // The second text box sits 0.35 cm to the right of the first and shows
                        // DecoderMacAddress, also 1 point wide.
                        spaceTextBox.Location = new PointU(OtherUnit.Cm(0.35), OtherUnit.Cm(0));
                        spaceTextBox.Size = new SizeU(OtherUnit.Point(1), OtherUnit.Cm(1D));
                        spaceTextBox.Style.Font.Bold = true;
                        spaceTextBox.Bindings.Add(new Telerik.Reporting.Binding("Value", "=Fields." + "DecoderMacAddress"));

                        // The inner text boxes have no borders, so this panel draws the cell's
                        // bottom rule. Docking Fill makes it occupy its container.
                        Panel typePanel = new Panel();
                        typePanel.Style.BorderStyle.Bottom = BorderType.Solid;
                        typePanel.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5);
                        typePanel.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                        typePanel.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                        typePanel.Size = new SizeU(OtherUnit.Point(stringWidth), OtherUnit.Cm(1));
                        typePanel.Docking = DockingStyle.Fill;
                        typePanel.Bindings.Add(new Telerik.Reporting.Binding("Value", "=Fields." + "CylinderLogType"));
                        typePanel.Bindings.Add(new Telerik.Reporting.Binding("NullValue", "=Fields." + "IsCardType"));

                        typePanel.Items.AddRange(new global::Telerik.Reporting.ReportItemBase[] {
                        data,
                        spaceTextBox});

                        // The container, not the typePanel, is what is put into the table cell. It
                        // nests the typePanel, which holds the two text boxes.
                        Panel containerPanel = new Panel();
                        containerPanel.Size = new SizeU(OtherUnit.Point(stringWidth), OtherUnit.Cm(1));
                        containerPanel.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                        containerPanel.Bindings.Add(new Telerik.Reporting.Binding("Value", "=Fields." + "DecoderMacAddress"));
                        containerPanel.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                        containerPanel.Items.Add(typePanel);

                        // No offset is needed here, since the Type field takes a single column in
                        // this layout.
                        this.table1.Body.SetCellContent(0, i, containerPanel);
                    }
                    else
                    {
                        data.Value = "=Fields." + fieldInfo;
                        data.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
                        data.Style.BorderStyle.Bottom = BorderType.Solid;
                        data.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5);
                        data.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                        data.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                        data.Style.Padding.Left = OtherUnit.Point(3);
                        data.Bindings.Add(new Telerik.Reporting.Binding("NullValue", "=Fields." + "IsCardType"));
                        data.Bindings.Add(new Telerik.Reporting.Binding("Value", "=Fields." + fieldInfo));

                        // Plain fields occupy their one column at index i, under the header of the
                        // same field.
                        this.table1.Body.SetCellContent(0, i, data);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Applies page settings that do not depend on the columns; called from
        /// InitializeReportTable before the columns are built.
        /// </summary>
        private void InitializeReport()
        {
            // Only switches to landscape; a false flag leaves whatever orientation the report
            // already had.
            if (this.isLandscape)
            {
                this.Report.PageSettings.Landscape = true;
            }

            // Margins are set for both orientations: 1.5 cm for the first margin argument and 1 cm
            // for the other three.
            this.Report.PageSettings.Margins = new MarginsU(OtherUnit.Cm(1.5D), OtherUnit.Cm(1), OtherUnit.Cm(1), OtherUnit.Cm(1));
        }
    }
}
