/*
 * Builds the page header and report header sections of a landscape Telerik report about one
 * cylinder. Generate stores its inputs in fields. SetStyle then adds a font rule to the report's
 * style sheet and creates every text and picture box, with fixed centimetre positions and
 * localized labels. GeneratePageHeader and GenerateReportHeader then put those boxes into new
 * sections, which Generate appends to the report. The section methods only read box fields that
 * SetStyle fills, so SetStyle has to run before them.
 */
using ElvoTor.DataModel;
using ElvoTor.ValueConverters.DateAndTime;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.Generic;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;
using D = Telerik.Reporting.Drawing;

namespace ElvoTor.Managers.Reports.ReportHeaders
{
  /// <summary>
  /// Every box and both sections live in instance fields that each Generate call overwrites, so one
  /// instance carries the state of only its latest generation.
  /// </summary>
  public class LandscapeCylinderInformationReportHeaderGenerator
  {
    #region Constants

    /// <summary>
    /// Name assigned to the report header section built by GenerateReportHeader.
    /// </summary>
    private const string C_REPORT_HEADER_SECTION = "ReportHeaderSection";

    #endregion Constants


    #region Fields

    /// <summary>
    /// Copied from ReportInformation.ReportTitle and used as the first part of the page header
    /// text.
    /// </summary>
    private string _reportTitle;

    private Telerik.Reporting.Report _reportDefinition;
    private Telerik.Reporting.ReportHeaderSection _reportHeaderSection;
    private Telerik.Reporting.PageHeaderSection _pageHeaderSectionDefinition;

    private TextBox _reportLabelTextBox;

    private PictureBox _simplexLogoImageBox;

    private TextBox _dateAndTimeLabelTextBox;
    private TextBox _dateAndTimeValueTextBox;

    private TextBox _systemKeyLabelTextBox;
    private TextBox _projectKeyLabelTextBox;
    private TextBox _systemKeyValueTextBox;
    private TextBox _projectKeyValueTextBox;
    private TextBox _partTableTitleTextBox;
    private TextBox _nameLabelTextBox;
    private TextBox _nameValueTextBox;
    private TextBox _markingLabelTextBox;
    private TextBox _markingValueTextBox;
    private TextBox _altMarkingLabelTextBox;
    private TextBox _altMarkingValueTextBox;

    /// <summary>
    /// The two inputs below are captured by Generate and read by the Set* and Get* methods, so
    /// those methods must only run after Generate has set them.
    /// </summary>
    private ReportInformation _reportInformation;
    private Cylinder _cylinder;

    #endregion Fields


    #region Constructors

    public LandscapeCylinderInformationReportHeaderGenerator()
    {
    }

    #endregion


    #region Methods

    /// <summary>
    /// Changes and returns the same report instance it receives: its style sheet gains one rule and
    /// its items gain a page header and a report header. reportInformation and its
    /// HeaderInformation are dereferenced, and so is cylinder in SetPartTableStyle, so none of them
    /// can be null.
    /// </summary>
    public Telerik.Reporting.Report Generate(Telerik.Reporting.Report report, ReportInformation reportInformation, Cylinder cylinder)
    {
      _reportDefinition = report;
      _reportInformation = reportInformation;
      _reportTitle = reportInformation.ReportTitle;
      _cylinder = cylinder;

      // Must run before the two section builders, because it creates the boxes they add.
      SetStyle();

      GeneratePageHeader();
      _reportDefinition.Items.Add(_pageHeaderSectionDefinition);

      GenerateReportHeader();
      _reportDefinition.Items.Add(_reportHeaderSection);

      return _reportDefinition;
    }

    private void GeneratePageHeader()
    {
      _pageHeaderSectionDefinition = new PageHeaderSection();
      // One centimetre tall, which holds the 0.6 cm title box placed at its top-left corner.
      _pageHeaderSectionDefinition.Height = D.Unit.Cm(1);

      _pageHeaderSectionDefinition.Items.Add(_reportLabelTextBox);
    }

    private void GenerateReportHeader()
    {
      _reportHeaderSection = new ReportHeaderSection();

      // Five centimetres fit the lowest boxes, which start at 3.75 cm and are 0.6 cm tall, so they
      // end at 4.35 cm.
      _reportHeaderSection.Height = Unit.Cm(5);
      _reportHeaderSection.Name = C_REPORT_HEADER_SECTION;

      _reportHeaderSection.Items.Add(_systemKeyLabelTextBox);
      _reportHeaderSection.Items.Add(_systemKeyValueTextBox);
      _reportHeaderSection.Items.Add(_projectKeyLabelTextBox);
      _reportHeaderSection.Items.Add(_projectKeyValueTextBox);
      _reportHeaderSection.Items.Add(_simplexLogoImageBox);
      _reportHeaderSection.Items.Add(_dateAndTimeLabelTextBox);
      _reportHeaderSection.Items.Add(_dateAndTimeValueTextBox);
      _reportHeaderSection.Items.Add(_partTableTitleTextBox);
      _reportHeaderSection.Items.Add(_nameLabelTextBox);
      _reportHeaderSection.Items.Add(_nameValueTextBox);
      _reportHeaderSection.Items.Add(_markingLabelTextBox);
      _reportHeaderSection.Items.Add(_markingValueTextBox);
      _reportHeaderSection.Items.Add(_altMarkingLabelTextBox);
      _reportHeaderSection.Items.Add(_altMarkingValueTextBox);
    }

    /// <summary>
    /// First registers a style rule that sets the font for all TextBox and Table items. Then it
    /// calls one builder per header area; each builder creates and positions its own boxes.
    /// </summary>
    private void SetStyle()
    {
      var styleRuleBase = new StyleRule();
      styleRuleBase.Selectors.AddRange(new ISelector[]
      {
         new TypeSelector(typeof(TextBox)),
         new TypeSelector(typeof(Table))
      });
      // The font name is read straight from Localize, while label texts elsewhere go through the
      // ILanguageManager indexer.
      styleRuleBase.Style.Font.Name = Localize.Report_Body_LabelFontName;
      _reportDefinition.StyleSheet.AddRange(new StyleRule[]
      {
        styleRuleBase
      });

      // SetTitleStyle reads _reportTitle and _reportInformation, which Generate sets before
      // calling SetStyle.
      SetTitleStyle();
      SetDateTimeStyle();
      SetPictureLogoStyle();
      SetSystemKeyStyle();
      SetProjectKeyStyle();
      SetPartTableStyle();
    }

    private void SetTitleStyle()
    {
      _reportLabelTextBox = new TextBox();
      _reportLabelTextBox.Location = new D.PointU(D.Unit.Cm(0), D.Unit.Cm(0));
      // Spans 27 cm, the same right edge as the date column, which starts at 19 cm and is 8 cm
      // wide.
      _reportLabelTextBox.Size = new D.SizeU(D.Unit.Cm(27), D.Unit.Cm(0.6));
      // Joins four pieces with Localize.Common_Space between them: the title, the cylinder label
      // plus the system number, and then the project label plus the project name.
      _reportLabelTextBox.Value = _reportTitle + Localize.Common_Space + GetPartNumberValue() + Localize.Common_Space + GetPartNameValue();
      _reportLabelTextBox.Style.Font.Size = D.Unit.Point(11);
      // A thin solid bottom border underlines the title across the page width.
      _reportLabelTextBox.Style.BorderStyle.Bottom = BorderType.Solid;
      _reportLabelTextBox.Style.BorderWidth.Bottom = D.Unit.Point(0.5);
    }

    private void SetSystemKeyStyle()
    {
      _systemKeyLabelTextBox = new TextBox();
      // The header uses two rows: labels at 0.5 cm and values at 1 cm. The system key column
      // starts at 4 cm, to the right of the logo, whose right edge is at 0.7 + 2.2 = 2.9 cm.
      _systemKeyLabelTextBox.Location = new PointU(D.Unit.Cm(4), D.Unit.Cm(0.5));
      _systemKeyLabelTextBox.Size = new D.SizeU(D.Unit.Cm(6), D.Unit.Cm(0.6));
      // Resolves the language manager from the service locator on each use and indexes it with a
      // localization key to get the display text.
      _systemKeyLabelTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()[Localize.Report_Body_SystemKey];
      _systemKeyLabelTextBox.Style.Font.Size = Unit.Point(10);
      _systemKeyLabelTextBox.Style.Font.Bold = true;
      _systemKeyLabelTextBox.Style.VerticalAlign = VerticalAlign.Top;
      _systemKeyLabelTextBox.Style.TextAlign = HorizontalAlign.Left;

      _systemKeyValueTextBox = new TextBox();
      _systemKeyValueTextBox.Location = new PointU(D.Unit.Cm(4), D.Unit.Cm(1));
      _systemKeyValueTextBox.Size = new D.SizeU(D.Unit.Cm(6), D.Unit.Cm(0.6));
      // The same SystemNumber also appears in the page title through GetPartNumberValue.
      _systemKeyValueTextBox.Value = _reportInformation.HeaderInformation.SystemNumber;
      _systemKeyValueTextBox.Style.Font.Size = Unit.Point(10);
      _systemKeyValueTextBox.Style.VerticalAlign = VerticalAlign.Top;
      _systemKeyValueTextBox.Style.TextAlign = HorizontalAlign.Left;
    }

    private void SetProjectKeyStyle()
    {
      _projectKeyLabelTextBox = new TextBox();
      // The project column starts at 12 cm and uses the same label and value rows as the system
      // key column.
      _projectKeyLabelTextBox.Location = new PointU(D.Unit.Cm(12), D.Unit.Cm(0.5));
      _projectKeyLabelTextBox.Size = new D.SizeU(D.Unit.Cm(8), D.Unit.Cm(0.6));
      _projectKeyLabelTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()[Localize.Report_Body_ProjectKey];
      _projectKeyLabelTextBox.Style.Font.Size = Unit.Point(10);
      _projectKeyLabelTextBox.Style.Font.Bold = true;
      _projectKeyLabelTextBox.Style.VerticalAlign = VerticalAlign.Top;
      _projectKeyLabelTextBox.Style.TextAlign = HorizontalAlign.Left;

      _projectKeyValueTextBox = new TextBox();
      _projectKeyValueTextBox.Location = new PointU(D.Unit.Cm(12), D.Unit.Cm(1));
      _projectKeyValueTextBox.Size = new D.SizeU(D.Unit.Cm(8), D.Unit.Cm(0.6));
      // The same ProjectName also appears in the page title through GetPartNameValue.
      _projectKeyValueTextBox.Value = _reportInformation.HeaderInformation.ProjectName;
      _projectKeyValueTextBox.Style.Font.Size = Unit.Point(10);
      _projectKeyValueTextBox.Style.VerticalAlign = VerticalAlign.Top;
      _projectKeyValueTextBox.Style.TextAlign = HorizontalAlign.Left;
    }

    private void SetPictureLogoStyle()
    {
      _simplexLogoImageBox = new PictureBox();
      // A 2.2 by 1.9 cm box near the top-left corner. ScaleProportional fits the bitmap inside
      // that box while keeping its aspect ratio.
      _simplexLogoImageBox.Location = new PointU(D.Unit.Cm(0.7), D.Unit.Cm(0.2));
      _simplexLogoImageBox.MimeType = "image/bmp";
      _simplexLogoImageBox.Size = new D.SizeU(D.Unit.Cm(2.2), D.Unit.Cm(1.9));
      _simplexLogoImageBox.Sizing = ImageSizeMode.ScaleProportional;
      // The image source is given as a relative file path string, not as embedded image data.
      _simplexLogoImageBox.Value = @".\img\SimplexLogo.bmp";
    }

    private void SetDateTimeStyle()
    {
      _dateAndTimeLabelTextBox = new TextBox();
      // The date column starts at 19 cm, right-aligned with the end of the 27 cm title.
      _dateAndTimeLabelTextBox.Location = new PointU(D.Unit.Cm(19), D.Unit.Cm(0.5));
      _dateAndTimeLabelTextBox.Size = new D.SizeU(D.Unit.Cm(8), D.Unit.Cm(0.6));
      _dateAndTimeLabelTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()[Localize.Report_Body_DateAndTime];
      _dateAndTimeLabelTextBox.Style.Font.Size = Unit.Point(10);
      _dateAndTimeLabelTextBox.Style.Font.Bold = true;
      _dateAndTimeLabelTextBox.Style.VerticalAlign = VerticalAlign.Top;
      _dateAndTimeLabelTextBox.Style.TextAlign = HorizontalAlign.Left;

      var dateTimeToStringConverter = new DateTimeToStringConverter();

      _dateAndTimeValueTextBox = new TextBox();
      _dateAndTimeValueTextBox.Location = new PointU(D.Unit.Cm(19), D.Unit.Cm(1));
      _dateAndTimeValueTextBox.Size = new D.SizeU(D.Unit.Cm(8), D.Unit.Cm(0.6));
      // Calls the converter with null for target type, parameter and culture. The `as string` cast
      // leaves the value null if the converter returns anything other than a string.
      _dateAndTimeValueTextBox.Value = dateTimeToStringConverter.Convert(_reportInformation.HeaderInformation.ReportDateAndTime, null, null, null) as string;
      _dateAndTimeValueTextBox.Style.Font.Size = Unit.Point(10);
      _dateAndTimeValueTextBox.Style.VerticalAlign = VerticalAlign.Top;
      _dateAndTimeValueTextBox.Style.TextAlign = HorizontalAlign.Left;
    }

    /// <summary>
    /// Lays out a small part table with three columns at 0.5, 8 and 13.5 cm. Its title is at 2.5
    /// cm, its labels at 3.25 cm and its values at 3.75 cm.
    /// </summary>
    private void SetPartTableStyle()
    {
      _partTableTitleTextBox = new TextBox();
      _partTableTitleTextBox.Location = new PointU(D.Unit.Cm(0.5), D.Unit.Cm(2.5));
      _partTableTitleTextBox.Size = new D.SizeU(D.Unit.Cm(10), D.Unit.Cm(0.6));
      _partTableTitleTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()[Localize.CylinderInformationExport_RenderPartTable_Title];
      _partTableTitleTextBox.Style.Font.Size = Unit.Point(12);
      _partTableTitleTextBox.Style.Font.Bold = true;
      _partTableTitleTextBox.Style.VerticalAlign = VerticalAlign.Middle;
      _partTableTitleTextBox.Style.TextAlign = HorizontalAlign.Left;

      // This value box is created before its label. Positions are absolute, so the order in which
      // boxes are created does not affect the layout.
      _nameValueTextBox = new TextBox();
      _nameValueTextBox.Location = new PointU(D.Unit.Cm(0.5), D.Unit.Cm(3.75));
      _nameValueTextBox.Size = new D.SizeU(D.Unit.Cm(4), D.Unit.Cm(0.6));
      _nameValueTextBox.Value = _cylinder.Name;
      _nameValueTextBox.Style.Font.Size = Unit.Point(10);
      _nameValueTextBox.Style.VerticalAlign = VerticalAlign.Middle;
      _nameValueTextBox.Style.TextAlign = HorizontalAlign.Left;

      _nameLabelTextBox = new TextBox();
      _nameLabelTextBox.Location = new PointU(D.Unit.Cm(0.5), D.Unit.Cm(3.25));
      _nameLabelTextBox.Size = new D.SizeU(D.Unit.Cm(4), D.Unit.Cm(0.6));
      _nameLabelTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()[Localize.CylinderInformationExport_RenderPartTable_Name];
      _nameLabelTextBox.Style.Font.Size = Unit.Point(10);
      _nameLabelTextBox.Style.Font.Bold = true;
      _nameLabelTextBox.Style.VerticalAlign = VerticalAlign.Middle;
      _nameLabelTextBox.Style.TextAlign = HorizontalAlign.Left;

      _markingLabelTextBox = new TextBox();
      _markingLabelTextBox.Location = new PointU(D.Unit.Cm(8), D.Unit.Cm(3.25));
      _markingLabelTextBox.Size = new D.SizeU(D.Unit.Cm(4), D.Unit.Cm(0.6));
      _markingLabelTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()[Localize.CylinderInformationExport_RenderPartTable_Marking];
      _markingLabelTextBox.Style.Font.Size = Unit.Point(10);
      _markingLabelTextBox.Style.Font.Bold = true;
      _markingLabelTextBox.Style.VerticalAlign = VerticalAlign.Middle;
      _markingLabelTextBox.Style.TextAlign = HorizontalAlign.Left;

      _markingValueTextBox = new TextBox();
      _markingValueTextBox.Location = new PointU(D.Unit.Cm(8), D.Unit.Cm(3.75));
      _markingValueTextBox.Size = new D.SizeU(D.Unit.Cm(4), D.Unit.Cm(0.6));
      _markingValueTextBox.Value = _cylinder.Marking;
      _markingValueTextBox.Style.Font.Size = Unit.Point(10);
      _markingValueTextBox.Style.VerticalAlign = VerticalAlign.Middle;
      _markingValueTextBox.Style.TextAlign = HorizontalAlign.Left;

      // The label text comes from the revision-number key, while the value box below shows the
      // cylinder's AltMarking.
      _altMarkingLabelTextBox = new TextBox();
      _altMarkingLabelTextBox.Location = new PointU(D.Unit.Cm(13.5), D.Unit.Cm(3.25));
      _altMarkingLabelTextBox.Size = new D.SizeU(D.Unit.Cm(4), D.Unit.Cm(0.6));
      _altMarkingLabelTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()[Localize.CylinderInformationExport_RenderPartTable_RevisionNumber];
      _altMarkingLabelTextBox.Style.Font.Size = Unit.Point(10);
      _altMarkingLabelTextBox.Style.Font.Bold = true;
      _altMarkingLabelTextBox.Style.VerticalAlign = VerticalAlign.Middle;
      _altMarkingLabelTextBox.Style.TextAlign = HorizontalAlign.Left;

      _altMarkingValueTextBox = new TextBox();
      _altMarkingValueTextBox.Location = new PointU(D.Unit.Cm(13.5), D.Unit.Cm(3.75));
      _altMarkingValueTextBox.Size = new D.SizeU(D.Unit.Cm(4), D.Unit.Cm(0.6));
      _altMarkingValueTextBox.Value = _cylinder.AltMarking;
      _altMarkingValueTextBox.Style.Font.Size = Unit.Point(10);
      _altMarkingValueTextBox.Style.VerticalAlign = VerticalAlign.Middle;
      _altMarkingValueTextBox.Style.TextAlign = HorizontalAlign.Left;
    }

    #endregion Methods


    #region Backing Method

    /// <summary>
    /// Returns the localized cylinder label followed by the system number. It is used only in the
    /// page title.
    /// </summary>
    private string GetPartNumberValue()
    {
      return ServiceLocator.Current.GetService<ILanguageManager>()[Localize.Report_Body_Cylinder]
        + Localize.Common_Space + _reportInformation.HeaderInformation.SystemNumber;
    }

    /// <summary>
    /// Returns the localized project-name label followed by the project name. It is used only in
    /// the page title.
    /// </summary>
    private string GetPartNameValue()
    {
      return ServiceLocator.Current.GetService<ILanguageManager>()[Localize.Report_Body_ProjectName]
        + Localize.Common_Space + _reportInformation.HeaderInformation.ProjectName;
    }

    #endregion
  }
}
