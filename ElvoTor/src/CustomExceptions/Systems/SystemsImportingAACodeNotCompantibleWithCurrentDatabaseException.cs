using ElvoTor.CustomExceptions.Base;
using System;

namespace ElvoTor.CustomExceptions.Systems
{
    public class SystemsImportingAACodeNotCompantibleWithCurrentDatabaseException : CustomExceptionsBaseException
    {
        public SystemsImportingAACodeNotCompantibleWithCurrentDatabaseException(Exception innerException) : base(innerException)
        {
        }
    }
}
