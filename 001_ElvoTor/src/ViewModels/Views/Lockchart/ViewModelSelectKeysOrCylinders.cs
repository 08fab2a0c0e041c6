using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Lockchart
{
    /// <summary>
    /// Model of the window that selects keys or cylinders for the lockchart.
    /// </summary>
    public class ViewModelSelectKeysOrCylinders : ViewModelBase
    {
        public ViewModelSelectKeysOrCylinders()
        {
        }
    }
}
