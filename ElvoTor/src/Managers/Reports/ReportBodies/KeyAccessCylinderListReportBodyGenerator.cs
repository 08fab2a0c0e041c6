/*
 * Builds the body of a key-access cylinder list report as one Telerik table whose columns come
 * from the current user's saved column set for the current system. Generate stores the report and
 * its data, then calls composeCylinderTable to build the table, which also sets the page margins
 * through composeReport. It then calls composeCylinderHeader to wrap that table in a new detail
 * section, which is appended to the report. The instance fields carry the report, the data and the
 * built items between these steps, so each call to Generate replaces them.
 */
using System;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.UIModel.Columns;

namespace ElvoTor.Managers.Reports.ReportBodies
{
	/// <summary>
	/// Report item bodies Generator
	/// </summary>
	public class KeyAccessCylinderListReportBodyGenerator
	{
        // =====================================================
        #region Variables
        // =====================================================

        private Report report;
        private DetailSection detail;
        private Table ptableCylinders;

        private ReportInformation preportInformation;
        #endregion

        // =====================================================
        #region Constructors
        // =====================================================

		public KeyAccessCylinderListReportBodyGenerator()
		{
		}
        #endregion

        // =====================================================
        #region Private report composition methods
        // =====================================================

		public Report Generate( Report report, ReportInformation reportInformation )
		{
			// save passed by reference variables
			this.report = report;
			this.preportInformation = reportInformation;            
            
            // Order matters: composeCylinderHeader adds ptableCylinders to the new detail section,
            // so the table must be built first, and the section must exist before it is added to
            // the report below.
            composeCylinderTable();
            composeCylinderHeader();

            // add created detail section to report sections
            report.Items.Add( this.detail );
			return report;
		}

        private void composeCylinderHeader()
        {

            this.detail = new DetailSection();
            // A fixed 15 cm section with KeepTogether off lets a long table be split across pages
            // instead of moving as one block.
            this.detail.Height = Unit.Cm(15);
            this.detail.KeepTogether = false;
            this.detail.Items.Add(this.ptableCylinders);
        }

        private void composeCylinderTable()
        {
            this.ptableCylinders = new Table();
            this.composeCylinderTable1();
        }
        private void composeCylinderTable1()
        {
            // Row and Column groups
            TableGroup group = new TableGroup();

            ObjectDataSource TableDataSource1 = new ObjectDataSource();
            TableDataSource1.DataSource = typeof(ReportInformation);
            // The table binds through this member name, so it must match the KeyAccessCylinderList
            // property of ReportInformation.
            TableDataSource1.DataMember = "KeyAccessCylinderList";
            TableDataSource1.Name = "dataSource";

            this.ptableCylinders.DataSource = TableDataSource1;
            this.ptableCylinders.ColumnHeadersPrintOnEveryPage = true;
            this.ptableCylinders.KeepTogether = false;

            this.composeReport();

            int cylCount = this.preportInformation.KeyAccessCylinderList.Count;
            // The columns are not fixed. They are the ones configured for the signed-in user for
            // the cylinder key group list section of the current system, in the order returned.
            ColumnsDataModel cylFields = ServiceLocator.Current.GetService<IColumnsActions>().GetColumnsByUser(ColumnsSection.CylinderKeyGroupList, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);

            int count = cylFields.Fields.Count;

            // First pass: each configured field gets one column group with a bold header showing
            // its Name as is, with no language lookup.
            for (int i = 0; i < count; i ++)
            {
                ColumnsInformation item = cylFields.Fields[i];
                group = new TableGroup();
                TextBox header = new TextBox();
                //Local Manager must have the same names in Colums as PA to have the names in correct languge (DANGEROUS!!)
                String fieldName = item.Name;
                header.Value = fieldName;
                double size = 115;

                // Widths in points are Side 50, Status 70, Type 45, and 115 for any other field.
                // The body loop below repeats this mapping, and both must stay equal so that
                // headers and cells line up. For example, Side, Type and one other field give 50 +
                // 45 + 115 = 210 pt.
                switch(cylFields.Fields[i].Field)
                {
                    case Columns.CylinderKeyGroupList_Side:
                        size = 50;
                        break;

                    case Columns.CylinderKeyGroupList_Status:
                        size = 70;
                        break;

                    case Columns.CylinderKeyGroupList_Type:
                        size = 45;
                        break;

                    default:
                        size = 115;
                        break;
                };

                this.ptableCylinders.Body.Columns.Add(new TableBodyColumn());
                header.Size = new SizeU(Unit.Point(size), Unit.Cm(0.5));
                header.Style.Font.Size = Unit.Point(10);
                header.Style.Font.Bold = true;
                header.Style.TextAlign = HorizontalAlign.Left;
                header.Style.BorderStyle.Bottom = BorderType.Solid;
                header.Style.BorderWidth.Bottom = Unit.Point(0.5);
                header.Style.Padding.Left = Unit.Point(3.0);

                group.ReportItem = header;
                this.ptableCylinders.ColumnGroups.Add(group);
                this.ptableCylinders.Items.Add(header);
            }
            // A single 1 cm body row sits under a row group with a null grouping, which is the
            // detail group, so the row repeats once per record.
            this.ptableCylinders.Body.Rows.Add(new TableBodyRow(Unit.Cm(1)));
            group = new TableGroup();
            group.Groupings.Add(new Grouping(null));
            this.ptableCylinders.RowGroups.Add(group);

            for (int i = 0; i < count; i++)
            {
                //Local Manager must have the same names in Colums as PA to have the names in correct languge (DANGEROUS!!)
                String fieldName = cylFields.Fields[i].BindingPath;

                TextBox content = new TextBox();
                double size = 115;

                switch (cylFields.Fields[i].Field)
                {
                    case Columns.CylinderKeyGroupList_Side:
                        size = 50;
                        break;

                    case Columns.CylinderKeyGroupList_Status:
                        size = 70;
                        break;

                    case Columns.CylinderKeyGroupList_Type:
                        size = 45;
                        break;

                    default:
                        size = 115;
                        break;
                };

                content.Size = new SizeU(Unit.Point(size), Unit.Cm(1));
                content.Value = "= Fields." + fieldName;
                content.Style.Font.Size = Unit.Point(10);
                content.Style.BorderStyle.Bottom = BorderType.Solid;
                content.Style.BorderWidth.Bottom = Unit.Point(0.5);
                content.Style.VerticalAlign = VerticalAlign.Top;
                content.Style.TextAlign = HorizontalAlign.Left;
                content.Style.Padding.Left = Unit.Point(3.0);

                // Cell i of row 0 sits under the i-th column group because both loops walk the
                // fields in the same order.
                this.ptableCylinders.Body.SetCellContent(0,  // body row index
                    i,  // body cell index
                    content);
            }
        }
        /// <summary>
        /// Sets the first margin value to 1.5 cm and the other three to 1 cm. Because it runs from
        /// composeCylinderTable1, it changes the passed-in report while the table is being built.
        /// </summary>
        private void composeReport()
        {
            this.report.PageSettings.Margins = new MarginsU(Unit.Cm(1.5), Unit.Cm(1), Unit.Cm(1), Unit.Cm(1));
        }
        #endregion
        #region Private definition methods

        #endregion
    }
}
