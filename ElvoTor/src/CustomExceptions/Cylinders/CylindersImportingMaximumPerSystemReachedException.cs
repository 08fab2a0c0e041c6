using ElvoTor.CustomExceptions.Base;

namespace ElvoTor.CustomExceptions.Cylinders
{
    public class CylindersImportingMaximumPerSystemReachedException : CustomExceptionsBaseException
    {
        public CylindersImportingMaximumPerSystemReachedException() : base(null)
        {
        }
    }
}
