using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.QueryAndResponse
{
    /// <summary>
    /// No response was returned by the PD.
    /// </summary>
    public class CLIQAPIQueryAndResponseNoResponseException : CLIQAPIBaseException
    {
        public CLIQAPIQueryAndResponseNoResponseException() : base("", null)
        {

        }

        public CLIQAPIQueryAndResponseNoResponseException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIQueryAndResponseNoResponseException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
