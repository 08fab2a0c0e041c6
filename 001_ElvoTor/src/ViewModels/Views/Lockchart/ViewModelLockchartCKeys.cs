using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Lockchart
{
    /// <summary>
    /// Model of the lockchart C-Keys window.
    /// </summary>
    public class ViewModelLockchartCKeys : ViewModelBase
    {
        public ViewModelLockchartCKeys()
        {
        }
    }
}
