using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Lockchart
{
    /// <summary>
    /// Model of the dynamic key accesses window.
    /// </summary>
    public class ViewModelChangeDynamicKeyAccesses : ViewModelBase
    {
        public ViewModelChangeDynamicKeyAccesses()
        {
        }
    }
}
