using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel.SubModel;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Queries the device on a port for its identity, list sizes, firmware and audit list. Each
    /// call goes to the device.
    /// </summary>
    public interface ICLIQAPIInformation
    {
        /// <summary>
        /// Reads element identity.
        /// </summary>
        /// <param name="pdPort">Port to read element identity.</param>
        /// <returns>CLIQAPISystemIdentity</returns>
        CLIQAPIElementIdentity ReadElementIdentity(CLIQAPIPDPort pdPort);

        /// <summary>
        /// Reads element identity extended (degraded and factory modes).
        /// </summary>
        /// <param name="pdPort">Port to read element identity extended.</param>
        /// <returns>CLIQAPISystemIdentityExtended</returns>
        CLIQAPIElementIdentityExtended ReadElementIdentityExtended(CLIQAPIPDPort pdPort);

        /// <summary>
        /// Check if the element is authenticated (session keys)
        /// </summary>
        /// <param name="pdPort">Port to read element identity.</param>
        /// <returns>True = authenticated; False = not authenticated</returns>
        bool IsElementAuthenticated(CLIQAPIPDPort pdPort);

        /// <summary>
        /// Reads key list sizes.
        /// </summary>
        /// <param name="pdPort">Port to read key list sizes.</param>
        /// <returns>CLIQAPIKeyListSizes</returns>
        CLIQAPIReadKeyListSizes ReadKeyListSizes(CLIQAPIPDPort pdPort);

        /// <summary>
        /// Reads ckey list sizes.
        /// </summary>
        /// <param name="pdPort">Port to read ckey list sizes.</param>
        /// <returns>CLIQAPICKeyListSizes</returns>
        CLIQAPIReadCKeyListSizes ReadCKeyListSizes(CLIQAPIPDPort pdPort);

        /// <summary>
        /// Read firmware version.
        /// </summary>
        /// <returns>FirmwareVersion</returns>
        FirmwareVersion ReadFirmwareVersion(CLIQAPIPDPort pdPort);
        
        /// <summary>
        /// Read device firmware status.
        /// </summary>
        /// <returns>FirmwareStatus</returns>
        CLIQAPIFirmwareStatus ReadFirmwareStatus(CLIQAPIPDPort pdPort);

        /// <summary>
        /// Request diagnostic information.
        /// </summary>
        int RequestDiagnosticInformation(CLIQAPIPDPort pdPort);

        /// <summary>
        /// Reads LOAL.
        /// </summary>
        /// <returns>ListInformation</returns>
        CLIQAPIListInformation ReadLOAL(CLIQAPIPDPort pdPort, ushort index);
    }
}
