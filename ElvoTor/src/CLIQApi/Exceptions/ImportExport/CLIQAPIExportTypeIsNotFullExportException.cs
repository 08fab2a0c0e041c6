using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.ImportExport
{
    /// <summary>
    /// The export file is not a full export.
    /// </summary>
    public class CLIQAPIExportTypeIsNotFullExportException : CLIQAPIBaseException
    {
        public CLIQAPIExportTypeIsNotFullExportException() : base("", null)
        {

        }

        public CLIQAPIExportTypeIsNotFullExportException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIExportTypeIsNotFullExportException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
