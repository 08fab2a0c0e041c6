/*
 * Declares a cylinder list builder with the same shape as the CKey variant, plus a
 * changingAccesses switch on the getter.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Types.Cylinders;

namespace ElvoTor.Services.Interfaces
{
    public interface ICylinderListChangeAccessesLockchartService
    {
        bool DataLoaded { get; }

        /// <summary>
        /// changingAccesses defaults to false; the default applies only when the call goes through
        /// this interface type, and it is compiled into each call site, so changing it later needs
        /// callers rebuilt.
        /// </summary>
        ObservableCollection<CylinderListItemAdapter> GetCylinderListBySystem(
            int idSystem, bool showAll, bool reset, bool showOnlyElectronic, bool initial, bool changingAccesses = false);

        void OpenNode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);

        void CloseNode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);

        void SetDataMode(ObservableCollection<CylinderListItemAdapter> baseList, CylinderListDataMode dataMode);

        void Reset(int idSystem, bool forceReload);
    }
}
