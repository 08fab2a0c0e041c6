/*
 * Why the hand-in page was left: saved or cancelled; None is 0.
 */
namespace ElvoTor.Types.HandOutIn
{
    public enum LeaveHandInPageReason
    {
        None    = 0,
        Saved   = 1,
        Cancel  = 2
    }
}
