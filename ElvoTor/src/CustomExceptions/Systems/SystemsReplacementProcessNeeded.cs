using ElvoTor.CustomExceptions.Base;

namespace ElvoTor.CustomExceptions.Systems
{
    public class SystemsReplacementProcessNeeded : CustomExceptionsBaseException
    {
        public SystemsReplacementProcessNeeded() : base(null)
        {
        }
    }
}
