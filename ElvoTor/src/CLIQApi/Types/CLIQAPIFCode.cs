/*
 * Family codes (fcodes) that identify elements, used alongside a group and a UID.
 */
namespace ElvoTor.CLIQApi.Types
{
    public enum CLIQAPIFCode : int
    {
        /// <summary>
        /// Unknown is 0 and so is the default value; None (255) is a separate value.
        /// </summary>
        Unknown = 0x00,
        None = 255,
        SystemKey = 32,
        AAKeyDES = 33,
        DKey = 34,
        Level3CKey = 35,
        Level2CKey = 36,
        Level1CKey = 37,
        WallPD = 38,
        MobilePD = 39,
        AAKeyAES = 49,
        Key = 64,
        NormalKey = 65,
        IndustrialKey = 66,
        DynamicKey = 67,
        Lock = 96,
        NormalLock = 97,
        IndustrialLock = 98,
        ConstructionLockWithSaunaSchedule = 99,
        IndustrialLockWithSaunaSchedule = 100,
        /// <summary>
        /// Software fcodes are 129 to 131 and programming devices are 161 to 162.
        /// </summary>
        AASoftware = 129,
        DSoftware = 130,
        CSoftware = 131,
        ProgrammingDevice = 161,
        LowCostProgrammingDevice = 162,
    }
}
