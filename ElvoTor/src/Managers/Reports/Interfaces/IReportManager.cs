/*
 * Declares report generation and export. Most lists come in pairs: a Generate...Report method
 * takes the items, often with their cylinder, key or person and an isLandscape flag, and a Get...
 * method returns an ObservableCollection of the same item type. The three event status change
 * reports share one getter, and so do the three access change reports. Export runs through
 * SaveReportAsPDF and SaveReportAsExcel.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.UIModel.AuditTrail;
using ElvoTor.UIModel.CylinderAccesses;
using ElvoTor.UIModel.Cylinders;
using ElvoTor.UIModel.Events;
using ElvoTor.UIModel.KeyPersonAccesses;
using ElvoTor.UIModel.PersonKeyCylinder;
using Telerik.Reporting;

namespace ElvoTor.Managers.Reports.Interfaces
{
    public interface IReportManager
    {
        /// <summary>
        /// These generators, like the lockchart and list reports below, take no items, so their
        /// data is not passed in by the caller.
        /// </summary>
        void GenerateOverdueEmployeesReport();
        void GenerateOverdueKeysReport();
        void GenerateOverdueVisitorsReport();
        void GenerateBackupRemindersReport();
        /// <summary>
        /// carrierKey defaults to null. Default arguments are compiled into each call site, so a
        /// changed default here needs callers rebuilt. A default declared on the implementing class
        /// is ignored when the method is called through this interface.
        /// </summary>
        void GenerateToDoListReport(ObservableCollection<ToDoListCylinderInformationItem> items, ElectronicKey carrierKey = null);
        ObservableCollection<ToDoListCylinderInformationItem> GetTodoList();
        void GenerateReceiveJobsListResultReport(ObservableCollection<ReceiveJobsListCylinderInformationItem> items);
        ObservableCollection<ReceiveJobsListCylinderInformationItem> GetReceiveJobsResultList();
        void GenerateCylinderAccessKeyListReport(ObservableCollection<KeyPersonAccessItem> items, Cylinder cylinder);
        ObservableCollection<KeyPersonAccessItem> GetCylinderAccessKeyList();
        void GenerateKeyAccessCylinderListReport(ObservableCollection<CylinderAccessItem> items, ElectronicKey key);
        ObservableCollection<CylinderAccessItem> GetKeyAccessCylinderList();
        /// <summary>
        /// Uses the same CylinderAccessItem type as the electronic key report above, but has no
        /// getter of its own.
        /// </summary>
        void GenerateMechanicalKeyAccessCylinderListReport(ObservableCollection<CylinderAccessItem> items, MechanicalKey key);
        void GenerateCylinderAuditTrailListReport(ObservableCollection<ViewAuditTrailCylinderItem> items, Cylinder cylinder, bool isLandscape);
        ObservableCollection<ViewAuditTrailCylinderItem> GetCylinderAuditTrailList();
        /// <summary>
        /// Takes a List of Person rather than the ObservableCollection the other generators use.
        /// </summary>
        void GeneratePersonKeyListReport(List<Person> person);
        ObservableCollection<PersonKeyItem> GetPersonKeyList();
        /// <summary>
        /// Has no matching generator; by name, GeneratePersonKeyListReport pairs only with
        /// GetPersonKeyList.
        /// </summary>
        ObservableCollection<PersonCylinderItem> GetPersonCylinderList();
        void GenerateKeyAuditTrailListReport(ObservableCollection<ViewAuditTrailKeyItem> items, ElectronicKey key, bool isLandscape);
        ObservableCollection<ViewAuditTrailKeyItem> GetElectronicKeyAuditTrailList();
        /// <summary>
        /// Both key parameters default to null, so a caller may pass neither, one or both; the
        /// signature does not decide which combination is valid.
        /// </summary>
        void GenerateHandOutReport(
            ObservableCollection<HandOut> handOutList,
            ObservableCollection<PersonKeyItem> keyItems,
            Person person,
            ObservableCollection<CylinderAccessItem> items,
            MechanicalKey mechanicalKey = null,
            ElectronicKey electronicKey = null);

        void GenerateHandInReport(ObservableCollection<HandIn> handInList, ObservableCollection<PersonKeyItem> keyItems, Person person);
        void GenerateLockchartReport();
        void GenerateUserListReport(bool isLandscape);
        void GeneratePersonListReport(bool isLandscape);
        void GenerateCKeyListReport(bool isLandscape);
        void GenerateCylinderListReport(bool isLandscape);
        void GenerateKeyListReport(bool isLandscape);
        void GenerateCylinderEventStatusChangeListReport(ObservableCollection<ViewEventStatusChangeItem> items, Cylinder cylinder, bool isLandscape);
        void GenerateElectronicKeyEventStatusChangeListReport(ObservableCollection<ViewEventStatusChangeItem> items, ElectronicKey electronicKey, bool isLandscape);
        void GenerateMechanicalKeyEventStatusChangeListReport(ObservableCollection<ViewEventStatusChangeItem> items, MechanicalKey mechanicalKey, bool isLandscape);
        void GenerateCylinderEventAccessChangeListReport(ObservableCollection<ViewEventAccessChangeItem> items, Cylinder cylinder, bool isLandscape);
        void GenerateElectronicKeyEventAccessChangeListReport(ObservableCollection<ViewEventAccessChangeItem> items, ElectronicKey electronicKey, bool isLandscape);
        void GenerateMechanicalKeyEventAccessChangeListReport(ObservableCollection<ViewEventAccessChangeItem> items, MechanicalKey mechanicalKey, bool isLandscape);
        /// <summary>
        /// Besides the issue items, it takes the imported count, a system number as a string, the
        /// file name and an isExtension flag.
        /// </summary>
        void GenerateReportIssuesListReport(ObservableCollection<FileFormatsImportIssue> items, int importedCount, string systemNumber, string fileName, bool isExtension);
        void GenerateControllerTasksResport(ObservableCollection<ControllerJob> items);
        void GenerateRevalidatedKeysReport(ObservableCollection<RevalidatedKeyNotification> items);

        ObservableCollection<ViewEventStatusChangeItem> GetEventStatusChangeList();
        ObservableCollection<ViewEventAccessChangeItem> GetEventAccessChangeList();
        ObservableCollection<FileFormatsImportIssue> GetReportIssuesList();
        ObservableCollection<ControllerJob> GetControllerTasksResultList();
        ObservableCollection<RevalidatedKeyNotification> GetRevalidatedKeysList();
        void ChangeOrientation(ReportBook report, bool isLandscape);

        /// <summary>
        /// This overload takes raw bytes and a title, and the next one takes a ReportBook with a
        /// ReportInformation. SaveReportAsExcel has only the ReportBook form and takes isLandscape
        /// directly.
        /// </summary>
        void SaveReportAsPDF(byte[] reportBytes, string title);

        void SaveReportAsPDF(Telerik.Reporting.ReportBook report, ReportInformation reportInfo);
        void SaveReportAsExcel(Telerik.Reporting.ReportBook report, string title, bool isLandscape);
        
    }

}
