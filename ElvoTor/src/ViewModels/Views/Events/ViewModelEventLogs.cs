using ElvoTor.Context;
using ElvoTor.Conversions;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Events;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Parameters.Events;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Events;
using ElvoTor.Types.Keys;
using ElvoTor.UIModel.Events;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Events
{
    /// <summary>
    /// Event log of the element given in a ShowEventLogsParameter: a cylinder, an electronic key or
    /// a mechanical key. Shows its import or creation event, its status changes and its access
    /// changes, and prints the two lists.
    /// </summary>
    public class ViewModelEventLogs : ViewModelBase
    {
        public object Element { get; private set; }

        public EventImportCreationInformation ImportCreationEvent { get; private set; }

        public ObservableCollection<ViewEventStatusChangeItem> StatusChangeItems { get; private set; } = new ObservableCollection<ViewEventStatusChangeItem>();

        public ObservableCollection<ViewEventAccessChangeItem> AccessChangeItems { get; private set; } = new ObservableCollection<ViewEventAccessChangeItem>();

        public ICommand ShowStatusChangeReportCommand { get; private set; }

        public ICommand ShowAccessChangeReportCommand { get; private set; }

        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<ShowEventLogsParameter>())
            {
                Element = ParameterManager.GetParameter<ShowEventLogsParameter>().Element;
            }

            ShowStatusChangeReportCommand = new RelayCommand(o => ShowStatusChangeReport(), o => ElementType != EventElementType.None);
            ShowAccessChangeReportCommand = new RelayCommand(o => ShowAccessChangeReport(), o => ElementType != EventElementType.None);
            LoadEvents();
            CloseVisible = true;
        }

        private EventElementType ElementType
        {
            get
            {
                if (Element is Cylinder) return EventElementType.Cylinder;
                if (Element is ElectronicKey) return EventElementType.ElectronicKey;
                if (Element is MechanicalKey) return EventElementType.MechanicalKey;
                return EventElementType.None;
            }
        }

        private int IDElement => (Element as Cylinder)?.ID ?? (Element as ElectronicKey)?.ID ?? (Element as MechanicalKey)?.ID ?? 0;

        private void LoadEvents()
        {
            EventElementType elementType = ElementType;
            if (elementType == EventElementType.None)
            {
                return;
            }

            int idSystem = ProgramContext.Current.System.CurrentSystem.ID;

            ImportCreationEvent = ServiceLocator.Current.GetService<IEventsImportCreationService>().GetEventByID(idSystem, elementType, IDElement);

            foreach (EventStatusChangeInformation statusChange in ServiceLocator.Current.GetService<IEventsStatusChangeService>().GetEventsByElement(idSystem, elementType, IDElement))
            {
                StatusChangeItems.Add(new ViewEventStatusChangeItem
                {
                    // A cylinder's stored status byte is a cylinder status, a key's a key status.
                    ChangedStatus = elementType == EventElementType.Cylinder
                        ? CylinderConversions.CylinderStatusToString(statusChange.GetStatus<CylinderStatus>())
                        : KeyConversions.KeyStatusToString(statusChange.GetStatus<KeyStatus>()),
                    DateTime = statusChange.StatusChangeDateTime.ToString(),
                    CKeyUserName = CKeyUserName(statusChange.IDCKey == 0 ? null : statusChange.CKey, idSystem),
                    KeyHolderName = statusChange.KeyHolder?.FullName ?? "",
                    Comments = statusChange.Comments ?? ""
                });
            }

            foreach (EventAccessChangeInformation accessChange in ServiceLocator.Current.GetService<IEventsAccessChangeService>().GetEventsByElement(idSystem, elementType, IDElement))
            {
                ViewEventAccessChangeItem item = new ViewEventAccessChangeItem
                {
                    Side = LockchartConversions.LockchartAccessSideToString(accessChange.ChangedSide),
                    ChangedAccess = EventsConversions.EventAccessChangeTypeToString(accessChange.ChangeType),
                    DateTime = accessChange.AccessChangeDateTime.ToString(),
                    CKeyUserName = CKeyUserName(accessChange.IDCKey == 0 ? null : accessChange.CKey, idSystem),
                    ElementChangedType = EventsConversions.EventAccessChangedElementTypeToString(accessChange.ElementChangedType)
                };
                SetChangedElement(item, accessChange, idSystem);
                AccessChangeItems.Add(item);
            }
        }

        /// <summary>
        /// Name and markings of the element on the other side of the changed access; a key group
        /// has no markings, and an element no longer found leaves them empty.
        /// </summary>
        private static void SetChangedElement(ViewEventAccessChangeItem item, EventAccessChangeInformation accessChange, int idSystem)
        {
            switch (accessChange.ElementChangedType)
            {
                case EventAccessChangedElementType.KeyLine:
                    KeyLine keyLine = ServiceLocator.Current.GetService<IKeyLinesService>().GetKeyLineByID(idSystem, accessChange.IDElementChanged);
                    if (keyLine != null) { item.Name = keyLine.Name; item.Mark = keyLine.Marking; item.AltMark = keyLine.AltMarking; }
                    break;
                case EventAccessChangedElementType.KeyGroup:
                    KeyGroup keyGroup = ServiceLocator.Current.GetService<IKeyGroupsService>().GetKeyGroupByID(idSystem, accessChange.IDElementChanged);
                    if (keyGroup != null) { item.Name = keyGroup.Name; }
                    break;
                case EventAccessChangedElementType.ElectronicKey:
                    ElectronicKey electronicKey = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(idSystem, accessChange.IDElementChanged);
                    if (electronicKey != null) { item.Name = electronicKey.Name; item.Mark = electronicKey.Marking; item.AltMark = electronicKey.AltMarking; }
                    break;
                case EventAccessChangedElementType.Cylinder:
                    Cylinder cylinder = ServiceLocator.Current.GetService<ICylindersService>().GetCylinderByID(idSystem, accessChange.IDElementChanged);
                    if (cylinder != null) { item.Name = cylinder.Name; item.Mark = cylinder.Marking; item.AltMark = cylinder.AltMarking; }
                    break;
            }
        }

        private static string CKeyUserName(CKey cKey, int idSystem)
        {
            if (cKey == null || cKey.IDUser == 0)
            {
                return "";
            }

            return ServiceLocator.Current.GetService<IUsersService>().GetUserByID(idSystem, cKey.IDUser)?.Name ?? "";
        }

        private void ShowStatusChangeReport()
        {
            IReportManager reportManager = ServiceLocator.Current.GetService<IReportManager>();
            if (Element is Cylinder cylinder) reportManager.GenerateCylinderEventStatusChangeListReport(StatusChangeItems, cylinder, true);
            if (Element is ElectronicKey electronicKey) reportManager.GenerateElectronicKeyEventStatusChangeListReport(StatusChangeItems, electronicKey, true);
            if (Element is MechanicalKey mechanicalKey) reportManager.GenerateMechanicalKeyEventStatusChangeListReport(StatusChangeItems, mechanicalKey, true);
        }

        private void ShowAccessChangeReport()
        {
            IReportManager reportManager = ServiceLocator.Current.GetService<IReportManager>();
            if (Element is Cylinder cylinder) reportManager.GenerateCylinderEventAccessChangeListReport(AccessChangeItems, cylinder, true);
            if (Element is ElectronicKey electronicKey) reportManager.GenerateElectronicKeyEventAccessChangeListReport(AccessChangeItems, electronicKey, true);
            if (Element is MechanicalKey mechanicalKey) reportManager.GenerateMechanicalKeyEventAccessChangeListReport(AccessChangeItems, mechanicalKey, true);
        }
    }
}
