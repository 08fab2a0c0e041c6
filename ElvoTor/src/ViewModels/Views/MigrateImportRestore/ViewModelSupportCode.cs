using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.MigrateImportRestore
{
    /// <summary>
    /// Model of the support code window.
    /// </summary>
    public class ViewModelSupportCode : ViewModelBase
    {
        public ViewModelSupportCode()
        {
        }
    }
}
