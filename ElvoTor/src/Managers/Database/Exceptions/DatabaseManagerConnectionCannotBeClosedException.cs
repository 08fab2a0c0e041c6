/*
 * Database-manager exception that wraps an optional inner exception and, through ToUserText, gives
 * users a localized message that is separate from the technical Message.
 */
using System;
using ElvoTor.Managers.Database.Exceptions.Base;

namespace ElvoTor.Managers.Database.Exceptions {
    public class DatabaseManagerConnectionCannotBeClosedException : DatabaseManagerBaseException {
        public DatabaseManagerConnectionCannotBeClosedException() : base("", null) {
        }

        public DatabaseManagerConnectionCannotBeClosedException(Exception innerException) : base("", innerException) {
        }

        public DatabaseManagerConnectionCannotBeClosedException(string message, Exception innerException) : base(message, innerException) {
        }

        public override string ToUserText() {
            // The text comes from the LanguageManager indexer, keyed by whatever the A call
            // returns; the message given to the constructor is not used here.
            return LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1270508)];
        }
    }
}
