using ElvoTor.CustomExceptions.Base;

namespace ElvoTor.CustomExceptions.HandOuts
{
    public class HandOutsImportingInvalidDataException : CustomExceptionsBaseException
    {
        public HandOutsImportingInvalidDataException(string keyType, string idKey, string idPerson, string field, string value)
            : base(null, "KeyType: " + keyType, "IDKey: " + idKey, "IDPerson: " + idPerson, "Field: " + field, "Value: " + value)
        {
        }
    }
}
