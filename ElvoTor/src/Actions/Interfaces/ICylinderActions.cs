/*
 * Declares cylinder operations on top of IActionsBase. These cover cards and menus, creating one
 * or many cylinders, updating and deleting them, broken, lost and return status changes,
 * reprogramming, audit trail read, view and CSV export, access lists and reports, copying
 * authorizations, and moving cylinders and groups within the list.
 */
using ElvoTor.Actions.Base;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Types.Cylinders;
using ElvoTor.UIModel.AuditTrail;
using ElvoTor.UIModel.KeyPersonAccesses;
using System.Collections.ObjectModel;

namespace ElvoTor.Actions.Interfaces
{
    public interface ICylinderActions : IActionsBase
    {
        void ShowContextMenu();
        void ShowCard();
        void ShowSwitchAuditTrailCard(Cylinder cylinder);
        void ShowEventLogsCard(Cylinder cylinder);
        void CreateCylinder(Cylinder cylinder, CylinderGroup cylinderGroup);
        /// <summary>
        /// isNewManually and statusChanged have no defaults, so every update states both.
        /// </summary>
        void UpdateCylinder(Cylinder cylinder, bool isNewManually, bool statusChanged);
        /// <summary>
        /// showMessage and updateGroup both default to true.
        /// </summary>
        void DeleteCylinder(CylinderListItemCylinderAdapter cylinder, bool showMessage = true, bool updateGroup = true);
        /// <summary>
        /// Bulk creation is driven by a count, a CylinderType, a name, initialPoint and interval,
        /// plus the group the cylinders join.
        /// </summary>
        void CreateMultipleCylinders(int qtyCylinders, CylinderType cylinderType, string name, int initialPoint, int interval, CylinderGroup cylinderGroup);
        void MarkAsBroken(Cylinder cylinder);
        void MarkAsLost(Cylinder cylinder);
        void ReturnToSystem(Cylinder cylinder);
        bool ReprogramCylinder(Cylinder cylinder);
        void ReadAuditTrail(Cylinder cylinder);
        void ViewAuditTrail(Cylinder cylinder);
        void ExportAuditTrailCSV(ObservableCollection<ViewAuditTrailCylinderItem> items,Cylinder cylinder);
        ObservableCollection<KeyPersonAccessItem> GetKeyAccesses(Cylinder cylinder);
        void ShowCylinderAccessKeyListReport(Cylinder cylinder);
        void CopyCylinderAuthorizations(Cylinder cylinder);
        /// <summary>
        /// All four move methods share one signature, a CylinderListItemAdapter plus the showAll
        /// flag.
        /// </summary>
        void MoveCylinderDown(CylinderListItemAdapter cylinderAdapter, bool showAll);
        void MoveCylinderUp(CylinderListItemAdapter cylinderAdapter, bool showAll);
        void MoveGroupDown(CylinderListItemAdapter cylinderAdapter, bool showAll);
        void MoveGroupUp(CylinderListItemAdapter cylinderAdapter, bool showAll);

        /// <summary>
        /// auto defaults to false and idsystem defaults to 0.
        /// </summary>
        void RemakeCylinderListPositions(bool auto = false, int idsystem = 0);

        /// <summary>
        /// auto defaults to false here as well.
        /// </summary>
        void FixCylinderExternalIDs(bool auto = false);
    }

}
