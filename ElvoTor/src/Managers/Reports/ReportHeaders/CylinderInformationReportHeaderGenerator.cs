/*
 * Builds the header part of a Telerik report about one cylinder: a page header that repeats on
 * each page and a report header block with localized labels, the cylinder's name and markings, the
 * report date and a picture. Generate stores its arguments in fields. The Initialize methods then
 * read those fields to create each text box or picture box at fixed centimetre positions. The two
 * section builders collect these items into sections, and Generate appends the sections to the
 * report. Localized label text comes from the ILanguageManager returned by ServiceLocator.Current,
 * indexed by string keys. All state lives in instance fields, so the initializers work only after
 * Generate has set them.
 */
using System;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.ValueConverters.DateAndTime;
using ElvoTor.Utils.DependencyInjection;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace ElvoTor.Managers.Reports.ReportHeaders
{
	/// <summary>
	/// Holds every report item it creates in a field, so each Initialize method fills one field and
	/// the section builders add those fields to their sections afterwards.
	/// </summary>
	public class CylinderInformationReportHeaderGenerator
	{
		private string _reportTitle;
		private Report _report;
		private ReportHeaderSection _headerSection;
		private PageHeaderSection _pageHeaderSection;
		private TextBox _reportTitleTextBox;
		private TextBox _projectNameTextBox;
		private TextBox _systemNumberTextBox;
		private TextBox _projectNameTitleTextBox;
		private TextBox _systemNumberTitleTextBox;
		private PictureBox _cyclePicture;
		private TextBox _creationDateTitleTextBox;
		private TextBox _creationDateTextBox;
		private TextBox _cylinderSectionTitleTextBox;
		private TextBox _reportDateTextBox;
		private TextBox _nameTitleTextBox;
		private TextBox _nameTextBox;
		private TextBox _nameValueTextBox;
		private TextBox _markingTitleTextBox;
		private TextBox _markingTextBox;
		private TextBox _altMarkingTitleTextBox;
		private TextBox _altMarkingTextBox;
		/// <summary>
		/// Source of the title, project name, system number and report date; set by Generate and
		/// read by the initializers and the two Get methods.
		/// </summary>
		private ReportInformation _reportInformation;
		/// <summary>
		/// Supplies the Name, Marking and AltMarking values shown in the report header; set by
		/// Generate before any initializer reads it.
		/// </summary>
		private ElvoTor.DataModel.Cylinder _cylinder;
		private const string _ReportHeaderSection = "ReportHeaderSection";

		public CylinderInformationReportHeaderGenerator()
		{
		}

		/// <summary>
		/// Adds the stylesheet rule, the page header and the report header section to the given
		/// report, and returns the same report instance. Each call appends another style rule and
		/// another pair of sections, so calling it twice on one report adds the items twice.
		/// </summary>
		public Report Generate(Report report, ReportInformation reportInformation, ElvoTor.DataModel.Cylinder cylinder)
		{
			// These assignments must come first, because every Initialize method called below
			// reads these fields.
			_report = report;
			_reportInformation = reportInformation;
			_reportTitle = reportInformation.ReportTitle;
			_cylinder = cylinder;

			AddStyle();

			InitializePageHeader();

			// The page header is added to the report before the report header section, so it comes
			// first in the report's item list.
			_report.Items.Add(_pageHeaderSection);

			InitializeSectionHeader();

			_report.Items.Add(_headerSection);

			return _report;
		}

		private void InitializePageHeader()
		{
			_pageHeaderSection = new PageHeaderSection();

			// The page header is 1 cm tall, which leaves room for the single 0.6 cm row of title,
			// project and system-number boxes placed at y = 0.
			_pageHeaderSection.Height = Unit.Cm(1);
			_pageHeaderSection.Style.BorderStyle.Bottom = BorderType.Solid;
			_pageHeaderSection.Style.BorderWidth.Bottom = Unit.Point(0.5);

			InitializeReportTitle();
			InitializeProjectName();
			InitializeSystemNumber();

			// The three boxes sit side by side at x = 0, 6 and 12 cm, each 6 cm wide, so together
			// they span 18 cm.
			_pageHeaderSection.Items.Add(_reportTitleTextBox);
			_pageHeaderSection.Items.Add(_projectNameTextBox);
			_pageHeaderSection.Items.Add(_systemNumberTextBox);
		}

		private void InitializeSectionHeader()
		{
			_headerSection = new ReportHeaderSection();
			// At 5 cm tall, the section holds the lowest items, whose tops are at 3.75 cm and
			// whose height is 0.6 cm, so they end at 4.35 cm.
			_headerSection.Height = Unit.Cm(5);
			_headerSection.Name = "ReportHeaderSection";

			// Each call only fills its field; the order of these calls does not affect layout,
			// because every item sets its own absolute Location.
			InitializeProjectNameTitle();
			InitializeSystemNumberTitle();
			InitializeCreationDateTitle();
			InitializeCreationDate();
			InitializeCylinderSectionTitle();
			InitializeReportDate();
			InitializeCylinderName();
			InitializeCylinderNameTitle();
			InitializeCylinderNameValue();
			InitializeCylinderMarking();
			InitializeCylinderMarkingTitle();
			InitializeCylinderAltMarking();
			InitializeCylinderAltMarkingTitle();
			InitializeCylinderPicture();

			// This list decides which items the section renders; an item that is initialized but
			// not added here would not appear.
			_headerSection.Items.Add(_projectNameTitleTextBox);
			_headerSection.Items.Add(_systemNumberTitleTextBox);
			_headerSection.Items.Add(_creationDateTitleTextBox);
			_headerSection.Items.Add(_creationDateTextBox);
			_headerSection.Items.Add(_cyclePicture);
			_headerSection.Items.Add(_cylinderSectionTitleTextBox);
			_headerSection.Items.Add(_reportDateTextBox);
			_headerSection.Items.Add(_nameTitleTextBox);
			_headerSection.Items.Add(_nameTextBox);
			_headerSection.Items.Add(_nameValueTextBox);
			_headerSection.Items.Add(_markingTitleTextBox);
			_headerSection.Items.Add(_markingTextBox);
			_headerSection.Items.Add(_altMarkingTitleTextBox);
			_headerSection.Items.Add(_altMarkingTextBox);
		}

		private void AddStyle()
		{
			StyleRule defaultTextStyle = new StyleRule();
			// Both selectors apply Verdana to every TextBox and Table in the report, including
			// items added by other code, unless a more specific style overrides it.
			defaultTextStyle.Selectors.AddRange(new TypeSelector(typeof(TextBox)), new TypeSelector(typeof(Table)));
			defaultTextStyle.Style.Font.Name = "Verdana";
			_report.StyleSheet.AddRange(defaultTextStyle);
		}

		private void InitializeReportTitle()
		{
			_reportTitleTextBox = new TextBox();
			_reportTitleTextBox.Location = new PointU(Unit.Cm(0), Unit.Cm(0.0));
			_reportTitleTextBox.Size = new SizeU(Unit.Cm(6), Unit.Cm(0.6));
			_reportTitleTextBox.Style.Font.Size = Unit.Point(11);
			_reportTitleTextBox.Value = _reportTitle;
		}

		private void InitializeProjectName()
		{
			_projectNameTextBox = new TextBox();
			_projectNameTextBox.Location = new PointU(Unit.Cm(6), Unit.Cm(0.0));
			_projectNameTextBox.Size = new SizeU(Unit.Cm(6), Unit.Cm(0.6));
			_projectNameTextBox.Style.Font.Size = Unit.Point(11);
			// The box at x = 6 cm shows the system-number text built by GetSystemNumberName.
			_projectNameTextBox.Value = GetSystemNumberName();
		}

		private void InitializeSystemNumber()
		{
			_systemNumberTextBox = new TextBox();
			_systemNumberTextBox.Location = new PointU(Unit.Cm(12), Unit.Cm(0.0));
			_systemNumberTextBox.Size = new SizeU(Unit.Cm(6), Unit.Cm(0.6));
			_systemNumberTextBox.Style.Font.Size = Unit.Point(11);
			// The box at x = 12 cm shows the project-name text built by GetProjectName.
			_systemNumberTextBox.Value = GetProjectName();
		}

		private void InitializeProjectNameTitle()
		{
			_projectNameTitleTextBox = new TextBox();
			_projectNameTitleTextBox.Location = new PointU(Unit.Cm(4), Unit.Cm(0.5));
			_projectNameTitleTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
			// The label text comes from the language manager, looked up by key at the moment this
			// method runs, so it follows the language that is active then.
			_projectNameTitleTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["103"];
			_projectNameTitleTextBox.Style.Font.Size = Unit.Point(10);
			_projectNameTitleTextBox.Style.Font.Bold = true;
			_projectNameTitleTextBox.Style.VerticalAlign = VerticalAlign.Top;
			_projectNameTitleTextBox.Style.TextAlign = HorizontalAlign.Left;
		}

		private void InitializeSystemNumberTitle()
		{
			_systemNumberTitleTextBox = new TextBox();
			_systemNumberTitleTextBox.Location = new PointU(Unit.Cm(4), Unit.Cm(1.0));
			_systemNumberTitleTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
			// Unlike the other labels, this text is a fixed literal and is not looked up through
			// the language manager.
			_systemNumberTitleTextBox.Value = "CLIQ#";
			_systemNumberTitleTextBox.Style.Font.Size = Unit.Point(10);
			_systemNumberTitleTextBox.Style.VerticalAlign = VerticalAlign.Top;
			_systemNumberTitleTextBox.Style.TextAlign = HorizontalAlign.Left;
		}

		private void InitializeCreationDateTitle()
		{
			_creationDateTitleTextBox = new TextBox();
			_creationDateTitleTextBox.Location = new PointU(Unit.Cm(8.5), Unit.Cm(0.5));
			_creationDateTitleTextBox.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
			_creationDateTitleTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["53"];
			_creationDateTitleTextBox.Style.Font.Size = Unit.Point(10);
			_creationDateTitleTextBox.Style.Font.Bold = true;
			_creationDateTitleTextBox.Style.VerticalAlign = VerticalAlign.Top;
			_creationDateTitleTextBox.Style.TextAlign = HorizontalAlign.Left;
		}
		
		private void InitializeCreationDate()
		{
			_creationDateTextBox = new TextBox();
			_creationDateTextBox.Location = new PointU(Unit.Cm(8.5), Unit.Cm(1));
			_creationDateTextBox.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
			// This box shows fixed literal text rather than a value taken from _reportInformation.
			_creationDateTextBox.Value = "Creation Date";
			_creationDateTextBox.Style.Font.Size = Unit.Point(10);
			_creationDateTextBox.Style.VerticalAlign = VerticalAlign.Top;
			_creationDateTextBox.Style.TextAlign = HorizontalAlign.Left;
		}

		/// <summary>
		/// The picture sits in the top-left corner, from 0.7 to 2.9 cm horizontally and from 0.2 to
		/// 2.1 cm vertically, to the left of the label columns that start at 4 cm.
		/// </summary>
		private void InitializeCylinderPicture()
		{
			_cyclePicture = new PictureBox();
			_cyclePicture.Location = new PointU(Unit.Cm(0.7), Unit.Cm(0.2));
			_cyclePicture.MimeType = "image/png";
			_cyclePicture.Size = new SizeU(Unit.Cm(2.2), Unit.Cm(1.9));
			// ScaleProportional keeps the image's aspect ratio, so the image may fill less than
			// the full 2.2 × 1.9 cm box.
			_cyclePicture.Sizing = ImageSizeMode.ScaleProportional;
			// The value is a Telerik expression, not a path; it is evaluated when the report
			// renders, and the PNG bytes come from whatever LookupStream returns at that time.
			_cyclePicture.Value = "=LookupStream()"; 
		}

		private void InitializeCylinderSectionTitle()
		{
			_cylinderSectionTitleTextBox = new TextBox();
			_cylinderSectionTitleTextBox.Location = new PointU(Unit.Cm(13.5), Unit.Cm(0.5));
			_cylinderSectionTitleTextBox.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
			_cylinderSectionTitleTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["238"];
			_cylinderSectionTitleTextBox.Style.Font.Size = Unit.Point(10);
			_cylinderSectionTitleTextBox.Style.Font.Bold = true;
			_cylinderSectionTitleTextBox.Style.VerticalAlign = VerticalAlign.Top;
			_cylinderSectionTitleTextBox.Style.TextAlign = HorizontalAlign.Left;
		}

		private void InitializeReportDate()
		{
			_reportDateTextBox = new TextBox();
			_reportDateTextBox.Location = new PointU(Unit.Cm(13.5), Unit.Cm(1));
			_reportDateTextBox.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
			// Formats HeaderInformation.ReportDateAndTime with DateTimeToStringConverter, passing
			// null for the other three arguments, and casts the result to string for display.
			_reportDateTextBox.Value = (string)new DateTimeToStringConverter().Convert(_reportInformation.HeaderInformation.ReportDateAndTime, null, null, null);
			_reportDateTextBox.Style.Font.Size = Unit.Point(10);
			_reportDateTextBox.Style.VerticalAlign = VerticalAlign.Top;
			_reportDateTextBox.Style.TextAlign = HorizontalAlign.Left;
		}

		/// <summary>
		/// Creates the 10 cm wide, 12 pt bold heading at y = 2.5 cm that sits above the three
		/// label/value columns.
		/// </summary>
		private void InitializeCylinderName()
		{
			_nameTitleTextBox = new TextBox();
			_nameTitleTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(2.5));
			_nameTitleTextBox.Size = new SizeU(Unit.Cm(10), Unit.Cm(0.6));
			_nameTitleTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["113"];
			_nameTitleTextBox.Style.Font.Size = Unit.Point(12);
			_nameTitleTextBox.Style.Font.Bold = true;
			_nameTitleTextBox.Style.VerticalAlign = VerticalAlign.Middle;
			_nameTitleTextBox.Style.TextAlign = HorizontalAlign.Left;
		}

		/// <summary>
		/// Fills _nameTextBox with the bold label placed at y = 3.25 cm; the matching value from
		/// InitializeCylinderNameValue sits 0.5 cm below it.
		/// </summary>
		private void InitializeCylinderNameTitle()
		{
			_nameTextBox = new TextBox();
			_nameTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(3.25));
			_nameTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
			_nameTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["244"];
			_nameTextBox.Style.Font.Size = Unit.Point(10);
			_nameTextBox.Style.Font.Bold = true;
			_nameTextBox.Style.VerticalAlign = VerticalAlign.Middle;
			_nameTextBox.Style.TextAlign = HorizontalAlign.Left;
		}

		private void InitializeCylinderNameValue()
		{
			_nameValueTextBox = new TextBox();
			_nameValueTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(3.75));
			_nameValueTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
			// Shows the cylinder's Name directly from the _cylinder set in Generate.
			_nameValueTextBox.Value = _cylinder.Name;
			_nameValueTextBox.Style.Font.Size = Unit.Point(10);
			_nameValueTextBox.Style.VerticalAlign = VerticalAlign.Middle;
			_nameValueTextBox.Style.TextAlign = HorizontalAlign.Left;
		}

		/// <summary>
		/// Fills the label for the middle column at x = 7 cm; its value box from
		/// InitializeCylinderMarking sits directly below it at y = 3.75 cm.
		/// </summary>
		private void InitializeCylinderMarkingTitle()
		{
			_markingTitleTextBox = new TextBox();
			_markingTitleTextBox.Location = new PointU(Unit.Cm(7), Unit.Cm(3.25));
			_markingTitleTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
			_markingTitleTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["110"];
			_markingTitleTextBox.Style.Font.Size = Unit.Point(10);
			_markingTitleTextBox.Style.Font.Bold = true;
			_markingTitleTextBox.Style.VerticalAlign = VerticalAlign.Middle;
			_markingTitleTextBox.Style.TextAlign = HorizontalAlign.Left;
		}

		private void InitializeCylinderMarking()
		{
			_markingTextBox = new TextBox();
			_markingTextBox.Location = new PointU(Unit.Cm(7), Unit.Cm(3.75));
			_markingTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
			_markingTextBox.Value = _cylinder.Marking;
			_markingTextBox.Style.Font.Size = Unit.Point(10);
			_markingTextBox.Style.VerticalAlign = VerticalAlign.Middle;
			_markingTextBox.Style.TextAlign = HorizontalAlign.Left;
		}

		/// <summary>
		/// Fills the label for the right column at x = 13.5 cm; with a 4 cm width, this column ends
		/// at 17.5 cm, inside the 18 cm used by the page header.
		/// </summary>
		private void InitializeCylinderAltMarkingTitle()
		{
			_altMarkingTitleTextBox = new TextBox();
			_altMarkingTitleTextBox.Location = new PointU(Unit.Cm(13.5), Unit.Cm(3.25));
			_altMarkingTitleTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
			_altMarkingTitleTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["245"];
			_altMarkingTitleTextBox.Style.Font.Size = Unit.Point(10);
			_altMarkingTitleTextBox.Style.Font.Bold = true;
			_altMarkingTitleTextBox.Style.VerticalAlign = VerticalAlign.Middle;
			_altMarkingTitleTextBox.Style.TextAlign = HorizontalAlign.Left;
		}

		private void InitializeCylinderAltMarking()
		{
			_altMarkingTextBox = new TextBox();
			_altMarkingTextBox.Location = new PointU(Unit.Cm(13.5), Unit.Cm(3.75));
			_altMarkingTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
			_altMarkingTextBox.Value = _cylinder.AltMarking;
			_altMarkingTextBox.Style.Font.Size = Unit.Point(10);
			_altMarkingTextBox.Style.VerticalAlign = VerticalAlign.Middle;
			_altMarkingTextBox.Style.TextAlign = HorizontalAlign.Left;
		}

		private String GetProjectName()
		{
			// Joins the localized label and the project name with ": ", so a label "Project" and a
			// project name "Alpha" give "Project: Alpha".
			return ServiceLocator.Current.GetService<ILanguageManager>()["102"] + ": " + _reportInformation.HeaderInformation.ProjectName;
		}

		private String GetSystemNumberName()
		{
			// Builds "label: value" the same way as GetProjectName, using
			// HeaderInformation.SystemNumber as the value.
			return ServiceLocator.Current.GetService<ILanguageManager>()["34053"] + ": " + _reportInformation.HeaderInformation.SystemNumber;
		}
	}
}
