using ElvoTor.CustomExceptions.Base;
using System;

namespace ElvoTor.CustomExceptions.Systems
{
    public class SystemsImportingSystemTypeNotValidDatabaseException : CustomExceptionsBaseException
    {
        public SystemsImportingSystemTypeNotValidDatabaseException(Exception innerException) : base(innerException)
        {
        }
    }
}
