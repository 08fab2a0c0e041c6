/*
 * Declares the lookup, creation and reset of cylinder firmware upgrade session items; items are
 * fetched by session object, while Reset takes only a system id.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;

namespace ElvoTor.Services.Interfaces
{
    public interface ICylinderFirmwareUpgradeSessionItemsService
    {
        ObservableCollection<CylinderFirmwareUpgradeSessionItem> GetCylinderFirmwareUpgradeSessionItemsBySession(CylinderFirmwareUpgradeSession session);

        /// <summary>
        /// Returns a CylinderFirmwareUpgradeSessionItem rather than void, so the caller receives an
        /// item back from the call.
        /// </summary>
        CylinderFirmwareUpgradeSessionItem CreateCylinderFirmwareUpgradeSessionItem(CylinderFirmwareUpgradeSessionItem item);

        void Reset(int idSystem);
    }
}
