using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.QueryAndResponse
{
    /// <summary>
    /// The data of the response has none of the expected lengths.
    /// </summary>
    public class CLIQAPIQueryAndResponseResponseDataLengthNotValidException : CLIQAPIBaseException
    {
        public CLIQAPIQueryAndResponseResponseDataLengthNotValidException() : base("", null)
        {

        }

        public CLIQAPIQueryAndResponseResponseDataLengthNotValidException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIQueryAndResponseResponseDataLengthNotValidException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
