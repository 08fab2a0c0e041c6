/*
 * Builds the header area of a Telerik report about one person: a page header strip and a report
 * header block are created in code, filled with text boxes and a logo, and appended to a report
 * the caller supplies. Generate stores its inputs in fields, then CreateReportStyle adds a font
 * rule and runs the Create methods that make and position every item, and only after that do
 * pageHeaderSection1 and ReportHeader build the two sections from those fields. Captions come from
 * the language manager, obtained through the service locator. Some values are fixed strings
 * computed at generation time from ReportInformation and the Person, while values starting with
 * "=" are Telerik expressions bound to Fields.Person.TemporaryPerson and evaluated when the report
 * renders.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using Telerik.Reporting.Processing;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.ValueConverters.DateAndTime;
using ElvoTor.Utils.Persons;
using ElvoTor.DataModel;

namespace ElvoTor.Managers.Reports.ReportHeaders
{
    /// <summary>
    /// All state lives in instance fields that every private method reads and that each Generate
    /// call overwrites, so an instance can serve only one Generate call at a time.
    /// </summary>
    public class HandOutPersonInformationReportHeaderGenerator
    {
        private const string reportHeaderSection = "ReportHeaderSection";
        /// <summary>
        /// The report passed to Generate; it is changed in place and returned, and
        /// CreateReportStyle adds its style rule to this object's StyleSheet.
        /// </summary>
        private Telerik.Reporting.Report m_report;
        private Telerik.Reporting.ReportHeaderSection m_reportHeader;
        private Telerik.Reporting.PageHeaderSection m_pageHeader;
        /// <summary>
        /// Page header row of three boxes, each 6 cm wide, placed side by side at x = 0, 6 and 12
        /// cm by CreateCompanyInformation, so together they span 0 to 18 cm.
        /// </summary>
        private Telerik.Reporting.TextBox m_brisaniaHeader_text;
        private Telerik.Reporting.TextBox m_clientHeader_text;
        private Telerik.Reporting.TextBox m_projectHeader_text;
        /// <summary>
        /// Holds the header system number as fixed text, placed under the caption box
        /// m_systemNumberHeader_text.
        /// </summary>
        private Telerik.Reporting.TextBox m_systemNumber_header_text;
        private Telerik.Reporting.TextBox m_reportHandOutDateAndTime_header_text;
        /// <summary>
        /// Logo picture box at the top-left of the report header; its image comes from an
        /// expression rather than from embedded data.
        /// </summary>
        private Telerik.Reporting.PictureBox m_report_logo;
        private Telerik.Reporting.TextBox m_systemNumberHeader_text;
        private Telerik.Reporting.TextBox m_reportHandOutDateAndTimeHeader_text;
        private Telerik.Reporting.TextBox m_personCompleteNameHeader_text;
        private Telerik.Reporting.TextBox m_reportHandInDateAndTimeHeader_text;
        private Telerik.Reporting.TextBox m_reportDateAndTimeHeader_text;
        private Telerik.Reporting.TextBox m_toBeDoneDateHeader_text;
        private Telerik.Reporting.TextBox m_reportTitle_text;
        private Telerik.Reporting.TextBox m_reportDateAndTime;
        /// <summary>
        /// Copied from ReportInformation.ReportTitle in Generate and shown in the first page header
        /// box; it must be set before CreateReportStyle runs, because CreateCompanyInformation
        /// reads this field.
        /// </summary>
        private string m_reportTitle;
        private Telerik.Reporting.TextBox m_personCompleteName;
        private Telerik.Reporting.TextBox m_toBeDoneDate;
        /// <summary>
        /// Source of the title, both system-number texts, the project name and the to-be-done date.
        /// Generate dereferences it and several Create methods dereference its HeaderInformation,
        /// so neither may be null.
        /// </summary>
        private ReportInformation m_reportInformation;
        private Telerik.Reporting.TextBox m_reportHandInDateAndTime;
        private Telerik.Reporting.TextBox m_personSystemNumberHeader_text;
        private Telerik.Reporting.TextBox m_personSystemNumber;
        private Telerik.Reporting.TextBox m_reportPersonName;
        /// <summary>
        /// The person whose complete name CreateReportTitleInformation formats through PersonUtils
        /// into fixed text.
        /// </summary>
        private Person m_person;

        /// <summary>
        /// Does no setup; Generate assigns every field.
        /// </summary>
        public HandOutPersonInformationReportHeaderGenerator()
        {
        }

        /// <summary>
        /// Returns the same report object it received, now holding one more style rule, a page
        /// header section and a report header section. Calling it again on the same report adds all
        /// three again. reportInformation must not be null, because its ReportTitle is read
        /// straight away.
        /// </summary>
        public Telerik.Reporting.Report Generate(Telerik.Reporting.Report report, ReportInformation reportInformation, Person person)
        {
            m_report = report;
            m_reportInformation = reportInformation;
            // The title is copied into its own field before any items are created, because
            // CreateCompanyInformation reads m_reportTitle and not m_reportInformation.
            m_reportTitle = reportInformation.ReportTitle;
            m_person = person;

            // Must run before the section builders. It creates every text box and the logo, and
            // pageHeaderSection1 and ReportHeader only add whatever those fields hold at that
            // moment; if the order were swapped, those fields would still be null.
            CreateReportStyle();

            // PageHeader
            this.pageHeaderSection1();
            m_report.Items.Add(m_pageHeader);

            // ReportHeader
            ReportHeader();

            // The page header is added first and the report header second. Both go into the
            // report's Items collection alongside anything the caller already placed there.
            m_report.Items.Add(m_reportHeader);

            return m_report;
        }

        /// <summary>
        /// Creates a page header 1 cm tall with a solid 0.5 pt bottom border and adds the three
        /// boxes made by CreateCompanyInformation. Each box is 0.6 cm tall at y = 0, so the border
        /// line stays 0.4 cm below the text.
        /// </summary>
        private void pageHeaderSection1()
        {
            // pageHeaderSection1
            this.m_pageHeader = new Telerik.Reporting.PageHeaderSection();
            this.m_pageHeader.Height = Unit.Cm(1D);
            this.m_pageHeader.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.m_pageHeader.Style.BorderWidth.Bottom = Unit.Point(0.5D);
            this.m_pageHeader.Items.Add(this.m_brisaniaHeader_text);
            this.m_pageHeader.Items.Add(this.m_clientHeader_text);
            this.m_pageHeader.Items.Add(this.m_projectHeader_text);
        }

        /// <summary>
        /// Builds the 4 cm report header and adds the seventeen items made earlier. The layout is
        /// the logo at the left edge plus three columns at x = 4, 8.5 and 13.5 cm, each with a bold
        /// caption above a value, in rows at y = 0.5/1, 2/2.5 and 3.5/4 cm. The middle column has
        /// no third row.
        /// </summary>
        private void ReportHeader()
        {
            this.m_reportHeader = new Telerik.Reporting.ReportHeaderSection();
            this.m_reportHeader.Height = Unit.Cm(4D);
            this.m_reportHeader.Name = "ReportHeaderSection";
            this.m_reportHeader.Items.Add(this.m_personCompleteNameHeader_text);
            this.m_reportHeader.Items.Add(this.m_personCompleteName);
            this.m_reportHeader.Items.Add(this.m_reportDateAndTimeHeader_text);
            this.m_reportHeader.Items.Add(this.m_reportDateAndTime);
            this.m_reportHeader.Items.Add(this.m_report_logo);
            this.m_reportHeader.Items.Add(this.m_systemNumberHeader_text);
            this.m_reportHeader.Items.Add(this.m_systemNumber_header_text);
            this.m_reportHeader.Items.Add(this.m_reportHandOutDateAndTimeHeader_text);
            this.m_reportHeader.Items.Add(this.m_reportHandOutDateAndTime_header_text);
            this.m_reportHeader.Items.Add(this.m_reportHandInDateAndTimeHeader_text);
            this.m_reportHeader.Items.Add(this.m_reportHandInDateAndTime);
            this.m_reportHeader.Items.Add(this.m_personSystemNumberHeader_text);
            this.m_reportHeader.Items.Add(this.m_personSystemNumber);
            this.m_reportHeader.Items.Add(this.m_reportTitle_text);
            this.m_reportHeader.Items.Add(this.m_reportPersonName);
            this.m_reportHeader.Items.Add(this.m_toBeDoneDateHeader_text);
            this.m_reportHeader.Items.Add(this.m_toBeDoneDate);
        }

        /// <summary>
        /// Adds one style rule whose two type selectors match every TextBox and Table in the
        /// report, so the font applies without being set on each item. Besides the style, it also
        /// creates all header items through the calls below.
        /// </summary>
        private void CreateReportStyle()
        {
            Telerik.Reporting.Drawing.StyleRule styleRule1 = new Telerik.Reporting.Drawing.StyleRule();
            styleRule1.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.TextBox)),
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.Table))});
            styleRule1.Style.Font.Name = "Segoe UI";
            this.m_report.StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[] {
            styleRule1});

            // These calls only create and position items and do not depend on one another. Each
            // reads nothing but the fields set in Generate, so their order here does not matter.
            CreateCompanyInformation();
            CreatePersonInformation();
            CreateReportDateInformation();
            CreateCompanyLogo();
            CreateSystemNumberInformation();
            CreateHandOutAndHandInInformation();
            CreateReportTitleInformation();

        }

        /// <summary>
        /// Creates the three 11 pt page header boxes. The first shows the report title, the second
        /// a localized caption joined to the header system number, and the third a localized
        /// caption joined to the project name.
        /// </summary>
        private void CreateCompanyInformation()
        {
            m_brisaniaHeader_text = new Telerik.Reporting.TextBox();
            this.m_brisaniaHeader_text.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0D), Telerik.Reporting.Drawing.Unit.Cm(0.0D));
            this.m_brisaniaHeader_text.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(6), Unit.Cm(0.6D));
            this.m_brisaniaHeader_text.Style.Font.Size = Unit.Point(11);
            // Fixed text taken at generation time, not an expression, so it does not change per
            // data item.
            this.m_brisaniaHeader_text.Value = m_reportTitle;


            m_clientHeader_text = new Telerik.Reporting.TextBox();
            this.m_clientHeader_text.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(6D), Telerik.Reporting.Drawing.Unit.Cm(0.0D));
            this.m_clientHeader_text.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(6), Unit.Cm(0.6D));
            this.m_clientHeader_text.Style.Font.Size = Unit.Point(11);
            this.m_clientHeader_text.Value = GetCClientHeadertext();


            m_projectHeader_text = new Telerik.Reporting.TextBox();
            this.m_projectHeader_text.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(12D), Telerik.Reporting.Drawing.Unit.Cm(0.0D));
            this.m_projectHeader_text.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(6), Unit.Cm(0.6D));
            this.m_projectHeader_text.Style.Font.Size = Unit.Point(11);
            this.m_projectHeader_text.Value = GetProjectHeadertext();
        }

        /// <summary>
        /// The box is 3.7 by 3.2 cm at the section's top-left corner, leaving a 0.3 cm gap before
        /// the first text column at x = 4 cm. ScaleProportional fits the image inside that box
        /// without changing its aspect ratio.
        /// </summary>
        private void CreateCompanyLogo()
        {
            this.m_report_logo = new Telerik.Reporting.PictureBox();
            this.m_report_logo.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0D), Telerik.Reporting.Drawing.Unit.Cm(0.0D));
            this.m_report_logo.MimeType = "image/png";
            this.m_report_logo.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(3.7D), Telerik.Reporting.Drawing.Unit.Cm(3.2D));
            this.m_report_logo.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.ScaleProportional;
            // The leading "=" makes this an expression the report engine evaluates at render time,
            // instead of a fixed image assigned here.
            this.m_report_logo.Value = "=UserPicture(false)";
        }

        /// <summary>
        /// First column, first row. The caption sits at y = 0.5 cm and the value 0.5 cm below it;
        /// since each box is 0.6 cm tall, the caption spans 0.5–1.1 and the value 1–1.6, so they
        /// overlap by 0.1 cm while both are top aligned.
        /// </summary>
        private void CreatePersonInformation()
        {
            m_personCompleteNameHeader_text = new Telerik.Reporting.TextBox();
            this.m_personCompleteNameHeader_text.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(4D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.m_personCompleteNameHeader_text.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4D), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            // The caption is looked up once, here, through the language manager, so the report
            // holds the resulting string and not the key.
            this.m_personCompleteNameHeader_text.Value = ServiceLocator.Current.GetService<ILanguageManager>()["cFullName"];
            this.m_personCompleteNameHeader_text.Style.Font.Size = Unit.Point(10);
            this.m_personCompleteNameHeader_text.Style.Font.Bold = true;
            this.m_personCompleteNameHeader_text.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.m_personCompleteNameHeader_text.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;

            m_personCompleteName = new Telerik.Reporting.TextBox();
            this.m_personCompleteName.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(4D), Telerik.Reporting.Drawing.Unit.Cm(1D));
            this.m_personCompleteName.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4D), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            // Bound expression: the name is read from each data item's Person.TemporaryPerson at
            // render time. It therefore depends on the report's data source, not on the person
            // passed to Generate.
            this.m_personCompleteName.Value = "=Fields.Person.TemporaryPerson.FullTemporaryPersonName";
            this.m_personCompleteName.Style.Font.Size = Unit.Point(10);
            this.m_personCompleteName.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.m_personCompleteName.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
        }

        /// <summary>
        /// Middle column, first row. It is 5 cm wide, from 8.5 to 13.5 cm, so it ends exactly where
        /// the third column begins.
        /// </summary>
        private void CreateReportDateInformation()
        {
            m_reportDateAndTimeHeader_text = new Telerik.Reporting.TextBox();
            this.m_reportDateAndTimeHeader_text.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(8.5D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.m_reportDateAndTimeHeader_text.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            this.m_reportDateAndTimeHeader_text.Value = ServiceLocator.Current.GetService<ILanguageManager>()["cReportFilledDate"];
            this.m_reportDateAndTimeHeader_text.Style.Font.Size = Unit.Point(10);
            this.m_reportDateAndTimeHeader_text.Style.Font.Bold = true;
            this.m_reportDateAndTimeHeader_text.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.m_reportDateAndTimeHeader_text.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;

            m_reportDateAndTime = new Telerik.Reporting.TextBox();
            this.m_reportDateAndTime.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(8.5D), Telerik.Reporting.Drawing.Unit.Cm(1D));
            this.m_reportDateAndTime.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            // Evaluated from the data source at render time, like the name box to its left.
            this.m_reportDateAndTime.Value = "=Fields.Person.TemporaryPerson.ReportDateAndTime";
            this.m_reportDateAndTime.Style.Font.Size = Unit.Point(10);
            this.m_reportDateAndTime.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.m_reportDateAndTime.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
        }

        /// <summary>
        /// Third column, first row, from 13.5 to 18.5 cm; this is the rightmost edge of the report
        /// header layout.
        /// </summary>
        private void CreateSystemNumberInformation()
        {
            m_systemNumberHeader_text = new Telerik.Reporting.TextBox();
            this.m_systemNumberHeader_text.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.5D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.m_systemNumberHeader_text.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            this.m_systemNumberHeader_text.Value = ServiceLocator.Current.GetService<ILanguageManager>()["cSystemNumber"];
            this.m_systemNumberHeader_text.Style.Font.Size = Unit.Point(10);
            this.m_systemNumberHeader_text.Style.Font.Bold = true;
            this.m_systemNumberHeader_text.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.m_systemNumberHeader_text.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;

            m_systemNumber_header_text = new Telerik.Reporting.TextBox();
            this.m_systemNumber_header_text.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.5D), Telerik.Reporting.Drawing.Unit.Cm(1D));
            this.m_systemNumber_header_text.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            // The value is taken once here, when the report is generated, from the header
            // information's system number. It is not evaluated from the data source.
            this.m_systemNumber_header_text.Value = System.Convert.ToString(m_reportInformation.HeaderInformation.SystemNumber);
            this.m_systemNumber_header_text.Style.Font.Size = Unit.Point(10);
            this.m_systemNumber_header_text.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.m_systemNumber_header_text.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
        }

        /// <summary>
        /// Fills the second row, with captions at 2 cm and values at 2.5 cm, in all three columns.
        /// All three values are bound expressions on Fields.Person.TemporaryPerson, including a
        /// per-person system number that is separate from the header system number in the first
        /// row.
        /// </summary>
        private void CreateHandOutAndHandInInformation()
        {
            m_reportHandOutDateAndTimeHeader_text = new Telerik.Reporting.TextBox();
            this.m_reportHandOutDateAndTimeHeader_text.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(4D), Telerik.Reporting.Drawing.Unit.Cm(2D));
            this.m_reportHandOutDateAndTimeHeader_text.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4D), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            this.m_reportHandOutDateAndTimeHeader_text.Value = ServiceLocator.Current.GetService<ILanguageManager>()["cReportHandOutDateAndTime"];
            this.m_reportHandOutDateAndTimeHeader_text.Style.Font.Size = Unit.Point(10);
            this.m_reportHandOutDateAndTimeHeader_text.Style.Font.Bold = true;
            this.m_reportHandOutDateAndTimeHeader_text.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.m_reportHandOutDateAndTimeHeader_text.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;

            m_reportHandOutDateAndTime_header_text = new Telerik.Reporting.TextBox();
            this.m_reportHandOutDateAndTime_header_text.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(4D), Telerik.Reporting.Drawing.Unit.Cm(2.5D));
            this.m_reportHandOutDateAndTime_header_text.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4D), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            // Resolved per data item when the report renders; nothing is read from
            // ReportInformation for this value.
            this.m_reportHandOutDateAndTime_header_text.Value = "=Fields.Person.TemporaryPerson.ReportHandOutDateAndTime";
            this.m_reportHandOutDateAndTime_header_text.Style.Font.Size = Unit.Point(10);
            this.m_reportHandOutDateAndTime_header_text.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.m_reportHandOutDateAndTime_header_text.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;


            m_reportHandInDateAndTimeHeader_text = new Telerik.Reporting.TextBox();
            this.m_reportHandInDateAndTimeHeader_text.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(8.5D), Telerik.Reporting.Drawing.Unit.Cm(2D));
            this.m_reportHandInDateAndTimeHeader_text.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            this.m_reportHandInDateAndTimeHeader_text.Value = ServiceLocator.Current.GetService<ILanguageManager>()["cReportHandInDateAndTime"];
            this.m_reportHandInDateAndTimeHeader_text.Style.Font.Size = Unit.Point(10);
            this.m_reportHandInDateAndTimeHeader_text.Style.Font.Bold = true;
            this.m_reportHandInDateAndTimeHeader_text.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.m_reportHandInDateAndTimeHeader_text.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;

            m_reportHandInDateAndTime = new Telerik.Reporting.TextBox();
            this.m_reportHandInDateAndTime.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(8.5D), Telerik.Reporting.Drawing.Unit.Cm(2.5D));
            this.m_reportHandInDateAndTime.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            // The hand-in value here comes from the data source, whereas m_toBeDoneDate shows
            // HeaderInformation.ReportHandInDateAndTime as fixed text. The two therefore match
            // only when the data agrees with the header information.
            this.m_reportHandInDateAndTime.Value = "=Fields.Person.TemporaryPerson.ReportHandInDateAndTime";
            this.m_reportHandInDateAndTime.Style.Font.Size = Unit.Point(10);
            this.m_reportHandInDateAndTime.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.m_reportHandInDateAndTime.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;


            m_personSystemNumberHeader_text = new Telerik.Reporting.TextBox();
            this.m_personSystemNumberHeader_text.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.5D), Telerik.Reporting.Drawing.Unit.Cm(2D));
            this.m_personSystemNumberHeader_text.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            this.m_personSystemNumberHeader_text.Value = ServiceLocator.Current.GetService<ILanguageManager>()["cPersonSystemNumber"];
            this.m_personSystemNumberHeader_text.Style.Font.Size = Unit.Point(10);
            this.m_personSystemNumberHeader_text.Style.Font.Bold = true;
            this.m_personSystemNumberHeader_text.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.m_personSystemNumberHeader_text.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;

            m_personSystemNumber = new Telerik.Reporting.TextBox();
            this.m_personSystemNumber.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.5D), Telerik.Reporting.Drawing.Unit.Cm(2.5D));
            this.m_personSystemNumber.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            // Bound to the person's own system number, unlike the first-row value, which is the
            // fixed header system number.
            this.m_personSystemNumber.Value = "=Fields.Person.TemporaryPerson.SystemNumber";
            this.m_personSystemNumber.Style.Font.Size = Unit.Point(10);
            this.m_personSystemNumber.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.m_personSystemNumber.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
        }

        /// <summary>
        /// Fills the third row, with captions at 3.5 cm and values at 4 cm, in the first and third
        /// columns. These boxes are vertically centred, unlike the top-aligned boxes in the rows
        /// above, and both values are fixed text computed now.
        /// </summary>
        private void CreateReportTitleInformation()
        {
            m_reportTitle_text = new Telerik.Reporting.TextBox();
            this.m_reportTitle_text.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(4D), Telerik.Reporting.Drawing.Unit.Cm(3.5D));
            // At 6 cm wide the box runs from 4 to 10 cm, into the middle column's horizontal
            // range; this does not collide with anything because that column has no third-row
            // items.
            this.m_reportTitle_text.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6D), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            this.m_reportTitle_text.Value = ServiceLocator.Current.GetService<ILanguageManager>()["ReportTitleCodeInformation"];
            this.m_reportTitle_text.Style.Font.Size = Unit.Point(10);
            this.m_reportTitle_text.Style.Font.Bold = true;
            this.m_reportTitle_text.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.m_reportTitle_text.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;

            m_reportPersonName = new Telerik.Reporting.TextBox();
            this.m_reportPersonName.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(4D), Telerik.Reporting.Drawing.Unit.Cm(4D));
            this.m_reportPersonName.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            // Formatted by PersonUtils from the Person passed to Generate. The first-row name, by
            // contrast, is the bound FullTemporaryPersonName from the data source.
            this.m_reportPersonName.Value = new PersonUtils().GetPersonCompleteName(m_person);
            this.m_reportPersonName.Style.Font.Size = Unit.Point(10);
            this.m_reportPersonName.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.m_reportPersonName.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;


            m_toBeDoneDateHeader_text = new Telerik.Reporting.TextBox();
            this.m_toBeDoneDateHeader_text.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.5D), Telerik.Reporting.Drawing.Unit.Cm(3.5D));
            this.m_toBeDoneDateHeader_text.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5D), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            this.m_toBeDoneDateHeader_text.Value = ServiceLocator.Current.GetService<ILanguageManager>()["cToBeDoneDate"];
            this.m_toBeDoneDateHeader_text.Style.Font.Size = Unit.Point(10);
            this.m_toBeDoneDateHeader_text.Style.Font.Bold = true;
            this.m_toBeDoneDateHeader_text.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.m_toBeDoneDateHeader_text.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;

            m_toBeDoneDate = new Telerik.Reporting.TextBox();
            this.m_toBeDoneDate.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.5D), Telerik.Reporting.Drawing.Unit.Cm(4D));
            this.m_toBeDoneDate.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5D), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            // The header hand-in date is converted once by DateTimeToStringConverter, with null
            // for the three remaining arguments. The explicit (string) cast throws
            // InvalidCastException if the converter returns an object that is not a string.
            this.m_toBeDoneDate.Value = (string)new DateTimeToStringConverter().Convert(m_reportInformation.HeaderInformation.ReportHandInDateAndTime, null, null, null);
            this.m_toBeDoneDate.Style.Font.Size = Unit.Point(10);
            this.m_toBeDoneDate.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.m_toBeDoneDate.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
        }

        /// <summary>
        /// Text for the second page header box: a localized caption, a " | " separator, then the
        /// header system number. For example, caption "X" and system number 42 give "X | 42";
        /// string concatenation treats a null system number as empty, which gives "X | ".
        /// </summary>
        private string GetCClientHeadertext()
        {
            return ServiceLocator.Current.GetService<ILanguageManager>()["cCompanyBrisania"] + " | " + m_reportInformation.HeaderInformation.SystemNumber;
        }

        /// <summary>
        /// Same pattern with a different caption key and the header's project name; the result
        /// fills the third page header box at x = 12 cm.
        /// </summary>
        private string GetProjectHeadertext()
        {
            return ServiceLocator.Current.GetService<ILanguageManager>()["cCompanyClient"] + " | " + m_reportInformation.HeaderInformation.ProjectName;
        }
    }
}
