/*
 * Converts which firmware a cylinder is currently running into localized text. The method switches
 * over the two known states and looks up a label through the language manager, which the service
 * locator supplies on first use. Any other value gives an empty string.
 */
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

namespace ElvoTor.Conversions
{
    public class FirmwareUpgradeConversions
    {
        private static ILanguageManager _languageManager;
        private static ILanguageManager languageManager => _languageManager ?? (_languageManager = ServiceLocator.Current.GetService<ILanguageManager>());
        private static Dictionary<byte, string> _eventTypesStatus = new Dictionary<byte, string>();
        private static Dictionary<byte, string> _commandsStatus = new Dictionary<byte, string>();

        public string CylinderFirmwareUpgradeActiveFirmwareToString(CylinderFirmwareUpgradeActiveFirmware cylinderFirmwareUpgradeActiveFirmware)
        {
            switch (cylinderFirmwareUpgradeActiveFirmware)
            {
                case CylinderFirmwareUpgradeActiveFirmware.Firmware:
                    return languageManager["LBL_FIRMWARE_UPGRADE_ACTIVE_FIRMWARE_CYLINDER_FIRMWARE"];
                case CylinderFirmwareUpgradeActiveFirmware.Downloader:
                    return languageManager["LBL_FIRMWARE_UPGRADE_ACTIVE_FIRMWARE_CYLINDER_DOWNLOADER"];
            }

            // Any other enum value, such as a cast integer with no named member, falls through to
            // here.
            return "";
        }
    }
}
