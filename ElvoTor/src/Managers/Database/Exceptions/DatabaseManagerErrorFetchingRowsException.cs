using System;
using ElvoTor.Managers.Database.Exceptions.Base;

namespace ElvoTor.Managers.Database.Exceptions {
    public class DatabaseManagerErrorFetchingRowsException : DatabaseManagerBaseException {
        public DatabaseManagerErrorFetchingRowsException() : base("", null) {
        }

        public DatabaseManagerErrorFetchingRowsException(Exception innerException) : base("", innerException) {
        }

        public DatabaseManagerErrorFetchingRowsException(string message, Exception innerException) : base(message, innerException) {
        }
    }
}
