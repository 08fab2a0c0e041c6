using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.ImportExport
{
    /// <summary>
    /// The export file lacks the master and replacement CKeys.
    /// </summary>
    public class CLIQAPIMasterAndReplacementCKeysNotInFileException : CLIQAPIBaseException
    {
        public CLIQAPIMasterAndReplacementCKeysNotInFileException() : base("", null)
        {

        }

        public CLIQAPIMasterAndReplacementCKeysNotInFileException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIMasterAndReplacementCKeysNotInFileException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
