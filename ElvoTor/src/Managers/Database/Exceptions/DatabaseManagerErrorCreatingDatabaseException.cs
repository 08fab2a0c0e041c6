/*
 * Exception for a failure while creating a database, carrying the database name. The message
 * defaults to an empty string when none is given. ToString includes the name in the technical
 * report, while ToUserText returns a localized message looked up by key.
 */
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.Managers.Database.Exceptions
{
    public class DatabaseManagerErrorCreatingDatabaseException : DatabaseManagerBaseException
    {
        public string DatabaseName { get; private set; }

        public DatabaseManagerErrorCreatingDatabaseException(string databaseName) : base("", null)
        {
            this.DatabaseName = databaseName;
        }

        public DatabaseManagerErrorCreatingDatabaseException(string databaseName, Exception innerException) : base("", innerException)
        {
            this.DatabaseName = databaseName;
        }

        public DatabaseManagerErrorCreatingDatabaseException(string databaseName, string message, Exception innerException) : base(message, innerException)
        {
            this.DatabaseName = databaseName;
        }

        public override string ToString()
        {
            // The database name is appended as an extra line to the report built by ExceptionData,
            // so it survives even with an empty message.
            var data = new ExceptionData(this);

            data.AddCustomData("Database name: " + this.DatabaseName);

            return data.ToString();
        }

        public override string ToUserText()
        {
            // Localized text is fetched by key from the base class's LanguageManager, without the
            // database name.
            return this.LanguageManager["errDatabaseErrorCreatingDatabaseErr"];
        }
    }
}
