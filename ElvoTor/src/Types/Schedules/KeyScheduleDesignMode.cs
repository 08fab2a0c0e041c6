/*
 * Whether a key schedule is being created or edited.
 */
namespace ElvoTor.Types.Schedules
{
    public enum KeyScheduleDesignMode
    {
        None = 0,
        New = 1,
        Edit = 2
    }
}
