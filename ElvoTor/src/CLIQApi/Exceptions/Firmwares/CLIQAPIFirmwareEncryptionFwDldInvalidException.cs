using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.Firmwares
{
    /// <summary>
    /// The encrypted firmware or downloader image is not valid.
    /// </summary>
    public class CLIQAPIFirmwareEncryptionFwDldInvalidException : CLIQAPIBaseException
    {
        public CLIQAPIFirmwareEncryptionFwDldInvalidException() : base("", null)
        {

        }

        public CLIQAPIFirmwareEncryptionFwDldInvalidException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIFirmwareEncryptionFwDldInvalidException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
