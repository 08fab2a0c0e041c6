using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.MigrateImportRestore;

/// <summary>
/// Carries the outcome of a backup export back to the exporter.
/// </summary>
public class DoBackupResultParameter : ParameterBase
{
    public DoBackupResultParameter(MBExportResult result)
    {
        Result = result;
    }

    public MBExportResult Result { get; internal set; }
}
