using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.QueryAndResponse
{
    /// <summary>
    /// The query got no valid response within the allowed attempts.
    /// </summary>
    public class CLIQAPIQueryAndResponseNumberOfAttemptsReachedException : CLIQAPIBaseException
    {
        public CLIQAPIQueryAndResponseNumberOfAttemptsReachedException() : base("", null)
        {

        }

        public CLIQAPIQueryAndResponseNumberOfAttemptsReachedException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIQueryAndResponseNumberOfAttemptsReachedException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
