/*
 * Adds a page header and a report header to a Telerik report, filling them from a
 * ReportInformation object. Generate stores the report and the information in fields, then
 * DefineReportStyles adds a font style rule and creates every text box and the picture box. Only
 * after that are the two sections built, and the controls are added to them. That order matters
 * because the section builders read the control fields as they stand at that moment, so building a
 * section first would pass unset (null) fields. Localized labels are fetched from the language
 * manager through the service locator each time one is needed, while a few values are fixed text.
 */
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ValueConverters.DateAndTime;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace ElvoTor.Managers.Reports.ReportHeaders
{
    /// <summary>
    /// Holds the report, its data and every created control in fields, so the define methods and
    /// section builders talk only through this shared state, which is replaced on each Generate
    /// call.
    /// </summary>
    public class CKeyInformationReportHeaderGenerator
    {
        /// <summary>
        /// Name given to the report header section only; the page header section is left unnamed.
        /// </summary>
        private const string SectionName = "ReportHeaderSection";

        /// <summary>
        /// Copied from ReportInformation.ReportTitle in Generate and read by defineReportTitle, so
        /// it must be set before DefineReportStyles runs.
        /// </summary>
        private string reportTitle;
        private Report report;

        private ReportHeaderSection reportHeaderSection;
        private PageHeaderSection pageHeaderSection;

        /// <summary>
        /// Each control field below is created by one define method and placed into a section by
        /// defineHeaderSection or defineReportHeaderSection.
        /// </summary>
        private TextBox reportTitleValue;
        private TextBox systemNumberValue;
        private TextBox projectNameValue;
        private TextBox swVersionLabel;
        private TextBox softwareRevisionValue;
        private PictureBox pictureBoxCLIQ;
        private TextBox reportDateAndTime;
        private TextBox softwareLabel;
        private TextBox dateLabel;
        private TextBox reportDateAndTimeLabel;
        private TextBox projectInformationLabel;
        private TextBox projectFileNoLabel;
        private TextBox projectFileNo;
        private TextBox customerLabel;
        private TextBox customerValue;

        /// <summary>
        /// Source of the title, system number, project name and report time shown in the header.
        /// </summary>
        private ReportInformation reportInformation;

        public CKeyInformationReportHeaderGenerator()
        { }

        /// <summary>
        /// Mutates and returns the same report it was given. Each call appends another style rule
        /// and another pair of header sections, so calling it twice on one report would duplicate
        /// them.
        /// </summary>
        public Report Generate(Report report, ReportInformation reportInformation)
        {
            this.report = report;
            this.reportInformation = reportInformation;
            reportTitle = reportInformation.ReportTitle;
            // Must come before the section builders because it creates the controls those builders
            // add.
            DefineReportStyles();

            defineHeaderSection();
            report.Items.Add(pageHeaderSection);
            defineReportHeaderSection();
            report.Items.Add(reportHeaderSection);

            return this.report;
        }

        /// <summary>
        /// Builds a 1 cm tall page header with a dashed 0.5 pt bottom line. Its three 6 cm wide
        /// boxes start at x = 0, 6 and 12 cm, so title, system number and project name sit side by
        /// side across 18 cm.
        /// </summary>
        private void defineHeaderSection()
        {
            pageHeaderSection = new PageHeaderSection();
            pageHeaderSection.Height = Unit.Cm(1);
            pageHeaderSection.Style.BorderStyle.Bottom = BorderType.Dashed;
            pageHeaderSection.Style.BorderWidth.Bottom = Unit.Point(0.5);

            pageHeaderSection.Items.Add(reportTitleValue);
            pageHeaderSection.Items.Add(systemNumberValue);
            pageHeaderSection.Items.Add(projectNameValue);
        }

        /// <summary>
        /// Builds the 5 cm tall report header. Its lowest controls start at 3.75 cm and are 0.6 cm
        /// tall, ending at 4.35 cm, so everything fits inside the section height.
        /// </summary>
        private void defineReportHeaderSection()
        {
            reportHeaderSection = new ReportHeaderSection();
            reportHeaderSection.Height = Unit.Cm(5);
            reportHeaderSection.Name = SectionName;

            reportHeaderSection.Items.Add(softwareLabel);
            reportHeaderSection.Items.Add(swVersionLabel);
            reportHeaderSection.Items.Add(dateLabel);
            reportHeaderSection.Items.Add(softwareRevisionValue);
            reportHeaderSection.Items.Add(pictureBoxCLIQ);
            reportHeaderSection.Items.Add(reportDateAndTimeLabel);
            reportHeaderSection.Items.Add(reportDateAndTime);
            reportHeaderSection.Items.Add(projectInformationLabel);
            reportHeaderSection.Items.Add(projectFileNoLabel);
            reportHeaderSection.Items.Add(projectFileNo);
            reportHeaderSection.Items.Add(customerLabel);
            reportHeaderSection.Items.Add(customerValue);
        }

        /// <summary>
        /// The style rule matches every TextBox and Table in the whole report, not only in these
        /// headers, and sets just the font name; sizes and boldness are set per control below.
        /// </summary>
        private void DefineReportStyles()
        {
            StyleRule styleSelector = new StyleRule();
            styleSelector.Selectors.AddRange(new ISelector[] { new TypeSelector(typeof(TextBox)), new TypeSelector(typeof(Telerik.Reporting.Table)) });
            styleSelector.Style.Font.Name = "Times New Roman";
            this.report.StyleSheet.AddRange(new StyleRule[] {
                styleSelector});

            // Each call below only creates and configures one control (or a label and value pair);
            // none of them adds anything to a section.
            defineReportTitle();
            defineProjectName();
            defineSystemNumber();
            defineSoftwareLabel();
            defineSwVersionLabel();
            defineDateLabel();
            definePictureBox();
            defineSWVersion();
            defineReportDateTime();
            defineProjectLabel();
            defineSystemLabel();
            defineCustomerLabel();
            defineCustomerValue();
        }

        private void defineReportTitle()
        {
            reportTitleValue = new TextBox();
            reportTitleValue.Location = new PointU(Unit.Cm(0), Unit.Cm(0));
            reportTitleValue.Size = new SizeU(Unit.Cm(6), Unit.Cm(0.6));
            reportTitleValue.Style.Font.Size = Unit.Point(11);
            // Set as literal text, so the title is shown exactly as given in ReportInformation.
            reportTitleValue.Value = this.reportTitle;
        }

        private void defineProjectName()
        {
            projectNameValue = new TextBox();
            projectNameValue.Location = new PointU(Unit.Cm(12), Unit.Cm(0));
            projectNameValue.Size = new SizeU(Unit.Cm(6), Unit.Cm(0.6));
            projectNameValue.Style.Font.Size = Unit.Point(11);
            // Gets "label: name" text from reportProjectName, built once at definition time rather
            // than by a report expression.
            projectNameValue.Value = this.reportProjectName();
        }

        private void defineSystemNumber()
        {
            systemNumberValue = new TextBox();
            systemNumberValue.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(6), Telerik.Reporting.Drawing.Unit.Cm(0));
            systemNumberValue.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            systemNumberValue.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(11);
            systemNumberValue.Value = this.reportSystemNumber();
        }

        /// <summary>
        /// Report header layout uses three columns at x = 4, 8.5 and 13.5 cm, to the right of the
        /// picture box (0.7 to 2.9 cm). Bold labels sit on the 0.5 cm row and their values on the 1
        /// cm row below.
        /// </summary>
        private void defineSoftwareLabel()
        {
            softwareLabel = new TextBox();
            softwareLabel.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(4), Telerik.Reporting.Drawing.Unit.Cm(0.5));
            softwareLabel.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            // The language manager indexer is given a key string; the text it returns becomes the
            // box value.
            softwareLabel.Value = ServiceLocator.Current.GetService<ILanguageManager>()["software"];
            softwareLabel.Style.Font.Size = Unit.Point(10);
            softwareLabel.Style.Font.Bold = true;
            softwareLabel.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            softwareLabel.Style.TextAlign = HorizontalAlign.Left;
        }

        private void defineSwVersionLabel()
        {
            swVersionLabel = new TextBox();
            swVersionLabel.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(4), Telerik.Reporting.Drawing.Unit.Cm(1));
            swVersionLabel.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            // Fixed text, not looked up through the language manager like the other labels.
            swVersionLabel.Value = "SW Version";
            swVersionLabel.Style.Font.Size = Unit.Point(10);
            swVersionLabel.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            swVersionLabel.Style.TextAlign = HorizontalAlign.Left;
        }

        private void defineDateLabel()
        {
            dateLabel = new TextBox();
            dateLabel.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(8.5), Telerik.Reporting.Drawing.Unit.Cm(0.5));
            dateLabel.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            dateLabel.Value = ServiceLocator.Current.GetService<ILanguageManager>()["date"];
            dateLabel.Style.Font.Size = Unit.Point(10);
            dateLabel.Style.Font.Bold = true;
            dateLabel.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            dateLabel.Style.TextAlign = HorizontalAlign.Left;
        }

        /// <summary>
        /// Creates both the "created at" label and the time value, stacked in the 13.5 cm column.
        /// </summary>
        private void defineReportDateTime()
        {
            reportDateAndTimeLabel = new TextBox();
            reportDateAndTimeLabel.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.5), Telerik.Reporting.Drawing.Unit.Cm(0.5));
            reportDateAndTimeLabel.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            reportDateAndTimeLabel.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Report created at"];
            reportDateAndTimeLabel.Style.Font.Size = Unit.Point(10);
            reportDateAndTimeLabel.Style.Font.Bold = true;
            reportDateAndTimeLabel.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            reportDateAndTimeLabel.Style.TextAlign = HorizontalAlign.Left;

            reportDateAndTime = new TextBox();
            reportDateAndTime.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.5), Telerik.Reporting.Drawing.Unit.Cm(1));
            reportDateAndTime.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            // The converter is called with null for its target type, parameter and culture. The
            // result is cast with as, so any non-string result leaves Value null.
            reportDateAndTime.Value = new DateTimeToStringConverter().Convert(this.reportInformation.HeaderInformation.ReportDateAndTime, null, null, null) as string;
            reportDateAndTime.Style.Font.Size = Unit.Point(10);
            reportDateAndTime.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            reportDateAndTime.Style.TextAlign = HorizontalAlign.Left;
        }

        /// <summary>
        /// Heading row at 2.5 cm, larger at 12 pt, above the file number and customer rows.
        /// </summary>
        private void defineProjectLabel()
        {
            projectInformationLabel = new TextBox();
            projectInformationLabel.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.5), Telerik.Reporting.Drawing.Unit.Cm(2.5));
            projectInformationLabel.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            projectInformationLabel.Value = ServiceLocator.Current.GetService<ILanguageManager>()["project information"];
            projectInformationLabel.Style.Font.Size = Unit.Point(12);
            projectInformationLabel.Style.Font.Bold = true;
            projectInformationLabel.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            projectInformationLabel.Style.TextAlign = HorizontalAlign.Left;
        }

        /// <summary>
        /// Creates the project file number label at 3.25 cm and its value 0.5 cm below it, both in
        /// the 0.5 to 4.5 cm column.
        /// </summary>
        private void defineSystemLabel()
        {
            projectFileNoLabel = new TextBox();
            projectFileNoLabel.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.5), Telerik.Reporting.Drawing.Unit.Cm(3.25));
            projectFileNoLabel.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            projectFileNoLabel.Value = ServiceLocator.Current.GetService<ILanguageManager>()["project file no"];
            projectFileNoLabel.Style.Font.Size = Unit.Point(10);
            projectFileNoLabel.Style.Font.Bold = true;
            projectFileNoLabel.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            projectFileNoLabel.Style.TextAlign = HorizontalAlign.Left;

            projectFileNo = new TextBox();
            projectFileNo.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.5), Telerik.Reporting.Drawing.Unit.Cm(3.75));
            projectFileNo.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            // Fixed value written into every report, not taken from ReportInformation.
            projectFileNo.Value = "R15130011011A";
            projectFileNo.Style.Font.Size = Unit.Point(10);
            projectFileNo.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            projectFileNo.Style.TextAlign = HorizontalAlign.Left;
        }

        /// <summary>
        /// The customer column starts at 5.5 cm, leaving a 1 cm gap after the 4 cm wide file number
        /// column.
        /// </summary>
        private void defineCustomerLabel()
        {
            customerLabel = new TextBox();
            customerLabel.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(5.5), Telerik.Reporting.Drawing.Unit.Cm(3.25));
            customerLabel.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            customerLabel.Value = ServiceLocator.Current.GetService<ILanguageManager>()["customer"];
            customerLabel.Style.Font.Size = Unit.Point(10);
            customerLabel.Style.Font.Bold = true;
            customerLabel.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            customerLabel.Style.TextAlign = HorizontalAlign.Left;
        }

        private void defineCustomerValue()
        {
            customerValue = new TextBox();
            customerValue.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(5.5), Telerik.Reporting.Drawing.Unit.Cm(3.75));
            customerValue.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            // Fixed text, not taken from ReportInformation.
            customerValue.Value = "CLIQ Verifier Project";
            customerValue.Style.Font.Size = Unit.Point(10);
            customerValue.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            customerValue.Style.TextAlign = HorizontalAlign.Left;
        }

        /// <summary>
        /// Joins the localized label and the number with ": ". For example, a label "System" and a
        /// SystemNumber of 42 give "System: 42". String concatenation treats a null operand as
        /// empty, so a null number gives "System: ".
        /// </summary>
        private string reportSystemNumber()
        {
            return ServiceLocator.Current.GetService<ILanguageManager>()["systemId"] + ": " + reportInformation.HeaderInformation.SystemNumber;
        }

        /// <summary>
        /// Same pattern as reportSystemNumber, using the "projectName" key and
        /// HeaderInformation.ProjectName.
        /// </summary>
        private string reportProjectName()
        {
            return ServiceLocator.Current.GetService<ILanguageManager>()["projectName"] + ": " + reportInformation.HeaderInformation.ProjectName;
        }

        /// <summary>
        /// The picture box occupies 0.7 to 2.9 cm across and 0.2 to 2.1 cm down in the report
        /// header.
        /// </summary>
        private void definePictureBox()
        {
            pictureBoxCLIQ = new PictureBox();
            pictureBoxCLIQ.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.7), Telerik.Reporting.Drawing.Unit.Cm(0.2));
            pictureBoxCLIQ.MimeType = "image/png";
            pictureBoxCLIQ.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.2), Telerik.Reporting.Drawing.Unit.Cm(1.9));
            // Stretch fills the full 2.2 by 1.9 cm box whatever the image's own proportions.
            pictureBoxCLIQ.Sizing = ImageSizeMode.Stretch;
            // A Telerik expression evaluated at render time. This class does not add the cliqImage
            // parameter, so the report passed to Generate has to define it.
            pictureBoxCLIQ.Value = "=Parameters.cliqImage.Value";
        }

        /// <summary>
        /// Fills the value under the date label in the 8.5 cm column on the 1 cm row.
        /// </summary>
        private void defineSWVersion()
        {
            softwareRevisionValue = new TextBox();
            softwareRevisionValue.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(8.5), Telerik.Reporting.Drawing.Unit.Cm(1));
            softwareRevisionValue.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            // Fixed text written into every report.
            softwareRevisionValue.Value = "1006";
            softwareRevisionValue.Style.Font.Size = Unit.Point(10);
            softwareRevisionValue.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            softwareRevisionValue.Style.TextAlign = HorizontalAlign.Left;
        }
    }
}
