using ElvoTor.CustomExceptions.Base;

namespace ElvoTor.CustomExceptions.Systems
{
    public class SystemsMoreThanOneSystemWithSameSystemNumberException : CustomExceptionsBaseException
    {
        public SystemsMoreThanOneSystemWithSameSystemNumberException(string systemNumber) : base(null, "SystemNumber: " + systemNumber)
        {
        }
    }
}
