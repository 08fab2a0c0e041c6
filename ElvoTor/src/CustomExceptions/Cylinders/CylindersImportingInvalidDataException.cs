using ElvoTor.CustomExceptions.Base;

namespace ElvoTor.CustomExceptions.Cylinders
{
    public class CylindersImportingInvalidDataException : CustomExceptionsBaseException
    {
        public CylindersImportingInvalidDataException(string id, string field, string value) : base(null, "ID: " + id, "Field: " + field, "Value: " + value)
        {
        }
    }
}
