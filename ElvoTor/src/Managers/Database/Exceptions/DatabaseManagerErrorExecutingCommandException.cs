using System;
using ElvoTor.Managers.Database.Exceptions.Base;

namespace ElvoTor.Managers.Database.Exceptions {
    public class DatabaseManagerErrorExecutingCommandException : DatabaseManagerBaseException {
        public DatabaseManagerErrorExecutingCommandException() : base("", null) {
        }

        public DatabaseManagerErrorExecutingCommandException(Exception innerException) : base("", innerException) {
        }

        public DatabaseManagerErrorExecutingCommandException(string message, Exception innerException) : base(message, innerException) {
        }
    }
}
