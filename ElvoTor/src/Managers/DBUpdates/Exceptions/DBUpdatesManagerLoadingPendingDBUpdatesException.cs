using System;

using ElvoTor.Managers.DBUpdates.Exceptions.Base;

namespace ElvoTor.Managers.DBUpdates.Exceptions
{
    public class DBUpdatesManagerLoadingPendingDBUpdatesException : DBUpdatesManagerBaseException
    {
        public DBUpdatesManagerLoadingPendingDBUpdatesException() : base("", null)
        {
        }

        public DBUpdatesManagerLoadingPendingDBUpdatesException(Exception innerException) : base("", innerException)
        {
        }

        public DBUpdatesManagerLoadingPendingDBUpdatesException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
