using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Lockchart
{
    /// <summary>
    /// Model of the lockchart auto fill accesses window.
    /// </summary>
    public class ViewModelLockchartAutoFillAccesses : ViewModelBase
    {
        public ViewModelLockchartAutoFillAccesses()
        {
        }
    }
}
