using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.Firmwares
{
    /// <summary>
    /// The command is not valid for the ASIC version of the device.
    /// </summary>
    public class CLIQAPICommandNotValidForThisASICVersionException : CLIQAPIBaseException
    {
        public CLIQAPICommandNotValidForThisASICVersionException() : base("", null)
        {

        }

        public CLIQAPICommandNotValidForThisASICVersionException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPICommandNotValidForThisASICVersionException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
