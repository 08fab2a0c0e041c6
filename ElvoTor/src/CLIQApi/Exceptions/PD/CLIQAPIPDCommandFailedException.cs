using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.PD
{
    /// <summary>
    /// The command could not be sent successfully to the PD.
    /// </summary>
    public class CLIQAPIPDCommandFailedException : CLIQAPIBaseException
    {
        public CLIQAPIPDCommandFailedException() : base("", null)
        {

        }

        public CLIQAPIPDCommandFailedException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIPDCommandFailedException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
