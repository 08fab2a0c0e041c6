using System;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.Managers.Database.Exceptions.Base
{
    /// <summary>
    /// Base exception for all database manager related custom exceptions
    /// </summary>
    public class DatabaseManagerBaseException : CustomException
    {
        public const string CANT_CREATE = "The record could not be created.";
        public const string CANT_PERSIST = "The record could not be saved.";

        public DatabaseManagerBaseException(string message) : base(message, null) { }

        public DatabaseManagerBaseException(string message, Exception innerException) : base(message, innerException) { }
    }
}
