using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.ImportExport
{
    /// <summary>
    /// The export file could not be read.
    /// </summary>
    public class CLIQAPIImportFileException : CLIQAPIBaseException
    {
        public CLIQAPIImportFileException() : base("", null)
        {

        }

        public CLIQAPIImportFileException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIImportFileException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
