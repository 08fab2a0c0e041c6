namespace ElvoTor.DataModel.CylinderFirmwareUpgrade
{
    /// <summary>
    /// Represents which firmware is currently active (and running)
    /// </summary>
    public enum CylinderFirmwareUpgradeActiveFirmware
    {
        /// <summary>
        /// None means neither image is reported as running.
        /// </summary>
        None,
        Downloader,
        Firmware
    }
}
