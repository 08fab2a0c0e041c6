/*
 * Exception for a failure while checking whether a table exists, carrying the table name. The
 * message defaults to an empty string when none is given. ToString puts the name into the
 * technical report, while ToUserText gives a fixed localized message.
 */
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.Managers.Database.Exceptions
{
    public class DatabaseManagerErrorCheckingTableExistsException : DatabaseManagerBaseException
    {
        public string TableName { get; private set; }

        public DatabaseManagerErrorCheckingTableExistsException(string tableName) : base("", null)
        {
            this.TableName = tableName;
        }

        public DatabaseManagerErrorCheckingTableExistsException(string tableName, Exception innerException) : base("", innerException)
        {
            this.TableName = tableName;
        }

        public DatabaseManagerErrorCheckingTableExistsException(string tableName, string message, Exception innerException) : base(message, innerException)
        {
            this.TableName = tableName;
        }

        public override string ToString()
        {
            // Adds the table name as an extra line on top of what ExceptionData reports for this
            // exception.
            var data = new ExceptionData(this);

            data.AddCustomData("Table name: " + this.TableName);

            return data.ToString();
        }

        public override string ToUserText()
        {
            // The user text comes from the LanguageManager by key and does not include the table
            // name.
            return this.LanguageManager["errDatabaseTableNotExists"];
        }
    }
}
