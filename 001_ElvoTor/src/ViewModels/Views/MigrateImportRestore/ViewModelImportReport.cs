using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.MigrateImportRestore
{
    /// <summary>
    /// Model of the import report window.
    /// </summary>
    public class ViewModelImportReport : ViewModelBase
    {
        public ViewModelImportReport()
        {
        }
    }
}
