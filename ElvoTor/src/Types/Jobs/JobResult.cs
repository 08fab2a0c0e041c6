/*
 * Outcome of a job run; None is 0, the default value.
 */
namespace ElvoTor.Types.Jobs;

public enum JobResult
{
    None            = 0,
    Completed       = 1,
    NotCompleted    = 2,
    NotExecuted     = 3
}
