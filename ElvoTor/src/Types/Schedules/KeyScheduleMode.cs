/*
 * Key schedule modes, standard or advanced; None is 0.
 */
namespace ElvoTor.Types.Schedules
{
    public enum KeyScheduleMode
    {
        None = 0,
        Standard = 1,
        Advanced = 2
    }
}
