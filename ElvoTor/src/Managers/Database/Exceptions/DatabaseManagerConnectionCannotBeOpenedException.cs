using System;
using ElvoTor.Managers.Database.Exceptions.Base;

namespace ElvoTor.Managers.Database.Exceptions {
    public class DatabaseManagerConnectionCannotBeOpenedException : DatabaseManagerBaseException {
        public DatabaseManagerConnectionCannotBeOpenedException() : base("", null) {
        }

        public DatabaseManagerConnectionCannotBeOpenedException(Exception innerException) : base("", innerException) {
        }

        public DatabaseManagerConnectionCannotBeOpenedException(string message, Exception innerException) : base(message, innerException) {
        }
    }
}
