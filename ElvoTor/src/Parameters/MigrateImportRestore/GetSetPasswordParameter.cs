using ElvoTor.Utils.Security;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.MigrateImportRestore;

/// <summary>
/// Carries the password typed in the password dialog.
/// </summary>
public class GetSetPasswordParameter : ParameterBase
{
    public GetSetPasswordParameter(ProtectedString password)
    {
        Password = password;
    }

    public ProtectedString Password { get; internal set; }
}
