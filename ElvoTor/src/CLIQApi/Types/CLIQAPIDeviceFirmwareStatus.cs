namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// FirmwareOrDownloader
    /// </summary>
    public enum CLIQAPIDeviceFirmwareStatus : int
    {
        /// <summary>
        /// None (0) means the status was not determined, as distinct from Downloader or Firmware.
        /// </summary>
        None = 0,
        /// <summary>
        /// Downloader (Bootstrap firmware)
        /// </summary>
        Downloader = 1,
        /// <summary>
        /// Firmware
        /// </summary>
        Firmware = 2,
    }
}
