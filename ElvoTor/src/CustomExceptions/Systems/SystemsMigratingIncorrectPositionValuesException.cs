using ElvoTor.CustomExceptions.Base;

namespace ElvoTor.CustomExceptions.Systems
{
    public class SystemsMigratingIncorrectPositionValuesException : CustomExceptionsBaseException
    {
        public SystemsMigratingIncorrectPositionValuesException() : base(null)
        {
        }
    }
}
