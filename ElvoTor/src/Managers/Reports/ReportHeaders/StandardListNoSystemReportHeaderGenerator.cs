/*
 * Builds the title line and header block of a Telerik report and attaches them to a report passed
 * in by the caller. Generate stores its inputs in instance fields. SetupReportItems then creates
 * every text box and the logo picture box, and the two section builders place those items into a
 * new page header and a new report header. Both sections are appended to the report. Labels are
 * looked up once, when Generate runs. The user account and date values are field expressions
 * evaluated when the report renders, and the logo is bound to a report parameter.
 */
using System;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.ValueConverters.DateAndTime;

namespace ElvoTor.Managers.Reports.ReportHeaders
{
    #region StandardListNoSystemReportHeaderGenerator

    public class StandardListNoSystemReportHeaderGenerator
    {
        #region Constructors

        public StandardListNoSystemReportHeaderGenerator()
        {
        }

        #endregion
        
        #region Public methods

        /// <summary>
        /// Changes the given report in place and returns that same instance. Each call creates
        /// fresh sections and items and overwrites the fields from the previous call, so a second
        /// Generate on the same report appends a second pair of sections.
        /// </summary>
        public Telerik.Reporting.Report Generate(Telerik.Reporting.Report report, ReportInformation reportInformation)
        {
            _report = report;
            _reportInformation = reportInformation; 

            // Must be assigned before SetupReportItems, because SetupTitleTextBox copies _title
            // into the title box's value.
            _title = reportInformation.ReportTitle;

            // Must run before both section builders, since they only add the item fields created
            // here; run afterwards, those fields would still be null.
            SetupReportItems();

            GeneratePageHeaderSection();
            _report.Items.Add(_pageHeaderSection);

            GenerateReportHeaderSection();
            _report.Items.Add(_reportHeaderSection);

            return _report;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The 1 cm page header holds only the title box, which is 0.6 cm tall at the top-left
        /// corner.
        /// </summary>
        private void GeneratePageHeaderSection()
        {
            _pageHeaderSection = new PageHeaderSection();

            _pageHeaderSection.Height = Unit.Cm(1);
            _pageHeaderSection.Items.Add(_titleTextBox);
        }

        /// <summary>
        /// A 3 cm band laid out in columns: the logo at 0.7 to 2.9 cm, user data at 4 to 8 cm,
        /// report date at 8.5 to 13.5 cm and time at 13.5 to 18.5 cm. In each text column the bold
        /// label sits at y 0.5 cm and its value at y 1.0 cm.
        /// </summary>
        private void GenerateReportHeaderSection()
        {
            _reportHeaderSection = new Telerik.Reporting.ReportHeaderSection();

            _reportHeaderSection.Height = Unit.Cm(3);
            _reportHeaderSection.Name = @"ReportHeaderSection";
            
            _reportHeaderSection.Items.Add(_headerTextBox1);
            _reportHeaderSection.Items.Add(_headerTextBox2);

            _reportHeaderSection.Items.Add(_headerTextBox3);
            _reportHeaderSection.Items.Add(_headerTextBox4);
            _reportHeaderSection.Items.Add(_reportLogo);
            _reportHeaderSection.Items.Add(_headerTextBox6);
            _reportHeaderSection.Items.Add(_headerTextBox7);
        }

        /// <summary>
        /// Several setup methods create a label-and-value pair: 1 builds boxes 1 and 2, 3 builds
        /// boxes 3 and 4, and 6 builds boxes 6 and 7. No box 5 exists; the logo fills that place in
        /// the header.
        /// </summary>
        private void SetupReportItems()
        {
            SetupTitleTextBox();
            SetupHeaderTextBox1();
            SetupHeaderTextBox3();
            SetupReportLogo();
            SetupHeaderTextBox6();
        }

        private void SetupTitleTextBox()
        {
            _titleTextBox = new Telerik.Reporting.TextBox();
            // Spans 0 to 18 cm wide. The dashed 0.5 pt bottom border set below draws a line under
            // the title.
            _titleTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            _titleTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(18D), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            _titleTextBox.Value = _title;

            _titleTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Pixel(14);
            _titleTextBox.Style.BorderStyle.Bottom = BorderType.Dashed;
            _titleTextBox.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5D);
        }

        private void SetupHeaderTextBox1()
        {
            _headerTextBox1 = new Telerik.Reporting.TextBox();
            _headerTextBox1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(4.0D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            _headerTextBox1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.0D), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            // The label is resolved through the service locator when the report is built, not when
            // it renders, so it keeps the language that is current at generation time.
            _headerTextBox1.Value = ServiceLocator.Current.GetService<ILanguageManager>()[@"users_data"];

            _headerTextBox1.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Pixel(12);
            _headerTextBox1.Style.Font.Bold = true;
            _headerTextBox1.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            _headerTextBox1.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;

            _headerTextBox2 = new Telerik.Reporting.TextBox();
            _headerTextBox2.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(4.0D), Telerik.Reporting.Drawing.Unit.Cm(1.0D));
            _headerTextBox2.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.0D), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            // A Telerik expression evaluated at render time against the report's data source,
            // which must expose a UserAccount field.
            _headerTextBox2.Value = @"=Fields.UserAccount";

            _headerTextBox2.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Pixel(12);
            _headerTextBox2.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            _headerTextBox2.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
        }

        private void SetupHeaderTextBox3()
        {
            _headerTextBox3 = new Telerik.Reporting.TextBox();
            _headerTextBox3.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(8.5D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            _headerTextBox3.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.0D), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            // Bold label for the date column. Its value comes from a data field at render time,
            // while the time column's value is fixed at build time.
            _headerTextBox3.Value = ServiceLocator.Current.GetService<ILanguageManager>()[@"report_date"];

            _headerTextBox3.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Pixel(12);
            _headerTextBox3.Style.Font.Bold = true;
            _headerTextBox3.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            _headerTextBox3.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;

            _headerTextBox4 = new Telerik.Reporting.TextBox();
            _headerTextBox4.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(8.5D), Telerik.Reporting.Drawing.Unit.Cm(1.0D));
            _headerTextBox4.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.0D), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            // Bound to the data source's LocaleDateTimeString field, so the shown date depends on
            // the bound data and not on ReportDateAndTime.
            _headerTextBox4.Value = @"=Fields.LocaleDateTimeString";

            _headerTextBox4.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Pixel(12);
            _headerTextBox4.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            _headerTextBox4.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
        }

        private void SetupReportLogo()
        {
            _reportLogo = new Telerik.Reporting.PictureBox();
            // Its 2.2 × 1.9 cm box fits inside the 3 cm header. ScaleProportional keeps the
            // image's aspect ratio within that box.
            _reportLogo.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.7D), Telerik.Reporting.Drawing.Unit.Cm(0.2D));
            _reportLogo.MimeType = @"image/jpeg";
            _reportLogo.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.2D), Telerik.Reporting.Drawing.Unit.Cm(1.9D));
            _reportLogo.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.ScaleProportional;
            // The image comes from the LogoImage report parameter at render time and is declared
            // as JPEG.
            _reportLogo.Value = @"=Parameters.LogoImage.Value";
        }

        private void SetupHeaderTextBox6()
        {
            _headerTextBox6 = new Telerik.Reporting.TextBox();
            _headerTextBox6.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.5D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            _headerTextBox6.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.0D), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            _headerTextBox6.Value = ServiceLocator.Current.GetService<ILanguageManager>()[@"report_time"];

            _headerTextBox6.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Pixel(12);
            _headerTextBox6.Style.Font.Bold = true;
            _headerTextBox6.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            _headerTextBox6.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;

            _headerTextBox7 = new Telerik.Reporting.TextBox();
            _headerTextBox7.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.5D), Telerik.Reporting.Drawing.Unit.Cm(1.0D));
            _headerTextBox7.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.0D), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            // Converted immediately from HeaderInformation.ReportDateAndTime with null target
            // type, parameter and culture, and stored as a literal string rather than an
            // expression. The cast would throw if the converter returned a non-string value.
            _headerTextBox7.Value = (string)new DateTimeToStringConverter().Convert(_reportInformation.HeaderInformation.ReportDateAndTime, null, null, null);

            _headerTextBox7.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Pixel(12);
            _headerTextBox7.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            _headerTextBox7.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
        }


        #endregion

        #region Private data members

        private const string _reportHeaderSectionName = @"ReportHeaderSection";

        /// <summary>
        /// Copied from ReportInformation.ReportTitle in Generate and read by SetupTitleTextBox.
        /// </summary>
        private string _title;

        /// <summary>
        /// These fields hold only the most recent build; they are replaced on every Generate call.
        /// </summary>
        private Telerik.Reporting.Report _report;
        private Telerik.Reporting.ReportHeaderSection _reportHeaderSection;
        private Telerik.Reporting.PageHeaderSection _pageHeaderSection;
        private Telerik.Reporting.TextBox _titleTextBox;
        private Telerik.Reporting.TextBox _headerTextBox1;
        private Telerik.Reporting.TextBox _headerTextBox2;

        private Telerik.Reporting.PictureBox _reportLogo;
        private Telerik.Reporting.TextBox _headerTextBox3;
        private Telerik.Reporting.TextBox _headerTextBox4;
        private Telerik.Reporting.TextBox _headerTextBox6;
        private Telerik.Reporting.TextBox _headerTextBox7;

        /// <summary>
        /// Read by SetupHeaderTextBox6 for the report time, so it must be set before
        /// SetupReportItems runs.
        /// </summary>
        private ReportInformation _reportInformation;

        #endregion
    }

    #endregion
}
