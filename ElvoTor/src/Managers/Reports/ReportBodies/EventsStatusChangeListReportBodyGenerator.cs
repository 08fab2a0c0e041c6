/*
 * Builds the detail part of a status-event list report as a Telerik table whose columns come from
 * the current user's saved column choice for the current system. The table is placed in a detail
 * section that is appended to the given report. The orientation flag selects the landscape or
 * portrait column set and field widths, and it also sets the page orientation. Header cells and
 * body cells take their widths from the same field definitions, so each column lines up.
 */
using System.Drawing;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;
using Telerik.Reporting.Processing;

using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.Reports.ReportBodies
{
    public class EventsStatusChangeListReportBodyGenerator
    {
        /// <summary>
        /// Set by Generate and read by the private builders; a new call overwrites them.
        /// </summary>
        Telerik.Reporting.Report report;
        DetailSection detail1;
        Telerik.Reporting.Table table1;
        ReportInformation reportInformation;
        bool isLandscape;

        public EventsStatusChangeListReportBodyGenerator() { }

        /// <summary>
        /// Returns the same report it receives, after adding one detail section. InitializeBody has
        /// to run first, because CreateDetail inserts table1 into the section.
        /// </summary>
        public Telerik.Reporting.Report Generate(Telerik.Reporting.Report report, ReportInformation reportInformation, bool isLandscape)
        {
            this.isLandscape = isLandscape;
            this.report = report;
            this.reportInformation = reportInformation;
            this.InitializeBody();
            
            this.CreateDetail(); 

            this.report.Items.Add(this.detail1);
            return this.report;
        }


        #region Sections

        #region Section Detail 
        /// <summary>
        /// With KeepTogether off, the table in this 12 cm section can continue onto further pages.
        /// </summary>
        private void CreateDetail()
        { 
            this.detail1 = new Telerik.Reporting.DetailSection();
            this.detail1.Height = Telerik.Reporting.Drawing.Unit.Cm(12D);
            this.detail1.KeepTogether = false;
            this.detail1.Items.Add(this.table1);
        }
        #endregion
        #endregion

        #region InitializeBody
        private void InitializeBody()
        {
            this.table1 = new Telerik.Reporting.Table();
            this.InitializeTable1();  
        }

        private void InitializeTable1()
        {
            var tableGroup3 = new Telerik.Reporting.TableGroup();
            // Rows come from the Information member of a ReportInformation object, and each cell's
            // binding path is resolved against those items.
            var objectDataSource1 = new Telerik.Reporting.ObjectDataSource(typeof(ReportInformation), "Information");
            objectDataSource1.Name = "DiagramEditionModel";
            this.table1.DataSource = objectDataSource1;
            this.table1.ColumnHeadersPrintOnEveryPage = true;
            this.table1.KeepTogether = false;

            // This changes report page settings, so it needs this.report to be set, as Generate
            // does before it builds the body.
            this.SetLandscapeOrientation();

            // The landscape set is always requested. For portrait it is discarded and the portrait
            // set is fetched instead.
            ColumnsDataModel columns = ServiceLocator.Current.GetService<IColumnsActions>().GetColumnsByUser(ColumnsSection.EventLogsStatusList, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
            if (!isLandscape)
            {
                columns = ServiceLocator.Current.GetService<IColumnsActions>().GetColumnsByUser(ColumnsSection.EventLogsStatusListPortrait, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
            }

            int columnsCount = columns.Fields.Count;
            for (int indexF = 0; indexF < columnsCount; indexF++)
            {
                ColumnsInformation column = columns.Fields[indexF];


                // Each field gets its own column group with a bold 0.5 cm header and one body
                // column, so the header and body column counts match.
                tableGroup3 = new Telerik.Reporting.TableGroup();
                var textBox17 = new Telerik.Reporting.TextBox(); 
                textBox17.Value = column.Name;
                double width = 100D;
                ColumnsInformation fieldInformation = ServiceLocator.Current.GetService<IColumnsService>().GetFieldInformation(ColumnsSection.EventLogsStatusList, column.Field);
                if (!isLandscape)
                {
                    fieldInformation = ServiceLocator.Current.GetService<IColumnsService>().GetFieldInformation(ColumnsSection.EventLogsStatusListPortrait, column.Field);
                }
                // The width in points comes straight from the field definition for the chosen
                // orientation, with no fixed overrides. The body loop looks it up again in the
                // same way, so both loops must use the same section.
                width = fieldInformation.Width;
                this.table1.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn());
                textBox17.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(width), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
                textBox17.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10D);
                textBox17.Style.Font.Bold = true;
                textBox17.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                textBox17.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
                textBox17.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5D);
                textBox17.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3);
                tableGroup3.ReportItem = textBox17;
                this.table1.ColumnGroups.Add(tableGroup3);
                this.table1.Items.Add(textBox17);
            }

            this.table1.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Unit.Cm(1D)));

            // A grouping with a null expression is a detail group, so the single 1 cm body row
            // repeats for every record.
            tableGroup3 = new Telerik.Reporting.TableGroup();
            tableGroup3.Groupings.Add(new Telerik.Reporting.Grouping(null));
            this.table1.RowGroups.Add(tableGroup3);
            for (int indexR = 0; indexR < columnsCount; indexR++)
            {
                string fieldBinding = columns.Fields[indexR].BindingPath;

                var textBox24 = new Telerik.Reporting.TextBox();
                double width = 100D;
                ColumnsInformation fieldInformation = ServiceLocator.Current.GetService<IColumnsService>().GetFieldInformation(ColumnsSection.EventLogsStatusList, columns.Fields[indexR].Field);
                if (!isLandscape)
                {
                    fieldInformation = ServiceLocator.Current.GetService<IColumnsService>().GetFieldInformation(ColumnsSection.EventLogsStatusListPortrait, columns.Fields[indexR].Field);
                }
                // This is the same lookup as in the header loop, so each cell's width equals its
                // header's width.
                width = fieldInformation.Width;
                textBox24.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(width), Telerik.Reporting.Drawing.Unit.Cm(1D));
                // Builds the expression evaluated for each record; for example, a binding path of
                // Status yields "= Fields.Status".
                textBox24.Value = "= Fields." + fieldBinding;
                textBox24.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10D);
                textBox24.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
                textBox24.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5D);
                textBox24.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                textBox24.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                textBox24.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3);

                // Row 0 is the only body row, and indexR keeps each cell under the header built
                // for the same field.
                this.table1.Body.SetCellContent(0, indexR, textBox24);
            }
        }
        #endregion

        #region Set Landscape
        /// <summary>
        /// Margins are set in both orientations. Landscape is only ever set to true, never false,
        /// so portrait keeps whatever orientation the report already had.
        /// </summary>
        private void SetLandscapeOrientation()
        {
            this.report.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Unit.Cm(1.5D), Unit.Cm(1D), Unit.Cm(1D), Unit.Cm(1D));
            if(isLandscape)
            {
                this.report.PageSettings.Landscape = true; 
            }
        } 
        #endregion
    }
}
