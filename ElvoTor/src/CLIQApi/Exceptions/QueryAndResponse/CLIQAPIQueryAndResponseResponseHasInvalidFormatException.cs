using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.QueryAndResponse
{
    /// <summary>
    /// The response returned from the PD has an invalid format.
    /// </summary>
    public class CLIQAPIQueryAndResponseResponseHasInvalidFormatException : CLIQAPIBaseException
    {
        public CLIQAPIQueryAndResponseResponseHasInvalidFormatException() : base("", null)
        {

        }

        public CLIQAPIQueryAndResponseResponseHasInvalidFormatException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIQueryAndResponseResponseHasInvalidFormatException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
