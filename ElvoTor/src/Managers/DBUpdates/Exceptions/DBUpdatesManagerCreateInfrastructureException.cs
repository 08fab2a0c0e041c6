using System;

using ElvoTor.Managers.DBUpdates.Exceptions.Base;

namespace ElvoTor.Managers.DBUpdates.Exceptions
{
    public class DBUpdatesManagerCreateInfrastructureException : DBUpdatesManagerBaseException
    {
        public DBUpdatesManagerCreateInfrastructureException() : base("", null)
        {
        }

        public DBUpdatesManagerCreateInfrastructureException(Exception innerException) : base("", innerException)
        {
        }

        public DBUpdatesManagerCreateInfrastructureException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
