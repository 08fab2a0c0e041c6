using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Keys;

/// <summary>
/// Carries the source and target electronic keys of a key copy to the copy options dialog.
/// </summary>
public class KeysToCopyParameter : ParameterBase
{
    public KeysToCopyParameter(ElectronicKey sourceKey, ElectronicKey targetKey)
    {
        SourceKey = sourceKey;
        TargetKey = targetKey;
    }

    public ElectronicKey SourceKey { get; internal set; }
    public ElectronicKey TargetKey { get; internal set; }
}
