using ElvoTor.CustomExceptions.Base;

namespace ElvoTor.CustomExceptions.Accesses
{
    public class AccessesImportingInvalidKeyTypeException : CustomExceptionsBaseException
    {
        public AccessesImportingInvalidKeyTypeException(short elementType) : base(null, "ElementType: " + elementType)
        {
        }
    }
}
