/*
 * Builds the header area of a Telerik report in code. Generate stores its inputs in fields,
 * creates every text box, and then attaches two sections: a page header holding the title line,
 * and a report header holding a grid of bold label boxes with value boxes under them. The text
 * boxes are fields shared between the creation methods and the section methods, so creation must
 * finish before the sections are filled. Label texts come from the ILanguageManager resolved
 * through ServiceLocator, while the title and date come from the ReportInformation passed in. The
 * isExtension flag adds one more bold label at the bottom of the report header.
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
    /// Keeps per-call state in fields, so one instance serves one Generate call at a time; a later
    /// call overwrites every field and builds fresh boxes.
    /// </summary>
    public class ImportIssuesListReportHeaderGenerator
    {
        /// <summary>
        /// Used as the Name of the report header section, so code that looks the section up by name
        /// finds it under this string.
        /// </summary>
        private const string ReportHeaderSection = "ReportHeaderSection";

        /// <summary>
        /// Copied from ReportInformation.ReportTitle in Generate and shown in the page header text
        /// box.
        /// </summary>
        private string _headerText;
        private Report _report;
        private ReportHeaderSection _reportHeaderSection;
        private PageHeaderSection _pageHeaderSection;
        private TextBox _headerTextBox;
        private TextBox _headerFormTextBox;
        private TextBox _headerFormContentTextBox;
        private TextBox _headerCompanyTextBox;
        private TextBox _headerCompanyContentTextBox;
        private TextBox _headerDeviceTextBox;
        private TextBox _headerDeviceContentTextBox;
        private TextBox _headerDateTextBox;
        private TextBox _headerDateContentTextBox;
        private TextBox _headerReportTitleTextBox;
        private TextBox _headerReportTitleContentTextBox;
        private TextBox _headerIssuesFoundTextBox;
        private ReportInformation _reportInformation;

        /// <summary>
        /// Read by both InitializeComponent and InitializeComponentReportHeaderSection; it must be
        /// set before either runs so that the issues label is either created and added, or neither.
        /// </summary>
        private bool _isExtension;

        public ImportIssuesListReportHeaderGenerator()
        {
        }

        /// <summary>
        /// Adds two sections to the given report and returns that same instance, not a copy.
        /// reportInformation is dereferenced for ReportTitle and later for
        /// HeaderInformation.ReportDateAndTime, so neither may be null.
        /// </summary>
        public Report Generate(Report report, ReportInformation reportInformation, bool isExtension)
        {
            _report = report;
            _reportInformation = reportInformation;
            _headerText = reportInformation.ReportTitle;
            _isExtension = isExtension;

            // Creates all text boxes first, because the two section methods below only add the
            // existing field values; calling them earlier would add null items.
            InitializeComponent();

            InitializeComponent_PageHeaderSection();

            // The page header goes in before the report header, and both are attached by adding
            // them to the report's Items.
            _report.Items.Add(_pageHeaderSection);

            InitializeComponentReportHeaderSection();

            _report.Items.Add(_reportHeaderSection);

            return _report;
        }

        /// <summary>
        /// Holds only the title box, so the report title appears as the 1 cm strip at the top of
        /// the page header.
        /// </summary>
        private void InitializeComponent_PageHeaderSection()
        {
            _pageHeaderSection = new PageHeaderSection();
            _pageHeaderSection.Height = Unit.Cm(1);

            // The title box is 0.6 cm tall at offset 0, leaving 0.4 cm of the 1 cm section blank
            // below its bottom border.
            _pageHeaderSection.Items.Add(_headerTextBox);
        }

        /// <summary>
        /// Fills the 3 cm report header with five label/value pairs in a fixed order. The optional
        /// issues label is added last, and only when the extension flag is set.
        /// </summary>
        private void InitializeComponentReportHeaderSection()
        {
            this._reportHeaderSection = new ReportHeaderSection();
            this._reportHeaderSection.Height = Unit.Cm(3);
            this._reportHeaderSection.Name = ReportHeaderSection;
            this._reportHeaderSection.Items.Add(this._headerFormTextBox);
            this._reportHeaderSection.Items.Add(this._headerFormContentTextBox);
            this._reportHeaderSection.Items.Add(this._headerCompanyTextBox);
            this._reportHeaderSection.Items.Add(this._headerCompanyContentTextBox);
            this._reportHeaderSection.Items.Add(this._headerDeviceTextBox);
            this._reportHeaderSection.Items.Add(this._headerDeviceContentTextBox);
            this._reportHeaderSection.Items.Add(this._headerDateTextBox);
            this._reportHeaderSection.Items.Add(this._headerDateContentTextBox);
            this._reportHeaderSection.Items.Add(this._headerReportTitleTextBox);
            this._reportHeaderSection.Items.Add(this._headerReportTitleContentTextBox);

            if (_isExtension)
            {
                this._reportHeaderSection.Items.Add(this._headerIssuesFoundTextBox);
            }
        }

        /// <summary>
        /// The order of these calls does not affect layout, since each box gets an absolute
        /// position. The date box does need _reportInformation, which Generate sets beforehand.
        /// </summary>
        private void InitializeComponent()
        {
            this.InitializeComponent_HeaderTextBox();
            this.InitializeComponent_HeaderFormTextBox();
            this.InitializeComponent_HeaderCompanyTextBox();
            this.InitializeComponent_HeaderDeviceTextBox();
            this.InitializeComponent_HeaderDateTextBox();
            this.InitializeComponent_ReportTitleTextBox();

            if (_isExtension)
            {
                this.InitializeComponent_HeaderIssuesFoundTextBox();
            }
        }

        /// <summary>
        /// Spans 18 cm across the page header with a 0.5 pt solid bottom border under bold 14 px
        /// text, larger than the 12 px used in the report header.
        /// </summary>
        private void InitializeComponent_HeaderTextBox()
        {
            _headerTextBox = new TextBox();
            _headerTextBox.Location = new PointU(Unit.Cm(0), Unit.Cm(0));
            _headerTextBox.Size = new SizeU(Unit.Cm(18), Unit.Cm(0.6));
            _headerTextBox.Value = _headerText;
            _headerTextBox.Style.Font.Size = Unit.Pixel(14);
            _headerTextBox.Style.BorderStyle.Bottom = BorderType.Solid;
            _headerTextBox.Style.BorderWidth.Bottom = Unit.Point(0.5);
            _headerTextBox.Style.Font.Bold = true;
        }

        /// <summary>
        /// Each of these methods builds a bold label at y = 0.5 cm and its value box directly under
        /// it at y = 1.1 cm. That is 0.5 plus the 0.6 cm box height, so label and value meet
        /// without overlapping vertically.
        /// </summary>
        private void InitializeComponent_HeaderFormTextBox()
        {
            this._headerFormTextBox = new TextBox();
            this._headerFormTextBox.Location = new PointU(Unit.Cm(0), Unit.Cm(0.5));
            this._headerFormTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));

            // The language manager is resolved anew for each label, and the string key selects the
            // localized text that is shown.
            this._headerFormTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["module_Form"];
            this._headerFormTextBox.Style.Font.Size = Unit.Pixel(12);
            this._headerFormTextBox.Style.Font.Bold = true;
            this._headerFormTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            this._headerFormTextBox.Style.TextAlign = HorizontalAlign.Left;

            this._headerFormContentTextBox = new TextBox();
            this._headerFormContentTextBox.Location = new PointU(Unit.Cm(0), Unit.Cm(1.1));
            this._headerFormContentTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));

            // This value is a fixed literal, not looked up through the language manager like the
            // labels.
            this._headerFormContentTextBox.Value = "Apparat:";
            this._headerFormContentTextBox.Style.Font.Size = Unit.Pixel(12);
            this._headerFormContentTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            this._headerFormContentTextBox.Style.TextAlign = HorizontalAlign.Left;
        }

        private void InitializeComponent_HeaderCompanyTextBox()
        {
            this._headerCompanyTextBox = new TextBox();
            // Columns start at x = 0, 4, 7.5 and 12.5 cm. With widths of 4, 4, 5 and 5 cm, the
            // right edge of the date column falls at 17.5 cm, within the 18 cm title line.
            this._headerCompanyTextBox.Location = new PointU(Unit.Cm(4), Unit.Cm(0.5));
            this._headerCompanyTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));

            this._headerCompanyTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["title_Controls_Company"];
            this._headerCompanyTextBox.Style.Font.Size = Unit.Pixel(12);
            this._headerCompanyTextBox.Style.Font.Bold = true;
            this._headerCompanyTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            this._headerCompanyTextBox.Style.TextAlign = HorizontalAlign.Center;

            this._headerCompanyContentTextBox = new TextBox();
            this._headerCompanyContentTextBox.Location = new PointU(Unit.Cm(4), Unit.Cm(1.1));
            this._headerCompanyContentTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            this._headerCompanyContentTextBox.Value = "";
            this._headerCompanyContentTextBox.Style.Font.Size = Unit.Pixel(12);
            this._headerCompanyContentTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            this._headerCompanyContentTextBox.Style.TextAlign = HorizontalAlign.Center;
        }

        /// <summary>
        /// Third column, 5 cm wide starting at 7.5 cm; its label text comes from the language
        /// manager like the other labels.
        /// </summary>
        private void InitializeComponent_HeaderDeviceTextBox()
        {
            this._headerDeviceTextBox = new TextBox();
            this._headerDeviceTextBox.Location = new PointU(Unit.Cm(7.5), Unit.Cm(0.5));
            this._headerDeviceTextBox.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
            this._headerDeviceTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["common_UploadSuccessful"];
            this._headerDeviceTextBox.Style.Font.Size = Unit.Pixel(12);
            this._headerDeviceTextBox.Style.Font.Bold = true;
            this._headerDeviceTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            this._headerDeviceTextBox.Style.TextAlign = HorizontalAlign.Center;

            this._headerDeviceContentTextBox = new TextBox();
            this._headerDeviceContentTextBox.Location = new PointU(Unit.Cm(7.5), Unit.Cm(1.1));
            this._headerDeviceContentTextBox.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
            this._headerDeviceContentTextBox.Value = "";
            this._headerDeviceContentTextBox.Style.Font.Size = Unit.Pixel(12);
            this._headerDeviceContentTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            this._headerDeviceContentTextBox.Style.TextAlign = HorizontalAlign.Center;
        }

        /// <summary>
        /// Right-aligned column, so both the label and the date end flush at 17.5 cm.
        /// </summary>
        private void InitializeComponent_HeaderDateTextBox()
        {
            this._headerDateTextBox = new TextBox();
            this._headerDateTextBox.Location = new PointU(Unit.Cm(12.5), Unit.Cm(0.5));
            this._headerDateTextBox.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));

            this._headerDateTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["body_Date"];
            this._headerDateTextBox.Style.Font.Size = Unit.Pixel(12);
            this._headerDateTextBox.Style.Font.Bold = true;
            this._headerDateTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            this._headerDateTextBox.Style.TextAlign = HorizontalAlign.Right;

            this._headerDateContentTextBox = new TextBox();
            this._headerDateContentTextBox.Location = new PointU(Unit.Cm(12.5), Unit.Cm(1.1));
            this._headerDateContentTextBox.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
            // Formats ReportDateAndTime with the converter, called directly with its other three
            // arguments left null, and casts the object it returns to string. If Convert returned
            // a non-string object, the cast would throw InvalidCastException.
            this._headerDateContentTextBox.Value = (string) new DateTimeNoSecondsToStringConverter().Convert(_reportInformation.HeaderInformation.ReportDateAndTime, null, null, null);
            this._headerDateContentTextBox.Style.Font.Size = Unit.Pixel(12);
            this._headerDateContentTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            this._headerDateContentTextBox.Style.TextAlign = HorizontalAlign.Right;
        }

        /// <summary>
        /// Second row of the report header: a 15 cm wide label at y = 2 cm with a taller value box
        /// beneath it.
        /// </summary>
        private void InitializeComponent_ReportTitleTextBox()
        {
            this._headerReportTitleTextBox = new TextBox();
            this._headerReportTitleTextBox.Location = new PointU(Unit.Cm(0), Unit.Cm(2));
            this._headerReportTitleTextBox.Size = new SizeU(Unit.Cm(15), Unit.Cm(0.6));

            this._headerReportTitleTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["label_ExaminationResults"];
            this._headerReportTitleTextBox.Style.Font.Size = Unit.Pixel(12);
            this._headerReportTitleTextBox.Style.Font.Bold = true;
            this._headerReportTitleTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            this._headerReportTitleTextBox.Style.TextAlign = HorizontalAlign.Left;

            this._headerReportTitleContentTextBox = new TextBox();
            // Starts at 2.6 cm, which is the label's 2 cm plus its 0.6 cm height. At 1.6 cm tall
            // and top-aligned, its text begins at the top and has room for more than one line.
            this._headerReportTitleContentTextBox.Location = new PointU(Unit.Cm(0), Unit.Cm(2.6));
            this._headerReportTitleContentTextBox.Size = new SizeU(Unit.Cm(15), Unit.Cm(1.6));
            this._headerReportTitleContentTextBox.Value = "XXX";
            this._headerReportTitleContentTextBox.Style.Font.Size = Unit.Pixel(12);
            this._headerReportTitleContentTextBox.Style.VerticalAlign = VerticalAlign.Top;
            this._headerReportTitleContentTextBox.Style.TextAlign = HorizontalAlign.Left;
        }

        /// <summary>
        /// Called only when _isExtension is true, so otherwise this field stays null. For that
        /// reason InitializeComponentReportHeaderSection checks the same flag before adding it.
        /// </summary>
        private void InitializeComponent_HeaderIssuesFoundTextBox()
        {
            this._headerIssuesFoundTextBox = new TextBox();
            this._headerIssuesFoundTextBox.Location = new PointU(Unit.Cm(0), Unit.Cm(3.3));
            this._headerIssuesFoundTextBox.Size = new SizeU(Unit.Cm(15), Unit.Cm(0.6));

            this._headerIssuesFoundTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["body_IssuesFound"];
            this._headerIssuesFoundTextBox.Style.Font.Size = Unit.Pixel(12);
            this._headerIssuesFoundTextBox.Style.Font.Bold = true;
            this._headerIssuesFoundTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            this._headerIssuesFoundTextBox.Style.TextAlign = HorizontalAlign.Left;
        }
    }
}
