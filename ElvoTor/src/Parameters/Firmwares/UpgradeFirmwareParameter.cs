/*
 * Carries one UpgradeFirmwareElementType, set in the constructor and changeable only from within
 * this assembly.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.EncryptedFirmwares;

namespace ElvoTor.Parameters.Firmwares
{
    public class UpgradeFirmwareParameter : ParameterBase
    {
        public UpgradeFirmwareParameter(UpgradeFirmwareElementType elementType)
        {
            ElementType = elementType;
        }

        public UpgradeFirmwareElementType ElementType { get; internal set; }
    }
}
