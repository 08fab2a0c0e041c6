/*
 * Builds a one-centimetre page footer that holds a single small text box with localized text and
 * the running page number, and adds it to a given Telerik report. Generate stores the report,
 * creates the text box, and then creates the section that contains it, so the box must exist
 * before the section is built.
 */
using System;

using Telerik.Reporting;
using Telerik.Reporting.Drawing;

using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.Reports.ReportFooters
{
    public class LandscapePageFooterGenerator
    {
        #region Variable declarations
        private const String C_SectionName = "PageFooterSection";

        private Report _report;
        private PageFooterSection _reportPageFooterSection;
        private TextBox _pageFooterTextBox;
        #endregion

        public LandscapePageFooterGenerator()
        {
        }

        #region IReportFooterGenerator methods
        /// <summary>
        /// Each call creates new footer items and appends another footer section to the report
        /// passed in, which is changed in place and returned.
        /// </summary>
        public Report Generate(Report report)
        {
            _report = report;

            StyleRule styleRule = new StyleRule();

            SetupTextBoxes();
            SetupReportPageFooterSection();

            _report.Items.Add(_reportPageFooterSection);

            return _report;
        }
        #endregion

        private void SetupReportPageFooterSection()
        {
            _reportPageFooterSection = new PageFooterSection();
            _reportPageFooterSection.Height = Unit.Cm(1.0);
            _reportPageFooterSection.Name = @"PageFooterSection";
            _reportPageFooterSection.Items.Add(_pageFooterTextBox);
        }

        private void SetupTextBoxes()
        {
            SetupPageFooter();
        }

        private void SetupPageFooter()
        {
                _pageFooterTextBox = new TextBox();
                _pageFooterTextBox.Name = @"PageFooterTextBox";
                // The box starts 23.5 cm from the left and is 3 cm wide, so it ends at 26.5 cm and
                // sits 0.5 cm down inside the 1 cm section.
                _pageFooterTextBox.Location = new PointU(Telerik.Reporting.Drawing.Unit.Cm(23.5), Telerik.Reporting.Drawing.Unit.Cm(0.5));
                _pageFooterTextBox.Size = new SizeU(Telerik.Reporting.Drawing.Unit.Cm(3), Telerik.Reporting.Drawing.Unit.Cm(0.5));
                // {PageNumber} is a Telerik embedded expression evaluated per page, so each page
                // shows its own number after the localized text and a space.
                _pageFooterTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["C_29881"] + " " + @"{PageNumber}";
                _pageFooterTextBox.Style.Font.Size = Unit.Point(8);
        }
    }
}
