/*
 * Builds the body of a Telerik report that lists backup reminders. Generate stores the report,
 * builds a table, wraps it in a detail section and appends that section to the report. The table
 * is bound to the BackupReminders member of ReportInformation. Its columns follow the column
 * layout saved for the current user and system, with one header cell and one data cell per column.
 * Building the table also sets the report's page margins, so _report must be assigned before the
 * table is built.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace ElvoTor.Managers.Reports.ReportBodies;

public class BackupRemindersReportBodyGenerator
{
    #region Fields

    Report _report;

    DetailSection _detailSection;
    Table _table;

    ReportInformation _reportInformation;

    #endregion

    #region Constructors

    public BackupRemindersReportBodyGenerator()
    {
    }

    #endregion

    #region Public Methods

    public Telerik.Reporting.Report Generate(Report report, ReportInformation reportInformation)
    {
        _report = report;
        _reportInformation = reportInformation;
        // The table must exist before the section is built, because GenerateDetailSection adds
        // _table to the section.
        GenerateDetailTable();
        GenerateDetailSection();
        _report.Items.Add(_detailSection);

        return _report;
    }

    #endregion

    #region Private Methods

    void GenerateDetailSection()
    {
        _detailSection = new DetailSection();
        _detailSection.Height = Unit.Cm(12);
        // KeepTogether off on both the section and the table lets a long list break across pages
        // instead of moving as a block.
        _detailSection.KeepTogether = false;
        _detailSection.Items.Add(_table);
    }

    void GenerateDetailTable()
    {
        _table = new Telerik.Reporting.Table();
        ConfigureDatasource();
    }

    void ConfigureDatasource()
    {
        TableGroup columnGroup = new Telerik.Reporting.TableGroup();

        var reportBodyData = new Telerik.Reporting.ObjectDataSource();
        // The source is bound to the ReportInformation type, not to the instance passed to
        // Generate, and DataMember picks its BackupReminders member.
        reportBodyData.DataSource = typeof(ElvoTor.Managers.Reports.DataModel.ReportInformation);
        reportBodyData.DataMember = "BackupReminders";
        reportBodyData.Name = "ObjectDataSource4";

        _table.DataSource = reportBodyData;

        _table.ColumnHeadersPrintOnEveryPage = true;
        _table.KeepTogether = false;
        UpdateReportMargin();

        // Column order and count come from the user's saved layout for the backup reminder list,
        // so both loops below index the same Fields list.
        ColumnsDataModel reportColumns = ServiceLocator.Current.GetService<IColumnsActions>().
            GetColumnsByUser(ColumnsSection.BackupReminderList, ProgramContext.Current.System.CurrentSystem.ID,
            ProgramContext.Current.Authentication.AuthenticatedUser.ID);

        var columnLength = reportColumns.Fields.Count;

        for (int i = 0; i < columnLength; i++)
        {
            ColumnsInformation column = reportColumns.Fields[i];
            columnGroup = new Telerik.Reporting.TableGroup();
            var tableHeaderCell = new Telerik.Reporting.TextBox();
            tableHeaderCell.Value = column.Name;

            var width = (double)130;

            // Every column is 130 pt except the second, which is 250 pt, so three columns span 130
            // + 250 + 130 = 510 pt; the body loop repeats this rule so header and data widths
            // match.
            if (i == 1)
                width = 250;

            _table.Body.Columns.Add(new TableBodyColumn());
            tableHeaderCell.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Point(width), Unit.Cm(.5));
            tableHeaderCell.Style.Font.Size = Unit.Point(10);
            tableHeaderCell.Style.Font.Bold = true;
            tableHeaderCell.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            tableHeaderCell.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            tableHeaderCell.Style.BorderWidth.Bottom = Unit.Point(.5);
            tableHeaderCell.Style.Padding.Left = Unit.Point(3);
            columnGroup.ReportItem = tableHeaderCell;
            _table.ColumnGroups.Add(columnGroup);
            _table.Items.Add(tableHeaderCell);
        }

        _table.Body.Rows.Add(new TableBodyRow(Unit.Cm(1)));

        // A grouping with a null expression makes a detail group, so the single 1 cm body row
        // repeats once per reminder.
        columnGroup = new TableGroup();
        columnGroup.Groupings.Add(new Grouping(null));
        _table.RowGroups.Add(columnGroup);

        for (int rowIndex = 0; rowIndex < columnLength; rowIndex++)
        {
            string bindingPath = reportColumns.Fields[rowIndex].BindingPath;
            // Saved paths carry a BackupReminders. prefix, which is stripped because the table is
            // already bound to that member; for example, BackupReminders.Name becomes
            // =Fields.Name.
            bindingPath = bindingPath.Replace("BackupReminders.", "");
            var tableFilterCell = new Telerik.Reporting.TextBox();
            var width = (double)130;

            if (rowIndex == 1)
                width = 250;

            tableFilterCell.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Point(width), Unit.Cm(1));
            tableFilterCell.Value = "=Fields." + bindingPath;
            tableFilterCell.Style.Font.Size = Unit.Point(10);
            tableFilterCell.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            tableFilterCell.Style.BorderWidth.Bottom = Unit.Point(.5);
            tableFilterCell.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            tableFilterCell.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            tableFilterCell.Style.Padding.Left = Unit.Point(3);

            // Despite its name, rowIndex is the column index; all cells go into body row 0.
            _table.Body.SetCellContent(0, rowIndex, tableFilterCell);
        }
    }

    void UpdateReportMargin()
    {
        // Sets 1.5 cm on the first side and 1 cm on each of the other three.
        _report.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Unit.Cm(1.5), Unit.Cm(1), Unit.Cm(1), Unit.Cm(1));
    }

    #endregion
}
