using ElvoTor.CustomExceptions.Base;

namespace ElvoTor.CustomExceptions.KeyGroups
{
    public class KeyGroupsImportingInvalidDataException : CustomExceptionsBaseException
    {
        public KeyGroupsImportingInvalidDataException(string id, string field, string value) : base(null, "ID: " + id, "Field: " + field, "Value: " + value)
        {
        }
    }
}
