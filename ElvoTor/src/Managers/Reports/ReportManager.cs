/*
 * Builds localized reports with Telerik Reporting, shows them in the document viewer, and saves
 * rendered PDF and Excel output to a file the user picks. Most Generate methods take one path: a
 * new Report gets a fresh ReportInformation as its DataSource and an optional watermark, then a
 * header, body and footer generator run in that order, and SetupDocumentReport registers a
 * SetupDocumentParameter and opens the viewer. Lists and selected items passed in are kept in
 * fields. The Get methods hand them back, and ChangeOrientation, CreateTitle and the person list
 * getters read them later, so a matching Generate call has to come first. Report kinds are
 * recognized afterwards by checking whether a title or document name contains a localized text,
 * which ties title contents to orientation switching, export rights and file naming.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Security.Principal;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Managers.FileDialogs.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Managers.Reports.ReportBodies;
using ElvoTor.Managers.Reports.ReportFooters;
using ElvoTor.Managers.Reports.ReportHeaders;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Types;
using ElvoTor.Types.UserRights;
using ElvoTor.Types.Views;
using ElvoTor.Types.HandOutIn;
using ElvoTor.UIModel.AuditTrail;
using ElvoTor.UIModel.Events;
using ElvoTor.UIModel.KeyPersonAccesses;
using ElvoTor.UIModel.PersonKeyCylinder;
using ElvoTor.UIModel.CylinderAccesses;
using ElvoTor.UIModel.Cylinders;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Base;
using ElvoTor.Parameters.Reports;
using ElvoTor.Parameters.Report;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Utils.Persons;
using ElvoTor.Views.Document;
using System.Windows;
using System.Windows.Markup;
using System.Drawing;
using Telerik.Reporting;
using Telerik.Reporting.Processing;
using ElvoTor.Services.Interfaces;
using ElvoTor.FileFormats.DataModel;
using Telerik.Reporting.Drawing;
using Report = Telerik.Reporting.Report;

namespace ElvoTor.Managers.Reports
{
    /// <summary>
    /// Builds each report as a single Telerik Report inside a ReportBook and hands it to the
    /// document viewer. The lists passed to the Generate methods are kept in fields so the Get
    /// methods can hand them out after generation. ChangeOrientation also reads these fields to
    /// rebuild the same report.
    /// </summary>
    public class ReportManager : ManagerBase, IReportManager
    {
        /// <summary>
        /// Backing fields for the lazily resolved services below. Each stays null until its
        /// property is first read and finds the service.
        /// </summary>
        private IFileDialogManager fileDialogManager;
        private ILocationManager locationManager;
        private ILanguageManager languageManager;
        private IMessageDialogManager messageDialogManager;
        private IParameterManager parameterManager;
        private IViewManager viewManager;
        private ICLIQLicenseManager licenseManager;
        /// <summary>
        /// Lists stored by the Generate methods. Each one is overwritten by the next call of its
        /// method and returned by the matching Get method. Assigning the field keeps a reference to
        /// the caller's collection, so later changes the caller makes are visible through the
        /// getter.
        /// </summary>
        private ObservableCollection<ToDoListCylinderInformationItem> todoList;
        private ObservableCollection<ReceiveJobsListCylinderInformationItem> receiveJobsResultList;
        private ObservableCollection<ControllerJob> controllerTasks;
        private ObservableCollection<RevalidatedKeyNotification> revalidatedKeys;
        /// <summary>
        /// Set only by GenerateCylinderAccessKeyListReport, so it stays null until that report has
        /// been built once.
        /// </summary>
        private ObservableCollection<KeyPersonAccessItem> cylinderAccessKeyList;
        private ObservableCollection<ViewAuditTrailCylinderItem> cylinderAuditTrailList;
        private ObservableCollection<ViewAuditTrailKeyItem> electronicKeyAuditTrailList;
        /// <summary>
        /// Shared by the electronic and mechanical key access reports and by GenerateHandOutReport
        /// when it appends an access page, so whichever of these ran last decides what
        /// GetKeyAccessCylinderList returns.
        /// </summary>
        private ObservableCollection<CylinderAccessItem> keyAccessCylinderList;
        /// <summary>
        /// Keyed by person ID. GeneratePersonKeyListReport and the hand-out and hand-in methods
        /// replace this with a new dictionary, and GetPersonKeyList drains it one entry per call.
        /// </summary>
        private Dictionary<int, ObservableCollection<PersonKeyItem>> personKeys;
        /// <summary>
        /// Filled only by GeneratePersonKeyListReport. The hand-out and hand-in methods leave it as
        /// it was.
        /// </summary>
        private Dictionary<int, ObservableCollection<PersonCylinderItem>> personCylinders;
        private ObservableCollection<ViewEventStatusChangeItem> eventStatusChangeList;
        private ObservableCollection<ViewEventAccessChangeItem> eventAccessChangeList;
        private ObservableCollection<FileFormatsImportIssue> reportIssuesList;
        /// <summary>
        /// The hand-out and hand-in lists are read again by CreateTitle, which only looks at index
        /// 0 of each.
        /// </summary>
        private ObservableCollection<HandOut> handOuts;
        private ObservableCollection<HandIn> handIns;
        /// <summary>
        /// Selections read by ChangeOrientation and CreateTitle. The event report methods set one
        /// of them and clear all three after the viewer returns. The audit-trail methods set theirs
        /// and leave it set.
        /// </summary>
        private Cylinder selectedCylinder;
        private ElectronicKey selectedElectronicKey;
        private MechanicalKey selectedMechanicalKey;
        /// <summary>
        /// Created at declaration, unlike the other collections, so the getters can read Count on
        /// them at once. The Generate methods clear them so the next getter call takes a fresh copy
        /// of the working dictionaries.
        /// </summary>
        private Dictionary<int, ObservableCollection<PersonKeyItem>> personKeysBackup = new Dictionary<int, ObservableCollection<PersonKeyItem>>();
        private Dictionary<int, ObservableCollection<PersonCylinderItem>> personCylindersBackup = new Dictionary<int, ObservableCollection<PersonCylinderItem>>();

        /// <summary>
        /// The constructor does no work. Apart from the two backup dictionaries, every field starts
        /// null until a property or Generate method fills it.
        /// </summary>
        public ReportManager()
        {
        }

        /// <summary>
        /// Services are resolved on first use rather than in the constructor, so the manager can be
        /// created before the service locator is ready.
        /// </summary>
        private IFileDialogManager FileDialogManager
        {
            get
            {
                // A non-null result is cached in the field. If the locator returns null, nothing
                // is cached and the lookup is tried again on the next read.
                if (fileDialogManager == null)
                {
                    fileDialogManager = ServiceLocator.Current.GetService<IFileDialogManager>();
                }
                return fileDialogManager;
            }
        }
        /// <summary>
        /// Same lazy pattern. Supplies the temporary folder for the lockchart PDF and the My
        /// Documents folder suggested by the save dialogs.
        /// </summary>
        private ILocationManager LocationManager
        {
            get
            {
                if (locationManager == null)
                {
                    locationManager = ServiceLocator.Current.GetService<ILocationManager>();
                }
                return locationManager;
            }
        }
        /// <summary>
        /// Same lazy pattern. Its indexer supplies every localized title text matched with Contains
        /// in this class, and its IDLanguage picks the watermark font size.
        /// </summary>
        private ILanguageManager LanguageManager
        {
            get
            {
                if (languageManager == null)
                {
                    languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }
                return languageManager;
            }
        }
        /// <summary>
        /// Same lazy pattern. Used only by the save methods, for the success and generic error
        /// messages.
        /// </summary>
        private IMessageDialogManager MessageDialogManager
        {
            get
            {
                if (messageDialogManager == null)
                {
                    messageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>();
                }
                return messageDialogManager;
            }
        }
        /// <summary>
        /// Same lazy pattern. It carries the SetupDocumentParameter to the viewer and supplies the
        /// report options read by the person key list.
        /// </summary>
        private IParameterManager ParameterManager
        {
            get
            {
                if (parameterManager == null)
                {
                    parameterManager = ServiceLocator.Current.GetService<IParameterManager>();
                }
                return parameterManager;
            }
        }
        /// <summary>
        /// Same lazy pattern. It checks for, closes and opens the document viewer.
        /// </summary>
        private IViewManager ViewManager
        {
            get
            {
                if (viewManager == null)
                {
                    viewManager = ServiceLocator.Current.GetService<IViewManager>();
                }
                return viewManager;
            }
        }
        /// <summary>
        /// Same lazy pattern. Its dealer-version check decides, on every Generate call except the
        /// lockchart, whether AddWatermark runs.
        /// </summary>
        private ICLIQLicenseManager LicenseManager
        {
            get
            {
                if (licenseManager == null)
                {
                    licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
                }
                return licenseManager;
            }
        }

        /// <summary>
        /// Takes no list, so no field is stored and no Get method applies; the rows come from the
        /// body generator alone. The title is never extended with UpdateReportTitle, so the viewer,
        /// DocumentName and any title check all see the plain localized text. CreateTitle's first
        /// branch matches it.
        /// </summary>
        public void GenerateOverdueEmployeesReport()
        {
            // A new Report per call, so nothing from an earlier run of this report carries over.
            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            // The plain localized text. Later Contains checks in CreateTitle look for exactly this
            // text.
            reportInfo.ReportTitle = LanguageManager["102057"];

            // The DataSource is the ReportInformation object itself. ChangeOrientation and
            // SaveReportAsExcel later cast Reports[0].DataSource back to this type.
            report.DataSource = reportInfo;
            // SetupDocumentReport checks DocumentName, not the viewer title, when it decides the
            // Excel export right.
            report.DocumentName = reportInfo.ReportTitle;

            // The dealer watermark is added to the page settings before the header, body and
            // footer generators run.
            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            // Each generator returns the report to use next, so the result of every call is
            // assigned back.
            report = new LandscapeStandardListReportHeaderGenerator().Generate(report, reportInfo);
            report = new OverdueEmployeesReportBodyGenerator().Generate(report, reportInfo);
            report = new LandscapePageFooterGenerator().Generate(report);

            // SetupDocumentReport takes a ReportBook, so the single report is wrapped in one.
            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            // The booleans are, in order: export tooltip, orientation switch, PDF export and Excel
            // export.
            SetupDocumentReport(reportbook, reportInfo, false, true, true, false);
        }

        /// <summary>
        /// Same shape as the overdue employees report, with its own title text and body generator.
        /// The plain title also feeds CreateTitle's 102058 branch.
        /// </summary>
        public void GenerateOverdueKeysReport()
        {
            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102058"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            // Landscape header and landscape footer, but the viewer's orientation option is passed
            // as true, as for the overdue employees report.
            report = new LandscapeStandardListReportHeaderGenerator().Generate(report, reportInfo);
            report = new OverdueKeysReportBodyGenerator().Generate(report, reportInfo);
            report = new LandscapePageFooterGenerator().Generate(report);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            SetupDocumentReport(reportbook, reportInfo, false, true, true, false);
        }

        /// <summary>
        /// Same shape again. The plain 102059 title is matched by CreateTitle, which builds a
        /// time-stamped file name for it.
        /// </summary>
        public void GenerateOverdueVisitorsReport()
        {
            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102059"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            report = new LandscapeStandardListReportHeaderGenerator().Generate(report, reportInfo);
            report = new OverdueVisitorsReportBodyGenerator().Generate(report, reportInfo);
            report = new LandscapePageFooterGenerator().Generate(report);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            SetupDocumentReport(reportbook, reportInfo, false, true, true, false);
        }

        /// <summary>
        /// Uses the header without system information and the portrait footer. Its title is not
        /// extended, and CreateTitle has no branch for it, so a title passed there falls through to
        /// the plain form with underscores.
        /// </summary>
        public void GenerateBackupRemindersReport()
        {
            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102060"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            report = new StandardListNoSystemReportHeaderGenerator().Generate(report, reportInfo);
            report = new BackupRemindersReportBodyGenerator().Generate(report, reportInfo);
            report = new StandardListPageFooterGenerator().Generate(report);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            // The backup reminder report has no system header, and all viewer options are off.
            SetupDocumentReport(reportbook, reportInfo, false, false, false, false);
        }

        /// <summary>
        /// carrierKey is optional. When it is null, the C-key header is used instead of the
        /// electronic key header. The items are stored for GetTodoList before any report work
        /// starts.
        /// </summary>
        public void GenerateToDoListReport(ObservableCollection<ToDoListCylinderInformationItem> items, ElectronicKey carrierKey = null)
        {
            // The field holds the caller's collection, not a copy, so GetTodoList sees any later
            // change to it.
            todoList = items;

            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102061"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            // With a carrier key, that key's details head the list. Without one, the general C-key
            // header is used.
            if (carrierKey != null)
                report = new ElectronicKeyInformationReportHeaderGenerator().Generate(report, reportInfo, carrierKey);
            else
                report = new CKeyInformationReportHeaderGenerator().Generate(report, reportInfo);
            // The body generator gets only reportInfo. The items are not passed to it.
            report = new TodoListReportBodyGenerator().Generate(report, reportInfo);
            report = new StandardListPageFooterGenerator().Generate(report);

            // The title is extended only after the generators have run, so DocumentName keeps the
            // plain title while the viewer gets the longer one.
            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102061"]);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            // The export tooltip, orientation switch, PDF export and Excel export options are all
            // passed as false for the to-do list.
            SetupDocumentReport(reportbook, reportInfo, false, false, false, false);
        }

        /// <summary>
        /// Same shape as the to-do list without a carrier key: C-key header, its own body, portrait
        /// footer and an extended title.
        /// </summary>
        public void GenerateReceiveJobsListResultReport(ObservableCollection<ReceiveJobsListCylinderInformationItem> items)
        {
            // Returned by GetReceiveJobsResultList; it stays null until this method has run once.
            receiveJobsResultList = items;

            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102062"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            report = new CKeyInformationReportHeaderGenerator().Generate(report, reportInfo);
            report = new ReceiveJobsResultListReportBodyGenerator().Generate(report, reportInfo);
            report = new StandardListPageFooterGenerator().Generate(report);

            // Example: with T the 102062 text, S the system number in the header information and F
            // the current time formatted by the 102086 pattern, the viewer title becomes "T S F".
            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102062"]);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            SetupDocumentReport(reportbook, reportInfo, false, false, false, false);
        }

        /// <summary>
        /// cylinder must not be null, because its Marking is read for the title after the
        /// generators have run.
        /// </summary>
        public void GenerateCylinderAccessKeyListReport(ObservableCollection<KeyPersonAccessItem> items, Cylinder cylinder)
        {
            cylinderAccessKeyList = items;

            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102063"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            // The cylinder goes only to the header generator. The body generator receives just
            // reportInfo.
            report = new CylinderInformationReportHeaderGenerator().Generate(report, reportInfo, cylinder);
            report = new CylinderAccessKeyListReportBodyGenerator().Generate(report, reportInfo);
            report = new StandardListPageFooterGenerator().Generate(report);

            // The cylinder marking is appended so each saved file names the cylinder it lists.
            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102063"], LanguageManager["102064"] + ": " + cylinder.Marking);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            // Only the export tooltip is on. The orientation switch and both exports are off.
            SetupDocumentReport(reportbook, reportInfo, true, false, false, false);
        }

        /// <summary>
        /// Same shape as the cylinder access list, with the electronic key in the header and its
        /// Marking in the title. electronicKey must not be null.
        /// </summary>
        public void GenerateKeyAccessCylinderListReport(ObservableCollection<CylinderAccessItem> items, ElectronicKey electronicKey)
        {
            keyAccessCylinderList = items;

            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102065"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            // This header generator is the same one the to-do list uses when a carrier key is
            // given.
            report = new ElectronicKeyInformationReportHeaderGenerator().Generate(report, reportInfo, electronicKey);
            report = new KeyAccessCylinderListReportBodyGenerator().Generate(report, reportInfo);
            report = new StandardListPageFooterGenerator().Generate(report);

            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102065"], LanguageManager["102066"] + ": " + electronicKey.Marking);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            SetupDocumentReport(reportbook, reportInfo, true, false, false, false);
        }

        /// <summary>
        /// Shares keyAccessCylinderList and the body generator with the electronic key variant.
        /// Only the header generator, the title text and the label before the marking differ.
        /// </summary>
        public void GenerateMechanicalKeyAccessCylinderListReport(ObservableCollection<CylinderAccessItem> items, MechanicalKey key)
        {
            keyAccessCylinderList = items;

            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102067"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            report = new MechanicalKeyInformationReportHeaderGenerator().Generate(report, reportInfo, key);
            report = new KeyAccessCylinderListReportBodyGenerator().Generate(report, reportInfo);
            report = new StandardListPageFooterGenerator().Generate(report);

            // The mechanical key marking is labelled with the 102068 text, where the electronic
            // key uses 102066.
            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102067"], LanguageManager["102068"] + ": " + key.Marking);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            SetupDocumentReport(reportbook, reportInfo, true, false, false, false);
        }

        /// <summary>
        /// The list and cylinder are kept so ChangeOrientation can rebuild this report. isLandscape
        /// selects the matching header, body layout and footer.
        /// </summary>
        public void GenerateCylinderAuditTrailListReport(ObservableCollection<ViewAuditTrailCylinderItem> items, Cylinder cylinder, bool isLandscape)
        {
            // Stored for GetCylinderAuditTrailList and for ChangeOrientation, which passes this
            // list back in when it rebuilds the report.
            cylinderAuditTrailList = items;
            // selectedCylinder stays set after this method returns, and ChangeOrientation's 102069
            // rebuild reads it.
            selectedCylinder = cylinder;

            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102069"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            // The same isLandscape flag drives the header, the body and the footer, so a report
            // never mixes a landscape header with a portrait footer. Example: true picks the
            // landscape header and landscape footer, false picks the portrait pair.
            if (isLandscape)
                report = new LandscapeCylinderInformationReportHeaderGenerator().Generate(report, reportInfo, cylinder);
            else
                report = new CylinderInformationReportHeaderGenerator().Generate(report, reportInfo, cylinder);
            // The body generator also receives isLandscape, so its layout follows the chosen
            // orientation.
            report = new CylinderAuditTrailListReportBodyGenerator().Generate(report, reportInfo, isLandscape);
            if (isLandscape)
                report = new LandscapePageFooterGenerator().Generate(report);
            else
                report = new StandardListPageFooterGenerator().Generate(report);

            // The cylinder marking is labelled with the 102064 text, the same label the cylinder
            // access list uses.
            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102069"], LanguageManager["102064"] + ": " + cylinder.Marking);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            // Only landscape-capable lists get the orientation switch and Excel export, and PDF
            // export is off.
            SetupDocumentReport(reportbook, reportInfo, true, isLandscape, false, true);
        }

        /// <summary>
        /// The key is kept in selectedElectronicKey and is not cleared afterwards. Both
        /// ChangeOrientation and CreateTitle's 102070 branch read it, and CreateTitle also reads
        /// the key's KeyHolder.
        /// </summary>
        public void GenerateKeyAuditTrailListReport(ObservableCollection<ViewAuditTrailKeyItem> items, ElectronicKey key, bool isLandscape)
        {
            // Returned by GetElectronicKeyAuditTrailList and passed back in by ChangeOrientation's
            // 102070 rebuild.
            electronicKeyAuditTrailList = items;
            selectedElectronicKey = key;

            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102070"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            if (isLandscape)
                report = new LandscapeElectronicKeyInformationReportHeaderGenerator().Generate(report, reportInfo, key);
            else
                report = new ElectronicKeyInformationReportHeaderGenerator().Generate(report, reportInfo, key);
            // The body takes isLandscape, like the cylinder audit trail body.
            report = new ElectronicKeyAuditTrailListReportBodyGenerator().Generate(report, reportInfo, isLandscape);
            if (isLandscape)
                report = new LandscapePageFooterGenerator().Generate(report);
            else
                report = new StandardListPageFooterGenerator().Generate(report);

            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102070"], LanguageManager["102066"] + ": " + key.Marking);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            SetupDocumentReport(reportbook, reportInfo, true, isLandscape, false, true);
        }

        /// <summary>
        /// Builds one report per person into a single ReportBook. Each person's key and cylinder
        /// lists are stored by person ID. A person ID that appears twice makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        public void GeneratePersonKeyListReport(List<Person> personList)
        {
            // Fresh dictionaries replace the old ones. The backups are cleared, so the next
            // GetPersonKeyList and GetPersonCylinderList calls copy these new entries.
            personKeys = new Dictionary<int, ObservableCollection<PersonKeyItem>>();
            personCylinders = new Dictionary<int, ObservableCollection<PersonCylinderItem>>();
            personKeysBackup.Clear();
            personCylindersBackup.Clear();

            // Every person's report goes into this one book, in the order of personList.
            ReportBook reportBook = new ReportBook();
            ReportInformation reportInfo = new ReportInformation();

            // Read once before the loop, so every person in this run is looked up with the same
            // side options.
            ReportOptionsParameter reportOptions = ParameterManager.GetParameter<ReportOptionsParameter>();

            // reportInfo is replaced on every pass, so the viewer receives the last person's
            // title. With an empty list, it receives a fresh ReportInformation and a book with no
            // reports.
            foreach (Person person in personList)
            {
                // Each person gets its own ReportInformation, so a title set for one person does
                // not stay on the next person's report.
                reportInfo = new ReportInformation();

                // The report options select which key sides are included in the access lookup for
                // each person.
                PersonKeyCylinderItem keyCylinderAccess = ServiceLocator.Current.GetService<IPersonActions>().GetKeyCylinderAccessBySystem(
                    person.IDSystem, person.ID, reportOptions.ASideChecked, reportOptions.ASideMechanicalChecked, reportOptions.BSideChecked, reportOptions.BSideMechanicalChecked);
                // A repeated ID throws here, before that person's report is built and before any
                // viewer is opened.
                personKeys.Add(person.ID, keyCylinderAccess.Keys);
                personCylinders.Add(person.ID, keyCylinderAccess.Cylinders);
                // Each person gets a separate Report in the shared book, with its own watermark,
                // header, body and footer.
                Report report = new Report();

                // Only employees and visitors get a title. Any other person type leaves
                // ReportTitle unset on this report.
                if (person.Type == ElvoTor.DataModel.SubModel.Person.PersonType.Employee)
                    reportInfo.ReportTitle = LanguageManager["102071"];
                if (person.Type == ElvoTor.DataModel.SubModel.Person.PersonType.Visitor)
                    reportInfo.ReportTitle = LanguageManager["102072"];

                report.DataSource = reportInfo;
                report.DocumentName = reportInfo.ReportTitle;

                if (LicenseManager.IsDealerVersionLicensed())
                    AddWatermark(report);

                // The person goes only to the header generator. The body generator receives just
                // reportInfo.
                report = new PersonAndCKeyInformationReportHeaderGenerator().Generate(report, reportInfo, person);
                report = new PersonKeyListReportBodyGenerator().Generate(report, reportInfo);
                report = new StandardListPageFooterGenerator().Generate(report);

                // The extended title adds the person's complete name from PersonUtils after the
                // time stamp.
                if (person.Type == ElvoTor.DataModel.SubModel.Person.PersonType.Employee)
                    reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102071"], new PersonUtils().GetPersonCompleteName(person));
                if (person.Type == ElvoTor.DataModel.SubModel.Person.PersonType.Visitor)
                    reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102072"], new PersonUtils().GetPersonCompleteName(person));

                // The report is added after its title has been extended.
                reportBook.Reports.Add(report);
            }

            SetupDocumentReport(reportBook, reportInfo, true, false, false, false);
        }

        /// <summary>
        /// handOutList must contain at least one item, because the header dates are taken from its
        /// first entry. The key access page is added as a second report only when items is non-null
        /// and non-empty.
        /// </summary>
        public void GenerateHandOutReport(ObservableCollection<HandOut> handOutList, ObservableCollection<PersonKeyItem> keyItems, Person person, ObservableCollection<CylinderAccessItem> items, MechanicalKey mechanicalKey = null, ElectronicKey electronicKey = null)
        {
            // personKeys is replaced with a single entry for this person. personCylinders and its
            // backup are left unchanged.
            personKeys = new Dictionary<int, ObservableCollection<PersonKeyItem>>();
            // keyItems is stored as given, even if it is null.
            personKeys.Add(person.ID, keyItems);
            personKeysBackup.Clear();

            // Kept for CreateTitle, which later reads the first hand-out's person, key type and
            // key IDs.
            handOuts = handOutList;

            ReportBook reportBook = new ReportBook();

            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102073"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            // The first hand-out defines the dates shown in the header. CreateTitle also reads
            // handOuts[0] later to build the file name.
            reportInfo.HeaderInformation.ReportHandOutDateAndTime = handOuts[0].HandOutDateTime;
            // The hand-in date is taken from the same first hand-out record as the hand-out date.
            reportInfo.HeaderInformation.ReportHandInDateAndTime = handOuts[0].HandInDateTime;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            // The header generator receives the person, and the body generator receives both the
            // whole hand-out list and the person, while the header dates came from the first entry
            // only.
            report = new HandOutPersonInformationReportHeaderGenerator().Generate(report, reportInfo, person);
            report = new HandOutReportBodyGenerator().Generate(report, reportInfo, handOuts, person);
            // This footer call also passes reportInfo, unlike the footer calls in the list
            // reports.
            report = new StandardListPageFooterGenerator().Generate(report, reportInfo);
            // The hand-out page is added first, so Reports[0] and its DataSource stay the hand-out
            // report even when an access page follows.
            reportBook.Reports.Add(report);

            // Example: items null or empty gives a one-report book; items with three entries gives
            // a two-report book with the access page second.
            if (items != null)
            {
                if (items.Count > 0)
                {
                    // The field is overwritten only here, so an empty items leaves the previous
                    // access list in place for GetKeyAccessCylinderList.
                    keyAccessCylinderList = items;

                    // The appended page gets no watermark, no footer and no DocumentName, unlike
                    // the main page.
                    Report subreport = new Report();

                    ReportInformation subreportInfo = new ReportInformation();

                    subreport.DataSource = subreportInfo;

                    // The title is set after the DataSource is assigned. DataSource refers to the
                    // same object, so the header generator still sees this title.
                    subreportInfo.ReportTitle = LanguageManager["102065"];

                    // Both keys are optional and are passed through as given, null or not.
                    subreport = new HandOutKeyInformationReportHeaderGenerator().Generate(subreport, subreportInfo, mechanicalKey, electronicKey);

                    subreport = new KeyAccessCylinderListReportBodyGenerator().Generate(subreport, subreportInfo);

                    // The extra top margin applies to the appended access page only.
                    subreport.PageSettings.Margins.Top = Unit.Cm(2);
                    reportBook.Reports.Add(subreport);
                }
            }
            // The main reportInfo is passed, so the viewer gets the plain 102073 title without a
            // time stamp, which CreateTitle's hand-out branch matches.
            SetupDocumentReport(reportBook, reportInfo, false, false, false, false);
        }

        /// <summary>
        /// Header dates are filled only for a single hand-in, because several hand-ins have no
        /// single pair of dates.
        /// </summary>
        public void GenerateHandInReport(ObservableCollection<HandIn> handInList, ObservableCollection<PersonKeyItem> keyItems, Person person)
        {
            // Same setup as the hand-out report: personKeys holds only this person's list, and its
            // backup is cleared.
            personKeys = new Dictionary<int, ObservableCollection<PersonKeyItem>>();
            personKeys.Add(person.ID, keyItems);
            personKeysBackup.Clear();

            // Kept for CreateTitle, which reads the hand-out record linked to the first hand-in.
            handIns = handInList;

            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102074"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            // Example: one hand-in fills both dates from its HandOut; zero or two hand-ins leave
            // the dates at whatever ReportInformation starts with.
            if (handInList.Count == 1)
            {
                // Both dates come from the linked HandOut record, not from fields of the hand-in
                // itself.
                reportInfo.HeaderInformation.ReportHandOutDateAndTime = handInList[0].HandOut.HandOutDateTime;
                reportInfo.HeaderInformation.ReportHandInDateAndTime = handInList[0].HandOut.HandInDateTime;
            }

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            report = new HandOutPersonInformationReportHeaderGenerator().Generate(report, reportInfo, person);
            // The body generator receives the whole hand-in list, while the header dates cover at
            // most one entry.
            report = new HandInReportBodyGenerator().Generate(report, reportInfo, handIns, person);
            report = new StandardListPageFooterGenerator().Generate(report, reportInfo);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            // The title stays the plain 102074 text, which is what CreateTitle's hand-in branch
            // looks for.
            SetupDocumentReport(reportbook, reportInfo, false, false, false, false);
        }

        /// <summary>
        /// The lockchart is produced as a temporary PDF and shown from that file. The finally block
        /// deletes the file even if generation or the viewer throws, and also when generation
        /// returns false.
        /// </summary>
        public void GenerateLockchartReport()
        {
            // The path is built before the try, so the finally block can use it. The file name is
            // fixed, so each run uses the same path in the temporary folder.
            string stemplate = System.IO.Path.Combine(LocationManager.GetTemporaryLocation(), "lockchartoutput.pdf");

            try
            {
                ReportInformation reportInfo = new ReportInformation();

                // Generation reports success with a bool. On false nothing is shown, and the
                // finally block still runs.
                if (new LockchartReportBodyGenerator().GenerateLockchartReport(reportInfo))
                {

                    // The title uses whatever SystemNumber reportInfo holds in its header
                    // information after the generator call.
                    string title = UpdateReportTitle(reportInfo, this.LanguageManager["102075"]);

                    // Unlike the other reports, the viewer gets a file path instead of a
                    // ReportBook.
                    ParameterManager.AddParameter(new SetupDocumentParameter(stemplate, title, true, false, true, true, true, true, true, true, true, true, true, true, true, true, false));

                    // Unlike SetupDocumentReport, this path does not close an open document viewer
                    // before showing a new one.
                    ViewDocumentViewer vid;

                    // As in SetupDocumentReport, the viewer is opened under the process identity
                    // and the previous identity returns when the block ends.
                    using (WindowsIdentity.Impersonate(IntPtr.Zero))
                    {
                        vid = ViewManager.ShowViewDialog<ViewDocumentViewer>(ViewName.ViewDocumentViewer);
                    }
                }
            }
            finally
            {
                if (File.Exists(stemplate))
                    File.Delete(stemplate);
            }
        }

        /// <summary>
        /// Takes only the orientation. No list is stored, so the rows come from the body generator.
        /// </summary>
        public void GenerateUserListReport(bool isLandscape)
        {
            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102076"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            if (isLandscape)
                report = new LandscapeStandardListReportHeaderGenerator().Generate(report, reportInfo);
            else
                report = new StandardListReportHeaderGenerator().Generate(report, reportInfo);
            // The body generator gets the same flag as the header and footer.
            report = new UserListReportBodyGenerator().Generate(report, reportInfo, isLandscape);
            if (isLandscape)
                report = new LandscapePageFooterGenerator().Generate(report);
            else
                report = new StandardListPageFooterGenerator().Generate(report);

            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102076"]);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            // The orientation option is passed as isLandscape. Example: with isLandscape false,
            // the viewer is set up with the tooltip on, the orientation option off, PDF off and
            // Excel on.
            SetupDocumentReport(reportbook, reportInfo, true, isLandscape, false, true);
        }

        /// <summary>
        /// Same shape as the user list, but the export tooltip follows the ExportPerson right.
        /// </summary>
        public void GeneratePersonListReport(bool isLandscape)
        {
            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102077"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            if (isLandscape)
                report = new LandscapeStandardListReportHeaderGenerator().Generate(report, reportInfo);
            else
                report = new StandardListReportHeaderGenerator().Generate(report, reportInfo);
            // The final false builds the displayed list. GetPersonListReport passes true for the
            // Excel variant.
            report = new PersonListReportBodyGenerator().Generate(report, reportInfo, isLandscape, false);
            if (isLandscape)
                report = new LandscapePageFooterGenerator().Generate(report);
            else
                report = new StandardListPageFooterGenerator().Generate(report);

            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102077"]);

            // The export option follows the user's ExportPerson right instead of always being on.
            bool allowExport = ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.ExportPerson, false);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            // allowExport fills the tooltip slot here. SetupDocumentReport separately checks the
            // same right when it sets the Excel permission from DocumentName.
            SetupDocumentReport(reportbook, reportInfo, allowExport, isLandscape, false, true);
        }

        /// <summary>
        /// Same shape as the user list, with the tooltip and Excel options passed as true.
        /// </summary>
        public void GenerateCKeyListReport(bool isLandscape)
        {
            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102078"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            if (isLandscape)
                report = new LandscapeStandardListReportHeaderGenerator().Generate(report, reportInfo);
            else
                report = new StandardListReportHeaderGenerator().Generate(report, reportInfo);
            // The C-key body takes no final flag and has no separate Excel variant in
            // SaveReportAsExcel.
            report = new CKeyListReportBodyGenerator().Generate(report, reportInfo, isLandscape);
            if (isLandscape)
                report = new LandscapePageFooterGenerator().Generate(report);
            else
                report = new StandardListPageFooterGenerator().Generate(report);

            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102078"]);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            // SetupDocumentReport checks no right for the 102078 text itself. If that text
            // contains the 102080 text, the key list right is applied to this report as well.
            SetupDocumentReport(reportbook, reportInfo, true, isLandscape, false, true);
        }

        /// <summary>
        /// Same shape as the person list, with the ExportCylinderList right deciding the tooltip.
        /// </summary>
        public void GenerateCylinderListReport(bool isLandscape)
        {
            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102079"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            if (isLandscape)
                report = new LandscapeStandardListReportHeaderGenerator().Generate(report, reportInfo);
            else
                report = new StandardListReportHeaderGenerator().Generate(report, reportInfo);
            // false builds the displayed list. GetCylinderListReport passes true.
            report = new CylinderListReportBodyGenerator().Generate(report, reportInfo, isLandscape, false);
            if (isLandscape)
                report = new LandscapePageFooterGenerator().Generate(report);
            else
                report = new StandardListPageFooterGenerator().Generate(report);

            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102079"]);

            // The right is checked with false as the second argument, as in the other export
            // checks.
            bool allowExport = ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.ExportCylinderList, false);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            SetupDocumentReport(reportbook, reportInfo, allowExport, isLandscape, false, true);
        }

        /// <summary>
        /// Same shape again, with the ExportKeyList right.
        /// </summary>
        public void GenerateKeyListReport(bool isLandscape)
        {
            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102080"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            if (isLandscape)
                report = new LandscapeStandardListReportHeaderGenerator().Generate(report, reportInfo);
            else
                report = new StandardListReportHeaderGenerator().Generate(report, reportInfo);
            // false here, true in GetKeyListReport, which SaveReportAsExcel uses in its place.
            report = new KeyListReportBodyGenerator().Generate(report, reportInfo, isLandscape, false);
            if (isLandscape)
                report = new LandscapePageFooterGenerator().Generate(report);
            else
                report = new StandardListPageFooterGenerator().Generate(report);

            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102080"]);

            bool allowExport = ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.ExportKeyList, false);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            SetupDocumentReport(reportbook, reportInfo, allowExport, isLandscape, false, true);
        }

        /// <summary>
        /// cylinder must not be null, since its Marking is read for the title.
        /// </summary>
        public void GenerateCylinderEventStatusChangeListReport(ObservableCollection<ViewEventStatusChangeItem> items, Cylinder cylinder, bool isLandscape)
        {
            // Stored for GetEventStatusChangeList and for ChangeOrientation, which passes it back
            // in.
            eventStatusChangeList = items;
            // Only the cylinder selection is set. The two key selections are not reset before the
            // viewer opens, so ChangeOrientation checks whatever they hold at that moment.
            selectedCylinder = cylinder;

            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102081"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            if (isLandscape)
                report = new LandscapeCylinderInformationReportHeaderGenerator().Generate(report, reportInfo, cylinder);
            else
                report = new CylinderInformationReportHeaderGenerator().Generate(report, reportInfo, cylinder);
            // The same body generator serves the cylinder, electronic key and mechanical key
            // variants. Only the header generator and the title label change.
            report = new EventsStatusChangeListReportBodyGenerator().Generate(report, reportInfo, isLandscape);
            if (isLandscape)
                report = new LandscapePageFooterGenerator().Generate(report);
            else
                report = new StandardListPageFooterGenerator().Generate(report);

            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102081"], LanguageManager["102064"] + ": " + cylinder.Marking);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            // The selections are still set while the viewer is set up and shown here. They are
            // cleared only after this call returns.
            SetupDocumentReport(reportbook, reportInfo, true, isLandscape, false, true);

            // The selections are reset after the viewer returns, so a later event report does not
            // pick up a stale cylinder or key.
            selectedCylinder = null;
            selectedElectronicKey = null;
            selectedMechanicalKey = null;
        }

        /// <summary>
        /// Same as the cylinder variant, with the electronic key in the header and its Marking
        /// after the 102066 label.
        /// </summary>
        public void GenerateElectronicKeyEventStatusChangeListReport(ObservableCollection<ViewEventStatusChangeItem> items, ElectronicKey electronicKey, bool isLandscape)
        {
            eventStatusChangeList = items;
            // Only the electronic key selection is set before the viewer opens.
            selectedElectronicKey = electronicKey;

            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102081"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            if (isLandscape)
                report = new LandscapeElectronicKeyInformationReportHeaderGenerator().Generate(report, reportInfo, electronicKey);
            else
                report = new ElectronicKeyInformationReportHeaderGenerator().Generate(report, reportInfo, electronicKey);
            report = new EventsStatusChangeListReportBodyGenerator().Generate(report, reportInfo, isLandscape);
            if (isLandscape)
                report = new LandscapePageFooterGenerator().Generate(report);
            else
                report = new StandardListPageFooterGenerator().Generate(report);

            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102081"], LanguageManager["102066"] + ": " + electronicKey.Marking);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            SetupDocumentReport(reportbook, reportInfo, true, isLandscape, false, true);

            selectedCylinder = null;
            selectedElectronicKey = null;
            selectedMechanicalKey = null;
        }

        /// <summary>
        /// Same as the other status change variants, with the mechanical key header and the 102068
        /// label.
        /// </summary>
        public void GenerateMechanicalKeyEventStatusChangeListReport(ObservableCollection<ViewEventStatusChangeItem> items, MechanicalKey mechanicalKey, bool isLandscape)
        {
            eventStatusChangeList = items;
            selectedMechanicalKey = mechanicalKey;

            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102081"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            // The mechanical key has its own landscape and portrait header generators.
            if (isLandscape)
                report = new LandscapeMechanicalKeyInformationReportHeaderGenerator().Generate(report, reportInfo, mechanicalKey);
            else
                report = new MechanicalKeyInformationReportHeaderGenerator().Generate(report, reportInfo, mechanicalKey);
            report = new EventsStatusChangeListReportBodyGenerator().Generate(report, reportInfo, isLandscape);
            if (isLandscape)
                report = new LandscapePageFooterGenerator().Generate(report);
            else
                report = new StandardListPageFooterGenerator().Generate(report);

            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102081"], LanguageManager["102068"] + ": " + mechanicalKey.Marking);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            SetupDocumentReport(reportbook, reportInfo, true, isLandscape, false, true);

            selectedCylinder = null;
            selectedElectronicKey = null;
            selectedMechanicalKey = null;
        }

        /// <summary>
        /// Access change counterpart of the cylinder status change report. It stores its list in
        /// eventAccessChangeList and is matched by the 102082 text.
        /// </summary>
        public void GenerateCylinderEventAccessChangeListReport(ObservableCollection<ViewEventAccessChangeItem> items, Cylinder cylinder, bool isLandscape)
        {
            eventAccessChangeList = items;
            selectedCylinder = cylinder;

            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102082"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            if (isLandscape)
                report = new LandscapeCylinderInformationReportHeaderGenerator().Generate(report, reportInfo, cylinder);
            else
                report = new CylinderInformationReportHeaderGenerator().Generate(report, reportInfo, cylinder);
            // One body generator serves all three access change variants. It receives isLandscape
            // like the status change body.
            report = new EventsAccessChangeListReportBodyGenerator().Generate(report, reportInfo, isLandscape);
            if (isLandscape)
                report = new LandscapePageFooterGenerator().Generate(report);
            else
                report = new StandardListPageFooterGenerator().Generate(report);

            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102082"], LanguageManager["102064"] + ": " + cylinder.Marking);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            SetupDocumentReport(reportbook, reportInfo, true, isLandscape, false, true);

            selectedCylinder = null;
            selectedElectronicKey = null;
            selectedMechanicalKey = null;
        }

        /// <summary>
        /// Same as the cylinder access change variant, with the electronic key header and the
        /// 102066 label.
        /// </summary>
        public void GenerateElectronicKeyEventAccessChangeListReport(ObservableCollection<ViewEventAccessChangeItem> items, ElectronicKey electronicKey, bool isLandscape)
        {
            eventAccessChangeList = items;
            selectedElectronicKey = electronicKey;

            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102082"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            if (isLandscape)
                report = new LandscapeElectronicKeyInformationReportHeaderGenerator().Generate(report, reportInfo, electronicKey);
            else
                report = new ElectronicKeyInformationReportHeaderGenerator().Generate(report, reportInfo, electronicKey);
            report = new EventsAccessChangeListReportBodyGenerator().Generate(report, reportInfo, isLandscape);
            if (isLandscape)
                report = new LandscapePageFooterGenerator().Generate(report);
            else
                report = new StandardListPageFooterGenerator().Generate(report);

            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102082"], LanguageManager["102066"] + ": " + electronicKey.Marking);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            SetupDocumentReport(reportbook, reportInfo, true, isLandscape, false, true);

            selectedCylinder = null;
            selectedElectronicKey = null;
            selectedMechanicalKey = null;
        }

        /// <summary>
        /// Same as the other access change variants, with the mechanical key header and the 102068
        /// label.
        /// </summary>
        public void GenerateMechanicalKeyEventAccessChangeListReport(ObservableCollection<ViewEventAccessChangeItem> items, MechanicalKey mechanicalKey, bool isLandscape)
        {
            eventAccessChangeList = items;
            selectedMechanicalKey = mechanicalKey;

            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102082"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            if (isLandscape)
                report = new LandscapeMechanicalKeyInformationReportHeaderGenerator().Generate(report, reportInfo, mechanicalKey);
            else
                report = new MechanicalKeyInformationReportHeaderGenerator().Generate(report, reportInfo, mechanicalKey);
            report = new EventsAccessChangeListReportBodyGenerator().Generate(report, reportInfo, isLandscape);
            if (isLandscape)
                report = new LandscapePageFooterGenerator().Generate(report);
            else
                report = new StandardListPageFooterGenerator().Generate(report);

            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102082"], LanguageManager["102068"] + ": " + mechanicalKey.Marking);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            SetupDocumentReport(reportbook, reportInfo, true, isLandscape, false, true);

            selectedCylinder = null;
            selectedElectronicKey = null;
            selectedMechanicalKey = null;
        }

        /// <summary>
        /// The rejected count is the number of issues passed in. Only the file name part of
        /// fileName is shown. isExtension is passed to both the header and body generators.
        /// </summary>
        public void GenerateReportIssuesListReport(ObservableCollection<FileFormatsImportIssue> items, int importedCount, string systemNumber, string fileName, bool isExtension)
        {
            // Stored for GetReportIssuesList before the header information is filled.
            reportIssuesList = items;

            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102143"];
            // This count equals the number of issue rows passed in.
            reportInfo.HeaderInformation.RejectedElementsCount = items.Count;
            // importedCount is used as given. Nothing checks it against the number of issues.
            reportInfo.HeaderInformation.ImportedElementsCount = importedCount;
            // systemNumber goes into the issues-specific field, not into the SystemNumber that
            // UpdateReportTitle reads.
            reportInfo.HeaderInformation.IssuesSystemNumber = systemNumber;
            // Path.GetFileName keeps only the file name, so the directory part of the import path
            // is not shown.
            reportInfo.HeaderInformation.FileName = Path.GetFileName(fileName);

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            // Both the header and body generators read isExtension from the caller.
            report = new ImportIssuesListReportHeaderGenerator().Generate(report, reportInfo, isExtension);
            report = new ImportIssuesReportBodyGenerator().Generate(report, reportInfo, isExtension);
            report = new StandardListPageFooterGenerator().Generate(report);

            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102143"]);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            // Only the export tooltip is on for the import issues list.
            SetupDocumentReport(reportbook, reportInfo, true, false, false, false);
        }

        /// <summary>
        /// Stores the controller jobs for GetControllerTasksResultList and builds a portrait list
        /// with the standard header and no orientation option.
        /// </summary>
        public void GenerateControllerTasksResport(ObservableCollection<ControllerJob> items)
        {
            controllerTasks = items;

            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102144"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            report = new StandardListReportHeaderGenerator().Generate(report, reportInfo);
            // The body generator gets only reportInfo. The jobs are not passed to it.
            report = new ReceiveControllerTasksListReportBodyGenerator().Generate(report, reportInfo);
            report = new StandardListPageFooterGenerator().Generate(report);

            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102144"]);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            SetupDocumentReport(reportbook, reportInfo, false, false, false, false);
        }

        /// <summary>
        /// Same shape as the controller tasks report, with its own title and body generator. The
        /// items are kept for GetRevalidatedKeysList.
        /// </summary>
        public void GenerateRevalidatedKeysReport(ObservableCollection<RevalidatedKeyNotification> items)
        {
            revalidatedKeys = items;

            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102145"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (LicenseManager.IsDealerVersionLicensed())
                AddWatermark(report);

            report = new StandardListReportHeaderGenerator().Generate(report, reportInfo);
            report = new RevalidatedKeysListReportBodyGenerator().Generate(report, reportInfo);
            report = new StandardListPageFooterGenerator().Generate(report);

            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102145"]);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            SetupDocumentReport(reportbook, reportInfo, false, false, false, false);
        }

        /// <summary>
        /// Rebuilds the report in the other orientation. The report kind is found by matching the
        /// localized title text, and the caller passes the current orientation, which is negated
        /// here. Several checks are independent ifs, so a title containing more than one of the
        /// texts would rebuild more than one report.
        /// </summary>
        public void ChangeOrientation(ReportBook report, bool isLandscape)
        {
            // The first report's DataSource is the ReportInformation set by the Generate methods;
            // another DataSource type makes this cast throw.
            ReportInformation reportInfo = (ReportInformation)report.Reports[0].DataSource;

            // Example: with T the 102076 text, a title "T S F" contains T, so the user list is
            // rebuilt with isLandscape true turned into false.
            if (reportInfo.ReportTitle.Contains(LanguageManager["102076"]))
                GenerateUserListReport(!isLandscape);

            // Each rebuild ends in SetupDocumentReport, which closes the current viewer before
            // opening the new one.
            if (reportInfo.ReportTitle.Contains(LanguageManager["102077"]))
                GeneratePersonListReport(!isLandscape);

            // The else makes the 102080 branch run only when the 102078 text is absent from the
            // title. The same exclusion appears in SaveReportAsExcel, so the two title texts must
            // stay matched in this order.
            if (reportInfo.ReportTitle.Contains(LanguageManager["102078"]))
                GenerateCKeyListReport(!isLandscape);
            else if (reportInfo.ReportTitle.Contains(LanguageManager["102080"]))
                GenerateKeyListReport(!isLandscape);

            // The cylinder list check is independent of the key list branch above, so it runs
            // whether or not that branch matched.
            if (reportInfo.ReportTitle.Contains(LanguageManager["102079"]))
                GenerateCylinderListReport(!isLandscape);

            // Event reports are rebuilt for whichever of the selected cylinder or keys is set. The
            // Generate methods clear these fields only after SetupDocumentReport returns. Any
            // selection still present at that point decides which report is shown.
            if (reportInfo.ReportTitle.Contains(LanguageManager["102081"]))
            {
                // Example: once the generating method has returned, all three selections are null,
                // so a later call with a 102081 title rebuilds no status change report.
                if (selectedCylinder != null)
                    GenerateCylinderEventStatusChangeListReport(eventStatusChangeList, selectedCylinder, !isLandscape);
                // These checks are independent, so a cylinder and a key both set would each
                // produce a rebuild.
                if (selectedElectronicKey != null)
                    GenerateElectronicKeyEventStatusChangeListReport(eventStatusChangeList, selectedElectronicKey, !isLandscape);
                if (selectedMechanicalKey != null)
                    GenerateMechanicalKeyEventStatusChangeListReport(eventStatusChangeList, selectedMechanicalKey, !isLandscape);
            }

            // Same selection rules as the status change block, using the stored access change
            // list.
            if (reportInfo.ReportTitle.Contains(LanguageManager["102082"]))
            {
                if (selectedCylinder != null)
                    GenerateCylinderEventAccessChangeListReport(eventAccessChangeList, selectedCylinder, !isLandscape);
                if (selectedElectronicKey != null)
                    GenerateElectronicKeyEventAccessChangeListReport(eventAccessChangeList, selectedElectronicKey, !isLandscape);
                if (selectedMechanicalKey != null)
                    GenerateMechanicalKeyEventAccessChangeListReport(eventAccessChangeList, selectedMechanicalKey, !isLandscape);
            }

            // Audit-trail rebuilds reuse the list and selection stored by the last audit-trail
            // Generate call. Those methods do not clear the selection afterwards.
            if (reportInfo.ReportTitle.Contains(LanguageManager["102070"]))
                GenerateKeyAuditTrailListReport(electronicKeyAuditTrailList, selectedElectronicKey, !isLandscape);

            // Each rebuild passes the stored list and selection back into the same Generate
            // method, which stores them again.
            if (reportInfo.ReportTitle.Contains(LanguageManager["102069"]))
                GenerateCylinderAuditTrailListReport(cylinderAuditTrailList, selectedCylinder, !isLandscape);
        }

        /// <summary>
        /// Returns the list stored by the last GenerateToDoListReport call, or null if none has
        /// run.
        /// </summary>
        public ObservableCollection<ToDoListCylinderInformationItem> GetTodoList()
        {
            // Returns the caller's collection as stored, not a copy.
            return todoList;
        }

        public ObservableCollection<ReceiveJobsListCylinderInformationItem> GetReceiveJobsResultList()
        {
            // Null until GenerateReceiveJobsListResultReport has run.
            return receiveJobsResultList;
        }

        public ObservableCollection<KeyPersonAccessItem> GetCylinderAccessKeyList()
        {
            // Null until GenerateCylinderAccessKeyListReport has run.
            return cylinderAccessKeyList;
        }

        public ObservableCollection<CylinderAccessItem> GetKeyAccessCylinderList()
        {
            // Holds the list from whichever of the two key access reports or the hand-out access
            // page set it last.
            return keyAccessCylinderList;
        }

        public ObservableCollection<ViewAuditTrailCylinderItem> GetCylinderAuditTrailList()
        {
            // Null until GenerateCylinderAuditTrailListReport has run, and reset only by the next
            // call of that method.
            return cylinderAuditTrailList;
        }

        public ObservableCollection<ViewAuditTrailKeyItem> GetElectronicKeyAuditTrailList()
        {
            // Set by GenerateKeyAuditTrailListReport, including each rebuild from
            // ChangeOrientation.
            return electronicKeyAuditTrailList;
        }

        /// <summary>
        /// Hands out one person's key list per call, in dictionary enumeration order, and removes
        /// that entry. The backup copy is taken only while the backup is still empty. When the
        /// working dictionary has been drained, it is refilled from the backup so the lists can be
        /// read again. If both dictionaries are empty, the [0] index throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public ObservableCollection<PersonKeyItem> GetPersonKeyList()
        {
            // Example: after a person run for two persons, the first call copies both entries into
            // the backup and returns one list; the second returns the other; the third finds
            // personKeys empty, refills it from the backup and starts over. A Generate call that
            // set personKeys must come first, because the copy reads it.
            if (personKeysBackup.Count == 0)
                personKeysBackup = new Dictionary<int, ObservableCollection<PersonKeyItem>>(personKeys);

            // The refill copies the backup into a new dictionary, so the backup itself is never
            // drained.
            if (personKeys.Count == 0)
                personKeys = new Dictionary<int, ObservableCollection<PersonKeyItem>>(personKeysBackup);

            // Values and Keys of an unmodified Dictionary enumerate in the same order, so index 0
            // of each refers to the same entry.
            ObservableCollection<PersonKeyItem> keyItems = personKeys.Values.ToList()[0];

            // Removing the entry makes the next call move on to the next person.
            bool removed = personKeys.Remove(personKeys.Keys.ToList()[0]);

            // The collection returned is the one stored by the Generate method, not a copy.
            return keyItems;
        }

        /// <summary>
        /// Works like GetPersonKeyList over the cylinder lists: one person per call, consumed, then
        /// refilled from the backup taken on the first call.
        /// </summary>
        public ObservableCollection<PersonCylinderItem> GetPersonCylinderList()
        {
            // The backup is copied only while it is empty, which after GeneratePersonKeyListReport
            // cleared it means on the first call.
            if (personCylindersBackup.Count == 0)
                personCylindersBackup = new Dictionary<int, ObservableCollection<PersonCylinderItem>>(personCylinders);

            if (personCylinders.Count == 0)
                personCylinders = new Dictionary<int, ObservableCollection<PersonCylinderItem>>(personCylindersBackup);

            // Values and Keys are both read before the removal, so both index 0 entries belong to
            // the same person.
            ObservableCollection<PersonCylinderItem> keyItems = personCylinders.Values.ToList()[0];

            bool removed = personCylinders.Remove(personCylinders.Keys.ToList()[0]);

            return keyItems;
        }

        /// <summary>
        /// Shared by the three status change reports. It stays unchanged when they clear their
        /// selections.
        /// </summary>
        public ObservableCollection<ViewEventStatusChangeItem> GetEventStatusChangeList()
        {
            return eventStatusChangeList;
        }

        public ObservableCollection<ViewEventAccessChangeItem> GetEventAccessChangeList()
        {
            // Shared by the three access change reports.
            return eventAccessChangeList;
        }

        public ObservableCollection<FileFormatsImportIssue> GetReportIssuesList()
        {
            // Set by GenerateReportIssuesListReport.
            return reportIssuesList;
        }

        public ObservableCollection<ControllerJob> GetControllerTasksResultList()
        {
            // Set by GenerateControllerTasksResport.
            return controllerTasks;
        }

        public ObservableCollection<RevalidatedKeyNotification> GetRevalidatedKeysList()
        {
            // Set by GenerateRevalidatedKeysReport.
            return revalidatedKeys;
        }

        /// <summary>
        /// Saves an already rendered PDF. The suggested file name comes from CreateTitle. The
        /// success message depends on whether the title contains the given text. Write or dialog
        /// errors are turned into the generic error message.
        /// </summary>
        public void SaveReportAsPDF(byte[] reportBytes, string title)
        {
            try
            {
                // The suggested path is the My Documents folder joined with the CreateTitle
                // result. The user can still choose another path in the dialog.
                string MyDocuments = LocationManager.GetMyDocumentsLocation();
                // For hand-out and hand-in titles, CreateTitle loads the person and key through
                // services before the dialog opens, and any failure there lands in the catch
                // below.
                string FileName = CreateTitle(title);
                string path = FileDialogManager.SavePDFDialog(System.IO.Path.Combine(MyDocuments, FileName));

                // Example: if the user cancels and the dialog returns null or an empty path, the
                // method returns without writing a file or showing a message.
                if (string.IsNullOrEmpty(path))
                    return;

                // FileMode.Create overwrites an existing file at the chosen path.
                using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    // The whole array is written in one call. An empty array gives an empty file.
                    fs.Write(reportBytes, 0, reportBytes.Length);
                }

                if (title.Contains("166936"))
                {
                    MessageDialogManager.ShowInformation(LanguageManager["162145"]);
                }
                else
                {
                    MessageDialogManager.ShowInformation(LanguageManager["110329"]);
                }
            }
            catch (Exception)
            {
                // The exception itself is discarded, so only the generic 109683 message reaches
                // the user.
                MessageDialogManager.ShowError(LanguageManager["109683"]);
            }
        }

        /// <summary>
        /// Renders the book to PDF before asking for a path. The title in reportInfo is used
        /// unchanged as the suggested file name.
        /// </summary>
        public void SaveReportAsPDF(ReportBook report, ReportInformation reportInfo)
        {
            try
            {
                // InstanceReportSource wraps the in-memory book so ReportProcessor can render it.
                InstanceReportSource instanceReportSource = new InstanceReportSource();
                instanceReportSource.ReportDocument = report;
                // Rendering happens before the dialog opens, so it is done even if the user then
                // cancels. null passes no device settings.
                RenderingResult result = new ReportProcessor().RenderReport("PDF", instanceReportSource, null);
                string MyDocuments = LocationManager.GetMyDocumentsLocation();
                // The report title goes into the path as it is, without CreateTitle and without
                // the underscore replacement.
                string path = FileDialogManager.SavePDFDialog(System.IO.Path.Combine(MyDocuments, reportInfo.ReportTitle));

                if (string.IsNullOrEmpty(path))
                    return;

                using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    // DocumentBytes holds the rendered PDF.
                    fs.Write(result.DocumentBytes, 0, result.DocumentBytes.Length);
                }

                // This overload always shows the 110329 success text after a write.
                MessageDialogManager.ShowInformation(LanguageManager["110329"]);
            }
            catch (Exception)
            {
                MessageDialogManager.ShowError(LanguageManager["109683"]);
            }
        }

        /// <summary>
        /// For cylinder, key and person lists, the shown report is replaced by a variant whose body
        /// generator receives true as the last argument. The other reports are exported exactly as
        /// displayed. Any failure, including rendering, is reported only through the generic error
        /// message.
        /// </summary>
        public void SaveReportAsExcel(ReportBook report, string title, bool isLandscape)
        {
            try
            {
                // Same cast as in ChangeOrientation. If it fails, the catch shows only the generic
                // error.
                ReportInformation reportInfo = (ReportInformation)report.Reports[0].DataSource;

                // Example: a title containing the 102079 text makes the export use
                // GetCylinderListReport's book in place of the shown one.
                if (reportInfo.ReportTitle.Contains(LanguageManager["102079"]))
                    report = GetCylinderListReport(isLandscape);
                // Only the 102080 title without the 102078 text counts as a key list here,
                // matching the branch order in ChangeOrientation.
                if (!reportInfo.ReportTitle.Contains(LanguageManager["102078"]) && reportInfo.ReportTitle.Contains(LanguageManager["102080"]))
                    report = GetKeyListReport(isLandscape);

                // The three checks are independent, so a title that matches several texts ends up
                // with the last matching variant.
                if (reportInfo.ReportTitle.Contains(LanguageManager["102077"]))
                    report = GetPersonListReport(isLandscape);

                InstanceReportSource instanceReportSource = new InstanceReportSource();
                instanceReportSource.ReportDocument = report;
                // The Excel file is rendered before the save dialog opens, so the rendering work
                // is done even when the user then cancels.
                RenderingResult result = new ReportProcessor().RenderReport("XLSX", instanceReportSource, null);
                string MyDocuments = LocationManager.GetMyDocumentsLocation();
                // The title parameter is used as given, not passed through CreateTitle.
                string path = FileDialogManager.SaveExcelDialog(System.IO.Path.Combine(MyDocuments, title));

                // A null or empty path means the dialog was cancelled; nothing is written and no
                // message is shown.
                if (string.IsNullOrEmpty(path))
                    return;

                // An existing file at the chosen path is overwritten.
                using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    fs.Write(result.DocumentBytes, 0, result.DocumentBytes.Length);
                }

                // The success text is the same one the PDF saves use.
                MessageDialogManager.ShowInformation(LanguageManager["110329"]);
            }
            catch (Exception)
            {
                MessageDialogManager.ShowError(LanguageManager["109683"]);
            }
        }

        /// <summary>
        /// Turns a displayed title into a file name, with spaces replaced by underscores. The
        /// matching is done by localized title text and checked in this order. The first match
        /// returns a freshly time-stamped name for the current system. The 102070 branch needs
        /// selectedElectronicKey, and the hand-out and hand-in branches need handOuts or handIns
        /// from the last matching Generate call.
        /// </summary>
        private string CreateTitle(string Title)
        {
            // Example: with T the 102057 text, a Title "T S F" returns UpdateReportTitle with the
            // current system number and T, with every space turned into '_'. The time stamp is the
            // current time, not the one inside Title.
            if (Title.Contains(LanguageManager["102057"]))
            {
                return UpdateReportTitle(ProgramContext.Current.System.CurrentSystem.SystemNumber, LanguageManager["102057"]).Replace(' ', '_');
            }
            // The three overdue branches differ only in the title text they match and return.
            if (Title.Contains(LanguageManager["102058"]))
            {
                return UpdateReportTitle(ProgramContext.Current.System.CurrentSystem.SystemNumber, LanguageManager["102058"]).Replace(' ', '_');
            }
            if (Title.Contains(LanguageManager["102059"]))
            {
                return UpdateReportTitle(ProgramContext.Current.System.CurrentSystem.SystemNumber, LanguageManager["102059"]).Replace(' ', '_');
            }
            // selectedElectronicKey must be set and must have a KeyHolder, since both are read to
            // build the name.
            if (Title.Contains(LanguageManager["102070"]))
            {
                return UpdateReportTitle(ProgramContext.Current.System.CurrentSystem.SystemNumber, LanguageManager["102070"], LanguageManager["102066"] + ": " + selectedElectronicKey.Marking + ": " + new PersonUtils().GetPersonCompleteName(selectedElectronicKey.KeyHolder)).Replace(' ', '_');
            }
            // The key is looked up by the key type stored on the first hand-out. A type not listed
            // below falls through to the later checks and, in the end, to the plain title.
            if (Title.Contains(LanguageManager["102073"]))
            {
                // Only handOuts[0] is read. Further hand-outs do not affect the name, and the
                // person is looked up before the key type is checked.
                Person person = ServiceLocator.Current.GetService<IPersonsService>().GetPersonByID(handOuts[0].IDSystem, handOuts[0].IDPerson);
                // Each key type loads its key from its own service by IDSystem and IDKey.
                if (handOuts[0].KeyType == HandOutKeyType.ElectronicKey)
                {
                    ElectronicKey key = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(handOuts[0].IDSystem, handOuts[0].IDKey);
                    return UpdateReportTitle(ProgramContext.Current.System.CurrentSystem.SystemNumber, LanguageManager["102073"], LanguageManager["102066"] + ": " + key.Marking + ": " + new PersonUtils().GetPersonCompleteName(person)).Replace(' ', '_');
                }
                if (handOuts[0].KeyType == HandOutKeyType.MechanicalKey)
                {
                    MechanicalKey key = ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeyByID(handOuts[0].IDSystem, handOuts[0].IDKey);
                    // Mechanical keys and C keys use the same 102066 label as electronic keys in
                    // the file name.
                    return UpdateReportTitle(ProgramContext.Current.System.CurrentSystem.SystemNumber, LanguageManager["102073"], LanguageManager["102066"] + ": " + key.Marking + ": " + new PersonUtils().GetPersonCompleteName(person)).Replace(' ', '_');
                }
                if (handOuts[0].KeyType == HandOutKeyType.CKey)
                {
                    CKey key = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByID(handOuts[0].IDSystem, handOuts[0].IDKey);
                    return UpdateReportTitle(ProgramContext.Current.System.CurrentSystem.SystemNumber, LanguageManager["102073"], LanguageManager["102066"] + ": " + key.Marking + ": " + new PersonUtils().GetPersonCompleteName(person)).Replace(' ', '_');
                }
            }
            // Same pattern as the hand-out branch, reading every ID through handIns[0].HandOut.
            if (Title.Contains(LanguageManager["102074"]))
            {
                // handIns must hold at least one entry from the last GenerateHandInReport call.
                Person person = ServiceLocator.Current.GetService<IPersonsService>().GetPersonByID(handIns[0].HandOut.IDSystem, handIns[0].HandOut.IDPerson);
                if (handIns[0].HandOut.KeyType == HandOutKeyType.ElectronicKey)
                {
                    ElectronicKey key = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(handIns[0].HandOut.IDSystem, handIns[0].HandOut.IDKey);
                    return UpdateReportTitle(ProgramContext.Current.System.CurrentSystem.SystemNumber, LanguageManager["102074"], LanguageManager["102066"] + ": " + key.Marking + ": " + new PersonUtils().GetPersonCompleteName(person)).Replace(' ', '_');
                }
                if (handIns[0].HandOut.KeyType == HandOutKeyType.MechanicalKey)
                {
                    MechanicalKey key = ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeyByID(handIns[0].HandOut.IDSystem, handIns[0].HandOut.IDKey);
                    return UpdateReportTitle(ProgramContext.Current.System.CurrentSystem.SystemNumber, LanguageManager["102074"], LanguageManager["102066"] + ": " + key.Marking + ": " + new PersonUtils().GetPersonCompleteName(person)).Replace(' ', '_');
                }
                if (handIns[0].HandOut.KeyType == HandOutKeyType.CKey)
                {
                    CKey key = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByID(handIns[0].HandOut.IDSystem, handIns[0].HandOut.IDKey);
                    return UpdateReportTitle(ProgramContext.Current.System.CurrentSystem.SystemNumber, LanguageManager["102074"], LanguageManager["102066"] + ": " + key.Marking + ": " + new PersonUtils().GetPersonCompleteName(person)).Replace(' ', '_');
                }
            }
            // Titles matching none of the texts are used as they are, with only the spaces
            // replaced.
            return Title.Replace(' ', '_');
        }

        /// <summary>
        /// Every Generate method ends here. Any open viewer is closed first so only one document
        /// viewer exists at a time. Excel export is allowed by default. For key, cylinder and
        /// person lists it depends on the matching export user right; if the document name matches
        /// several texts, the last check wins.
        /// </summary>
        private void SetupDocumentReport(ReportBook report, ReportInformation reportInfo, bool addExportToolTip, bool addChangeOrientation, bool addExportPDF, bool addExportExcel = false)
        {
            // The old viewer is closed before the new parameter is registered and the new viewer
            // is shown.
            if (ViewManager.ExistsView(ViewName.ViewDocumentViewer))
                ViewManager.CloseView(ViewName.ViewDocumentViewer);

            // Example: a DocumentName with the 102079 text and no ExportCylinderList right gives
            // false; a to-do list name matching none of the three texts keeps true.
            bool allowExportExcel = true;

            // The checks are not exclusive, so a later matching check overrides an earlier one.
            if (report.DocumentName.Contains(LanguageManager["102080"]))
                allowExportExcel = ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.ExportKeyList, false);
            if (report.DocumentName.Contains(LanguageManager["102079"]))
                allowExportExcel = ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.ExportCylinderList, false);
            // The person check runs last, so its right wins when the name also matches the key or
            // cylinder text.
            if (report.DocumentName.Contains(LanguageManager["102077"]))
                allowExportExcel = ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.ExportPerson, false);

            // The viewer reads the document and its options from this parameter, so it has to be
            // registered before the view is shown.
            ParameterManager.AddParameter(new SetupDocumentParameter(report, reportInfo.ReportTitle, allowExportExcel, addExportToolTip, true, true, true, true, true, true, true, true, true, true, addChangeOrientation, addExportPDF, addExportExcel));

            ViewDocumentViewer vid;

            // Impersonate(IntPtr.Zero) reverts to the process identity while the viewer is opened;
            // the previous identity is restored when the using block ends.
            using (WindowsIdentity.Impersonate(IntPtr.Zero))
            {
                vid = ViewManager.ShowViewDialog<ViewDocumentViewer>(ViewName.ViewDocumentViewer);
            }
        }

        /// <summary>
        /// Builds the displayed title from the title text, the system number in the header
        /// information and the current time. Every call reads DateTime.Now, so two calls yield
        /// different titles.
        /// </summary>
        private string UpdateReportTitle(ReportInformation reportInfo, string title)
        {
            // Example: with title T, system number S and the formatted time F, the result is "T S
            // F". The 102086 pattern receives six values in this order: year, month, day, hour,
            // minute and second.
            DateTime dateTime = DateTime.Now;

            // A null SystemNumber is written as an empty string, which leaves two spaces in a row.
            return $"{title} {reportInfo.HeaderInformation.SystemNumber} {string.Format(LanguageManager["102086"], dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second)}";
        }

        private string UpdateReportTitle(ReportInformation reportInfo, string title, string subtitle)
        {
            // Same as the two-argument form with a space and the subtitle appended. An empty
            // subtitle therefore still ends the title with a space.
            DateTime dateTime = DateTime.Now;

            return $"{title} {reportInfo.HeaderInformation.SystemNumber} {string.Format(LanguageManager["102086"], dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second)} {subtitle}";
        }

        /// <summary>
        /// This variant takes the system number directly because CreateTitle has no
        /// ReportInformation at hand. An empty subtitle leaves off the trailing separator.
        /// </summary>
        private string UpdateReportTitle(string systemNumber, string title, string subtitle = "")
        {
            // The time is read once, so all six date parts come from the same moment.
            DateTime dateTime = DateTime.Now;

            // Example: subtitle "" gives "T S F" and subtitle "X" gives "T S F X". A null subtitle
            // is not equal to "", so it takes the second form and the result ends with a space.
            if (subtitle == "")
                return $"{title} {systemNumber} {string.Format(LanguageManager["102086"], dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second)}";

            return $"{title} {systemNumber} {string.Format(LanguageManager["102086"], dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second)} {subtitle}";
        }

        /// <summary>
        /// Builds the key list report used only for Excel export. The body generator receives true
        /// as the last argument instead of the false used for the displayed list. No watermark is
        /// added.
        /// </summary>
        private ReportBook GetKeyListReport(bool isLandscape)
        {
            // Mirrors GenerateKeyListReport up to the book, but returns the book instead of
            // showing it.
            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102080"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            // Orientation follows the isLandscape flag SaveReportAsExcel received.
            if (isLandscape)
                report = new LandscapeStandardListReportHeaderGenerator().Generate(report, reportInfo);
            else
                report = new StandardListReportHeaderGenerator().Generate(report, reportInfo);
            report = new KeyListReportBodyGenerator().Generate(report, reportInfo, isLandscape, true);
            if (isLandscape)
                report = new LandscapePageFooterGenerator().Generate(report);
            else
                report = new StandardListPageFooterGenerator().Generate(report);

            // The extended title is set here too, but SaveReportAsExcel names the file from its
            // own title argument.
            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102080"]);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            return reportbook;
        }

        /// <summary>
        /// Builds the cylinder list report used only for Excel export, with true passed as the body
        /// generator's last argument. No watermark is added.
        /// </summary>
        private ReportBook GetCylinderListReport(bool isLandscape)
        {
            // Mirrors GenerateCylinderListReport without the watermark, the export right check and
            // the viewer.
            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102079"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (isLandscape)
                report = new LandscapeStandardListReportHeaderGenerator().Generate(report, reportInfo);
            else
                report = new StandardListReportHeaderGenerator().Generate(report, reportInfo);
            // true is the only difference from the body call in GenerateCylinderListReport.
            report = new CylinderListReportBodyGenerator().Generate(report, reportInfo, isLandscape, true);
            if (isLandscape)
                report = new LandscapePageFooterGenerator().Generate(report);
            else
                report = new StandardListPageFooterGenerator().Generate(report);

            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102079"]);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            return reportbook;
        }

        /// <summary>
        /// Builds the person list report used only for Excel export, with true passed as the body
        /// generator's last argument. No watermark is added.
        /// </summary>
        private ReportBook GetPersonListReport(bool isLandscape)
        {
            // Mirrors GeneratePersonListReport without the watermark, the export right check and
            // the viewer.
            Report report = new Report();

            ReportInformation reportInfo = new ReportInformation();

            reportInfo.ReportTitle = LanguageManager["102077"];

            report.DataSource = reportInfo;
            report.DocumentName = reportInfo.ReportTitle;

            if (isLandscape)
                report = new LandscapeStandardListReportHeaderGenerator().Generate(report, reportInfo);
            else
                report = new StandardListReportHeaderGenerator().Generate(report, reportInfo);
            // true is the only difference from the body call in GeneratePersonListReport.
            report = new PersonListReportBodyGenerator().Generate(report, reportInfo, isLandscape, true);
            if (isLandscape)
                report = new LandscapePageFooterGenerator().Generate(report);
            else
                report = new StandardListPageFooterGenerator().Generate(report);

            reportInfo.ReportTitle = UpdateReportTitle(reportInfo, LanguageManager["102077"]);

            ReportBook reportbook = new ReportBook();
            reportbook.Reports.Add(report);

            return reportbook;
        }

        /// <summary>
        /// Adds a grey diagonal watermark at 30% opacity in front of the page content. The font
        /// size depends on the UI language and defaults to 40 pt for any language not listed.
        /// </summary>
        private void AddWatermark(Report report)
        {
            // A new watermark object per call. Each call adds one more entry to the report's
            // watermark list.
            TextWatermark watermark = new TextWatermark();
            watermark.Color = System.Drawing.Color.Gray;
            watermark.Font.Bold = true;
            watermark.Font.Italic = false;
            watermark.Font.Name = "WatermarkFont";
            // 40 pt is set first, so it stays for any IDLanguage that none of the checks below
            // matches.
            watermark.Font.Size = Unit.Point(40d);

            // Example: IDLanguage "Language1" ends at 28 pt, and an unlisted ID stays at 40 pt.
            // The IDs compared are distinct, so at most one of these ifs applies.
            if (LanguageManager.IDLanguage == "Language1")
                watermark.Font.Size = Unit.Point(28d);
            if (LanguageManager.IDLanguage == "Language2")
                watermark.Font.Size = Unit.Point(32d);
            if (LanguageManager.IDLanguage == "Language3")
                watermark.Font.Size = Unit.Point(35d);
            if (LanguageManager.IDLanguage == "Language4")
                watermark.Font.Size = Unit.Point(40d);

            watermark.Font.Strikeout = false;
            watermark.Font.Underline = false;
            watermark.Orientation = WatermarkOrientation.Diagonal;
            // Front places the watermark over the page content rather than behind it.
            watermark.Position = WatermarkPosition.Front;
            // Both flags are set so that the first and last pages are not left without the
            // watermark.
            watermark.PrintOnFirstPage = true;
            watermark.PrintOnLastPage = true;
            // The text is a localized lookup, so it follows the UI language just as the font size
            // does.
            watermark.Text = LanguageManager["WatermarkText"];
            watermark.Opacity = 0.3;

            // The watermark belongs to the page settings, so it appears on every page.
            report.PageSettings.Watermarks.Add(watermark);
        }
    }
}
