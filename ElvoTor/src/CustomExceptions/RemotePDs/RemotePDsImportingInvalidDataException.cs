using ElvoTor.CustomExceptions.Base;

namespace ElvoTor.CustomExceptions.RemotePDs
{
    public class RemotePDsImportingInvalidDataException : CustomExceptionsBaseException
    {
        public RemotePDsImportingInvalidDataException(string id, string field, string value) : base(null, "ID: " + id, "Field: " + field, "Value: " + value)
        {
        }
    }
}
