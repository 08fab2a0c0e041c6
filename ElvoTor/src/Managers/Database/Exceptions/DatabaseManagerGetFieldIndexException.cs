/*
 * Exception for a failure to find a field's index by name, carrying that field name. The message
 * defaults to an empty string when none is given. ToString includes the name in the technical
 * report, while ToUserText gives a fixed localized message.
 */
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.Managers.Database.Exceptions
{
    public class DatabaseManagerGetFieldIndexException : DatabaseManagerBaseException
    {
        public string FieldName { get; private set; }

        public DatabaseManagerGetFieldIndexException(string fieldName) : base("", null)
        {
            this.FieldName = fieldName;
        }

        public DatabaseManagerGetFieldIndexException(string fieldName, Exception innerException) : base("", innerException)
        {
            this.FieldName = fieldName;
        }

        public DatabaseManagerGetFieldIndexException(string fieldName, string message, Exception innerException) : base(message, innerException)
        {
            this.FieldName = fieldName;
        }

        public override string ToString()
        {
            // The field name is appended as an extra line so it appears in logged output.
            var data = new ExceptionData(this);

            data.AddCustomData("Field name: " + this.FieldName);

            return data.ToString();
        }

        public override string ToUserText()
        {
            // Fetches localized text by key from the LanguageManager, without the field name.
            return this.LanguageManager["errDatabaseManagerGetFieldNameError"];
        }
    }
}
