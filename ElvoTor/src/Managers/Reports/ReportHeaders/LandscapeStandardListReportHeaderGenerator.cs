/*
 * Adds a landscape page header and a report header to a Telerik report, using the title and header
 * data from a ReportInformation. Generate stores the report and the information in fields. The
 * style-sheet step then adds an Arial font rule and also builds every text box and the logo
 * picture box. The two section steps that follow only create their sections and place those
 * already built items. So the style-sheet step must run first, or the sections would receive null
 * items. Each Generate call overwrites all fields.
 */
using System;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ValueConverters.DateAndTime;
using ElvoTor.Managers.Languages.Interfaces;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace ElvoTor.Managers.Reports.ReportHeaders
{
    public class LandscapeStandardListReportHeaderGenerator
    {
        /// <summary>
        /// Assigned as the Name of the report header section.
        /// </summary>
        private const string _ReportHeaderSection = "ReportHeaderSection";

        private string _ReportTitle;
        private Report _CurrentReport;
        private ReportHeaderSection _ReportHeaderSection1;
        private PageHeaderSection _PageHeader;
        private TextBox _TextBox1;
        private TextBox _TextBox3;
        private TextBox _TextBox5;
        private PictureBox _PictureBox1;
        private TextBox _TextBox9;
        private TextBox _TextBox12;
        private TextBox _TextBox13;
        private TextBox _TextBox20;
        private ReportInformation _ReportInformation;

        public LandscapeStandardListReportHeaderGenerator()
        {
        }

        /// <summary>
        /// Changes the passed report in place and returns that same instance. reportInformation and
        /// its HeaderInformation must be non-null, since the text boxes read HeaderInformation
        /// directly. A null ReportTitle is only concatenated, so it shows as empty text.
        /// </summary>
        public Report Generate(Report report, ReportInformation reportInformation)
        {
            _CurrentReport = report;
            _ReportInformation = reportInformation;
            _ReportTitle = reportInformation.ReportTitle;
            // Must come before the two section steps, because it creates _TextBox1 and the report
            // header items they add.
            report_StyleSheetInitialize();
            page_header_PageHeaderSectionInitialize();
            _CurrentReport.Items.Add(_PageHeader);
            report_header_ReportHeaderSectionInitialize();
            _CurrentReport.Items.Add(_ReportHeaderSection1);
            return _CurrentReport;
        }

        private void page_header_PageHeaderSectionInitialize()
        {
            _PageHeader = new PageHeaderSection();
            _PageHeader.Height = Unit.Cm(1);
            // The page header holds only the one-line title built earlier; at 1 cm high it fits
            // the 0.6 cm tall box.
            _PageHeader.Items.AddRange(new ReportItemBase[] { _TextBox1 });
        }
        
        private void report_header_ReportHeaderSectionInitialize()
        {
            _ReportHeaderSection1 = new ReportHeaderSection();
            _ReportHeaderSection1.Height = Unit.Cm(3);
            _ReportHeaderSection1.Name = _ReportHeaderSection;
            // Bold labels sit at 0.5 cm and their values at 1 cm, in columns starting at 4, 12 and
            // 19 cm. The logo sits at the left at 0.7 cm. The lowest item, the logo, ends at 2.1
            // cm (0.2 + 1.9), inside the 3 cm height.
            _ReportHeaderSection1.Items.AddRange(new ReportItemBase[] { _TextBox9, _TextBox3, _TextBox20, _TextBox13, _PictureBox1, _TextBox12, _TextBox5 });
        }

        private void report_StyleSheetInitialize()
        {
            // The type selectors apply the Arial font to every TextBox and Table in the report,
            // including the ones added here.
            Telerik.Reporting.Drawing.StyleRule styleRule1 = new Telerik.Reporting.Drawing.StyleRule();
            styleRule1.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[]
            {
                new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.TextBox)),
                new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.Table))
            });
            styleRule1.Style.Font.Name = "Arial";
            _CurrentReport.StyleSheet.AddRange(new StyleRule[] { styleRule1});
            // These calls only create and fill fields; nothing is added to the report until the
            // section steps run.
            page_header_title_TextBoxInitialize();
            page_header_project_number_TextBoxInitialize();
            page_header_project_name_TextBoxInitialize();
            page_header_logo_PictureBoxInitialize();
            page_header_logo_TextBoxInitialize();
        }

        private void page_header_title_TextBoxInitialize()
        {
            _TextBox1 = new TextBox();
            _TextBox1.Location = new PointU(Unit.Cm(0), Unit.Cm(0));
            _TextBox1.Size = new SizeU(Unit.Cm(27), Unit.Cm(0.6));
            // For title "Costs", system number 42 and project name "Alpha", this reads "Costs |
            // <SystemNo label> 42 | <ProjectName label> Alpha". The 27 cm width matches the span
            // of the header columns, which end at 19 + 8 = 27 cm.
            _TextBox1.Value = _ReportTitle + " | " + ProjectNumberText() + " | " + ProjectNameText();
            _TextBox1.Style.Font.Size = Unit.Point(11);
            _TextBox1.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Dashed;
            _TextBox1.Style.BorderWidth.Bottom = Unit.Point(0.5);
        }
        
        private void page_header_project_number_TextBoxInitialize()
        {
            _TextBox9 = new TextBox();
            _TextBox9.Location = new PointU(Unit.Cm(4), Unit.Cm(0.5));
            _TextBox9.Size = new SizeU(Unit.Cm(6), Unit.Cm(0.6));
            // The label is looked up through the service locator when the header is built, so the
            // report holds the text of the language active at that moment.
            _TextBox9.Value = ServiceLocator.Current.GetService<ILanguageManager>()["General.SystemNo"];
            _TextBox9.Style.Font.Size = Unit.Point(10);
            _TextBox9.Style.Font.Bold = true;
            _TextBox9.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            _TextBox9.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            _TextBox9.CanGrow = false;

            _TextBox3 = new TextBox();
            _TextBox3.Location = new PointU(Unit.Cm(4), Unit.Cm(1));
            _TextBox3.Size = new SizeU(Unit.Cm(6), Unit.Cm(0.6));
            // This box always shows a literal dash; the actual system number appears only in the
            // page title line from ProjectNumberText.
            _TextBox3.Value = "-";
            _TextBox3.Style.Font.Size = Unit.Point(10);
            _TextBox3.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            _TextBox3.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            _TextBox3.CanGrow = false;
        }
        
        private void page_header_project_name_TextBoxInitialize()
        {
            _TextBox20 = new TextBox();
            _TextBox20.Location = new PointU(Unit.Cm(12), Unit.Cm(0.5));
            _TextBox20.Size = new SizeU(Unit.Cm(8), Unit.Cm(0.6));
            _TextBox20.Value = ServiceLocator.Current.GetService<ILanguageManager>()["General.ProjectName"];
            _TextBox20.Style.Font.Size = Unit.Point(10);
            _TextBox20.Style.Font.Bold = true;
            _TextBox20.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            _TextBox20.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            _TextBox20.CanGrow = false;

            _TextBox13 = new TextBox();
            _TextBox13.Location = new PointU(Unit.Cm(12), Unit.Cm(1));
            // Narrower than its 8 cm label; like the number box, it only shows a dash.
            _TextBox13.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
            _TextBox13.Value = "-";
            _TextBox13.Style.Font.Size = Unit.Point(10);
            _TextBox13.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            _TextBox13.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            _TextBox13.CanGrow = false;
        }

        private void page_header_logo_PictureBoxInitialize()
        {
            _PictureBox1 = new PictureBox();
            _PictureBox1.Location = new PointU(Unit.Cm(0.7), Unit.Cm(0.2));
            _PictureBox1.MimeType = "image/png";
            _PictureBox1.Size = new SizeU(Unit.Cm(2.2), Unit.Cm(1.9));
            _PictureBox1.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.ScaleProportional;
            // A Value starting with "=" is a Telerik expression evaluated at render time. It
            // resolves Resources/Company_Logo.png relative to the folder of the current report
            // document's source. ScaleProportional keeps the image's aspect ratio within the 2.2 ×
            // 1.9 cm box.
            _PictureBox1.Value =
                "=System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Telerik.Reporting.Processing.ReportProcessor.CurrentReportSource.ReportDocument.Source), \"Resources/Company_Logo.png\")";
        }
        
        /// <summary>
        /// Builds the report date label and value in the right-hand column at 19 cm.
        /// </summary>
        private void page_header_logo_TextBoxInitialize()
        {
            _TextBox12 = new TextBox();
            _TextBox12.Location = new PointU(Unit.Cm(19), Unit.Cm(0.5));
            _TextBox12.Size = new SizeU(Unit.Cm(8), Unit.Cm(0.6));
            _TextBox12.Value = ServiceLocator.Current.GetService<ILanguageManager>()["ExpenditurePlan.ReportDate"];
            _TextBox12.Style.Font.Size = Unit.Point(10);
            _TextBox12.Style.Font.Bold = true;
            _TextBox12.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            _TextBox12.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            _TextBox12.CanGrow = false;

            _TextBox5 = new TextBox();
            _TextBox5.Location = new PointU(Unit.Cm(19), Unit.Cm(1));
            _TextBox5.Size = new SizeU(Unit.Cm(8), Unit.Cm(0.6));
            // The converter receives only the date, with null for its other three arguments. Its
            // result is cast to string, so a non-string result throws InvalidCastException, while
            // null passes through as null.
            _TextBox5.Value = (string)new DateTimeToStringConverter().Convert(_ReportInformation.HeaderInformation.ReportDateAndTime, null, null, null);
            _TextBox5.Style.Font.Size = Unit.Point(10);
            _TextBox5.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            _TextBox5.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            _TextBox5.CanGrow = false;
        }

        /// <summary>
        /// Joins the localized label, a space and the system number. For number 42 this gives
        /// "&lt;SystemNo label&gt; 42". A null number leaves a trailing space.
        /// </summary>
        private string ProjectNumberText()
        {
            return ServiceLocator.Current.GetService<ILanguageManager>()["General.SystemNo"] + " " +
                   _ReportInformation.HeaderInformation.SystemNumber;
        }

        /// <summary>
        /// Built the same way as ProjectNumberText, but from the project name and the ProjectName
        /// label.
        /// </summary>
        private string ProjectNameText()
        {
            return ServiceLocator.Current.GetService<ILanguageManager>()["General.ProjectName"] + " " +
                   _ReportInformation.HeaderInformation.ProjectName;
        }
    }
}
