using ElvoTor.CustomExceptions.Base;

namespace ElvoTor.CustomExceptions.Jobs
{
    public class MigrationJobsSentToCKeyException : CustomExceptionsBaseException
    {
        public MigrationJobsSentToCKeyException() : base(null)
        {
        }
    }
}
