using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.QueryAndResponse
{
    /// <summary>
    /// The integrity check of the response failed.
    /// </summary>
    public class CLIQAPIQueryAndResponseResponseIntegrityCheckFailedException : CLIQAPIBaseException
    {
        public CLIQAPIQueryAndResponseResponseIntegrityCheckFailedException() : base("", null)
        {

        }

        public CLIQAPIQueryAndResponseResponseIntegrityCheckFailedException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIQueryAndResponseResponseIntegrityCheckFailedException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
