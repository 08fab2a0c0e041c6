/*
 * Declares electronic key operations on top of IActionsBase. These cover cards for schedule,
 * validity, sync time and audit-trail switching, access lists, DST dates, broken, lost and return
 * status changes, audit trail read, view and CSV export, copying, a battery check, deletion and
 * revalidation settings.
 */
using ElvoTor.Actions.Base;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.UIModel.AuditTrail;
using ElvoTor.UIModel.CylinderAccesses;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Actions.Interfaces
{
    public interface IElectronicKeyActions : IActionsBase
    {
        void ShowContextMenu();
        void ShowCard();
        void ShowKeyScheduleCard();
        void ShowKeyValidityCard();
        void ShowKeySyncTimeCard();
        void ShowSwitchAuditTrailCard();
        void ShowEventLogsCard(ElectronicKey electronicKey);
        void RemoveDynamicAccesses(ElectronicKey electronicKey);
        /// <summary>
        /// Both DST dates are nullable.
        /// </summary>
        void UpdateDST(DateTime? dstSummer, DateTime? dstWinter);
        ObservableCollection<CylinderAccessItem> GetCylinderAccesses(ElectronicKey electronicKey);
        /// <summary>
        /// The report variant adds four flags covering side A, side B and the mechanical part of
        /// each side.
        /// </summary>
        ObservableCollection<CylinderAccessItem> GetCylinderAccessesForReports(ElectronicKey electronicKey, bool aSide, bool aSideMechanical, bool bSide, bool bSideMechanical);
        void MarkKeyAsBroken(ElectronicKey electronicKey);
        /// <summary>
        /// message is optional and defaults to null.
        /// </summary>
        void MarkKeyAsLost(ElectronicKey electronicKey, string message = null);
        void ReturnToSystem(ElectronicKey electronicKey);

        void ReadAuditTrail(ElectronicKey electronicKey);
        void ViewAuditTrail(ElectronicKey electronicKey);
        void ShowKeyAccessCylinderListReport(ElectronicKey electronicKey);
        /// <summary>
        /// Returns bool.
        /// </summary>
        bool CopyElectronicKey(ElectronicKey sourceKey);

        /// <summary>
        /// Returns an int rather than a bool.
        /// </summary>
        int CheckBatteryStatus(ElectronicKey electronicKey);
        void ExportAuditTrailCSV(ObservableCollection<ViewAuditTrailKeyItem> items, ElectronicKey key);

        void DeleteElectronicKey(KeyListItemElectronicKeyAdapter keyListItemElectronicKeyAdapter);
        void ShowRevalidationSettings();
    }
}
