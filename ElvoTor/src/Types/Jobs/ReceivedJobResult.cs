/*
 * Result of a job as reported back; 4 marks an error.
 */
namespace ElvoTor.Types.Jobs;

public enum ReceivedJobResult
{
    None            = 0,
    Executed        = 1,
    NotExecuted     = 2,
    NotCompleted    = 3,
    Error           = 4
}
