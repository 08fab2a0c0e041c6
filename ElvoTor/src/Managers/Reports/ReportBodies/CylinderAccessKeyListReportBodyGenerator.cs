/*
 * Builds the body of a Telerik report listing cylinder access keys. Generate stores the report and
 * its data, builds a table whose columns come from the current user's saved column layout, puts
 * the table in a detail section and adds that section to the report. The table is bound by an
 * ObjectDataSource that names the ReportInformation type and its CylinderAccessKeyList member, not
 * the instance passed in. Headers and data cells are built in two passes over the same field list.
 * Both passes use the same width switch, so each header sits above a column of equal width.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;
using System;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace ElvoTor.Managers.Reports.ReportBodies
{
    /// <summary>
    /// Each call to Generate replaces all four fields, so an instance holds only the layout from
    /// its last call.
    /// </summary>
    public class CylinderAccessKeyListReportBodyGenerator
    {
        private Report report;
        private DetailSection detailSection1;
        private Table table1;
        private ReportInformation reportInformation;

        public CylinderAccessKeyListReportBodyGenerator()
        {
        }

        /// <summary>
        /// Order matters here. The report must be stored before InitializeComponent, because
        /// SetPageMargin writes to it. InitializeBody must run after InitializeComponent, because
        /// it puts table1 into the new section. The Report object passed in is changed and then
        /// returned.
        /// </summary>
        public Report Generate(Report report, ReportInformation reportInformation)
        {
            this.report = report;
            this.reportInformation = reportInformation;
            this.InitializeComponent();
            this.InitializeBody();
            this.report.Items.Add(this.detailSection1);
            return report;
        }
        private void InitializeBody()
        {
            this.detailSection1 = new DetailSection();
            this.detailSection1.Height = Unit.Cm(15);
            this.detailSection1.KeepTogether = false;
            this.detailSection1.Items.Add(this.table1);
        }
        private void InitializeComponent()
        {
            this.table1 = new Table();
            this.InitializeTable();
        }

        private void InitializeTable()
        {
            TableGroup group = new TableGroup();
            ObjectDataSource ObjectDataSource = new ObjectDataSource();
            ObjectDataSource.DataSource = typeof(ReportInformation);
            ObjectDataSource.DataMember = "CylinderAccessKeyList";
            ObjectDataSource.Name = "ObjectDataSource";
            this.table1.DataSource = ObjectDataSource;

            // The header row repeats on each page, and KeepTogether false lets the table break
            // across pages.
            this.table1.ColumnHeadersPrintOnEveryPage = true;
            this.table1.KeepTogether = false;
            SetPageMargin();
            int cylinderAccessKeyListCount = reportInformation.CylinderAccessKeyList.Count;
            // The columns, their order and their captions come from the layout stored for this
            // section, the current system and the logged-in user. Two users can therefore get
            // different tables from the same data, and an empty field list gives a table with no
            // columns.
            ColumnsDataModel columnsForTable = ServiceLocator.Current.GetService<IColumnsActions>().GetColumnsByUser(ColumnsSection.KeyAccesesCylinderList, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
            var columnsCount = columnsForTable.Fields.Count;
            for (int i = 0; i < columnsCount; i++)
            {
                ColumnsInformation columnsInfo = columnsForTable.Fields[i];
                //Group header
                group = new TableGroup();

                //Fill head data
                TextBox txtHead = new TextBox();
                String data = columnsInfo.Name;
                txtHead.Value = data;
                double WidthHead = 110;
                // Widths are in points: Side is 50, Status is 80, KeyHolderName is 160 and every
                // other field is 110. Headers are 0.5 cm high, 10 pt and bold.
                switch (columnsForTable.Fields[i].Field)
                {
                    case Columns.KeyAccessesCylinderList_Side:
                        WidthHead = 50;
                        break;
                    case Columns.KeyAccessesCylinderList_Status:
                        WidthHead = 80;
                        break;
                    case Columns.KeyAccessesCylinderList_KeyHolderName:
                        WidthHead = 160;
                        break;
                    default:
                        WidthHead = 110;
                        break;
                }
                // Body column i is created here, so SetCellContent(0, i, ...) in the second loop
                // has a column to fill.
                this.table1.Body.Columns.Add(new TableBodyColumn());
                txtHead.Size = new SizeU(Telerik.Reporting.Drawing.Unit.Point(WidthHead), Telerik.Reporting.Drawing.Unit.Cm(0.5));
                txtHead.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
                txtHead.Style.Font.Bold = true;
                txtHead.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                txtHead.Style.BorderStyle.Bottom = BorderType.Solid;
                txtHead.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5);
                txtHead.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3);

                // Each column group carries its header box, and the same box is also added to the
                // table's items.
                group.ReportItem = txtHead;
                this.table1.ColumnGroups.Add(group);
                this.table1.Items.Add(txtHead);
            }
            // Add data row
            this.table1.Body.Rows.Add(new TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(1)));

            //Group Data
            group = new TableGroup();
            // A Grouping with a null expression makes this a detail group, so the single 1 cm body
            // row repeats once per record in the list.
            group.Groupings.Add(new Grouping(null)); // Important
            this.table1.RowGroups.Add(group);

            for (int i = 0; i < columnsCount; i++)
            {
                string path = columnsForTable.Fields[i].BindingPath;
                TextBox txtData = new TextBox();
                double WidthData = 110;
                // This must give the same result as the header switch above. If the two differ, a
                // data column's width no longer matches its header.
                switch (columnsForTable.Fields[i].Field)
                {
                    case Columns.KeyAccessesCylinderList_Side:
                        WidthData = 50;
                        break;
                    case Columns.KeyAccessesCylinderList_Status:
                        WidthData = 80;
                        break;
                    case Columns.KeyAccessesCylinderList_KeyHolderName:
                        WidthData = 160;
                        break;
                    default:
                        WidthData = 110;
                        break;
                }
                txtData.Size = new SizeU(Telerik.Reporting.Drawing.Unit.Point(WidthData), Telerik.Reporting.Drawing.Unit.Cm(1));
                // Binds the cell to the record property named by BindingPath. For example, a path
                // of Name gives the expression =Fields.Name.
                txtData.Value = @"=Fields." + path;
                txtData.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
                txtData.Style.BorderStyle.Bottom = BorderType.Solid;
                txtData.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5);
                txtData.Style.VerticalAlign = VerticalAlign.Middle;
                txtData.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                txtData.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3);
                this.table1.Body.SetCellContent(0, i, txtData);

            }

        }

        private void SetPageMargin()
        {
            // Sets a 1.5 cm margin on the first side and 1 cm on the other three.
            this.report.PageSettings.Margins = new MarginsU(Telerik.Reporting.Drawing.Unit.Cm(1.5), Telerik.Reporting.Drawing.Unit.Cm(1), Telerik.Reporting.Drawing.Unit.Cm(1), Telerik.Reporting.Drawing.Unit.Cm(1));
        }



    }
}
