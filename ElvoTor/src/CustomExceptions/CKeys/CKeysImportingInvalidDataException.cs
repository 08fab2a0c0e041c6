using ElvoTor.CustomExceptions.Base;

namespace ElvoTor.CustomExceptions.CKeys
{
    public class CKeysImportingInvalidDataException : CustomExceptionsBaseException
    {
        public CKeysImportingInvalidDataException(string id, string field, string value) : base(null, "ID: " + id, "Field: " + field, "Value: " + value)
        {
        }
    }
}
