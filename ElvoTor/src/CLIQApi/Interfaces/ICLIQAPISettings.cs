/*
 * Read-write settings for the serial link, the software's own fcode, group and UID, and key
 * material held as ProtectedBytes.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Interfaces
{
    public interface ICLIQAPISettings
    {
        int ComPort { get; set; }
        int ComSpeed { get; set; }
        CLIQAPIAACompany AACompany { get; set; }
        string AuthenticatedMKS { get; set; }
        /// <summary>
        /// Together with SoftwareGroup and SoftwareUID, this forms the same fcode, group and UID
        /// triple used elsewhere to address a device.
        /// </summary>
        CLIQAPIFCode SoftwareFCode { get; set; }
        int SoftwareGroup { get; set; }
        int SoftwareUID { get; set; }
        ProtectedBytes SessionKeyA2 { get; set; }
        ProtectedBytes SessionKeyA2PortKey { get; set; }
        ProtectedBytes SessionKeyA3 { get; set; }
        int IDAuthenticatedSystemKey { get; set; }
        ProtectedBytes Ksys { get; set; }
        ProtectedBytes KsysPortKey { get; set; }
        /// <summary>
        /// None (-1) sends frames unencrypted. DES is 0, so the default value selects DES.
        /// </summary>
        CLIQAPIEncryptionMethod EncryptionMethod { get; set; }
    }
}
