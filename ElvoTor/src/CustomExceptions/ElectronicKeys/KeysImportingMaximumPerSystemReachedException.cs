using ElvoTor.CustomExceptions.Base;

namespace ElvoTor.CustomExceptions.ElectronicKeys
{
    public class KeysImportingMaximumPerSystemReachedException : CustomExceptionsBaseException
    {
        public KeysImportingMaximumPerSystemReachedException() : base(null)
        {
        }
    }
}
