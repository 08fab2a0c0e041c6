/*
 * Gathers the data a report needs into observable collections, one per report section, each
 * exposed by a read-only property. On the first read of a property its backing field is still
 * null, so the getter calls a matching private Load method. That method fetches source rows from
 * the report manager or from a service resolved through the service locator, turns each row into a
 * report item and stores the result; later reads return that same collection. Enums and counts
 * become display strings while loading, and several sources are filtered by person status or
 * limited to the current system's ID. The lockchart sections read the four bound properties, so
 * those must be set before the sections are first read.
 */
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.Lists.OverdueKeyNotificationList;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Reports.DataModel.AuditTrail;
using ElvoTor.Managers.Reports.DataModel.CylinderAccess;
using ElvoTor.Managers.Reports.DataModel.Header;
using ElvoTor.Managers.Reports.DataModel.Jobs;
using ElvoTor.Managers.Reports.DataModel.Keys;
using ElvoTor.Managers.Reports.DataModel.Lockchart;
using ElvoTor.Managers.Reports.DataModel.OverdueItems;
using ElvoTor.Managers.Reports.DataModel.Persons;
using ElvoTor.Managers.Reports.DataModel.Users;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Parameters.Reports;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.AuditTrail;
using ElvoTor.UIModel.CylinderAccesses;
using ElvoTor.UIModel.Cylinders;
using ElvoTor.UIModel.Events;
using ElvoTor.UIModel.KeyPersonAccesses;
using ElvoTor.UIModel.PersonKeyCylinder;
using ElvoTor.Utils.DateAndTimes;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ValueConverters.Cylinders;
using ElvoTor.Conversions;
using ElvoTor.Managers.Languages.Interfaces;

namespace ElvoTor.Managers.Reports.DataModel
{
    /// <summary>
    /// Holds per-report state: the title, the lockchart bounds and the cached section collections.
    /// Nothing here clears a cached collection, so each section reflects its source as it was when
    /// the section was first read, for the whole life of the instance.
    /// </summary>
    public class ReportInformation
    {
        #region Variables Privadas

        /// <summary>
        /// Created on first read with its default constructor; nothing in this class fills it from
        /// a service.
        /// </summary>
        private ReportHeaderInformation _headerInformation;

        /// <summary>
        /// Overdue sections. Each field stays null until its property is first read, and the
        /// getters use that null to tell a loaded section from one not yet loaded.
        /// </summary>
        private ObservableCollection<OverdueEmployeeReportItem> _overdueEmployees;
        private ObservableCollection<OverdueVisitorReportItem> _overdueVisitors;
        private ObservableCollection<OverdueKeyReportItem> _overdueKeys;
        private ObservableCollection<BackupRemindersReportItem> _backupReminders;

        /// <summary>
        /// Job-related sections, each filled from a list the report manager returns.
        /// </summary>
        private ObservableCollection<TodoListReportItem> _todoList;
        private ObservableCollection<ReceiveJobsResultListReportItem> _receiveJobsResultList;
        private ObservableCollection<ReceiveControllerTasksResultListReportItem> _receiveControllerTasksResultList;

        /// <summary>
        /// Access, audit trail, lockchart, event and master-data sections, all built on demand by
        /// the same null-means-not-loaded rule.
        /// </summary>
        private ObservableCollection<RevalidatedKeysReportItem> _revalidatedKeysList;
        private ObservableCollection<CylinderKeyAccessReportItem> _cylinderAccessKeyList;
        private ObservableCollection<KeyCylinderAccessReportItem> _keyAccessCylinderList;
        private ObservableCollection<CylinderAuditTrailReportItem> _cylinderAuditTrailList;
        private ObservableCollection<KeyAuditTrailReportItem> _electronicKeyAuditTrailList;
        private ObservableCollection<PersonKeyReportItem> _personKeyList;
        private ObservableCollection<PersonCylinderReportItem> _personCylinderList;
        private ObservableCollection<LockchartKeyReportItem> _lockchartKeys;
        private ObservableCollection<LockchartCylinderReportItem> _lockchartCylinders;
        private ObservableCollection<UserReportItem> _userList;
        private ObservableCollection<PersonReportItem> _personList;
        private ObservableCollection<CKeyReportItem> _cKeyList;
        private ObservableCollection<CylinderReportItem> _cylinderList;
        private ObservableCollection<KeyReportItem> _keyList;
        private ObservableCollection<ViewEventStatusChangeItem> _eventStatusChangeList;
        private ObservableCollection<ViewEventAccessChangeItem> _eventAccessChangeList;

        private ObservableCollection<FileFormatsImportIssue> _importExportIssues;

        /// <summary>
        /// Filled lazily through the ReportManager property and read by the getters whose sections
        /// come from the report manager.
        /// </summary>
        private IReportManager _reportManager;

        private ILanguageManager _languageManager;

        /// <summary>
        /// Looks up the report manager in the service locator on first use and keeps it, so an
        /// instance does that lookup once however many sections it loads.
        /// </summary>
        private IReportManager ReportManager
        {
            get
            {
                if (_reportManager == null)
                {
                    _reportManager = ServiceLocator.Current.GetService<IReportManager>();
                }

                return _reportManager;
            }
        }

        /// <summary>
        /// Same look-up-once-and-keep pattern as ReportManager, for the language manager.
        /// </summary>
        private ILanguageManager LanguageManager
        {
            get
            {
                if (_languageManager == null)
                {
                    _languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }

                return _languageManager;
            }
        }

        /// <summary>
        /// Report title; the constructor sets it to an empty string, so it reads as empty rather
        /// than null until it is assigned.
        /// </summary>
        private string _reportTitle;
        /// <summary>
        /// The four lockchart bounds are 1-based and inclusive. The user's Flipped setting decides
        /// which pair selects keys and which selects cylinders; see LoadLockchartKeys and
        /// LoadLockchartCylinders.
        /// </summary>
        private int _firstHorizontal;
        private int _firstVertical;
        private int _lastHorizontal;
        private int _lastVertical;

        #endregion

        #region Constructores

        /// <summary>
        /// Sets only the title; every section is left unloaded until its property is first read.
        /// </summary>
        public ReportInformation()
        {
            this.ReportTitle = "";
        }
        #endregion

        #region Propiedades

        //Propiedades Generales
        public string ReportTitle
        {
            get { return _reportTitle; }
            set { _reportTitle = value; }
        }

        //Propiedades para establecer los límites de la Lockchart
        public int FirstHorizontal
        {
            // Stored with no validation. The Load methods start their loops at FirstHorizontal -
            // 1, so a value below 1 gives a negative start index and the indexer throws.
            get
            {
                return _firstHorizontal;
            }

            set
            {
                _firstHorizontal = value;
            }
        }

        public int FirstVertical
        {
            get
            {
                return _firstVertical;
            }

            set
            {
                _firstVertical = value;
            }
        }

        /// <summary>
        /// Used as the loop's exclusive limit, which makes it the inclusive 1-based last position;
        /// it must not exceed the item count of the list it indexes.
        /// </summary>
        public int LastHorizontal
        {
            get
            {
                return _lastHorizontal;
            }

            set
            {
                _lastHorizontal = value;
            }
        }

        public int LastVertical
        {
            get
            {
                return _lastVertical;
            }

            set
            {
                _lastVertical = value;
            }
        }
        #endregion

        #region Property Getters

        public ReportHeaderInformation HeaderInformation
        {
            get
            {
                // Only created, never loaded: this class has no source to fill the header from.
                if (_headerInformation == null)
                {
                    _headerInformation = new ReportHeaderInformation();
                }

                return _headerInformation;
            }
        }

        public ObservableCollection<OverdueEmployeeReportItem> OverdueEmployees
        {
            get
            {
                // Loads once on first read. An empty result is still a non-null collection, so an
                // empty section is not fetched again on later reads.
                if (_overdueEmployees == null)
                {
                    LoadOverdueEmployees();
                }

                return _overdueEmployees;
            }
        }

        public ObservableCollection<OverdueKeyReportItem> OverdueKeys
        {
            get
            {
                if (_overdueKeys == null)
                {
                    LoadOverdueKeys();
                }

                return _overdueKeys;
            }
        }

        public ObservableCollection<OverdueVisitorReportItem> OverdueVisitors
        {
            get
            {
                if (_overdueVisitors == null)
                {
                    LoadOverdueVisitors();
                }

                return _overdueVisitors;
            }
        }

        public ObservableCollection<BackupRemindersReportItem> BackupReminders
        {
            get
            {
                if (_backupReminders == null)
                {
                    LoadBackupReminders();
                }

                return _backupReminders;
            }
        }

        public ObservableCollection<TodoListReportItem> TodoList
        {
            get
            {
                if (_todoList == null)
                {
                    // The report manager supplies the raw to-do entries, and LoadTodoList sorts
                    // and converts them; the fetch happens only on this first read.
                    LoadTodoList(ReportManager.GetTodoList());
                }

                return _todoList;
            }
        }

        public ObservableCollection<ReceiveJobsResultListReportItem> ReceiveJobsResultList
        {
            get
            {
                if (_receiveJobsResultList == null)
                {
                    // The raw job results come from the report manager and are sorted and
                    // converted in LoadReceiveJobsResultList.
                    LoadReceiveJobsResultList(ReportManager.GetReceiveJobsResultList());
                }

                return _receiveJobsResultList;
            }
        }

        public ObservableCollection<ReceiveControllerTasksResultListReportItem> ReceiveControllerTasksResultList
        {
            get
            {
                if (_receiveControllerTasksResultList == null)
                {
                    LoadReceiveControllerTasksResultList(ReportManager.GetControllerTasksResultList());
                }

                return _receiveControllerTasksResultList;
            }
        }

        public ObservableCollection<RevalidatedKeysReportItem> RevalidatedKeysList
        {
            get
            {
                if (_revalidatedKeysList == null)
                {
                    LoadRevalidatedKeysList(ReportManager.GetRevalidatedKeysList());
                }

                return _revalidatedKeysList;
            }
        }

        public ObservableCollection<CylinderKeyAccessReportItem> CylinderAccessKeyList
        {
            get
            {
                if (_cylinderAccessKeyList == null)
                {
                    LoadCylinderAccessKeyList(ReportManager.GetCylinderAccessKeyList());
                }

                return _cylinderAccessKeyList;
            }
        }

        public ObservableCollection<KeyCylinderAccessReportItem> KeyAccessCylinderList
        {
            get
            {
                if (_keyAccessCylinderList == null)
                {
                    LoadKeyAccessCylinderList(ReportManager.GetKeyAccessCylinderList());
                }

                return _keyAccessCylinderList;
            }
        }

        public ObservableCollection<CylinderAuditTrailReportItem> CylinderAuditTrailList
        {
            get
            {
                if (_cylinderAuditTrailList == null)
                {
                    LoadCylinderAuditTrailList(ReportManager.GetCylinderAuditTrailList());
                }

                return _cylinderAuditTrailList;
            }
        }

        public ObservableCollection<KeyAuditTrailReportItem> ElectronicKeyAuditTrailList
        {
            get
            {
                if (_electronicKeyAuditTrailList == null)
                {
                    LoadElectronicKeyAuditTrailList(ReportManager.GetElectronicKeyAuditTrailList());
                }

                return _electronicKeyAuditTrailList;
            }
        }

        public ObservableCollection<PersonKeyReportItem> PersonKeyList
        {
            get
            {
                if (_personKeyList == null)
                {
                    LoadPersonKeyList(ReportManager.GetPersonKeyList());
                }

                return _personKeyList;
            }
        }

        public ObservableCollection<PersonCylinderReportItem> PersonCylinderList
        {
            get
            {
                if (_personCylinderList == null)
                {
                    LoadPersonCylinderList(ReportManager.GetPersonCylinderList());
                }

                return _personCylinderList;
            }
        }

        public ObservableCollection<LockchartKeyReportItem> LockchartKeys
        {
            get
            {
                if (_lockchartKeys == null)
                {
                    // Loads with the bounds set at this moment; changing the bounds after this
                    // first read does not change the cached collection.
                    LoadLockchartKeys();
                }

                return _lockchartKeys;
            }
        }

        public ObservableCollection<LockchartCylinderReportItem> LockchartCylinders
        {
            get
            {
                if (_lockchartCylinders == null)
                {
                    // Cylinder columns also follow the bounds set at first read, and the Flipped
                    // setting is read separately for this section.
                    LoadLockchartCylinders();
                }

                return _lockchartCylinders;
            }
        }

        public ObservableCollection<UserReportItem> UserList
        {
            get
            {
                if (_userList == null)
                {
                    LoadUserList();
                }

                return _userList;
            }
        }

        public ObservableCollection<PersonReportItem> PersonList
        {
            get
            {
                if (_personList == null)
                {
                    // LoadPersonList reads the show-all setting now, so the filter applied is the
                    // one in force at first read.
                    LoadPersonList();
                }

                return _personList;
            }
        }

        public ObservableCollection<CKeyReportItem> CKeyList
        {
            get
            {
                if (_cKeyList == null)
                {
                    LoadCKeyList();
                }

                return _cKeyList;
            }
        }

        public ObservableCollection<CylinderReportItem> CylinderList
        {
            get
            {
                if (_cylinderList == null)
                {
                    LoadCylinderList();
                }

                return _cylinderList;
            }
        }

        public ObservableCollection<KeyReportItem> KeyList
        {
            get
            {
                if (_keyList == null)
                {
                    LoadKeyList();
                }

                return _keyList;
            }
        }

        public ObservableCollection<ViewEventStatusChangeItem> EventStatusChangeList
        {
            get
            {
                if (_eventStatusChangeList == null)
                {
                    // Event rows from the report manager are kept as they are, with no conversion.
                    LoadEventStatusChangeList(ReportManager.GetEventStatusChangeList());
                }

                return _eventStatusChangeList;
            }
        }

        public ObservableCollection<ViewEventAccessChangeItem> EventAccessChangeList
        {
            get
            {
                if (_eventAccessChangeList == null)
                {
                    LoadEventAccessChangeList(ReportManager.GetEventAccessChangeList());
                }

                return _eventAccessChangeList;
            }
        }

        public ObservableCollection<FileFormatsImportIssue> ImportExportIssues
        {
            get
            {
                if (_importExportIssues == null)
                {
                    // Import and export issues come from the report manager's issues list, with no
                    // conversion.
                    LoadImportExportIssues(ReportManager.GetReportIssuesList());
                }

                return _importExportIssues;
            }
        }
        #endregion


        #region Métodos Privados
        /// <summary>
        /// Builds the overdue employee section for the current system from the notifications
        /// service. It leaves out employees whose status is Inactive and keeps any other status.
        /// </summary>
        private void LoadOverdueEmployees()
        {
            _overdueEmployees = new ObservableCollection<OverdueEmployeeReportItem>();

            IOverdueEmployeesNotificationsService service =
                            ServiceLocator.Current.GetService<IOverdueEmployeesNotificationsService>();

            // The service is asked with the current system's ID, so only that system's
            // notifications are listed.
            foreach (OverdueEmployeeNotification notification in service.GetOverdueEmployeesNotifications(ProgramContext.Current.System.CurrentSystem.ID))
            {
                if (notification.Employee.Status != PersonStatus.Inactive)
                {
                    //Se añade el empleado con retraso a la lista de Empleados
                    _overdueEmployees.Add(new OverdueEmployeeReportItem(notification.Employee));

                }

            }

        }

        /// <summary>
        /// Same shape as LoadOverdueEmployees, for visitors: current system only, with Inactive
        /// visitors left out.
        /// </summary>
        private void LoadOverdueVisitors()
        {
            _overdueVisitors = new ObservableCollection<OverdueVisitorReportItem>();

            IOverdueVisitorsNotificationsService service =
                            ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsService>();

            foreach (OverdueVisitorNotification notification in service.GetOverdueVisitorsNotifications(ProgramContext.Current.System.CurrentSystem.ID))
            {
                if (notification.Visitor.Status != PersonStatus.Inactive)
                {
                    //Se añade el visitante con retraso a la lista de Visitantes
                    _overdueVisitors.Add(new OverdueVisitorReportItem(notification.Visitor));

                }

            }

        }

        /// <summary>
        /// Unlike the employee and visitor sections, overdue keys are not filtered: every adapter
        /// the service returns for the current system becomes a row.
        /// </summary>
        private void LoadOverdueKeys()
        {
            _overdueKeys = new ObservableCollection<OverdueKeyReportItem>();

            IOverdueKeysNotificationsService service =
                            ServiceLocator.Current.GetService<IOverdueKeysNotificationsService>();

            foreach (OverdueKeyNotificationListAdapter notification in service.GetOverdueKeysNotificationListAdaptersBySystem(ProgramContext.Current.System.CurrentSystem.ID))
            {
                //Se añade la llave con retraso a la lista de Llaves
                _overdueKeys.Add(new OverdueKeyReportItem(notification));
            }

        }

        /// <summary>
        /// Backup reminders are not limited by system ID; every notification the service returns is
        /// listed.
        /// </summary>
        private void LoadBackupReminders()
        {
            _backupReminders = new ObservableCollection<BackupRemindersReportItem>();

            IBackupReminderNotificationsService service =
                            ServiceLocator.Current.GetService<IBackupReminderNotificationsService>();

            foreach (BackupReminderNotification notification in service.GetBackupReminderNotifications())
            {
                _backupReminders.Add(new BackupRemindersReportItem(notification));
            }
        }

        /// <summary>
        /// Turns to-do cylinder entries into rows carrying marking, alternate marking, both names
        /// and the access side as text.
        /// </summary>
        private void LoadTodoList(ObservableCollection<ToDoListCylinderInformationItem> items)
        {
            _todoList = new ObservableCollection<TodoListReportItem>();

            // Rows are ordered by the cylinder's Position. OrderBy is a stable sort, so positions
            // 3, 1, 3 come out as 1, 3, 3, with the two 3s kept in the order the report manager
            // gave them.
            foreach (ToDoListCylinderInformationItem item in items.OrderBy(key => key.Cylinder.Position).ToList())
            {
                TodoListReportItem reportItem = new TodoListReportItem();

                reportItem.CylinderMarking = item.Cylinder.Marking;
                reportItem.CylinderAltMarking = item.Cylinder.AltMarking;
                reportItem.CylinderName = item.Cylinder.Name;
                reportItem.CylinderSecondName = item.Cylinder.SecondName;
                // The side becomes display text through LockchartConversions, not through
                // CylinderConversions as in the access and person lists.
                reportItem.CylinderSide = LockchartConversions.LockchartAccessSideToString(item.CylinderSide);

                _todoList.Add(reportItem);
            }
        }

        /// <summary>
        /// Builds job-receive result rows in the same Position order as the to-do list, adding the
        /// job result as text and two counts.
        /// </summary>
        private void LoadReceiveJobsResultList(ObservableCollection<ReceiveJobsListCylinderInformationItem> items)
        {
            _receiveJobsResultList = new ObservableCollection<ReceiveJobsResultListReportItem>();

            foreach (ReceiveJobsListCylinderInformationItem item in items.OrderBy(key => key.Cylinder.Position).ToList())
            {
                ReceiveJobsResultListReportItem reportItem = new ReceiveJobsResultListReportItem();

                reportItem.CylinderMarking = item.Cylinder.Marking;
                reportItem.CylinderAltMarking = item.Cylinder.AltMarking;
                reportItem.CylinderName = item.Cylinder.Name;
                reportItem.CylinderSecondName = item.Cylinder.SecondName;
                reportItem.CylinderSide = LockchartConversions.LockchartAccessSideToString(item.CylinderSide);

                // The job result enum becomes display text through JobConversions.
                reportItem.Result = JobConversions.JobResultToString(item.JobResult);

                // A zero count shows as a blank cell: JobQty 0 gives an empty string and JobQty 12
                // gives "12". The test compares the text form of the count with "0".
                string value = item.JobQty.ToString();
                if (value.Equals("0"))
                {
                    value = "";
                }
                reportItem.JobQty = value;

                // NotCompleted follows the same zero-to-blank rule, so a row with NotCompleted 0
                // shows an empty cell instead of 0.
                value = item.NotCompleted.ToString();
                if (value.Equals("0"))
                {
                    value = "";
                }
                reportItem.NotCompleted = value;

                _receiveJobsResultList.Add(reportItem);
            }
        }

        /// <summary>
        /// Controller task results keep the order the report manager gave them; each ControllerJob
        /// is passed as it is to the report item's constructor.
        /// </summary>
        private void LoadReceiveControllerTasksResultList(ObservableCollection<ControllerJob> items)
        {
            _receiveControllerTasksResultList = new ObservableCollection<ReceiveControllerTasksResultListReportItem>();

            foreach (ControllerJob item in items)
            {
                _receiveControllerTasksResultList.Add(new ReceiveControllerTasksResultListReportItem(item));
            }
        }

        /// <summary>
        /// Revalidated key notifications keep the order they were received in, and each one is
        /// passed to the report item's constructor.
        /// </summary>
        private void LoadRevalidatedKeysList(ObservableCollection<RevalidatedKeyNotification> items)
        {
            _revalidatedKeysList = new ObservableCollection<RevalidatedKeysReportItem>();

            foreach (RevalidatedKeyNotification item in items)
            {
                _revalidatedKeysList.Add(new RevalidatedKeysReportItem(item));
            }
        }

        /// <summary>
        /// Builds the rows for the keys that have access to a cylinder, copying holder, mark and
        /// name and turning side and status into text.
        /// </summary>
        private void LoadCylinderAccessKeyList(ObservableCollection<KeyPersonAccessItem> items)
        {
            _cylinderAccessKeyList = new ObservableCollection<CylinderKeyAccessReportItem>();

            foreach (KeyPersonAccessItem item in items)
            {
                CylinderKeyAccessReportItem reportItem = new CylinderKeyAccessReportItem();

                reportItem.KeyHolderName = item.KeyHolderName;
                reportItem.KeyMark = item.KeyMark;
                reportItem.KeyName = item.KeyName;
                // The side goes through CylinderConversions while the status goes through
                // KeyConversions, because the status shown is the key's.
                reportItem.Side = CylinderConversions.CylinderSideToString(item.Side);
                reportItem.Status = KeyConversions.KeyStatusToString(item.Status);

                _cylinderAccessKeyList.Add(reportItem);

            }
        }

        /// <summary>
        /// Builds the rows for the cylinders a key can open, turning cylinder side and status into
        /// text.
        /// </summary>
        private void LoadKeyAccessCylinderList(ObservableCollection<CylinderAccessItem> items)
        {
            _keyAccessCylinderList = new ObservableCollection<KeyCylinderAccessReportItem>();

            foreach (CylinderAccessItem item in items)
            {
                KeyCylinderAccessReportItem reportItem = new KeyCylinderAccessReportItem();

                reportItem.AltMarking = item.AltMarking;
                reportItem.Marking = item.Marking;
                reportItem.Name = item.Name;
                reportItem.Side = CylinderConversions.CylinderSideToString(item.Side);
                reportItem.Status = CylinderConversions.CylinderStatusToString(item.Status);

                // The type column joins two outputs of the same converter on item.Type. It is
                // called once with each string table entry as the converter parameter, each call
                // with a new converter instance, and each result is cast to string.
                reportItem.Type = (string)new CylinderListTypeTypeToOneLetterStringConverter().Convert(item.Type, null, StringTable.Get(1235), null) +
                    (string)new CylinderListTypeTypeToOneLetterStringConverter().Convert(item.Type, null, StringTable.Get(1249), null);

                _keyAccessCylinderList.Add(reportItem);
            }
        }

        /// <summary>
        /// Flattens cylinder audit trail entries into rows that hold only ready-to-print values.
        /// </summary>
        private void LoadCylinderAuditTrailList(ObservableCollection<ViewAuditTrailCylinderItem> items)
        {
            _cylinderAuditTrailList = new ObservableCollection<CylinderAuditTrailReportItem>();

            foreach (ViewAuditTrailCylinderItem item in items)
            {
                CylinderAuditTrailReportItem reportItem = new CylinderAuditTrailReportItem();

                reportItem.ElementType = item.ElementType;
                // Command and result are turned into text with ToString here, whereas the key
                // audit trail assigns them directly.
                reportItem.ClearCommand = item.Command.ToString();
                reportItem.CommandResult = item.CommandResult.ToString();
                // The date and short time are printed through a DateAndTimeUtils instance, a new
                // one for each row.
                reportItem.Date = new DateAndTimeUtils().PrintDateAndShortTime(item.DateTime);
                reportItem.KeyHolderCompleteName = item.KeyHolderCompleteName;
                reportItem.ElementName = item.ElementName;
                reportItem.ElementMarking = item.ElementMarking;


                _cylinderAuditTrailList.Add(reportItem);

            }
        }

        /// <summary>
        /// Same flattening for electronic key audit trail entries, which also carry the element's
        /// alternate marking.
        /// </summary>
        private void LoadElectronicKeyAuditTrailList(ObservableCollection<ViewAuditTrailKeyItem> items)
        {
            _electronicKeyAuditTrailList = new ObservableCollection<KeyAuditTrailReportItem>();

            foreach (ViewAuditTrailKeyItem item in items)
            {
                KeyAuditTrailReportItem reportItem = new KeyAuditTrailReportItem();

                reportItem.ElementType = item.ElementType;
                reportItem.ClearCommand = item.Command;
                reportItem.CommandResult = item.CommandResult;
                reportItem.KeyHolderCompleteName = item.KeyHolderCompleteName;
                reportItem.Date = new DateAndTimeUtils().PrintDateAndShortTime(item.DateTime);
                reportItem.ElementName = item.ElementName;
                reportItem.ElementMarking = item.ElementMarking;
                reportItem.ElementAltMarking = item.ElementAltMarking;


                _electronicKeyAuditTrailList.Add(reportItem);
            }
        }

        /// <summary>
        /// Person key rows. The key list type becomes text through KeyConversions, and markings and
        /// name are copied.
        /// </summary>
        private void LoadPersonKeyList(ObservableCollection<PersonKeyItem> items)
        {
            _personKeyList = new ObservableCollection<PersonKeyReportItem>();

            foreach (PersonKeyItem item in items)
            {
                PersonKeyReportItem reportItem = new PersonKeyReportItem();

                reportItem.KeyAltMarking = item.KeyAltMarking;
                reportItem.KeyMarking = item.KeyMarking;
                reportItem.KeyName = item.KeyName;
                reportItem.KeyType = KeyConversions.KeyListTypeToString(item.ItemType);


                _personKeyList.Add(reportItem);
            }
        }

        /// <summary>
        /// Person cylinder rows. Side and status go through CylinderConversions, while the cylinder
        /// type is copied as given.
        /// </summary>
        private void LoadPersonCylinderList(ObservableCollection<PersonCylinderItem> items)
        {
            _personCylinderList = new ObservableCollection<PersonCylinderReportItem>();

            foreach (PersonCylinderItem item in items)
            {
                PersonCylinderReportItem reportItem = new PersonCylinderReportItem();

                reportItem.CylinderMarking = item.CylinderMarking;
                reportItem.CylinderAltMarking = item.CylinderAltMarking;
                reportItem.CylinderType = item.CylinderType;
                reportItem.CylinderName = item.CylinderName;
                reportItem.CylinderSecondName = item.CylinderSecondName;
                reportItem.CylinderSide = CylinderConversions.CylinderSideToString(item.CylinderSide);
                reportItem.CylinderStatus = CylinderConversions.CylinderStatusToString(item.CylinderStatus);


                _personCylinderList.Add(reportItem);

            }
        }

        /// <summary>
        /// Takes a contiguous slice of the report key list as lockchart rows. With FirstVertical 3
        /// and LastVertical 5 the loop reads indices 2, 3 and 4, giving three keys.
        /// </summary>
        private void LoadLockchartKeys()
        {
            _lockchartKeys = new ObservableCollection<LockchartKeyReportItem>();
            // The full key list is fetched and only the slice inside the bounds is kept, so the
            // bounds must lie within 1 to items.Count or the indexer throws
            // ArgumentOutOfRangeException.
            ObservableCollection<KeyListItemAdapter> items = ServiceLocator.Current.GetService<IKeyListLockchartService>().GetKeyListForReport();

            // When the user's lockchart is flipped, the horizontal bounds select the keys;
            // otherwise the vertical bounds do.
            if (ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lockchart.Flipped)
            {
                for (int index = FirstHorizontal - 1; index < LastHorizontal; index++)
                {
                    _lockchartKeys.Add(new LockchartKeyReportItem(items[index]));
                }
            }
            else
            {
                // If the last bound is lower than the first, the loop body never runs and the
                // section stays empty.
                for (int index = FirstVertical - 1; index < LastVertical; index++)
                {
                    _lockchartKeys.Add(new LockchartKeyReportItem(items[index]));
                }
            }
        }

        /// <summary>
        /// Mirror of LoadLockchartKeys for cylinders with the axes swapped: vertical bounds when
        /// flipped, horizontal otherwise. Keys and cylinders therefore always take opposite bound
        /// pairs.
        /// </summary>
        private void LoadLockchartCylinders()
        {
            _lockchartCylinders = new ObservableCollection<LockchartCylinderReportItem>();
            ObservableCollection<CylinderListItemAdapter> items = ServiceLocator.Current.GetService<ICylinderListLockchartService>().GetCylinderListForReport();

            // Flipped is read from the user configuration when this section loads; each lockchart
            // section reads it on its own first access.
            if (ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lockchart.Flipped)
            {
                for (int index = FirstVertical - 1; index < LastVertical; index++)
                {
                    _lockchartCylinders.Add(new LockchartCylinderReportItem(items[index]));
                }
            }
            else
            {
                for (int index = FirstHorizontal - 1; index < LastHorizontal; index++)
                {
                    _lockchartCylinders.Add(new LockchartCylinderReportItem(items[index]));
                }
            }


        }

        /// <summary>
        /// Lists every user of the current system, with no status filter.
        /// </summary>
        private void LoadUserList()
        {
            _userList = new ObservableCollection<UserReportItem>();

            IUsersService service =
                            ServiceLocator.Current.GetService<IUsersService>();

            foreach (User user in service.GetUsersBySystem(ProgramContext.Current.System.CurrentSystem.ID))
            {
                _userList.Add(new UserReportItem(user));
            }
        }

        /// <summary>
        /// Builds the person section from the persons service's report filter, then applies the
        /// show-all setup parameter.
        /// </summary>
        private void LoadPersonList()
        {
            _personList = new ObservableCollection<PersonReportItem>();

            IPersonsService service =
                            ServiceLocator.Current.GetService<IPersonsService>();

            ObservableCollection<Person> persons = service.GetPersonFilterForReport();

            // The show-all parameter is taken from the parameter manager and handed back to it
            // through AddParameter before it is used.
            SetupReportShowAllParameter showAllParameter = ServiceLocator.Current.GetService<IParameterManager>().GetParameter<SetupReportShowAllParameter>();
            ServiceLocator.Current.GetService<IParameterManager>().AddParameter(showAllParameter);

            foreach (Person person in persons)
            {
                // With ShowAll set, every person is listed; otherwise only those whose status is
                // exactly Active. This differs from the overdue sections, which leave out only
                // Inactive.
                if (showAllParameter.ShowAll)
                {
                    //Se añade la Persona independientemente de su estado
                    _personList.Add(new PersonReportItem(person));
                }
                else
                {
                    //Se añade la Persona si está activa
                    if (person.Status == PersonStatus.Active)
                    {
                        _personList.Add(new PersonReportItem(person));
                    }
                }
            }
        }

        /// <summary>
        /// Lists every CKey of the current system, each passed to the report item's constructor.
        /// </summary>
        private void LoadCKeyList()
        {
            _cKeyList = new ObservableCollection<CKeyReportItem>();

            ICKeysService service =
                            ServiceLocator.Current.GetService<ICKeysService>();

            foreach (CKey cKey in service.GetCKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID))
            {
                _cKeyList.Add(new CKeyReportItem(cKey));
            }
        }

        /// <summary>
        /// Cylinder rows come from the cylinder list service's report filter rather than from a
        /// query by system ID.
        /// </summary>
        private void LoadCylinderList()
        {
            _cylinderList = new ObservableCollection<CylinderReportItem>();

            ICylinderListService service =
                            ServiceLocator.Current.GetService<ICylinderListService>();

            foreach (CylinderListItemAdapter cylinder in service.GetCylinderListFilterForReport())
            {
                _cylinderList.Add(new CylinderReportItem(cylinder));
            }
        }

        /// <summary>
        /// Key rows come from the key list service's report filter, each adapter passed to the
        /// report item's constructor.
        /// </summary>
        private void LoadKeyList()
        {
            _keyList = new ObservableCollection<KeyReportItem>();

            IKeyListService service =
                            ServiceLocator.Current.GetService<IKeyListService>();

            foreach (KeyListItemAdapter key in service.GetKeyListFilterForReport())
            {
                _keyList.Add(new KeyReportItem(key));
            }
        }

        /// <summary>
        /// Adds each event row as received to a new collection, so the section's membership does
        /// not depend on the report manager's collection.
        /// </summary>
        private void LoadEventStatusChangeList(ObservableCollection<ViewEventStatusChangeItem> items)
        {
            _eventStatusChangeList = new ObservableCollection<ViewEventStatusChangeItem>();

            foreach (ViewEventStatusChangeItem item in items)
            {
                _eventStatusChangeList.Add(item);
            }
        }

        /// <summary>
        /// Same as LoadEventStatusChangeList, for access change events.
        /// </summary>
        private void LoadEventAccessChangeList(ObservableCollection<ViewEventAccessChangeItem> items)
        {
            _eventAccessChangeList = new ObservableCollection<ViewEventAccessChangeItem>();

            foreach (ViewEventAccessChangeItem item in items)
            {
                _eventAccessChangeList.Add(item);
            }
        }

        /// <summary>
        /// Same pass-through as the event lists, for import and export issues.
        /// </summary>
        private void LoadImportExportIssues(ObservableCollection<FileFormatsImportIssue> items)
        {
            _importExportIssues = new ObservableCollection<FileFormatsImportIssue>();

            foreach (FileFormatsImportIssue item in items)
            {
                _importExportIssues.Add(item);
            }
        }
        #endregion

    }

}
