using ElvoTor.FileFormats.DataModel;
using ElvoTor.Parameters.MigrateImportRestore;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.MigrateImportRestore
{
    /// <summary>
    /// Model of the import report window: the issues found while importing.
    /// </summary>
    public class ViewModelImportReport : ViewModelBase
    {
        public ViewModelImportReport()
        {
        }

        public FileFormatsImportIssues Issues { get; private set; }

        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<ShowImportReportIssuesParameter>())
            {
                Issues = ParameterManager.GetParameter<ShowImportReportIssuesParameter>().Issues;
            }
            CloseVisible = true;
        }
    }
}
