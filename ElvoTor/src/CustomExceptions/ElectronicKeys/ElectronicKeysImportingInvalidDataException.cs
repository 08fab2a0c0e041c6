using ElvoTor.CustomExceptions.Base;

namespace ElvoTor.CustomExceptions.ElectronicKeys
{
    public class ElectronicKeysImportingInvalidDataException : CustomExceptionsBaseException
    {
        public ElectronicKeysImportingInvalidDataException(string id, string field, string value) : base(null, "ID: " + id, "Field: " + field, "Value: " + value)
        {
        }
    }
}
