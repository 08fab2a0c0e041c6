using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.Firmwares
{
    /// <summary>
    /// The encrypted firmware or downloader image has the wrong version for the device.
    /// </summary>
    public class CLIQAPIFirmwareEncryptionFwDldVersionWrongException : CLIQAPIBaseException
    {
        public CLIQAPIFirmwareEncryptionFwDldVersionWrongException() : base("", null)
        {

        }

        public CLIQAPIFirmwareEncryptionFwDldVersionWrongException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIFirmwareEncryptionFwDldVersionWrongException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
