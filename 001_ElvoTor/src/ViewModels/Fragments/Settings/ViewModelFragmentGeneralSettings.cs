using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Fragments.Settings
{
    /// <summary>
    /// Model of the general settings fragment.
    /// </summary>
    public class ViewModelFragmentGeneralSettings : ViewModelFragment
    {
        public ViewModelFragmentGeneralSettings()
        {
        }
    }
}
