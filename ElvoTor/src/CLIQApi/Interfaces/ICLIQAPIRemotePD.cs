using ElvoTor.CLIQApi.Exceptions.Database.KGR;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Key material and configuration output for remote PDs. Keys are decrypted with Ksys from the
    /// database, and each listed exception marks a database value that is empty or out of range.
    /// </summary>
    public interface ICLIQAPIRemotePD
    {
        /// <summary>
        /// 
        /// Get KUpdate of the remote PD.
        /// The KUpdate is decrypted by Ksys from the database directly.
        /// 
        /// </summary>
        /// <param name="idSystem">System ID</param>
        /// <param name="fCode">FCode of remote PD</param>
        /// <param name="group">Group of remote PD</param>
        /// <param name="uid">UID of remote PD</param>
        /// <exception cref="CLIQAPIDatabaseKGREmptyOrInvalidException"></exception>
        /// <exception cref="CLIQAPIDatabaseKRMEmptyOrInvalidException"></exception>
        /// <exception cref="CLIQAPIDatabaseKRMOutOfRangeException"></exception>
        /// <exception cref="CLIQAPIDatabaseKRMFCodeOutOfRangeException"></exception>
        /// <exception cref="CLIQAPIDatabaseKRMGroupOutOfRangeException"></exception>
        /// <exception cref="CLIQAPIDatabaseKRMUIDOutOfRangeException"></exception>
        /// <exception cref="CLIQAPIAuthenticationRemotePDKUpdateInitialAuthenticationValuesException"></exception>
        ProtectedBytes GetRemotePDKUpdate(int idSystem, CLIQAPIFCode fCode, int group, int uid);

        /// <summary>
        /// 
        /// Get HMAC key of the remote PD.
        /// The HMAC key is decrypted by Ksys from the database directly and krmHMACKeyLength is later cut to 16 bytes.
        /// 
        /// </summary>
        /// <param name="idSystem">System ID</param>
        /// <param name="fCode">FCode of remote PD</param>
        /// <param name="group">Group of remote PD</param>
        /// <param name="uid">UID of remote PD</param>
        /// <exception cref="CLIQAPIDatabaseKRMEmptyOrInvalidException"></exception>
        /// <exception cref="CLIQAPIDatabaseKRMOutOfRangeException"></exception>
        /// <exception cref="CLIQAPIDatabaseKRMFCodeOutOfRangeException"></exception>
        /// <exception cref="CLIQAPIDatabaseKRMGroupOutOfRangeException"></exception>
        /// <exception cref="CLIQAPIDatabaseKRMUIDOutOfRangeException"></exception>
        /// <exception cref="CLIQAPIAuthenticationRemotePDHMACKeyInitialAuthenticationValuesException"></exception>
        ProtectedBytes GetRemotePDHMACKey(int idSystem, CLIQAPIFCode fCode, int group, int uid);

        /// <summary>
        /// Create the remote PD XML configuration file.
        /// </summary>
        /// <param name="remotePD">Remote PD information</param>
        /// <param name="certCA">AA certificate</param>
        /// <param name="certPrivate">Remote PD private certificate</param>
        /// <param name="cert">Remote PD certificate</param>
        /// <param name="filePath">Download file path</param>
        /// <returns>True: success; False otherwise</returns>
        /// <exception cref="CLIQAPIRemotePDGenerateRemotePDConfigFileException"></exception>
        bool GenerateRemotePDConfigFile(RemotePD remotePD, int revalidationMinutes, 
            string certCA, string certPrivate, string cert, string filePath);

        /// <summary>
        /// Create the remote PD Renewal certificate parameters.
        /// </summary>
        /// <param name="remotePD">Remote PD information</param>
        /// <param name="filePath">Download file path</param>
        /// <returns>True: success; False otherwise</returns>
        /// <exception cref="CLIQAPIRemotePDGenerateRemotePDRenewalCertParametersException"></exception>
        bool GenerateRemotePDUSBTraceFile(RemotePD remotePD, string filePath);

        /// <summary>
        /// Generate the remote PD config parameters to be passed at the end of initial authentication command.
        /// </summary>
        /// <param name="remotePD">Remote PD information</param>
        /// <param name="certCA">AA certificate</param>
        /// <param name="certPrivate">Remote PD private certificate</param>
        /// <param name="cert">Remote PD certificate</param>
        /// <returns>The generated remote PD configuration parameters</returns>
        string GenerateRemotePDConfigParameters(RemotePD remotePD, int revalidationTime,
            string certCA, string certPrivate, string cert);

        /// <summary>
        /// Generate the remote PD Renewal certificate parameters to be passed at the end of renewal initial authentication command.
        /// </summary>
        /// <param name="remotePD">Remote PD information</param>
        /// <param name="certPrivate">Remote PD private certificate</param>
        /// <param name="cert">Remote PD certificate</param>
        /// <returns>The generated remote PD renewal certificate parameters</returns>
        string GenerateRemotePDRenewalCertificateParameters(RemotePD remotePD, string certPrivate, string cert);

        /// <exception cref="DeviceCertificateDecryptionFailedException"></exception>
        ProtectedBytes EncryptWallPDCertificate(int idSystem, ProtectedBytes certificate);

        /// <exception cref="DeviceCertificateDecryptionFailedException"></exception>
        ProtectedBytes DecryptWallPDCertificate(int idSystem, ProtectedBytes certificate);
    }
}
