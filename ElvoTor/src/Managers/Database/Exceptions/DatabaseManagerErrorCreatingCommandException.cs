/*
 * Database-manager exception with the same shape: the base receives an empty message unless one is
 * supplied, and ToUserText returns localized text for users.
 */
using System;
using ElvoTor.Managers.Database.Exceptions.Base;

namespace ElvoTor.Managers.Database.Exceptions {
    public class DatabaseManagerErrorCreatingCommandException : DatabaseManagerBaseException {
        public DatabaseManagerErrorCreatingCommandException() : base("", null) {
        }

        public DatabaseManagerErrorCreatingCommandException(Exception innerException) : base("", innerException) {
        }

        public DatabaseManagerErrorCreatingCommandException(string message, Exception innerException) : base(message, innerException) {
        }

        public override string ToUserText() {
            // This differs from the connection-close exception only in the numeric argument passed
            // to the A call that selects the LanguageManager entry.
            return LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1270640)];
        }
    }
}
