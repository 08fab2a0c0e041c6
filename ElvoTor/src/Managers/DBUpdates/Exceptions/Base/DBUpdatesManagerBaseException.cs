using System;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.Managers.DBUpdates.Exceptions.Base
{
    /// <summary>
    /// Base exception for all DB updates manager related custom exceptions
    /// </summary>
    public class DBUpdatesManagerBaseException : CustomException
    {
        public DBUpdatesManagerBaseException(string message, Exception innerException) : base(message, innerException) { }
    }
}
