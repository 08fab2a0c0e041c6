using ElvoTor.CustomExceptions.Base;

namespace ElvoTor.CustomExceptions.Jobs
{
    public class JobsImportingInvalidDataException : CustomExceptionsBaseException
    {
        public JobsImportingInvalidDataException(string id, string field, string value) : base(null, "ID: " + id, "Field: " + field, "Value: " + value)
        {
        }
    }
}
