/*
 * Builds the page header and report header of a Telerik report about one mechanical key and
 * appends them to a report the caller supplies. Generate stores its inputs in fields.
 * InitializeStyleSheet then adds a font rule and calls every control builder, which places text
 * boxes and a picture box in centimetres and fills them from ReportInformation, the MechanicalKey
 * and localized strings from the ILanguageManager resolved through ServiceLocator. Only after that
 * are the two sections created and filled from those same fields, so the builders share state
 * through instance fields and must run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;
using ElvoTor.DataModel;
using System.Resources;
using ElvoTor.Utils;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.ValueConverters.DateAndTime;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.Reports.ReportHeaders
{
    #region CLASS: MechanicalKeyInformationReportHeaderGenerator

    public class MechanicalKeyInformationReportHeaderGenerator
    {
        #region ATTRIBUTE(S)

        private const string ReportHeaderSection= "ReportHeaderSection";
		/// <summary>
		/// Copied from ReportInformation.ReportTitle in Generate and shown in the first box of the
		/// page header.
		/// </summary>
		private string _reportTitle;
		/// <summary>
		/// The caller's report; Generate changes it in place and returns this same instance.
		/// </summary>
		private Report _report;
		/// <summary>
		/// Created by InitializeReportHeaderComponents only after every control field below has
		/// been assigned.
		/// </summary>
		private ReportHeaderSection _reportHeaderSection;
		/// <summary>
		/// Created by InitializeReportPageHeaderComponents from the title, system and project
		/// boxes.
		/// </summary>
		private PageHeaderSection _pageHeaderSection;
		/// <summary>
		/// The control fields are assigned by the Initialize* builders that InitializeStyleSheet
		/// calls, and read when the sections are assembled; they are null before Generate runs.
		/// </summary>
		private TextBox _reportTitleTextBox;
		private TextBox _headerInformationSystemTextBox;
		private TextBox _headerInformationProjectTextBox;
		private TextBox _headerInformationCustomerTextBox;
		private TextBox _cliqLabelTextBox;
		private PictureBox _companyLogo;
		private TextBox _marking5LabelTextBox;
		private TextBox _marking6LabelTextBox;
		private TextBox _reportDateAndTimeLabelTextBox;
		private TextBox _reportDateAndTimeTextBox;
		private TextBox _mechanicalKeyInformationTextBox;
		private TextBox _RN_inMarkedValueLabelTextBox;
		private TextBox _SerialNumberLabelTextBox;
		private TextBox _mechanicalKeyName;
		private TextBox _mechanicalKeyMarking;
		#endregion

		#region PROPERTIES

		/// <summary>
		/// Set at the start of Generate and read by the builders without null checks, so a null
		/// ReportInformation or HeaderInformation throws NullReferenceException during generation.
		/// </summary>
		private ReportInformation _reportInformation;
		/// <summary>
		/// Only Name and Marking are read, in InitializeMechanicalKeyInformationTextBoxes; a null
		/// key throws there.
		/// </summary>
		private MechanicalKey _mechanicalKey;

		#endregion

		#region CONSTRUCTOR(S)

		/// <summary>
		/// Sets no state; every field is assigned during Generate, and each call replaces all of
		/// them.
		/// </summary>
		public MechanicalKeyInformationReportHeaderGenerator()
		{            
        }
		#endregion

		#region METHOD(S)
		#region PUBLIC METHOD(S)

		/// <summary>
		/// Returns the same report it was given, with one style rule and both header sections
		/// appended to whatever that report already holds.
		/// </summary>
		public Report Generate(Report report, ReportInformation reportInformation, MechanicalKey mechanicalKey)
		{        
			_report = report;
            _reportInformation = reportInformation;
			_reportTitle = reportInformation.ReportTitle;
			_mechanicalKey = mechanicalKey;
			// Create the report
			this.InitializeStyleSheet();
			this.InitializeReportPageHeaderComponents();
			_report.Items.Add(_pageHeaderSection);
			this.InitializeReportHeaderComponents();
			_report.Items.Add(_reportHeaderSection);
			return _report;
		}

		#endregion
		#region PRIVATE METHOD(S)

		private void InitializeReportPageHeaderComponents()
		{
			_pageHeaderSection = new PageHeaderSection();
			// 1 cm tall, which fits the 0.6 cm row of boxes at its top; the 0.5 pt bottom border
			// draws a rule under that row on each page.
			_pageHeaderSection.Height = Unit.Cm(1);
			_pageHeaderSection.Style.BorderStyle.Bottom = BorderType.Solid;
			_pageHeaderSection.Style.BorderWidth.Bottom = Unit.Point(0.5);
			// Three 6 cm boxes at x = 0, 6 and 12 cm sit side by side in one 18 cm strip.
			_pageHeaderSection.Items.Add(_reportTitleTextBox);
			_pageHeaderSection.Items.Add(_headerInformationSystemTextBox);
			_pageHeaderSection.Items.Add(_headerInformationProjectTextBox);
		}

		private void InitializeReportHeaderComponents()
		{
			_reportHeaderSection = new ReportHeaderSection();
			// 5 cm tall: the lowest controls, the key name and marking at y 3.75 cm with height
			// 0.6 cm, end at 4.35 cm.
			_reportHeaderSection.Height = Unit.Cm(5);
			_reportHeaderSection.Name = "ReportHeaderSection";
			// Positions come from the Location each builder set, not from the order in which the
			// controls are added here.
			_reportHeaderSection.Items.Add(this._cliqLabelTextBox);
			_reportHeaderSection.Items.Add(_reportDateAndTimeLabelTextBox);
			_reportHeaderSection.Items.Add(_headerInformationCustomerTextBox);
			_reportHeaderSection.Items.Add(_marking6LabelTextBox);
			_reportHeaderSection.Items.Add(_companyLogo);
			_reportHeaderSection.Items.Add(_marking5LabelTextBox);
			_reportHeaderSection.Items.Add(_reportDateAndTimeTextBox);
			_reportHeaderSection.Items.Add(_mechanicalKeyInformationTextBox);
			_reportHeaderSection.Items.Add(_RN_inMarkedValueLabelTextBox);
			_reportHeaderSection.Items.Add(this._mechanicalKeyName);
			_reportHeaderSection.Items.Add(_SerialNumberLabelTextBox);
			_reportHeaderSection.Items.Add(this._mechanicalKeyMarking);
		}

		private void InitializeStyleSheet()
		{
			// Create a style rule and assign a type selector
			StyleRule labelsStyleRule = new StyleRule();
			// The type selectors match every TextBox and Table in the report, so these headers and
			// any table in the report get the Inter font unless a control sets its own.
			labelsStyleRule.Selectors.AddRange(new ISelector[] { new TypeSelector(typeof(TextBox)), new TypeSelector(typeof(Telerik.Reporting.Table)) });
			// Modify the font of these elements
			labelsStyleRule.Style.Font.Name = "Inter";
			// Add the style rules to the report's style-sheet
			_report.StyleSheet.AddRange(new StyleRule[] { labelsStyleRule });
			// The builders are independent of each other: each reads only the stored inputs and
			// assigns its own fields.
			this.InitializeTitleTextBox();
			this.InitializeHeaderInformationSystemTextBox();
			this.InitializeHeaderInformationProjectTextBox();
			this.InitializeCLIQLabelTextBox();
			this.InitializeCompanyLogoPictureBox();
			this.InitializeReportDateAndTimeTextBoxes();
			this.InitializeMechanicalKeyInformationTextBoxes();
			this.InitializePersoDataTextBoxes();
		}

		private void InitializeTitleTextBox()
		{
			this._reportTitleTextBox = new TextBox();
			this._reportTitleTextBox.Location = new PointU(Unit.Cm(0), Unit.Cm(0));
			this._reportTitleTextBox.Size = new SizeU(Unit.Cm(6), Unit.Cm(0.6));
			this._reportTitleTextBox.Style.Font.Size = Unit.Point(11);
			this._reportTitleTextBox.Value = this._reportTitle;
		}

		private void InitializeHeaderInformationSystemTextBox()
		{
			this._headerInformationSystemTextBox = new TextBox();
			this._headerInformationSystemTextBox.Location = new PointU(Unit.Cm(6), Unit.Cm(0));
			this._headerInformationSystemTextBox.Size = new SizeU(Unit.Cm(6), Unit.Cm(0.6));
			this._headerInformationSystemTextBox.Style.Font.Size = Unit.Point(11);
			this._headerInformationSystemTextBox.Value = this.GetHeaderInformationSystemTextBoxValue();             
		}

		private void InitializeHeaderInformationProjectTextBox()
		{
			this._headerInformationProjectTextBox = new TextBox();            
			this._headerInformationProjectTextBox.Location = new PointU(Unit.Cm(12), Unit.Cm(0));
			this._headerInformationProjectTextBox.Size = new SizeU(Unit.Cm(6), Unit.Cm(0.6));
			this._headerInformationProjectTextBox.Style.Font.Size = Unit.Point(11);
			this._headerInformationProjectTextBox.Value = this.GetHeaderInformationProjectTextBoxValue();
		}

		private void InitializeCLIQLabelTextBox()
		{
			this._cliqLabelTextBox = new TextBox();
			// The report header uses the logo at the left from x 0.7 cm, then columns at x 4, 8.5
			// and 13.5 cm, each with a bold first row at y 0.5 cm and a plain second row at y 1
			// cm.
			this._cliqLabelTextBox.Location = new PointU(Unit.Cm(4), Unit.Cm(0.5));
			this._cliqLabelTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
			this._cliqLabelTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["GENERIC_CLIQ_CAPS"];
			this._cliqLabelTextBox.Style.Font.Size = Unit.Point(10);
			this._cliqLabelTextBox.Style.Font.Bold = true;
			this._cliqLabelTextBox.Style.VerticalAlign = VerticalAlign.Top;
			this._cliqLabelTextBox.Style.TextAlign = HorizontalAlign.Left;
			// This builder also creates the plain second-row box in the same 4 cm column; its text
			// is fixed and is not looked up through the language manager.
			this._reportDateAndTimeLabelTextBox = new TextBox();
			this._reportDateAndTimeLabelTextBox.Location = new PointU(Unit.Cm(4), Unit.Cm(1));
			this._reportDateAndTimeLabelTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
			this._reportDateAndTimeLabelTextBox.Value = "Date/Time";
			this._reportDateAndTimeLabelTextBox.Style.Font.Size = Unit.Point(10);
			this._reportDateAndTimeLabelTextBox.Style.VerticalAlign = VerticalAlign.Top;
			this._reportDateAndTimeLabelTextBox.Style.TextAlign = HorizontalAlign.Left;
		}

		private void InitializeCompanyLogoPictureBox()
		{
			this._companyLogo = new PictureBox();
			this._companyLogo.Location = new PointU(Unit.Cm(0.7), Unit.Cm(0.2));
			this._companyLogo.Size = new SizeU(Unit.Cm(2.2), Unit.Cm(1.9));
			// ScaleProportional fits the image into the 2.2 × 1.9 cm box and keeps its aspect
			// ratio.
			this._companyLogo.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.ScaleProportional;
			this._companyLogo.MimeType = "image/png";
			// CompanyLogo is assigned as it is; MimeType tells the renderer to treat it as PNG
			// data.
			this._companyLogo.Value = _reportInformation.HeaderInformation.CompanyLogo;
		}

		private void InitializeReportDateAndTimeTextBoxes()
		{
			// _marking5LabelTextBox holds the bold localized GENERIC_DATE_TIME label of the
			// right-hand column at x 13.5 cm, and the formatted timestamp goes 0.5 cm below it.
			this._marking5LabelTextBox = new TextBox();
			this._marking5LabelTextBox.Location = new PointU(Unit.Cm(13.5), Unit.Cm(0.5));
			this._marking5LabelTextBox.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
			this._marking5LabelTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["GENERIC_DATE_TIME"];
			this._marking5LabelTextBox.Style.Font.Size = Unit.Point(10);
			this._marking5LabelTextBox.Style.Font.Bold = true;
			this._marking5LabelTextBox.Style.VerticalAlign = VerticalAlign.Top;
			this._marking5LabelTextBox.Style.TextAlign = HorizontalAlign.Left;
			this._reportDateAndTimeTextBox = new TextBox();
			this._reportDateAndTimeTextBox.Location = new PointU(Unit.Cm(13.5), Unit.Cm(1));
			this._reportDateAndTimeTextBox.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
			// The converter is called with null target type, parameter and culture; its result is
			// cast to string, and a non-string result throws InvalidCastException.
			this._reportDateAndTimeTextBox.Value = (string)new DateTimeToStringConverter().Convert(this._reportInformation.HeaderInformation.ReportDateAndTime, null, null, null);
			this._reportDateAndTimeTextBox.Style.Font.Size = Unit.Point(10);
			this._reportDateAndTimeTextBox.Style.VerticalAlign = VerticalAlign.Top;
			this._reportDateAndTimeTextBox.Style.TextAlign = HorizontalAlign.Left;
		}

		private void InitializeMechanicalKeyInformationTextBoxes()
		{
			this._mechanicalKeyInformationTextBox = new TextBox();
			// The key block sits below the top rows: a 12 pt heading at y 2.5 cm, then two
			// label/value pairs at x 0.5 and 7 cm, with labels at y 3.25 cm and values 0.5 cm
			// lower.
			this._mechanicalKeyInformationTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(2.5));
			this._mechanicalKeyInformationTextBox.Size = new SizeU(Unit.Cm(10), Unit.Cm(0.6));
			this._mechanicalKeyInformationTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["BARKEY_INFORMATION_CAPS"];
			this._mechanicalKeyInformationTextBox.Style.Font.Size = Unit.Point(12);
			this._mechanicalKeyInformationTextBox.Style.Font.Bold = true;
			this._mechanicalKeyInformationTextBox.Style.VerticalAlign = VerticalAlign.Middle;
			this._mechanicalKeyInformationTextBox.Style.TextAlign = HorizontalAlign.Left;
			this._RN_inMarkedValueLabelTextBox = new TextBox();
			this._RN_inMarkedValueLabelTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(3.25));
			this._RN_inMarkedValueLabelTextBox.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
			this._RN_inMarkedValueLabelTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["RN_IN_MARKED_VALUE"]; 
			this._RN_inMarkedValueLabelTextBox.Style.Font.Size = Unit.Point(10);
			this._RN_inMarkedValueLabelTextBox.Style.Font.Bold = true;
			this._RN_inMarkedValueLabelTextBox.Style.VerticalAlign = VerticalAlign.Middle;
			this._RN_inMarkedValueLabelTextBox.Style.TextAlign = HorizontalAlign.Left;
			this._mechanicalKeyName = new TextBox();
			this._mechanicalKeyName.Location = new PointU(Unit.Cm(0.5), Unit.Cm(3.75));
			this._mechanicalKeyName.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
			this._mechanicalKeyName.Value = _mechanicalKey.Name; 
			this._mechanicalKeyName.Style.Font.Size = Unit.Point(10);
			this._mechanicalKeyName.Style.VerticalAlign = VerticalAlign.Middle;
			this._mechanicalKeyName.Style.TextAlign = HorizontalAlign.Left;
			this._SerialNumberLabelTextBox = new TextBox();
			this._SerialNumberLabelTextBox.Location = new PointU(Unit.Cm(7), Unit.Cm(3.25));
			this._SerialNumberLabelTextBox.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
			this._SerialNumberLabelTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["SERIAL_NUMBER"];
			this._SerialNumberLabelTextBox.Style.Font.Size = Unit.Point(10);
			this._SerialNumberLabelTextBox.Style.Font.Bold = true;
			this._SerialNumberLabelTextBox.Style.VerticalAlign = VerticalAlign.Middle;
			this._SerialNumberLabelTextBox.Style.TextAlign = HorizontalAlign.Left;
			this._mechanicalKeyMarking = new TextBox();
			this._mechanicalKeyMarking.Location = new PointU(Unit.Cm(7), Unit.Cm(3.75));
			this._mechanicalKeyMarking.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
			this._mechanicalKeyMarking.Value = _mechanicalKey.Marking;
			this._mechanicalKeyMarking.Style.Font.Size = Unit.Point(10);
			this._mechanicalKeyMarking.Style.VerticalAlign = VerticalAlign.Middle;
			this._mechanicalKeyMarking.Style.TextAlign = HorizontalAlign.Left;
        }

		private void InitializePersoDataTextBoxes()
		{
			this._headerInformationCustomerTextBox = new TextBox();            
			// Fills the middle column at x 8.5 cm: the bold localized CUSTOMER label above
			// _marking6LabelTextBox, whose text is the fixed string PROJECT.
			this._headerInformationCustomerTextBox.Location = new PointU(Unit.Cm(8.5), Unit.Cm(0.5));
			this._headerInformationCustomerTextBox.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
			this._headerInformationCustomerTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["CUSTOMER"];
			this._headerInformationCustomerTextBox.Style.Font.Size = Unit.Point(10);
			this._headerInformationCustomerTextBox.Style.Font.Bold = true;
			this._headerInformationCustomerTextBox.Style.VerticalAlign = VerticalAlign.Top;
			this._headerInformationCustomerTextBox.Style.TextAlign = HorizontalAlign.Left;
			this._marking6LabelTextBox = new TextBox();
			this._marking6LabelTextBox.Location = new PointU(Unit.Cm(8.5), Unit.Cm(1));
			this._marking6LabelTextBox.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
			this._marking6LabelTextBox.Value = "PROJECT";
			this._marking6LabelTextBox.Style.Font.Size = Unit.Point(10);
			this._marking6LabelTextBox.Style.VerticalAlign = VerticalAlign.Top;
			this._marking6LabelTextBox.Style.TextAlign = HorizontalAlign.Left;
		}

		/// <summary>
		/// Builds "label: value". For example, if SYSTEM_NUMBER is localized as "System number" and
		/// SystemNumber is 42, the result is "System number: 42".
		/// </summary>
		private string GetHeaderInformationSystemTextBoxValue()
		{
			// The language manager is resolved again on each call. A null SystemNumber is
			// concatenated as empty text, which leaves only the label and ": ".
			return ServiceLocator.Current.GetService<ILanguageManager>()["SYSTEM_NUMBER"] + ": " + this._reportInformation.HeaderInformation.SystemNumber; 
		}

		private string GetHeaderInformationProjectTextBoxValue()
		{
			// Uses the same label-colon-value pattern with ProjectName; this text appears in the
			// third 6 cm box of the page header.
			return ServiceLocator.Current.GetService<ILanguageManager>()["PROJECT"] + ": " + this._reportInformation.HeaderInformation.ProjectName;
		}
		#endregion
		#endregion
	}

    #endregion
}
