/*
 * Adds a page header and a report header to a Telerik report passed in, filling them with report
 * information, the signed-in user, the current time and one person's name, email and phone.
 * Generate stores its arguments in fields. CreateCommonStyles then registers a font rule and
 * builds every text box and the logo picture box. Only after that do CreatePageHeader and
 * CreateReportHeader create the two sections and place those already-built items in them. Labels
 * come from the language manager by numeric key; values come from the arguments, the program
 * context and the clock.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Utils.DependencyInjection;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace ElvoTor.Managers.Reports.ReportHeaders
{
    /// <summary>
    /// Defines a person information report header generator.
    /// </summary>
    public class PersonInformationReportHeaderGenerator
    {
        #region Private static members -------------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Fixed name given to the report header section, so the section has a known Name inside
        /// the report.
        /// </summary>
        private const string reportHeaderSectionName = "ReportHeaderSection";
        #endregion

        #region Private members --------------------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Title copied from the report information. It is read once by
        /// CreateCommonPageHeaderStyles for the first page header box, so it must be set before
        /// that method runs.
        /// </summary>
        private string ReportTitle;
        /// <summary>
        /// Report being extended. The style rule and both sections are added to it, and it is the
        /// object Generate returns.
        /// </summary>
        private Report report;
        private ReportHeaderSection ReportHeaderSection;
        private PageHeaderSection PageHeader;
        /// <summary>
        /// Two title boxes: ReportTitleTextBox goes to the page header and shows ReportTitle, while
        /// ReportTitleTextBox1 goes to the report header and shows language entry 178.
        /// </summary>
        private TextBox ReportTitleTextBox;
        private TextBox PageInformationTextBox;
        private TextBox ReportTitleTextBox1;
        private TextBox SystemNumberTextBox;
        private TextBox ReportDateTimeHeaderTextBox;

        private PictureBox Logo;
        private TextBox WatermarkDateTimeStaticHeaderTextBox;
        private TextBox WatermarkDateTimeHeaderTextBox;
        private TextBox WatermarkUserNameStaticHeaderTextBox;
        private TextBox WatermarkUserNameHeaderTextBox;

        private TextBox PersonInformationHeaderTextBox;
        private TextBox PersonStaticNameHeaderTextBox;
        private TextBox PersonNameHeaderTextBox;
        private TextBox PersonEmailStaticHeaderTextBox;
        private TextBox PersonPhoneNumberStaticHeaderTextBox;
        private TextBox PersonEmailHeaderTextBox;
        private TextBox PersonPhoneNumberHeaderTextBox;

        /// <summary>
        /// Arguments of the current Generate call, kept as fields because the builder methods take
        /// no parameters. Each call replaces them.
        /// </summary>
        private ReportInformation reportInformation_;
        private Person person_;
        #endregion

        /// <summary>
        /// Creates a new instance of a person information report header genenrator.
        /// </summary>
        public PersonInformationReportHeaderGenerator()
        {
        }

        /// <summary>
        /// Generates a person information report header.
        /// </summary>
        /// <param name="reportInformation"> Information about the report. </param>
        /// <param name="person"> Information about the person. </param>
        /// <returns> The header for the specified report. </returns>
        public Telerik.Reporting.Report Generate(Telerik.Reporting.Report report, ReportInformation reportInformation, Person person)
        {
            // Storing the arguments first is required, because every builder reads these fields. A
            // null reportInformation throws on the next line, before anything is added to the
            // report. A null person only fails later, while the person boxes are filled, after the
            // style rule has already been added.
            this.report = report;
            reportInformation_ = reportInformation;
            ReportTitle = reportInformation.ReportTitle;
            person_ = person;

            // Must run before both section builders, because it creates the text boxes and logo
            // they place. Calling those builders first would add null items to the sections.
            CreateCommonStyles();
            CreatePageHeader();

            // The page header is attached before the report header section is created. The two
            // sections do not depend on each other, so only the box-building step above has to
            // come first.
            this.report.Items.Add(PageHeader);

            CreateReportHeader();
            this.report.Items.Add(ReportHeaderSection);

            return this.report;
        }

        #region Private pages ---------------------------------------------------------------------------------------------------------------------------
        private void CreatePageHeader()
        {
            // A 1 cm band with a dashed 0.5 pt bottom line, which Telerik repeats on each page.
            PageHeader = new PageHeaderSection();
            PageHeader.Height = Unit.Cm(1);
            PageHeader.Style.BorderStyle.Bottom = BorderType.Dashed;
            PageHeader.Style.BorderWidth.Bottom = Unit.Point(0.5);

            // Three 6 cm boxes side by side at x = 0, 6 and 12 cm, together 18 cm wide. They show
            // the title, the GetPageInformation text and the GetSystemInformation text.
            PageHeader.Items.Add(ReportTitleTextBox);
            PageHeader.Items.Add(PageInformationTextBox);
            PageHeader.Items.Add(SystemNumberTextBox);
        }

        private void CreateReportHeader()
        {
            // A 4 cm band with three rows. Labels at y = 0.5 cm sit over values at 1 cm for
            // generation time, user and report date. A heading sits at 2.5 cm. Labels at 3.25 cm
            // sit over values at 3.75 cm for name, email and phone.
            ReportHeaderSection = new ReportHeaderSection();
            ReportHeaderSection.Height = Unit.Cm(4);
            ReportHeaderSection.Name = reportHeaderSectionName;

            // Each item carries its own Location, so the order of these Add calls does not change
            // where anything is drawn.
            ReportHeaderSection.Items.Add(WatermarkDateTimeStaticHeaderTextBox);
            ReportHeaderSection.Items.Add(WatermarkDateTimeHeaderTextBox);
            ReportHeaderSection.Items.Add(WatermarkUserNameStaticHeaderTextBox);
            ReportHeaderSection.Items.Add(WatermarkUserNameHeaderTextBox);
            ReportHeaderSection.Items.Add(Logo);
            ReportHeaderSection.Items.Add(ReportTitleTextBox1);
            ReportHeaderSection.Items.Add(ReportDateTimeHeaderTextBox);

            ReportHeaderSection.Items.Add(PersonInformationHeaderTextBox);
            ReportHeaderSection.Items.Add(PersonStaticNameHeaderTextBox);
            ReportHeaderSection.Items.Add(PersonNameHeaderTextBox);

            ReportHeaderSection.Items.Add(PersonEmailStaticHeaderTextBox);
            ReportHeaderSection.Items.Add(PersonEmailHeaderTextBox);
            ReportHeaderSection.Items.Add(PersonPhoneNumberStaticHeaderTextBox);
            ReportHeaderSection.Items.Add(PersonPhoneNumberHeaderTextBox);
        }
        #endregion

        #region Private methods -------------------------------------------------------------------------------------------------------------------------
        private void CreateCommonStyles()
        {
            // One rule that selects both TextBox and Table items sets Calibri for the whole
            // report; sizes and bold are set per box below. Each Generate call on the same report
            // object adds another such rule to its style sheet.
            StyleRule styleRule = new StyleRule();
            styleRule.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[]
            {
                new TypeSelector(typeof(TextBox)),
                new TypeSelector(typeof(Table))
            });
            styleRule.Style.Font.Name = "Calibri";
            this.report.StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[]
            {
                styleRule
            });

            // Page header boxes are built first. The report header boxes then read
            // reportInformation_ and person_, so both must already be stored.
            CreateCommonPageHeaderStyles();
            CreateCommonReportHeaderStyles();
        }

        private void CreateCommonPageHeaderStyles()
        {
            ReportTitleTextBox = new TextBox();
            ReportTitleTextBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0), Unit.Cm(0));
            ReportTitleTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(6), Unit.Cm(0.6));
            ReportTitleTextBox.Style.Font.Size = Unit.Point(11);
            // The title is copied into the box here, so changing ReportTitle afterwards does not
            // update it.
            ReportTitleTextBox.Value = ReportTitle;

            PageInformationTextBox = new TextBox();
            PageInformationTextBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(6), Unit.Cm(0));
            PageInformationTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(6), Unit.Cm(0.6));
            PageInformationTextBox.Style.Font.Size = Unit.Point(11);
            // Shows the GetPageInformation text, which is language entry 175, a colon and the
            // system number. The box at 12 cm shows the project name from GetSystemInformation.
            PageInformationTextBox.Value = GetPageInformation();

            SystemNumberTextBox = new TextBox();
            SystemNumberTextBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(12), Unit.Cm(0));
            SystemNumberTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(6), Unit.Cm(0.6));
            SystemNumberTextBox.Style.Font.Size = Unit.Point(11);
            SystemNumberTextBox.Value = GetSystemInformation();
        }

        private void CreateCommonReportHeaderStyles()
        {
            // Bold label over the generation time. Both sit in a 4 cm column from x = 4 cm, just
            // right of the logo, which ends at 2.9 cm.
            WatermarkDateTimeStaticHeaderTextBox = new TextBox();
            WatermarkDateTimeStaticHeaderTextBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(4), Unit.Cm(0.5));
            WatermarkDateTimeStaticHeaderTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(4), Unit.Cm(0.6));
            // The language manager is resolved through the service locator on every lookup. Entry
            // 77 supplies this label as given.
            WatermarkDateTimeStaticHeaderTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()[77];
            WatermarkDateTimeStaticHeaderTextBox.Style.Font.Size = Unit.Point(10);
            WatermarkDateTimeStaticHeaderTextBox.Style.Font.Bold = true;
            WatermarkDateTimeStaticHeaderTextBox.Style.VerticalAlign = VerticalAlign.Top;
            WatermarkDateTimeStaticHeaderTextBox.Style.TextAlign = HorizontalAlign.Left;


            WatermarkDateTimeHeaderTextBox = new TextBox();
            WatermarkDateTimeHeaderTextBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(4), Unit.Cm(1));
            WatermarkDateTimeHeaderTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(4), Unit.Cm(0.6));
            // Time of generation, not the report's own date. DateTime.Now is turned into text
            // once, so the header shows when Generate ran even if the report is rendered later.
            // The converter receives null for its other three arguments.
            WatermarkDateTimeHeaderTextBox.Value = (string)new ElvoTor.ValueConverters.DateAndTime.DateTimeToStringConverter().Convert(System.DateTime.Now, null, null, null);
            WatermarkDateTimeHeaderTextBox.Style.Font.Size = Unit.Point(10);
            WatermarkDateTimeHeaderTextBox.Style.VerticalAlign = VerticalAlign.Top;
            WatermarkDateTimeHeaderTextBox.Style.TextAlign = HorizontalAlign.Left;


            // Second column, from x = 8.5 to 13.5 cm, leaving a 0.5 cm gap after the time column,
            // which ends at 8 cm.
            WatermarkUserNameStaticHeaderTextBox = new TextBox();
            WatermarkUserNameStaticHeaderTextBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(8.5), Unit.Cm(0.5));
            WatermarkUserNameStaticHeaderTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(5), Unit.Cm(0.6));
            WatermarkUserNameStaticHeaderTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()[175];
            WatermarkUserNameStaticHeaderTextBox.Style.Font.Size = Unit.Point(10);
            WatermarkUserNameStaticHeaderTextBox.Style.Font.Bold = true;
            WatermarkUserNameStaticHeaderTextBox.Style.VerticalAlign = VerticalAlign.Top;
            WatermarkUserNameStaticHeaderTextBox.Style.TextAlign = HorizontalAlign.Left;

            WatermarkUserNameHeaderTextBox = new TextBox();
            WatermarkUserNameHeaderTextBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(8.5), Unit.Cm(1));
            WatermarkUserNameHeaderTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(5), Unit.Cm(0.6));
            // Name of the authenticated user, read from the program context at generation time.
            // This member chain needs an authenticated user to be set, or it throws.
            WatermarkUserNameHeaderTextBox.Value = ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedUser.Name;
            WatermarkUserNameHeaderTextBox.Style.Font.Size = Unit.Point(10);
            WatermarkUserNameHeaderTextBox.Style.VerticalAlign = VerticalAlign.Top;
            WatermarkUserNameHeaderTextBox.Style.TextAlign = HorizontalAlign.Left;


            // Logo at the top left, 2.2 by 1.9 cm, so it spans y = 0.2 to 2.1 cm and stays above
            // the person heading at 2.5 cm.
            Logo = new PictureBox();
            Logo.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0.7), Unit.Cm(0.2));
            Logo.MimeType = "image/jpeg";
            Logo.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(2.2), Unit.Cm(1.9));
            Logo.Sizing = ImageSizeMode.ScaleProportional;
            // A Telerik expression rather than image data. The picture is taken from the
            // CompanyLogo field of the report's data source at render time, read as JPEG and
            // scaled proportionally to fit the box.
            Logo.Value = ("=Fields.CompanyLogo");

            ReportTitleTextBox1 = new TextBox();
            // Third column, starting at x = 13.5 cm. Its bold label from entry 178 sits over the
            // report date.
            ReportTitleTextBox1.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(13.5), Unit.Cm(0.5));
            ReportTitleTextBox1.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(5), Unit.Cm(0.6));
            ReportTitleTextBox1.Value = ServiceLocator.Current.GetService<ILanguageManager>()[178];
            ReportTitleTextBox1.Style.Font.Size = Unit.Point(10);
            ReportTitleTextBox1.Style.Font.Bold = true;
            ReportTitleTextBox1.Style.VerticalAlign = VerticalAlign.Top;
            ReportTitleTextBox1.Style.TextAlign = HorizontalAlign.Left;

            ReportDateTimeHeaderTextBox = new TextBox();
            ReportDateTimeHeaderTextBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(13.5), Unit.Cm(1));
            ReportDateTimeHeaderTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(5), Unit.Cm(0.6));
            // Unlike the time column, this is the report date carried in the header information,
            // formatted by the same converter.
            ReportDateTimeHeaderTextBox.Value = (string)new ElvoTor.ValueConverters.DateAndTime.DateTimeToStringConverter().Convert(reportInformation_.HeaderInformation.ReportDateAndTime, null, null, null);
            ReportDateTimeHeaderTextBox.Style.Font.Size = Unit.Point(10);
            ReportDateTimeHeaderTextBox.Style.VerticalAlign = VerticalAlign.Top;
            ReportDateTimeHeaderTextBox.Style.TextAlign = HorizontalAlign.Left;

            // Heading for the person block, in 12 pt bold, one size above the other report header
            // text.
            PersonInformationHeaderTextBox = new TextBox();
            PersonInformationHeaderTextBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0.5), Unit.Cm(2.5));
            PersonInformationHeaderTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(5), Unit.Cm(0.6));
            PersonInformationHeaderTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()[305];
            PersonInformationHeaderTextBox.Style.Font.Size = Unit.Point(12);
            PersonInformationHeaderTextBox.Style.Font.Bold = true;
            PersonInformationHeaderTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            PersonInformationHeaderTextBox.Style.TextAlign = HorizontalAlign.Left;

            PersonStaticNameHeaderTextBox = new TextBox();
            PersonStaticNameHeaderTextBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0.5), Unit.Cm(3.25));
            PersonStaticNameHeaderTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(6), Unit.Cm(0.6));
            PersonStaticNameHeaderTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()[298];
            PersonStaticNameHeaderTextBox.Style.Font.Size = Unit.Point(10);
            PersonStaticNameHeaderTextBox.Style.Font.Bold = true;
            PersonStaticNameHeaderTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            PersonStaticNameHeaderTextBox.Style.TextAlign = HorizontalAlign.Left;

            PersonNameHeaderTextBox = new TextBox();
            PersonNameHeaderTextBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0.5), Unit.Cm(3.75));
            PersonNameHeaderTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(6), Unit.Cm(0.6));
            // The full name is built by PersonUtils from the whole person; email and phone below
            // are copied directly from their properties.
            PersonNameHeaderTextBox.Value = new ElvoTor.Utils.Persons.PersonUtils().GetPersonCompleteName(person_);
            PersonNameHeaderTextBox.Style.Font.Size = Unit.Point(10);
            PersonNameHeaderTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            PersonNameHeaderTextBox.Style.TextAlign = HorizontalAlign.Left;

            PersonEmailStaticHeaderTextBox = new TextBox();
            // The email column starts at 7 cm, 0.5 cm after the name column, which ends at 6.5 cm.
            PersonEmailStaticHeaderTextBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(7), Unit.Cm(3.25));
            PersonEmailStaticHeaderTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(7), Unit.Cm(0.6));
            PersonEmailStaticHeaderTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()[177];
            PersonEmailStaticHeaderTextBox.Style.Font.Size = Unit.Point(10);
            PersonEmailStaticHeaderTextBox.Style.Font.Bold = true;
            PersonEmailStaticHeaderTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            PersonEmailStaticHeaderTextBox.Style.TextAlign = HorizontalAlign.Left;


            PersonEmailHeaderTextBox = new TextBox();
            PersonEmailHeaderTextBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(7), Unit.Cm(3.75));
            PersonEmailHeaderTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(7), Unit.Cm(0.6));
            // Email copied as stored, with no formatting. A null person throws here if it has not
            // already failed in the name lookup above.
            PersonEmailHeaderTextBox.Value = person_.Email;
            PersonEmailHeaderTextBox.Style.Font.Size = Unit.Point(10);
            PersonEmailHeaderTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            PersonEmailHeaderTextBox.Style.TextAlign = HorizontalAlign.Left;

            PersonPhoneNumberStaticHeaderTextBox = new TextBox();
            PersonPhoneNumberStaticHeaderTextBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(13), Unit.Cm(3.25));
            PersonPhoneNumberStaticHeaderTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(5), Unit.Cm(0.6));
            PersonPhoneNumberStaticHeaderTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()[179];
            PersonPhoneNumberStaticHeaderTextBox.Style.Font.Size = Unit.Point(10);
            PersonPhoneNumberStaticHeaderTextBox.Style.Font.Bold = true;
            PersonPhoneNumberStaticHeaderTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            PersonPhoneNumberStaticHeaderTextBox.Style.TextAlign = HorizontalAlign.Left;

            PersonPhoneNumberHeaderTextBox = new TextBox();
            PersonPhoneNumberHeaderTextBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(13), Unit.Cm(3.75));
            PersonPhoneNumberHeaderTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(5), Unit.Cm(0.6));
            // Phone copied as stored, in the same way as the email.
            PersonPhoneNumberHeaderTextBox.Value = person_.Phone;
            PersonPhoneNumberHeaderTextBox.Style.Font.Size = Unit.Point(10);
            PersonPhoneNumberHeaderTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            PersonPhoneNumberHeaderTextBox.Style.TextAlign = HorizontalAlign.Left;
        }

        private string GetPageInformation()
        {
            // Joins language entry 175, a colon and a space, and the system number. For example,
            // entry text "Label" and system number 42 give "Label: 42". Entry 175 also labels the
            // user name column in the report header.
            return ServiceLocator.Current.GetService<ILanguageManager>()[175] + ": " + reportInformation_.HeaderInformation.SystemNumber;
        }

        private string GetSystemInformation()
        {
            // Same pattern with language entry 176 and the project name. For example, "Label" and
            // "Alpha" give "Label: Alpha".
            return ServiceLocator.Current.GetService<ILanguageManager>()[176] + ": " + reportInformation_.HeaderInformation.ProjectName;
        }
        #endregion
    }
}
