using ElvoTor.CustomExceptions.Base;

namespace ElvoTor.CustomExceptions.KeyLines
{
    public class KeyLinesImportingInvalidDataException : CustomExceptionsBaseException
    {
        public KeyLinesImportingInvalidDataException(string id, string field, string value) : base(null, "ID: " + id, "Field: " + field, "Value: " + value)
        {
        }
    }
}
