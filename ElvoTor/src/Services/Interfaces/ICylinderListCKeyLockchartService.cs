/*
 * Declares a cylinder list builder returning an ObservableCollection of CylinderListItemAdapter
 * for a system, with node open and close calls that take a group adapter, a data-mode setter that
 * acts on a caller-supplied list, and Reset.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Types.Cylinders;

namespace ElvoTor.Services.Interfaces
{
    public interface ICylinderListCKeyLockchartService
    {
        bool DataLoaded { get; }

        /// <summary>
        /// Five bool parameters in a row; named arguments at call sites keep them from being
        /// swapped without a compile error.
        /// </summary>
        ObservableCollection<CylinderListItemAdapter> GetCylinderCKeyListBySystem(
            int idSystem,
            bool showAll,
            bool reset,
            bool showOnlyElectronic,
            bool initial);

        void OpenNode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);

        void CloseNode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);

        void SetDataMode(ObservableCollection<CylinderListItemAdapter> baseList, CylinderListDataMode dataMode);

        void Reset(int idSystem, bool forceReload);
    }
}
