using ElvoTor.CustomExceptions.Base;

namespace ElvoTor.CustomExceptions.MechanicalKeys
{
    public class MechanicalKeysImportingInvalidDataException : CustomExceptionsBaseException
    {
        public MechanicalKeysImportingInvalidDataException(string id, string field, string value) : base(null, "ID: " + id, "Field: " + field, "Value: " + value)
        {
        }
    }
}
