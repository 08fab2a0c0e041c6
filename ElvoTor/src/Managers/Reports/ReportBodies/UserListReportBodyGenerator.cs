/*
 * Builds the detail body of a user list report as a Telerik table whose columns follow the column
 * layout saved for the signed-in user on the current system. Generate stores the report, report
 * information and orientation in fields, builds the table, wraps it in a detail section and
 * appends that section to the report it was given. The table setup reads those fields, so they
 * must be set first, and each call to Generate replaces them and the table. Header cells and data
 * cells are built in two passes over the same column list and matched by index.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel;
using ElvoTor.Utils.DependencyInjection;
using System;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace ElvoTor.Managers.Reports.ReportBodies
{
    public class UserListReportBodyGenerator
    {
        Telerik.Reporting.Report report;

        DetailSection detail;

        Telerik.Reporting.Table table1;

        ReportInformation reportInformation;

        bool isLandscape;

        public UserListReportBodyGenerator()
        {

        }

        /// <summary>
        /// Returns the same report object it receives, now with the detail section added to its
        /// items.
        /// </summary>
        public Telerik.Reporting.Report Generate(Telerik.Reporting.Report report, ReportInformation reportInformation, bool isLandscape)
        {
            this.isLandscape = isLandscape;
            this.report = report;
            this.reportInformation = reportInformation;
            // The table must be built before the section, because InitializeDetailSection adds
            // table1 to it. The report must already be stored, because table setup changes its
            // page settings.
            this.InitializeDetailTable();
            this.InitializeDetailSection();

            this.report.Items.Add(this.detail);
            return this.report;
        }

        private void InitializeDetailSection()
        {
            this.detail = new Telerik.Reporting.DetailSection();
            this.detail.Height = Telerik.Reporting.Drawing.Unit.Cm(13.5);
            this.detail.Items.Add(this.table1);
            // With KeepTogether off on both the section and the table, a long list can break
            // across pages instead of being pushed whole onto a new page.
            this.detail.KeepTogether = false;
        }

        private void InitializeDetailTable()
        {
            this.table1 = new Telerik.Reporting.Table();
            this.InitializeDetailTableDetailRowGroupsGroup1();
        }

        /// <summary>
        /// The header pass adds one column group and one body column per configured field. Then one
        /// body row and a detail row group are added. The data pass then fills that row cell by
        /// cell.
        /// </summary>
        private void InitializeDetailTableDetailRowGroupsGroup1()
        {
            Telerik.Reporting.TableGroup RowGroupsValue = new Telerik.Reporting.TableGroup();

            Telerik.Reporting.ObjectDataSource objectDataSource2 = new Telerik.Reporting.ObjectDataSource();

            // Set the object data source's DataSource
            objectDataSource2.DataSource = typeof(ReportInformation);

            // Set the object data source's DataMember
            objectDataSource2.DataMember = "ResultData";
            objectDataSource2.Name = "dataset";

            this.table1.DataSource = objectDataSource2;
            // Repeats the header cells on each page when the list runs over several pages.
            this.table1.ColumnHeadersPrintOnEveryPage = true;
            this.table1.KeepTogether = false;

            this.setPrintOrientation();

            // The column list depends on the current system and the authenticated user, so two
            // users can get different columns in the same report.
            var columnsInformation = ServiceLocator.Current.GetService<IColumnsActions>().GetColumnsByUser(UIModel.Columns.ColumnsSection.UserList, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
            var colFieldCount = columnsInformation.Fields.Count;

            for (int colIndex = 0; colIndex < colFieldCount; colIndex ++)
            {
                var column = columnsInformation.Fields[colIndex];
                RowGroupsValue = new Telerik.Reporting.TableGroup();

                Telerik.Reporting.TextBox headerCellTextBox = new Telerik.Reporting.TextBox();

                headerCellTextBox.Value = column.Name;

                double controlWidth = 100;

                controlWidth = ServiceLocator.Current.GetService<IColumnsService>().GetFieldInformation(UIModel.Columns.ColumnsSection.UserList, column.Field).Width;

                this.table1.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn());

                // The width from the column service is taken as points. For example, a stored
                // width of 120 gives a header 120 pt wide and 0.5 cm tall.
                headerCellTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(controlWidth), Telerik.Reporting.Drawing.Unit.Cm(0.5));
                headerCellTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
                headerCellTextBox.Style.Font.Bold = true;
                headerCellTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                headerCellTextBox.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
                headerCellTextBox.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5);
                headerCellTextBox.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3);
                // The header text box becomes the column group's header cell and is also
                // registered in the table's Items.
                RowGroupsValue.ReportItem = headerCellTextBox;
                this.table1.ColumnGroups.Add(RowGroupsValue);
                this.table1.Items.Add(headerCellTextBox);
            }
            // A single 1 cm body row holds the data cells, and the detail group below repeats it
            // for each record.
            this.table1.Body.Rows.Add(new TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(1)));
            RowGroupsValue = new Telerik.Reporting.TableGroup();
            // A grouping with a null expression is a detail group, so records are listed one by
            // one and not merged by any key.
            RowGroupsValue.Groupings.Add(new Telerik.Reporting.Grouping(null));
            this.table1.RowGroups.Add(RowGroupsValue);

            for (int colIndex = 0; colIndex < colFieldCount; colIndex++)
            {
                // Add fields
                string fieldName = columnsInformation.Fields[colIndex].BindingPath;
                // Removes every "User." from the binding path. For example, "User.LastName"
                // becomes "LastName", which gives the expression "= Fields.LastName".
                fieldName = fieldName.Replace("User.", "");

                Telerik.Reporting.TextBox textBox1 = new Telerik.Reporting.TextBox();

                double controlWidth = 100;

                controlWidth = ServiceLocator.Current.GetService<IColumnsService>().GetFieldInformation(UIModel.Columns.ColumnsSection.UserList, columnsInformation.Fields[colIndex].Field).Width;

                textBox1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(controlWidth), Telerik.Reporting.Drawing.Unit.Cm(1));
                textBox1.Value = "= Fields." + fieldName;
                textBox1.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
                textBox1.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
                textBox1.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5);
                textBox1.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
                textBox1.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
                textBox1.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3);
                textBox1.Bindings.Add(new Telerik.Reporting.Binding("Value", "= Fields." + fieldName));
                // Using row 0 and the same colIndex as the header pass keeps each data cell under
                // its header. Widths come from the same field lookup, so the columns line up.
                this.table1.Body.SetCellContent(0, colIndex, textBox1);
            }
        }

        private void setPrintOrientation()
        {
            // When this is false, the report's existing orientation is left as it is and not reset
            // to portrait.
            if (this.isLandscape == true)
            {
                this.report.PageSettings.Landscape = true;
            }

            // Margins are set on every call, whatever the orientation: 1.5 cm for the first
            // argument and 1 cm for the other three.
            this.report.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Cm(1.5), Telerik.Reporting.Drawing.Unit.Cm(1), Telerik.Reporting.Drawing.Unit.Cm(1), Telerik.Reporting.Drawing.Unit.Cm(1));
        }
    }
}
