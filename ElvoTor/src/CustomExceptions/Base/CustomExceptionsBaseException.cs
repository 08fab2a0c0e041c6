using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CustomExceptions.Base
{
    /// <summary>
    /// Base of the import, migration and data exceptions: the user text is looked up by the
    /// exception's own type name, and the details passed in are added to ToString for the log.
    /// </summary>
    public class CustomExceptionsBaseException : CustomException
    {
        private readonly string[] m_Details;

        public CustomExceptionsBaseException(Exception innerException, params string[] details) : base("", innerException)
        {
            m_Details = details;
        }

        public override string ToString()
        {
            var exceptionData = new ExceptionData(this);
            foreach (string detail in m_Details)
            {
                exceptionData.AddCustomData(detail);
            }
            return exceptionData.ToString();
        }

        public override string ToUserText()
        {
            return LanguageManager[GetType().Name];
        }
    }
}
