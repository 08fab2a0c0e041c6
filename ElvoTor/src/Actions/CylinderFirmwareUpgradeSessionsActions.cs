/*
 * Opens the cylinder firmware upgrade sessions card as a modal dialog through the shared view
 * manager, titled with the localized common search text.
 */
using ElvoTor;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Properties;
using ElvoTor.Views.Firmware;

namespace ElvoTor.Actions
{
    public class CylinderFirmwareUpgradeSessionsActions : ActionsBase, ICylinderFirmwareUpgradeSessionsActions
    {
        public CylinderFirmwareUpgradeSessionsActions()
        {
        }



        public void ShowCylinderFirmwareUpgradeSessions()
        {
            var view = ViewManager.ShowViewDialog<ViewUpgradeFirmwareSessionsCard>(TextResources.Common_Search);
        }
    }
}
