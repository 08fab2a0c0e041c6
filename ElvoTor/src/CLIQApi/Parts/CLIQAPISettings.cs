/*
 * Holds the connection and identity settings as plain settable properties, with the defaults set
 * in the constructor.
 */
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts
{
    public class CLIQAPISettings : ICLIQAPISettings
    {
        public CLIQAPISettings()
        {
            // Port and speed start at 0 and AACompany at None, so they have to be filled in before
            // use. AuthenticatedMKS starts as an empty string rather than null.
            this.ComPort = 0;
            this.ComSpeed = 0;
            this.AACompany = CLIQAPIAACompany.None;
            this.AuthenticatedMKS = "";
            // By default the software identifies itself with FCode CSoftware, group 1 and UID 1,
            // and uses DES as the encryption method, until these are overwritten.
            this.SoftwareFCode = CLIQAPIFCode.CSoftware;
            this.SoftwareGroup = 1;
            this.SoftwareUID = 1;
            this.EncryptionMethod = CLIQAPIEncryptionMethod.DES;
        }

        public int ComPort
        {
            get;
            set;
        }

        public int ComSpeed
        {
            get;
            set;
        }

        public CLIQAPIAACompany AACompany
        {
            get;
            set;
        }

        public string AuthenticatedMKS
        {
            get;
            set;
        }

        public CLIQAPIFCode SoftwareFCode
        {
            get;
            set;
        }

        public int SoftwareGroup
        {
            get;
            set;
        }

        public int SoftwareUID
        {
            get;
            set;
        }

        /// <summary>
        /// The constructor sets no keys, so SessionKeyA2, SessionKeyA2PortKey, SessionKeyA3, Ksys
        /// and KsysPortKey read as null, and IDAuthenticatedSystemKey as 0, until something assigns
        /// them.
        /// </summary>
        public ProtectedBytes SessionKeyA2
        {
            get;
            set;
        }

        public ProtectedBytes SessionKeyA2PortKey
        {
            get;
            set;
        }

        public ProtectedBytes SessionKeyA3
        {
            get;
            set;
        }

        public int IDAuthenticatedSystemKey
        {
            get;
            set;
        }

        public ProtectedBytes Ksys
        {
            get;
            set;
        }

        public ProtectedBytes KsysPortKey
        {
            get;
            set;
        }

        public CLIQAPIEncryptionMethod EncryptionMethod
        {
            get;
            set;
        }
    }
}
