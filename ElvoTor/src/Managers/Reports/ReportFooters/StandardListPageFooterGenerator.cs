/*
 * Adds a 1 cm page footer section to a Telerik report. The footer shows a localized "Page" label
 * followed by the page number and, when report information is supplied, the report's date and
 * time. Generate first creates the text boxes and then builds the section from them. The date box
 * is created and added only when ReportInformation is not null.
 */
using System;
using System.Text;

using ElvoTor.Utils.DependencyInjection;

using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace ElvoTor.Managers.Reports.ReportFooters
{
    public class StandardListPageFooterGenerator
    {
        /// <summary>
        /// Name given to the footer section so it can be found by name in the report.
        /// </summary>
        const string PAGE_FOOTER_SECTION = "PageFooterSection";

        Report Report;

        PageFooterSection PageFooterSection;

        /// <summary>
        /// Created by InstantiateReportItems; reportDateTime stays null when no report information
        /// is passed.
        /// </summary>
        TextBox pageNumbering;
        TextBox reportDateTime;
        TextBox cliqName;

        DataModel.ReportInformation ReportInformation;
        
        public StandardListPageFooterGenerator()
        {
            
        }

        /// <summary>
        /// The reportInformation argument is optional, and passing null yields a footer with page
        /// numbering only. The same report instance is returned with the footer section appended.
        /// </summary>
        public Report Generate(Report report, DataModel.ReportInformation reportInformation = null)
        {
            Report = report;
            ReportInformation = reportInformation;

            StyleRule styleRule = new StyleRule();

            InstantiateReportItems();

            // Must follow InstantiateReportItems, since the section adds the text boxes that call
            // creates.
            InstantiatePageHeaderSection();
                   
            Report.Items.Add(PageFooterSection);

            return Report;
        }

        private void InstantiatePageHeaderSection()
        {
            PageFooterSection = new PageFooterSection();
            PageFooterSection.Height = Unit.Cm(1);
            PageFooterSection.Name = PAGE_FOOTER_SECTION;

            PageFooterSection.Items.Add(pageNumbering);

            // Matches the null check in UpdateReportDateAndTime, so a null date box is never
            // added.
            if(ReportInformation != null)
            {
                PageFooterSection.Items.Add(reportDateTime);
            }
        }

        private void InstantiateReportItems()
        {
            UpdateReportDateAndTime();
            UpdatePageNumbering();
        }

        private void UpdateReportDateAndTime()
        {
            if(ReportInformation != null)
            {
                reportDateTime = new TextBox();
                reportDateTime.Location = new PointU(Unit.Cm(1), Unit.Cm(0.4));

                reportDateTime.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.4));

                // The header's ReportDateAndTime is formatted once here, so the text is fixed when
                // the footer is built, not per page.
                reportDateTime.Value = (string)new ValueConverters.DateAndTime.DateTimeToStringConverter().Convert(ReportInformation.HeaderInformation.ReportDateAndTime, null, null, null);

                reportDateTime.Style.Font.Size = Unit.Point(8);
            }
        }

        private void UpdatePageNumbering()
        {
            pageNumbering = new Telerik.Reporting.TextBox();
            pageNumbering.Name = "pageNumbering";
            // Box spans 0.4 cm to 1.0 cm vertically, exactly filling the 1 cm section; the date
            // box ends at 0.8 cm.
            pageNumbering.Location = new PointU(Unit.Cm(15.9), Unit.Cm(0.4));
            pageNumbering.Size = new SizeU(Unit.Cm(3), Unit.Cm(0.6));
            // Telerik evaluates the {PageNumber} embedded expression per page, giving text such as
            // the localized label followed by 3.
            pageNumbering.Value = ServiceLocator.Current.GetService<Managers.Languages.Interfaces.ILanguageManager>()["Page"] + " {PageNumber}";
            pageNumbering.Style.Font.Size = Unit.Point(8);
        }
    }
}
