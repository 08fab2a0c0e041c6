/*
 * Exception for a database value that could not be converted, carrying the target type name and
 * the row and field positions. All three overloads store the same three values; they differ only
 * in the message and inner exception passed to the base, where the message defaults to an empty
 * string. ToString reports all three values, while ToUserText gives one localized message.
 */
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.Managers.Database.Exceptions
{
    public class DatabaseManagerErrorDatabaseRowsValueConversionException : DatabaseManagerBaseException
    {
        public string ConversionType { get; private set; }
        public int RowIndex { get; private set; }
        public int FieldIndex { get; private set; }

        /// <summary>
        /// Row and field indexes are stored exactly as the caller passes them; nothing here checks
        /// their range or whether they start at zero or one.
        /// </summary>
        public DatabaseManagerErrorDatabaseRowsValueConversionException(string conversionType, int rowIndex, int fieldIndex) : base("", null)
        {
            this.ConversionType = conversionType;
            this.RowIndex = rowIndex;
            this.FieldIndex = fieldIndex;
        }

        public DatabaseManagerErrorDatabaseRowsValueConversionException(string conversionType, int rowIndex, int fieldIndex, Exception innerException) : base("", innerException)
        {
            this.ConversionType = conversionType;
            this.RowIndex = rowIndex;
            this.FieldIndex = fieldIndex;
        }

        public DatabaseManagerErrorDatabaseRowsValueConversionException(string conversionType, int rowIndex, int fieldIndex, string message, Exception innerException) : base(message, innerException)
        {
            this.ConversionType = conversionType;
            this.RowIndex = rowIndex;
            this.FieldIndex = fieldIndex;
        }

        public override string ToString()
        {
            var data = new ExceptionData(this);

            // Each value becomes its own extra line in the report. For example, type "Int32", row
            // 2 and field 5 give "Conversion type: Int32", "Row index: 2" and "Field index: 5".
            data.AddCustomData("Conversion type: " + this.ConversionType);
            data.AddCustomData("Row index: " + this.RowIndex.ToString());
            data.AddCustomData("Field index: " + this.FieldIndex.ToString());

            return data.ToString();
        }

        public override string ToUserText()
        {
            // The user-facing text comes from the LanguageManager and omits the type and
            // positions.
            return this.LanguageManager["errDatabaseRowConversionErrorWh"];
        }
    }
}
