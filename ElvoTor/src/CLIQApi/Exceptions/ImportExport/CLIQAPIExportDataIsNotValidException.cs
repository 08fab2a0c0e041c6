using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.ImportExport
{
    /// <summary>
    /// The export file holds data that is not valid.
    /// </summary>
    public class CLIQAPIExportDataIsNotValidException : CLIQAPIBaseException
    {
        public CLIQAPIExportDataIsNotValidException() : base("", null)
        {

        }

        public CLIQAPIExportDataIsNotValidException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIExportDataIsNotValidException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
