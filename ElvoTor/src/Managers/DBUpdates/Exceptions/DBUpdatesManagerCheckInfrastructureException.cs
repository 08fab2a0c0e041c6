using System;

using ElvoTor.Managers.DBUpdates.Exceptions.Base;

namespace ElvoTor.Managers.DBUpdates.Exceptions
{
    public class DBUpdatesManagerCheckInfrastructureException : DBUpdatesManagerBaseException
    {
        public DBUpdatesManagerCheckInfrastructureException() : base("", null)
        {
        }

        public DBUpdatesManagerCheckInfrastructureException(Exception innerException) : base("", innerException)
        {
        }

        public DBUpdatesManagerCheckInfrastructureException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
