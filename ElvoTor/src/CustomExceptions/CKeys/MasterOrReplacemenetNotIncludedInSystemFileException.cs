using ElvoTor.CustomExceptions.Base;

namespace ElvoTor.CustomExceptions.CKeys
{
    public class MasterOrReplacemenetNotIncludedInSystemFileException : CustomExceptionsBaseException
    {
        public MasterOrReplacemenetNotIncludedInSystemFileException(bool containsMaster, bool containsReplacement) : base(null, "ContainsMaster: " + containsMaster, "ContainsReplacement: " + containsReplacement)
        {
        }
    }
}
