using System;
using ElvoTor.Managers.Database.Exceptions.Base;

namespace ElvoTor.Managers.Database.Exceptions {
    public class DatabaseManagerErrorGetFieldNamesDatabaseRowsException : DatabaseManagerBaseException {
        public DatabaseManagerErrorGetFieldNamesDatabaseRowsException() : base("", null) {
        }

        public DatabaseManagerErrorGetFieldNamesDatabaseRowsException(Exception innerException) : base("", innerException) {
        }

        public DatabaseManagerErrorGetFieldNamesDatabaseRowsException(string message, Exception innerException) : base(message, innerException) {
        }
    }
}
