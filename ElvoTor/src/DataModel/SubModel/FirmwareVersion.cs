namespace ElvoTor.DataModel.SubModel
{
    /// <summary>
    /// Firmware version of a device: major, minor and stamp (build word). A new instance is 0.0.0.
    /// </summary>
    public class FirmwareVersion
    {
        public FirmwareVersion()
        {
        }

        public FirmwareVersion(int major, int minor, int stamp)
        {
            Major = major;
            Minor = minor;
            Stamp = stamp;
        }

        public int Major { get; set; }

        public int Minor { get; set; }

        public int Stamp { get; set; }

        public FirmwareVersion CloneEntity()
        {
            return new FirmwareVersion(Major, Minor, Stamp);
        }

        public void AssignEntity(FirmwareVersion firmwareVersion)
        {
            Major = firmwareVersion.Major;
            Minor = firmwareVersion.Minor;
            Stamp = firmwareVersion.Stamp;
        }

        /// <summary>
        /// True when the three numbers are equal. Both arguments must be non-null.
        /// </summary>
        public static bool Compare(FirmwareVersion firmwareVersion1, FirmwareVersion firmwareVersion2)
        {
            return firmwareVersion1.Major == firmwareVersion2.Major
                && firmwareVersion1.Minor == firmwareVersion2.Minor
                && firmwareVersion1.Stamp == firmwareVersion2.Stamp;
        }
    }
}
