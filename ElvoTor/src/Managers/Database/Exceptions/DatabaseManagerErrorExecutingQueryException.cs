using System;
using ElvoTor.Managers.Database.Exceptions.Base;

namespace ElvoTor.Managers.Database.Exceptions {
    public class DatabaseManagerErrorExecutingQueryException : DatabaseManagerBaseException {
        public DatabaseManagerErrorExecutingQueryException() : base("", null) {
        }

        public DatabaseManagerErrorExecutingQueryException(Exception innerException) : base("", innerException) {
        }

        public DatabaseManagerErrorExecutingQueryException(string message, Exception innerException) : base(message, innerException) {
        }
    }
}
