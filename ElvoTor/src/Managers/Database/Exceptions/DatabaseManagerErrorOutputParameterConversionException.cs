/*
 * Exception for an output parameter value that could not be converted, carrying the name of the
 * target type. The message defaults to an empty string when none is given. ToString adds the type
 * to the technical report, while ToUserText returns localized text looked up by key.
 */
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.Managers.Database.Exceptions
{
    public class DatabaseManagerErrorOutputParameterConversionException : DatabaseManagerBaseException
    {
        public string ConversionType { get; private set; }

        public DatabaseManagerErrorOutputParameterConversionException(string conversionType) : base("", null)
        {
            this.ConversionType = conversionType;
        }

        public DatabaseManagerErrorOutputParameterConversionException(string conversionType, Exception innerException) : base("", innerException)
        {
            this.ConversionType = conversionType;
        }

        public DatabaseManagerErrorOutputParameterConversionException(string conversionType, string message, Exception innerException) : base(message, innerException)
        {
            this.ConversionType = conversionType;
        }

        public override string ToString()
        {
            // The conversion type is added as an extra line to the report ExceptionData builds for
            // this exception.
            var data = new ExceptionData(this);

            data.AddCustomData("Conversion type: " + this.ConversionType);

            return data.ToString();
        }

        public override string ToUserText()
        {
            // The user text is looked up in the base class's LanguageManager and does not name the
            // type.
            return this.LanguageManager["errDatabaseOutputParamConversionErrorWh"];
        }
    }
}
