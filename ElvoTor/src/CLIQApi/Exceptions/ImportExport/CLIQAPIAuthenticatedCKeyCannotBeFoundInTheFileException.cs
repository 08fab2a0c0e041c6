using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.ImportExport
{
    /// <summary>
    /// The authenticated CKey is not in the export file.
    /// </summary>
    public class CLIQAPIAuthenticatedCKeyCannotBeFoundInTheFileException : CLIQAPIBaseException
    {
        public CLIQAPIAuthenticatedCKeyCannotBeFoundInTheFileException() : base("", null)
        {

        }

        public CLIQAPIAuthenticatedCKeyCannotBeFoundInTheFileException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIAuthenticatedCKeyCannotBeFoundInTheFileException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
