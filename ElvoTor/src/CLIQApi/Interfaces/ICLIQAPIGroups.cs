using ElvoTor.CLIQApi;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Returns key material as ProtectedBytes so callers never hold it in a plain array. keyID
    /// defaults to -1 when no specific system key is meant.
    /// </summary>
    public interface ICLIQAPIGroups
    {
        /// <summary>
        /// Obtain the Group Security Identifier (GSID)
        /// </summary>
        /// <param name="idSystem">System ID</param>
        /// <param name="fCode">FCode of the Device</param>
        /// <param name="group">Group of the Device</param>
        /// <param name="keyID">Only for the System Key for Protocol 6 (in case of an exception you must rewrite the missing keys)</param>
        /// <param name="pdPort">Port: SystemKey or Key</param>
        /// <returns>GSID of the given File ID</returns>
        /// <exception cref="GroupSIDNotConvertableToFileIdIntegerException"></exception>
        /// <exception cref="GroupSIDLengthCheckFailedGroupSIDIsNullException"></exception>
        /// <exception cref="GroupSIDPublicKeyVerificationFailedException"></exception>
        /// <exception cref="GroupSIDCheckGSIDWithFileIdException"></exception>
        /// <exception cref="GroupSIDWrongKeyIDException"></exception>
        /// <exception cref="GroupSIDNullException"></exception>
        /// <exception cref="GroupSIDFileNotFoundInDeviceException"></exception>
        /// <exception cref="GroupSIDLengthCheckFailedException"></exception>
        /// <exception cref="GroupSIDCheckDependableCheckException"></exception>
        ProtectedBytes GetGroupSID(int idSystem, CLIQAPIFCode fCode, int group, 
            int keyID = -1, CLIQAPIPDPort pdPort = CLIQAPIPDPort.SystemKey);
        
        /// <summary>
        /// Returns the group key for the fCode and group pair.
        /// </summary>
        ProtectedBytes GetKgr(int idSystem, CLIQAPIFCode fCode, int group);
        /// <summary>
        /// Returns the device key for a single element, so a uid is required in addition to the
        /// group.
        /// </summary>
        ProtectedBytes GetKrm(int idSystem, CLIQAPIFCode fCode, int group, int uid);
        /// <summary>
        /// Variant of GetKrm that takes the same identifying arguments.
        /// </summary>
        ProtectedBytes GetKrm14(int idSystem, CLIQAPIFCode fCode, int group, int uid);
    }
}
