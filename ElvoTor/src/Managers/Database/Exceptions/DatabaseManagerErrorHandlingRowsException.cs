using System;
using ElvoTor.Managers.Database.Exceptions.Base;

namespace ElvoTor.Managers.Database.Exceptions {
    public class DatabaseManagerErrorHandlingRowsException : DatabaseManagerBaseException {
        public DatabaseManagerErrorHandlingRowsException() : base("", null) {
        }

        public DatabaseManagerErrorHandlingRowsException(Exception innerException) : base("", innerException) {
        }

        public DatabaseManagerErrorHandlingRowsException(string message, Exception innerException) : base(message, innerException) {
        }
    }
}
