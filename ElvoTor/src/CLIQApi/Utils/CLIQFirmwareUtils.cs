using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.Types.Schedules;

namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// What a key can do, judged from its ASIC and firmware version.
    /// </summary>
    public class CLIQFirmwareUtils
    {
        /// <summary>
        /// Advanced schedules need the second ASIC generation.
        /// </summary>
        public bool SupportsAdvancedSchedule(byte asicVersion, FirmwareVersion firmwareVersion)
        {
            return asicVersion >= 2;
        }

        /// <summary>
        /// An advanced schedule can only go to a key that supports advanced schedules, since it
        /// cannot be simulated by a standard one.
        /// </summary>
        public bool CanCloneSchedules(ElectronicKey sourceKey, ElectronicKey destinationKey)
        {
            return sourceKey.ScheduleMode != KeyScheduleMode.Advanced
                || SupportsAdvancedSchedule(destinationKey.ASICVersion, destinationKey.FirmwareVersion);
        }

        public bool IsFirmwareVersionEmpty(FirmwareVersion firmwareVersion)
        {
            return firmwareVersion == null
                || (firmwareVersion.Major == 0 && firmwareVersion.Minor == 0 && firmwareVersion.Stamp == 0);
        }
    }
}
