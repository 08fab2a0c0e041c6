using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.Parameters.Firmwares;
using ElvoTor.Views.Firmware;

namespace ElvoTor.Actions
{
    public class CylinderFirmwareUpgradeSessionItemsActions : ActionsBase, ICylinderFirmwareUpgradeSessionItemsActions
    {
        public CylinderFirmwareUpgradeSessionItemsActions()
        {
        }

        public void ShowCylinderFirmwareUpgradeSessionItems(CylinderFirmwareUpgradeSession session)
        {
            // The session is handed over as a parameter before the view opens so the details card
            // can read it.
            ParameterManager.AddParameter(new UpgradeFirmwareSessionParameter(session));

            ViewManager.ShowViewDialog<ViewUpgradeFirmwareSessionDetailsCard>("ViewUpgradeFirmwareSessionDetailsCard");
        }
    }
}
