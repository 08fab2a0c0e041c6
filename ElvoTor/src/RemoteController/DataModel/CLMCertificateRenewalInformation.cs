/*
 * Carries the filename, thumbprint, expiration and content of a new certificate as plain settable
 * properties, with no validation between them. The constructor starts the three strings as empty
 * rather than null.
 */
using System;

namespace ElvoTor.RemoteController.DataModel
{
    public class CLMCertificateRenewalInformation
    {
        private string _filename;
        private string _thumbprint;
        private DateTime _expiration;
        private string _content;

        public CLMCertificateRenewalInformation()
        {
            NewCLMCertificateFilename = "";
            NewCLMCertificateThumbprint = "";
            // DateTime.MinValue stays until a caller assigns an expiration, so comparing against
            // it shows whether another value was ever set.
            NewCLMCertificateExpiration = DateTime.MinValue;
            NewCLMCertificateContent = "";
        }

        public string NewCLMCertificateFilename
        {
            get => _filename;
            set => _filename = value;
        }

        public string NewCLMCertificateThumbprint
        {
            get => _thumbprint;
            set => _thumbprint = value;
        }

        public DateTime NewCLMCertificateExpiration
        {
            get => _expiration;
            set => _expiration = value;
        }

        public string NewCLMCertificateContent
        {
            get => _content;
            set => _content = value;
        }
    }
}
