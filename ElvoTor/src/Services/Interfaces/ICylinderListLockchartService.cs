/*
 * Declares a cylinder list service that builds an adapter list for a system, filtered by
 * key/cylinder selection states and a SelectionStructure, and also offers a report list. Create,
 * delete and update calls take list adapters rather than raw Cylinder or CylinderGroup objects,
 * and the current data mode can be read through a property.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.Services.Interfaces
{
    public interface ICylinderListLockchartService
    {
        bool DataLoaded { get; }

        /// <summary>
        /// Read-only property, so the mode can be changed only through SetDataMode.
        /// </summary>
        CylinderListDataMode CylinderListDataMode { get; }

        ObservableCollection<CylinderListItemAdapter> GetCylinderListForReport();

        ObservableCollection<CylinderListItemAdapter> GetCylinderListBySystem(int idSystem, SelectionKeyCylinderStates filterState, bool reset, SelectionStructure filterStructure);

        void OpenNode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);

        void CloseNode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);

        void SetDataMode(ObservableCollection<CylinderListItemAdapter> baseList, CylinderListDataMode dataMode);

        void CreateCylinder(CylinderListItemCylinderAdapter cylinderAdapter);

        void DeleteCylinder(CylinderListItemCylinderAdapter cylinderAdapter);

        /// <summary>
        /// Takes a list of Cylinder but returns a single CylinderListItemCylinderAdapter, not one
        /// per cylinder.
        /// </summary>
        CylinderListItemCylinderAdapter CreateMultipleCylinder(System.Collections.Generic.List<DataModel.Cylinder> cylinders);

        void CreateCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);

        void UpdateCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);

        void DeleteCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);

        /// <summary>
        /// idOldCylGroup defaults to 0 when omitted through this interface; the 0 is compiled into
        /// the call site, so a changed default needs callers rebuilt.
        /// </summary>
        void UpdateEntity(CylinderListItemAdapter adapter, CylinderListItemType type, int idOldCylGroup = 0);

        /// <summary>
        /// Takes only the old and new group ids, whereas the ICylinderListService version also
        /// takes an idSystem.
        /// </summary>
        void UpdateCylinderFromCylinderGroup(int idOldCylinderGroup, int idNewCylinderGroup);

        void Reset(int idSystem, bool forceReload);
    }
}
