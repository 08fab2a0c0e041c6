/*
 * Job states, from planned to sent to a controller.
 */
namespace ElvoTor.Types.Jobs;

public enum JobStatus
{
    None                = 0,
    Planned             = 1,
    Pending             = 2,
    NotAllowed          = 3,
    SentToController    = 4
}
