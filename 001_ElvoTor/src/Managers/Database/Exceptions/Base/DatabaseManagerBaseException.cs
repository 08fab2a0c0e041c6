using System;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.Managers.Database.Exceptions.Base
{
    /// <summary>
    /// Base exception for all database manager related custom exceptions
    /// </summary>
    public class DatabaseManagerBaseException : CustomException
    {
        public DatabaseManagerBaseException() : base("", null) { }

        public DatabaseManagerBaseException(Exception innerException) : base("", innerException) { }

        public DatabaseManagerBaseException(string message, Exception innerException) : base(message, innerException) { }
    }
}
