using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.Firmwares
{
    /// <summary>
    /// The encrypted firmware could not be downloaded to the device.
    /// </summary>
    public class CLIQAPIFirmwareEncryptedFirmwareNotDownloadedException : CLIQAPIBaseException
    {
        public CLIQAPIFirmwareEncryptedFirmwareNotDownloadedException() : base("", null)
        {

        }

        public CLIQAPIFirmwareEncryptedFirmwareNotDownloadedException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIFirmwareEncryptedFirmwareNotDownloadedException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
