using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.Database.KGR
{
    /// <summary>
    /// The group key stored in the database is empty or not valid.
    /// </summary>
    public class CLIQAPIDatabaseKGREmptyOrInvalidException : CLIQAPIBaseException
    {
        public CLIQAPIDatabaseKGREmptyOrInvalidException() : base("", null)
        {

        }

        public CLIQAPIDatabaseKGREmptyOrInvalidException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIDatabaseKGREmptyOrInvalidException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
