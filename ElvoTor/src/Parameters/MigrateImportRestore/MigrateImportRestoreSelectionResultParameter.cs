using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.MigrateImportRestore;

/// <summary>
/// Carries the operation chosen in the migrate, import or restore view.
/// </summary>
public class MigrateImportRestoreSelectionResultParameter : ParameterBase
{
    public MigrateImportRestoreSelectionResultParameter(MigrateImportRestoreOperation operation)
    {
        Operation = operation;
    }

    public MigrateImportRestoreOperation Operation { get; internal set; }
}
