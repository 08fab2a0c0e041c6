using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.DataModel.SubModel;
using ElvoTor.Types.Cylinders;

namespace ElvoTor.UIModel.Firmware
{
    /// <summary>
    /// A row of the firmware upgrade session details: one cylinder side of the session.
    /// </summary>
    public class ViewUpgradeFirmwareSessionItem
    {
        public ViewUpgradeFirmwareSessionItem(CylinderFirmwareUpgradeSessionItem sessionItem)
        {
            SessionItem = sessionItem;
        }

        public CylinderFirmwareUpgradeSessionItem SessionItem { get; private set; }
        public string CylinderName => SessionItem.Cylinder?.Name;
        public string CylinderMarking => SessionItem.Cylinder?.Marking;
        public CylinderSide Side => SessionItem.Side;
        public byte Command => SessionItem.Command;
        public byte CommandResult => SessionItem.CommandResult;
        public CylinderFirmwareUpgradeActiveFirmware ActiveFirmware => SessionItem.ActiveFirmware;
        public FirmwareVersion FirmwareVersion => SessionItem.FirmwareVersion;
    }
}
