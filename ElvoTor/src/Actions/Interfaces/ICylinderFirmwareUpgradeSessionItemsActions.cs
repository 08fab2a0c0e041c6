/*
 * Declares one call that shows the items of a given cylinder firmware-upgrade session.
 */
using ElvoTor.Actions.Base;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;

namespace ElvoTor.Actions.Interfaces
{
    public interface ICylinderFirmwareUpgradeSessionItemsActions
    {
        void ShowCylinderFirmwareUpgradeSessionItems(CylinderFirmwareUpgradeSession session);
    }
}
