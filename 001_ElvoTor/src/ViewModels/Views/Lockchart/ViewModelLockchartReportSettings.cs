using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Lockchart
{
    /// <summary>
    /// Model of the lockchart report settings window.
    /// </summary>
    public class ViewModelLockchartReportSettings : ViewModelBase
    {
        public ViewModelLockchartReportSettings()
        {
        }
    }
}
