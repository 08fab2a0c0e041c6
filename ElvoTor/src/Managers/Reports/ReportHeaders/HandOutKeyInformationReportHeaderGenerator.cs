/*
 * Builds the page header and report header sections of a Telerik report for one handed-out key,
 * filling them with localized labels and the name and marking of a mechanical or electronic key.
 * Generate stores its inputs in fields. InitializeComponents then adds a font style rule and
 * creates every text box, and the two section builders place those boxes into new sections that
 * are appended to the caller's report. The order is required because the section builders read
 * text box fields that only InitializeComponents sets. Localized strings are fetched from
 * ILanguageManager through ServiceLocator on each lookup.
 */
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Utils.DependencyInjection;

using ElvoTor.Managers.Languages.Interfaces;

namespace ElvoTor.Managers.Reports.ReportHeaders {
    /// <summary>
    /// Holds the state of one Generate call in fields, and every call overwrites them all, so two
    /// concurrent calls on one instance would share and clobber these values.
    /// </summary>
    public class HandOutKeyInformationReportHeaderGenerator {

        private const string ReportHeaderSectionName = "ReportHeaderSection";
        /// <summary>
        /// Copied from reportInformation.ReportTitle in Generate and read later by
        /// CreatePageHeaderTextBoxes as the title box value.
        /// </summary>
        private string reportTitle;
        private Telerik.Reporting.Report report;
        private Telerik.Reporting.ReportHeaderSection reportHeaderSection;
        private Telerik.Reporting.PageHeaderSection pageHeaderSection;
        private Telerik.Reporting.TextBox titleTextBox;
        private Telerik.Reporting.TextBox systemNumberTextBox;
        private Telerik.Reporting.TextBox projectNameTextBox;
        private Telerik.Reporting.TextBox keyDataTextBox;
        private Telerik.Reporting.TextBox keyTypeLabelTextBox;
        private Telerik.Reporting.TextBox keyNameTextBox;
        private Telerik.Reporting.TextBox keyMarkingLabelTextBox;
        private Telerik.Reporting.TextBox keyMarkingTextBox;
        private ReportInformation reportInformation;
        /// <summary>
        /// Either key may be null; when both are given, the electronic key's values overwrite the
        /// mechanical ones in CreateReportHeaderTextBoxes.
        /// </summary>
        private ElvoTor.DataModel.MechanicalKey mechanicalKey;
        private ElvoTor.DataModel.ElectronicKey electronicKey;

        public HandOutKeyInformationReportHeaderGenerator() {
        }

        /// <summary>
        /// Mutates and returns the same report instance it is given. reportInformation must be
        /// non-null because ReportTitle and HeaderInformation are dereferenced. Calling this twice
        /// on one report appends a second pair of sections and a second style rule.
        /// </summary>
        public Telerik.Reporting.Report Generate(Telerik.Reporting.Report report, ReportInformation reportInformation, ElvoTor.DataModel.MechanicalKey mechanicalKey, ElvoTor.DataModel.ElectronicKey electronicKey) {
            this.report = report;
            this.reportInformation = reportInformation;
            this.reportTitle = reportInformation.ReportTitle;
            this.mechanicalKey = mechanicalKey;
            this.electronicKey = electronicKey;
            // Must run before both section builders, which add the text boxes this call creates;
            // otherwise they would add nulls or boxes left over from an earlier call.
            this.InitializeComponents();
            this.CreatePageHeaderSection();
            this.CreateReportHeaderSection();
            // The page header is added before the report header, and both are appended after any
            // items the report already holds.
            this.report.Items.Add(this.pageHeaderSection);
            this.report.Items.Add(this.reportHeaderSection);
            return this.report;
        }

        private void CreateReportHeaderSection() {
            this.reportHeaderSection = new Telerik.Reporting.ReportHeaderSection();
            // A height of 4 cm covers the lowest text boxes, which start at 2.75 cm and are 0.6 cm
            // tall, ending at 3.35 cm.
            this.reportHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(4);
            this.reportHeaderSection.Name = "headerSectionInformation";
            this.reportHeaderSection.Items.Add(this.keyDataTextBox);
            this.reportHeaderSection.Items.Add(this.keyTypeLabelTextBox);
            this.reportHeaderSection.Items.Add(this.keyNameTextBox);
            this.reportHeaderSection.Items.Add(this.keyMarkingLabelTextBox);
            this.reportHeaderSection.Items.Add(this.keyMarkingTextBox);
        }

        private void CreatePageHeaderSection() {
            this.pageHeaderSection = new Telerik.Reporting.PageHeaderSection();
            // The three page header boxes are 0.6 cm tall at the top, so 1 cm leaves room above
            // the 0.5 pt bottom rule that separates the header from the body.
            this.pageHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(1);
            this.pageHeaderSection.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.pageHeaderSection.Style.BorderWidth.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.5D);
            this.pageHeaderSection.Items.Add(this.titleTextBox);
            this.pageHeaderSection.Items.Add(this.systemNumberTextBox);
            this.pageHeaderSection.Items.Add(this.projectNameTextBox);
        }

        private void InitializeComponents() {
            // This rule is added to the whole report's style sheet, so Segoe UI Semibold applies
            // to every TextBox and Table in the report, not only to the header items built here.
            Telerik.Reporting.Drawing.StyleRule reportHeaderFontStyle = new Telerik.Reporting.Drawing.StyleRule();
            reportHeaderFontStyle.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
                        new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.TextBox)),
                        new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.Table))});
            reportHeaderFontStyle.Style.Font.Name = "Segoe UI Semibold";
            this.report.StyleSheet.AddRange(
                    new Telerik.Reporting.Drawing.StyleRule[] {
                        reportHeaderFontStyle});
            // Both helpers read fields set in Generate: the page header helper reads reportTitle
            // and reportInformation, and the report header helper reads the two key fields.
            this.CreatePageHeaderTextBoxes();
            this.CreateReportHeaderTextBoxes();
        }

        /// <summary>
        /// Lays out three boxes of the same size, each 6 cm wide, side by side at x = 0, 6 and 12
        /// cm. Together they span 18 cm across the top row of the page header.
        /// </summary>
        private void CreatePageHeaderTextBoxes() {
            this.titleTextBox = new Telerik.Reporting.TextBox();
            this.titleTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0), Telerik.Reporting.Drawing.Unit.Cm(0));
            this.titleTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            this.titleTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(11);
            this.titleTextBox.Value = this.reportTitle;
            this.systemNumberTextBox = new Telerik.Reporting.TextBox();
            this.systemNumberTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(6), Telerik.Reporting.Drawing.Unit.Cm(0));
            this.systemNumberTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            this.systemNumberTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(11);
            // The value is built once here as a fixed string rather than as a report expression,
            // so it reflects reportInformation at generation time.
            this.systemNumberTextBox.Value = this.GetSystemNumberText();
            this.projectNameTextBox = new Telerik.Reporting.TextBox();
            this.projectNameTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(12), Telerik.Reporting.Drawing.Unit.Cm(0));
            this.projectNameTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6), Telerik.Reporting.Drawing.Unit.Cm(0.6));
            this.projectNameTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(11);
            this.projectNameTextBox.Value = this.GetProjectNameText();
        }

        /// <summary>
        /// Builds a heading at (0.5, 1.5) cm, then two label/value columns: type and name at x =
        /// 0.5 cm and marking at x = 7 cm. Labels sit at y = 2.25 cm and values at y = 2.75 cm.
        /// Label boxes are bold, and value boxes are not.
        /// </summary>
        private void CreateReportHeaderTextBoxes() {
            this.keyDataTextBox = new Telerik.Reporting.TextBox();
            this.keyDataTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.5D), Telerik.Reporting.Drawing.Unit.Cm(1.5D));
            this.keyDataTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(10), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            this.keyDataTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(12);
            this.keyDataTextBox.Style.Font.Bold = true;
            this.keyDataTextBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.keyDataTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.keyTypeLabelTextBox = new Telerik.Reporting.TextBox();
            this.keyTypeLabelTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.5D), Telerik.Reporting.Drawing.Unit.Cm(2.25D));
            this.keyTypeLabelTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            this.keyTypeLabelTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
            this.keyTypeLabelTextBox.Style.Font.Bold = true;
            this.keyTypeLabelTextBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.keyTypeLabelTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.keyNameTextBox = new Telerik.Reporting.TextBox();
            this.keyNameTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.5D), Telerik.Reporting.Drawing.Unit.Cm(2.75D));
            this.keyNameTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            this.keyNameTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
            this.keyNameTextBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.keyNameTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.keyMarkingLabelTextBox = new Telerik.Reporting.TextBox();
            this.keyMarkingLabelTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(7), Telerik.Reporting.Drawing.Unit.Cm(2.25D));
            this.keyMarkingLabelTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            this.keyMarkingLabelTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
            this.keyMarkingLabelTextBox.Style.Font.Bold = true;
            this.keyMarkingLabelTextBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.keyMarkingLabelTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.keyMarkingTextBox = new Telerik.Reporting.TextBox();
            this.keyMarkingTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(7), Telerik.Reporting.Drawing.Unit.Cm(2.75D));
            this.keyMarkingTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5), Telerik.Reporting.Drawing.Unit.Cm(0.6D));
            this.keyMarkingTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10);
            this.keyMarkingTextBox.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.keyMarkingTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            // If neither key is given, all five boxes keep their layout but receive no values, so
            // the header section renders empty.
            if(this.mechanicalKey != null) {
                this.keyDataTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["HandoutKey_KeyData"];
                this.keyTypeLabelTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["HandoutKey_MechanicalKey"];
                this.keyNameTextBox.Value = this.mechanicalKey.Name;
                this.keyMarkingLabelTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["HandoutKey_MechanicalKeyMarking"];
                this.keyMarkingTextBox.Value = this.mechanicalKey.Marking;
            }

            // This check runs after the mechanical one, so when both keys are non-null the
            // electronic key's label, name and marking replace the mechanical values in the same
            // boxes.
            if(this.electronicKey != null) {
                this.keyDataTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["HandoutKey_KeyData"];
                this.keyTypeLabelTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["HandoutKey_ElectronicKey"];
                this.keyNameTextBox.Value = this.electronicKey.Name;
                this.keyMarkingLabelTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["HandoutKey_ElectronicKeyMarking"];
                this.keyMarkingTextBox.Value = this.electronicKey.Marking;
            }
        }
        /// <summary>
        /// Joins the localized label and the number with ": ". For example, a label "System number"
        /// and a SystemNumber of 1234 give "System number: 1234". A null SystemNumber concatenates
        /// as empty, leaving "System number: ".
        /// </summary>
        private string GetSystemNumberText() {
            return ServiceLocator.Current.GetService<ILanguageManager>()["HandoutKey_SystemNumber"] + ": " + this.reportInformation.HeaderInformation.SystemNumber;
        }

        /// <summary>
        /// Follows the same label-colon-value pattern as GetSystemNumberText, using ProjectName
        /// from the same HeaderInformation object.
        /// </summary>
        private string GetProjectNameText() {
            return ServiceLocator.Current.GetService<ILanguageManager>()["HandoutKey_ProjectName"] + ": " + this.reportInformation.HeaderInformation.ProjectName;
        }
    }
}
