/*
 * Builds the body of a Telerik report that lists received job results. Generate stores the report
 * and its data, builds a table over a fixed list of eight record properties, puts it in a detail
 * section and adds that section to the report. The table is bound by an ObjectDataSource that
 * names the ReportInformation type and its ReceiveJobsResultList member. Header captions come from
 * the language manager. Header widths come from a spaced form of each property name compared with
 * FormVariablesContext values, while data cell widths come from the raw property name, so the two
 * width rules are set independently.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using System;
using System.Linq;
using System.Text;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;
using ElvoTor.Managers.Reports.DataModel;
using System.Collections.ObjectModel;
using ElvoTor.UIModel.Columns;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.Reports.ReportBodies
{
    public class ReceiveJobsResultListReportBodyGenerator
    {
        private Report report;
        private DetailSection detailSection1;
        private Table table1;
        private ReportInformation reportInformation;

        public ReceiveJobsResultListReportBodyGenerator()
        {
        }

        /// <summary>
        /// The report must be stored before InitializeComponent, because SetPageMargin writes its
        /// margins. InitializeBody must follow InitializeComponent, because it adds table1 to the
        /// section. The caller's Report object is changed and then returned.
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
            ObjectDataSource objectDataSource = new ObjectDataSource();
            objectDataSource.DataSource = typeof(ReportInformation);
            objectDataSource.DataMember = "ReceiveJobsResultList";
            objectDataSource.Name = "ObjectDataSource";
            this.table1.DataSource = objectDataSource;

            // The header row repeats on every page, and the table may split across pages.
            this.table1.ColumnHeadersPrintOnEveryPage = true;
            this.table1.KeepTogether = false;
            SetPageMargin();
            int cylinderAccessKeyListCount = reportInformation.ReceiveJobsResultList.Count;


            // Columns Order ==>
            // SerialCylinder
            // CylinderDescription
            // DirectCylinder
            // JobTime
            // JobUserFullName
            // JobTypeText
            // JobDevice
            // JobSenderReceiverID
            ObservableCollection<string> columns = new ObservableCollection<string>();

            // Each string serves three roles: the suffix of the caption lookup key, the source of
            // the header width match, and the Fields path of the data cell. A renamed entry must
            // still equal a property of the list's items.
            columns.Add("SerialCylinder");
            columns.Add("CylinderDescription");
            columns.Add("DirectCylinder");
            columns.Add("JobTime");
            columns.Add("JobUserFullName");
            columns.Add("JobTypeText");
            columns.Add("JobDevice");
            columns.Add("JobSenderReceiverID");

            var columnsCount = columns.Count;
            for (int i = 0; i < columnsCount; i++)
            {
                //Group header
                group = new TableGroup();

                //Fill head data
                TextBox txtHead = new TextBox();
                // Removes "JobUser", puts a space before each capital letter, then trims the
                // leading space. For example, JobUserFullName becomes FullName and then Full Name,
                // and SerialCylinder becomes Serial Cylinder.
                var dataRow = columns[i].Replace("JobUser", "");
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (char Char in dataRow)
                {
                    if (char.IsUpper(Char))
                        sb.Append(' ');
                    sb.Append(Char);
                }
                dataRow = sb.ToString().TrimStart();

                // The default header width is 90 points. Each later matching test overwrites the
                // earlier ones, so the last match wins.
                double WidthHead = 90;
                if (dataRow.Equals(FormVariablesContext.Specifications) ||dataRow.Equals( FormVariablesContext.JobType))
                {
                    WidthHead = 55;
                }
                if (dataRow.Equals(FormVariablesContext.Time))
                {
                    WidthHead = 35;
                }
                if (dataRow.Equals(FormVariablesContext.CompletedOn))
                {
                    WidthHead = 50;
                }
                if (dataRow.Equals(FormVariablesContext.CompletedBy))
                {
                    WidthHead = 65;
                }
                if (dataRow.Equals("JobTypeText"))
                {
                    WidthHead = 70;
                }


                // The caption key is FormVariablesContext.HeaderResult followed by the raw
                // property name, not the spaced text used to pick the width.
                txtHead.Value = ServiceLocator.Current.GetService<ILanguageManager>()[FormVariablesContext.HeaderResult + columns[i]];
                // Body column i is created here for SetCellContent(0, i, ...) in the second loop.
                this.table1.Body.Columns.Add(new TableBodyColumn());
                txtHead.Size = new SizeU(Telerik.Reporting.Drawing.Unit.Point(WidthHead), Telerik.Reporting.Drawing.Unit.Cm(0.5));
                txtHead.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9);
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
            // A Grouping with a null expression makes this a detail group, so the one body row
            // repeats for each record.
            group.Groupings.Add(new Grouping(null)); // Important
            this.table1.RowGroups.Add(group);

            for (int i = 0; i < columnsCount; i++)
            {
                string path = columns[i];
                TextBox txtData = new TextBox();
                // Data widths key on the raw name: DirectCylinder and JobTime are 55,
                // JobUserFullName is 35, JobDevice is 50, JobSenderReceiverID is 65, JobTypeText
                // is 70 and all others are 90. The last matching test wins.
                double WidthData = 90;
                if (path.Equals("DirectCylinder") || path.Equals("JobTime")) 
                {
                    WidthData = 55;
                }
                if (path.Equals("JobUserFullName"))
                {
                    WidthData = 35;
                }
                if (path.Equals("JobDevice"))
                {
                    WidthData = 50;
                }
                if (path.Equals("JobSenderReceiverID"))
                {
                    WidthData = 65;
                }
                if (path.Equals("JobTypeText"))
                {
                    WidthData = 70;
                }
                txtData.Size = new SizeU(Telerik.Reporting.Drawing.Unit.Point(WidthData), Telerik.Reporting.Drawing.Unit.Cm(1));
                // For example, the JobTime column gets =Fields.JobTime, which is read from each
                // item of the list.
                txtData.Value = @"=Fields." + path;
                // Data text is 10 pt, while the headers above are 9 pt.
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
            // Sets a 1.5 cm margin on the first side and 1 cm on the other three, as in the
            // cylinder access key report.
            this.report.PageSettings.Margins = new MarginsU(Telerik.Reporting.Drawing.Unit.Cm(1.5), Telerik.Reporting.Drawing.Unit.Cm(1), Telerik.Reporting.Drawing.Unit.Cm(1), Telerik.Reporting.Drawing.Unit.Cm(1));
        }



    }
}
