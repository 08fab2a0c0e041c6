/*
 * Adds a header to a Telerik report that describes one electronic key. Generate first copies the
 * report, the report information and the key into fields. It then builds every text box and the
 * icon through the style methods, and only after that puts them into a 1 cm page header and a 5 cm
 * report header. Both sections are added to the report in that order. All controls live in
 * instance fields, so each call to Generate replaces the ones from the previous call.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

using ElvoTor.DataModel;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ValueConverters.DateAndTime;
using ElvoTor.Managers.Languages.Interfaces;

namespace ElvoTor.Managers.Reports.ReportHeaders
{
    /// <summary>
    /// Holds the per-call state in fields instead of passing it along, so the private builders
    /// depend on Generate having set those fields first.
    /// </summary>
    public class ElectronicKeyInformationReportHeaderGenerator
    {
        /// <summary>
        /// Evaluates to the text "ReportHeaderSection" and becomes the Name of the report header
        /// section built in reportHeaderSetion.
        /// </summary>
        const string tbHeaderSection = nameof(ReportHeaderSection);

        /// <summary>
        /// Copied from ReportInformation.ReportTitle in Generate and shown in the page header's
        /// leftmost text box.
        /// </summary>
        private string mReportTitle;
        private Report mReport;
        private ReportHeaderSection mHeader;
        private PageHeaderSection pageHeader;
        private TextBox tbReportTitle;
        private TextBox tbSubTitle;
        private TextBox tbProjectInformation;
        private TextBox tbSystemNumberCaption;
        private TextBox tbNameCaption;
        private PictureBox picWincliq;
        private TextBox tbPageInformation;
        private TextBox tbReportDate;
        private TextBox tbCreationDateCaption;
        private TextBox tbDateTime;
        private TextBox tbElectronicKeyNumberCaption;
        private TextBox tbElectronicKeyCaption;
        private TextBox tbElectronicKeyName;
        private TextBox tbElectronicKeyMarking;
        private TextBox tbElectronicKeyMarkingValue;
        /// <summary>
        /// Read by GetSubTitle, GetProjectInformation and the report date box through
        /// HeaderInformation, so it must not be null when the builders run.
        /// </summary>
        private ReportInformation mReportInformation;
        /// <summary>
        /// Supplies Name and Marking to the key block of the report header.
        /// </summary>
        private ElectronicKey mElectronicKey;

        /// <summary>
        /// Does nothing; every field stays null until Generate runs.
        /// </summary>
        public ElectronicKeyInformationReportHeaderGenerator()
        {
        }

        /// <summary>
        /// Returns the same Report instance it was given, with a style rule and two sections added.
        /// A null reportInformation makes the ReportTitle read throw before anything is added.
        /// </summary>
        public Report Generate(Report report, ReportInformation reportInformation, ElectronicKey electronicKey)
        {
            // These assignments must come before createReportStyleSheet, because the builders it
            // calls read mReportTitle, mReportInformation and mElectronicKey while filling in
            // values.
            mReport = report;
            mReportInformation = reportInformation;
            mReportTitle = reportInformation.ReportTitle;
            mElectronicKey = electronicKey;

            // Creates every control. The section methods below only add the existing field values,
            // so running them first would add null items.
            createReportStyleSheet();

            pageHeaderSection();

            // The page header goes into the report before the report header, so Items holds the
            // two sections in that order.
            mReport.Items.Add(pageHeader);

            reportHeaderSetion();

            mReport.Items.Add(mHeader);
            return mReport;
        }

        /// <summary>
        /// Lays three 6 cm wide, 0.6 cm high boxes side by side at x = 0, 6 and 12 cm. Together
        /// they span 18 cm inside a 1 cm high band with a dashed 0.5 pt bottom border.
        /// </summary>
        private void pageHeaderSection()
        {
            pageHeader = new PageHeaderSection();
            pageHeader.Height = Unit.Cm(1);
            pageHeader.Style.BorderStyle.Bottom = BorderType.Dashed;
            pageHeader.Style.BorderWidth.Bottom = Unit.Point(0.5);
            pageHeader.Items.Add(tbReportTitle);
            pageHeader.Items.Add(tbSubTitle);
            pageHeader.Items.Add(tbProjectInformation);

        }
        /// <summary>
        /// Arranges the top area in columns at 4, 8.5 and 13.5 cm, with a caption row at 0.5 cm and
        /// a value row at 1 cm. The icon sits on the left, and the key block is placed below from
        /// 2.5 cm down.
        /// </summary>
        private void reportHeaderSetion()
        {
            // The key block ends at 3.75 + 0.6 = 4.35 cm, so every item fits inside this 5 cm
            // height.
            mHeader = new ReportHeaderSection
            {
                Height = Unit.Cm(5),
                Name       = tbHeaderSection
            };
            mHeader.Items.Add(tbSystemNumberCaption);
            mHeader.Items.Add(tbNameCaption);
            mHeader.Items.Add(tbDateTime);
            mHeader.Items.Add(tbCreationDateCaption);
            mHeader.Items.Add(picWincliq);
            mHeader.Items.Add(tbPageInformation);
            mHeader.Items.Add(tbReportDate);
            mHeader.Items.Add(tbElectronicKeyCaption);
            mHeader.Items.Add(tbElectronicKeyNumberCaption);
            mHeader.Items.Add(tbElectronicKeyName);
            mHeader.Items.Add(tbElectronicKeyMarking);
            mHeader.Items.Add(tbElectronicKeyMarkingValue);
        }
        /// <summary>
        /// Adds the font rule, then calls the builders in a fixed order. The order matters only in
        /// that all builders need the fields set by Generate.
        /// </summary>
        private void createReportStyleSheet()
        {
            // With TypeSelector entries for TextBox and Table, the rule gives the Calibri font to
            // every text box and table of the report, not just those built here. Calling Generate
            // twice on one report adds the rule twice.
            var styleRule = new StyleRule();

            // Set the selectors for the rule. The selectors are the elements that the rule will apply to:
            styleRule.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
                            new TypeSelector(typeof(Telerik.Reporting.TextBox)),
                            new TypeSelector(typeof(Telerik.Reporting.Table))});

            // Set the font family of the selectors declared above:
            styleRule.Style.Font.Name = "Calibri";

            // Apply the stylesheet to the report:
            mReport.StyleSheet.AddRange(new StyleRule[] {
                styleRule
                });

            // Each call below creates a new control and assigns it to its field, replacing any
            // control from an earlier Generate call.
            tbReportTitleStyle();
            tbSubTitleStyle();
            tbProjectInformationStyle();
            tbSystemNumberCaptionStyle();
            tbNameCaptionStyle();
            tbDateTimeStyle();
            tbCreationDateCaptionStyle();
            pbWincliqStyle();
            tbPageInformationStyle();
            tbElectronicKeyCaptionStyle();
            tbElectronicKeyNumberCaptionStyle();
            tbElectronicKeyNameStyle();
            tbElectronicKeyMarkingStyle();
            tbElectronicKeyMarkingValueStyle();
        }
        private void tbReportTitleStyle()
        {
            tbReportTitle = new TextBox();
            tbReportTitle.Location = new PointU(Unit.Cm(0), Unit.Cm(0));
            tbReportTitle.Size = new SizeU(Unit.Cm(6), Unit.Cm(0.6));
            tbReportTitle.Style.Font.Size = Unit.Point(11);

            // Takes its text from mReportTitle, so a null ReportTitle leaves this box empty.
            tbReportTitle.Value = mReportTitle;
        }
        private void tbSubTitleStyle()
        {
            tbSubTitle = new TextBox();
            tbSubTitle.Location = new PointU(Unit.Cm(6), Unit.Cm(0));
            tbSubTitle.Size = new SizeU(Unit.Cm(6), Unit.Cm(0.6));
            tbSubTitle.Style.Font.Size = Unit.Point(11);
            // Starts 6 cm from the left, directly after the 6 cm wide title box.
            tbSubTitle.Value = GetSubTitle();
        }
        private void tbProjectInformationStyle()
        {
            tbProjectInformation = new TextBox();
            tbProjectInformation.Location = new PointU(Unit.Cm(12), Unit.Cm(0));
            tbProjectInformation.Size = new SizeU(Unit.Cm(6), Unit.Cm(0.6));
            tbProjectInformation.Style.Font.Size = Unit.Point(11);
            // Placed at 12 cm, the third 6 cm slot of the page header.
            tbProjectInformation.Value = GetProjectInformation();
        }
        private void tbSystemNumberCaptionStyle()
        {
            tbSystemNumberCaption = new TextBox();
            tbSystemNumberCaption.Location = new PointU(Unit.Cm(4), Unit.Cm(0.5));
            tbSystemNumberCaption.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            // Fetches ILanguageManager from the service locator on every call and uses the text
            // its indexer returns for the given key. The same lookup is repeated in each caption
            // builder.
            tbSystemNumberCaption.Value = ServiceLocator.Current.GetService<ILanguageManager>()["systemNumberLower"];
            tbSystemNumberCaption.Style.Font.Size = Unit.Point(10);
            tbSystemNumberCaption.Style.Font.Bold = true;
            tbSystemNumberCaption.Style.VerticalAlign = VerticalAlign.Top;
            tbSystemNumberCaption.Style.TextAlign = HorizontalAlign.Left;
        }
        private void tbNameCaptionStyle()
        {
            tbNameCaption = new TextBox();
            tbNameCaption.Location = new PointU(Unit.Cm(4), Unit.Cm(1));
            tbNameCaption.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            // Shown under the bold caption in the same 4 cm column, one row lower, at 1 cm.
            tbNameCaption.Value = Strings.cfDesignation;
            tbNameCaption.Style.Font.Size = Unit.Point(10);
            tbNameCaption.Style.VerticalAlign = VerticalAlign.Top;
            tbNameCaption.Style.TextAlign = HorizontalAlign.Left;
        }
        private void tbDateTimeStyle()
        {
            tbDateTime = new TextBox();
            tbDateTime.Location = new PointU(Unit.Cm(8.5), Unit.Cm(0.5));
            tbDateTime.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
            // Bold caption for the middle column. The text from Strings.cfCreationDate goes into
            // the box 0.5 cm below it.
            tbDateTime.Value = ServiceLocator.Current.GetService<ILanguageManager>()["reportCreationDateAndTime"];
            tbDateTime.Style.Font.Size = Unit.Point(10);
            tbDateTime.Style.Font.Bold = true;
            tbDateTime.Style.VerticalAlign = VerticalAlign.Top;
            tbDateTime.Style.TextAlign = HorizontalAlign.Left;
        }
        private void tbCreationDateCaptionStyle()
        {
            tbCreationDateCaption = new TextBox();
            tbCreationDateCaption.Location = new PointU(Unit.Cm(8.5), Unit.Cm(1));
            tbCreationDateCaption.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
            tbCreationDateCaption.Value = Strings.cfCreationDate;
            tbCreationDateCaption.Style.Font.Size = Unit.Point(10);
            tbCreationDateCaption.Style.VerticalAlign = VerticalAlign.Top;
            tbCreationDateCaption.Style.TextAlign = HorizontalAlign.Left;
        }
        private void tbElectronicKeyCaptionStyle()
        {
            tbElectronicKeyCaption = new TextBox();
            // The key block's bold 12 pt heading spans 10 cm so it can cover both key columns, at
            // 0.5 cm and 7 cm.
            tbElectronicKeyCaption.Location = new PointU(Unit.Cm(0.5), Unit.Cm(2.5));
            tbElectronicKeyCaption.Size = new SizeU(Unit.Cm(10), Unit.Cm(0.6));
            tbElectronicKeyCaption.Value = ServiceLocator.Current.GetService<ILanguageManager>()["electronicKey"];
            tbElectronicKeyCaption.Style.Font.Size = Unit.Point(12);
            tbElectronicKeyCaption.Style.Font.Bold = true;
            tbElectronicKeyCaption.Style.VerticalAlign = VerticalAlign.Middle;
            tbElectronicKeyCaption.Style.TextAlign = HorizontalAlign.Left;
        }
        private void tbElectronicKeyNumberCaptionStyle()
        {
            tbElectronicKeyNumberCaption = new TextBox();
            tbElectronicKeyNumberCaption.Location = new PointU(Unit.Cm(0.5), Unit.Cm(3.25));
            tbElectronicKeyNumberCaption.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            tbElectronicKeyNumberCaption.Value = ServiceLocator.Current.GetService<ILanguageManager>()["keyNumber"];
            tbElectronicKeyNumberCaption.Style.Font.Size = Unit.Point(10);
            tbElectronicKeyNumberCaption.Style.Font.Bold = true;
            tbElectronicKeyNumberCaption.Style.VerticalAlign = VerticalAlign.Middle;
            tbElectronicKeyNumberCaption.Style.TextAlign = HorizontalAlign.Left;
        }
        private void tbElectronicKeyNameStyle()
        {
            tbElectronicKeyName = new TextBox();
            // Placed 0.5 cm under the "keyNumber" caption, and shows mElectronicKey.Name as it is.
            tbElectronicKeyName.Location = new PointU(Unit.Cm(0.5), Unit.Cm(3.75));
            tbElectronicKeyName.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            tbElectronicKeyName.Value = mElectronicKey.Name;
            tbElectronicKeyName.Style.Font.Size = Unit.Point(10);
            tbElectronicKeyName.Style.VerticalAlign = VerticalAlign.Middle;
            tbElectronicKeyName.Style.TextAlign = HorizontalAlign.Left;
        }
        private void tbElectronicKeyMarkingStyle()
        {
            tbElectronicKeyMarking = new TextBox();
            tbElectronicKeyMarking.Location = new PointU(Unit.Cm(7), Unit.Cm(3.25));
            tbElectronicKeyMarking.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
            tbElectronicKeyMarking.Value = ServiceLocator.Current.GetService<ILanguageManager>()["electronicKeyMarking"];
            tbElectronicKeyMarking.Style.Font.Size = Unit.Point(10);
            tbElectronicKeyMarking.Style.Font.Bold = true;
            tbElectronicKeyMarking.Style.VerticalAlign = VerticalAlign.Middle;
            tbElectronicKeyMarking.Style.TextAlign = HorizontalAlign.Left;
        }
        private void tbElectronicKeyMarkingValueStyle()
        {
            tbElectronicKeyMarkingValue = new TextBox();
            tbElectronicKeyMarkingValue.Location = new PointU(Unit.Cm(7), Unit.Cm(3.75));
            tbElectronicKeyMarkingValue.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
            // Second key column at 7 cm, under the "electronicKeyMarking" caption, showing
            // mElectronicKey.Marking.
            tbElectronicKeyMarkingValue.Value = mElectronicKey.Marking;
            tbElectronicKeyMarkingValue.Style.Font.Size = Unit.Point(10);
            tbElectronicKeyMarkingValue.Style.VerticalAlign = VerticalAlign.Middle;
            tbElectronicKeyMarkingValue.Style.TextAlign = HorizontalAlign.Left;
        }
        private void pbWincliqStyle()
        {
            // The icon covers x 0.7 to 2.9 cm and y 0.2 to 2.1 cm, so it stays left of the first
            // text column at 4 cm.
            picWincliq = new PictureBox();
            picWincliq.Location = new PointU(Unit.Cm(0.7), Unit.Cm(0.2));
            picWincliq.MimeType = "image/x-icon";
            picWincliq.Size = new SizeU(Unit.Cm(2.2), Unit.Cm(1.9));
            // ScaleProportional fits the image into the 2.2 × 1.9 cm box without changing its
            // aspect ratio.
            picWincliq.Sizing = ImageSizeMode.ScaleProportional;
            // Telerik resolves this file path when the report is rendered, so the file is read
            // then, not when this method runs.
            picWincliq.Value = @"c:\wincliq\scripts\lokales_icon.ico";
        }
        /// <summary>
        /// Builds two boxes: the bold page information caption and, below it, the report date
        /// value. reportHeaderSetion adds both.
        /// </summary>
        private void tbPageInformationStyle()
        {
            tbPageInformation = new TextBox();
            tbPageInformation.Location = new PointU(Unit.Cm(13.5), Unit.Cm(0.5));
            tbPageInformation.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
            tbPageInformation.Value = ServiceLocator.Current.GetService<ILanguageManager>()["pageInformationText"];
            tbPageInformation.Style.Font.Size = Unit.Point(10);
            tbPageInformation.Style.Font.Bold = true;
            tbPageInformation.Style.VerticalAlign = VerticalAlign.Top;
            tbPageInformation.Style.TextAlign = HorizontalAlign.Left;

            tbReportDate = new TextBox();
            tbReportDate.Location = new PointU(Unit.Cm(13.5), Unit.Cm(1));
            tbReportDate.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
            // Formats HeaderInformation.ReportDateAndTime through DateTimeToStringConverter,
            // passing null for the target type, parameter and culture. The explicit cast to string
            // throws InvalidCastException if Convert returns a non-string object, and it lets a
            // null result through.
            tbReportDate.Value = (string)new DateTimeToStringConverter().Convert(mReportInformation.HeaderInformation.ReportDateAndTime, null, null, null);
            tbReportDate.Style.Font.Size = Unit.Point(10);
            tbReportDate.Style.VerticalAlign = VerticalAlign.Top;
            tbReportDate.Style.TextAlign = HorizontalAlign.Left;
        }
        /// <summary>
        /// Joins the text for the key "systemNumber", a colon and a space, and the system number.
        /// If the key gives "System number" and SystemNumber is 42, the result is "System number:
        /// 42".
        /// </summary>
        private string GetSubTitle()
        {
            return ServiceLocator.Current.GetService<ILanguageManager>()["systemNumber"] + ": " + mReportInformation.HeaderInformation.SystemNumber;
        }

        private string GetProjectInformation()
        {
            // Built the same way as GetSubTitle, but from the key "projectName" and
            // HeaderInformation.ProjectName. A null ProjectName leaves only the key's text, the
            // colon and the space.
            return ServiceLocator.Current.GetService<ILanguageManager>()["projectName"] + ": " + mReportInformation.HeaderInformation.ProjectName;
        }
    }
}
