/*
 * Builds the page header and the report header of a landscape person-information report onto a
 * Telerik report that the caller supplies. Generate stores the report, the report information and
 * the person in fields. SetStyleSheets then adds an Arial style rule and calls one setter per
 * header item; each setter creates a text box or picture box and fills it from a localized label,
 * the header information or the person. GeneratePageHeader and GenerateReportHeader place those
 * prebuilt items into new sections, which Generate appends to the report. The steps share state
 * only through instance fields, so the call order in Generate has to stay as it is.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using ElvoTor.ValueConverters.DateAndTime;
using System;
using System.Collections.Generic;
using System.Text;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace ElvoTor.Managers.Reports.ReportHeaders
{
    /// <summary>
    /// Every Generate call overwrites all fields, so one instance serves one call at a time; two
    /// overlapping calls on the same instance would mix their items and data.
    /// </summary>
    public class LandscapePersonInformationReportHeaderGenerator
    {
        private const string REPORT_HEADER_SECTION = "ReportHeaderSection";

        private string reportTitle;
        private Report report;
        private ReportHeaderSection reportHeaderSection;
        private PageHeaderSection pageHeaderSection;
        /// <summary>
        /// The item fields stay null until their setter runs inside SetStyleSheets. The two section
        /// builders only read them.
        /// </summary>
        private TextBox reportTitleTextBox;
        private TextBox projectTextBox;
        private TextBox systemTextBox;
        private TextBox systemNumberTitleTextBox;
        private TextBox systemNumberTextBox;
        private PictureBox pictureBox;
        private TextBox panelTextBox;
        private TextBox signalTextBox;
        private TextBox subSystemTextBox;
        private TextBox countryTextBox;
        private TextBox cubicleTextBox;
        private TextBox boardTextBox;
        private TextBox dateTextBox;
        private TextBox deviceTextBox;
        private TextBox nameTextBox;

        /// <summary>
        /// Kept so the setters can read HeaderInformation (report date, system number, project
        /// name) without taking parameters.
        /// </summary>
        private ReportInformation reportInformation;

        /// <summary>
        /// Read by the name, company and phone setters; a null person makes the company and phone
        /// setters throw a NullReferenceException.
        /// </summary>
        private Person person;

        public LandscapePersonInformationReportHeaderGenerator()
        {

        }

        /// <summary>
        /// Changes the given report in place and returns that same instance. reportInformation must
        /// not be null, because its ReportTitle is read at once. Calling it twice on one report
        /// adds a second style rule and a second pair of sections.
        /// </summary>
        public Report Generate(Report report, ReportInformation reportInformation, Person person)
        {
            this.report = report;
            this.reportInformation = reportInformation;
            this.reportTitle = reportInformation.ReportTitle;
            this.person = person;

            // Must run before both section builders, because it is where every text box and the
            // picture box are created; the sections would otherwise receive null items. It also
            // relies on the fields set just above.
            SetStyleSheets();

            GeneratePageHeader();

            report.Items.Add(pageHeaderSection);

            GenerateReportHeader();

            report.Items.Add(reportHeaderSection);

            return this.report;
        }

        private void GeneratePageHeader()
        {
            pageHeaderSection = new PageHeaderSection();
            // One centimetre leaves room for the 0.6 cm title row and its bottom border.
            pageHeaderSection.Height = Unit.Cm(1);
            pageHeaderSection.Items.Add(reportTitleTextBox);
        }

        private void GenerateReportHeader()
        {
            reportHeaderSection = new ReportHeaderSection();
            // The header uses a column grid measured from the left edge: logo at 0.7 cm, project
            // and system text at 4 cm, system number at 10 cm, date at 18 cm. Person fields sit at
            // 0.5, 10 and 18 cm.
            reportHeaderSection.Height = Unit.Cm(4);
            reportHeaderSection.Name = REPORT_HEADER_SECTION;
            reportHeaderSection.Items.Add(projectTextBox);
            reportHeaderSection.Items.Add(systemTextBox);
            reportHeaderSection.Items.Add(systemNumberTitleTextBox);
            reportHeaderSection.Items.Add(systemNumberTextBox);
            reportHeaderSection.Items.Add(pictureBox);
            reportHeaderSection.Items.Add(dateTextBox);
            reportHeaderSection.Items.Add(deviceTextBox);
            reportHeaderSection.Items.Add(panelTextBox);
            reportHeaderSection.Items.Add(signalTextBox);
            reportHeaderSection.Items.Add(nameTextBox);
            reportHeaderSection.Items.Add(subSystemTextBox);
            reportHeaderSection.Items.Add(countryTextBox);
            reportHeaderSection.Items.Add(cubicleTextBox);
            reportHeaderSection.Items.Add(boardTextBox);
        }

        private void SetStyleSheets()
        {
            // A type selector matches every TextBox and Table in the report, not only those in the
            // header, so the whole report switches to Arial.
            StyleRule styleRule = new StyleRule();
            styleRule.Selectors.AddRange(new ISelector[]
            {
                   new Telerik.Reporting.Drawing.TypeSelector(typeof(TextBox)),
                   new Telerik.Reporting.Drawing.TypeSelector(typeof(Table))
            });
            styleRule.Style.Font.Name = "Arial";

            report.StyleSheet.AddRange(new StyleRule[] { styleRule });

            // The setters read only the fields Generate filled and never each other's items, so
            // their order among themselves does not change the result.
            SetReportTitleTextBoxProperties();
            SetProjectTextBoxProperties();
            SetSystemTextBoxProperties();
            SetSystemNumberTitleTextBoxProperties();
            SetSystemNumberTextBoxProperties();
            SetPictureBoxProperties();
            SetdateTextBoxProperties();
            SetDeviceTypeTextBoxProperties();
            SetReportDetailsHeaderTextBoxProperties();
            SetPersonNameTextBoxProperties();
            SetPersonNameItemTextBoxProperties();
            SetPersonCompanyTextBoxProperties();
            SetPersonCompanyItemTextBoxProperties();
            SetPersonPhoneNumberTextBoxProperties();
            SetPersonPhoneNumberItemTextBoxProperties();
        }

        private void SetReportTitleTextBoxProperties()
        {
            reportTitleTextBox = new TextBox();
            reportTitleTextBox.Location = new PointU(Unit.Cm(0), Unit.Cm(0));
            // 27 cm spans the printable width of the landscape page, so the bottom border draws a
            // rule across the page.
            reportTitleTextBox.Size = new SizeU(Unit.Cm(27), Unit.Cm(0.6));

            // For example, a ReportTitle of "Persons", system number 12 and project name "Alpha"
            // give "Persons - <system label> 12 - <project label> Alpha", where the labels come
            // from the language manager.
            reportTitleTextBox.Value = this.reportTitle + " - " + GetSystemNumberText() + " - " + GetProjectText();

            reportTitleTextBox.Style.Font.Size = Unit.Point(11);
            reportTitleTextBox.Style.BorderStyle.Bottom = BorderType.Solid;
            reportTitleTextBox.Style.BorderWidth.Bottom = Unit.Point(0.5);
        }

        private void SetProjectTextBoxProperties()
        {
            projectTextBox = new TextBox();
            // Labels sit at 0.5 cm and their values one row lower at 1 cm; the 0.6 cm height makes
            // the two rows overlap by 0.1 cm.
            projectTextBox.Location = new PointU(Unit.Cm(4), Unit.Cm(0.5));
            projectTextBox.Size = new SizeU(Unit.Cm(6), Unit.Cm(0.6));

            projectTextBox.Value = ServiceLocator.Current.GetService<Languages.Interfaces.ILanguageManager>()["GENERIC_PROJECT_TITLE"];

            projectTextBox.Style.Font.Size = Unit.Point(10);
            projectTextBox.Style.Font.Bold = true;
            projectTextBox.Style.VerticalAlign = VerticalAlign.Top;
            projectTextBox.Style.TextAlign = HorizontalAlign.Left;
        }

        private void SetSystemTextBoxProperties()
        {
            systemTextBox = new TextBox();
            systemTextBox.Location = new PointU(Unit.Cm(4), Unit.Cm(1));
            systemTextBox.Size = new SizeU(Unit.Cm(6), Unit.Cm(0.6));

            systemTextBox.Value = "";

            systemTextBox.Style.Font.Size = Unit.Point(10);
            systemTextBox.Style.VerticalAlign = VerticalAlign.Top;
            systemTextBox.Style.TextAlign = HorizontalAlign.Left;
        }

        private void SetSystemNumberTitleTextBoxProperties()
        {
            systemNumberTitleTextBox = new TextBox();
            systemNumberTitleTextBox.Location = new PointU(Unit.Cm(10), Unit.Cm(0.5));
            systemNumberTitleTextBox.Size = new SizeU(Unit.Cm(8), Unit.Cm(0.6));

            systemNumberTitleTextBox.Value = ServiceLocator.Current.GetService<Languages.Interfaces.ILanguageManager>()["GENERIC_SYSTEM_TITLE"];

            systemNumberTitleTextBox.Style.Font.Size = Unit.Point(10);
            systemNumberTitleTextBox.Style.Font.Bold = true;
            systemNumberTitleTextBox.Style.VerticalAlign = VerticalAlign.Top;
            systemNumberTitleTextBox.Style.TextAlign = HorizontalAlign.Left;
        }

        private void SetSystemNumberTextBoxProperties()
        {
            systemNumberTextBox = new TextBox();
            systemNumberTextBox.Location = new PointU(Unit.Cm(10), Unit.Cm(1));
            systemNumberTextBox.Size = new SizeU(Unit.Cm(8), Unit.Cm(0.6));

            systemNumberTextBox.Value = "";

            systemNumberTextBox.Style.Font.Size = Unit.Point(10);
            systemNumberTextBox.Style.VerticalAlign = VerticalAlign.Top;
            systemNumberTextBox.Style.TextAlign = HorizontalAlign.Left;
        }

        private void SetPictureBoxProperties()
        {
            pictureBox = new PictureBox();
            pictureBox.Location = new PointU(Unit.Cm(0.7), Unit.Cm(0.2));
            pictureBox.MimeType = "image/jpeg";
            pictureBox.Size = new SizeU(Unit.Cm(2.2), Unit.Cm(1.9));
            pictureBox.Sizing = ImageSizeMode.Stretch;
            // Stretch scales the image to fill the 2.2 by 1.9 cm box. The value is a relative file
            // path, so it resolves against the process's working directory.
            pictureBox.Value = "..\\..\\ElvoTor.png";
        }

        private void SetdateTextBoxProperties()
        {
            dateTextBox = new TextBox();
            dateTextBox.Location = new PointU(Unit.Cm(18), Unit.Cm(0.5));
            dateTextBox.Size = new SizeU(Unit.Cm(8), Unit.Cm(0.6));

            // Only the bold date label; the formatted date itself goes into deviceTextBox, at the
            // same x position one row lower.
            dateTextBox.Value = ServiceLocator.Current.GetService<Languages.Interfaces.ILanguageManager>()["GENERIC_DATE_TEXT"];

            dateTextBox.Style.Font.Size = Unit.Point(10);
            dateTextBox.Style.Font.Bold = true;
            dateTextBox.Style.VerticalAlign = VerticalAlign.Top;
            dateTextBox.Style.TextAlign = HorizontalAlign.Left;
        }

        private void SetDeviceTypeTextBoxProperties()
        {
            deviceTextBox = new TextBox();
            deviceTextBox.Location = new PointU(Unit.Cm(18), Unit.Cm(1));
            deviceTextBox.Size = new SizeU(Unit.Cm(8), Unit.Cm(0.6));

            // Uses the WPF-style converter signature with no target type, parameter or culture,
            // and casts the result to string. The cast throws if Convert returns anything that is
            // neither a string nor null.
            deviceTextBox.Value = (string)new DateTimeToStringConverter().Convert(this.reportInformation.HeaderInformation.ReportDateAndTime, null, null, null);

            deviceTextBox.Style.Font.Size = Unit.Point(10);
            deviceTextBox.Style.VerticalAlign = VerticalAlign.Top;
            deviceTextBox.Style.TextAlign = HorizontalAlign.Left;
        }

        private void SetReportDetailsHeaderTextBoxProperties()
        {
            panelTextBox = new TextBox();
            // Heading of the person block, placed below the project, system and date rows.
            panelTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(2.5));
            panelTextBox.Size = new SizeU(Unit.Cm(10), Unit.Cm(0.6));

            panelTextBox.Value = ServiceLocator.Current.GetService<Languages.Interfaces.ILanguageManager>()["REPORT_PERSON_INFO_REPORT_PERSON_TEXT"];

            panelTextBox.Style.Font.Size = Unit.Point(12);
            panelTextBox.Style.Font.Bold = true;
            panelTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            panelTextBox.Style.TextAlign = HorizontalAlign.Left;
        }

        private void SetPersonNameTextBoxProperties()
        {
            signalTextBox = new TextBox();
            // signalTextBox carries the bold person-name label; nameTextBox shows the name value
            // 0.5 cm below it.
            signalTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(3.25));
            signalTextBox.Size = new SizeU(Unit.Cm(8), Unit.Cm(0.6));

            signalTextBox.Value = ServiceLocator.Current.GetService<Languages.Interfaces.ILanguageManager>()["REPORT_PERSON_INFO_PERSON_NAME_TEXT"];

            signalTextBox.Style.Font.Size = Unit.Point(10);
            signalTextBox.Style.Font.Bold = true;
            signalTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            signalTextBox.Style.TextAlign = HorizontalAlign.Left;
        }

        private void SetPersonNameItemTextBoxProperties()
        {
            nameTextBox = new TextBox();
            nameTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(3.75));
            nameTextBox.Size = new SizeU(Unit.Cm(8), Unit.Cm(0.6));

            // PersonUtils builds the displayed full name from the person; the result is stored as
            // is.
            nameTextBox.Value = new PersonUtils().GetPersonCompleteName(this.person);

            nameTextBox.Style.Font.Size = Unit.Point(10);
            nameTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            nameTextBox.Style.TextAlign = HorizontalAlign.Left;
        }

        private void SetPersonCompanyTextBoxProperties()
        {
            subSystemTextBox = new TextBox();
            // subSystemTextBox carries the company label in the middle column at 10 cm.
            subSystemTextBox.Location = new PointU(Unit.Cm(10), Unit.Cm(3.25));
            subSystemTextBox.Size = new SizeU(Unit.Cm(7), Unit.Cm(0.6));

            subSystemTextBox.Value = ServiceLocator.Current.GetService<Languages.Interfaces.ILanguageManager>()["REPORT_PERSON_INFO_PERSON_COMPANY_TEXT"];

            subSystemTextBox.Style.Font.Size = Unit.Point(10);
            subSystemTextBox.Style.Font.Bold = true;
            subSystemTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            subSystemTextBox.Style.TextAlign = HorizontalAlign.Left;
        }

        private void SetPersonCompanyItemTextBoxProperties()
        {
            countryTextBox = new TextBox();
            countryTextBox.Location = new PointU(Unit.Cm(10), Unit.Cm(3.75));
            countryTextBox.Size = new SizeU(Unit.Cm(7), Unit.Cm(0.6));

            // countryTextBox holds the person's company, the organization. It sits under the label
            // set in subSystemTextBox.
            countryTextBox.Value = this.person.Organization;

            countryTextBox.Style.Font.Size = Unit.Point(10);
            countryTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            countryTextBox.Style.TextAlign = HorizontalAlign.Left;
        }

        private void SetPersonPhoneNumberTextBoxProperties()
        {
            cubicleTextBox = new TextBox();
            // cubicleTextBox carries the phone-number label in the right column at 18 cm, with
            // boardTextBox below it for the value.
            cubicleTextBox.Location = new PointU(Unit.Cm(18), Unit.Cm(3.25));
            cubicleTextBox.Size = new SizeU(Unit.Cm(7), Unit.Cm(0.6));

            cubicleTextBox.Value = ServiceLocator.Current.GetService<Languages.Interfaces.ILanguageManager>()["REPORT_PERSON_INFO_PERSON_PHONE_NUMBER_TEXT"];

            cubicleTextBox.Style.Font.Size = Unit.Point(10);
            cubicleTextBox.Style.Font.Bold = true;
            cubicleTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            cubicleTextBox.Style.TextAlign = HorizontalAlign.Left;
        }

        private void SetPersonPhoneNumberItemTextBoxProperties()
        {
            boardTextBox = new TextBox();
            boardTextBox.Location = new PointU(Unit.Cm(18), Unit.Cm(3.75));
            boardTextBox.Size = new SizeU(Unit.Cm(7), Unit.Cm(0.6));

            // The phone number is shown exactly as stored on the person, with no formatting.
            boardTextBox.Value = this.person.Phone;

            boardTextBox.Style.Font.Size = Unit.Point(10);
            boardTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            boardTextBox.Style.TextAlign = HorizontalAlign.Left;
        }

        /// <summary>
        /// Resolves the language manager again on each call and appends the system number after a
        /// space. Only the page title uses it; the system number row in the report header does not.
        /// </summary>
        private string GetSystemNumberText()
        {
            return ServiceLocator.Current.GetService<Languages.Interfaces.ILanguageManager>()["GENERIC_SYSTEM_TITLE"] + " " + this.reportInformation.HeaderInformation.SystemNumber;
        }

        private string GetProjectText()
        {
            // Same pattern as GetSystemNumberText: the localized project label, a space, then
            // HeaderInformation.ProjectName.
            return ServiceLocator.Current.GetService<Languages.Interfaces.ILanguageManager>()["GENERIC_PROJECT_TITLE"] + " " + this.reportInformation.HeaderInformation.ProjectName;
        }
    }
}
