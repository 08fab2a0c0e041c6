using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.Parts.DataModel.Commands
{
    /// <summary>
    /// Which image a device runs, and its ASIC version (1 unless the device reports 2).
    /// </summary>
    public class CLIQAPIFirmwareStatus
    {
        public CLIQAPIFirmwareStatus()
        {
            DeviceFirmwareStatus = CLIQAPIDeviceFirmwareStatus.None;
            ASICVersion = 0x01;
        }

        public CLIQAPIDeviceFirmwareStatus DeviceFirmwareStatus { get; set; }

        public byte ASICVersion { get; set; }
    }
}
