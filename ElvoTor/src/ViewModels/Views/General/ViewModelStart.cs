using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.General
{
    /// <summary>
    /// Start window, shown while the program loads its languages, columns and fragments.
    /// </summary>
    public class ViewModelStart : ViewModelBase
    {
    }
}
