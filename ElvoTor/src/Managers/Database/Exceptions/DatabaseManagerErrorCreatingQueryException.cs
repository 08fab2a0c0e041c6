using System;
using ElvoTor.Managers.Database.Exceptions.Base;

namespace ElvoTor.Managers.Database.Exceptions {
    public class DatabaseManagerErrorCreatingQueryException : DatabaseManagerBaseException {
        public DatabaseManagerErrorCreatingQueryException() : base("", null) {
        }

        public DatabaseManagerErrorCreatingQueryException(Exception innerException) : base("", innerException) {
        }

        public DatabaseManagerErrorCreatingQueryException(string message, Exception innerException) : base(message, innerException) {
        }
    }
}
