/*
 * Builds the body of a printed key hand-out form with Telerik Reporting and returns the report it
 * was given, now filled in. Generate stores its arguments in fields. GenerateSpecificHandOutData
 * then reads the electronic key behind the hand-out list through the service locator and creates
 * the layout items in a fixed order. After that, GenerateSpecificDetail chooses which of them go
 * into one DetailSection. The items are a header table bound to ReportInformation, an optional
 * validity block, a schedule block drawn as a weekly table or a slot list, and the hand-out text
 * with a name and a signature line. The steps share instance fields instead of parameters, and
 * positions are absolute centimetres that several steps shift by fixed amounts when the validity
 * mode is not FromTo.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media.Imaging;
using ElvoTor.Conversions;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Managers.Reports.Utils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Schedules;
using ElvoTor.Utils.DateAndTimes;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;
using Telerik.Reporting.Drawing.Shapes;

namespace ElvoTor.Managers.Reports.ReportBodies
{
    /// <summary>
    /// Per-call state lives in instance fields, so one instance builds one report at a time. A
    /// second Generate on the same instance rebuilds the layout items, but the key values (validity
    /// mode, schedule flag, schedule data, date strings) are only written when a key is found. When
    /// the lookup returns null, they keep whatever an earlier call left in them.
    /// </summary>
    public class HandOutReportBodyGenerator
    {

        /// <summary>
        /// The report passed to Generate. PrepareBody writes its page margins, and Generate appends
        /// the finished detail section to its items.
        /// </summary>
        private Report reportBase;
        /// <summary>
        /// Created by GenerateSpecificDetail. Every item shown on the form is added to this
        /// section, not directly to reportBase.
        /// </summary>
        private DetailSection reportDetails;
        private TextBox txtTitle;
        private TextBox txtValidityFrom;
        private TextBox txtValidityFromValue;
        private TextBox txtValidityTo;
        private TextBox txtValidityToHeader;
        private TextBox txtValidityToValue;
        private TextBox txtScheduleMode;
        private TextBox txtScheduleModeData;
        /// <summary>
        /// The signature line. GenerateInformationText places it relative to the final position of
        /// txtPersonComplete.
        /// </summary>
        private Shape shpSignature;
        /// <summary>
        /// Holds the hand-out text after conversion to HTML. It can grow downward, so its height
        /// depends on the content.
        /// </summary>
        private HtmlTextBox informationText;
        private TextBox informationTextTitle;
        /// <summary>
        /// Shows the person's full name. Its top is derived from the title anchor, not set
        /// directly.
        /// </summary>
        private TextBox txtPersonComplete;
        private ReportInformation reportInformation = null;
        /// <summary>
        /// The caller's list. The first entry supplies the hand-out text, and the first
        /// ElectronicKey entry, if there is one, names the key that is looked up.
        /// </summary>
        private ObservableCollection<HandOut> handOutDatas = null;
        /// <summary>
        /// Copied from the looked-up key. FromTo shows the validity block. Any other value lifts
        /// the schedule items by 2.5 cm and the hand-out text by another 2.25 cm.
        /// </summary>
        private KeyValidityMode keyValidityMode;
        /// <summary>
        /// Selects which schedule table is built. It also decides which placement branch
        /// GenerateInformationText takes for the hand-out text.
        /// </summary>
        private KeyScheduleMode scheduleMode;
        private KeyAdvancedSchedule keyAdvancedSchedule = null;
        private KeyStandardSchedule keyStandardSchedule = null;
        /// <summary>
        /// The y position in cm of the last advanced slot row, written by GenerateAdvancedSchedule.
        /// GenerateInformationText then advances it further to place the text and the title anchor.
        /// It starts at 0 and is only rewritten when an advanced schedule is built.
        /// </summary>
        private double handOutReportDataPositionOffset = 0;
        /// <summary>
        /// When false, no day or slot rows are built, and the hand-out text always ends up in the
        /// fixed no-schedule layout.
        /// </summary>
        private bool keyUseSchedule;
        private Person person = null;
        /// <summary>
        /// Formatted validity dates of the key. They stay empty when the key has no such date or
        /// when no key is found.
        /// </summary>
        private string validityFromValue = "";
        private string validityToValue = "";
        private string hoDate = "";
        private string hoText = "";
        private string esn = "";
        private string cKeyNo = "";
        private string keyName = "";
        /// <summary>
        /// Collects the schedule items in the order they are built. GenerateSpecificDetail then
        /// adds either all of them or none.
        /// </summary>
        private ObservableCollection<ReportItem> handOutReportItems;
        /// <summary>
        /// The header table, built by GenerateReportInformation and always the first item added to
        /// the detail section.
        /// </summary>
        private Table reportTable;
        /// <summary>
        /// Copied from the key. NormalKey hides the schedule block in the detail section and
        /// selects the higher text position for standard schedules.
        /// </summary>
        private KeyDeviceType keyDeviceType;

        /// <summary>
        /// No setup happens here. The fields are filled during Generate.
        /// </summary>
        public HandOutReportBodyGenerator()
        {

        }

        /// <summary>
        /// This fills the given report and returns it. handOutList must hold at least one entry,
        /// because the first entry is read by index and an empty list throws. The data step has to
        /// run before the detail step, since the detail section only adds items the data step
        /// created.
        /// </summary>
        public Report Generate(Report report, ReportInformation reportInformation, ObservableCollection<HandOut> handOutList, Person person)
        {
            // The later steps read these fields instead of taking parameters, so all four must be
            // set before any build step runs.
            this.reportBase = report;
            this.reportInformation = reportInformation;
            this.handOutDatas = handOutList;
            this.person = person;

            // This creates every text box, the header table and the schedule items that
            // GenerateSpecificDetail adds next. Swapping the two calls would add null items.
            GenerateSpecificHandOutData();
            GenerateSpecificDetail();

            // The detail section is appended last, after any items the caller already put on the
            // report.
            this.reportBase.Items.Add(this.reportDetails);

            // The same report instance that was passed in is returned, now holding the margins and
            // the appended detail section.
            return this.reportBase;
        }

        private void GenerateReportInformation()
        {
            // A fresh table is built on each call, so no columns, rows or groups carry over from
            // an earlier Generate.
            this.reportTable = new Table();
            GenerateReportInformationBodyContent();
        }

        /// <summary>
        /// This builds the single-row header table, with captions from the language resources. Each
        /// cell binds to the ReportInformation member of the same name through GetData.
        /// </summary>
        private void GenerateReportInformationBodyContent()
        {
            TableGroup group = new TableGroup();

            // Telerik's object data source resolves the ReportInformation type and calls its
            // GetData member when the report is processed. The table's rows are whatever GetData
            // returns at that point.
            ObjectDataSource tableDataSource = new ObjectDataSource();
            tableDataSource.DataSource = typeof(ReportInformation);
            tableDataSource.DataMember = "GetData";
            tableDataSource.Name = "RepInfos";

            this.reportTable.DataSource = tableDataSource;

            // When the table runs onto another page, the caption row is printed again at the top
            // of that page.
            this.reportTable.ColumnHeadersPrintOnEveryPage = true;

            // Body and Position
            this.reportTable.Location = new PointU(Unit.Cm(0.5), Unit.Cm(0.5));
            // The cells below are sized on their own. Three 140 pt columns plus one 90 pt column
            // give 510 pt, about 18 cm.
            this.reportTable.Width = Unit.Cm(15);

            // The order of these keys fixes the left-to-right column order for both captions and
            // data cells.
            ObservableCollection<string> repInfResources = new ObservableCollection<string>();
            repInfResources.Add("lblReportLineCompanyName");
            repInfResources.Add("lblReportLineSystemName");
            repInfResources.Add("lblReportLineReportDate");
            repInfResources.Add("lblReportLinePrintedBy");

            int countColumns = repInfResources.Count;

            for (int i = 0; i < countColumns; i++)
            {
                // Each column gets its own group whose ReportItem is the caption. The caption is
                // also added to the table's Items collection, so the table owns it.
                group = new TableGroup();

                var header = new TextBox();
                // Captions are looked up in the language manager under a composed key. Example:
                // ReportFields:ReportInformation:lblReportLinePrintedBy for the fourth column.
                header.Value = ServiceLocator.Current.GetService<ILanguageManager>()["ReportFields:ReportInformation:" + repInfResources[i]];

                double colWidth = 140;

                // Only the fourth column, which is index 3, is narrower: 90 pt against 140 pt.
                // That gives 3 * 140 + 90 = 510 pt in total.
                if (i > 2)
                {
                    colWidth = 90;
                }

                // One body column is added per caption, so body columns and column groups stay
                // equal in number. SetCellContent(0, i) below relies on column i existing.
                this.reportTable.Body.Columns.Add(new TableBodyColumn());

                // Captions are 0.5 cm tall, half the 1 cm body row. They use the same width as the
                // body cell beneath them, so header and data line up.
                header.Size = new SizeU(Unit.Point(colWidth), Unit.Cm(0.5));
                // Captions are bold 9 pt with a 0.5 pt bottom rule and 3 pt left padding. The data
                // cells use the same rule and padding, minus the bold.
                header.Style.Font.Size = Unit.Point(9);
                header.Style.Font.Bold = true;
                header.Style.TextAlign = HorizontalAlign.Left;
                header.Style.BorderStyle.Bottom = BorderType.Solid;
                header.Style.BorderWidth.Bottom = Unit.Point(0.5d);
                header.Style.Padding.Left = Unit.Point(3);

                group.ReportItem = header;

                this.reportTable.ColumnGroups.Add(group);
                this.reportTable.Items.Add(header);
            }

            // The table has a single 1 cm body row, and each data cell below goes into row 0.
            this.reportTable.Body.Rows.Add(new TableBodyRow(Unit.Cm(1)));

            // The variable is reused for the row group, which is separate from the column groups
            // added above.
            group = new TableGroup();

            // A grouping with a null expression makes this the detail row group. The body row then
            // repeats once per record that GetData returns.
            group.Groupings.Add(new Grouping(null));

            this.reportTable.RowGroups.Add(group);

            for (int i = 0; i < countColumns; i++)
            {
                var tBody = new TextBox();

                // This width rule repeats the caption loop. Changing one column's width means
                // changing it in both loops, or captions and cells drift apart.
                double colWidth = 140;

                if (i > 2)
                {
                    colWidth = 90;
                }

                tBody.Size = new SizeU(Unit.Point(colWidth), Unit.Cm(1));
                // The expression binds each cell to a property named exactly like the caption's
                // resource key. Renaming either side breaks the binding.
                tBody.Value = "= Fields." + repInfResources[i];
                tBody.Style.Font.Size = Unit.Point(9);
                tBody.Style.BorderStyle.Bottom = BorderType.Solid;
                tBody.Style.BorderWidth.Bottom = Unit.Point(0.5d);
                tBody.Style.VerticalAlign = VerticalAlign.Middle;
                tBody.Style.TextAlign = HorizontalAlign.Left;
                tBody.Style.Padding.Left = Unit.Point(3);

                // Cell (0, i) sits under caption i, so captions and bound fields stay paired by
                // their index in repInfResources.
                this.reportTable.Body.SetCellContent(0, i, tBody);
            }
        }

        private void GenerateSpecificDetail()
        {
            // A new section is built on every call and filled in the order items are added here.
            this.reportDetails = new DetailSection();
            // The section starts at 15 cm. CanShrink lets it shrink when its lowest item ends
            // higher.
            this.reportDetails.Height = Unit.Cm(15);
            this.reportDetails.CanShrink = true;
            // With KeepTogether off, the section may split across pages instead of moving whole to
            // the next one.
            this.reportDetails.KeepTogether = false;

            // Add Main ReportInformation
            this.reportDetails.Items.Add(this.reportTable);

            // Check for cKeyDatas
            if (this.handOutDatas.ToList().Find(ckey => ckey.KeyType == HandOutKeyType.CKey) == null)
            {
                // Check if handOut for Electronic Key exists
                if (this.handOutDatas.ToList().Find(handOut => handOut.KeyType == HandOutKeyType.ElectronicKey) != null)
                {
                    // Add Validity From
                    if (this.keyValidityMode == KeyValidityMode.FromTo)
                    {
                        // This point is reached only when no entry in the list is a CKey and at
                        // least one is an ElectronicKey. A single CKey anywhere hides the validity
                        // and schedule blocks for the whole form. Under FromTo, the five validity
                        // boxes are added here.
                        this.reportDetails.Items.Add(this.txtValidityFrom);
                        this.reportDetails.Items.Add(this.txtValidityFromValue);
                        this.reportDetails.Items.Add(this.txtValidityTo);
                        this.reportDetails.Items.Add(this.txtValidityToHeader);
                        this.reportDetails.Items.Add(this.txtValidityToValue);
                    }

                    // The schedule items are only added for device types other than NormalKey.
                    // They are built regardless, so a NormalKey form simply drops them.
                    if (this.keyDeviceType != KeyDeviceType.NormalKey)
                    {
                        // Electronic Key handling
                        foreach (ReportItem reportItem in this.handOutReportItems)
                        {
                            // Items go in the order GenerateScheduleModeInformation collected
                            // them: the mode label and value first, then the header and data rows
                            // of whichever table was built.
                            this.reportDetails.Items.Add(reportItem);
                        }
                    }
                }

            }

            // The name, the hand-out text and the signature line are added for any list, whatever
            // key types it holds.
            this.reportDetails.Items.Add(this.txtPersonComplete);
            this.reportDetails.Items.Add(this.informationText);
            // The signature line is added last, after the name it is positioned against.
            this.reportDetails.Items.Add(this.shpSignature);
        }

        /// <summary>
        /// This reads the key data and builds all layout items. The order below matters. The key's
        /// mode, validity and schedule must be read first, because every Generate step branches on
        /// them. GenerateInformationText must also come after GenerateScheduleModeInformation,
        /// since it reads the slot offset and txtScheduleMode.
        /// </summary>
        private void GenerateSpecificHandOutData()
        {
            // Get Values out of the hand out datas
            // The first one provides the required values for the form output
 
            this.hoDate = new DateAndTimeUtils().PrintDateAndShortTime(this.handOutDatas[0].HandInDateTime);
            // The hand-out text always comes from the first entry, even when a later ElectronicKey
            // entry is chosen below for the key lookup.
            this.hoText = this.handOutDatas[0].HandOutText;

            // This defaults to the first entry. With no ElectronicKey entry in the list, the first
            // entry's IDSystem and IDKey are still used for the lookup below.
            HandOut handOut = this.handOutDatas[0];

            // check electronic keys first
            if (this.handOutDatas.FirstOrDefault(key => key.KeyType == HandOutKeyType.ElectronicKey) != null)
            {
                // The same predicate is run twice over the list, once to test and once to fetch.
                // Both runs yield the first ElectronicKey entry in list order.
                handOut = this.handOutDatas.First(key => key.KeyType == HandOutKeyType.ElectronicKey); // for hand out content output if needed
            }

            // The chosen entry is null only when the list itself holds null at that position.
            if (handOut != null)
            {
                // Get ElectronicKeyDatas from the detailed ElectronicKey
                ElectronicKey electronicKey = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(handOut.IDSystem, handOut.IDKey);

                // When no key is found, validity stays at its default mode, the schedule stays
                // unused and the validity strings stay empty.
                if (electronicKey != null)
                {
                    // The key comes from IElectronicKeysService, by the chosen entry's IDSystem
                    // and IDKey. Like the schedule fields below, these three are only assigned
                    // when a key is found.
                    this.keyUseSchedule = electronicKey.UseSchedule;
                    this.keyValidityMode = electronicKey.ValidityMode;
                    this.keyDeviceType = electronicKey.DeviceType;

                    if (electronicKey.ValidityFrom.HasValue)
                    {
                        // Dates are formatted as date plus short time by DateAndTimeUtils. A
                        // missing date leaves the matching string as it was before.
                        this.validityFromValue = new DateAndTimeUtils().PrintDateAndShortTime(electronicKey.ValidityFrom.Value);
                    }
                    if (electronicKey.ValidityTo.HasValue)
                    {
                        this.validityToValue = new DateAndTimeUtils().PrintDateAndShortTime(electronicKey.ValidityTo.Value);
                    }

                    // The mode is stored even when UseSchedule is false. GenerateInformationText
                    // branches on it before its no-schedule override replaces the positions.
                    this.scheduleMode = electronicKey.ScheduleMode;
                    // ScheduleData is cast to match the mode, so a mode and data of different
                    // types throw here. In any other mode, both schedule fields stay null.
                    if (scheduleMode == KeyScheduleMode.Standard)
                    {
                        this.keyStandardSchedule = (KeyStandardSchedule)electronicKey.ScheduleData;
                    }
                    if (scheduleMode == KeyScheduleMode.Advanced)
                    {
                        this.keyAdvancedSchedule = (KeyAdvancedSchedule)electronicKey.ScheduleData;
                    }
                }
            }

            // Margins are set first. PrepareBody only needs reportBase, which Generate has already
            // stored.
            PrepareBody();

            GenerateScheduleModeData();

            // The header table is built here, but GenerateSpecificDetail places it into the
            // section later.
            GenerateReportInformation();

            // The validity boxes read the date strings set above, so this call must follow the key
            // lookup.
            GenerateValidityDate();

            // This creates txtScheduleMode and, for advanced schedules, writes the slot offset.
            // The next step reads both.
            GenerateScheduleModeInformation();

            // This runs last because it places the text, name and signature from the mode, device
            // type, schedule flag and offset already stored.
            GenerateInformationText();
        }

        private void GenerateValidityDate()
        {
            // The validity block has three rows. A bold caption sits at 1 cm, a bold row of two
            // resource texts sits at 1.75 cm at x 0.5 and 5.5 cm, and a plain row of the two
            // formatted dates sits at 2.25 cm at the same x positions.
            this.txtValidityFrom = new TextBox();
            this.txtValidityFrom.Location = new PointU(Unit.Cm(0.5), Unit.Cm(1));
            this.txtValidityFrom.Size = new SizeU(Unit.Cm(6) , Unit.Cm(0.6));
            // The caption comes from the language manager under Reports:ValidityFrom. These boxes
            // are created on every call but only shown in FromTo mode.
            this.txtValidityFrom.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Reports:ValidityFrom"];
            this.txtValidityFrom.Style.Font.Size = Unit.Point(10);
            this.txtValidityFrom.Style.Font.Bold = true;
            this.txtValidityFrom.Style.VerticalAlign = VerticalAlign.Middle;
            this.txtValidityFrom.Style.TextAlign = HorizontalAlign.Left;

            this.txtValidityFromValue = new TextBox();
            this.txtValidityFromValue.Location = new PointU(Unit.Cm(0.5), Unit.Cm(1.75));
            this.txtValidityFromValue.Size = new SizeU(Unit.Cm(7), Unit.Cm(0.6));
            this.txtValidityFromValue.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Reports:ValidityFromNotSet"];
            this.txtValidityFromValue.Style.Font.Size = Unit.Point(10);
            this.txtValidityFromValue.Style.Font.Bold = true;
            this.txtValidityFromValue.Style.VerticalAlign = VerticalAlign.Middle;
            this.txtValidityFromValue.Style.TextAlign = HorizontalAlign.Left;


            this.txtValidityTo = new TextBox();
            this.txtValidityTo.Location = new PointU(Unit.Cm(0.5), Unit.Cm(2.25));
            this.txtValidityTo.Size = new SizeU(Unit.Cm(7), Unit.Cm(0.6));
            this.txtValidityTo.Value = this.validityFromValue;
            this.txtValidityTo.Style.Font.Size = Unit.Point(10);
            this.txtValidityTo.Style.VerticalAlign = VerticalAlign.Middle;
            this.txtValidityTo.Style.TextAlign = HorizontalAlign.Left;

            this.txtValidityToHeader = new TextBox();
            this.txtValidityToHeader.Location = new PointU(Unit.Cm(5.5), Unit.Cm(1.75));
            this.txtValidityToHeader.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
            this.txtValidityToHeader.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Reports:ValidityToNotSet"];
            this.txtValidityToHeader.Style.Font.Size = Unit.Point(10);
            this.txtValidityToHeader.Style.Font.Bold = true;
            this.txtValidityToHeader.Style.VerticalAlign = VerticalAlign.Middle;
            this.txtValidityToHeader.Style.TextAlign = HorizontalAlign.Left;

            this.txtValidityToValue = new TextBox();
            this.txtValidityToValue.Location = new PointU(Unit.Cm(5.5), Unit.Cm(2.25));
            this.txtValidityToValue.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
            // The to date at x 5.5 cm. It is empty when the key has no to date or no key was
            // found.
            this.txtValidityToValue.Value = this.validityToValue;
            this.txtValidityToValue.Style.Font.Size = Unit.Point(10);
            this.txtValidityToValue.Style.VerticalAlign = VerticalAlign.Middle;
            this.txtValidityToValue.Style.TextAlign = HorizontalAlign.Left;

        }

        /// <summary>
        /// This builds the schedule mode label and value, plus either the weekly table or the slot
        /// table. The items are collected in handOutReportItems, and GenerateSpecificDetail decides
        /// whether to show them.
        /// </summary>
        private void GenerateScheduleModeInformation()
        {
            // The collection is recreated on each call, so items from a previous report never
            // reach this one.
            this.handOutReportItems = new ObservableCollection<ReportItem>();

            this.txtScheduleMode = new TextBox();
            // The default position is 3.5 cm, just below the date row at 2.25 cm. The non-FromTo
            // branch at the end of this method moves it up.
            this.txtScheduleMode.Location = new PointU(Unit.Cm(0.5), Unit.Cm(3.5));
            this.txtScheduleMode.Size = new SizeU(Unit.Cm(7), Unit.Cm(0.6));
            this.txtScheduleMode.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Reports:ScheduleMode"];
            this.txtScheduleMode.Style.Font.Size = Unit.Point(10);
            this.txtScheduleMode.Style.Font.Bold = true;
            this.txtScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
            this.txtScheduleMode.Style.TextAlign = HorizontalAlign.Left;

            this.handOutReportItems.Add(this.txtScheduleMode);

            this.txtScheduleModeData = new TextBox();
            this.txtScheduleModeData.Location = new PointU(Unit.Cm(0.5), Unit.Cm(4.25));
            this.txtScheduleModeData.Size = new SizeU(Unit.Cm(7), Unit.Cm(0.6));
            // ScheduleModeToString turns the stored mode into its display text. The next branch
            // may replace that text.
            this.txtScheduleModeData.Value = ScheduleConversions.ScheduleModeToString(this.scheduleMode);

            // An unused schedule replaces the mode name with the "not used" text, and no day or
            // slot rows are built below.
            if (!this.keyUseSchedule)
            {
                this.txtScheduleModeData.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Reports:NotUsed"];
            }

            this.txtScheduleModeData.Style.Font.Size = Unit.Point(10);
            this.txtScheduleModeData.Style.VerticalAlign = VerticalAlign.Middle;
            this.txtScheduleModeData.Style.TextAlign = HorizontalAlign.Left;

            this.handOutReportItems.Add(this.txtScheduleModeData);

            // The Standard and Advanced tests are independent. A mode that is neither builds no
            // table, leaving only the label and its value in handOutReportItems.
            if (this.keyUseSchedule)
            {
                if (this.scheduleMode == KeyScheduleMode.Standard)
                {
                    this.GenerateStandardSchedule();
                }

                if (this.scheduleMode == KeyScheduleMode.Advanced)
                {
                    this.GenerateAdvancedSchedule();
                }
            }

            // Without a from/to validity block, the validity rows are not rendered. The mode label
            // and its value move up to take their place at 1 cm and 1.5 cm.
            if (this.keyValidityMode != KeyValidityMode.FromTo) // this is special handling
            {
                this.txtScheduleMode.Location = new PointU(Unit.Cm(0.5), Unit.Cm(1));
                this.txtScheduleModeData.Location = new PointU(Unit.Cm(0.5), Unit.Cm(1.5));
            }

        }

        /// <summary>
        /// This builds the weekly table, laid out as a day label, a check box at 5.5 cm and from/to
        /// times at 9.5 cm and 13 cm. The rows start at 5.75 cm and go down in 0.75 cm steps to
        /// Sunday at 10.25 cm. keyStandardSchedule must be non-null, and each enabled day must have
        /// both FromTime and ToTime, because .Value is read unguarded.
        /// </summary>
        private void GenerateStandardSchedule()
        {
            // Both check box images come from the WPF application resources, so this needs a
            // running Application that defines those keys.
            BitmapImage checkedImage = (BitmapImage)System.Windows.Application.Current.FindResource("CheckBoxCheckedImage");
            // Both images are read once and shared by the seven check boxes. FindResource throws
            // when a key is missing, so the method stops before any item is built.
            BitmapImage unCheckedImage = (BitmapImage)System.Windows.Application.Current.FindResource("CheckBoxUncheckedImage");

            var scheduleModeStandardDaysTitleValue = new TextBox();
            // The header row sits at 5 cm, just under the mode value's box, which ends at 4.25 +
            // 0.6 = 4.85 cm. After the lift it sits at 2.5 cm, under the lifted value that ends at
            // 1.5 + 0.6 = 2.1 cm.
            scheduleModeStandardDaysTitleValue.Location = new PointU(Unit.Cm(0.5), Unit.Cm(5));
            scheduleModeStandardDaysTitleValue.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            scheduleModeStandardDaysTitleValue.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Reports:ScheduleMode:Standard:Days"];
            scheduleModeStandardDaysTitleValue.Style.Font.Size = Unit.Point(10);
            scheduleModeStandardDaysTitleValue.Style.Font.Bold = true;
            scheduleModeStandardDaysTitleValue.Style.VerticalAlign = VerticalAlign.Middle;
            scheduleModeStandardDaysTitleValue.Style.TextAlign = HorizontalAlign.Left;
            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                this.RelocateVertically(ref scheduleModeStandardDaysTitleValue);
            }
            this.handOutReportItems.Add(scheduleModeStandardDaysTitleValue);

            var scheduleModeStandardScheduleTitleValue = new TextBox();
            // The first schedule caption starts at x 5 cm, just left of the check box column at
            // 5.5 cm.
            scheduleModeStandardScheduleTitleValue.Location = new PointU(Unit.Cm(5), Unit.Cm(5));
            scheduleModeStandardScheduleTitleValue.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            scheduleModeStandardScheduleTitleValue.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Reports:ScheduleMode:Standard:Schedule1"];
            scheduleModeStandardScheduleTitleValue.Style.Font.Size = Unit.Point(10);
            scheduleModeStandardScheduleTitleValue.Style.Font.Bold = true;
            scheduleModeStandardScheduleTitleValue.Style.VerticalAlign = VerticalAlign.Middle;
            scheduleModeStandardScheduleTitleValue.Style.TextAlign = HorizontalAlign.Left;
            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                this.RelocateVertically(ref scheduleModeStandardScheduleTitleValue);
            }
            this.handOutReportItems.Add(scheduleModeStandardScheduleTitleValue);

            var scheduleModeStandardSchedule2TitleValue = new TextBox();
            // The second caption heads the from-time column at 9.5 cm.
            scheduleModeStandardSchedule2TitleValue.Location = new PointU(Unit.Cm(9.5), Unit.Cm(5));
            scheduleModeStandardSchedule2TitleValue.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            scheduleModeStandardSchedule2TitleValue.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Reports:ScheduleMode:Standard:Schedule2"];
            scheduleModeStandardSchedule2TitleValue.Style.Font.Size = Unit.Point(10);
            scheduleModeStandardSchedule2TitleValue.Style.Font.Bold = true;
            scheduleModeStandardSchedule2TitleValue.Style.VerticalAlign = VerticalAlign.Middle;
            scheduleModeStandardSchedule2TitleValue.Style.TextAlign = HorizontalAlign.Left;
            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                this.RelocateVertically(ref scheduleModeStandardSchedule2TitleValue);
            }
            this.handOutReportItems.Add(scheduleModeStandardSchedule2TitleValue);

            var scheduleModeStandardSchedule3TitleValue = new TextBox();
            // The third caption heads the to-time column at 13 cm. Like the other boxes here it is
            // 4 cm wide, so it reaches 17 cm.
            scheduleModeStandardSchedule3TitleValue.Location = new PointU(Unit.Cm(13), Unit.Cm(5));
            scheduleModeStandardSchedule3TitleValue.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            scheduleModeStandardSchedule3TitleValue.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Reports:ScheduleMode:Standard:Schedule3"];
            scheduleModeStandardSchedule3TitleValue.Style.Font.Size = Unit.Point(10);
            scheduleModeStandardSchedule3TitleValue.Style.Font.Bold = true;
            scheduleModeStandardSchedule3TitleValue.Style.VerticalAlign = VerticalAlign.Middle;
            scheduleModeStandardSchedule3TitleValue.Style.TextAlign = HorizontalAlign.Left;
            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                this.RelocateVertically(ref scheduleModeStandardSchedule3TitleValue);
            }
            this.handOutReportItems.Add(scheduleModeStandardSchedule3TitleValue);

            // Monday
            var scheduleModeStandardDaysMonday = new TextBox();
            // Monday is the first data row, at 5.75 cm, one 0.75 cm step below the header. After
            // the lift it sits at 3.25 cm.
            scheduleModeStandardDaysMonday.Location = new PointU(Unit.Cm(0.5), Unit.Cm(5.75));
            scheduleModeStandardDaysMonday.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            scheduleModeStandardDaysMonday.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Reports:ScheduleMode:Standard:Monday"];
            scheduleModeStandardDaysMonday.Style.Font.Size = Unit.Point(10);
            scheduleModeStandardDaysMonday.Style.VerticalAlign = VerticalAlign.Middle;
            scheduleModeStandardDaysMonday.Style.TextAlign = HorizontalAlign.Left;
            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                this.RelocateVertically(ref scheduleModeStandardDaysMonday);
            }
            this.handOutReportItems.Add(scheduleModeStandardDaysMonday);

            var scheduleModeStandardDaysMondayCheckBox = new PictureBox();
            scheduleModeStandardDaysMondayCheckBox.Location = new PointU(Unit.Cm(5.5), Unit.Cm(5.75));
            // Check boxes are 0.4 cm square, inside 0.6 cm text rows. They are scaled to fit while
            // keeping their aspect ratio.
            scheduleModeStandardDaysMondayCheckBox.MimeType = ".png";
            scheduleModeStandardDaysMondayCheckBox.Size = new SizeU(Unit.Cm(0.4), Unit.Cm(0.4));
            scheduleModeStandardDaysMondayCheckBox.Sizing = ImageSizeMode.ScaleProportional;
            if (this.keyStandardSchedule.Monday.Enabled)
            {
                // The picture is chosen from the day's Enabled flag and passed through
                // HandInReportBodyGenerator.GetImage, which supplies the PictureBox value.
                scheduleModeStandardDaysMondayCheckBox.Value = HandInReportBodyGenerator.GetImage(checkedImage);
            }
            else
            {
                scheduleModeStandardDaysMondayCheckBox.Value = HandInReportBodyGenerator.GetImage(unCheckedImage);
            }

            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                // This is the same 2.5 cm lift as RelocateVertically, written inline because that
                // helper only accepts a TextBox. It keeps the check box level with its day label.
                scheduleModeStandardDaysMondayCheckBox.Location = new PointU(scheduleModeStandardDaysMondayCheckBox.Location.X, scheduleModeStandardDaysMondayCheckBox.Location.Y - Unit.Cm(2.5));
            }
            this.handOutReportItems.Add(scheduleModeStandardDaysMondayCheckBox);

            // Disabled days show only an unchecked box with no times. Enabled days need both times
            // set.
            if (this.keyStandardSchedule.Monday.Enabled)
            {
                var scheduleModeStandardDaysMondayFromTime = new TextBox();
                scheduleModeStandardDaysMondayFromTime.Location = new PointU(Unit.Cm(9.5), Unit.Cm(5.75));
                scheduleModeStandardDaysMondayFromTime.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                // Times are printed with DateAndTimeUtils.PrintTime, passing true as the second
                // argument. The same call is used for every schedule time on this form.
                scheduleModeStandardDaysMondayFromTime.Value = new DateAndTimeUtils().PrintTime(this.keyStandardSchedule.Monday.FromTime.Value, true);
                scheduleModeStandardDaysMondayFromTime.Style.Font.Size = Unit.Point(10);
                scheduleModeStandardDaysMondayFromTime.Style.VerticalAlign = VerticalAlign.Middle;
                scheduleModeStandardDaysMondayFromTime.Style.TextAlign = HorizontalAlign.Left;
                if (this.keyValidityMode != KeyValidityMode.FromTo)
                {
                    this.RelocateVertically(ref scheduleModeStandardDaysMondayFromTime);
                }
                this.handOutReportItems.Add(scheduleModeStandardDaysMondayFromTime);

                var scheduleModeStandardDaysMondayToTime = new TextBox();
                // The to time shares the row and sits 3.5 cm to the right of the from time.
                scheduleModeStandardDaysMondayToTime.Location = new PointU(Unit.Cm(13), Unit.Cm(5.75));
                scheduleModeStandardDaysMondayToTime.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                scheduleModeStandardDaysMondayToTime.Value = new DateAndTimeUtils().PrintTime(this.keyStandardSchedule.Monday.ToTime.Value, true);
                scheduleModeStandardDaysMondayToTime.Style.Font.Size = Unit.Point(10);
                scheduleModeStandardDaysMondayToTime.Style.VerticalAlign = VerticalAlign.Middle;
                scheduleModeStandardDaysMondayToTime.Style.TextAlign = HorizontalAlign.Left;
                if (this.keyValidityMode != KeyValidityMode.FromTo)
                {
                    this.RelocateVertically(ref scheduleModeStandardDaysMondayToTime);
                }
                this.handOutReportItems.Add(scheduleModeStandardDaysMondayToTime);
            }


            // Tuesday
            var scheduleModeStandardDaysTuesday = new TextBox();
            // Tuesday follows at 6.5 cm, or 4 cm after the lift. Each later day repeats Monday's
            // label, check box and optional times, one 0.75 cm step lower.
            scheduleModeStandardDaysTuesday.Location = new PointU(Unit.Cm(0.5), Unit.Cm(6.5));
            scheduleModeStandardDaysTuesday.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            scheduleModeStandardDaysTuesday.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Reports:ScheduleMode:Standard:Tuesday"];
            scheduleModeStandardDaysTuesday.Style.Font.Size = Unit.Point(10);
            scheduleModeStandardDaysTuesday.Style.VerticalAlign = VerticalAlign.Middle;
            scheduleModeStandardDaysTuesday.Style.TextAlign = HorizontalAlign.Left;
            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                this.RelocateVertically(ref scheduleModeStandardDaysTuesday);
            }
            this.handOutReportItems.Add(scheduleModeStandardDaysTuesday);

            var scheduleModeStandardDaysTuesdayCheckBox = new PictureBox();
            // Placed at x 5.5 cm and level with its label, exactly as Monday's check box.
            scheduleModeStandardDaysTuesdayCheckBox.Location = new PointU(Unit.Cm(5.5), Unit.Cm(6.5));
            scheduleModeStandardDaysTuesdayCheckBox.MimeType = ".png";
            scheduleModeStandardDaysTuesdayCheckBox.Size = new SizeU(Unit.Cm(0.4), Unit.Cm(0.4));
            scheduleModeStandardDaysTuesdayCheckBox.Sizing = ImageSizeMode.ScaleProportional;
            if (this.keyStandardSchedule.Tuesday.Enabled)
            {
                scheduleModeStandardDaysTuesdayCheckBox.Value = HandInReportBodyGenerator.GetImage(checkedImage);
            }
            else
            {
                scheduleModeStandardDaysTuesdayCheckBox.Value = HandInReportBodyGenerator.GetImage(unCheckedImage);
            }

            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                scheduleModeStandardDaysTuesdayCheckBox.Location = new PointU(scheduleModeStandardDaysTuesdayCheckBox.Location.X, scheduleModeStandardDaysTuesdayCheckBox.Location.Y - Unit.Cm(2.5));
            }
            this.handOutReportItems.Add(scheduleModeStandardDaysTuesdayCheckBox);

            // An enabled day adds four items and a disabled day adds two. Example: a week with
            // five enabled days adds 5 × 4 + 2 × 2 = 24 items after the four captions.
            if (this.keyStandardSchedule.Tuesday.Enabled)
            {
                var scheduleModeStandardDaysTuesdayFromTime = new TextBox();
                scheduleModeStandardDaysTuesdayFromTime.Location = new PointU(Unit.Cm(9.5), Unit.Cm(6.5));
                scheduleModeStandardDaysTuesdayFromTime.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                scheduleModeStandardDaysTuesdayFromTime.Value = new DateAndTimeUtils().PrintTime(this.keyStandardSchedule.Tuesday.FromTime.Value, true);
                scheduleModeStandardDaysTuesdayFromTime.Style.Font.Size = Unit.Point(10);
                scheduleModeStandardDaysTuesdayFromTime.Style.VerticalAlign = VerticalAlign.Middle;
                scheduleModeStandardDaysTuesdayFromTime.Style.TextAlign = HorizontalAlign.Left;
                if (this.keyValidityMode != KeyValidityMode.FromTo)
                {
                    this.RelocateVertically(ref scheduleModeStandardDaysTuesdayFromTime);
                }
                this.handOutReportItems.Add(scheduleModeStandardDaysTuesdayFromTime);

                var scheduleModeStandardDaysTuesdayToTime = new TextBox();
                scheduleModeStandardDaysTuesdayToTime.Location = new PointU(Unit.Cm(13), Unit.Cm(6.5));
                scheduleModeStandardDaysTuesdayToTime.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                scheduleModeStandardDaysTuesdayToTime.Value = new DateAndTimeUtils().PrintTime(this.keyStandardSchedule.Tuesday.ToTime.Value, true);
                scheduleModeStandardDaysTuesdayToTime.Style.Font.Size = Unit.Point(10);
                scheduleModeStandardDaysTuesdayToTime.Style.VerticalAlign = VerticalAlign.Middle;
                scheduleModeStandardDaysTuesdayToTime.Style.TextAlign = HorizontalAlign.Left;
                if (this.keyValidityMode != KeyValidityMode.FromTo)
                {
                    this.RelocateVertically(ref scheduleModeStandardDaysTuesdayToTime);
                }
                this.handOutReportItems.Add(scheduleModeStandardDaysTuesdayToTime);
            }

            // Wednesday
            var scheduleModeStandardDaysWednesday = new TextBox();
            // Wednesday at 7.25 cm, or 4.75 cm after the lift.
            scheduleModeStandardDaysWednesday.Location = new PointU(Unit.Cm(0.5), Unit.Cm(7.25));
            scheduleModeStandardDaysWednesday.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            scheduleModeStandardDaysWednesday.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Reports:ScheduleMode:Standard:Wednesday"];
            scheduleModeStandardDaysWednesday.Style.Font.Size = Unit.Point(10);
            scheduleModeStandardDaysWednesday.Style.VerticalAlign = VerticalAlign.Middle;
            scheduleModeStandardDaysWednesday.Style.TextAlign = HorizontalAlign.Left;
            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                this.RelocateVertically(ref scheduleModeStandardDaysWednesday);
            }
            this.handOutReportItems.Add(scheduleModeStandardDaysWednesday);

            var scheduleModeStandardDaysWednesdayCheckBox = new PictureBox();
            scheduleModeStandardDaysWednesdayCheckBox.Location = new PointU(Unit.Cm(5.5), Unit.Cm(7.25));
            scheduleModeStandardDaysWednesdayCheckBox.MimeType = ".png";
            scheduleModeStandardDaysWednesdayCheckBox.Size = new SizeU(Unit.Cm(0.4), Unit.Cm(0.4));
            scheduleModeStandardDaysWednesdayCheckBox.Sizing = ImageSizeMode.ScaleProportional;
            if (this.keyStandardSchedule.Wednesday.Enabled)
            {
                scheduleModeStandardDaysWednesdayCheckBox.Value = HandInReportBodyGenerator.GetImage(checkedImage);
            }
            else
            {
                scheduleModeStandardDaysWednesdayCheckBox.Value = HandInReportBodyGenerator.GetImage(unCheckedImage);
            }

            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                scheduleModeStandardDaysWednesdayCheckBox.Location = new PointU(scheduleModeStandardDaysWednesdayCheckBox.Location.X, scheduleModeStandardDaysWednesdayCheckBox.Location.Y - Unit.Cm(2.5));
            }
            this.handOutReportItems.Add(scheduleModeStandardDaysWednesdayCheckBox);

            if (this.keyStandardSchedule.Wednesday.Enabled)
            {
                var scheduleModeStandardDaysWednesdayFromTime = new TextBox();
                scheduleModeStandardDaysWednesdayFromTime.Location = new PointU(Unit.Cm(9.5), Unit.Cm(7.25));
                scheduleModeStandardDaysWednesdayFromTime.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                scheduleModeStandardDaysWednesdayFromTime.Value = new DateAndTimeUtils().PrintTime(this.keyStandardSchedule.Wednesday.FromTime.Value, true);
                scheduleModeStandardDaysWednesdayFromTime.Style.Font.Size = Unit.Point(10);
                scheduleModeStandardDaysWednesdayFromTime.Style.VerticalAlign = VerticalAlign.Middle;
                scheduleModeStandardDaysWednesdayFromTime.Style.TextAlign = HorizontalAlign.Left;
                if (this.keyValidityMode != KeyValidityMode.FromTo)
                {
                    this.RelocateVertically(ref scheduleModeStandardDaysWednesdayFromTime);
                }
                this.handOutReportItems.Add(scheduleModeStandardDaysWednesdayFromTime);

                var scheduleModeStandardDayWednesdayToTime = new TextBox();
                scheduleModeStandardDayWednesdayToTime.Location = new PointU(Unit.Cm(13), Unit.Cm(7.25));
                scheduleModeStandardDayWednesdayToTime.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                scheduleModeStandardDayWednesdayToTime.Value = new DateAndTimeUtils().PrintTime(this.keyStandardSchedule.Wednesday.ToTime.Value, true);
                scheduleModeStandardDayWednesdayToTime.Style.Font.Size = Unit.Point(10);
                scheduleModeStandardDayWednesdayToTime.Style.VerticalAlign = VerticalAlign.Middle;
                scheduleModeStandardDayWednesdayToTime.Style.TextAlign = HorizontalAlign.Left;
                if (this.keyValidityMode != KeyValidityMode.FromTo)
                {
                    this.RelocateVertically(ref scheduleModeStandardDayWednesdayToTime);
                }
                this.handOutReportItems.Add(scheduleModeStandardDayWednesdayToTime);
            }

            // Thursday
            var scheduleModeStandardDaysThursday = new TextBox();
            // Thursday at 8 cm, or 5.5 cm after the lift.
            scheduleModeStandardDaysThursday.Location = new PointU(Unit.Cm(0.5), Unit.Cm(8));
            scheduleModeStandardDaysThursday.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            scheduleModeStandardDaysThursday.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Reports:ScheduleMode:Standard:Thursday"];
            scheduleModeStandardDaysThursday.Style.Font.Size = Unit.Point(10);
            scheduleModeStandardDaysThursday.Style.VerticalAlign = VerticalAlign.Middle;
            scheduleModeStandardDaysThursday.Style.TextAlign = HorizontalAlign.Left;
            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                this.RelocateVertically(ref scheduleModeStandardDaysThursday);
            }
            this.handOutReportItems.Add(scheduleModeStandardDaysThursday);

            var scheduleModeStandardDaysThursdayCheckBox = new PictureBox();
            scheduleModeStandardDaysThursdayCheckBox.Location = new PointU(Unit.Cm(5.5), Unit.Cm(8));
            scheduleModeStandardDaysThursdayCheckBox.MimeType = ".png";
            scheduleModeStandardDaysThursdayCheckBox.Size = new SizeU(Unit.Cm(0.4), Unit.Cm(0.4));
            scheduleModeStandardDaysThursdayCheckBox.Sizing = ImageSizeMode.ScaleProportional;
            if (this.keyStandardSchedule.Thursday.Enabled)
            {
                scheduleModeStandardDaysThursdayCheckBox.Value = HandInReportBodyGenerator.GetImage(checkedImage);
            }
            else
            {
                scheduleModeStandardDaysThursdayCheckBox.Value = HandInReportBodyGenerator.GetImage(unCheckedImage);
            }

            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                scheduleModeStandardDaysThursdayCheckBox.Location = new PointU(scheduleModeStandardDaysThursdayCheckBox.Location.X, scheduleModeStandardDaysThursdayCheckBox.Location.Y - Unit.Cm(2.5));
            }
            this.handOutReportItems.Add(scheduleModeStandardDaysThursdayCheckBox);

            if (this.keyStandardSchedule.Thursday.Enabled)
            {
                var scheduleModeStandardDaysThursdayFromTime = new TextBox();
                scheduleModeStandardDaysThursdayFromTime.Location = new PointU(Unit.Cm(9.5), Unit.Cm(8));
                scheduleModeStandardDaysThursdayFromTime.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                scheduleModeStandardDaysThursdayFromTime.Value = new DateAndTimeUtils().PrintTime(this.keyStandardSchedule.Thursday.FromTime.Value, true);
                scheduleModeStandardDaysThursdayFromTime.Style.Font.Size = Unit.Point(10);
                scheduleModeStandardDaysThursdayFromTime.Style.VerticalAlign = VerticalAlign.Middle;
                scheduleModeStandardDaysThursdayFromTime.Style.TextAlign = HorizontalAlign.Left;
                if (this.keyValidityMode != KeyValidityMode.FromTo)
                {
                    this.RelocateVertically(ref scheduleModeStandardDaysThursdayFromTime);
                }
                this.handOutReportItems.Add(scheduleModeStandardDaysThursdayFromTime);

                var scheduleModeStandardDaysThursdayToTime = new TextBox();
                scheduleModeStandardDaysThursdayToTime.Location = new PointU(Unit.Cm(13), Unit.Cm(8));
                scheduleModeStandardDaysThursdayToTime.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                scheduleModeStandardDaysThursdayToTime.Value = new DateAndTimeUtils().PrintTime(this.keyStandardSchedule.Thursday.ToTime.Value, true);
                scheduleModeStandardDaysThursdayToTime.Style.Font.Size = Unit.Point(10);
                scheduleModeStandardDaysThursdayToTime.Style.VerticalAlign = VerticalAlign.Middle;
                scheduleModeStandardDaysThursdayToTime.Style.TextAlign = HorizontalAlign.Left;
                if (this.keyValidityMode != KeyValidityMode.FromTo)
                {
                    this.RelocateVertically(ref scheduleModeStandardDaysThursdayToTime);
                }
                this.handOutReportItems.Add(scheduleModeStandardDaysThursdayToTime);
            }

            // Friday
            var scheduleModeStandardDaysFriday = new TextBox();
            // Friday at 8.75 cm, or 6.25 cm after the lift.
            scheduleModeStandardDaysFriday.Location = new PointU(Unit.Cm(0.5), Unit.Cm(8.75));
            scheduleModeStandardDaysFriday.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            scheduleModeStandardDaysFriday.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Reports:ScheduleMode:Standard:Friday"];
            scheduleModeStandardDaysFriday.Style.Font.Size = Unit.Point(10);
            scheduleModeStandardDaysFriday.Style.VerticalAlign = VerticalAlign.Middle;
            scheduleModeStandardDaysFriday.Style.TextAlign = HorizontalAlign.Left;
            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                this.RelocateVertically(ref scheduleModeStandardDaysFriday);
            }
            this.handOutReportItems.Add(scheduleModeStandardDaysFriday);

            var ScheduleModeStandardDaysFridayCheckBox = new PictureBox();
            ScheduleModeStandardDaysFridayCheckBox.Location = new PointU(Unit.Cm(5.5), Unit.Cm(8.75));
            ScheduleModeStandardDaysFridayCheckBox.MimeType = ".png";
            ScheduleModeStandardDaysFridayCheckBox.Size = new SizeU(Unit.Cm(0.4), Unit.Cm(0.4));
            ScheduleModeStandardDaysFridayCheckBox.Sizing = ImageSizeMode.ScaleProportional;
            if (this.keyStandardSchedule.Friday.Enabled)
            {
                ScheduleModeStandardDaysFridayCheckBox.Value = HandInReportBodyGenerator.GetImage(checkedImage);
            }
            else
            {
                ScheduleModeStandardDaysFridayCheckBox.Value = HandInReportBodyGenerator.GetImage(unCheckedImage);
            }

            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                ScheduleModeStandardDaysFridayCheckBox.Location = new PointU(ScheduleModeStandardDaysFridayCheckBox.Location.X, ScheduleModeStandardDaysFridayCheckBox.Location.Y - Unit.Cm(2.5));
            }
            this.handOutReportItems.Add(ScheduleModeStandardDaysFridayCheckBox);

            if (this.keyStandardSchedule.Friday.Enabled)
            {
                var scheduleModeStandardDaysFridayFromTime = new TextBox();
                scheduleModeStandardDaysFridayFromTime.Location = new PointU(Unit.Cm(9.5), Unit.Cm(8.75));
                scheduleModeStandardDaysFridayFromTime.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                scheduleModeStandardDaysFridayFromTime.Value = new DateAndTimeUtils().PrintTime(this.keyStandardSchedule.Friday.FromTime.Value, true);
                scheduleModeStandardDaysFridayFromTime.Style.Font.Size = Unit.Point(10);
                scheduleModeStandardDaysFridayFromTime.Style.VerticalAlign = VerticalAlign.Middle;
                scheduleModeStandardDaysFridayFromTime.Style.TextAlign = HorizontalAlign.Left;
                if (this.keyValidityMode != KeyValidityMode.FromTo)
                {
                    this.RelocateVertically(ref scheduleModeStandardDaysFridayFromTime);
                }
                this.handOutReportItems.Add(scheduleModeStandardDaysFridayFromTime);

                var scheduleModeStandardDaysFridayToTime = new TextBox();
                scheduleModeStandardDaysFridayToTime.Location = new PointU(Unit.Cm(13), Unit.Cm(8.75));
                scheduleModeStandardDaysFridayToTime.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                scheduleModeStandardDaysFridayToTime.Value = new DateAndTimeUtils().PrintTime(this.keyStandardSchedule.Friday.ToTime.Value, true);
                scheduleModeStandardDaysFridayToTime.Style.Font.Size = Unit.Point(10);
                scheduleModeStandardDaysFridayToTime.Style.VerticalAlign = VerticalAlign.Middle;
                scheduleModeStandardDaysFridayToTime.Style.TextAlign = HorizontalAlign.Left;
                if (this.keyValidityMode != KeyValidityMode.FromTo)
                {
                    this.RelocateVertically(ref scheduleModeStandardDaysFridayToTime);
                }
                this.handOutReportItems.Add(scheduleModeStandardDaysFridayToTime);
            }

            // Saturday
            var scheduleModeStandardDaysSaturday = new TextBox();
            // Saturday at 9.5 cm, or 7 cm after the lift.
            scheduleModeStandardDaysSaturday.Location = new PointU(Unit.Cm(0.5), Unit.Cm(9.5));
            scheduleModeStandardDaysSaturday.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            scheduleModeStandardDaysSaturday.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Reports:ScheduleMode:Standard:Saturday"];
            scheduleModeStandardDaysSaturday.Style.Font.Size = Unit.Point(10);
            scheduleModeStandardDaysSaturday.Style.VerticalAlign = VerticalAlign.Middle;
            scheduleModeStandardDaysSaturday.Style.TextAlign = HorizontalAlign.Left;
            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                this.RelocateVertically(ref scheduleModeStandardDaysSaturday);
            }
            this.handOutReportItems.Add(scheduleModeStandardDaysSaturday);

            var scheduleModeStandardDaysSaturdayCheckBox = new PictureBox();
            scheduleModeStandardDaysSaturdayCheckBox.Location = new PointU(Unit.Cm(5.5), Unit.Cm(9.5));
            scheduleModeStandardDaysSaturdayCheckBox.MimeType = ".png";
            scheduleModeStandardDaysSaturdayCheckBox.Size = new SizeU(Unit.Cm(0.4), Unit.Cm(0.4));
            scheduleModeStandardDaysSaturdayCheckBox.Sizing = ImageSizeMode.ScaleProportional;
            if (this.keyStandardSchedule.Saturday.Enabled)
            {
                scheduleModeStandardDaysSaturdayCheckBox.Value = HandInReportBodyGenerator.GetImage(checkedImage);
            }
            else
            {
                scheduleModeStandardDaysSaturdayCheckBox.Value = HandInReportBodyGenerator.GetImage(unCheckedImage);
            }

            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                scheduleModeStandardDaysSaturdayCheckBox.Location = new PointU(scheduleModeStandardDaysSaturdayCheckBox.Location.X, scheduleModeStandardDaysSaturdayCheckBox.Location.Y - Unit.Cm(2.5));
            }
            this.handOutReportItems.Add(scheduleModeStandardDaysSaturdayCheckBox);

            if (this.keyStandardSchedule.Saturday.Enabled)
            {

                var scheduleModeStandardDaysSaturdayFromTime = new TextBox();
                scheduleModeStandardDaysSaturdayFromTime.Location = new PointU(Unit.Cm(9.5), Unit.Cm(9.5));
                scheduleModeStandardDaysSaturdayFromTime.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                scheduleModeStandardDaysSaturdayFromTime.Value = new DateAndTimeUtils().PrintTime(this.keyStandardSchedule.Saturday.FromTime.Value, true);
                scheduleModeStandardDaysSaturdayFromTime.Style.Font.Size = Unit.Point(10);
                scheduleModeStandardDaysSaturdayFromTime.Style.VerticalAlign = VerticalAlign.Middle;
                scheduleModeStandardDaysSaturdayFromTime.Style.TextAlign = HorizontalAlign.Left;
                if (this.keyValidityMode != KeyValidityMode.FromTo)
                {
                    this.RelocateVertically(ref scheduleModeStandardDaysSaturdayFromTime);
                }
                this.handOutReportItems.Add(scheduleModeStandardDaysSaturdayFromTime);

                var scheduleModeStandardDaysSaturdayToTime = new TextBox();
                scheduleModeStandardDaysSaturdayToTime.Location = new PointU(Unit.Cm(13), Unit.Cm(9.5));
                scheduleModeStandardDaysSaturdayToTime.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                scheduleModeStandardDaysSaturdayToTime.Value = new DateAndTimeUtils().PrintTime(this.keyStandardSchedule.Saturday.ToTime.Value, true);
                scheduleModeStandardDaysSaturdayToTime.Style.Font.Size = Unit.Point(10);
                scheduleModeStandardDaysSaturdayToTime.Style.VerticalAlign = VerticalAlign.Middle;
                scheduleModeStandardDaysSaturdayToTime.Style.TextAlign = HorizontalAlign.Left;
                if (this.keyValidityMode != KeyValidityMode.FromTo)
                {
                    this.RelocateVertically(ref scheduleModeStandardDaysSaturdayToTime);
                }
                this.handOutReportItems.Add(scheduleModeStandardDaysSaturdayToTime);
            }

            // Sunday
            var scheduleModeStandardDaysSunday = new TextBox();
            // Sunday is the last row, at 10.25 cm, and its boxes end at 10.85 cm. After the lift
            // it sits at 7.75 cm.
            scheduleModeStandardDaysSunday.Location = new PointU(Unit.Cm(0.5), Unit.Cm(10.25));
            scheduleModeStandardDaysSunday.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            scheduleModeStandardDaysSunday.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Reports:ScheduleMode:Standard:Sunday"];
            scheduleModeStandardDaysSunday.Style.Font.Size = Unit.Point(10);
            scheduleModeStandardDaysSunday.Style.VerticalAlign = VerticalAlign.Middle;
            scheduleModeStandardDaysSunday.Style.TextAlign = HorizontalAlign.Left;
            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                this.RelocateVertically(ref scheduleModeStandardDaysSunday);
            }
            this.handOutReportItems.Add(scheduleModeStandardDaysSunday);

            var scheduleModeStandardDaysSundayCheckBox = new PictureBox();
            scheduleModeStandardDaysSundayCheckBox.Location = new PointU(Unit.Cm(5.5), Unit.Cm(10.25));
            scheduleModeStandardDaysSundayCheckBox.MimeType = ".png";
            scheduleModeStandardDaysSundayCheckBox.Size = new SizeU(Unit.Cm(0.4), Unit.Cm(0.4));
            scheduleModeStandardDaysSundayCheckBox.Sizing = ImageSizeMode.ScaleProportional;
            if (this.keyStandardSchedule.Sunday.Enabled)
            {
                scheduleModeStandardDaysSundayCheckBox.Value = HandInReportBodyGenerator.GetImage(checkedImage);
            }
            else
            {
                scheduleModeStandardDaysSundayCheckBox.Value = HandInReportBodyGenerator.GetImage(unCheckedImage);
            }

            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                scheduleModeStandardDaysSundayCheckBox.Location = new PointU(scheduleModeStandardDaysSundayCheckBox.Location.X, scheduleModeStandardDaysSundayCheckBox.Location.Y - Unit.Cm(2.5));
            }
            this.handOutReportItems.Add(scheduleModeStandardDaysSundayCheckBox);

            // Sunday's times close the table. GenerateInformationText places text after standard
            // schedules at fixed positions, so the number of enabled days never moves it.
            if (this.keyStandardSchedule.Sunday.Enabled)
            {
                var scheduleModeStandardDaysSundayFromTime = new TextBox();
                scheduleModeStandardDaysSundayFromTime.Location = new PointU(Unit.Cm(9.5), Unit.Cm(10.25));
                scheduleModeStandardDaysSundayFromTime.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                scheduleModeStandardDaysSundayFromTime.Value = new DateAndTimeUtils().PrintTime(this.keyStandardSchedule.Sunday.FromTime.Value, true);
                scheduleModeStandardDaysSundayFromTime.Style.Font.Size = Unit.Point(10);
                scheduleModeStandardDaysSundayFromTime.Style.VerticalAlign = VerticalAlign.Middle;
                scheduleModeStandardDaysSundayFromTime.Style.TextAlign = HorizontalAlign.Left;
                if (this.keyValidityMode != KeyValidityMode.FromTo)
                {
                    this.RelocateVertically(ref scheduleModeStandardDaysSundayFromTime);
                }
                this.handOutReportItems.Add(scheduleModeStandardDaysSundayFromTime);

                var scheduleModeStandardDaysSundayToTime = new TextBox();
                scheduleModeStandardDaysSundayToTime.Location = new PointU(Unit.Cm(13), Unit.Cm(10.25));
                scheduleModeStandardDaysSundayToTime.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                scheduleModeStandardDaysSundayToTime.Value = new DateAndTimeUtils().PrintTime(this.keyStandardSchedule.Sunday.ToTime.Value, true);
                scheduleModeStandardDaysSundayToTime.Style.Font.Size = Unit.Point(10);
                scheduleModeStandardDaysSundayToTime.Style.VerticalAlign = VerticalAlign.Middle;
                scheduleModeStandardDaysSundayToTime.Style.TextAlign = HorizontalAlign.Left;
                if (this.keyValidityMode != KeyValidityMode.FromTo)
                {
                    this.RelocateVertically(ref scheduleModeStandardDaysSundayToTime);
                }
                this.handOutReportItems.Add(scheduleModeStandardDaysSundayToTime);
            }
        }

        /// <summary>
        /// This builds the slot table. Each slot row shows the from day at 0.5 cm, the optional
        /// from time at 3.55 cm, the to day at 6.5 cm and the optional to time at 9.55 cm. The
        /// header rows sit at 5.25 cm and 6 cm. The slots are printed in collection order, and
        /// keyAdvancedSchedule must be non-null.
        /// </summary>
        private void GenerateAdvancedSchedule()
        {

            var scheduleModeAdvancedScheduleTitleValue = new TextBox();
            // The first header row at 5.25 cm has two bold captions, one at x 2 cm over the from
            // columns and one at x 8 cm over the to columns. It reuses the Schedule2 and Schedule3
            // keys of the weekly table.
            scheduleModeAdvancedScheduleTitleValue.Location = new PointU(Unit.Cm(2) , Unit.Cm(5.25));
            scheduleModeAdvancedScheduleTitleValue.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            scheduleModeAdvancedScheduleTitleValue.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Reports:ScheduleMode:Standard:Schedule2"];
            scheduleModeAdvancedScheduleTitleValue.Style.Font.Size = Unit.Point(10);
            scheduleModeAdvancedScheduleTitleValue.Style.Font.Bold = true;
            scheduleModeAdvancedScheduleTitleValue.Style.VerticalAlign = VerticalAlign.Middle;
            scheduleModeAdvancedScheduleTitleValue.Style.TextAlign = HorizontalAlign.Left;

            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                this.RelocateVertically(ref scheduleModeAdvancedScheduleTitleValue);
            }

            this.handOutReportItems.Add(scheduleModeAdvancedScheduleTitleValue);

            var scheduleModeAdvancedSchedule2TitleValue = new TextBox();
            scheduleModeAdvancedSchedule2TitleValue.Location = new PointU(Unit.Cm(8), Unit.Cm(5.25));
            scheduleModeAdvancedSchedule2TitleValue.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            scheduleModeAdvancedSchedule2TitleValue.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Reports:ScheduleMode:Standard:Schedule3"];
            scheduleModeAdvancedSchedule2TitleValue.Style.Font.Size = Unit.Point(10);
            scheduleModeAdvancedSchedule2TitleValue.Style.Font.Bold = true;
            scheduleModeAdvancedSchedule2TitleValue.Style.VerticalAlign = VerticalAlign.Middle;
            scheduleModeAdvancedSchedule2TitleValue.Style.TextAlign = HorizontalAlign.Left;

            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                this.RelocateVertically(ref scheduleModeAdvancedSchedule2TitleValue);
            }

            this.handOutReportItems.Add(scheduleModeAdvancedSchedule2TitleValue);

            var scheduleModeAdvancedDaysTitleValue = new TextBox();
            // The second header row at 6 cm is not bold. It labels the four data columns: day at
            // 0.5 cm, time at 3.5 cm, day at 6.5 cm and time at 9.5 cm.
            scheduleModeAdvancedDaysTitleValue.Location = new PointU(Unit.Cm(0.5), Unit.Cm(6));
            scheduleModeAdvancedDaysTitleValue.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            scheduleModeAdvancedDaysTitleValue.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Reports:ScheduleMode:Standard:Days"];
            scheduleModeAdvancedDaysTitleValue.Style.Font.Size = Unit.Point(10);
            scheduleModeAdvancedDaysTitleValue.Style.VerticalAlign = VerticalAlign.Middle;
            scheduleModeAdvancedDaysTitleValue.Style.TextAlign = HorizontalAlign.Left;

            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                this.RelocateVertically(ref scheduleModeAdvancedDaysTitleValue);
            }

            this.handOutReportItems.Add(scheduleModeAdvancedDaysTitleValue);

            var scheduleModeAdvancedDaysTitleTimeValue = new TextBox();
            // This caption uses the Reports:ValidityTo key and starts 0.05 cm left of the
            // from-time cells at 3.55 cm.
            scheduleModeAdvancedDaysTitleTimeValue.Location = new PointU(Unit.Cm(3.5), Unit.Cm(6));
            scheduleModeAdvancedDaysTitleTimeValue.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            scheduleModeAdvancedDaysTitleTimeValue.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Reports:ValidityTo"];
            scheduleModeAdvancedDaysTitleTimeValue.Style.Font.Size = Unit.Point(10);
            scheduleModeAdvancedDaysTitleTimeValue.Style.VerticalAlign = VerticalAlign.Middle;
            scheduleModeAdvancedDaysTitleTimeValue.Style.TextAlign = HorizontalAlign.Left;

            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                this.RelocateVertically(ref scheduleModeAdvancedDaysTitleTimeValue);
            }

            this.handOutReportItems.Add(scheduleModeAdvancedDaysTitleTimeValue);

            var scheduleModeAdvancedDaysTitleTime2Value = new TextBox();
            // The Days caption again, this time over the to-day column.
            scheduleModeAdvancedDaysTitleTime2Value.Location = new PointU(Unit.Cm(6.5), Unit.Cm(6));
            scheduleModeAdvancedDaysTitleTime2Value.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            scheduleModeAdvancedDaysTitleTime2Value.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Reports:ScheduleMode:Standard:Days"];
            scheduleModeAdvancedDaysTitleTime2Value.Style.Font.Size = Unit.Point(10);
            scheduleModeAdvancedDaysTitleTime2Value.Style.VerticalAlign = VerticalAlign.Middle;
            scheduleModeAdvancedDaysTitleTime2Value.Style.TextAlign = HorizontalAlign.Left;

            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                this.RelocateVertically(ref scheduleModeAdvancedDaysTitleTime2Value);
            }

            this.handOutReportItems.Add(scheduleModeAdvancedDaysTitleTime2Value);

            var scheduleModeAdvancedDaysTitle2TimeValue = new TextBox();
            // The same ValidityTo caption, over the to-time column at 9.5 cm.
            scheduleModeAdvancedDaysTitle2TimeValue.Location = new PointU(Unit.Cm(9.5), Unit.Cm(6));
            scheduleModeAdvancedDaysTitle2TimeValue.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            scheduleModeAdvancedDaysTitle2TimeValue.Value = ServiceLocator.Current.GetService<ILanguageManager>()["Reports:ValidityTo"];
            scheduleModeAdvancedDaysTitle2TimeValue.Style.Font.Size = Unit.Point(10);
            scheduleModeAdvancedDaysTitle2TimeValue.Style.VerticalAlign = VerticalAlign.Middle;
            scheduleModeAdvancedDaysTitle2TimeValue.Style.TextAlign = HorizontalAlign.Left;

            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                this.RelocateVertically(ref scheduleModeAdvancedDaysTitle2TimeValue);
            }

            this.handOutReportItems.Add(scheduleModeAdvancedDaysTitle2TimeValue);

            // The slot rows start one step below the 6 cm header row. Each slot adds 0.75 cm
            // before it is placed, so the first slot sits at 6.75 cm and n slots end at 6 + 0.75 *
            // n. Example: 3 slots end at 8.25 cm.
            double handOutReportDataPositionOffset = 6;

            // Slots are printed in the order Slots enumerates them, with no sorting. An empty
            // collection leaves only the header rows, and the stored offset stays at 6.
            foreach (KeyAdvancedScheduleSlot advancedSchedule in this.keyAdvancedSchedule.Slots)
            {
                handOutReportDataPositionOffset += 0.75;

                var advancedScheduleDayOfWeek1Value = new TextBox();
                // Slot rows use 8 pt text, smaller than the 10 pt headers. Each row is 0.6 cm tall
                // inside a 0.75 cm step.
                advancedScheduleDayOfWeek1Value.Location = new PointU(Unit.Cm(0.5), Unit.Cm(handOutReportDataPositionOffset));
                advancedScheduleDayOfWeek1Value.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                // ScheduleConversions.ScheduleDayOfWeekToString turns the from day into display
                // text.
                advancedScheduleDayOfWeek1Value.Value = ScheduleConversions.ScheduleDayOfWeekToString(advancedSchedule.FromDayOfWeek);
                advancedScheduleDayOfWeek1Value.Style.Font.Size = Unit.Point(8);
                advancedScheduleDayOfWeek1Value.Style.VerticalAlign = VerticalAlign.Middle;
                advancedScheduleDayOfWeek1Value.Style.TextAlign = HorizontalAlign.Left;

                if (this.keyValidityMode != KeyValidityMode.FromTo)
                {
                    // Each slot item is lifted, but the offset keeps the unlifted value.
                    // GenerateInformationText therefore works from unlifted figures and applies
                    // its own 2.25 cm lift to the text.
                    this.RelocateVertically(ref advancedScheduleDayOfWeek1Value);
                }

                this.handOutReportItems.Add(advancedScheduleDayOfWeek1Value);

                // A slot without a from time still gets its day cell, and the time cell is simply
                // left out.
                if (advancedSchedule.FromTime.HasValue)
                {
                    var advancedScheduleDayOfWeek1TimeValue = new TextBox();
                    advancedScheduleDayOfWeek1TimeValue.Location = new PointU(Unit.Cm(3.55), Unit.Cm(handOutReportDataPositionOffset));
                    advancedScheduleDayOfWeek1TimeValue.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                    advancedScheduleDayOfWeek1TimeValue.Value = new DateAndTimeUtils().PrintTime(advancedSchedule.FromTime.Value, true);
                    advancedScheduleDayOfWeek1TimeValue.Style.Font.Size = Unit.Point(8);
                    advancedScheduleDayOfWeek1TimeValue.Style.VerticalAlign = VerticalAlign.Middle;
                    advancedScheduleDayOfWeek1TimeValue.Style.TextAlign = HorizontalAlign.Left;

                    if (this.keyValidityMode != KeyValidityMode.FromTo)
                    {
                        this.RelocateVertically(ref advancedScheduleDayOfWeek1TimeValue);
                    }

                    this.handOutReportItems.Add(advancedScheduleDayOfWeek1TimeValue);
                }

                var advancedScheduleDayOfWeek2Value = new TextBox();
                advancedScheduleDayOfWeek2Value.Location = new PointU(Unit.Cm(6.5) , Unit.Cm(handOutReportDataPositionOffset));
                advancedScheduleDayOfWeek2Value.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                // The to day goes through the same conversion as the from day.
                advancedScheduleDayOfWeek2Value.Value = ScheduleConversions.ScheduleDayOfWeekToString(advancedSchedule.ToDayOfWeek);
                advancedScheduleDayOfWeek2Value.Style.Font.Size = Unit.Point(8);
                advancedScheduleDayOfWeek2Value.Style.VerticalAlign = VerticalAlign.Middle;
                advancedScheduleDayOfWeek2Value.Style.TextAlign = HorizontalAlign.Left;

                if (this.keyValidityMode != KeyValidityMode.FromTo)
                {
                    this.RelocateVertically(ref advancedScheduleDayOfWeek2Value);
                }

                this.handOutReportItems.Add(advancedScheduleDayOfWeek2Value);

                // A missing to time leaves out the 9.55 cm cell, the same way a missing from time
                // leaves out the 3.55 cm cell.
                if (advancedSchedule.ToTime.HasValue)
                {
                    var advancedScheduleDayOfWeek2TimeValue = new TextBox();
                    advancedScheduleDayOfWeek2TimeValue.Location = new PointU(Unit.Cm(9.55) , Unit.Cm(handOutReportDataPositionOffset));
                    advancedScheduleDayOfWeek2TimeValue.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                    advancedScheduleDayOfWeek2TimeValue.Value = new DateAndTimeUtils().PrintTime(advancedSchedule.ToTime.Value, true);
                    advancedScheduleDayOfWeek2TimeValue.Style.Font.Size = Unit.Point(8);
                    advancedScheduleDayOfWeek2TimeValue.Style.VerticalAlign = VerticalAlign.Middle;
                    advancedScheduleDayOfWeek2TimeValue.Style.TextAlign = HorizontalAlign.Left;

                    if (this.keyValidityMode != KeyValidityMode.FromTo)
                    {
                        this.RelocateVertically(ref advancedScheduleDayOfWeek2TimeValue);
                    }

                    this.handOutReportItems.Add(advancedScheduleDayOfWeek2TimeValue);
                }
            }

            // The local variable shadows the field. This write-back is the only way
            // GenerateInformationText learns where the slot table ended. It must run after the
            // loop, and before GenerateInformationText.
            this.handOutReportDataPositionOffset = handOutReportDataPositionOffset;
        }

        /// <summary>
        /// Without a from/to validity block, the rows above are not shown. Every schedule item then
        /// moves up by 2.5 cm to close the gap. Example: the Monday row moves from 5.75 to 3.25 cm.
        /// PictureBox check boxes are not TextBoxes, so they repeat this shift inline.
        /// </summary>
        private void RelocateVertically(ref TextBox textBox)
        {
            // Only Y changes and X is kept. Each item must pass through once, because a second
            // call would put it 5 cm higher.
            textBox.Location = new PointU(textBox.Location.X, textBox.Location.Y - Unit.Cm(2.5));
        }

        private void GenerateScheduleModeData()
        {

        }

        private void GenerateInformationText()
        {
            // Fresh items are made on each call. With KeepTogether off, a long hand-out text can
            // split across pages.
            this.informationText = new HtmlTextBox();
            this.informationText.KeepTogether = false;

            // The title box gets no value or size here. Only its Location is used.
            this.informationTextTitle = new TextBox();

            this.txtPersonComplete = new TextBox();

            // These are the fallback positions when no electronic key is present. After the shared
            // shifts, the text lands at 1.25 cm and the name at 2.8 cm.
            this.informationText.Location = new PointU(Unit.Cm(0.5), Unit.Cm(3));

            this.informationTextTitle.Location = new PointU(Unit.Cm(0.5), Unit.Cm(5));

            // The schedule-specific branches below need at least one ElectronicKey entry. With
            // none, the fallback positions stay unless the no-schedule override applies.
            if (this.handOutDatas.ToList().Find(handOut => handOut.KeyType == HandOutKeyType.ElectronicKey) != null)
            {
                // The default schedule mode gets the same positions as a NormalKey with a standard
                // schedule.
                if (this.scheduleMode == default(KeyScheduleMode))
                {
                    // Text at 4.75 cm and anchor at 8.5 cm become 3.0 and 3.5 cm after the common
                    // shifts, which puts the name at 3.5 + 2.8 = 6.3 cm.
                    this.informationText.Location = new PointU(Unit.Cm(0.5), Unit.Cm(4.75));
                    this.informationTextTitle.Location = new PointU(Unit.Cm(0.5), Unit.Cm(8.5));
                }

                if (this.scheduleMode == KeyScheduleMode.Standard)
                {
                    // Keys that are not NormalKey show the full weekly table, so the text goes
                    // below it at 13.5 cm, or at 9 cm when no schedule is used.
                    if (this.keyDeviceType != KeyDeviceType.NormalKey)
                    {
                        if (this.keyUseSchedule)
                        {
                            // With these values the name lands at 12.25 + 2.8 = 15.05 cm and the
                            // signature line at 14.85 cm, both below Sunday's row, which ends at
                            // 10.85 cm.
                            this.informationText.Location = new PointU(Unit.Cm(0.5), Unit.Cm(13.5));
                            this.informationTextTitle.Location = new PointU(Unit.Cm(0.5), Unit.Cm(17.25));
                        }
                        else
                        {
                            this.informationText.Location = new PointU(Unit.Cm(0.5), Unit.Cm(9));
                            this.informationTextTitle.Location = new PointU(Unit.Cm(0.5), Unit.Cm(12.75));
                        }
                    }
                    else
                    {
                        // NormalKey keys never show the weekly table in the detail section, so the
                        // text goes high, the same as in the default-mode branch.
                        this.informationText.Location = new PointU(Unit.Cm(0.5), Unit.Cm(4.75));
                        this.informationTextTitle.Location = new PointU(Unit.Cm(0.5), Unit.Cm(8.5));
                    }
                }

                if (this.scheduleMode == KeyScheduleMode.Advanced)
                {
                    // For advanced schedules, the slot table's last row (stored by
                    // GenerateAdvancedSchedule) drives where the hand-out text goes. These
                    // additions must stay in this order, because the overflow test below reads the
                    // value after the first 1.75.
                    this.handOutReportDataPositionOffset += 1.75;

                    // The page-overflow test is (offset + 0.75) * 1.25 >= 16.67, which holds once
                    // offset >= 12.58 cm. In that case 2 cm more is pushed in. Example: 3 slots
                    // give 8.25 + 1.75 = 10, and (10 + 0.75) * 1.25 = 13.44, so no push. 6 slots
                    // give 10.5 + 1.75 = 12.25, and (12.25 + 0.75) * 1.25 = 16.25, still no push.
                    // 7 slots give 11.25 + 1.75 = 13, and (13 + 0.75) * 1.25 = 17.19, so the text
                    // moves 2 cm lower.
                    if ((this.handOutReportDataPositionOffset + 0.75) * 1.25 >= 16.666666666666668)
                    {
                        this.handOutReportDataPositionOffset += 2;
                    }

                    // This adds a further 0.75 cm gap before the text. Example with 7 slots: 13 +
                    // 2 + 0.75 = 15.75 cm for the text and 18.75 cm for the anchor, then 14.0 and
                    // 13.75 cm after the shifts, with the name at 16.55 cm.
                    this.handOutReportDataPositionOffset += 0.75;

                    // Worked example with 3 slots: the text is placed at 10.75 and the title
                    // anchor at 13.75. After the shared shifts below, the text ends at 9.0 cm, the
                    // anchor at 8.75 cm and the person's name at 11.55 cm.
                    this.informationText.Location = new PointU(Unit.Cm(0.5), Unit.Cm(this.handOutReportDataPositionOffset));

                    // The anchor sits 3 cm below the text's pre-shift position. After the shifts,
                    // the name ends 3 − 5 + 1.75 + 2.8 = 2.55 cm below the text's final top,
                    // matching the 9.0 and 11.55 cm of the 3-slot example.
                    this.handOutReportDataPositionOffset += 3;
                    this.informationTextTitle.Location = new PointU(Unit.Cm(0.5), Unit.Cm(this.handOutReportDataPositionOffset));
                }
            }

            this.txtScheduleMode.Style.TextAlign = HorizontalAlign.Left;

            // The name box is 16 cm wide and 0.6 cm tall, with 12 pt text.
            this.txtPersonComplete.Size = new SizeU(Unit.Cm(16), Unit.Cm(0.6));
            // The name comes from PersonUtils.GetPersonCompleteName for the person passed to
            // Generate.
            this.txtPersonComplete.Value = new PersonUtils().GetPersonCompleteName(this.person);
            this.txtPersonComplete.Style.Font.Size = Unit.Point(12);

            // RtfToHtmlConverter.FormatRtfToHTML turns the first entry's hand-out text into HTML
            // for the HtmlTextBox.
            string content = RtfToHtmlConverter.FormatRtfToHTML(this.hoText);
                 
            this.informationText.Value = content;
            // The box starts 18 cm wide and 1 cm tall. CanGrow, set next, lets it extend downward
            // to fit the converted content.
            this.informationText.Size = new SizeU(Unit.Cm(18), Unit.Cm(1));

            this.informationText.CanGrow = true;


            // This override comes after all the schedule branches and applies to any key type, so
            // keys without a schedule always use this layout. After the shifts below, the text
            // sits at 5.75 cm and the name at 4.25 + 2.8 = 7.05 cm.
            if (!this.keyUseSchedule)
            {
                this.informationText.Location = new PointU(Unit.Cm(0.5), Unit.Cm(7.5));
                this.informationTextTitle.Location = new PointU(Unit.Cm(0.5), Unit.Cm(9.25));
            }

            // Every layout branch above positions the title anchor 5 cm lower than it finally
            // sits, and this one shift applies to all of them. Example: the standard schedule
            // anchor at 17.25 ends at 12.25 cm.
            this.informationTextTitle.Location = new PointU(Unit.Cm(0.5), this.informationTextTitle.Location.Y - Unit.Cm(5));

            // This is the matching common shift for the hand-out text. Example: 13.5 becomes 11.75
            // cm.
            this.informationText.Location = new PointU(this.informationText.Location.X, this.informationText.Location.Y - Unit.Cm(1.75));

            // The person's name hangs 2.8 cm below the title anchor. informationTextTitle itself
            // is never added to the detail section, so it only serves as this anchor.
            this.txtPersonComplete.Location = new PointU(Unit.Cm(0.5), this.informationTextTitle.Location.Y + Unit.Cm(2.8));

            // Without a from/to validity block, the text moves up 2.25 cm more. The title anchor,
            // and so the name, are not moved by this step.
            if (this.keyValidityMode != KeyValidityMode.FromTo)
            {
                // Example for the no-schedule layout: 7.5 − 1.75 − 2.25 = 3.5 cm for the text,
                // while the name stays at 7.05 cm.
                this.informationText.Location = new PointU(this.informationText.Location.X, this.informationText.Location.Y - Unit.Cm(2.25));
            }

            // A horizontal line shape, running east to west, drawn as the signature line.
            this.shpSignature = new Shape()
            {
                ShapeType = new LineShape(LineDirection.EW)
            };
            // The signature line sits 0.2 cm above the name, so it always tracks the name's final
            // position. It has to be computed after txtPersonComplete is placed.
            this.shpSignature.Location = new PointU(Unit.Cm(0.5), this.txtPersonComplete.Location.Y - Unit.Cm(0.2));
            // The line's box is 5 cm wide and 0.4 cm tall, starting at x 0.5 cm like the name.
            this.shpSignature.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.4));
        }

        /// <summary>
        /// Margins are written on the report given to Generate and replace any margins the caller
        /// had set.
        /// </summary>
        private void PrepareBody()
        {
            // The first margin is 1.5 cm and the other three are 1 cm. All positions above are
            // relative to these margins.
            this.reportBase.PageSettings.Margins = new MarginsU(Unit.Cm(1.5), Unit.Cm(1), Unit.Cm(1), Unit.Cm(1));
        }
    }
}
