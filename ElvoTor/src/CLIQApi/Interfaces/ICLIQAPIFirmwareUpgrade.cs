using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Firmware upgrade for cylinders and wall PDs. Each call takes both the application firmware
    /// and the downloader. The indirect path stages the image in an electronic key, and
    /// ReadResultsIndirectFirmwareUpgrade then collects the outcome from that key.
    /// </summary>
    public interface ICLIQAPIFirmwareUpgrade
    {

        /// <summary>
        /// Only for Cylinders and WallPDs.
        /// 
        /// Direct upgrade, only connect the device to upgrade.
        /// </summary>
        void DirectFirmwareUpgrade(CLIQAPIPDPort pdPort, EncryptedFirmware encryptedFirmware, 
            EncryptedFirmware encryptedDownloader);

        /// <summary>
        /// 
        /// Indirect firmware upgrade through an electronic key. First configure the electronic key:
        /// - AA INITIALIZE
        /// - C (F-code: Language; GSR Group: 760; UID: 80)
        /// - Send the Firmware (F-code: Language; GSR Group: 760; UID: 80)
        /// 
        /// When successful, go to the cylinder you want to program and simply remove and insert the mechanical key you just created again.
        /// 
        /// </summary>
        /// <param name="encryptedFirmware">Firmware for Cylinders and WallPDs</param>
        /// <param name="encryptedDownloader">Downloader for Cylinders and WallPDs</param>
        /// <param name="cKey">Electronic key</param>
        void IndirectFirmwareUpgrade(CLIQAPIPDPort pdPort, EncryptedFirmware encryptedFirmware, 
            EncryptedFirmware encryptedDownloader, CKey cKey);

        /// <summary>
        /// 
        /// Method that reads the revision result of the pdPort device.
        /// CKey parameter for security reasons.
        /// 
        /// </summary>
        /// <param name="pdPort">Port to read results</param>
        /// <param name="cKey">Electronic key</param>
        void ReadResultsIndirectFirmwareUpgrade(CLIQAPIPDPort pdPort, CKey cKey);
    }
}
