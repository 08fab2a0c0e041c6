using ElvoTor.FileFormats.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.MigrateImportRestore;

/// <summary>
/// Carries the import issues to the import report view.
/// </summary>
public class ShowImportReportIssuesParameter : ParameterBase
{
    public ShowImportReportIssuesParameter(FileFormatsImportIssues issues)
    {
        Issues = issues;
    }

    public FileFormatsImportIssues Issues { get; internal set; }
}
