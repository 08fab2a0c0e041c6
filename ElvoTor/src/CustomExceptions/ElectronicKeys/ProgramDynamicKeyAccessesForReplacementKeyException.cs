using ElvoTor.CustomExceptions.Base;

namespace ElvoTor.CustomExceptions.ElectronicKeys
{
    public class ProgramDynamicKeyAccessesForReplacementKeyException : CustomExceptionsBaseException
    {
        public ProgramDynamicKeyAccessesForReplacementKeyException() : base(null)
        {
        }
    }
}
