/*
 * Declares a cylinder list service that returns adapters for a system either as a filtered
 * ObservableCollection or as a full List, with node open and close, data-mode get and set, and
 * adapter-based create, delete and update of cylinders and groups. Reset takes a forceReload flag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.Services.Interfaces
{
    public interface ICylinderListService
    {
        bool DataLoaded { get; }

        ObservableCollection<CylinderListItemAdapter> GetCylinderListBySystem(int idSystem, SelectionKeyCylinderStates selectedFilterStates, bool reset);

        /// <summary>
        /// Returns a plain List rather than an ObservableCollection, so changes to it raise no
        /// collection-change notifications.
        /// </summary>
        List<CylinderListItemAdapter> GetFullCylinderListBySystem(int idSystem);

        void SetDataMode(ObservableCollection<CylinderListItemAdapter> baseList, CylinderListDataMode dataMode);

        /// <summary>
        /// The mode is read through a method here, while ICylinderListLockchartService exposes it
        /// as a property.
        /// </summary>
        CylinderListDataMode GetDataMode();

        void Reset(int idSystem, bool forceReload);

        ObservableCollection<CylinderListItemAdapter> GetCylinderListFilterForReport();

        void CreateCylinder(CylinderListItemCylinderAdapter cylinderAdapter);

        void DeleteCylinder(CylinderListItemCylinderAdapter cylinderAdapter);

        CylinderListItemCylinderAdapter CreateMultipleCylinder(List<Cylinder> cylinders);

        void OpenNode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);

        void CloseNode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);

        /// <summary>
        /// This version also takes an idSystem after the two group ids; all three are ints, so
        /// argument order is not checked by the compiler.
        /// </summary>
        void UpdateCylinderFromCylinderGroup(int idOldCylinderGroup, int idNewCylinderGroup, int idSystem);

        void CreateCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);

        void DeleteCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);

        void UpdateCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);
    }
}
