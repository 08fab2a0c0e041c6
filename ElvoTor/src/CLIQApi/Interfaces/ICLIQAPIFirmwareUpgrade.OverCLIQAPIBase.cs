/*
 * Declares the firmware upgrade operations: a direct upgrade through a programming port, an
 * indirect upgrade staged on a CKey, and reading back that CKey's upgrade results.
 */
namespace ElvoTor.CLIQApi.Interfaces
{
    using ElvoTor.CLIQApi.Parts.Base;
    using ElvoTor.CLIQApi.Types;
    using ElvoTor.DataModel;

    public interface ICLIQAPIFirmwareUpgrade : ICLIQAPIBase
    {
        void DirectFirmwareUpgrade(CLIQAPIPDPort pdPort, EncryptedFirmware encryptedFirmware, EncryptedFirmware encryptedDownloader);

        void IndirectFirmwareUpgrade(CLIQAPIPDPort pdPort, EncryptedFirmware encryptedFirmware, EncryptedFirmware encryptedDownloader, CKey cKey);

        void ReadResultsIndirectFirmwareUpgrade(CLIQAPIPDPort pdPort, CKey cKey);

    }
}
