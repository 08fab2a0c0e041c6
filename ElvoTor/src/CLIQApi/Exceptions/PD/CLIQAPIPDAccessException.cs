using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.PD
{
    /// <summary>
    /// A PD access exception occured during the I/O process.
    /// </summary>
    public class CLIQAPIPDAccessException : CLIQAPIBaseException
    {
        public CLIQAPIPDAccessException() : base("", null)
        {

        }

        public CLIQAPIPDAccessException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIPDAccessException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
