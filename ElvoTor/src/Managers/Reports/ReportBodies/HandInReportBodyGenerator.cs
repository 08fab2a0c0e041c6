/*
 * Lays out the body of a hand-in report with Telerik Reporting: a title, a table bound to the
 * returned keys, optional validity and schedule blocks for electronic keys, a rich-text notes
 * block, and a signature area naming the staff member. Generate stores its arguments in fields.
 * InitializeData then builds every report item in a fixed order, and InitializeDetailSection picks
 * which of those items go into a new detail section appended to the caller's report. The builder
 * methods share data only through instance fields such as scheduleAdvancedReportItems and
 * scheduleAdvancedHeight, so each later step depends on values written by an earlier one. Every
 * item is placed at an absolute centimetre offset inside the section.
 */
using ElvoTor.Conversions;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Managers.Reports.Utils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Schedules;
using ElvoTor.Utils;
using ElvoTor.Utils.DateAndTimes;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;
using Telerik.Reporting.Drawing.Shapes;
using HandOutKeyType = ElvoTor.Types.HandOutIn.HandOutKeyType;

namespace ElvoTor.Managers.Reports.ReportBodies
{
    /// <summary>
    /// Builds the detail section of the hand-in confirmation report on a report passed in by the
    /// caller. Each Generate call overwrites all fields, so one instance should not build two
    /// reports at the same time.
    /// </summary>
    public class HandInReportBodyGenerator
    {
        /// <summary>
        /// Report owned by the caller. Generate sets its page margins, appends one new detail
        /// section to its Items and returns this same object, so the caller keeps working with the
        /// instance it passed in.
        /// </summary>
        private Report report;
        /// <summary>
        /// Created anew by InitializeDetailSection on each Generate call. Only items chosen there
        /// are added to it, so a box built by the other methods but not added here is never
        /// printed.
        /// </summary>
        private DetailSection detailSection;

        /// <summary>
        /// Report items built by InitializeData and its helpers. Every one is recreated on each
        /// Generate call, and InitializeDetailSection alone decides which of them end up in the
        /// section, based on the key types in handInList and on the schedule settings.
        /// </summary>
        private TextBox titleTextBox;
        private TextBox createdByTitleTextBox;
        private TextBox validityModeTitleTextBox;
        private TextBox schedulingTitleTextBox;
        private TextBox additionalInformationTitleTextBox;
        private TextBox doneByTitleTextBox;
        private TextBox createdByTextBox;
        private TextBox validityModeFromTextBox;
        private TextBox validityModeFromTimeTextBox;
        private TextBox validityModeToTextBox;
        private TextBox validityModeToTimeTextBox;
        private HtmlTextBox additionalInformationTextBox;
        private TextBox doneByTextBox;
        /// <summary>
        /// Y position in centimetres. InitializeScheduleModeAdvancedSection writes the y of the
        /// last slot row here, and the advanced branch of
        /// InitializeReportAdditionalInformationTextBox then adds offsets to it. Only the advanced
        /// schedule method resets it, so the advanced notes branch adds to whatever value the field
        /// holds at that moment.
        /// </summary>
        private double scheduleAdvancedHeight;
        /// <summary>
        /// Horizontal signature line under the done-by title. Its y position is derived from that
        /// title's final location, so it follows whichever layout branch placed the title.
        /// </summary>
        private Shape doneBySeparatorShape;

        private ReportInformation reportInformation;
        private HandIn handIn;
        /// <summary>
        /// Validity and schedule settings that choose the layout branches.
        /// InitializeCreatedBySection, InitializeValiditySection and the notes layout all read them
        /// during InitializeData, so they must hold the intended values before Generate is called.
        /// </summary>
        private KeyValidityMode keyValidityMode;
        private KeyScheduleMode keyScheduleMode;
        /// <summary>
        /// Read only in advanced schedule mode, where its Slots collection is enumerated, so it
        /// must not be null when that layout is built.
        /// </summary>
        private KeyAdvancedSchedule keyAdvancedSchedule;
        /// <summary>
        /// Read only in standard schedule mode, where each of its seven day entries is
        /// dereferenced, so neither this object nor any day entry may be null there.
        /// </summary>
        private KeyStandardSchedule keyStandardSchedule;

        /// <summary>
        /// The from-time and to-time strings are copied into their text boxes when
        /// InitializeCreatedBySection runs. They start empty, so a box built while its string is
        /// still empty prints nothing.
        /// </summary>
        private string keyValidityModeText = "";
        private string keyValidityModeFromText = "";
        private string keyValidityModeFromTimeText = "";
        private string keyValidityModeToText = "";
        private string keyValidityModeToTimeText = "";

        /// <summary>
        /// Holds the created-by label, the schedule title and all schedule rows. Keeping them in
        /// one list lets InitializeDetailSection add or skip the whole block in one step, depending
        /// on keyDeviceType.
        /// </summary>
        private ObservableCollection<ReportItem> scheduleAdvancedReportItems;

        /// <summary>
        /// NormalKey hides the whole schedule block in InitializeDetailSection. In standard
        /// schedule mode it also selects the short notes layout that starts at 4.75 cm.
        /// </summary>
        private KeyDeviceType keyDeviceType;
        /// <summary>
        /// When false, the schedule title shows the permanent label, no schedule rows are built,
        /// and the notes block is moved to fixed positions at the end of the notes layout,
        /// overriding every earlier placement.
        /// </summary>
        private bool areSchedulingSettingsAvailable;
        private IParameterManager parameterManager;

        /// <summary>
        /// Resolved from the service locator on first use and cached for later reads.
        /// </summary>
        private IParameterManager ParameterManager
        {
            get
            {
                if (this.parameterManager == null)
                {
                    this.parameterManager = ServiceLocator.Current.GetService<IParameterManager>();
                }

                return this.parameterManager;
            }
        }

        /// <summary>
        /// When true, the permanent label is also used and the schedule rows are skipped, as when
        /// settings are unavailable. Unlike that flag, it does not change where the notes block is
        /// placed.
        /// </summary>
        private bool isSchedulingPermanent;

        /// <summary>
        /// Read only at the end of the notes layout, where its IDSystem selects the person whose
        /// full name is printed under the signature line.
        /// </summary>
        private Person person;

        /// <summary>
        /// Both strings are set from the first list entry in InitializeData. handInText is later
        /// converted from RTF to HTML for the notes box.
        /// </summary>
        private string handInDateTime = "";
        private string handInText = "";

        /// <summary>
        /// Built by CreateTable and placed at 1.25 cm, just below the title, which ends at 1.1 cm
        /// (0.5 + 0.6).
        /// </summary>
        private Table table;

        /// <summary>
        /// Entries of this hand-in. Apart from the first entry's date and text, the list is only
        /// scanned for key types to choose which blocks appear. Each entry's HandOut must be
        /// non-null because those scans dereference it.
        /// </summary>
        private ObservableCollection<HandIn> handInList;

        public HandInReportBodyGenerator()
        {
        }

        /// <summary>
        /// Adds one detail section to the given report and returns the same instance. handInList
        /// must hold at least one entry, because the date and the additional text are read from its
        /// first element. person must not be null, because its IDSystem is used to look up the
        /// staff member.
        /// </summary>
        public Report Generate(Report report, ReportInformation reportInformation, ObservableCollection<HandIn> handInList, Person person)
        {
            // The builder methods below take no parameters, so the arguments are kept in fields
            // where those methods read them.
            this.report = report;
            this.reportInformation = reportInformation;
            this.handInList = handInList;
            this.person = person;

            // Must run before InitializeDetailSection, which only adds the text boxes, table and
            // shapes created here. If the order is reversed, null items are added.
            this.InitializeData();
            this.InitializeDetailSection();
            // Each call appends one new section object to report.Items. The report is not cleared
            // first.
            this.report.Items.Add(this.detailSection);

            return this.report;
        }

        private void CreateTable()
        {
            // A fresh table for each call. CreateTHeadTable then adds the header columns, the
            // single body row and the body cells to it.
            this.table = new Table();
            this.CreateTHeadTable();
        }

        private void CreateTHeadTable()
        {
            TableGroup tableGroup = new TableGroup();

            ObjectDataSource objectDataSource = new ObjectDataSource();
            // The table is bound by type, not to the reportInformation instance passed to
            // Generate, so that argument does not feed the table rows.
            objectDataSource.DataSource = typeof(ReportInformation);
            // The cell expressions below are resolved against this member of ReportInformation.
            // Each title string is also a field path such as "HandOut.KeyNumber", so it must exist
            // on the bound items.
            objectDataSource.DataMember = "HandInReport.Printed";
            objectDataSource.Name = "objectDataSourceReportInformation";

            // The data source is set on the table, so the =Fields expressions in the body cells
            // are evaluated against its rows.
            this.table.DataSource = objectDataSource;

            // Repeats the column headers on every page when the table spans more than one page.
            this.table.ColumnHeadersPrintOnEveryPage = true;
            // The x value of 0.5 cm lines up the table with the title and with every other
            // left-aligned item in the section.
            this.table.Location = new PointU(Unit.Cm(0.5), Unit.Cm(1.25));
            // The columns added below total 3 × 140 + 90 = 510 pt, about 18 cm, which is much
            // wider than this initial width.
            this.table.Width = Unit.Cm(0.5);

            ObservableCollection<string> titles = new ObservableCollection<string>();

            // This order fixes the column order in both loops: key number, serial number, person
            // name and hand-out date.
            titles.Add("HandOut.KeyNumber");
            titles.Add("HandOut.KeySerialNumber");
            titles.Add("PersonName");
            titles.Add("HandOut.HandOutDateAndTime");

            // Each title is used twice: as a language key suffix, for example
            // "ReportHandIn.PersonName", and as a field expression, for example
            // "=Fields.PersonName". Renaming one side breaks the other.
            int titlesCount = titles.Count;

            for (int i = 0; i < titlesCount; i++)
            {
                tableGroup = new TableGroup();
                // Each title gets a new header box and a new column group. Header boxes are 0.5 cm
                // tall, half the height of the body row.
                TextBox tableHeaderTextBox = new TextBox();

                tableHeaderTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["ReportHandIn."
                    + titles[i]];

                // The first three columns (indexes 0 to 2) are 140 pt wide and the date column
                // (index 3) is 90 pt. This must match the width used for the body cells in the
                // second loop.
                double width = 140;
                // With four titles, only i = 3 (the hand-out date) takes this branch. A fifth
                // title appended to the list would also get 90 pt.
                if (i > 2)
                {
                    width = 90;
                }
                // One body column per title, so after this loop the body has titlesCount columns.
                // The second loop relies on this when it fills cell (0, i).
                this.table.Body.Columns.Add(new TableBodyColumn());
                tableHeaderTextBox.Size = new SizeU(Unit.Point(width), Unit.Cm(0.5));
                tableHeaderTextBox.Style.Font.Size = Unit.Point(9);
                tableHeaderTextBox.Style.Font.Bold = true;
                tableHeaderTextBox.Style.TextAlign = HorizontalAlign.Left;
                // Only a bottom border is drawn, which gives a rule under the header row. The body
                // cells use the same 0.5 pt bottom line between rows.
                tableHeaderTextBox.Style.BorderStyle.Bottom = BorderType.Solid;
                tableHeaderTextBox.Style.BorderWidth.Bottom = Unit.Point(0.5);
                tableHeaderTextBox.Style.Padding.Left = Unit.Point(3);

                // The header box becomes the group's header item and is also added to the table's
                // own item collection.
                tableGroup.ReportItem = tableHeaderTextBox;
                this.table.ColumnGroups.Add(tableGroup);
                this.table.Items.Add(tableHeaderTextBox);
            }

            // There is a single 1 cm body row. The row group with a null grouping is a detail
            // group, so the row repeats once per data item.
            this.table.Body.Rows.Add(new TableBodyRow(Unit.Cm(1)));

            tableGroup = new TableGroup();
            tableGroup.Groupings.Add(new Grouping(null));
            // Added after the body row and the four column groups, which completes a grid of four
            // columns by one repeating detail row.
            this.table.RowGroups.Add(tableGroup);

            // Cell i goes into column i, so this loop must walk the titles in the same order as
            // the header loop.
            for (int i = 0; i < titlesCount; i++)
            {
                TextBox tableCellTextBox = new TextBox();

                double width = 140;
                if (i > 2)
                {
                    width = 90;
                }
                // Body cells are 1 cm tall to match the body row height. Widths follow the header
                // rule, for example i = 1 gives 140 pt and i = 3 gives 90 pt.
                tableCellTextBox.Size = new SizeU(Unit.Point(width), Unit.Cm(1));
                // Produces expressions such as "=Fields.HandOut.KeySerialNumber", which follow the
                // HandOut property of each bound row down to the named member.
                tableCellTextBox.Value = "=Fields." + titles[i];
                tableCellTextBox.Style.Font.Size = Unit.Point(9);
                tableCellTextBox.Style.BorderStyle.Bottom = BorderType.Solid;
                tableCellTextBox.Style.BorderWidth.Bottom = Unit.Point(0.5);
                tableCellTextBox.Style.VerticalAlign = VerticalAlign.Middle;
                tableCellTextBox.Style.TextAlign = HorizontalAlign.Left;
                tableCellTextBox.Style.Padding.Left = Unit.Point(3);

                // Row index 0 is the single body row added above. Both that row and column i must
                // exist before this call.
                this.table.Body.SetCellContent(0, i, tableCellTextBox);
            }
        }

        private void InitializeDetailSection()
        {
            this.detailSection = new Telerik.Reporting.DetailSection();
            // Starts at 15 cm. CanShrink lets the section collapse to its lowest item, and
            // KeepTogether = false lets it break across pages.
            this.detailSection.Height = Telerik.Reporting.Drawing.Unit.Cm(15);
            this.detailSection.CanShrink = true;
            this.detailSection.KeepTogether = false;

            // The title and the table are added for every list, whatever key types it contains.
            this.detailSection.Items.Add(this.titleTextBox);
            this.detailSection.Items.Add(this.table);

            // The outer block is entered only when at least one entry has a key type other than
            // CKey. The inner block then adds the electronic-key details when at
            // least one entry is an ElectronicKey.
            if (this.handInList.ToList().Find(c => c.HandOut.KeyType != HandOutKeyType.CKey) != null)
            {
                // ElectronicKey is not CKey, so a list holding any electronic key always passes
                // both checks. A list whose keys are all other non-CKey types passes the outer
                // check but adds nothing here.
                if (this.handInList.ToList().Find(c => c.HandOut.KeyType == HandOutKeyType.ElectronicKey) != null)
                {
                    // These two titles were positioned at 2.75 cm and 3.5 cm in
                    // InitializeCreatedBySection. They are shown whenever any entry is an
                    // electronic key.
                    this.detailSection.Items.Add(this.createdByTitleTextBox);
                    this.detailSection.Items.Add(this.validityModeTitleTextBox);

                    // The from/to labels and times are shown only in FromTo validity mode. In
                    // every other mode, only the mode title is printed.
                    if (this.keyValidityMode == KeyValidityMode.FromTo)
                    {
                        // The from and to labels sit at 3.5 cm, in the same row as the mode title.
                        // The time values sit beneath them at 4 cm.
                        this.detailSection.Items.Add(this.validityModeFromTextBox);
                        this.detailSection.Items.Add(this.validityModeFromTimeTextBox);
                        this.detailSection.Items.Add(this.validityModeToTextBox);
                        this.detailSection.Items.Add(this.validityModeToTimeTextBox);
                    }

                    // The schedule items, including the created-by label and the scheduling title,
                    // are printed only for device types other than NormalKey.
                    if (this.keyDeviceType != KeyDeviceType.NormalKey)
                    {
                        // Adds the whole list filled by InitializeValiditySection and the schedule
                        // helpers. When scheduling is permanent or settings are unavailable, the
                        // list holds only the created-by label and the schedule title.
                        foreach (ReportItem reportItem in this.scheduleAdvancedReportItems)
                        {
                            this.detailSection.Items.Add(reportItem);
                        }
                    }
                }
            }

            // Added for every key type, after the optional blocks. Their positions were already
            // computed in InitializeReportAdditionalInformationTextBox.
            this.detailSection.Items.Add(this.additionalInformationTitleTextBox);
            this.detailSection.Items.Add(this.doneByTitleTextBox);
            this.detailSection.Items.Add(this.doneByTextBox);
            this.detailSection.Items.Add(this.additionalInformationTextBox);
            this.detailSection.Items.Add(this.doneBySeparatorShape);
        }

        private void InitializeData()
        {
            // Only the first entry supplies the hand-in time and the free text. An empty list
            // throws here.
            this.handInDateTime = new DateAndTimeUtils().PrintDateAndShortTime(this.handInList[0].HandOut.HandInDateTime);
            // Only the first entry's text is printed. Texts of later entries are not read.
            this.handInText = this.handInList[0].HandInText;

            // InitializeValiditySection must run before
            // InitializeReportAdditionalInformationTextBox. The latter writes to createdByTextBox
            // and reads scheduleAdvancedHeight, and both are set by the former.
            this.InitializeReportPropertiesValues(this.report);
            this.InitializeTitleSection();
            this.CreateTable();
            // This call only creates the created-by and validity boxes. InitializeDetailSection
            // later decides whether they are shown.
            this.InitializeCreatedBySection();
            this.InitializeValiditySection();
            this.InitializeReportAdditionalInformationTextBox();
        }

        private void InitializeTitleSection()
        {
            // Title box at 0.5 cm from the top, 8 cm wide and 0.6 cm tall, so it ends at 1.1 cm,
            // just above the table at 1.25 cm.
            this.titleTextBox = new TextBox();
            this.titleTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(0.5));
            this.titleTextBox.Size = new SizeU(Unit.Cm(8), Unit.Cm(0.6));
            this.titleTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["ReportHandIn.Title"];
            this.titleTextBox.Style.Font.Size = Unit.Point(12);
            this.titleTextBox.Style.Font.Bold = true;
            this.titleTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            this.titleTextBox.Style.TextAlign = HorizontalAlign.Left;
        }

        private void InitializeReportPropertiesValues(Report report)
        {
            // The MarginsU arguments are left, right, top and bottom. The left margin is 1.5 cm
            // and the other three are 1 cm.
            report.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(
                Unit.Cm(1.5),
                Unit.Cm(1),
                Unit.Cm(1), Unit.Cm(1));
        }

        /// <summary>
        /// InitializeCreatedBySection
        /// </summary>
        private void InitializeCreatedBySection()
        {
            // Fixed layout of the electronic-key header block: the created-by title at 2.75 cm,
            // then the validity row at 3.5 cm, with the from and to times below it at 4 cm.
            this.createdByTitleTextBox = new TextBox();
            this.createdByTitleTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(2.75));
            this.createdByTitleTextBox.Size = new SizeU(Unit.Cm(6), Unit.Cm(0.6));
            this.createdByTitleTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()["ReportHandIn.KeyCreatedByTitle"];
            this.createdByTitleTextBox.Style.Font.Size = Unit.Point(12);
            this.createdByTitleTextBox.Style.Font.Bold = true;
            this.createdByTitleTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            this.createdByTitleTextBox.Style.TextAlign = HorizontalAlign.Left;

            this.validityModeTitleTextBox = new TextBox();
            this.validityModeTitleTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(3.5));
            this.validityModeTitleTextBox.Size = new SizeU(Unit.Cm(6), Unit.Cm(0.6));
            // The text comes from the current keyValidityMode at the time this runs, so that field
            // must be set before InitializeData.
            this.validityModeTitleTextBox.Value = KeyConversions.KeyValidityModeToString(this.keyValidityMode);
            this.validityModeTitleTextBox.Style.Font.Size = Unit.Point(10);
            this.validityModeTitleTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            this.validityModeTitleTextBox.Style.TextAlign = HorizontalAlign.Left;

            // The from column starts at 7 cm and the to column at 13 cm. The labels are bold and
            // the time values below them are not.
            this.validityModeFromTextBox = new TextBox();
            this.validityModeFromTextBox.Location = new PointU(Unit.Cm(7), Unit.Cm(3.5));
            this.validityModeFromTextBox.Size = new SizeU(Unit.Cm(7), Unit.Cm(0.6));
            this.validityModeFromTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                ["ReportHandIn.KeyValidityModeFromLabel"];
            this.validityModeFromTextBox.Style.Font.Size = Unit.Point(10);
            this.validityModeFromTextBox.Style.Font.Bold = true;
            this.validityModeFromTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            this.validityModeFromTextBox.Style.TextAlign = HorizontalAlign.Left;

            this.validityModeFromTimeTextBox = new TextBox();
            this.validityModeFromTimeTextBox.Location = new PointU(Unit.Cm(7), Unit.Cm(4));
            this.validityModeFromTimeTextBox.Size = new SizeU(Unit.Cm(7), Unit.Cm(0.6));
            // Copies the string held at this moment. Changing keyValidityModeFromTimeText later
            // does not update the box.
            this.validityModeFromTimeTextBox.Value = keyValidityModeFromTimeText;
            this.validityModeFromTimeTextBox.Style.Font.Size = Unit.Point(10);
            this.validityModeFromTimeTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            this.validityModeFromTimeTextBox.Style.TextAlign = HorizontalAlign.Left;

            this.validityModeToTextBox = new TextBox();
            this.validityModeToTextBox.Location = new PointU(Unit.Cm(13), Unit.Cm(3.5));
            this.validityModeToTextBox.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
            this.validityModeToTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                ["ReportHandIn.KeyValidityModeToLabel"];
            this.validityModeToTextBox.Style.Font.Size = Unit.Point(10);
            this.validityModeToTextBox.Style.Font.Bold = true;
            this.validityModeToTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            this.validityModeToTextBox.Style.TextAlign = HorizontalAlign.Left;

            this.validityModeToTimeTextBox = new TextBox();
            this.validityModeToTimeTextBox.Location = new PointU(Unit.Cm(13), Unit.Cm(4));
            this.validityModeToTimeTextBox.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6));
            // Same snapshot rule as the from time: the text is read from keyValidityModeToTimeText
            // at this moment.
            this.validityModeToTimeTextBox.Value = keyValidityModeToTimeText;
            this.validityModeToTimeTextBox.Style.Font.Size = Unit.Point(10);
            this.validityModeToTimeTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            this.validityModeToTimeTextBox.Style.TextAlign = HorizontalAlign.Left;
        }

        private void InitializeValiditySection()
        {
            // The list is recreated on every run. It collects the created-by label, the schedule
            // title and every row of the chosen schedule layout, and all of them are added
            // together for non-NormalKey devices.
            this.scheduleAdvancedReportItems = new ObservableCollection<ReportItem>();

            // Placed at 5.25 cm, below the validity times at 4 cm. Like the other section titles
            // it is 12 pt bold.
            this.createdByTextBox = new TextBox();
            this.createdByTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(5.25));
            this.createdByTextBox.Size = new SizeU(Unit.Cm(7), Unit.Cm(0.6));
            this.createdByTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                ["ReportHandIn.KeyCreatedByLabel"];
            this.createdByTextBox.Style.Font.Size = Unit.Point(12);
            this.createdByTextBox.Style.Font.Bold = true;
            this.createdByTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            this.createdByTextBox.Style.TextAlign = HorizontalAlign.Left;

            // Listed first, so this label is shown or hidden together with the schedule rows, not
            // with the validity block.
            this.scheduleAdvancedReportItems.Add(this.createdByTextBox);

            this.schedulingTitleTextBox = new TextBox();
            // Schedule title at 6 cm. The standard column headers follow at 6.75 cm and the
            // advanced headers at 7 cm.
            this.schedulingTitleTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(6));
            this.schedulingTitleTextBox.Size = new SizeU(Unit.Cm(7), Unit.Cm(0.6));
            // The mode name is set first and then replaced just below when the permanent label
            // applies.
            this.schedulingTitleTextBox.Value = ScheduleConversions.ScheduleModeToString(this.keyScheduleMode);
            // The permanent label replaces the mode name either when scheduling is permanent or
            // when scheduling settings are unavailable. In both cases no per-day or per-slot rows
            // are built below.
            if (this.isSchedulingPermanent || !this.areSchedulingSettingsAvailable)
            {
                this.schedulingTitleTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                    ["ReportHandIn.KeySchedulePermanentLabel"];
            }
            this.schedulingTitleTextBox.Style.Font.Size = Unit.Point(10);
            this.schedulingTitleTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            this.schedulingTitleTextBox.Style.TextAlign = HorizontalAlign.Left;

            // The title is listed whether or not rows follow, so a non-NormalKey device always
            // shows at least the created-by label and this title.
            this.scheduleAdvancedReportItems.Add(this.schedulingTitleTextBox);

            // Exact negation of the earlier check, so rows are built only while the mode name is
            // shown and not the permanent label. Mode None still builds no rows.
            if (!this.isSchedulingPermanent && this.areSchedulingSettingsAvailable)
            {
                if (this.keyScheduleMode == KeyScheduleMode.Standard)
                {
                    this.InitializeScheduleModeStandardSection();
                }

                // Both checks test one enum value, so at most one schedule layout is added to the
                // list.
                if (this.keyScheduleMode == KeyScheduleMode.Advanced)
                {
                    this.InitializeScheduleModeAdvancedSection();
                }
            }
        }

        /// <summary>
        /// Native GDI call that GetImage uses to free the HBITMAP created by Bitmap.GetHbitmap. The
        /// garbage collector does not release that handle. MarshalAs Bool maps the 4-byte Win32
        /// BOOL result.
        /// </summary>
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Converts a BitmapImage into a 100 x 100 System.Drawing.Image usable by a report PictureBox
        /// </summary>
        /// <param name="bitmapImage">BitmapImage</param>
        /// <returns>System.Drawing.Image</returns>
        internal static System.Drawing.Image GetImage(BitmapImage bitmapImage)
        {
            // WPF and System.Drawing do not share an image type, so the WPF bitmap is encoded to
            // PNG bytes that System.Drawing can read.
            BitmapEncoder encoder = new PngBitmapEncoder();
            // BitmapFrame.Create wraps the WPF source so the PNG encoder can write it as a single
            // frame.
            encoder.Frames.Add(BitmapFrame.Create(bitmapImage));

            System.Drawing.Image image;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                encoder.Save(memoryStream);
                // GDI+ needs the stream behind Image.FromStream to stay open for the image's
                // lifetime. The pixels are therefore copied into a new Bitmap before the stream
                // and the temporary image are disposed.
                using (System.Drawing.Image streamImage = System.Drawing.Image.FromStream(memoryStream))
                {
                    image = new System.Drawing.Bitmap(streamImage);
                }
            }

            // Scales to exactly 100 x 100 px, regardless of the source aspect ratio.
            System.Drawing.Bitmap bitmapImage2 = new System.Drawing.Bitmap(image, 100, 100);
            // The first copy is no longer needed once the scaled 100 x 100 bitmap exists.
            image.Dispose();
            // Converts the scaled GDI bitmap back through an HBITMAP and a WPF BitmapSource, then
            // re-encodes it as PNG, so the returned image is decoded from PNG data.
            IntPtr hBitmap = bitmapImage2.GetHbitmap();
            // Int32Rect.Empty takes the whole bitmap, and the default size options keep its 100 x
            // 100 size.
            BitmapSource bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            // CreateBitmapSourceFromHBitmap copies the pixels, so the handle is freed at once and
            // the scaled GDI bitmap is disposed right after it.
            DeleteObject(hBitmap);
            bitmapImage2.Dispose();

            // A new encoder is created, so this PNG holds only the scaled frame and not the
            // original one.
            encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmapSource));

            using (MemoryStream memoryStream = new MemoryStream())
            {
                encoder.Save(memoryStream);
                // Same copy-before-dispose step as above. The returned Bitmap owns its pixels and
                // stays valid after the stream is gone.
                using (System.Drawing.Image streamImage = System.Drawing.Image.FromStream(memoryStream))
                {
                    image = new System.Drawing.Bitmap(streamImage);
                }
            }

            return image;
        }

        /// <summary>
        /// InitializeScheduleModeStandardSection
        /// </summary>
        private void InitializeScheduleModeStandardSection()
        {
            // Both resources must exist in the application resources and must be BitmapImage
            // instances. FindResource throws when a key is missing, and the cast throws for any
            // other type.
            BitmapImage bitmapImageHook = (BitmapImage)System.Windows.Application.Current.FindResource("ImageResourceHook");
            BitmapImage bitmapImageCross = (BitmapImage)System.Windows.Application.Current.FindResource("ImageResourceCross");

            // Header row at 6.75 cm: day, enabled, from and to columns at x = 0.5, 5, 9.5 and 13
            // cm. The day rows below use the same x values, except the icon at 5.5 cm.
            TextBox dayColumnTextBox = new TextBox();
            dayColumnTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(6.75));
            dayColumnTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            dayColumnTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                ["ReportHandIn.KeyScheduleAdvancedDayLabel"];
            dayColumnTextBox.Style.Font.Size = Unit.Point(10);
            dayColumnTextBox.Style.Font.Bold = true;
            dayColumnTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            dayColumnTextBox.Style.TextAlign = HorizontalAlign.Left;

            this.scheduleAdvancedReportItems.Add(dayColumnTextBox);

            TextBox enabledColumnTextBox = new TextBox();
            enabledColumnTextBox.Location = new PointU(Unit.Cm(5), Unit.Cm(6.75));
            enabledColumnTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            enabledColumnTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                ["Tuesday"];
            enabledColumnTextBox.Style.Font.Size = Unit.Point(10);
            enabledColumnTextBox.Style.Font.Bold = true;
            enabledColumnTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            enabledColumnTextBox.Style.TextAlign = HorizontalAlign.Left;

            this.scheduleAdvancedReportItems.Add(enabledColumnTextBox);

            TextBox fromColumnTextBox = new TextBox();
            fromColumnTextBox.Location = new PointU(Unit.Cm(9.5), Unit.Cm(6.75));
            fromColumnTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            fromColumnTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                ["ReportHandIn.KeyScheduleAdvancedFromLabel"];
            fromColumnTextBox.Style.Font.Size = Unit.Point(10);
            fromColumnTextBox.Style.Font.Bold = true;
            fromColumnTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            fromColumnTextBox.Style.TextAlign = HorizontalAlign.Left;

            this.scheduleAdvancedReportItems.Add(fromColumnTextBox);

            TextBox toColumnTextBox = new TextBox();
            toColumnTextBox.Location = new PointU(Unit.Cm(13), Unit.Cm(6.75));
            toColumnTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            toColumnTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                ["ReportHandIn.KeyScheduleAdvancedToLabel"];
            toColumnTextBox.Style.Font.Size = Unit.Point(10);
            toColumnTextBox.Style.Font.Bold = true;
            toColumnTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            toColumnTextBox.Style.TextAlign = HorizontalAlign.Left;

            this.scheduleAdvancedReportItems.Add(toColumnTextBox);

            // Day rows start at 7.5 cm and step 0.75 cm (Monday 7.5, Tuesday 8.25 … Sunday 12).
            // The columns are at 0.5 cm for the day, 5.5 cm for the icon, 9.5 cm for from and 13
            // cm for to.
            TextBox validityScheduleMondayTextBox = new TextBox();
            validityScheduleMondayTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(7.5));
            validityScheduleMondayTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            validityScheduleMondayTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                ["Monday"];
            validityScheduleMondayTextBox.Style.Font.Size = Unit.Point(10);
            validityScheduleMondayTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            validityScheduleMondayTextBox.Style.TextAlign = HorizontalAlign.Left;

            this.scheduleAdvancedReportItems.Add(validityScheduleMondayTextBox);

            // Icons are 0.4 cm squares at x = 5.5 cm. ScaleProportional fits the 100 x 100 px
            // image from GetImage into that box without stretching it.
            PictureBox mondayIsEnabledPictureBox = new PictureBox();
            mondayIsEnabledPictureBox.Location = new PointU(Unit.Cm(5.5), Unit.Cm(7.5));
            mondayIsEnabledPictureBox.MimeType = "img";
            mondayIsEnabledPictureBox.Size = new SizeU(Unit.Cm(0.4), Unit.Cm(0.4));
            mondayIsEnabledPictureBox.Sizing = ImageSizeMode.ScaleProportional;

            // A hook image marks an enabled day and a cross marks a disabled one. Each call
            // re-encodes the resource.
            if (this.keyStandardSchedule.Monday.Enabled)
            {
                mondayIsEnabledPictureBox.Value = GetImage(bitmapImageHook);
            }
            else
            {
                mondayIsEnabledPictureBox.Value = GetImage(bitmapImageCross);
            }

            this.scheduleAdvancedReportItems.Add(mondayIsEnabledPictureBox);

            // Times are printed only for enabled days. An enabled day must have both FromTime and
            // ToTime set, because .Value throws on a null nullable.
            if (keyStandardSchedule.Monday.Enabled)
            {
                TextBox fromTextBoxScheduleMode = new TextBox();
                fromTextBoxScheduleMode.Location = new PointU(Unit.Cm(9.5), Unit.Cm(7.5));
                fromTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                // The from and to boxes share the day label's y value, here 7.5 cm, so each
                // enabled day fills a single row.
                fromTextBoxScheduleMode.Value = new DateAndTimeUtils().PrintTime(keyStandardSchedule.Monday.FromTime.Value, true);
                fromTextBoxScheduleMode.Style.Font.Size = Unit.Point(10);
                fromTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
                fromTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

                this.scheduleAdvancedReportItems.Add(fromTextBoxScheduleMode);

                TextBox toTextBoxScheduleMode = new TextBox();
                toTextBoxScheduleMode.Location = new PointU(Unit.Cm(13), Unit.Cm(7.5));
                toTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                toTextBoxScheduleMode.Value = new DateAndTimeUtils().PrintTime(keyStandardSchedule.Monday.ToTime.Value, true);
                toTextBoxScheduleMode.Style.Font.Size = Unit.Point(10);
                toTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
                toTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

                this.scheduleAdvancedReportItems.Add(toTextBoxScheduleMode);
            }

            // Second row: 7.5 + 1 × 0.75 = 8.25 cm.
            TextBox validityScheduleTuesdayTextBox = new TextBox();
            validityScheduleTuesdayTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(8.25));
            validityScheduleTuesdayTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            validityScheduleTuesdayTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                ["Tuesday"];
            validityScheduleTuesdayTextBox.Style.Font.Size = Unit.Point(10);
            validityScheduleTuesdayTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            validityScheduleTuesdayTextBox.Style.TextAlign = HorizontalAlign.Left;

            this.scheduleAdvancedReportItems.Add(validityScheduleTuesdayTextBox);

            PictureBox tuesdayIsEnabledPictureBox = new PictureBox();
            tuesdayIsEnabledPictureBox.Location = new PointU(Unit.Cm(5.5), Unit.Cm(8.25));
            tuesdayIsEnabledPictureBox.MimeType = "img";
            tuesdayIsEnabledPictureBox.Size = new SizeU(Unit.Cm(0.4), Unit.Cm(0.4));
            tuesdayIsEnabledPictureBox.Sizing = ImageSizeMode.ScaleProportional;

            // Same hook or cross choice as for Monday. Each day makes its own GetImage call, so
            // one standard schedule encodes seven images.
            if (keyStandardSchedule.Tuesday.Enabled)
            {
                tuesdayIsEnabledPictureBox.Value = GetImage(bitmapImageHook);
            }
            else
            {
                tuesdayIsEnabledPictureBox.Value = GetImage(bitmapImageCross);
            }

            this.scheduleAdvancedReportItems.Add(tuesdayIsEnabledPictureBox);

            // A disabled day gets its label and a cross but no time boxes, so its from and to
            // cells stay empty.
            if (keyStandardSchedule.Tuesday.Enabled)
            {
                TextBox fromTextBoxScheduleMode = new TextBox();
                fromTextBoxScheduleMode.Location = new PointU(Unit.Cm(9.5), Unit.Cm(8.25));
                fromTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                fromTextBoxScheduleMode.Value = new DateAndTimeUtils().PrintTime(keyStandardSchedule.Tuesday.FromTime.Value, true);
                fromTextBoxScheduleMode.Style.Font.Size = Unit.Point(10);
                fromTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
                fromTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

                this.scheduleAdvancedReportItems.Add(fromTextBoxScheduleMode);

                TextBox toTextBoxScheduleMode = new TextBox();
                toTextBoxScheduleMode.Location = new PointU(Unit.Cm(13), Unit.Cm(8.25));
                toTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                toTextBoxScheduleMode.Value = new DateAndTimeUtils().PrintTime(keyStandardSchedule.Tuesday.ToTime.Value, true);
                toTextBoxScheduleMode.Style.Font.Size = Unit.Point(10);
                toTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
                toTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

                this.scheduleAdvancedReportItems.Add(toTextBoxScheduleMode);
            }

            // Third row: 7.5 + 2 × 0.75 = 9 cm.
            TextBox validityScheduleWednesdayTextBox = new TextBox();
            validityScheduleWednesdayTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(9));
            validityScheduleWednesdayTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            validityScheduleWednesdayTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                ["Wednesday"];
            validityScheduleWednesdayTextBox.Style.Font.Size = Unit.Point(10);
            validityScheduleWednesdayTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            validityScheduleWednesdayTextBox.Style.TextAlign = HorizontalAlign.Left;

            this.scheduleAdvancedReportItems.Add(validityScheduleWednesdayTextBox);

            PictureBox wednesdayIsEnabledPictureBox = new PictureBox();
            wednesdayIsEnabledPictureBox.Location = new PointU(Unit.Cm(5.5), Unit.Cm(9));
            wednesdayIsEnabledPictureBox.MimeType = "img";
            wednesdayIsEnabledPictureBox.Size = new SizeU(Unit.Cm(0.4), Unit.Cm(0.4));
            wednesdayIsEnabledPictureBox.Sizing = ImageSizeMode.ScaleProportional;

            if (keyStandardSchedule.Wednesday.Enabled)
            {
                wednesdayIsEnabledPictureBox.Value = GetImage(bitmapImageHook);
            }
            else
            {
                wednesdayIsEnabledPictureBox.Value = GetImage(bitmapImageCross);
            }

            this.scheduleAdvancedReportItems.Add(wednesdayIsEnabledPictureBox);

            if (keyStandardSchedule.Wednesday.Enabled)
            {
                TextBox fromTextBoxScheduleMode = new TextBox();
                fromTextBoxScheduleMode.Location = new PointU(Unit.Cm(9.5), Unit.Cm(9));
                fromTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                fromTextBoxScheduleMode.Value = new DateAndTimeUtils().PrintTime(keyStandardSchedule.Wednesday.FromTime.Value, true);
                fromTextBoxScheduleMode.Style.Font.Size = Unit.Point(10);
                fromTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
                fromTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

                this.scheduleAdvancedReportItems.Add(fromTextBoxScheduleMode);

                TextBox toTextBoxScheduleMode = new TextBox();
                toTextBoxScheduleMode.Location = new PointU(Unit.Cm(13), Unit.Cm(9));
                toTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                toTextBoxScheduleMode.Value = new DateAndTimeUtils().PrintTime(keyStandardSchedule.Wednesday.ToTime.Value, true);
                toTextBoxScheduleMode.Style.Font.Size = Unit.Point(10);
                toTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
                toTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

                this.scheduleAdvancedReportItems.Add(toTextBoxScheduleMode);
            }

            // Fourth row: 7.5 + 3 × 0.75 = 9.75 cm.
            TextBox validityScheduleThursdayTextBox = new TextBox();
            validityScheduleThursdayTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(9.75));
            validityScheduleThursdayTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            validityScheduleThursdayTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                ["Thursday"];
            validityScheduleThursdayTextBox.Style.Font.Size = Unit.Point(10);
            validityScheduleThursdayTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            validityScheduleThursdayTextBox.Style.TextAlign = HorizontalAlign.Left;

            this.scheduleAdvancedReportItems.Add(validityScheduleThursdayTextBox);

            PictureBox thursdayIsEnabledPictureBox = new PictureBox();
            thursdayIsEnabledPictureBox.Location = new PointU(Unit.Cm(5.5), Unit.Cm(9.75));
            thursdayIsEnabledPictureBox.MimeType = "img";
            thursdayIsEnabledPictureBox.Size = new SizeU(Unit.Cm(0.4), Unit.Cm(0.4));
            thursdayIsEnabledPictureBox.Sizing = ImageSizeMode.ScaleProportional;

            if (keyStandardSchedule.Thursday.Enabled)
            {
                thursdayIsEnabledPictureBox.Value = GetImage(bitmapImageHook);
            }
            else
            {
                thursdayIsEnabledPictureBox.Value = GetImage(bitmapImageCross);
            }

            this.scheduleAdvancedReportItems.Add(thursdayIsEnabledPictureBox);

            if (keyStandardSchedule.Thursday.Enabled)
            {
                TextBox fromTextBoxScheduleMode = new TextBox();
                fromTextBoxScheduleMode.Location = new PointU(Unit.Cm(9.5), Unit.Cm(9.75));
                fromTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                fromTextBoxScheduleMode.Value = new DateAndTimeUtils().PrintTime(keyStandardSchedule.Thursday.FromTime.Value, true);
                fromTextBoxScheduleMode.Style.Font.Size = Unit.Point(10);
                fromTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
                fromTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

                this.scheduleAdvancedReportItems.Add(fromTextBoxScheduleMode);

                TextBox toTextBoxScheduleMode = new TextBox();
                toTextBoxScheduleMode.Location = new PointU(Unit.Cm(13), Unit.Cm(9.75));
                toTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                toTextBoxScheduleMode.Value = new DateAndTimeUtils().PrintTime(keyStandardSchedule.Thursday.ToTime.Value, true);
                toTextBoxScheduleMode.Style.Font.Size = Unit.Point(10);
                toTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
                toTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

                this.scheduleAdvancedReportItems.Add(toTextBoxScheduleMode);
            }

            // Fifth row: 7.5 + 4 × 0.75 = 10.5 cm.
            TextBox validityScheduleFridayTextBox = new TextBox();
            validityScheduleFridayTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(10.5));
            validityScheduleFridayTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            validityScheduleFridayTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                ["Friday"];
            validityScheduleFridayTextBox.Style.Font.Size = Unit.Point(10);
            validityScheduleFridayTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            validityScheduleFridayTextBox.Style.TextAlign = HorizontalAlign.Left;

            this.scheduleAdvancedReportItems.Add(validityScheduleFridayTextBox);

            PictureBox fridayIsEnabledPictureBox = new PictureBox();
            fridayIsEnabledPictureBox.Location = new PointU(Unit.Cm(5.5), Unit.Cm(10.5));
            fridayIsEnabledPictureBox.MimeType = "img";
            fridayIsEnabledPictureBox.Size = new SizeU(Unit.Cm(0.4), Unit.Cm(0.4));
            fridayIsEnabledPictureBox.Sizing = ImageSizeMode.ScaleProportional;

            if (keyStandardSchedule.Friday.Enabled)
            {
                fridayIsEnabledPictureBox.Value = GetImage(bitmapImageHook);
            }
            else
            {
                fridayIsEnabledPictureBox.Value = GetImage(bitmapImageCross);
            }

            this.scheduleAdvancedReportItems.Add(fridayIsEnabledPictureBox);

            if (keyStandardSchedule.Friday.Enabled)
            {
                TextBox fromTextBoxScheduleMode = new TextBox();
                fromTextBoxScheduleMode.Location = new PointU(Unit.Cm(9.5), Unit.Cm(10.5));
                fromTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                fromTextBoxScheduleMode.Value = new DateAndTimeUtils().PrintTime(keyStandardSchedule.Friday.FromTime.Value, true);
                fromTextBoxScheduleMode.Style.Font.Size = Unit.Point(10);
                fromTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
                fromTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

                this.scheduleAdvancedReportItems.Add(fromTextBoxScheduleMode);

                TextBox toTextBoxScheduleMode = new TextBox();
                toTextBoxScheduleMode.Location = new PointU(Unit.Cm(13), Unit.Cm(10.5));
                toTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                toTextBoxScheduleMode.Value = new DateAndTimeUtils().PrintTime(keyStandardSchedule.Friday.ToTime.Value, true);
                toTextBoxScheduleMode.Style.Font.Size = Unit.Point(10);
                toTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
                toTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

                this.scheduleAdvancedReportItems.Add(toTextBoxScheduleMode);
            }

            // Sixth row: 7.5 + 5 × 0.75 = 11.25 cm.
            TextBox validityScheduleSaturdayTextBox = new TextBox();
            validityScheduleSaturdayTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(11.25));
            validityScheduleSaturdayTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            validityScheduleSaturdayTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                ["Saturday"];
            validityScheduleSaturdayTextBox.Style.Font.Size = Unit.Point(10);
            validityScheduleSaturdayTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            validityScheduleSaturdayTextBox.Style.TextAlign = HorizontalAlign.Left;

            this.scheduleAdvancedReportItems.Add(validityScheduleSaturdayTextBox);

            PictureBox saturdayIsEnabledPictureBox = new PictureBox();
            saturdayIsEnabledPictureBox.Location = new PointU(Unit.Cm(5.5), Unit.Cm(11.25));
            saturdayIsEnabledPictureBox.MimeType = "img";
            saturdayIsEnabledPictureBox.Size = new SizeU(Unit.Cm(0.4), Unit.Cm(0.4));
            saturdayIsEnabledPictureBox.Sizing = ImageSizeMode.ScaleProportional;

            if (keyStandardSchedule.Saturday.Enabled)
            {
                saturdayIsEnabledPictureBox.Value = GetImage(bitmapImageHook);
            }
            else
            {
                saturdayIsEnabledPictureBox.Value = GetImage(bitmapImageCross);
            }

            this.scheduleAdvancedReportItems.Add(saturdayIsEnabledPictureBox);

            if (keyStandardSchedule.Saturday.Enabled)
            {
                TextBox fromTextBoxScheduleMode = new TextBox();
                fromTextBoxScheduleMode.Location = new PointU(Unit.Cm(9.5), Unit.Cm(11.25));
                fromTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                fromTextBoxScheduleMode.Value = new DateAndTimeUtils().PrintTime(keyStandardSchedule.Saturday.FromTime.Value, true);
                fromTextBoxScheduleMode.Style.Font.Size = Unit.Point(10);
                fromTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
                fromTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

                this.scheduleAdvancedReportItems.Add(fromTextBoxScheduleMode);

                TextBox toTextBoxScheduleMode = new TextBox();
                toTextBoxScheduleMode.Location = new PointU(Unit.Cm(13), Unit.Cm(11.25));
                toTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                toTextBoxScheduleMode.Value = new DateAndTimeUtils().PrintTime(keyStandardSchedule.Saturday.ToTime.Value, true);
                toTextBoxScheduleMode.Style.Font.Size = Unit.Point(10);
                toTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
                toTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

                this.scheduleAdvancedReportItems.Add(toTextBoxScheduleMode);
            }

            // Seventh and last row: 7.5 + 6 × 0.75 = 12 cm. The notes layout for this mode starts
            // below it.
            TextBox validityScheduleSundayTextBox = new TextBox();
            validityScheduleSundayTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(12));
            validityScheduleSundayTextBox.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            validityScheduleSundayTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                ["Sunday"];
            validityScheduleSundayTextBox.Style.Font.Size = Unit.Point(10);
            validityScheduleSundayTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            validityScheduleSundayTextBox.Style.TextAlign = HorizontalAlign.Left;

            this.scheduleAdvancedReportItems.Add(validityScheduleSundayTextBox);

            PictureBox sundayIsEnabledPictureBox = new PictureBox();
            sundayIsEnabledPictureBox.Location = new PointU(Unit.Cm(5.5), Unit.Cm(12));
            sundayIsEnabledPictureBox.MimeType = "img";
            sundayIsEnabledPictureBox.Size = new SizeU(Unit.Cm(0.4), Unit.Cm(0.4));
            sundayIsEnabledPictureBox.Sizing = ImageSizeMode.ScaleProportional;

            if (keyStandardSchedule.Sunday.Enabled)
            {
                sundayIsEnabledPictureBox.Value = GetImage(bitmapImageHook);
            }
            else
            {
                sundayIsEnabledPictureBox.Value = GetImage(bitmapImageCross);
            }

            this.scheduleAdvancedReportItems.Add(sundayIsEnabledPictureBox);

            if (keyStandardSchedule.Sunday.Enabled)
            {
                TextBox fromTextBoxScheduleMode = new TextBox();
                fromTextBoxScheduleMode.Location = new PointU(Unit.Cm(9.5), Unit.Cm(12));
                fromTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                fromTextBoxScheduleMode.Value = new DateAndTimeUtils().PrintTime(keyStandardSchedule.Sunday.FromTime.Value, true);
                fromTextBoxScheduleMode.Style.Font.Size = Unit.Point(10);
                fromTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
                fromTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

                this.scheduleAdvancedReportItems.Add(fromTextBoxScheduleMode);

                TextBox toTextBoxScheduleMode = new TextBox();
                toTextBoxScheduleMode.Location = new PointU(Unit.Cm(13), Unit.Cm(12));
                toTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                toTextBoxScheduleMode.Value = new DateAndTimeUtils().PrintTime(keyStandardSchedule.Sunday.ToTime.Value, true);
                toTextBoxScheduleMode.Style.Font.Size = Unit.Point(10);
                toTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
                toTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

                this.scheduleAdvancedReportItems.Add(toTextBoxScheduleMode);
            }
        }

        /// <summary>
        /// InitializeScheduleModeAdvancedSection
        /// </summary>
        private void InitializeScheduleModeAdvancedSection()
        {
            // First line
            TextBox fromTextBoxScheduleMode = new TextBox();
            // Top header row at 7 cm. The "from" label at 2 cm sits above the from-day and
            // from-time columns at 0.5 and 3.5 cm. The "to" label at 8 cm sits above the to
            // columns at 6.5 and 9.5 cm.
            fromTextBoxScheduleMode.Location = new PointU(Unit.Cm(2), Unit.Cm(7));
            fromTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            fromTextBoxScheduleMode.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                ["ReportHandIn.KeyScheduleAdvancedFromLabel"];
            fromTextBoxScheduleMode.Style.Font.Size = Unit.Point(10);
            fromTextBoxScheduleMode.Style.Font.Bold = true;
            fromTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
            fromTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

            this.scheduleAdvancedReportItems.Add(fromTextBoxScheduleMode);

            TextBox toTextBoxScheduleMode = new TextBox();
            toTextBoxScheduleMode.Location = new PointU(Unit.Cm(8), Unit.Cm(7));
            toTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            toTextBoxScheduleMode.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                ["ReportHandIn.KeyScheduleAdvancedToLabel"];
            toTextBoxScheduleMode.Style.Font.Size = Unit.Point(10);
            toTextBoxScheduleMode.Style.Font.Bold = true;
            toTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
            toTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

            this.scheduleAdvancedReportItems.Add(toTextBoxScheduleMode);

            // Second line
            TextBox fromDayLabelTextBoxScheduleMode = new TextBox();
            // Sub-header row at 7.75 cm. It holds day and time labels for the from side and again
            // for the to side.
            fromDayLabelTextBoxScheduleMode.Location = new PointU(Unit.Cm(0.5), Unit.Cm(7.75));
            fromDayLabelTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            fromDayLabelTextBoxScheduleMode.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                ["ReportHandIn.KeyScheduleAdvancedDayLabel"];
            fromDayLabelTextBoxScheduleMode.Style.Font.Size = Unit.Point(10);
            fromDayLabelTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
            fromDayLabelTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

            this.scheduleAdvancedReportItems.Add(fromDayLabelTextBoxScheduleMode);

            TextBox fromTimeLabelTextBoxScheduleMode = new TextBox();
            fromTimeLabelTextBoxScheduleMode.Location = new PointU(Unit.Cm(3.5), Unit.Cm(7.75));
            fromTimeLabelTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            fromTimeLabelTextBoxScheduleMode.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                ["ReportHandIn.KeyScheduleAdvancedTimeLabel"];
            fromTimeLabelTextBoxScheduleMode.Style.Font.Size = Unit.Point(10);
            fromTimeLabelTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
            fromTimeLabelTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

            this.scheduleAdvancedReportItems.Add(fromTimeLabelTextBoxScheduleMode);

            TextBox toDayLabelTextBoxScheduleMode = new TextBox();
            toDayLabelTextBoxScheduleMode.Location = new PointU(Unit.Cm(6.5), Unit.Cm(7.75));
            toDayLabelTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            toDayLabelTextBoxScheduleMode.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                ["ReportHandIn.KeyScheduleAdvancedDayLabel"];
            toDayLabelTextBoxScheduleMode.Style.Font.Size = Unit.Point(10);
            toDayLabelTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
            toDayLabelTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

            this.scheduleAdvancedReportItems.Add(toDayLabelTextBoxScheduleMode);

            TextBox toTimeLabelTextBoxScheduleMode = new TextBox();
            toTimeLabelTextBoxScheduleMode.Location = new PointU(Unit.Cm(9.5), Unit.Cm(7.75));
            toTimeLabelTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
            toTimeLabelTextBoxScheduleMode.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                ["ReportHandIn.KeyScheduleAdvancedTimeLabel"];
            toTimeLabelTextBoxScheduleMode.Style.Font.Size = Unit.Point(10);
            toTimeLabelTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
            toTimeLabelTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

            this.scheduleAdvancedReportItems.Add(toTimeLabelTextBoxScheduleMode);

            // Starts at the label row. Each slot moves down 0.75 cm before it is drawn, so the
            // first slot sits at 8.5 cm. With 3 slots the value ends at 7.75 + 3 × 0.75 = 10.
            double heightValue = 7.75d;

            foreach (KeyAdvancedScheduleSlot keyAdvancedScheduleSlot in keyAdvancedSchedule.Slots)
            {
                // Incremented before drawing, so each slot row sits 0.75 cm below the previous
                // one: slot 1 at 8.5 cm, slot 2 at 9.25 cm.
                heightValue += 0.75d;

                TextBox fromDayTextBoxScheduleMode = new TextBox();
                fromDayTextBoxScheduleMode.Location = new PointU(Unit.Cm(0.5), Unit.Cm(heightValue));
                fromDayTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                // Slot cells use 8 pt text, smaller than the 10 pt labels above them.
                fromDayTextBoxScheduleMode.Value = ScheduleConversions.ScheduleDayOfWeekToString(keyAdvancedScheduleSlot.FromDayOfWeek);
                fromDayTextBoxScheduleMode.Style.Font.Size = Unit.Point(8);
                fromDayTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
                fromDayTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

                this.scheduleAdvancedReportItems.Add(fromDayTextBoxScheduleMode);

                // A slot without a from time leaves that cell empty, while the day is still
                // printed.
                if (keyAdvancedScheduleSlot.FromTime != null)
                {
                    TextBox fromTimeTextBoxScheduleMode = new TextBox();
                    // At 3.55 cm, 0.05 cm right of the "time" label at 3.5 cm. The to time uses
                    // 9.55 cm in the same way.
                    fromTimeTextBoxScheduleMode.Location = new PointU(Unit.Cm(3.55), Unit.Cm(heightValue));
                    fromTimeTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                    fromTimeTextBoxScheduleMode.Value = new DateAndTimeUtils().PrintTime(keyAdvancedScheduleSlot.FromTime.Value, true);
                    fromTimeTextBoxScheduleMode.Style.Font.Size = Unit.Point(8);
                    fromTimeTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
                    fromTimeTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

                    this.scheduleAdvancedReportItems.Add(fromTimeTextBoxScheduleMode);
                }

                TextBox toDayTextBoxScheduleMode = new TextBox();
                toDayTextBoxScheduleMode.Location = new PointU(Unit.Cm(6.5), Unit.Cm(heightValue));
                toDayTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                toDayTextBoxScheduleMode.Value = ScheduleConversions.ScheduleDayOfWeekToString(keyAdvancedScheduleSlot.ToDayOfWeek);
                toDayTextBoxScheduleMode.Style.Font.Size = Unit.Point(8);
                toDayTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
                toDayTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

                this.scheduleAdvancedReportItems.Add(toDayTextBoxScheduleMode);

                // A missing to time likewise leaves only the to day printed in that row.
                if (keyAdvancedScheduleSlot.ToTime != null)
                {
                    TextBox toTimeTextBoxScheduleMode = new TextBox();
                    toTimeTextBoxScheduleMode.Location = new PointU(Unit.Cm(9.55), Unit.Cm(heightValue));
                    toTimeTextBoxScheduleMode.Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6));
                    toTimeTextBoxScheduleMode.Value = new DateAndTimeUtils().PrintTime(keyAdvancedScheduleSlot.ToTime.Value, true);
                    toTimeTextBoxScheduleMode.Style.Font.Size = Unit.Point(8);
                    toTimeTextBoxScheduleMode.Style.VerticalAlign = VerticalAlign.Middle;
                    toTimeTextBoxScheduleMode.Style.TextAlign = HorizontalAlign.Left;

                    this.scheduleAdvancedReportItems.Add(toTimeTextBoxScheduleMode);
                }
            }

            // The y position of the last slot row is kept so that
            // InitializeReportAdditionalInformationTextBox can place the following boxes beneath
            // the slot list.
            this.scheduleAdvancedHeight = heightValue;
        }

        /// <summary>
        /// InitializeReportAdditionalInformationTextBox
        /// </summary>
        private void InitializeReportAdditionalInformationTextBox()
        {
            // All four boxes are recreated here, so their positions are computed from scratch on
            // every Generate call.
            this.additionalInformationTitleTextBox = new TextBox();
            this.doneByTitleTextBox = new TextBox();
            this.additionalInformationTextBox = new HtmlTextBox();
            this.doneByTextBox = new TextBox();

            // These are default positions, used when no entry is an electronic key. The branches
            // below move the boxes further down depending on the schedule layout.
            additionalInformationTitleTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(3));
            additionalInformationTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(3.75));

            // The done-by title sits 3 cm below the top of the notes text (6.75 − 3.75). The mode
            // branches below keep that 3 cm gap. The final override for unavailable settings uses
            // 1.25 cm.
            doneByTitleTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(6.75));

            // Same test as the inner check in InitializeDetailSection, so these positions are used
            // exactly when the created-by and validity titles are printed.
            if (handInList.ToList().Find(c => c.HandOut.KeyType == HandOutKeyType.ElectronicKey) != null)
            {
                // KeyScheduleMode.None, the default, uses the same short layout as a NormalKey
                // with a standard schedule.
                if (keyScheduleMode == KeyScheduleMode.None)
                {
                    additionalInformationTitleTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(4.75));
                    additionalInformationTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(5.5));

                    doneByTitleTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(8.5));
                }

                // Standard mode has three placements: below the seven day rows at 13.5 cm, below
                // the title-only block at 9 cm when settings are unavailable, or right after the
                // validity row at 4.75 cm for NormalKey devices.
                if (keyScheduleMode == KeyScheduleMode.Standard)
                {
                    if (keyDeviceType != KeyDeviceType.NormalKey)
                    {
                        // The standard schedule's last day row ends near 12.6 cm, so with
                        // scheduling settings available the notes start at 13.5 cm.
                        if (areSchedulingSettingsAvailable)
                        {
                            additionalInformationTitleTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(13.5));
                            additionalInformationTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(14.25));

                            doneByTitleTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(17.25));
                        }
                        else
                        {
                            // Here only the created-by label and the permanent title are printed,
                            // and they end at 6.6 cm, so the notes title is placed at 9 cm.
                            additionalInformationTitleTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(9));
                            additionalInformationTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(9.75));

                            doneByTitleTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(12.75));
                        }
                    }
                    else
                    {
                        // NormalKey devices skip the schedule block, so the notes follow the
                        // validity row at 4.75 cm, as in mode None.
                        additionalInformationTitleTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(4.75));
                        additionalInformationTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(5.5));

                        doneByTitleTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(8.5));
                    }
                }

                if (keyScheduleMode == KeyScheduleMode.Advanced)
                {
                    // The notes title goes 1.75 cm below the last slot row. Example with 3 slots:
                    // 10 → 11.75, title at 11.75, text at 12.5, done-by title at 15.5.
                    this.scheduleAdvancedHeight += 1.75d;

                    // Adds a further 2 cm once (h + 0.75) × 1.25 reaches 16.67, which is when h ≥
                    // about 12.58. Example with 5 slots: 11.5 + 1.75 = 13.25, and (14) × 1.25 =
                    // 17.5 passes the check, so the title moves to 15.25.
                    if (((this.scheduleAdvancedHeight + 0.75) * 1.25) >= 16.666666666666668)
                    {
                        this.scheduleAdvancedHeight += 2d;
                    }

                    // With no slots: 7.75 + 1.75 = 9.5, and (9.5 + 0.75) × 1.25 = 12.81 stays
                    // below the threshold. The title goes at 9.5 cm, the text at 10.25 cm and the
                    // done-by title at 13.25 cm.
                    additionalInformationTitleTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(this.scheduleAdvancedHeight));
                    // The text box sits 0.75 cm under its title, and the done-by title is 3 cm
                    // below the text box.
                    this.scheduleAdvancedHeight += 0.75d;

                    additionalInformationTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(this.scheduleAdvancedHeight));
                    this.scheduleAdvancedHeight += 3d;

                    // The field now holds the done-by title's y, not the last slot row. It keeps
                    // this value until the advanced schedule method runs again.
                    doneByTitleTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(this.scheduleAdvancedHeight));
                }
            }

            // Size, text and style are set after positioning, so they apply to whichever branch
            // chose the location.
            doneByTitleTextBox.Size = new SizeU(Unit.Cm(7), Unit.Cm(0.6));
            doneByTitleTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                ["ReportHandIn.KeyDoneByTitle"];
            doneByTitleTextBox.Style.Font.Size = Unit.Point(12);
            doneByTitleTextBox.Style.Font.Bold = true;
            doneByTitleTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            this.createdByTextBox.Style.TextAlign = HorizontalAlign.Left;

            additionalInformationTitleTextBox.Size = new SizeU(Unit.Cm(7), Unit.Cm(0.6));
            additionalInformationTitleTextBox.Value = ServiceLocator.Current.GetService<ILanguageManager>()
                ["ReportHandIn.KeyAdditionalInformationTitle"];
            additionalInformationTitleTextBox.Style.Font.Size = Unit.Point(12);
            additionalInformationTitleTextBox.Style.Font.Bold = true;
            additionalInformationTitleTextBox.Style.VerticalAlign = VerticalAlign.Middle;
            additionalInformationTitleTextBox.Style.TextAlign = HorizontalAlign.Left;

            additionalInformationTextBox.KeepTogether = false;

            // handInText is treated as RTF and converted to HTML for the HtmlTextBox.
            string htmlText = RtfToHtmlConverter.FormatRtfToHTML(this.handInText);

            additionalInformationTextBox.Value = htmlText;
            // Starts 1 cm high. CanGrow expands it to fit the text, and KeepTogether = false lets
            // long text split across pages.
            additionalInformationTextBox.Size = new SizeU(Unit.Cm(16), Unit.Cm(1));
            additionalInformationTextBox.CanGrow = true;

            // Runs after every branch above, so when scheduling settings are unavailable these
            // fixed positions override every computed one, including the advanced-schedule layout.
            if (!this.areSchedulingSettingsAvailable)
            {
                // Fixed stack: title at 7.5 cm, text at 8 cm, done-by title at 9.25 cm, all below
                // the permanent schedule title, which ends at 6.6 cm.
                this.additionalInformationTitleTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(7.5));

                this.additionalInformationTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(8));

                this.doneByTitleTextBox.Location = new PointU(Unit.Cm(0.5), Unit.Cm(9.25));
            }

            // An east-west line shape, drawn as a horizontal signature line.
            this.doneBySeparatorShape = new Shape()
            {
                ShapeType = new LineShape(LineDirection.EW)
            };
            // The signature line is placed 2.4 cm below the done-by title, and the name 0.4 cm
            // below that line. Example: title at 9.25 cm, line at 11.65 cm, name at 12.05 cm.
            this.doneBySeparatorShape.Location = new PointU(Unit.Cm(0.5), this.doneByTitleTextBox.Location.Y + Unit.Cm(2.4d));
            // The line is 5 cm long, much shorter than the 16 cm name box beneath it.
            this.doneBySeparatorShape.Size = new SizeU(Unit.Cm(5), Unit.Cm(0.4));

            // Placed 2.8 cm below the title, which is 0.4 cm under the line. Example for the
            // standard schedule layout: title at 17.25 cm, line at 19.65 cm, name at 20.05 cm.
            this.doneByTextBox.Location = new PointU(Unit.Cm(0.5), this.doneByTitleTextBox.Location.Y + Unit.Cm(2.8d));
            this.doneByTextBox.Size = new SizeU(Unit.Cm(16), Unit.Cm(0.6));
            // The name is looked up from person.IDSystem and the authenticated user's IDEmployee,
            // so an authenticated user must be present when the report is built.
            this.doneByTextBox.Value = new PersonUtils().GetPersonCompleteName(ServiceLocator.Current.GetService<IPersonsService>().GetPersonByID(this.person.IDSystem, ProgramContext.Current.Authentication.AuthenticatedUser.IDEmployee));
            this.doneByTextBox.Style.Font.Size = Unit.Point(12);
        }
    }
}
