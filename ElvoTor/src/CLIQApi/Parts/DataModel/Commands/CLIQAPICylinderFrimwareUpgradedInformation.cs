using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.DataModel.SubModel;

namespace ElvoTor.CLIQApi.Parts.DataModel.Commands
{
    /// <summary>
    /// A cylinder a key met during an indirect firmware upgrade, with the result and the image
    /// the cylinder runs afterwards.
    /// </summary>
    public class CLIQAPICylinderFrimwareUpgradedInformation
    {
        public int Group { get; set; }
        public int UID { get; set; }
        public CLIQAPIFCode FCode { get; set; }
        public byte Command { get; set; }
        public byte CommandResult { get; set; }
        public CylinderFirmwareUpgradeActiveFirmware ActiveFirmware { get; set; }
        public FirmwareVersion FirmwareVersion { get; set; } = new FirmwareVersion();
    }
}
