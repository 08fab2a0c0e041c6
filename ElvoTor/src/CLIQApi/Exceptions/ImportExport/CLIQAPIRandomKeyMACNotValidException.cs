using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.ImportExport
{
    /// <summary>
    /// The MAC of a random key in the export file is not valid.
    /// </summary>
    public class CLIQAPIRandomKeyMACNotValidException : CLIQAPIBaseException
    {
        public CLIQAPIRandomKeyMACNotValidException() : base("", null)
        {

        }

        public CLIQAPIRandomKeyMACNotValidException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIRandomKeyMACNotValidException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
