/*
 * Element kinds a firmware upgrade can target; None is 0.
 */
namespace ElvoTor.Types.EncryptedFirmwares
{
    public enum UpgradeFirmwareElementType
    {
        None = 0,
        ElectronicKey = 1,
        CKey = 2,
        Cylinder = 3
    }
}
