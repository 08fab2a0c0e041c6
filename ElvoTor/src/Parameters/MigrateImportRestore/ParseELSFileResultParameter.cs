using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.MigrateImportRestore;

/// <summary>
/// Carries the import context parsed from an ELS file; null is passed on as given.
/// </summary>
public class ParseELSFileResultParameter : ParameterBase
{
    public ParseELSFileResultParameter(SGUFIImportContext importContext)
    {
        ImportContext = importContext;
    }

    public SGUFIImportContext ImportContext { get; internal set; }
}
