using ElvoTor.CustomExceptions.Base;

namespace ElvoTor.CustomExceptions.RemotePDs
{
    public class RemotePDsImportingMaximumPerSystemReachedException : CustomExceptionsBaseException
    {
        public RemotePDsImportingMaximumPerSystemReachedException() : base(null)
        {
        }
    }
}
