using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Fragments.Schedule
{
    /// <summary>
    /// Read-only schedule fragment.
    /// </summary>
    public class ViewModelFragmentViewSchedule : ViewModelFragment
    {
    }
}
