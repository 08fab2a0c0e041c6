/*
 * Builds the header area of a list report on a Telerik report: a one-centimetre page header
 * repeated on every page, and a three-centimetre report header with a logo and three columns of
 * label and value pairs. Generate copies the title and the ReportInformation into fields, creates
 * every text box and the picture box, and only then builds the two sections that add those items,
 * so the setup order matters. The text comes from the language manager obtained through the
 * service locator, from ReportInformation.HeaderInformation, and from fixed literals.
 */
using System;

using Telerik.Reporting;
using Telerik.Reporting.Drawing;

using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ValueConverters.DateAndTime;

namespace ElvoTor.Managers.Reports.ReportHeaders
{
    public class StandardListReportHeaderGenerator
    {
        #region Variable declarations
        private const String C_SectionName = "ReportHeaderSection";

        /// <summary>
        /// Copied from ReportInformation.ReportTitle before the text boxes are created, because
        /// Setup_ReportTitleTextBox reads it.
        /// </summary>
        private String _reportTitle;

        private Report _report;
        private ReportHeaderSection _reportHeaderSection;
        private PageHeaderSection _reportPageHeaderSection;

        private TextBox _reportTitleTextBox;
        private TextBox _h1ProjectTextBox;
        private TextBox _reportresultTextBox;
        private TextBox _h1SystemNumberTextBox;
        private TextBox _h1SystemTitleTextBox;
        private PictureBox _logoPictureBox;


        private TextBox _h2ReportResultTextBox;
        private TextBox _h2PageResultTextBox;
        private TextBox _h2SystemTitleLabelTextBox;
        private TextBox _h2SystemTitleTextBox;



        /// <summary>
        /// Kept in a field so the setup helpers can read HeaderInformation while the text boxes are
        /// built.
        /// </summary>
        private ReportInformation _reportInformation;
        #endregion


        public StandardListReportHeaderGenerator()
        {
        }


        #region IReportHeaderGenerator methods
        /// <summary>
        /// reportInformation must not be null, or the title read below throws
        /// NullReferenceException; the helpers that read HeaderInformation need it to be non-null
        /// as well. The same report is changed in place and returned, and each call appends two
        /// more sections.
        /// </summary>
        public Report Generate(Report report, ReportInformation reportInformation)
        {
            _report = report;
            _reportInformation = reportInformation;

            _reportTitle = reportInformation.ReportTitle;

            // Must run before the section setup calls, because those calls add the items held in
            // these fields, which are assigned only here.
            SetupTextBoxes();
            SetupReportPageHeaderSection();

            _report.Items.Add(_reportPageHeaderSection);

            SetupReportHeaderSection();

            _report.Items.Add(_reportHeaderSection);

            return _report;
        }
        #endregion

        private void SetupReportPageHeaderSection()
        {
            _reportPageHeaderSection = new PageHeaderSection();
            _reportPageHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(1);
            // A dashed half-point bottom border runs under the page header row.
            _reportPageHeaderSection.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Dashed;
            _reportPageHeaderSection.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5);
            // Three 6 cm wide boxes at x = 0, 6 and 12 cm form one row 0.6 cm high that spans 0 to
            // 18 cm.
            _reportPageHeaderSection.Items.Add(_reportTitleTextBox);
            _reportPageHeaderSection.Items.Add(_h1ProjectTextBox);
            _reportPageHeaderSection.Items.Add(_reportresultTextBox);
        }

        private void SetupReportHeaderSection()
        {
            _reportHeaderSection = new ReportHeaderSection();
            _reportHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(3.0);
            _reportHeaderSection.Name = @"ReportHeaderSection";
            // The items form a grid: the logo on the left, then columns starting at 4, 8.5 and
            // 13.5 cm, each with a bold label at y = 0.5 cm and a value at y = 1 cm.
            _reportHeaderSection.Items.Add(_h1SystemNumberTextBox);
            _reportHeaderSection.Items.Add(_h1SystemTitleTextBox);
            _reportHeaderSection.Items.Add(_h2ReportResultTextBox);
            _reportHeaderSection.Items.Add(_h2PageResultTextBox);
            _reportHeaderSection.Items.Add(_logoPictureBox);
            _reportHeaderSection.Items.Add(_h2SystemTitleTextBox);
            _reportHeaderSection.Items.Add(_h2SystemTitleLabelTextBox);
        }

        private void SetupTextBoxes()
        {
            // Setup_ReportTitleTextBox creates all three boxes of the page header row; each of the
            // other helpers creates one picture or one column pair of the report header.
            Setup_ReportTitleTextBox();
            Setup_H1SystemNumberTextBox();
            Setup_H2ReportResultTextBox();
            Setup_LogoPicture();
            Setup_H2SystemTitleTextBox();
        }

        private void Setup_ReportTitleTextBox()
        {
            _reportTitleTextBox = new TextBox();
            _reportTitleTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0), Telerik.Reporting.Drawing.Unit.Cm(0));
            _reportTitleTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            _reportTitleTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(11);
            _reportTitleTextBox.Value = _reportTitle;

            _h1ProjectTextBox = new TextBox();
            _h1ProjectTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(6), Telerik.Reporting.Drawing.Unit.Cm(0));
            _h1ProjectTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            _h1ProjectTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(11);
            // Shows the text built by Get_ProjectName: a localized label, ": " and
            // HeaderInformation.SystemNumber.
            _h1ProjectTextBox.Value = Get_ProjectName();

            _reportresultTextBox = new TextBox();
            _reportresultTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(12), Telerik.Reporting.Drawing.Unit.Cm(0));
            _reportresultTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            _reportresultTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(11);
            // Shows the text built by Get_ReportResult: a localized label, ": " and
            // HeaderInformation.ProjectName.
            _reportresultTextBox.Value = Get_ReportResult();
        }


        private void Setup_H1SystemNumberTextBox()
        {
            _h1SystemNumberTextBox = new TextBox();
            _h1SystemNumberTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(4), Telerik.Reporting.Drawing.Unit.Cm(0.5));
            _h1SystemNumberTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            // Label of the first column, a localized string in bold at 12 pixels; CanGrow = false
            // keeps the box at its 0.6 cm height whatever the length of the text.
            _h1SystemNumberTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["C_30373"];
            _h1SystemNumberTextBox.Style.Font.Size = Unit.Pixel(12);
            _h1SystemNumberTextBox.Style.Font.Bold = true;
            _h1SystemNumberTextBox.Style.VerticalAlign = VerticalAlign.Top;
            _h1SystemNumberTextBox.Style.TextAlign = HorizontalAlign.Left;
            _h1SystemNumberTextBox.CanGrow = false;

            _h1SystemTitleTextBox = new TextBox();
            _h1SystemTitleTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(4), Telerik.Reporting.Drawing.Unit.Cm(1));
            _h1SystemTitleTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            // A fixed literal, neither localized nor taken from ReportInformation.
            _h1SystemTitleTextBox.Value = "SYSTEM TITLE";
            _h1SystemTitleTextBox.Style.Font.Size = Unit.Pixel(12);
            _h1SystemTitleTextBox.Style.VerticalAlign = VerticalAlign.Top;
            _h1SystemTitleTextBox.Style.TextAlign = HorizontalAlign.Left;
            _h1SystemTitleTextBox.CanGrow = false;
        }
        
        private void Setup_H2ReportResultTextBox()
        {
            _h2ReportResultTextBox = new TextBox();
            // The second column starts at 8.5 cm, which leaves 0.5 cm after the first column,
            // since that one ends at 4 + 4 = 8 cm.
            _h2ReportResultTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(8.5), Telerik.Reporting.Drawing.Unit.Cm(0.5));
            _h2ReportResultTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            _h2ReportResultTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["C_30375"];
            _h2ReportResultTextBox.Style.Font.Size = Unit.Pixel(12);
            _h2ReportResultTextBox.Style.Font.Bold = true;
            _h2ReportResultTextBox.Style.VerticalAlign = VerticalAlign.Top;
            _h2ReportResultTextBox.Style.TextAlign = HorizontalAlign.Left;
            _h2ReportResultTextBox.CanGrow = false;

            _h2PageResultTextBox = new TextBox();
            _h2PageResultTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(8.5), Telerik.Reporting.Drawing.Unit.Cm(1));
            _h2PageResultTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            // A fixed literal, like the value of the first column, and not localized.
            _h2PageResultTextBox.Value = "-= PAGE =-";
            _h2PageResultTextBox.Style.Font.Size = Unit.Pixel(12);
            _h2PageResultTextBox.Style.VerticalAlign = VerticalAlign.Top;
            _h2PageResultTextBox.Style.TextAlign = HorizontalAlign.Left;
            _h2PageResultTextBox.CanGrow = false;
        }

        private void Setup_LogoPicture()
        {
            _logoPictureBox = new PictureBox();
            _logoPictureBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.7), Telerik.Reporting.Drawing.Unit.Cm(0.2));
            // Declares the image as GIF. Stretch fills the whole 2.2 by 1.9 cm box, so the logo
            // ends at 2.9 cm across and 2.1 cm down, before the first column at 4 cm.
            _logoPictureBox.MimeType = "image/gif";
            _logoPictureBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.2), Telerik.Reporting.Drawing.Unit.Cm(1.9));
            _logoPictureBox.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.Stretch;
            // An expression, not a literal: the picture is taken from the value of report
            // parameter Param1 when the report is processed, so it depends on the report having
            // that parameter.
            _logoPictureBox.Value = "=Parameters.Param1.Value";
        }

        private void Setup_H2SystemTitleTextBox()
        {
            _h2SystemTitleTextBox = new TextBox();
            // The third column starts at 13.5 cm and is 5 cm wide, so it ends at 18.5 cm, just
            // past the 18 cm of the page header row.
            _h2SystemTitleTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.5), Telerik.Reporting.Drawing.Unit.Cm(0.5));
            _h2SystemTitleTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            _h2SystemTitleTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["C_30551"];
            _h2SystemTitleTextBox.Style.Font.Size = Unit.Pixel(12);
            _h2SystemTitleTextBox.Style.Font.Bold = true;
            _h2SystemTitleTextBox.Style.VerticalAlign = VerticalAlign.Top;
            _h2SystemTitleTextBox.Style.TextAlign = HorizontalAlign.Left;
            _h2SystemTitleTextBox.CanGrow = false;

            _h2SystemTitleLabelTextBox = new TextBox();
            _h2SystemTitleLabelTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.5), Telerik.Reporting.Drawing.Unit.Cm(1));
            _h2SystemTitleLabelTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            // HeaderInformation.ReportDateAndTime is formatted by DateTimeToStringConverter with a
            // null target type, parameter and culture. The result is cast to String, so a return
            // value of any other type would throw InvalidCastException.
            _h2SystemTitleLabelTextBox.Value = (String)new DateTimeToStringConverter().Convert(_reportInformation.HeaderInformation.ReportDateAndTime, null, null, null);
            _h2SystemTitleLabelTextBox.Style.Font.Size = Unit.Pixel(12);
            _h2SystemTitleLabelTextBox.Style.VerticalAlign = VerticalAlign.Top;
            _h2SystemTitleLabelTextBox.Style.TextAlign = HorizontalAlign.Left;
            _h2SystemTitleLabelTextBox.CanGrow = false;
        }

        /// <summary>
        /// Joins the localized text for C_28363, a colon and a space, and
        /// HeaderInformation.SystemNumber; a null SystemNumber leaves nothing after the colon,
        /// because string concatenation treats null as empty.
        /// </summary>
        private String Get_ProjectName()
        {
            return ServiceLocator.Current.GetService<ILanguageManager>()["C_28363"] + ": " + _reportInformation.HeaderInformation.SystemNumber;
        }

        /// <summary>
        /// Follows the same pattern with C_28535 and HeaderInformation.ProjectName, read when the
        /// page header row is set up.
        /// </summary>
        private String Get_ReportResult()
        {
            return ServiceLocator.Current.GetService<ILanguageManager>()["C_28535"] + ": " + _reportInformation.HeaderInformation.ProjectName;
        }
    }
}
