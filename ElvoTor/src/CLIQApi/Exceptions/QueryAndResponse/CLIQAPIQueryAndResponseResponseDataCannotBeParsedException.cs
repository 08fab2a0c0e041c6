using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.QueryAndResponse
{
    /// <summary>
    /// The data of the response could not be read.
    /// </summary>
    public class CLIQAPIQueryAndResponseResponseDataCannotBeParsedException : CLIQAPIBaseException
    {
        public CLIQAPIQueryAndResponseResponseDataCannotBeParsedException() : base("", null)
        {

        }

        public CLIQAPIQueryAndResponseResponseDataCannotBeParsedException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIQueryAndResponseResponseDataCannotBeParsedException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
