using ElvoTor.CustomExceptions.Base;

namespace ElvoTor.CustomExceptions.CKeys
{
    public class CKeysMoreThanOneCKeyWithSameCLIQIdentityInSystemException : CustomExceptionsBaseException
    {
        public CKeysMoreThanOneCKeyWithSameCLIQIdentityInSystemException(int idSystem, int cliqGroup, int cliqUID) : base(null, "IDSystem: " + idSystem, "CLIQGroup: " + cliqGroup, "CLIQUID: " + cliqUID)
        {
        }
    }
}
