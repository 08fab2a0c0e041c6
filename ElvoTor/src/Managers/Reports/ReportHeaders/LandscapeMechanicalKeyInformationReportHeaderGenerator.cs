/*
 * Builds the page header and report header of a landscape Telerik report that describes one
 * mechanical key, and adds both sections to a report the caller passes in. Generate stores its
 * inputs in fields. SetupDefaultReportTextBoxesStyleSheet then adds a Roboto style rule and builds
 * every text box and the picture box. Only after that do CreatePageHeaderSection and
 * CreateReportHeaderSection place those controls into new sections. The fields are the only link
 * between these steps, so the controls must exist before the sections are created. Captions are
 * looked up by key in the language manager; a few values stay as brace expressions for the
 * report's data, and the rest are fixed strings taken from the inputs.
 */
using System;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;
using ElvoTor.DataModel;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.ValueConverters.DateAndTime;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Languages.Interfaces;

namespace ElvoTor.Managers.Reports.ReportHeaders 
{
    /// <summary>
    /// Holds state in instance fields between calls, so a single instance should not run Generate
    /// for two reports at the same time.
    /// </summary>
    public class LandscapeMechanicalKeyInformationReportHeaderGenerator 
    {
        /// <summary>
        /// Name given to the report header section so it can be found by name in the report's
        /// items.
        /// </summary>
        private const string HEADER_SECTION_NAME = "ReportHeaderSection";

        /// <summary>
        /// Copied from the report information by Generate and read when the title text is built.
        /// </summary>
        private string _ReportTitle;
        /// <summary>
        /// The caller's report, changed in place and also returned by Generate.
        /// </summary>
        private Telerik.Reporting.Report _Report;

        /// <summary>
        /// Both sections are created only after all the controls they hold have been set up.
        /// </summary>
        private ReportHeaderSection _ReportHeaderSection;
        private PageHeaderSection _PageHeaderSection;

        // Page header section
        private TextBox _ReportTitleTextBox;

        // Report header section
        private TextBox _LockingSystemCaptionTextBox;
        /// <summary>
        /// Shows the brace expression for the locking system name, not a localized caption.
        /// </summary>
        private TextBox _MarkingCaptionTextBox;
        /// <summary>
        /// Top row at 4 cm from the left, which clears the logo's right edge at 0.7 + 2.2 = 2.9 cm.
        /// </summary>
        private TextBox _CompanyNameTextBox;
        private TextBox _CompanyCityTextBox;
        private TextBox _MechanicalKeyCaptionTextBox;
        private TextBox _NumberOfPinsCaptionTextBox;
        /// <summary>
        /// Holds the date text that is formatted once when Generate runs.
        /// </summary>
        private TextBox _ReportDateAndTimeTextBox;
        /// <summary>
        /// Holds the localized date caption that sits above the date value.
        /// </summary>
        private TextBox _ReportDataTextBox;
        private PictureBox _CompanyLogoPictureBox;
        private TextBox _UserNameCaptionTextBox;
        /// <summary>
        /// Holds the mechanical key's name.
        /// </summary>
        private TextBox _NumberOfCylinderPinsTextBox;
        /// <summary>
        /// Holds the mechanical key's marking.
        /// </summary>
        private TextBox _NumberOfPinsTextBox;

        /// <summary>
        /// Source of the title, project name, system number and report date.
        /// </summary>
        private ReportInformation _ReportInformation;
        private MechanicalKey _MechanicalKey;

        /// <summary>
        /// Does no work; every field is assigned during Generate.
        /// </summary>
        public LandscapeMechanicalKeyInformationReportHeaderGenerator()
        {
        }

        /// <summary>
        /// Fills the fields, then builds the controls, then the sections, in that order. A null
        /// reportInformation fails at the title read, before the report is changed. Each call adds
        /// another style rule and two more sections to the report it is given.
        /// </summary>
        public Telerik.Reporting.Report Generate(Telerik.Reporting.Report report, ReportInformation reportInformation, MechanicalKey mechanicalKey)
        {
            _Report = report;
            _ReportInformation = reportInformation;
            _ReportTitle = reportInformation.ReportTitle;
            _MechanicalKey = mechanicalKey;

            // Must run first, because both Create methods add controls that are null until their
            // setup methods have run.
            SetupDefaultReportTextBoxesStyleSheet();
            CreatePageHeaderSection();
            // The page header goes into the report's items before the report header section is
            // built and added.
            _Report.Items.Add(_PageHeaderSection);
            CreateReportHeaderSection();
            _Report.Items.Add(_ReportHeaderSection);

            return _Report;
        }

        /// <summary>
        /// Puts the twelve header controls into a 5 cm section. The lowest controls end at 3.75 +
        /// 0.6 = 4.35 cm, so everything fits inside the height.
        /// </summary>
        private void CreateReportHeaderSection()
        {
            _ReportHeaderSection = new Telerik.Reporting.ReportHeaderSection();

            // Shrinking this below 4.35 cm would leave the key and marking rows outside the
            // section.
            _ReportHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(5);
            _ReportHeaderSection.Name = HEADER_SECTION_NAME;
            _ReportHeaderSection.Items.Add(_CompanyNameTextBox);
            _ReportHeaderSection.Items.Add(_CompanyCityTextBox);
            _ReportHeaderSection.Items.Add(_LockingSystemCaptionTextBox);
            _ReportHeaderSection.Items.Add(_MarkingCaptionTextBox);
            _ReportHeaderSection.Items.Add(_CompanyLogoPictureBox);
            _ReportHeaderSection.Items.Add(_ReportDataTextBox);
            _ReportHeaderSection.Items.Add(_ReportDateAndTimeTextBox);
            _ReportHeaderSection.Items.Add(_UserNameCaptionTextBox);
            _ReportHeaderSection.Items.Add(_MechanicalKeyCaptionTextBox);
            _ReportHeaderSection.Items.Add(_NumberOfCylinderPinsTextBox);
            _ReportHeaderSection.Items.Add(_NumberOfPinsCaptionTextBox);
            _ReportHeaderSection.Items.Add(_NumberOfPinsTextBox);
        }

        /// <summary>
        /// One-centimetre band that repeats at the top of each page. It holds only the 0.6 cm title
        /// line.
        /// </summary>
        private void CreatePageHeaderSection()
        {
            _PageHeaderSection = new Telerik.Reporting.PageHeaderSection();
            _PageHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(1);
            _PageHeaderSection.Items.Add(_ReportTitleTextBox);
        }

        /// <summary>
        /// Adds a report-wide Roboto font rule, then creates every header control. None of the
        /// setup methods reads another control, so their order among themselves does not matter;
        /// they only need the fields set in Generate.
        /// </summary>
        private void SetupDefaultReportTextBoxesStyleSheet()
        {
            Telerik.Reporting.Drawing.StyleRule reportDefaultTextBoxes = new Telerik.Reporting.Drawing.StyleRule();

            // Type selectors make the rule match every TextBox and Table in the report, not only
            // the header controls.
            reportDefaultTextBoxes.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
                new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.TextBox)),
                new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.Table))
            });

            reportDefaultTextBoxes.Style.Font.Name = "Roboto";

            // The rule goes into the report's own style sheet, so it is applied to any body
            // controls the caller adds too.
            _Report.StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[] { reportDefaultTextBoxes });

            SetupReportTitleTextBox();
            SetupCompanyNameTextBox();
            SetupCompanyCityTextBox();
            SetupLockingSystemCaptionTextBox();
            SetupMarkingCaptionTextBox();
            SetupCompanyLogoPictureBox();
            SetupReportDateAndTimeTextBox();
            SetupUserNameCaptionTextBox();
            SetupMechanicalKeyCaptionTextBox();
            SetupNumberOfPinsCaptionTextBox();
            SetupReportDateTextBox();
            SetupMechanicalKeyTextBox();
            SetupMarkingTextBox();
        }

        private void SetupReportTitleTextBox()
        {
            _ReportTitleTextBox = new Telerik.Reporting.TextBox();
            _ReportTitleTextBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0), Unit.Cm(0));
            _ReportTitleTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(27), Unit.Cm(0.6));

            // Joins the title, the system-number part and the localization part, with the global
            // separator character between each pair.
            _ReportTitleTextBox.Value = _ReportTitle + Globals.HEADER_FOOTER_SEPARATOR_CHARACTER + 
                SystemNumberLocalizationImplementer() + Globals.HEADER_FOOTER_SEPARATOR_CHARACTER + LocalizationImplementer();

            _ReportTitleTextBox.Style.Font.Size = Unit.Point(11);
            _ReportTitleTextBox.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            _ReportTitleTextBox.Style.BorderWidth.Bottom = Unit.Point(0.5f);
        }

        /// <summary>
        /// Bold localized company name beside the logo. Boxes in this column are 0.6 cm high but
        /// start 0.5 cm apart, so each row overlaps the next by 0.1 cm.
        /// </summary>
        private void SetupCompanyNameTextBox()
        {
            _CompanyNameTextBox = new Telerik.Reporting.TextBox();
            _CompanyNameTextBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(4), Unit.Cm(0.5));
            _CompanyNameTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(6), Unit.Cm(0.6));
            _CompanyNameTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["CompanyName"];
            _CompanyNameTextBox.Style.Font.Size = Unit.Point(10);
            _CompanyNameTextBox.Style.Font.Bold = true;
            _CompanyNameTextBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            _CompanyNameTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
        }

        /// <summary>
        /// The value is a brace expression, so the city is filled from the report's data when it
        /// renders, not when Generate runs.
        /// </summary>
        private void SetupCompanyCityTextBox()
        {
            _CompanyCityTextBox = new Telerik.Reporting.TextBox();
            _CompanyCityTextBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(4), Unit.Cm(1.0));
            _CompanyCityTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(6), Unit.Cm(0.6));
            _CompanyCityTextBox.Value = "{CompanyAddress.City}";
            _CompanyCityTextBox.Style.Font.Size = Unit.Point(10);
            _CompanyCityTextBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            _CompanyCityTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
        }

        /// <summary>
        /// Right-hand caption column at 12 cm, 8 cm wide, so it reaches 20 cm.
        /// </summary>
        private void SetupLockingSystemCaptionTextBox()
        {
            _LockingSystemCaptionTextBox = new Telerik.Reporting.TextBox();
            _LockingSystemCaptionTextBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(12), Unit.Cm(0.5));
            _LockingSystemCaptionTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(8), Unit.Cm(0.6));
            _LockingSystemCaptionTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["LockSystemCaption"];
            _LockingSystemCaptionTextBox.Style.Font.Size = Unit.Point(10);
            _LockingSystemCaptionTextBox.Style.Font.Bold = true;
            _LockingSystemCaptionTextBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            _LockingSystemCaptionTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
        }

        /// <summary>
        /// Holds the locking system's name as a data expression, shown under the locking system
        /// caption.
        /// </summary>
        private void SetupMarkingCaptionTextBox()
        {
            _MarkingCaptionTextBox = new Telerik.Reporting.TextBox();
            _MarkingCaptionTextBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(12), Unit.Cm(1.0));
            _MarkingCaptionTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(8), Unit.Cm(0.6));
            _MarkingCaptionTextBox.Value = "{LockingSystem.Name}";
            _MarkingCaptionTextBox.Style.Font.Size = Unit.Point(10);
            _MarkingCaptionTextBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            _MarkingCaptionTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
        }

        /// <summary>
        /// Logo in a 2.2 × 1.9 cm box near the top-left corner. ScaleProportional fits the image
        /// inside the box and keeps its aspect ratio.
        /// </summary>
        private void SetupCompanyLogoPictureBox()
        {
            _CompanyLogoPictureBox = new Telerik.Reporting.PictureBox();
            _CompanyLogoPictureBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0.7), Unit.Cm(0.2));
            // Declares the image type as PNG for the value below.
            _CompanyLogoPictureBox.MimeType = "image/png";
            _CompanyLogoPictureBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(2.2), Unit.Cm(1.9));
            _CompanyLogoPictureBox.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.ScaleProportional;
            _CompanyLogoPictureBox.Value = "={CompanyAddress.Logo}";
        }

        /// <summary>
        /// The date is fixed when Generate runs, not when the report renders. The converter gets
        /// null for its extra arguments; if it returned a non-string object, the cast would throw,
        /// and a null result leaves the value null.
        /// </summary>
        private void SetupReportDateAndTimeTextBox()
        {
            _ReportDateAndTimeTextBox = new Telerik.Reporting.TextBox();
            // Sits under the date caption at the same x of 19 cm. Its right edge, 19 + 8 = 27 cm,
            // lines up with the title width.
            _ReportDateAndTimeTextBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(19), Unit.Cm(1));
            _ReportDateAndTimeTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(8), Unit.Cm(0.6));
            _ReportDateAndTimeTextBox.Value = (string)new DateTimeToStringConverter().Convert(_ReportInformation.HeaderInformation.ReportDateAndTime, null, null, null);
            _ReportDateAndTimeTextBox.Style.Font.Size = Unit.Point(10);
            _ReportDateAndTimeTextBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            _ReportDateAndTimeTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
        }

        /// <summary>
        /// Section heading at 2.5 cm, below the top rows that end at 1.6 cm. At 12 pt it is the
        /// largest text in the report header.
        /// </summary>
        private void SetupUserNameCaptionTextBox()
        {
            _UserNameCaptionTextBox = new Telerik.Reporting.TextBox();

            _UserNameCaptionTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.5), Telerik.Reporting.Drawing.Unit.Cm(2.5));
            _UserNameCaptionTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(10), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            _UserNameCaptionTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["SpecialFunctionHeaderUserNameCaption"];
            _UserNameCaptionTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(12);
            _UserNameCaptionTextBox.Style.Font.Bold = true;
            _UserNameCaptionTextBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            _UserNameCaptionTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
        }

        /// <summary>
        /// Left caption of the key row at 3.25 cm. The key name goes 0.5 cm below it, at 3.75 cm.
        /// </summary>
        private void SetupMechanicalKeyCaptionTextBox()
        {
            _MechanicalKeyCaptionTextBox = new Telerik.Reporting.TextBox();

            _MechanicalKeyCaptionTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.5), Telerik.Reporting.Drawing.Unit.Cm(3.25));
            _MechanicalKeyCaptionTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            _MechanicalKeyCaptionTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["PhysicalKeyHeaderSpecialFunctionLblKeyPhysicalKey"];
            _MechanicalKeyCaptionTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
            _MechanicalKeyCaptionTextBox.Style.Font.Bold = true;
            _MechanicalKeyCaptionTextBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            _MechanicalKeyCaptionTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
        }

        /// <summary>
        /// Right caption of the key row, at x 8 cm, which is 2.5 cm to the right of the 5 cm-wide
        /// left column.
        /// </summary>
        private void SetupNumberOfPinsCaptionTextBox()
        {
            _NumberOfPinsCaptionTextBox = new Telerik.Reporting.TextBox();

            _NumberOfPinsCaptionTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(8), Telerik.Reporting.Drawing.Unit.Cm(3.25));
            _NumberOfPinsCaptionTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            _NumberOfPinsCaptionTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["NumberOfPinsHeaderCaption"];
            _NumberOfPinsCaptionTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
            _NumberOfPinsCaptionTextBox.Style.Font.Bold = true;
            _NumberOfPinsCaptionTextBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            _NumberOfPinsCaptionTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
        }

        /// <summary>
        /// Fills _ReportDataTextBox with the localized date caption. It sits at 0.5 cm, above the
        /// date value at 1 cm.
        /// </summary>
        private void SetupReportDateTextBox()
        {
            _ReportDataTextBox = new Telerik.Reporting.TextBox();
            _ReportDataTextBox.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(19), Unit.Cm(0.5));
            _ReportDataTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(8), Unit.Cm(0.6));
            _ReportDataTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["DateHeaderLbl"];
            _ReportDataTextBox.Style.Font.Size = Unit.Point(10);
            _ReportDataTextBox.Style.Font.Bold = true;
            _ReportDataTextBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            _ReportDataTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
        }

        /// <summary>
        /// Writes the key's name into _NumberOfCylinderPinsTextBox, under the key caption at x 0.5
        /// cm. The value is read once from the key passed to Generate.
        /// </summary>
        private void SetupMechanicalKeyTextBox()
        {
            _NumberOfCylinderPinsTextBox = new Telerik.Reporting.TextBox();

            _NumberOfCylinderPinsTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.5), Telerik.Reporting.Drawing.Unit.Cm(3.75));
            _NumberOfCylinderPinsTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            _NumberOfCylinderPinsTextBox.Value = _MechanicalKey.Name;
            _NumberOfCylinderPinsTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
            _NumberOfCylinderPinsTextBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            _NumberOfCylinderPinsTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
        }

        /// <summary>
        /// Writes the key's marking into _NumberOfPinsTextBox, under the pins caption at x 8 cm.
        /// </summary>
        private void SetupMarkingTextBox()
        {
            _NumberOfPinsTextBox = new Telerik.Reporting.TextBox();

            _NumberOfPinsTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(8), Telerik.Reporting.Drawing.Unit.Cm(3.75));
            _NumberOfPinsTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            _NumberOfPinsTextBox.Value = _MechanicalKey.Marking;
            _NumberOfPinsTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
            _NumberOfPinsTextBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            _NumberOfPinsTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
        }

        /// <summary>
        /// Builds "label: project name" from the localized label and the project name in the header
        /// information. It is the last part of the title.
        /// </summary>
        private String LocalizationImplementer()
        {
            return ServiceLocator.Current.GetService<ILanguageManager>()["LocalizationLabel"] + ": " + _ReportInformation.HeaderInformation.ProjectName;
        }

        /// <summary>
        /// Builds "label: system number" in the same way. It sits between the title and the
        /// localization part.
        /// </summary>
        private String SystemNumberLocalizationImplementer()
        {
            return ServiceLocator.Current.GetService<ILanguageManager>()["SystemNumber"] + ": " + _ReportInformation.HeaderInformation.SystemNumber;
        }
    }
}
