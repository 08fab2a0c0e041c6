/*
 * Declares one call that shows the cylinder firmware-upgrade sessions.
 */
using ElvoTor.Actions.Base;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;

namespace ElvoTor.Actions.Interfaces
{
    public interface ICylinderFirmwareUpgradeSessionsActions
    {
        void ShowCylinderFirmwareUpgradeSessions();
    }
}
