using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Fragments.Settings
{
    /// <summary>
    /// Model of the general settings fragment.
    /// </summary>
    public partial class ViewModelFragmentGeneralSettings : ViewModelFragment
    {
        public ViewModelFragmentGeneralSettings()
        {
        }
    }
}
